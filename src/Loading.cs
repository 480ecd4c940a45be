/*
 * Drives the loading overlay that carries the game from one scene to another. LoadLevel blocks UI
 * input, closes modals and starts LoadLevelNow. LoadLevelNow fades the overlay in, starts an
 * asynchronous scene load held back from activation, fills a progress bar and fades to black, and
 * then lets FinishLoading activate the new scene. The scene name lives in static LevelToLoad so it
 * survives the scene switch, and PreFadeIn reaches the same path through LoadingScreen.Load and
 * the "loading" scene. While LoadingNow is set, Update keeps UI input blocked; once it clears, the
 * object deactivates itself.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;
using System.Collections;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Loading : MonoBehaviour
{
    public static Loading instance;
    public bool LoadingNow = false;
    public Image Black;
    public CanvasGroup CanvasGroup;
    public TMPro.TextMeshProUGUI label;
    public RectTransform FillBar;
    public CanvasGroup LoadingGroup;
    public Image Halo;
    public RectTransform GameLogo;

    public static string LevelToLoad = "";
    public string NeedBackTo = "";
    public static string LastLevelLoaded = "mainmenu";
    public string LoadingText;

    public void Awake()
    {
        // When the "loading" scene opens with a level name already stored, loading starts at once,
        // with fade-in.
        if (LevelToLoad != "" && Application.loadedLevelName == "loading")
        {
            LoadLevel(LevelToLoad, true);
        }
        instance = this;
        LoadingText = LocalizationManager.GetTermTranslation("loading");
    }

    void OnEnable()
    {
        
        LoadingText = LocalizationManager.GetTermTranslation("loading");
        label.text = LoadingText + "...";
        StartCoroutine("UpdateLabel");
    }

    void OnDisable()
    {
        StopCoroutine("UpdateLabel");
    }

    /// <summary>
    /// Created in LoadLevelNow and kept so FinishLoading can release scene activation through it.
    /// </summary>
    public AsyncOperation async = null; 

    /// <summary>
    /// Cleared when a load begins and set once LoadLevelNow has scheduled the final fade.
    /// </summary>
    public bool Saindo;

    public void LoadLevel(string _name, bool FadeIn = true)
    {
        Saindo = false;
        Main.main.SetBlockedUITickCount(100);
        Utils.CloseModals();
        Utils.ModalDialogs.Clear();


        LevelToLoad = _name;
        // "credits" is never stored as the last level loaded, so LastLevelLoaded keeps the level
        // before it.
        if (LevelToLoad != "credits")
            LastLevelLoaded = LevelToLoad;

        // The object must be active before StartCoroutine below, since Unity cannot start
        // coroutines on an inactive GameObject.
        gameObject.SetActive(true);

        if (FadeIn)
        {
            Black.gameObject.SetActive(true);
            Black.color = new Color(0, 0, 0, 0);
            Black.DOFade(0.75f, .5f);
        }

        LoadingNow = true;
        StartCoroutine(LoadLevelNow(LevelToLoad, FadeIn));
        label.gameObject.SetActive(true);
    }

    IEnumerator LoadLevelNow(string _name, bool FadeIn)
    {
        FillBar.sizeDelta = new Vector2(10, 56f);


        // Polls every 0.2 s until every modal is gone, so the scene is not swapped while a dialog
        // is still closing.
        while (Utils.ModalDialogs.Count > 0)
        {
            Utils.CloseModals();
            yield return new WaitForSeconds(0.2f);
        }

        while (Dialogs.Modals.Count > 0)
        {
            Dialogs.CloseModals();
            yield return new WaitForSeconds(0.2f);
        }

        if (FadeIn)
        {
            CanvasGroup.alpha = 0;
            GameLogo.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            DOTween.To(() => CanvasGroup.alpha, x => CanvasGroup.alpha = x, 1, .75f).OnComplete(delegate {
                GameLogo.gameObject.SetActive(true);
            });
        }
        GameLogo.GetComponent<Image>().DOFade(1f, .55f).SetDelay(0.25f);
        yield return new WaitForSeconds(1f);
        label.gameObject.SetActive(true);
        

        // With allowSceneActivation false, Unity's progress stops at 0.9 and the new scene waits
        // until FinishLoading sets it true.
        async = Application.LoadLevelAsync(_name);
        async.allowSceneActivation = false;

        

        Halo.color = Color.white;

        Halo.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);

        // c only advances while it is below progress + 0.1, so the bar creeps forward 0.01 per
        // step without running ahead of the load. When progress stops at 0.9, c can still reach 1.
        // Width is 10 + 468 * c: 10 at c = 0, 244 at c = 0.5, 478 at c = 1.
        float c = 0;
        while (c < 1)
        {
            if (c < async.progress + 0.1f)
            {
                c += 0.01f;
            }

            FillBar.sizeDelta = new Vector2(10 + (468 * c), 56);
            yield return new WaitForSeconds(.01f);
        }
        

        // Stops the endless yoyo halo tween started above, which would otherwise never end.
        DOTween.Kill(Halo);
        GameLogo.GetComponent<Image>().DOFade(0f, .25f);
        DOTween.To(() => CanvasGroup.alpha, x => CanvasGroup.alpha = x, 0, .45f);

        Main.main.MainConfig.Black.gameObject.SetActive(true);
        Main.main.MainConfig.Black.color = new Color(0, 0, 0, 0);
        Main.main.MainConfig.Black.DOFade(1, .5f);

        yield return new WaitForSeconds(.5f);
        // Scene activation waits until this fade completes.
        Black.DOFade(0, .5f).OnComplete(delegate {
            FinishLoading();
        });

        Saindo = true;


        CheckModals();
    }

    void CheckModals()
    {
        Dialogs.Modals.Clear();
    }

    void FinishLoading()
    {
        async.allowSceneActivation = true;
        LoadingNow = false;
        Main.main.BlockedUITickCount = 0;

    }

    IEnumerator UpdateLabel()
    {
        while (true)
        {
            // The label holds LoadingText plus three dots, so cycling the visible count shows one,
            // two, three, then no dots. For a seven-letter text it shows 8, 9, 10, then 7
            // characters, each for 0.1 s.
            label.maxVisibleCharacters = LoadingText.Length + 1;
            yield return new WaitForSeconds(.1f);
            label.maxVisibleCharacters = LoadingText.Length + 2;
            yield return new WaitForSeconds(.1f);
            label.maxVisibleCharacters = LoadingText.Length + 3;
            yield return new WaitForSeconds(.1f);
            label.maxVisibleCharacters = LoadingText.Length;
            yield return new WaitForSeconds(.1f);
        }
    }



    void Update()
    {
        // FinishLoading clears LoadingNow, so the overlay turns itself off on the next frame.
        // While loading, the short UI block is renewed every frame.
        if (LoadingNow == false)
        {
            gameObject.SetActive(false);
        } else
            Main.main.SetBlockedUITickCount(0.2f);

    }


    /// <summary>
    /// Fades LoadingGroup in over 0.5 s and only then switches to the "loading" scene, whose
    /// LoadingScreen calls LoadLevel without fade.
    /// </summary>
    public void PreFadeIn(string _level)
    {
        FillBar.sizeDelta = new Vector2(10, 56);
        LoadingNow = true;
        Main.main.SetBlockedUITickCount(100);
        gameObject.SetActive(true);
        LoadingGroup.alpha = 0;
        
            DOTween.To(() => LoadingGroup.alpha, x => LoadingGroup.alpha = x, 1, .5f).OnComplete(delegate {
                LoadingScreen.Load(_level);
            });
        
    }
}
