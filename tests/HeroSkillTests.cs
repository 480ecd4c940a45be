/*
 * Tests each hero's skill on a level written for the test. WithFullBar writes level 5 with a goal
 * of 99 token05s, makes the given hero active and unlocked, and fills its charge to 30. It then
 * uses the skill and checks that the button hides and the charge drops to 0, so each skill test
 * only checks one board effect. Two more tests cover the hero form a new player sees and how the
 * bar charges and keeps its charge.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroSkillTests
{
    static Play WithFullBar(int hero)
    {
        var play = new Play();
        Levels.Write(play.Folder, 5, Levels.NoLines(), 30, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
        play.ToLevel(5, s =>
        {
            s.ActiveHero = hero;
            s.getHero(hero).Unlocked = true;
            // The charge field is picked by name from the hero number, so hero must match one of
            // the TokensUnlockPowerUpHero fields. 30 is a full bar, since the bar shows cleared
            // tokens over 30.
            typeof(PlayerSaveData).GetField("TokensUnlockPowerUpHero" + hero).SetValue(s, 30);
        }, ownLevelFile: true);
        play.Run("wait 1");
        Assert.Equal(hero, Main.main.player.SaveData.ActiveHero);
        Assert.True(HeroBar.instance.btSkill.gameObject.activeSelf);
        play.Run("click HeroBar.UseSkill", "wait 0.5");
        Assert.False(HeroBar.instance.btSkill.gameObject.activeSelf);
        Assert.Equal(0, (int)typeof(PlayerSaveData).GetField("TokensUnlockPowerUpHero" + hero).GetValue(Main.main.player.SaveData));
        return play;
    }

    [Fact]
    public void ANewPlayersFirstHeroFormClosesOnItsButtonAndTheBoardPlaysOn()
    {
        using (var play = new Play())
        {
            Levels.Write(play.Folder, 1, Levels.OneSwapFromALine(), 20, new Dictionary<string, (int, string)> { { "Token1", (3, "token01") } });
            Levels.Write(play.Folder, 2, Levels.OneSwapFromALine(), 20, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
            // The profile's help list is emptied before level 1 loads.
            play.ToLevel(1, s => s.Help.Clear(), ownLevelFile: true);
            play.Swap("3,8", "3,7");
            // The swap lines up token01s for level 1's goal of three. BackToEditor at the end of a
            // level leads to the map, whose forms are closed before level 2 starts.
            play.Run("wait 16", "click Level.BackToEditor", "wait 6");
            play.CloseMapForms();
            play.Run("click Map.Play", "wait 1", "click HeroSelection.Play", "wait 10");
            // Starting level 2 shows FormHeroUnlocked; once it is closed, the board still takes a
            // swap and counts one move.
            Assert.Equal(new[] { "FormHeroUnlocked" }, play.Modals);
            play.Run("wait 3", "click HeroUnlocked.Close", "wait 1");
            Assert.Empty(play.Modals);
            play.Swap("3,8", "3,7");
            play.Run("wait 3");
            Assert.Equal(1, Board.board.Statistics.Movements);
            Assert.True(Board.board.Statistics.Tokens >= 3);
        }
    }

    [Fact]
    public void TheKnightTurnsTokensIntoPowerUps()
    {
        using (var play = WithFullBar(1))
        {
            play.Run("wait 3");
            Assert.Equal(2, Board.board.TokenList.Count(t => t.Info.TipoToken == TipoToken.OnboardPowerUp01));
            Assert.Equal(1, Board.board.TokenList.Count(t => t.Info.TipoToken == TipoToken.OnboardPowerUp03));
        }
    }

    [Fact]
    public void TheArchersCrossbowShootsAlongTheClickedRowAndTheOneAbove()
    {
        using (var play = WithFullBar(2))
        {
            Assert.True(Board.board.UsingArrow);
            // The skill arms an arrow; a click on 4,5 fires it, disarms it and clears at least 16
            // tokens.
            play.Run("mouse enter 4,5", "mouse down 4,5", "mouse up 4,5", "wait 6");
            Assert.False(Board.board.UsingArrow);
            Assert.True(Board.board.Statistics.Tokens >= 16);
        }
    }

    [Fact]
    public void TheDwarfGivesExtraTokensForTenMoves()
    {
        using (var play = WithFullBar(3))
        {
            Assert.True(Board.board.ExtraTokenReward);
            // The effect lasts ten moves, counted down in QtdeLeft.
            Assert.Equal(10, HeroBar.instance.QtdeLeft);
        }
    }

    [Fact]
    public void TheSorceressChainsTokens()
    {
        using (var play = WithFullBar(4))
        {
            Assert.True(Board.board.ChainMode);
            var id = play.TokenAt(1, 1).TokenID;
            // The chain list is cleared, so afterwards it holds only what the click on 1,1 added.
            Board.board.ChainList.Clear();
            play.Run("mouse down 1,1", "mouse up 1,1");
            Assert.Equal(new[] { play.TokenAt(1, 1) }, Board.board.ChainList);
        }
    }

    [Fact]
    public void TheWarriorMovesTokensWithoutAMatch()
    {
        using (var play = WithFullBar(5))
        {
            Assert.True(Board.board.CanMoveWithoutMatch);
            var first = play.TokenAt(1, 1);
            play.Swap("1,1", "2,1");
            play.Run("wait 2");
            // A swap with no match still moves the token: the same instance now sits at 2,1, and
            // the move counts while QtdeLeft reads 5.
            Assert.Same(first, play.TokenAt(2, 1));
            Assert.Equal(1, Board.board.Statistics.Movements);
            Assert.Equal(5, HeroBar.instance.QtdeLeft);
        }
    }

    [Fact]
    public void TheBarChargesFromClearedTokensAndKeepsItsChargeBetweenLevels()
    {
        using (var play = new Play())
        {
            var rows = Levels.OneSwapFromALine();
            Levels.Write(play.Folder, 5, rows, 30, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
            play.ToLevel(5, s => s.getHero(1).Unlocked = true, ownLevelFile: true);
            play.Swap("3,8", "3,7");
            play.Run("wait 3");
            var cleared = Board.board.Statistics.Tokens;
            // The fill is cleared tokens over 30; for example, clearing 3 fills 0.1 of the bar.
            Assert.Equal(cleared / 30f, HeroBar.instance.btSkillFill.fillAmount, 3);
            play.Run("click LevelInterface.Menu", "wait 1", "click LevelInterface.BackToMap", "wait 6");
            // Leaving through the menu keeps the charge in the save, equal to the tokens cleared.
            Assert.Equal(cleared, Main.main.player.SaveData.TokensUnlockPowerUpHero1);
        }
    }
}
