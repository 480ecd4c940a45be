/*
 * Runs the main menu scene: makes sure a player is active, plays the intro animations and sounds,
 * and opens Main's shared dialogs or loads the next scene from its buttons. Start selects a
 * profile or opens the create-player dialog when the list is empty, then slides in the play frame
 * and fades in the extras button and welcome text while input is blocked. Update scrolls the fog
 * in a loop, and FixedUpdate keeps the welcome text in step with the active player.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Analytics;

public class MainMenu : MonoBehaviour
{
	public static MainMenu instance;

	public TextMeshProUGUI edWelcome;

	public Dialog formCreatePlayer;
	public formError formError;
	public Dialog formGameMode;
	public Dialog formPlayers;
	public RectTransform framePlay;
	public GameObject GameLogo;
	public CanvasGroup btExtras;
	public GameObject btLevelEditor;
	public RectTransform Fog;

	void Awake()
	{
		instance = this;

		//Compatibilidade com o ED Level Editor
		if (Main.main.player != null &&  Main.main.player.SaveData.Name == "Player(Editor)")
		{
		    // The emptied name makes Start treat this profile as having no active player.
		    Main.main.player.SaveData.Name = string.Empty;
		}
	}

	void Start()
	{
		Loading.LastLevelLoaded = "mainmenu";
		// With no usable player, an empty list opens the create dialog after 2 s with input
		// blocked for 5 s; otherwise the first profile becomes active.
		if (Main.main.player == null || Main.main.SaveData.ActivePlayerIndex == -1 || Main.main.player.SaveData.Name == string.Empty)
		{
			if (Main.main.SaveData.playerList.Count == 0)
			{
				Main.main.SetBlockedUITickCount(5f);
				Dialogs.ShowDialog(formCreatePlayer, 2f, ShowDialogEffect.Move);
			}
			else
			{
			    Main.main.SaveData.ActivePlayerIndex = 0;
			}
		}
		
		// The frame starts 1200 units down and slides up by the same relative amount over 2 s
		// after a 0.5 s delay, ending where it was placed.
		framePlay.anchoredPosition = new Vector2(framePlay.anchoredPosition.x, framePlay.anchoredPosition.y - 1200);
		framePlay.DOAnchorPosY(1200, 2).SetRelative().SetEase(Ease.OutCirc).SetDelay(.5f);

		btExtras.alpha = 0;
		btExtras.DOFade(1, .5f).SetDelay(2.5f);
		
		edWelcome.transform.localScale = Vector3.zero;
		edWelcome.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetDelay(2.5f);

		
		MasterAudio.PlaySound("sfx_menu_in", 1f, null, 1.5f);
		// SetBlockedUITickCount keeps the longer 5 s block if the create dialog was opened.
		Main.main.SetBlockedUITickCount(3);

        if (!Main.main.MainConfig.LevelEditor)
        {
            btLevelEditor.gameObject.SetActive(false);
        }

		MasterAudio.PlaySound("sfx_wind");
		MasterAudio.FadeSoundGroupToVolume("sfx_wind", 1, 1);
		
		
		
		Main.main.FadeOutBlack();
	}

	public void OnDisable()
	{
		// Fades the wind out and kills every running DOTween tween, including ones started outside
		// this menu.
		MasterAudio.FadeSoundGroupToVolume("sfx_wind", 1, 0f);
		DOTween.KillAll();
	}

	public void ChangePlayer()
	{
		Dialogs.ShowDialog(formPlayers, 0, ShowDialogEffect.Move);
	}

	public void Quit()
	{
		Dialogs.ShowDialog(Main.main.formQuitGame, 0, ShowDialogEffect.Move);
	}

	public void Options()
	{
		Dialogs.ShowDialog(Main.main.formOptions, 0, ShowDialogEffect.Move);
	}

	public void Play()
	{
        // Saves before leaving; the intro flag is cleared and saved again, so the intro plays once
        // per profile.
        Main.main.Save();
	    if (Main.main.player.SaveData.NeedShowIntro)
	    {
	        Main.main.player.SaveData.NeedShowIntro = false;
	        Main.main.Save();
	        Loading.instance.LoadLevel("intro", true);	        
	    }
        else
	    {
            Loading.instance.LoadLevel("map", true);
        }
	}

    public void LevelEditor()
    {
        Main.main.Save();
        Loading.instance.LoadLevel("editor", true);
    }

	public void Extras()
	{
		Dialogs.ShowDialog(Main.main.formExtras, 0, ShowDialogEffect.Move);
	}

	public void Update()
	{
		// Fog moves left 50 units per second and jumps back to x 340 on reaching -6484, a loop of
		// 6824 units.
		Fog.anchoredPosition = new Vector2(Fog.anchoredPosition.x - 50*Time.deltaTime, Fog.anchoredPosition.y);
		if (Fog.anchoredPosition.x <= -6484)
		{
			Fog.anchoredPosition = new Vector2(340, Fog.anchoredPosition.y);
		}
	}


	private void FixedUpdate()
	{
		if (Main.main.player != null)
		{
			// Rebuilt every fixed step so profile changes show at once; the welcome term's {0}
			// takes the name, or the localized player word when there is no player.
			edWelcome.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("welcome"), Main.main.player.SaveData.Name);
		}
		else
		{
			edWelcome.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("welcome"), I2.Loc.LocalizationManager.GetTermTranslation("player"));
		}
	}

	public void CloseDialog(tk2dUIItem obj)
	{
		// Closes the last entry of Utils.ModalDialogs at once; the clicked item is not used.
		Utils.CloseDialog(Utils.ModalDialogs[Utils.ModalDialogs.Count - 1], 0f);
	}
}
