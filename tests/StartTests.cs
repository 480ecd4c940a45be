/*
 * Checks the first start, from boot through the splashes to a main menu that asks for a player. It
 * also checks that a save written by SaveGame gives back its profile and settings on the next
 * start.
 */
using System.IO;
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartShowsTheSplashesThenTheMainMenuWithTheCreatePlayerDialog()
    {
        using (var play = new Play())
        {
            Assert.Equal("boot", play.Show("Application.loadedLevelName"));
            play.Run("wait 4");
            Assert.Equal("splash", play.Show("Application.loadedLevelName"));
            play.Run("wait 11");
            Assert.Equal("mainmenu", play.Show("Application.loadedLevelName"));
            // With no profile saved, the create-player dialog is the only one open, and the
            // welcome uses the default name.
            Assert.Equal(new[] { "formCreatePlayer" }, Dialogs.Modals.Select(d => d.name));
            Assert.True(MainMenu.instance.formCreatePlayer.gameObject.activeSelf);
            Assert.Equal("Welcome, Player!", play.Show("MainMenu.edWelcome.text"));
        }
    }

    [Fact]
    public void ASaveWrittenBySaveGameIsReadBackAtTheNextStart()
    {
        using (var play = new Play())
        {
            play.Run("wait 1");
            // Nothing is written to the save folder during boot; the file appears once SaveGame
            // runs.
            Assert.False(File.Exists(play.SaveFile));
            var player = new Player("Aria");
            player.SaveData.Coin = 321;
            Main.main.SaveData.playerList.Add(player);
            Main.main.SaveData.ActivePlayerIndex = 0;
            Main.main.SaveData.MusicVolume = 0.25f;
            Main.main.MainConfig.SaveGame();
            Assert.True(File.Exists(play.SaveFile));

            // Start boots again from the written file, so the profile is already active before the
            // menu loads and no create-player dialog opens.
            play.Start();
            Assert.Equal("Aria", Main.main.player.SaveData.Name);
            Assert.Equal(321, Main.main.player.SaveData.Coin);
            Assert.Equal(0.25f, Main.main.SaveData.MusicVolume);
            play.Run("wait 15");
            Assert.Equal("mainmenu", play.Show("Application.loadedLevelName"));
            Assert.Empty(Dialogs.Modals);
            Assert.Equal("Welcome, Aria!", play.Show("MainMenu.edWelcome.text"));
        }
    }
}
