/*
 * Bridges a scene change through the "loading" scene. Load stores the target name statically and
 * opens that scene. Its LoadingScreen.Start then unloads unused assets, passes the name to
 * Loading.instance.LoadLevel without fade and saves.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public static string SceneToLoad;
    public static RenderTexture BackgroundRenderTexture;//the render texture of the game's backgound

    public RawImage Background;//the copy of the BackgroundRenderTexture for this scene 

    void Start()
    {
        Resources.UnloadUnusedAssets();
        Loading.instance.LoadLevel(SceneToLoad, false);
        Main.main.Save();
    }

    public void OnDisable()
    {

    }

    void Update()
    {

    }

    public static void Load(string _scene)
    {
        SceneToLoad = _scene;
        SceneManager.LoadScene("loading");
    }

    public static void CopyCameraToRenderTexture(Camera _camera)
    {
        if (BackgroundRenderTexture) BackgroundRenderTexture.Release();
        // Quarter of the screen resolution with a 16-bit depth buffer, so 1920x1080 gives 480x270.
        // The previous texture is released first, and resetting the target to null afterwards
        // returns the camera to normal rendering.
        BackgroundRenderTexture = new RenderTexture(Screen.currentResolution.width / 4, Screen.currentResolution.height / 4, 16, RenderTextureFormat.ARGB32);
        _camera.targetTexture = BackgroundRenderTexture;
        _camera.Render();
        _camera.targetTexture = null;
    }
}
