/*
 * Plays one match of three in the bottom row beside or on an obstacle and checks how that obstacle
 * breaks. MatchBeside writes the level file, loads it through Play, runs an optional callback on
 * the loaded board, makes the swap and waits; the tests then read objectives, token types or
 * sprite names. Obstacles that need two hits are played twice, the second time with the callback
 * setting the state that the first hit leaves.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// A match of three in the bottom row, made by swapping (3,8) with (3,7), with what the test puts at (4,8), beside the
/// match, or on the matched cells: how each obstacle breaks. Only new tokens falling in at the top can match again, far away.
/// </summary>
public class ObstacleTests
{
    /// <summary>
    /// rows[7] is row 8 for Swap and TokenAt. With color "1" it reads "1 1 2 beside 4 5 1 2", and
    /// rows[6] holds a 1 at column 3. The swap therefore lines up 1 1 1 in columns 1 to 3, with
    /// beside at (4,8). onMatched is appended to the column-2 cell, and lastCell fills column 8.
    /// </summary>
    static Play MatchBeside(string color, string beside, string onMatched = "", System.Action<Play> before = null, string lastCell = null)
    {
        var play = new Play();
        var rows = Levels.NoLines();
        var other = color == "1" ? "2" : "1";
        rows[7] = color + " " + color + onMatched + " " + other + " " + beside + " 4 5 1 " + (lastCell ?? "2");
        rows[6] = "3 4 " + color + " 1 2 3 4 5";
        Levels.Write(play.Folder, 5, rows, 20, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
        play.ToLevel(5, ownLevelFile: true);
        if (before != null) before(play);
        play.Swap("3,8", "3,7");
        play.Run("wait 3");
        Assert.Equal(1, Board.board.Statistics.Movements);
        return play;
    }

    /// <summary>
    /// Gives null when the cell is empty, so a removed obstacle compares unequal to its type.
    /// </summary>
    static TipoToken? At(Play play, int c, int r) { var t = play.TokenAt(c, r); return t == null ? (TipoToken?)null : t.Info.TipoToken; }

    [Fact]
    public void ACrystalBesideAMatchBreaks()
    {
        using (var play = MatchBeside("1", "C"))
        {
            Assert.Equal(1, Board.board.Objectives.Crystal.QtdeCompleted);
            Assert.DoesNotContain(Board.board.TokenList, t => t.Info.TipoToken == TipoToken.Box);
        }
    }

    [Fact]
    public void AStoneCracksOnTheFirstMatchAndBreaksOnTheSecond()
    {
        using (var play = MatchBeside("1", "S"))
        {
            // A stone's crack shows only in its sprite: the first match moves it to stone_02
            // without counting the goal, and starting from stone_02 one match removes it.
            Assert.Equal("stone_02", play.TokenAt(4, 8).tokenSprite.CurrentSprite.name);
            Assert.Equal(0, Board.board.Objectives.Stone.QtdeCompleted);
        }
        using (var play = MatchBeside("1", "S", before: p => p.TokenAt(4, 8).tokenSprite.SetSprite("stone_02")))
        {
            Assert.Equal(1, Board.board.Objectives.Stone.QtdeCompleted);
            Assert.NotEqual(TipoToken.Stone, At(play, 4, 8));
        }
    }

    [Fact]
    public void IceMeltsOnlyBesideAFireTokenMatch()
    {
        // Colour 2 leaves the ice at ice_01 and colour 1 takes it to ice_02; from ice_02, one
        // match plus two more seconds completes the ice goal.
        using (var play = MatchBeside("2", "I"))
            Assert.Equal("ice_01", play.TokenAt(4, 8).tokenSprite.CurrentSprite.name);
        using (var play = MatchBeside("1", "I"))
            Assert.Equal("ice_02", play.TokenAt(4, 8).tokenSprite.CurrentSprite.name);
        using (var play = MatchBeside("1", "I", before: p => p.TokenAt(4, 8).tokenSprite.SetSprite("ice_02")))
        {
            play.Run("wait 2");
            Assert.Equal(1, Board.board.Objectives.Ice.QtdeCompleted);
        }
    }

    [Fact]
    public void LavaIsPutOutOnlyBesideAWaterTokenMatch()
    {
        // The reverse of ice: colour 1 leaves the lava in place and uncounted, while colour 2 puts
        // it out.
        using (var play = MatchBeside("1", "L"))
        {
            Assert.Equal(TipoToken.Lava, At(play, 4, 8));
            Assert.Equal(0, Board.board.Objectives.Lava.QtdeCompleted);
        }
        using (var play = MatchBeside("2", "L"))
        {
            Assert.Equal(1, Board.board.Objectives.Lava.QtdeCompleted);
            Assert.NotEqual(TipoToken.Lava, At(play, 4, 8));
        }
    }

    [Fact]
    public void AThingBesideAMatchIsKilledAndThingsSpreadAfterAMove()
    {
        using (var play = MatchBeside("1", "T"))
        {
            Assert.Equal(1, Board.board.Objectives.Thing.QtdeCompleted);
            Assert.DoesNotContain(Board.board.TokenList, t => t.Info.TipoToken == TipoToken.Thing);
        }
        // Column 4 holds a plain 4 and the Thing sits at column 8, away from the match, so a count
        // of two or more afterwards shows that it spread after the move.
        using (var play = MatchBeside("1", "4", lastCell: "T"))
        {
            play.Run("wait 3");
            Assert.True(Board.board.TokenList.Count(t => t.Info.TipoToken == TipoToken.Thing) >= 2);
        }
    }

    [Fact]
    public void AChainedTokenInAMatchLosesItsChainAndStays()
    {
        using (var play = MatchBeside("1", "4", onMatched: "#", before: p => p.TokenAt(2, 8).TrocaTipo("token01")))
        {
            Assert.Equal(1, Board.board.Objectives.Chain.QtdeCompleted);
            Assert.Equal("", play.TokenAt(2, 8).PresoPattern);
        }
    }

    [Fact]
    public void AGoldTileGivesFiftyCoinsOncePerProfile()
    {
        // The gold key "5_2_8" is level, column and row. The restart checks that, with the key
        // recorded in the profile, the tile is not put back.
        using (var play = MatchBeside("1", "4", onMatched: "$"))
        {
            Assert.Equal(1, Board.board.Objectives.SpecialToken1.QtdeCompleted);
            Assert.Equal(50, Main.main.player.SaveData.Coin);
            Assert.Contains("5_2_8", Main.main.player.SaveData.GoldCollected);
            Assert.Equal(0, Board.board.Tabs[2, 8].TokenSpecial);
            play.Run("click LevelInterface.RestartLevel", "wait 8");
            Assert.Equal(0, Board.board.Tabs[2, 8].TokenSpecial);
        }
    }

    [Fact]
    public void MetalTakesTwoMatchesAndCountsItsGoal()
    {
        // TokenSpecial2 is the strength the metal has left: a first match leaves 2 and counts
        // nothing, and from 2 one match takes it to 0 and counts the goal.
        using (var play = MatchBeside("1", "4", onMatched: "M"))
        {
            Assert.Equal(2, Board.board.Tabs[2, 8].TokenSpecial2);
            Assert.Equal(0, Board.board.Objectives.Metal.QtdeCompleted);
        }
        using (var play = MatchBeside("1", "4", onMatched: "M", before: p => Board.board.Tabs[2, 8].TokenSpecial2 = 2))
        {
            Assert.Equal(0, Board.board.Tabs[2, 8].TokenSpecial2);
            Assert.Equal(1, Board.board.Objectives.Metal.QtdeCompleted);
        }
    }
}
