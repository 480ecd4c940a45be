/*
 * Plays the end-of-game sequence. Each ShowNext call reveals the next of five Spine heroes with a
 * teleport sound, a half-second alpha fade and a localized line passed through
 * Main.main.FixPlayerNameGender. Show resets the counter and hides every hero before the first
 * step, and the first step opens the dialog. The sixth call switches all heroes to the "Win"
 * animation, fades them out one after another, shrinks the dialog, cycles three ending texts and
 * then loads the "credits" scene through Loading.instance. ActiveHero is the step counter shared
 * by Show and ShowNext.
 */
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using TMPro;
using DarkTonic.MasterAudio;

public class formHeroEnding : MonoBehaviour
{
	public TextMeshProUGUI label;
	public SkeletonAnimation Hero1;
	public SkeletonAnimation Hero2;
	public SkeletonAnimation Hero3;
	public SkeletonAnimation Hero4;
	public SkeletonAnimation Hero5;
    public int ActiveHero;

    public TextMeshProUGUI Ending1;
    public TextMeshProUGUI Ending2;
    public TextMeshProUGUI Ending3;

    public RectTransform Dialog;

    void Start()
    {
    }

    void Update()
    {
    }

    /// <summary>
    /// Must run before the first ShowNext: zero alpha lets each hero fade in from invisible, and
    /// resetting ActiveHero to 0 makes the next call show hero 1.
    /// </summary>
    public void Show()
	{
        ActiveHero = 0;

        Hero1.Skeleton.A = 0f;
        Hero2.Skeleton.A = 0f;
        Hero3.Skeleton.A = 0f;
        Hero4.Skeleton.A = 0f;
        Hero5.Skeleton.A = 0f;
        ShowNext();
	}

    public void ShowNext()
    {
        // The counter is pre-incremented, so the call after Show sees 1; values 1 to 5 reveal a
        // hero and anything above 5 takes the closing branch.
        ActiveHero++;
        if (ActiveHero <= 5)
        {
            MasterAudio.PlaySound("sfx_teleport");

			switch(ActiveHero)
			{
			case 1:
                    Hero1.gameObject.SetActive(true);
				label.text = Main.main.FixPlayerNameGender(LocalizationManager.GetTermTranslation("game_end_2"));
                    DOTween.To(() => Hero1.Skeleton.A, x => Hero1.Skeleton.A = x, 1f, .5f);
				break;
			case 2:
                    Hero2.gameObject.SetActive(true);
				label.text = Main.main.FixPlayerNameGender(LocalizationManager.GetTermTranslation("game_end_3"));
                    DOTween.To(() => Hero2.Skeleton.A, x => Hero2.Skeleton.A = x, 1f, .5f);
                break;
			case 3:
                    Hero3.gameObject.SetActive(true);
				label.text = Main.main.FixPlayerNameGender(LocalizationManager.GetTermTranslation("game_end_4"));
                    DOTween.To(() => Hero3.Skeleton.A, x => Hero3.Skeleton.A = x, 1f, .5f);
                break;
			case 4:
                    Hero4.gameObject.SetActive(true);
				label.text = Main.main.FixPlayerNameGender(LocalizationManager.GetTermTranslation("game_end_5"));
                    DOTween.To(() => Hero4.Skeleton.A, x => Hero4.Skeleton.A = x, 1f, .5f);
                break;
			case 5:
                    Hero5.gameObject.SetActive(true);
				label.text = Main.main.FixPlayerNameGender(LocalizationManager.GetTermTranslation("game_end_6"));
                    DOTween.To(() => Hero5.Skeleton.A, x => Hero5.Skeleton.A = x, 1f, .5f);
                break;
			}

            // The dialog is opened only on the first step; later steps change just the label and
            // the next hero.
            if (ActiveHero == 1)
                Dialogs.ShowDialog(this.gameObject);
        }
        else
        {
            // The Button on this object stops accepting input while the closing sequence plays,
            // which lasts about 18 seconds in total.
            GetComponent<UnityEngine.UI.Button>().interactable = false;
            Hero1.AnimationName = "Win";
            Hero2.AnimationName = "Win";
            Hero3.AnimationName = "Win";
            Hero4.AnimationName = "Win";
            Hero5.AnimationName = "Win";

            // The fade-outs run in reverse order, hero 5 first, staggered by 0.2 seconds from 1.2
            // to 2.0 seconds, and each plays its own teleport sound when it starts.
            DOTween.To(() => Hero5.Skeleton.A, x => Hero5.Skeleton.A = x, 0f, .5f)
                .SetDelay(1.2f).OnStart(() => MasterAudio.PlaySound("sfx_teleport"));

            DOTween.To(() => Hero4.Skeleton.A, x => Hero4.Skeleton.A = x, 0f, .5f)
                .SetDelay(1.4f).OnStart(() => MasterAudio.PlaySound("sfx_teleport"));

            DOTween.To(() => Hero3.Skeleton.A, x => Hero3.Skeleton.A = x, 0f, .5f)
                .SetDelay(1.6f).OnStart(() => MasterAudio.PlaySound("sfx_teleport"));

            DOTween.To(() => Hero2.Skeleton.A, x => Hero2.Skeleton.A = x, 0f, .5f)
                .SetDelay(1.8f).OnStart(() => MasterAudio.PlaySound("sfx_teleport"));

            // Only hero 1's tween drives the rest of the sequence: its completion at 2.5 seconds
            // triggers the dialog shrink and the ending texts.
            DOTween.To(() => Hero1.Skeleton.A, x => Hero1.Skeleton.A = x, 0f, .5f)
                .SetDelay(2f).OnComplete(() => {
                    Dialog.DOScale(Vector3.zero, .5f).SetEase(Ease.InBack);

                    // Alpha is zeroed before activation so the texts do not appear at full opacity
                    // for a frame before their fades begin.
                    Ending1.color = new Color(Ending1.color.r, Ending1.color.g, Ending1.color.b, 0f);
                    Ending2.color = new Color(Ending2.color.r, Ending2.color.g, Ending2.color.b, 0f);
                    Ending3.color = new Color(Ending3.color.r, Ending3.color.g, Ending3.color.b, 0f);

                    Ending1.gameObject.SetActive(true);
                    Ending2.gameObject.SetActive(true);
                    Ending3.gameObject.SetActive(true);

                    // Delays count from this callback: Ending1 shows from 0 to 5 s, Ending2 from 5
                    // to 10.5 s and Ending3 from 10.5 to 15.5 s, each fading in and out over half
                    // a second. The credits load when Ending3's fade-out finishes.
                    Ending1.DOFade(1f, .5f).OnStart(() => MasterAudio.PlaySound("sfx_teleport"));
                    Ending1.DOFade(0f, .5f).SetDelay(4.5f);

                    Ending2.DOFade(1f, .5f).OnStart(() => MasterAudio.PlaySound("sfx_teleport")).SetDelay(5f);
                    Ending2.DOFade(0f, .5f).SetDelay(10f);

                    Ending3.DOFade(1f, .5f).OnStart(() => MasterAudio.PlaySound("sfx_teleport")).SetDelay(10.5f);
                    Ending3.DOFade(0f, .5f).SetDelay(15f)
                        .OnComplete(() => Loading.instance.LoadLevel("credits", true));
                })
                .OnStart(() => MasterAudio.PlaySound("sfx_teleport"));
        }
    }
}
