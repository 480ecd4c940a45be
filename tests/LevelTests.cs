/*
 * Tests that a swap is only spent when it makes a line, run on level 5 written with Levels.Write
 * and entered through Play.ToLevel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Turns (name, count, sprite) triples into the goal map that Levels.Write takes.
    /// </summary>
    static Dictionary<string, (int, string)> Goals(params (string, int, string)[] goals) { return goals.ToDictionary(g => g.Item1, g => (g.Item2, g.Item3)); }

    [Fact]
    public void ASwapThatMakesALineClearsItScoresItAndUsesAMove()
    {
        using (var play = new Play())
        {
            var rows = Levels.NoLines();
            // Row 1 becomes 1 1 2 1 …; swapping columns 3 and 4 gives 1 1 1 2, a line of three
            // token01s.
            rows[0] = "1 1 2 1 5 2 3 4";
            Levels.Write(play.Folder, 5, rows, 20, Goals(("Token1", 30, "token01")));
            play.ToLevel(5, ownLevelFile: true);
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);
            Assert.Equal(64, Board.board.TokenList.Count);
            play.Swap("3,1", "4,1");
            play.Run("wait 3");
            Assert.Equal(1, Board.board.Statistics.Movements);
            Assert.True(Board.board.Statistics.Score > 0);
            Assert.Equal(3, Board.board.Objectives.Token1.QtdeCompleted);
            // After clearing and refilling, all 64 tokens are attached again (AnexadoEm set).
            Assert.Equal(64, Board.board.TokenList.Count(t => t.AnexadoEm != null));
            // One move is spent: 20 - 1 = 19 shown.
            Assert.Equal("19", play.Show("LevelInterface.MovementsLeftLabel.text"));
        }
    }

    [Fact]
    public void ASwapThatMakesNothingSwapsBackAndUsesNoMove()
    {
        using (var play = new Play())
        {
            Levels.Write(play.Folder, 5, Levels.NoLines(), 20, Goals(("Token1", 30, "token01")));
            play.ToLevel(5, ownLevelFile: true);
            var first = play.TokenAt(1, 1);
            // On the no-lines board, row 1 becomes 2 1 3 4 …, which makes no line horizontally or
            // in columns 1 and 2. The swap is undone, no move is counted, and the same token is
            // back at (1,1).
            play.Swap("1,1", "2,1");
            play.Run("wait 2");
            Assert.Equal(0, Board.board.Statistics.Movements);
            Assert.Same(first, play.TokenAt(1, 1));
        }
    }
}
