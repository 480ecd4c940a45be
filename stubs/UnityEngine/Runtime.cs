// Stand-in for Unity's runtime services: attributes, Debug, Application, Screen, Cursor, Time, Input,
// Resources, SceneManager and LayerMask. Time and Input are driven by the host, never by the wall clock.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SerializeField : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer, WP8Player, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM, WP }
    public enum SystemLanguage { English, French, German, Portuguese, Spanish, Italian, Dutch, Unknown }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool runInBackground;
        public static bool isPlaying = true;
        public static bool isEditor;
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string loadedLevelName { get; internal set; }
        public static int loadedLevel { get; internal set; }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>Nothing is opened here: the stand-in prints what a browser would be given.</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>Ends the host's loop, first sending OnApplicationQuit to the scripts as Unity does.</summary>
        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.QuitRequested = true;
            foreach (var b in Engine.Behaviours()) Engine.SafeSend(b, "OnApplicationQuit");
        }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
    }

    public struct Resolution { public int width, height, refreshRate; }

    /// <summary>One fixed stand-in screen.</summary>
    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static bool fullScreen;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static Resolution[] resolutions { get { return new[] { new Resolution { width = 1280, height = 720, refreshRate = 60 }, new Resolution { width = 1920, height = 1080, refreshRate = 60 } }; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Cursor { public static bool visible = true; }

    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        internal static void BeginFrame()
        {
            // Each frame advances by a fixed 1/60 s scaled by timeScale, whereas Unity measures
            // the real frame interval; at timeScale 0.5 time gains about 0.00833 per frame while
            // unscaledTime gains about 0.01667.
            deltaTime = FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += FrameTime;
        }
        internal static void Reset() { time = 0; unscaledTime = 0; deltaTime = 0; timeScale = 1; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt, KeypadEnter, Plus, Minus,
        Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public int fingerId; public Vector2 position; public Vector2 deltaPosition; public TouchPhase phase; }

    /// <summary>Keys, mouse buttons and touches as the host's commands set them.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releaseAfterFrame = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static bool touchSupported;
        public static List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static bool anyKey { get { return held.Count > 0; } }

        /// <summary>Presses a key; with once it is released after one frame.</summary>
        public static void Press(KeyCode k, bool once = true)
        {
            if (!held.Contains(k)) down.Add(k);
            held.Add(k);
            if (once) releaseAfterFrame.Add(k);
        }
        public static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in releaseAfterFrame) if (held.Remove(k)) up.Add(k);
            releaseAfterFrame.Clear();
        }
        internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); releaseAfterFrame.Clear(); touches.Clear(); }

        public static bool GetKey(KeyCode k) { return held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
        public static bool GetKey(string name) { return GetKey(KeyName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyName(name)); }
        static KeyCode KeyName(string name)
        {
            KeyCode k;
            if (name == "escape") return KeyCode.Escape;
            if (name == "return" || name == "enter") return KeyCode.Return;
            // An unknown key name gives KeyCode.None here, so GetKey and GetKeyDown return false,
            // whereas Unity throws an ArgumentException for a name it does not know.
            return Enum.TryParse(name, true, out k) ? k : KeyCode.None;
        }
        public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
        public static bool GetMouseButton(int b) { return held.Contains(KeyCode.Mouse0 + b); }
        public static bool GetMouseButtonUp(int b) { return up.Contains(KeyCode.Mouse0 + b); }
        /// <summary>
        /// Every axis reads 0 here, whatever keys are held, unlike Unity, which returns the axis
        /// value set up in its input settings.
        /// </summary>
        public static float GetAxis(string axis) { return 0; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public static class Resources
    {
        /// <summary>A prefab the host registered under that path.</summary>
        public static Object Load(string path) { return Engine.Prefab(path); }
        /// <summary>A TextAsset reads Resources/&lt;path&gt;.txt beside the game's assembly.</summary>
        public static Object Load(string path, Type type)
        {
            if (type != typeof(TextAsset)) return Load(path);
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static int NameToLayer(string name)
        {
            // An unknown name is appended as a new layer and its index returned, whereas Unity's
            // NameToLayer returns -1 for a layer that is not defined.
            if (!layers.Contains(name)) layers.Add(name);
            return layers.IndexOf(name);
        }
    }

    /// <summary>Only file: paths are read; nothing is fetched from a network.</summary>
    public class WWW : CustomYieldInstruction
    {
        public Texture2D texture;
        /// <summary>
        /// The url is ignored and texture stays unset, and keepWaiting is false at once, whereas
        /// Unity's WWW downloads the url and fills texture when done.
        /// </summary>
        public WWW(string url) { }
        public override bool keepWaiting { get { return false; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = Engine.QueueLoad(name, mode == LoadSceneMode.Additive);
            op.allowSceneActivation = true;
        }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { return Engine.QueueLoad(name, mode == LoadSceneMode.Additive); }
    }
}
