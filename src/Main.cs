/*
 * Keeps one game controller alive across scene loads and routes startup, settings and global input
 * through it. Awake claims the static main slot or destroys any later copy, records the highest
 * listed screen resolution, and loads saved data through MainConfig; Start then builds the shared
 * dialogs and cursor. Each fixed step counts down the UI block timer, reapplies the saved
 * full-screen flag once two seconds have run, and pushes saved volumes into MasterAudio.
 * Full-screen changes set a flag that Update turns into a resolution change on the next frame, and
 * Escape and Return go to the topmost modal dialog's buttons when they have listeners.
 */
using System;
using System.Collections;
using System.Diagnostics;
using DarkTonic.MasterAudio;
using DG.Tweening;
using JsonDotNet.Extras.CustomConverters;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class Main : MonoBehaviour
{
	public static Main main;
	public static bool GameStarted;
	public bool LoadingFinished;
	public float RunningTime;
	public static string Version = "1.0.5";
	public static string VersionDate = "Sep-28-2016";

	[Header("Interface")]
	public float BlockedUITickCount;
	public bool NeedChangeResolution;
	public Vector2 RunningResolution;
	public GameCursor GameCursor;


	[Header("Runtime")]
    public SaveData SaveData;
    public Dialog formOptions, formQuitGame, formExtras;

	public MainConfig MainConfig;

	/// <summary>
	/// Returns the active player only when ActivePlayerIndex lies in 0..Count-1, so Count 3 with
	/// index 3 gives null. An empty list also resets the index to -1, so reading this property can
	/// change SaveData.
	/// </summary>
	public Player player
	{
        get
		{
			if (SaveData.playerList.Count <= 0)
			{
				SaveData.ActivePlayerIndex = -1;
			}
			if (SaveData.ActivePlayerIndex >= 0 && SaveData.ActivePlayerIndex <= SaveData.playerList.Count - 1)
			{
				return SaveData.playerList[SaveData.ActivePlayerIndex];
			}
			return null;
		}
	}

	void Awake()
	{
        // The first instance becomes main and survives scene loads; any later copy destroys itself
        // and returns before touching resolution or loading the save.
        if (main == null)
        {
            Application.targetFrameRate = 60;
            Application.runInBackground = false;

            Debug.Log("Starting Main...");
            Debug.Log(I2.Loc.LocalizationManager.CurrentLanguage);
            main = this;
            DontDestroyOnLoad(gameObject);
            Debug.Log("Starting MasterAudio (Awake)...");
            // The audio scene is added only when no MasterAudio instance exists yet, so a second
            // mixer is not created.
            if (!MasterAudio.SafeInstance)
            {
                SceneManager.LoadScene("musicsfx", LoadSceneMode.Additive);
            }
            Debug.Log("MasterAudio Started...");
        }
        else
        {
            Destroy(gameObject);
            return;
        }

		// Takes the last entry of Screen.resolutions as the full resolution; ChangeGameResolution
		// scales it by 0.8 for windowed mode.
		RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length -1].width, Screen.resolutions[Screen.resolutions.Length-1].height);
		Debug.Log("Start Game...");
        StartGame();
	}

	void Start()
	{
        FinishLoading();
    }

	public void StartGame()
	{
		// GameStarted is static, so the save is read at most once per process even if StartGame is
		// called again.
		if (!GameStarted)
		{
			GameStarted = true;
            Load();
		}
	}

    public void Load()
    {
        MainConfig.Load();
    }

    void FixedUpdate()
    {
		RunningTime += Time.fixedDeltaTime;
		// BlockedUITickCount is seconds of remaining input block; it keeps falling below zero, and
		// while it is positive both tk2d UI and UIDisableInput are off.
		BlockedUITickCount -= Time.fixedDeltaTime;
        tk2dUIManager.Instance.enabled = BlockedUITickCount <= 0;
        UIDisableInput.Enabled = BlockedUITickCount <= 0;

        // After two seconds of running time, every fixed step where the saved flag differs from
        // the screen state calls SetFullScreen again.
        if (RunningTime > 2)
        {
	        if (SaveData.FullScreen != Screen.fullScreen)
	        {
		        SetFullScreen(SaveData.FullScreen);
	        }
        }

        // Volumes are written only once MasterAudio exists and has finished warming, so setters
        // that only change SaveData take effect on the next fixed step.
        if (!DarkTonic.MasterAudio.MasterAudio.IsWarming && DarkTonic.MasterAudio.MasterAudio.SafeInstance != null)
        {
            DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel = SaveData.SfxVolume;
            DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume = SaveData.MusicVolume;
        }
    }

	/// <summary>
	/// Only extends the block: a request of 2 while 4.5 seconds remain keeps 4.5.
	/// </summary>
	public void SetBlockedUITickCount(float f)
	{
		if (f > BlockedUITickCount)
		{
			BlockedUITickCount = f;
		}
	}

    void OnApplicationFocus(bool focusStatus)
    {
        // Losing focus writes the save, which SaveGame skips when there are no players.
        if (!focusStatus)
            Save();
    }

    void Update()
    {
	    if (NeedChangeResolution)
	    {
		    NeedChangeResolution = false;
		    ChangeGameResolution();
	    }
	    if (Input.GetKeyDown(KeyCode.Escape))
	    {
		    // The last entry of Dialogs.Modals counts as the topmost dialog. Its Escape button is
		    // clicked only if it exists, is interactable and has at least one persistent
		    // (Inspector-set) listener; otherwise the press is left as a flag on
		    // ReturnEscapeEvent.
		    if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable &&
		        Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.GetPersistentEventCount() > 0)
		    {
			    Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
		    }
		    else
		    {
			    ReturnEscapeEvent.EscapePressed = true;
		    }
	    }
	    if (Input.GetKeyDown(KeyCode.Return))
	    {
		    // Same rule as Escape, using OkButton and ReturnEscapeEvent.OkPressed.
		    if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable &&
			    Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() > 0)
		    {
			    Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
		    }
		    else
		    {
			    ReturnEscapeEvent.OkPressed = true;
		    }
	    }
    }

    public void SetSFXVolume(float value)
    {
        // Only stores the value; FixedUpdate pushes it to MasterAudio.
        SaveData.SfxVolume = value;
    }

    public void SetMusicVolume(float value)
    {
        SaveData.MusicVolume = value;
    }

	public void ChangeFirstCursor()
	{
		SetCustomCursor(SaveData.CustomCursor);
	}

	/// <summary>
	/// Shows either the in-game cursor object or the system cursor, not both, and stores the
	/// choice; with no GameCursor the system cursor is still toggled.
	/// </summary>
	public void SetCustomCursor(bool customCursor)
	{
		if (customCursor)
		{
			if (GameCursor != null)
			{
				GameCursor.gameObject.SetActive(true);
			}
			Cursor.visible = false;
		}
		else
		{
			if (GameCursor != null)
			{
				GameCursor.gameObject.SetActive(false);
			}
			Cursor.visible = true;
		}

		SaveData.CustomCursor = customCursor;
	}

	public void FinishLoading()
	{
		// Runs from Start, after Awake has loaded the save, so LoadPrefabs can read
		// SaveData.CustomCursor. The loading prefab stays inactive under this persistent object,
		// so it survives scene changes.
		Debug.Log("Finishing Loading...");
		LoadingFinished = true;

        GameObject g = (GameObject)Instantiate(Resources.Load("Prefabs/prefab_loading"));
        g.gameObject.SetActive(false);
        g.gameObject.transform.parent = gameObject.transform;

        MainConfig.LoadPrefabs();

    }

    public void Save()
    {
        MainConfig.SaveGame();
    }

	public void SetFullScreen(bool _fullScreen)
	{
        // The screen mode is set at once, but the resolution change waits for the next Update
        // through NeedChangeResolution.
        SaveData.FullScreen = _fullScreen;
        Screen.fullScreen = _fullScreen;

        NeedChangeResolution = true;
		
		// On macOS builds after loading, the coroutine reapplies the resolution at 0.2, 0.7 and
		// 1.7 seconds.
		if (Application.platform == RuntimePlatform.OSXPlayer && LoadingFinished)
		{
			StartCoroutine(ChangeResolutionMac(_fullScreen));
		}
	}

	public IEnumerator ChangeResolutionMac(bool _fullscreen)
	{
		yield return new WaitForSeconds(0.2f);
		ChangeGameResolution();
		yield return new WaitForSeconds(0.5f);
		ChangeGameResolution();
		yield return new WaitForSeconds(1f);
		ChangeGameResolution();
		
		// When windowed mode is saved, windowed is forced once more after the last pass.
		if (main.SaveData.FullScreen == false)
		{
			Screen.fullScreen = false;
		}
	}

	private void ChangeGameResolution()
	{
		// Windowed mode uses 80% of RunningResolution, truncated: 1920x1080 becomes 1536x864. Full
		// screen uses it unchanged.
		if (main.SaveData.FullScreen == false)
		{
			Screen.SetResolution((int) (RunningResolution.x*0.8f), (int) (RunningResolution.y*0.8f), false);
		}
		else
		{
			Screen.SetResolution((int) (RunningResolution.x), (int) (RunningResolution.y), true);
		}
	}

	public void OnLevelWasLoaded(int level)
	{
		// Clears the modal stack on each scene load, so Escape and Return stop routing to dialogs
		// recorded before it.
		Dialogs.Modals.Clear();
	}

	public string FixPlayerNameGender(string text)
	{
		// Replaces the three placeholders with localized gender terms and the player's name; it
		// reads main.player directly, so an active player is needed.
		string s = text.Replace("%gender_title", main.player.SaveData.IsFemale ? I2.Loc.LocalizationManager.GetTermTranslation("female_title") : I2.Loc.LocalizationManager.GetTermTranslation("male_title"));
		s = s.Replace("%gender_hero", main.player.SaveData.IsFemale ? I2.Loc.LocalizationManager.GetTermTranslation("female_heroine") : I2.Loc.LocalizationManager.GetTermTranslation("male_hero"));
		s = s.Replace("%player_name", main.player.SaveData.Name);
		return s;
	}

	public void FadeInBlack(Action _OnComplete = null, float _Alpha = 1)
	{
		// Brings the overlay to the front, starts it transparent and tweens alpha to _Alpha over
		// 0.5 s; the overlay stays active so FadeOutBlack can clear it.
		MainConfig.Black.rectTransform.SetAsLastSibling();
		MainConfig.Black.color = new Color(0, 0, 0, 0);
		
		MainConfig.Black.gameObject.SetActive(true);
		DOTween.ToAlpha(()=> MainConfig.Black.color, x=> MainConfig.Black.color = x, _Alpha, 0.5f).SetEase(Ease.OutSine).OnComplete(() =>
		{
			if (_OnComplete != null)
			{
				_OnComplete();
			}
		});
	}

	public void FadeOutBlack(Action _OnComplete = null)
	{
		// Starts fully opaque whatever the current alpha, fades to 0 over 0.3 s, then hides the
		// overlay before the callback runs.
		MainConfig.Black.rectTransform.SetAsLastSibling();
		MainConfig.Black.color = new Color(0, 0, 0, 1);
		DOTween.ToAlpha(()=> MainConfig.Black.color, x=> MainConfig.Black.color = x, 0, 0.3f).SetEase(Ease.InSine).OnComplete(() =>
		{
			MainConfig.Black.gameObject.SetActive(false);
			if (_OnComplete != null)
			{
				_OnComplete();
			}
		});
	}

	//KILLS GAME
	void OnApplicationQuit()
	{
	    
		Debug.Log("Application ending after " + Time.time + " seconds");
        if (!Application.isEditor)
        {
            Process currentProcess = Process.GetCurrentProcess();
            currentProcess.Kill();
        }
	}
}
