/*
 * Play-through tests of the level menu and the help forms. They drive the game with Play's
 * scripted commands ("click", "wait", "key") and check the result through the open modal names and
 * the player's save data. Two tests run on a level 5 file written by Levels.Write, and one runs on
 * the game's own level 2. Setup callbacks edit PlayerSaveData before the level starts, and each
 * Play is disposed by its using block.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelMenuHelpTests
{
    /// <summary>
    /// Writes level 5 as the 8x8 no-lines board with 30 moves and a goal of 99 token05s, then
    /// enters it with the optional setup passed on to ToLevel.
    /// </summary>
    static Play AtLevel5(System.Action<PlayerSaveData> setup = null)
    {
        var play = new Play();
        Levels.Write(play.Folder, 5, Levels.NoLines(), 30, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
        play.ToLevel(5, setup, ownLevelFile: true);
        return play;
    }

    [Fact]
    public void TheLevelMenuRestartsOpensOptionsTurnsHelpOffAndLeavesForTheMapOrTheMainMenu()
    {
        using (var play = AtLevel5(s => s.ShowHelp = true))
        {
            play.Run("click LevelInterface.Menu", "wait 1");
            // The menu opens alone, and the options form then replaces it as the only modal.
            Assert.Equal(new[] { "formMenu" }, play.Modals);
            play.Run("click LevelInterface.ShowOptions", "wait 1");
            Assert.Equal(new[] { "formOptions" }, play.Modals);
            // Escape closes options, the menu is reopened, and clicking the cbShowHelp toggle
            // turns ShowHelp off in the save data.
            play.Run("key Escape", "wait 1", "click LevelInterface.Menu", "wait 1", "click cbShowHelp");
            Assert.False(Main.main.player.SaveData.ShowHelp);
            // Movements is set by hand so that the restart below can be seen resetting it to 0.
            Board.board.Statistics.Movements = 3;
            play.Run("click LevelInterface.RestartLevel", "wait 8");
            Assert.Equal("level", Application.loadedLevelName);
            Assert.Equal(0, Board.board.Statistics.Movements);
            play.Run("click LevelInterface.Menu", "wait 1", "click LevelInterface.MainMenu", "wait 6");
            Assert.Equal("mainmenu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void OnItsLevelTheHelpShowsItsTextsOneByOneAndItsToggleTurnsHelpOff()
    {
        using (var play = new Play().ToLevel(2, s => s.ShowHelp = true))
        {
            play.Run("wait 4");
            // With ShowHelp on, level 2 opens its crystal help by itself after about four seconds
            // and records help_crystal as seen.
            Assert.Equal(new[] { "formHelp" }, play.Modals);
            Assert.Equal("Make matches next to crystals to break them.", play.Show("formHelp.labelHelp.text"));
            Assert.Contains("help_crystal", Main.main.player.SaveData.Help);
            // Shows the form again straight from code with two keys: the label first holds
            // help_moves' text, and CloseHelp below moves on to help_score's.
            LevelInterface.instance.formHelp.Show(1, new[] { "help_moves", "help_score" }, 0, 0, null);
            Assert.Equal("Watch your moves: when they run out, the level is lost.", play.Show("formHelp.labelHelp.text"));
            play.Run("wait 1", "click formHelp.CloseHelp");
            Assert.Equal("Score high to earn up to three stars.", play.Show("formHelp.labelHelp.text"));
            play.Run("click ShowHelp", "wait 1", "click formHelp.CloseHelp", "wait 1");
            Assert.Empty(play.Modals);
            Assert.False(Main.main.player.SaveData.ShowHelp);
        }
    }

    [Fact]
    public void TheBonusPowerUpHelpShowsOnce()
    {
        var rows = Levels.NoLines();
        // By the legend in Levels.Write, "+0" puts onboard power-up 01 in column 1 of row 5.
        rows[4] = "+0 1 2 3 4 5 1 2";
        using (var play = new Play())
        {
            Levels.Write(play.Folder, 5, rows, 30, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
            // Marks five other help keys as already seen, so the bonus power-up help is the one
            // that opens.
            play.ToLevel(5, s => { s.ShowHelp = true; foreach (var h in new[] { "help_chest", "help_swapmode", "help_moves", "help_crystal", "help_taskbar" }) s.Help.Add(h); }, ownLevelFile: true);
            play.Run("wait 3");
            Assert.Equal(new[] { "formHelpBonusPowerUp" }, play.Modals);
            Assert.Contains("Bonus_PoweUp", Main.main.player.SaveData.Help);
            // Return closes the form, and after a restart no modal opens because Bonus_PoweUp is
            // already in Help.
            play.Run("key Return", "wait 1", "click LevelInterface.RestartLevel", "wait 10");
            Assert.Empty(play.Modals);
        }
    }
}
