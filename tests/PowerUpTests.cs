/*
 * Checks the four power-ups in a running level: when each unlocks, how it charges from cleared
 * tokens, what each does when dragged or tapped, and buying its second level. AtLevel writes a
 * level file and enters the level with ysellian_message_01 to ysellian_message_10 added to the
 * profile's dialogs, as ToLevel does for its own dialogs. Ready sets a power-up's save to
 * unlocked, at the given level, with 1000 tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class PowerUpTests
{
    static Play AtLevel(int level, System.Action<PlayerSaveData> setup = null, string[] rows = null)
    {
        var play = new Play();
        Levels.Write(play.Folder, level, rows ?? Levels.NoLines(), 30, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
        play.ToLevel(level, s =>
        {
            for (var m = 1; m <= 10; m++) s.PlayerDialog.Dialogs.Add("ysellian_message_" + m.ToString("00"));
            if (setup != null) setup(s);
        }, ownLevelFile: true);
        return play;
    }

    static void Ready(LevelPowerUps kind, int level = 1)
    {
        var save = Main.main.player.GetPowerUpSave(kind);
        save.Unlocked = true;
        save.Level = level;
        save.Tokens = 1000;
        // Called after the save fields are set, so the bar entry's unlock check sees the new
        // values.
        LevelPowerUpBar.instance.GetPowerUp(kind).ControlLevelUnlock();
    }

    [Theory]
    [InlineData(3, LevelPowerUps.Sword)]
    [InlineData(8, LevelPowerUps.Mace)]
    [InlineData(16, LevelPowerUps.Hammer)]
    [InlineData(26, LevelPowerUps.Staff)]
    public void EachPowerUpUnlocksAtItsLevelReadyForUse(int level, LevelPowerUps kind)
    {
        using (var play = AtLevel(level, s => s.ShowHelp = true))
        {
            play.Run("wait 4");
            var save = Main.main.player.GetPowerUpSave(kind);
            Assert.True(save.Unlocked);
            Assert.Equal(1000, save.Tokens);
            // With ShowHelp on, the unlock shows formPowerUpUnlocked as the only dialog, and
            // exactly one power-up in the profile is unlocked at each of these levels.
            Assert.Equal(new[] { "formPowerUpUnlocked" }, play.Modals);
            Assert.Single(Main.main.player.SaveData.PowerUp, p => p.Unlocked);
        }
    }

    [Fact]
    public void PowerUpsChargeFromClearedTokens()
    {
        using (var play = AtLevel(5, s => { var p = new PowerUpSave { PowerUp = LevelPowerUps.Sword, Unlocked = true }; s.PowerUp.Add(p); },
            Levels.OneSwapFromALine()))
        {
            play.Swap("3,8", "3,7");
            play.Run("wait 3");
            var charge = Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Tokens;
            // The sword starts at zero tokens, so its charge after one swap equals the tokens
            // cleared, at least the three of the line. The bar's fill is compared with charge / 50
            // to three decimals.
            Assert.True(charge >= 3);
            Assert.Equal(Board.board.Statistics.Tokens, charge);
            Assert.Equal(charge / 50, LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Sword).PowerFill.fillAmount, 3);
        }
    }

    [Fact]
    public void TheSwordDraggedOntoATokenStrikesIt()
    {
        using (var play = AtLevel(5))
        {
            Ready(LevelPowerUps.Sword);
            play.Run("wait 1", "mouse down Sword", "mouse drag 4,4", "wait 0.1", "mouse up 4,4", "wait 3");
            Assert.Equal(1, Board.board.Statistics.Tokens);
            // From 1000 the sword's charge ends at 1: the strike uses up the charge, and the one
            // token it clears is counted back into it.
            Assert.Equal(1, Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Tokens);
        }
    }

    [Fact]
    public void TheMaceDraggedOntoAnObstacleBreaksItButNotAPlainToken()
    {
        var rows = Levels.NoLines();
        rows[3] = "5 C 2 3 4 5 1 2";
        using (var play = AtLevel(8, rows: rows))
        {
            Ready(LevelPowerUps.Mace);
            play.Run("wait 1", "mouse down Mace", "mouse drag 5,5", "wait 0.1", "mouse up 5,5", "wait 2");
            // Dropped on a plain token, the mace does nothing and keeps its 1000 tokens. rows[3]
            // puts a crystal at (2,4); dropping the mace there breaks the crystal and empties the
            // charge.
            Assert.Equal(1000, Main.main.player.GetPowerUpSave(LevelPowerUps.Mace).Tokens);
            play.Run("mouse down Mace", "mouse drag 2,4", "wait 0.1", "mouse up 2,4", "wait 3");
            Assert.Equal(1, Board.board.Objectives.Crystal.QtdeCompleted);
            Assert.Equal(0, Main.main.player.GetPowerUpSave(LevelPowerUps.Mace).Tokens);
        }
    }

    [Fact]
    public void TheStaffDraggedOntoATokenStrikesTokensOfItsColour()
    {
        using (var play = AtLevel(26))
        {
            play.Run("wait 4");
            // Level 26 unlocks the staff with full charge, so no Ready is needed. The strike has
            // to clear between half and all the tokens of the colour at (4,4): with 12 such tokens
            // on the board, that is 6 to 12.
            var color = play.TokenAt(4, 4).TokenID;
            var same = Board.board.TokenList.Count(t => t.TokenID == color);
            play.Run("mouse down Staff", "mouse drag 4,4", "wait 0.1", "mouse up 4,4", "wait 4");
            Assert.Equal(Board.board.Statistics.Tokens, Main.main.player.GetPowerUpSave(LevelPowerUps.Staff).Tokens);
            Assert.InRange(Board.board.Statistics.Tokens, same / 2, same);
        }
    }

    [Fact]
    public void TheHammerTappedShufflesTheBoard()
    {
        using (var play = AtLevel(16))
        {
            play.Run("wait 4");
            Assert.Equal(0, Board.board.Statistics.Shuffle);
            play.Run("mouse down Hammer", "mouse up Hammer", "wait 6");
            Assert.Equal(1, Board.board.Statistics.Shuffle);
            Assert.Equal(Board.board.Statistics.Tokens, Main.main.player.GetPowerUpSave(LevelPowerUps.Hammer).Tokens);
        }
    }

    [Fact]
    public void AHammerChargedToExactlyItsThresholdIsReadyToShuffle()
    {
        // Fifty tokens set directly in the save, with none cleared first, are enough for one
        // shuffle.
        using (var play = AtLevel(17, s => s.PowerUp.Add(new PowerUpSave { PowerUp = LevelPowerUps.Hammer, Unlocked = true, Tokens = 50 })))
        {
            play.Run("wait 4", "mouse down Hammer", "mouse up Hammer", "wait 6");
            Assert.Equal(1, Board.board.Statistics.Shuffle);
        }
    }

    [Fact]
    public void UpgradeBuysLevelTwoWithCoinsOrShowsThatCoinsAreShort()
    {
        using (var play = AtLevel(5, s => s.Coin = 499))
        {
            Ready(LevelPowerUps.Sword);
            play.Run("wait 1", "click LevelPowerUp.Upgrade", "wait 1");
            Assert.Equal(new[] { "formUpgradePowerUp" }, play.Modals);
            Assert.Equal("Level 2", play.Show("PowerUpUpgrade.labelTitle2.text"));
            play.Run("click PowerUpUpgrade.Buy");
            Assert.True((bool)play.Show("PowerUpUpgrade.NeedMoreCoins.gameObject.activeSelf"));
            Assert.Equal(1, Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Level);
            Main.main.player.SaveData.Coin = 1200;
            play.Run("wait 3", "click PowerUpUpgrade.Buy", "wait 1");
            Assert.Equal(2, Main.main.player.GetPowerUpSave(LevelPowerUps.Sword).Level);
            // Level 2 costs 500 coins: 499 is one short and leaves the sword at level 1, while
            // 1200 becomes 700 after the buy and the bar shows II.
            Assert.Equal(700, Main.main.player.SaveData.Coin);
            Assert.Equal("II", play.Show("LevelPowerUpBar.LevelPowerUpList.0.labelLevel.text"));
        }
    }
}
