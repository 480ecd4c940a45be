/*
 * Opens the options form from the main menu with a new profile. It checks that changes take effect
 * while the form is open, that Ok keeps them across a restart of the game, and that Cancel puts
 * the earlier values back.
 */
using UnityEngine;
using Xunit;

public class OptionsTests
{
    static Play WithProfile()
    {
        var play = new Play().ToMenu();
        play.CreateProfile("Aria");
        play.Run("click MainMenu.Options", "wait 1");
        return play;
    }

    [Fact]
    public void OptionsApplyAtOnceAndOkSavesThem()
    {
        using (var play = WithProfile())
        {
            // The SFX volume and the help flag are in the save data at once, while the music
            // volume is checked on MasterAudio's playlist after a short wait.
            play.Run("set interfaceOptions.SFXVolume.value 0.2", "set interfaceOptions.MusicVolume.value 0.1", "click interfaceOptions.ShowHelp", "click CbRelaxed");
            Assert.Equal(0.2f, Main.main.SaveData.SfxVolume);
            Assert.False(Main.main.player.SaveData.ShowHelp);
            play.Run("wait 0.1");
            Assert.Equal(0.1f, DarkTonic.MasterAudio.MasterAudio.PlaylistMasterVolume);
            play.Run("click interfaceOptions.Ok", "wait 1");
            Assert.Empty(play.Modals);

            // Start boots the game again, so these values come from what Ok saved.
            play.Start();
            Assert.Equal(0.2f, Main.main.SaveData.SfxVolume);
            Assert.Equal(0.1f, Main.main.SaveData.MusicVolume);
            Assert.False(Main.main.player.SaveData.ShowHelp);
            Assert.Equal(GameMode.gmRelaxed, Main.main.player.SaveData.GameMode);
        }
    }

    [Fact]
    public void CancelRestoresVolumesFullScreenAndCursor()
    {
        using (var play = WithProfile())
        {
            play.Run("set interfaceOptions.SFXVolume.value 0.2", "set interfaceOptions.MusicVolume.value 0.1", "click interfaceOptions.FullScreen", "click interfaceOptions.CustomCursor");
            Assert.False(Main.main.SaveData.FullScreen);
            Assert.True(Cursor.visible);
            play.Run("click interfaceOptions.Cancel", "wait 1");
            // 0.7 is what both volumes were before the form opened. Turning the custom cursor off
            // had shown the system cursor; Cancel hides it again and shows the game's own cursor.
            Assert.Equal(0.7f, Main.main.SaveData.SfxVolume);
            Assert.Equal(0.7f, Main.main.SaveData.MusicVolume);
            Assert.True(Main.main.SaveData.FullScreen);
            Assert.True(Screen.fullScreen);
            Assert.False(Cursor.visible);
            Assert.True(Main.main.GameCursor.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheLanguagePanelSetsTheLanguageTheSavedLanguageAndTheFlag()
    {
        using (var play = WithProfile())
        {
            play.Run("click interfaceOptions.Language", "wait 1", "click interfaceOptions.Italian", "click interfaceOptions.LanguageClose", "click interfaceOptions.Ok", "wait 1");
            Assert.Equal("Italian", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Equal("Italian", Main.main.SaveData.GameLanguage);
            Assert.Equal("Italy", play.Show("interfaceOptions.btFlag.sprite.name"));
            Assert.Equal("Benvenuto, Aria!", play.Show("MainMenu.edWelcome.text"));
        }
    }
}
