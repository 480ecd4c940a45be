/*
 * Runs the credits screen. The logo fades in over two seconds, and after a two-second delay the
 * credits scroll to MaxY over CreditsTime. The return scene then loads, and a mouse click skips
 * ahead unless a load is already in progress.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Credits : MonoBehaviour {
    [Header("Editor")] public int CreditsTime;

    public TextMeshPro LabelVersion;

    public CanvasGroup LogoGroup;

    public int MaxY;

    public RectTransform Scroll;

    // Use this for initialization
    private void Start() {

        LabelVersion.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("version"),  Main.Version );
        
        LogoGroup.alpha = 0;
        DOTween.To(() => LogoGroup.alpha, delegate(float x) { LogoGroup.alpha = x; }, 1, 2);

        Scroll.DOAnchorPos(new Vector3(0, MaxY), CreditsTime).SetDelay(2).SetEase(Ease.Linear);
        DOVirtual.DelayedCall(CreditsTime + 2, Completed);

        Main.main.FadeOutBlack();
    }

    private void Update() {
        if (Input.GetMouseButtonUp(0))
            if (!Loading.instance.LoadingNow)
                Completed();
    }

    private static void Completed() {
        // A pending NeedBackTo scene takes priority over the main menu. It is cleared after use,
        // so a later credits run falls back to "mainmenu".
        if (Loading.instance.NeedBackTo != string.Empty) {
            Loading.instance.LoadLevel(Loading.instance.NeedBackTo);
            Loading.instance.NeedBackTo = string.Empty;
        }
        else {
            Loading.instance.LoadLevel("mainmenu");
        }
    }

    public void OnDisable() {
        DOTween.KillAll();
    }
}
