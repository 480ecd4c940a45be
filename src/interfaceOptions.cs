/*
 * Drives the options dialog. On enable it copies saved settings into the toggles and sliders, then
 * backs up the save data; Cancel restores that backup and Ok saves. The setter methods pass each
 * change straight to Main or to the player's save data, while game mode is written only by Ok.
 * Each language handler switches the localization language when needed, stores it in save data and
 * refreshes the flag. A language panel scales in and out, and the flag button is shown only when
 * the config's language is auto-detect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class interfaceOptions : MonoBehaviour
{
    public Slider SFXVolume;
    public Slider MusicVolume;
    public Toggle cbCustomCursor;
    public Toggle cbFullScreen;
    public Toggle cbShowHelp;
    public Toggle CbRelaxed;
    public Toggle CbChallenge;
    public RectTransform btOk;
    public RectTransform btCancel;
    public Image btFlag;
    public RectTransform LanguageGameObject;

    [Header("Language")]
    public List<Sprite> SpriteFlags = new List<Sprite>();
    public List<Toggle> LanguageToggles = new List<Toggle>();
    // Use this for initialization
    void Start()
    {

    }

    void interfaceOptions_OnReleaseUIItem(tk2dUIItem obj)
    {
        MasterAudio.PlaySound("sfx-click");
    }

    void OnEnable()
    {
        // The cursor and full-screen toggles are optional and are skipped when not assigned.
        if(cbCustomCursor)
            cbCustomCursor.isOn =  Main.main.SaveData.CustomCursor;
        if(cbFullScreen)
            cbFullScreen.isOn = Main.main.SaveData.FullScreen;
        // With no active player, the help and game mode toggles keep their current state.
        if (Main.main.player != null)
        {
            cbShowHelp.isOn = Main.main.player.SaveData.ShowHelp;
            CbRelaxed.isOn = Main.main.player.SaveData.GameMode == GameMode.gmRelaxed;
            CbChallenge.isOn = Main.main.player.SaveData.GameMode == GameMode.gmChallenge;
        }
        SFXVolume.value = Main.main.SaveData.SfxVolume;
        MusicVolume.value = Main.main.SaveData.MusicVolume;

        UpdateFlagSprite();
        // The backup taken here is what Cancel restores.
        Main.main.SaveData.Backup();

    }

    public void ShowHelp(bool _value)
    {
        // Applies the help setting to the active player at once rather than waiting for Ok.
        Main.main.player.SaveData.ShowHelp = _value;
    }

	public void CustomCursor(bool _value){
		Main.main.SetCustomCursor (_value);
	}

	public void FullScreen(bool _value){
		Main.main.SetFullScreen (_value);
	}

	public void SetSFXVolume(float _Volume){
		Main.main.SetSFXVolume (_Volume);
	}

	public void SetMusicVolume(float _Volume){
		Main.main.SetMusicVolume (_Volume);
	}

    // Update is called once per frame
    void Update()
    {

    }

    public void Ok()
    {
        // Game mode is written only here, not by its toggles. Any state other than relaxed on
        // means challenge. With no active player there is no game mode to write.
        if (Main.main.player != null)
            Main.main.player.SaveData.GameMode = CbRelaxed.isOn ? GameMode.gmRelaxed : GameMode.gmChallenge;
        Main.main.Save();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void Cancel()
    {
        // Returns save data to the backup taken in OnEnable, then closes without saving.
        Main.main.SaveData.Restore();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    public void Portuguese(bool isOn)
    {
        // Toggle handlers also fire when a toggle turns off. Returning early means only the newly
        // selected language does anything. The other language handlers follow the same pattern.
        if (!isOn) return;
        // The language is assigned only when it differs from the current one; the save data is
        // written either way.
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Portuguese (Brazil)")
            I2.Loc.LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";
        Main.main.SaveData.GameLanguage = "Portuguese (Brazil)";
        UpdateFlagSprite();
    }

    public void English(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "English (United States)")
            I2.Loc.LocalizationManager.CurrentLanguage = "English (United States)";
        Main.main.SaveData.GameLanguage = "English (United States)";
        UpdateFlagSprite();
    }

    public void German(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "German")
            I2.Loc.LocalizationManager.CurrentLanguage = "German";
        Main.main.SaveData.GameLanguage = "German";
        UpdateFlagSprite();
    }

    public void Italian(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Italian")
            I2.Loc.LocalizationManager.CurrentLanguage = "Italian";
        Main.main.SaveData.GameLanguage = "Italian";
        UpdateFlagSprite();

    }

    public void French(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "French")
            I2.Loc.LocalizationManager.CurrentLanguage = "French";
        Main.main.SaveData.GameLanguage = "French";
        UpdateFlagSprite();
    }

    public void Dutch(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Dutch")
            I2.Loc.LocalizationManager.CurrentLanguage = "Dutch";
        Main.main.SaveData.GameLanguage = "Dutch";
        UpdateFlagSprite();
    }
    
    public void Russian(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Russian")
            I2.Loc.LocalizationManager.CurrentLanguage = "Russian";
        Main.main.SaveData.GameLanguage = "Russian";
        UpdateFlagSprite();
    }

    public void Polish(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Polish")
            I2.Loc.LocalizationManager.CurrentLanguage = "Polish";
        Main.main.SaveData.GameLanguage = "Polish";
        UpdateFlagSprite();
    }

    public void Spanish(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Spanish")
            I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";
        Main.main.SaveData.GameLanguage = "Spanish";
        UpdateFlagSprite();
    }

    public void Czech(bool isOn)
    {
        if (!isOn) return;
        if (I2.Loc.LocalizationManager.CurrentLanguage != "Czech")
            I2.Loc.LocalizationManager.CurrentLanguage = "Czech";
        Main.main.SaveData.GameLanguage = "Czech";
        UpdateFlagSprite();
    }

    public void UpdateFlagSprite()
    {
        // The flag button's parent shows only when MainConfig uses auto-detect. When it is hidden,
        // Ok and Cancel are placed at x -110 and 110; positions are set only in that case.
        btFlag.transform.parent.gameObject.SetActive(Main.main.MainConfig.GameLanguage == GameLanguage.AutoDetect);
        if (!btFlag.transform.parent.gameObject.activeSelf)
        {
            btOk.anchoredPosition = new Vector2(-110, btOk.anchoredPosition.y); 
            btCancel.anchoredPosition = new Vector2(110, btCancel.anchoredPosition.y);
            
        }


        // The saved name is matched with Contains, so "Portuguese (Brazil)" picks the Brazil flag.
        // Any name matching none of these, English included, falls back to the "Usa" sprite.
        if (Main.main.SaveData.GameLanguage.Contains("Portuguese"))
            btFlag.sprite = getFlagSprite("Brazil");
        else
         if (Main.main.SaveData.GameLanguage.Contains("French"))
            btFlag.sprite = getFlagSprite("France");
        else
          if (Main.main.SaveData.GameLanguage.Contains("German"))
            btFlag.sprite = getFlagSprite("Germany");
        else
           if (Main.main.SaveData.GameLanguage.Contains("Italian"))
            btFlag.sprite = getFlagSprite("Italy");
        else
            if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
            btFlag.sprite = getFlagSprite("Netherlands");
        else
             if (Main.main.SaveData.GameLanguage.Contains("Russian"))
            btFlag.sprite = getFlagSprite("Russia");
        else
             if (Main.main.SaveData.GameLanguage.Contains("Spanish"))
            btFlag.sprite = getFlagSprite("Spain");
        else
              if (Main.main.SaveData.GameLanguage.Contains("Polish"))
            btFlag.sprite = getFlagSprite("Poland");
        else
               if (Main.main.SaveData.GameLanguage.Contains("Czech"))
            btFlag.sprite = getFlagSprite("Czech-Republic");
        else
            btFlag.sprite = getFlagSprite("Usa");
    }

    Sprite getFlagSprite(string sprite)
    {
        // Linear search by sprite name; returns null when no sprite in SpriteFlags has that name.
        foreach (Sprite s in SpriteFlags)
        {
            if (s.name == sprite)
                return s;
        }
        return null;
    }


    public void Language()
    {
        // The image is switched off while the panel scales up from zero and switched back on when
        // the tween completes.
        LanguageGameObject.GetComponent<Image>().enabled = false;
        LanguageGameObject.transform.localScale = new Vector3(0, 0, 1);
        LanguageGameObject.gameObject.SetActive(true);
        LanguageGameObject.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack)
            .OnComplete(() => { LanguageGameObject.GetComponent<Image>().enabled = true; });

        // Only five languages map to toggles: index 0 English, 1 Italian, 2 Portuguese, 3 Spanish
        // and 4 Dutch. For any other saved language no toggle is set here. Turning a toggle on, if
        // it was off, raises its handler, which applies that language again.
        if (Main.main.SaveData.GameLanguage.Contains("English"))
            LanguageToggles[0].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("Italian"))
            LanguageToggles[1].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("Portuguese"))
            LanguageToggles[2].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("Spanish"))
            LanguageToggles[3].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
            LanguageToggles[4].isOn = true;
        MasterAudio.PlaySound("sfx_menu_in");
    }

    public void LanguageClose()
    {
        // The image is switched off at once while the panel shrinks, and the panel is deactivated
        // when the 0.5 second shrink ends.
        LanguageGameObject.transform.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InSine)
        .OnComplete(() => { LanguageGameObject.gameObject.SetActive(false); });
        LanguageGameObject.GetComponent<Image>().enabled = false;
        MasterAudio.PlaySound("sfx_menu_out");
    }


}
