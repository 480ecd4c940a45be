/*
 * Checks the main menu's Extras, Quit and keyboard paths from a fresh profile, each test in its
 * own Play session. Link buttons are observed through console output, and credits through the
 * loaded scene. Keys are observed through time scale, coins and the build label.
 */
using System;
using Host;
using System.IO;
using UnityEngine;
using Xunit;

public class ExtrasQuitKeysTests
{
    [Fact]
    public void ExtrasOpenTheLinksAndCreditsPlayThenReturnToTheMenu()
    {
        using (var play = new Play().ToMenu())
        {
            play.CreateProfile("Aria");
            // The link buttons can only be seen as OpenURL lines written to the console, so output
            // goes to a StringWriter; finally restores it even if Run throws.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { play.Run("click MainMenu.Extras", "wait 1", "click formExtras.MoreGames", "click formExtras.Privacy"); }
            finally { Console.SetOut(console); }
            Assert.Contains("OpenURL: http://www.gamestudio.example/", output.ToString());
            Assert.Contains("OpenURL: http://www.gamestudio.example/policy/", output.ToString());

            // The save file is deleted first, so its return shows that opening credits saves the
            // profile.
            File.Delete(play.SaveFile);
            play.Run("click formExtras.Credits", "wait 5");
            Assert.True(File.Exists(play.SaveFile));
            Assert.Equal("credits", Application.loadedLevelName);
            Assert.Equal("Version 1.0.5", play.Show("Credits.LabelVersion.text"));
            // Left alone, the credits go back to the main menu within 40 seconds; a click during
            // them does so within five.
            play.Run("wait 40");
            Assert.Equal("mainmenu", Application.loadedLevelName);

            play.Run("click MainMenu.Extras", "wait 1", "click formExtras.Credits", "wait 5", "hold Mouse0", "wait 0.1", "release Mouse0", "wait 5");
            Assert.Equal("mainmenu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void QuitCancelClosesTheDialogAndQuitEndsTheProgram()
    {
        using (var play = new Play().ToMenu())
        {
            play.CreateProfile("Aria");
            play.Run("click MainMenu.Quit", "wait 1", "click formQuitGame.CloseQuitGame", "wait 1");
            Assert.Empty(play.Modals);
            Assert.False(Main.main.formQuitGame.gameObject.activeSelf);
            play.Run("click MainMenu.Quit", "wait 1");
            Assert.Equal(new[] { "formQuitGame" }, play.Modals);
            // QuitGame is run through Commands.Run directly, and the test expects the false result
            // as the sign that the program ends.
            Assert.False(Commands.Run("click formQuitGame.QuitGame"));
        }
    }

    [Fact]
    public void KeysPressTheTopDialogsButtonsAndTheCheatAndBuildLabelKeys()
    {
        using (var play = new Play().ToMenu())
        {
            play.CreateProfile("Aria");
            play.Run("click MainMenu.Options", "wait 1", "key Escape", "wait 1");
            Assert.Empty(play.Modals);
            // F5 and G do nothing until CheatMode is on; then the pair sets timeScale to 5 and
            // brings the coins from 0 to 1000.
            play.Run("key F5", "key G");
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, Main.main.player.SaveData.Coin);
            play.Run("set MainConfig.CheatMode true", "key F5", "key G");
            Assert.Equal(5f, Time.timeScale);
            Assert.Equal(1000, Main.main.player.SaveData.Coin);

            Assert.False(Main.main.MainConfig.BuildVersion.gameObject.activeSelf);
            // Ctrl+Alt+V shows the build label, and B with both modifiers still held hides it
            // again.
            play.Run("hold LeftControl", "hold LeftAlt", "key V");
            Assert.True(Main.main.MainConfig.BuildVersion.gameObject.activeSelf);
            play.Run("key B", "release LeftAlt", "release LeftControl");
            Assert.False(Main.main.MainConfig.BuildVersion.gameObject.activeSelf);
        }
    }
}
