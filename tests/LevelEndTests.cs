/*
 * Tests what happens when a level ends. OneMatchFromTheEnd writes level 5 with a single goal and
 * rows that offer one winning swap, and sets the mode and earlier stars in the save. The tests
 * then complete the level, replay it for fewer stars or log it. Others run out of moves by forcing
 * Movements to the limit. Results are read from the board's statistics, the save data, the open
 * modals and the log file.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEndTests
{
    /// <summary>A level whose only goal is three token01s, met by the one swap that the board offers at (3,1)-(3,2).</summary>
    static Play OneMatchFromTheEnd(int moves = 20, GameMode mode = GameMode.gmChallenge, int[] stars = null, int starsBefore = 0)
    {
        var play = new Play();
        var rows = Levels.NoLines();
        // Only the first two rows are replaced; the rest stay as NoLines gives them.
        rows[0] = "1 1 2 4 5 2 3 4";
        rows[1] = "3 4 1 5 2 3 4 5";
        Levels.Write(play.Folder, 5, rows, moves, new Dictionary<string, (int, string)> { { "Token1", (3, "token01") } }, stars);
        play.ToLevel(5, s => { s.GameMode = mode; s.LevelInfo(5).Stars = starsBefore; }, ownLevelFile: true);
        return play;
    }

    [Fact]
    public void MeetingEveryGoalCompletesTheLevelTheFormCountsItUpAndContinueUnlocksTheNextLevel()
    {
        // With 4 moves and star thresholds of 100, 200 and 100000, the one swap ends the level on
        // 2 stars.
        using (var play = OneMatchFromTheEnd(moves: 4, stars: new[] { 100, 200, 100000 }))
        {
            Assert.Single(LevelObjectives.instance.Objectives);
            play.Swap("3,1", "3,2");
            play.Run("wait 2");
            Assert.Equal(3, Board.board.Objectives.Token1.QtdeCompleted);
            Assert.NotEqual(BoardStatus.bsPlaying, Board.board.Status);
            play.Run("wait 12");
            Assert.Equal(new[] { "formLevelCompleted" }, play.Modals);
            // At the form, Movements reads the full limit of 4: the 1 move used plus the 3 left
            // have been counted up.
            Assert.Equal(4, Board.board.Statistics.Movements);
            Assert.Equal(1, Board.board.Statistics.MovementsOnLevelCompleted);
            Assert.Equal(3, Board.board.Statistics.MovementsLeftOnLevelCompleted);
            Assert.Equal(Board.board.Statistics.Score.ToString(), play.Show("formLevelCompleted.labelScore.text"));
            Assert.Equal("1", play.Show("formLevelCompleted.lbMoves.text"));
            Assert.Equal("3", play.Show("formLevelCompleted.lbRemainingMoves.text"));
            Assert.Equal(2, Board.board.Statistics.Stars);
            Assert.Equal(2, Main.main.player.SaveData.LevelInfo(5).Stars);

            // The level-end button goes to the map, where level 6 is both current and unlocked.
            play.Run("click Level.BackToEditor", "wait 6");
            Assert.Equal("map", Application.loadedLevelName);
            Assert.True(Main.main.player.SaveData.LevelInfo(5).Completed);
            Assert.Equal(6, Main.main.player.SaveData.Level);
            Assert.Equal(6, Main.main.player.SaveData.UnlockedLevel);
            // After Start the unlocked level still reads 6, so the value was saved.
            play.Start();
            Assert.Equal(6, Main.main.player.SaveData.UnlockedLevel);
        }
    }

    [Fact]
    public void ReplayingALevelForFewerStarsKeepsItsBest()
    {
        using (var play = OneMatchFromTheEnd(stars: new[] { 100, 200, 100000 }, starsBefore: 3))
        {
            play.Swap("3,1", "3,2");
            play.Run("wait 14");
            Assert.Equal(2, Board.board.Statistics.Stars);
            // The saved stars stay at the earlier 3, although this run earned 2.
            Assert.Equal(3, Main.main.player.SaveData.LevelInfo(5).Stars);
        }
    }

    [Fact]
    public void WithSaveLogsEachCompletedLevelAddsARowToTheLog()
    {
        using (var play = OneMatchFromTheEnd(mode: GameMode.gmRelaxed))
        {
            // SaveLogs is switched on after the level has started, and the row is still written on
            // completion.
            play.Run("set MainConfig.SaveLogs true");
            play.Swap("3,1", "3,2");
            play.Run("wait 12");
            // Blank lines are dropped, so lines[0] is the header and lines[1] is this level's row.
            var lines = File.ReadAllLines(Path.Combine(play.Folder, "log.csv")).Where(l => l.Length > 0).ToArray();
            Assert.Equal("Level,Time,Movements,Movements Left,Score,Stars,Coins,Challenge Mode", lines[0]);
            Assert.StartsWith("5,", lines[1]);
            // Relaxed mode writes False in the Challenge Mode column.
            Assert.EndsWith(",False", lines[1]);
        }
    }

    [Fact]
    public void OutOfMovesBuysTenMoreForFiveHundredCoinsOrShowsThatCoinsAreShort()
    {
        using (var play = OneMatchFromTheEnd(moves: 1))
        {
            play.Swap("1,8", "2,8");
            play.Swap("4,4", "5,4");
            // Forcing Movements to the limit of 1 brings up the out-of-moves form after a wait.
            Board.board.Statistics.Movements = 1;
            play.Run("wait 4");
            Assert.Equal(new[] { "formNoMovesLeft" }, play.Modals);
            play.Run("click formOutOfMoves.Buy", "wait 1");
            // With too few coins, Buy shows NeedMoreCoins and the form stays open.
            Assert.True(Map_NeedMoreCoinsShown());
            Assert.Equal(new[] { "formNoMovesLeft" }, play.Modals);
            Main.main.player.SaveData.Coin = 600;
            // With 600 coins, Buy takes 500, leaving 100. It closes the form and grants 10 more
            // moves.
            play.Run("wait 2", "click formOutOfMoves.Buy", "wait 3");
            Assert.Equal(100, Main.main.player.SaveData.Coin);
            Assert.Empty(play.Modals);
            Assert.True(Board.board.Statistics.BoughtExtraMoves);
            Assert.Equal(10, Board.board.Info.MovementsLimit - Board.board.Statistics.Movements);
        }
    }

    /// <summary>
    /// FindObjectOfType gives null when no formOutOfMoves exists, and the read then throws.
    /// </summary>
    static bool Map_NeedMoreCoinsShown() { return Object.FindObjectOfType<formOutOfMoves>().NeedMoreCoins.activeSelf; }

    [Fact]
    public void OutOfMovesRestartsTheLevelOrGoesBackToTheMap()
    {
        using (var play = OneMatchFromTheEnd(moves: 1))
        {
            Board.board.Statistics.Movements = 1;
            // RestartLevel reloads the level scene with Movements back at 0. Forcing 1 again
            // brings the form back, this time to test the map path.
            play.Run("wait 4", "click LevelInterface.RestartLevel", "wait 8");
            Assert.Equal("level", Application.loadedLevelName);
            Assert.Equal(0, Board.board.Statistics.Movements);
            Board.board.Statistics.Movements = 1;
            play.Run("wait 4", "click LevelInterface.BackToMap", "wait 6");
            Assert.Equal("map", Application.loadedLevelName);
        }
    }
}
