/*
 * Level play tests: starting a level, a story dialog before play, goals and stars, chests, hints,
 * shuffling and seeded dealing. Most tests write level 5 with Levels.Write and enter it through
 * Play.ToLevel. They then act through Play.Swap and timed waits, and read Board.board,
 * LevelInterface and LevelObjectives. Board positions are given as column then row, both counted
 * from 1, so "3,8" is column 3 of the bottom row.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelPlayTests
{
    [Fact]
    public void StartingALevelBuildsTheBoardFillsItWithoutLinesShowsTheHudAndThenPlays()
    {
        // Sets up level 2 as unlocked and selected, with 75 coins, help off, hero 1 unlocked with
        // its help seen, and two dialogs already played. No story form should then stand in the
        // way of Play.
        using (var play = new Play().ToMap(s => { s.UnlockedLevel = 2; s.Level = 2; s.Coin = 75; s.ShowHelp = false; s.getHero(1).Unlocked = true; s.Help.Add("help_hero_01");
            s.PlayerDialog.Dialogs.AddRange(new[] { "dialog1", "hero_1" }); }))
        {
            play.CloseMapForms(4);
            // Map Play opens hero selection, and its Play loads the "level" scene.
            play.Run("click Map.Play", "wait 1", "click HeroSelection.Play", "wait 6");
            Assert.Equal("level", Application.loadedLevelName);
            Assert.Equal(BoardStatus.bsShowing, Board.board.Status);
            // Level 2 deals 64 tokens on its 8x8 board, and four of them are crystals
            // (TipoToken.Box).
            Assert.Equal(4, Board.board.TokenList.Count(t => t.Info.TipoToken == TipoToken.Box));
            Assert.Equal(64, Board.board.TokenList.Count);
            // The filled board must hold no ready-made line. Every cell is checked as the start of
            // a line of three going right and going down.
            for (var c = 1; c <= 8; c++)
                for (var r = 1; r <= 8; r++)
                {
                    // c <= 6 keeps c + 2 inside the eight columns; for example, c = 6 checks
                    // columns 6, 7 and 8. Row 7 and row 8 are checked the same way by r <= 6 on
                    // the next line.
                    Assert.False(c <= 6 && Same(play.TokenAt(c, r), play.TokenAt(c + 1, r), play.TokenAt(c + 2, r)));
                    Assert.False(r <= 6 && Same(play.TokenAt(c, r), play.TokenAt(c, r + 1), play.TokenAt(c, r + 2)));
                }
            // During bsShowing the level title and the start text are on screen.
            Assert.Equal("Level 2", play.Show("LevelInterface.labelLevel.text"));
            Assert.True((bool)play.Show("LevelInterface.LevelStartText.gameObject.activeSelf"));
            // About five seconds later play begins, and the HUD shows 25 moves, 75 coins and a
            // score of 0.
            play.Run("wait 5");
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);
            Assert.Equal("25", play.Show("LevelInterface.MovementsLeftLabel.text"));
            Assert.True((bool)play.Show("LevelInterface.MovementsLeft.gameObject.activeSelf"));
            Assert.Equal("75", play.Show("LevelInterface.labelCoin.text"));
            Assert.Equal("0", play.Show("LevelInterface.labelScore.label.text"));
            // Goal sprites are sorted by name so that their order on screen does not matter.
            Assert.Equal(new[] { "crystal", "token03" }, LevelObjectives.instance.Objectives.Select(o => o.ObjectiveSprite.CurrentSprite.name).OrderBy(n => n));
            Assert.Equal("0/15", LevelObjectives.instance.Objectives.Single(o => o.Objective == Board.board.Objectives.Token3).label.text);
        }
    }

    /// <summary>
    /// True only when all three cells hold a plain TipoToken.Token and share one TokenID. Null
    /// cells and crystals, stones and other kinds never count as a line.
    /// </summary>
    static bool Same(Token a, Token b, Token c)
    {
        return a != null && b != null && c != null && a.Info.TipoToken == TipoToken.Token && b.Info.TipoToken == TipoToken.Token && c.Info.TipoToken == TipoToken.Token
            && a.TokenID == b.TokenID && b.TokenID == c.TokenID;
    }

    [Fact]
    public void YsellianSpeaksOnItsLevelsBeforePlayBegins()
    {
        // On level 3 the Ysellian message is recorded as played and its form opens before the
        // board starts playing.
        using (var play = new Play().ToLevel(3))
        {
            Assert.Contains("ysellian_message_01", Main.main.player.SaveData.PlayerDialog.Dialogs);
            Assert.Equal(new[] { "YsellianDialog" }, play.Modals);
            Assert.Equal("Ysellian: you will never stop me, Aria! (1)", play.Show("Ysellian.label.text"));
            Assert.NotEqual(BoardStatus.bsPlaying, Board.board.Status);
            // Hiding the dialog and waiting 12 seconds lets the level start playing.
            play.Run("click Ysellian.Hide", "wait 12");
            Assert.Empty(play.Modals);
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);
        }
    }

    [Fact]
    public void GoalsCountDownAndTheScoreBarFillsTheStarsAtTheLevelsScores()
    {
        using (var play = new Play())
        {
            var rows = Levels.OneSwapFromALine();
            // Goal: 9 token01s. Stars are set at 50, 80 and 100000, so one line scores enough for
            // two stars but not the third.
            Levels.Write(play.Folder, 5, rows, 20, new Dictionary<string, (int, string)> { { "Token1", (9, "token01") } }, new[] { 50, 80, 100000 });
            play.ToLevel(5, ownLevelFile: true);
            var goal = LevelObjectives.instance.Objectives.Single();
            Assert.False(LevelScore.instance.Star1Ready);
            // Swapping column 3 of row 8 (token 2) with column 3 of row 7 (token 1) makes row 8
            // start 1 1 1, a line of three token01s.
            play.Swap("3,8", "3,7");
            play.Run("wait 3");
            Assert.Equal(3, Board.board.Objectives.Token1.QtdeCompleted);
            Assert.Equal("3/9", goal.label.text);
            // The goal now reads 3/9, and its Value is the remainder: 9 - 3 = 6.
            Assert.Equal(6f, goal.Value);
            // With score >= 80, stars 1 and 2 are ready, while star 3 at 100000 is not, and play
            // goes on.
            Assert.True(Board.board.Statistics.Score >= 80);
            Assert.True(LevelScore.instance.Star1Ready);
            Assert.True(LevelScore.instance.Star2Ready);
            Assert.False(LevelScore.instance.Star3Ready);
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);
        }
    }

    [Fact]
    public void AChestFallsToTheBottomOpensAndCreditsTheLevelsItemToItsQuest()
    {
        using (var play = new Play())
        {
            var rows = Levels.NoLines();
            // The bottom row is one swap from a 1 1 1 line, and the chest (H) sits in column 1 of
            // row 7, right above that line's first cell.
            rows[7] = "1 1 2 4 4 5 1 2";
            rows[6] = "H 4 1 1 2 3 4 5";
            Levels.Write(play.Folder, 5, rows, 20, new Dictionary<string, (int, string)> { { "Chest", (1, "") }, { "Token5", (99, "token05") } });
            // The save data gets quest2 so that the chest's find can be credited to it.
            play.ToLevel(5, s => s.PlayerQuests.Quests.Add(new Quest("quest2", 7)), ownLevelFile: true);
            Assert.Single(Board.board.ChestList);
            // The swap clears column 1 of row 8, so the chest falls to the bottom and opens. This
            // counts the chest goal, empties ChestList and adds one find to level 5's item and to
            // quest2.
            play.Swap("3,8", "3,7");
            play.Run("wait 4");
            Assert.Equal(1, Board.board.Objectives.Chest.QtdeCompleted);
            Assert.Empty(Board.board.ChestList);
            Assert.Equal(1, Main.main.player.SaveData.LevelItems.Single(i => i.Level == 5).QtdeFound);
            Assert.Equal(1, Main.main.player.getQuest("quest2").QtdeFound);
        }
    }

    [Fact]
    public void AfterTenIdleSecondsAHintShowsAValidSwap()
    {
        using (var play = new Play())
        {
            var rows = Levels.OneSwapFromALine();
            Levels.Write(play.Folder, 5, rows, 20, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
            play.ToLevel(5, ownLevelFile: true);
            // The hint arrow starts hidden.
            Assert.False(LevelInterface.instance.HintArrow.gameObject.activeSelf);
            // Eleven idle seconds, just past ten, bring up the arrow.
            play.Run("wait 11");
            Assert.True(LevelInterface.instance.HintArrow.gameObject.activeSelf);
            // The arrow points down at column 3 of row 7, whose token moves down to make the
            // bottom-row line.
            Assert.Equal(HintArrowDirection.Down, LevelInterface.instance.HintArrow.Direction);
            Assert.Equal(play.TokenAt(3, 7).transform.position.x, LevelInterface.instance.HintArrow.transform.position.x);
        }
    }

    [Fact]
    public void WithNoValidSwapLeftTheBoardShufflesAndSaysSo()
    {
        using (var play = new Play())
        {
            Levels.Write(play.Folder, 5, Levels.NoLines(), 20, new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } });
            play.ToLevel(5, ownLevelFile: true);
            // Remembers row 4's token IDs so that a shuffle can be seen changing them.
            var before = Enumerable.Range(1, 8).Select(c => play.TokenAt(c, 4).TokenID).ToArray();
            Assert.False(LevelInterface.instance.labelNoValidMoves.gameObject.activeSelf);
            var said = false;
            // Waits in half-second steps, up to 90 steps (45 seconds), until the first shuffle is
            // counted. It records whether the no-valid-moves label was ever shown along the way.
            for (var t = 0; t < 90 && Board.board.Statistics.Shuffle == 0; t++)
            {
                play.Run("wait 0.5");
                said |= LevelInterface.instance.labelNoValidMoves.gameObject.activeSelf;
            }
            Assert.True(said);
            Assert.Equal(1, Board.board.Statistics.Shuffle);
            play.Run("wait 2");
            // Two seconds after the shuffle, row 4 no longer deals the same IDs.
            Assert.NotEqual(before, Enumerable.Range(1, 8).Select(c => play.TokenAt(c, 4).TokenID).ToArray());
        }
    }

    [Fact]
    public void UnityRandomIsSeededSoTheSameRunDealsTheSameBoard()
    {
        // Reads all 64 TokenIDs, column by column, top to bottom.
        int[] Board1(Play play) { return Enumerable.Range(1, 8).SelectMany(c => Enumerable.Range(1, 8).Select(r => play.TokenAt(c, r).TokenID)).ToArray(); }
        using (var play = new Play().ToLevel(1))
        {
            var first = Board1(play);
            // Entering level 1 again must deal the same IDs, since UnityEngine.Random is seeded.
            play.ToLevel(1);
            Assert.Equal(first, Board1(play));
        }
    }
}
