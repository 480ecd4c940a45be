/*
 * Drives the level editor end to end through scripted Play sessions and reads the results straight
 * from singletons such as Board.board, BoardEditor.instance and Main.main. ToEditor turns on the
 * editor flags, runs an optional callback that seeds level files, creates a profile and clicks
 * into the editor scene. Paint and Erase turn a tool and a path of "column,row" cells into mouse
 * commands. EditorTests covers painting, colours, goals and level settings. EditorFileTests reuses
 * the same helpers for saving, loading, stepping between levels, play-testing and camera gestures.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class EditorTests
{
    /// <summary>The developer's build: the editor's button on the main menu, levels in the save folder; then the editor.</summary>
    internal static Play ToEditor(System.Action<Play> before = null)
    {
        var play = new Play();
        // Both flags are set before ToMenu, so the main menu is built with them; the button
        // assertion below relies on LevelEditor being on.
        play.Run("set MainConfig.LevelEditor true", "set MainConfig.ExternalLevels true");
        // The callback runs before the menu and the editor load, so any level file it writes is
        // already on disk when the editor picks its starting level.
        if (before != null) before(play);
        play.ToMenu();
        play.CreateProfile("Aria");
        Assert.True(MainMenu.instance.btLevelEditor.activeSelf);
        play.Run("click MainMenu.LevelEditor", "wait 6");
        Assert.Equal("editor", Application.loadedLevelName);
        return play;
    }

    /// <summary>
    /// Level numbers are zero-padded to three digits, so level 7 maps to levels/007.txt and level
    /// 100 to levels/100.txt; the Load form's button names such as "009" use the same padding.
    /// </summary>
    internal static string LevelFile(Play play, int level) { return Path.Combine(play.Folder, "levels", level.ToString("000") + ".txt"); }

    /// <summary>
    /// Presses on the first cell, drags through the rest and releases on the last, waiting after
    /// each step so the editor handles every event; a single cell gives a press and release in
    /// place, and an empty list throws on cells[0].
    /// </summary>
    static void Paint(Play play, string tool, params string[] cells)
    {
        play.Run("click " + tool, "wait 0.1");
        play.Run("mouse down " + cells[0], "wait 0.1");
        foreach (var cell in cells.Skip(1)) play.Run("mouse drag " + cell, "wait 0.1");
        play.Run("mouse up " + cells.Last(), "wait 0.1");
    }

    /// <summary>
    /// Picks no tool, so it erases with whatever tool is selected. A piece tool removes the piece,
    /// btMetal or btEmpty clears that flag, and before any tool is clicked the cell itself is
    /// hidden.
    /// </summary>
    static void Erase(Play play, params string[] cells)
    {
        play.Run("hold Mouse1");
        foreach (var cell in cells) play.Run("mouse enter " + cell, "wait 0.1");
        play.Run("release Mouse1", "wait 0.1");
    }

    [Fact]
    public void TheEditorOpensOnANewTwelveByTwelveLevelWhenTheCurrentLevelHasNoFile()
    {
        using (var play = ToEditor())
        {
            // A current level with no file gives an editable 12 by 12 board with Level -1 and the
            // name label New; 100 of its tabs start visible.
            Assert.True(Board.board.EditorMode);
            Assert.Equal(12, Board.board.Info.TotalColunas);
            Assert.Equal(12, Board.board.Info.TotalLinhas);
            Assert.Equal(-1, Board.board.Info.Level);
            Assert.Equal("New", play.Show("BoardEditor.labelLevelName.text"));
            Assert.Equal(100, Board.board.Tabs.Cast<BoardTab>().Count(t => t.Visible));
        }
    }

    [Fact]
    public void TheEditorOpensOnTheCurrentLevelWhenItHasAFile()
    {
        // Seeds level 1 with 22 moves and a goal of 7 token02s; 10 columns instead of a new
        // level's 12 show that the grid came from the file.
        using (var play = ToEditor(p => Levels.Write(p.Folder, 1, Levels.NoLines(), 22, new Dictionary<string, (int, string)> { { "Token2", (7, "token02") } })))
        {
            Assert.Equal(1, Board.board.Info.Level);
            Assert.Equal(10, Board.board.Info.TotalColunas);
            Assert.Equal(22, Board.board.Info.MovementsLimit);
            Assert.Equal(7, Board.board.Objectives.Token2.Qtde);
        }
    }

    [Theory]
    [InlineData("btBox", TipoToken.Box, "Box")]
    [InlineData("btStone", TipoToken.Stone, "Stone")]
    [InlineData("btIce", TipoToken.Ice, "Ice")]
    [InlineData("btLava", TipoToken.Lava, "Lava")]
    [InlineData("btVirus", TipoToken.Thing, "Virus")]
    [InlineData("btChest", TipoToken.Chest, "Chest")]
    [InlineData("btToken", TipoToken.Token, null)]
    [InlineData("btPotion", TipoToken.OnboardPowerUp01, null)]
    [InlineData("btRocketLeftRight", TipoToken.OnboardPowerUp02a, null)]
    [InlineData("btRocketUpDown", TipoToken.OnboardPowerUp02b, null)]
    [InlineData("btBomb", TipoToken.OnboardPowerUp03, null)]
    public void EachPieceToolPaintsWithTheLeftButtonAndErasesWithTheRight(string tool, TipoToken kind, string counter)
    {
        using (var play = ToEditor())
        {
            // Cells are "column,row", so painting "3,3" to "5,3" fills Tabs[3,3], Tabs[4,3] and
            // Tabs[5,3] along one row.
            Paint(play, tool, "3,3", "4,3", "5,3");
            Assert.All(new[] { 3, 4, 5 }, c => Assert.Equal(kind, Board.board.Tabs[c, 3].Token.Info.TipoToken));
            // The counter is read by reflection as a public int field of BoardStatistics named by
            // the test data; tools with a null counter skip this check. Erasing the middle cell
            // must then drop it from 3 to 2.
            if (counter != null) Assert.Equal(3, (int)typeof(BoardStatistics).GetField(counter).GetValue(Board.board.Statistics));
            Erase(play, "4,3");
            Assert.Null(Board.board.Tabs[4, 3].Token);
            if (counter != null) Assert.Equal(2, (int)typeof(BoardStatistics).GetField(counter).GetValue(Board.board.Statistics));
        }
    }

    [Fact]
    public void CellChainGoldMetalAndMarkToolsPaintAndErase()
    {
        using (var play = ToEditor())
        {
            // No tool has been clicked yet, so the right button hides cell 2,2; btTab paints it
            // back.
            Erase(play, "2,2");
            Assert.False(Board.board.Tabs[2, 2].Visible);
            Paint(play, "btTab", "2,2");
            Assert.True(Board.board.Tabs[2, 2].Visible);
            Paint(play, "btChain", "3,3");
            Assert.Equal("chain", Board.board.Tabs[3, 3].Token.PresoPattern);
            Paint(play, "btSpecial1", "4,4");
            Assert.Equal(1, Board.board.Tabs[4, 4].TokenSpecial);
            Paint(play, "btMetal", "5,5");
            Assert.Equal(1, Board.board.Tabs[5, 5].TokenSpecial2);
            Paint(play, "btNoSpawn", "6,6");
            Assert.True(Board.board.Tabs[6, 6].NoSpawn);
            Paint(play, "btEmpty", "7,7");
            Assert.True(Board.board.Tabs[7, 7].Emptyatstart);
            Assert.Equal("1", play.Show("BoardEditor.labelMetal.text"));
            Assert.Equal("1", play.Show("BoardEditor.labelChain.text"));
            // Erasing a flag needs its tool selected first, so only TokenSpecial2 at 5,5 and then
            // only Emptyatstart at 7,7 are cleared.
            play.Run("click btMetal");
            Erase(play, "5,5");
            Assert.Equal(0, Board.board.Tabs[5, 5].TokenSpecial2);
            play.Run("click btEmpty");
            Erase(play, "7,7");
            Assert.False(Board.board.Tabs[7, 7].Emptyatstart);
        }
    }

    [Fact]
    public void TheTokenTogglesChooseTheLevelsColours()
    {
        using (var play = ToEditor())
        {
            // A new level starts with token01 to token05. Each toggle removes a colour already in
            // the list or adds one that is missing, so token02 goes out, token07 comes in and the
            // count stays at five.
            Assert.Equal(new[] { "token01", "token02", "token03", "token04", "token05" }, Board.board.Info.AvailableTokens);
            play.Run("click token02", "click token07");
            Assert.Equal(new[] { "token01", "token03", "token04", "token05", "token07" }, Board.board.Info.AvailableTokens);
            Assert.Equal("Available Tokens (5)", play.Show("BoardEditor.labelAvailableTokens.text"));
            // The fifth goal slot takes the fifth colour of the list, now token07.
            Assert.Equal("token07", Board.board.Objectives.Token5.spriteID);
            play.Run("click BoardEditor.ShowHideAvailableTokens", "wait 1");
            Assert.Equal(0f, BoardEditor.instance.AvailableTokens.transform.localEulerAngles.y, 1);
        }
    }

    [Fact]
    public void GoalsGoUpAndDownByOneTenOrAHundredAndObstacleGoalsStayWithinTheBoard()
    {
        using (var play = ToEditor())
        {
            Paint(play, "btBox", "3,3", "4,3");
            play.Run("click BoardEditor.ShowObjectives", "wait 1.5");
            // A plain click steps by 1, Shift by 10 and Alt by 100: 1, then 11, then 111.
            play.Run("click btPlusToken1");
            Assert.Equal(1, Board.board.Objectives.Token1.Qtde);
            play.Run("hold LeftShift", "click btPlusToken1", "release LeftShift");
            Assert.Equal(11, Board.board.Objectives.Token1.Qtde);
            play.Run("hold LeftAlt", "click btPlusToken1", "release LeftAlt");
            Assert.Equal(111, Board.board.Objectives.Token1.Qtde);
            // Two Alt minus clicks go from 111 to 11 and then stop at 0 instead of going negative.
            play.Run("hold LeftAlt", "click btMinusToken1", "click btMinusToken1", "release LeftAlt");
            Assert.Equal(0, Board.board.Objectives.Token1.Qtde);

            // Shift asks for +10 on the Crystal goal, but it ends at 2, matching the two boxes
            // painted above.
            play.Run("hold LeftShift", "click btPlusCrystal", "release LeftShift", "wait 0.1");
            Assert.Equal(2, Board.board.Objectives.Crystal.Qtde);
        }
    }

    [Fact]
    public void LevelSettingsMovesGoldChestsAndStarScoresByHandOrCalculated()
    {
        using (var play = ToEditor())
        {
            var moves = Board.board.Info.MovementsLimit;
            // +1, then +10 with Shift, then -1 leaves the limit 10 above where it started.
            play.Run("click btMoreMovimentsLimit", "hold LeftShift", "click btMoreMovimentsLimit", "release LeftShift", "click btLessMoviments");
            Assert.Equal(moves + 10, Board.board.Info.MovementsLimit);
            play.Run("click btMoreLevelGold", "click btLessLevelGold", "click btLessLevelGold");
            Assert.Equal(249, Board.board.Info.LevelGold);
            // Raising Chests raises the Chest goal to the same 2; one click on MaxChests gives 5
            // and one on NextBackground gives background 2.
            play.Run("click btMoreChests", "click btMoreChests", "click btMoreMaxChests", "click btNextBackground");
            Assert.Equal(2, Board.board.Info.Chests);
            Assert.Equal(2, Board.board.Objectives.Chest.Qtde);
            Assert.Equal(5, Board.board.Info.MaxChests);
            Assert.Equal(2, Board.board.Info.Background);
            play.Run("wait 0.1");
            Assert.Equal(10000, Board.board.Info.Star1Score);
            Assert.Equal(13000, Board.board.Info.Star2Score);
            // Changing a star score by hand turns AutoCalculateScore off. A plain click moves star
            // 2 by 10, to 13010, and Alt moves star 1 by 1000, to 9000.
            play.Run("click btMore2", "hold LeftAlt", "click btLess1", "release LeftAlt");
            Assert.False(Board.board.Info.AutoCalculateScore);
            Assert.Equal(13010, Board.board.Info.Star2Score);
            Assert.Equal(9000, Board.board.Info.Star1Score);
            // Turning auto-calculation back on recomputes star 1 to 10000 after a short wait.
            play.Run("click BoardEditor.ChangeAutoCalculate", "wait 0.1");
            Assert.True(Board.board.Info.AutoCalculateScore);
            Assert.Equal(10000, Board.board.Info.Star1Score);
        }
    }
}

public class EditorFileTests
{
    static Play ToEditor(System.Action<Play> before = null) { return EditorTests.ToEditor(before); }

    static string LevelFile(Play play, int level) { return EditorTests.LevelFile(play, level); }

    [Fact]
    public void SaveAsOffersAHundredSlotsMarkingTheSavedAndTheCurrentOneAndSaveWritesTheLevel()
    {
        using (var play = ToEditor(p => Levels.Write(p.Folder, 3, Levels.NoLines(), 20, new System.Collections.Generic.Dictionary<string, (int, string)>())))
        {
            play.Run("click BoardEditor.SaveAs", "wait 1.5");
            var buttons = BoardEditor.instance.formSave.transform.Find("Buttons");
            // Slot buttons are named by the bare level number; a slot with a file shows base_blue
            // and an empty one has no sprite.
            Assert.Equal(100, buttons.childCount);
            Assert.Equal("base_blue", buttons.Find("3").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Null(buttons.Find("4").GetComponent<UnityEngine.UI.Image>().sprite);
            // Saving into slot 7 writes 007.txt and makes 7 both the board's level and the
            // player's current level, with no dialog left open.
            play.Run("click 7", "wait 1");
            Assert.True(System.IO.File.Exists(LevelFile(play, 7)));
            Assert.Equal(7, Board.board.Info.Level);
            Assert.Equal(7, Main.main.player.SaveData.Level);
            Assert.Empty(Utils.ModalDialogs);

            play.Run("click BoardEditor.SaveAs", "wait 1.5");
            // Slot 7 now has a file and is also current; it shows base_yellow, so the current
            // marking wins over the saved one.
            Assert.Equal("base_yellow", BoardEditor.instance.formSave.transform.Find("Buttons/7").GetComponent<UnityEngine.UI.Image>().sprite.name);
            play.Run("click BoardEditor.Close", "wait 0.5");
            System.IO.File.Delete(LevelFile(play, 7));
            // With the file deleted, Save alone writes it back to slot 7, the board's current
            // level.
            play.Run("click BoardEditor.Save", "wait 0.5");
            Assert.True(System.IO.File.Exists(LevelFile(play, 7)));
        }
    }

    [Fact]
    public void ALevelWrittenBySaveIsReadBackByLoadWithTheSameCellsTokensGoalsAndSettings()
    {
        using (var play = ToEditor())
        {
            // Builds a small level: a stone at 3,3, special 1 at 4,4, and, using btTab with the
            // right button, a hidden cell at 5,5.
            play.Run("click btStone", "wait 0.1", "mouse down 3,3", "wait 0.1", "mouse up 3,3", "click btSpecial1", "wait 0.1", "mouse down 4,4", "wait 0.1", "mouse up 4,4");
            play.Run("click btTab", "wait 0.1", "hold Mouse1", "mouse enter 5,5", "wait 0.1", "release Mouse1");
            play.Run("click btMoreMovimentsLimit", "click token07", "click BoardEditor.ShowObjectives", "wait 1.5", "click btPlusStone", "click btPlusToken2", "click BoardEditor.Close", "wait 0.5");
            play.Run("click BoardEditor.SaveAs", "wait 1.5", "click 9", "wait 1");
            // The serialized BoardSaveLoad is a snapshot of everything saved. It is compared after
            // loading to catch any field the spot checks miss.
            var saved = Newtonsoft.Json.JsonConvert.SerializeObject(new BoardSaveLoad(Board.board));

            // EditorNew replaces the board with a level numbered -1, so the values checked next
            // can only come from the loaded file.
            play.Run("click BoardEditor.EditorNew", "wait 0.5");
            Assert.Equal(-1, Board.board.Info.Level);
            play.Run("click BoardEditor.Load", "wait 1.5");
            var buttons = BoardEditor.instance.formLoad.transform.Find("Buttons");
            // The Load form lists only slots that have a file, named with three digits, so the
            // single entry here is 009.
            Assert.Equal(new[] { "009" }, buttons.Cast<UnityEngine.Transform>().Select(b => b.name));
            play.Run("click 009", "wait 1");
            Assert.Equal(9, Board.board.Info.Level);
            Assert.Equal(TipoToken.Stone, Board.board.Tabs[3, 3].Token.Info.TipoToken);
            Assert.Equal(1, Board.board.Tabs[4, 4].TokenSpecial);
            Assert.False(Board.board.Tabs[5, 5].Visible);
            Assert.Equal(1, Board.board.Objectives.Stone.Qtde);
            Assert.Equal(1, Board.board.Objectives.Token2.Qtde);
            Assert.Contains("token07", Board.board.Info.AvailableTokens);
            Assert.Equal(saved, Newtonsoft.Json.JsonConvert.SerializeObject(new BoardSaveLoad(Board.board)));
        }
    }

    [Fact]
    public void NextAndPriorSaveAndStepToTheNeighbouringLevel()
    {
        using (var play = ToEditor(p =>
        {
            Levels.Write(p.Folder, 1, Levels.NoLines(), 21, new System.Collections.Generic.Dictionary<string, (int, string)>());
            Levels.Write(p.Folder, 2, Levels.NoLines(), 22, new System.Collections.Generic.Dictionary<string, (int, string)>());
        }))
        {
            Assert.Equal(1, Board.board.Info.Level);
            // Next first saves level 1 with its moves raised from 21 to 22, then loads level 2,
            // whose own limit is 22.
            play.Run("click btMoreMovimentsLimit", "click BoardEditor.NextLevel", "wait 0.5");
            Assert.Equal(2, Board.board.Info.Level);
            Assert.Equal(22, Board.board.Info.MovementsLimit);
            // Only levels 1 and 2 were written, and Next on level 2 stays there; the player's
            // current level follows the editor to 2.
            play.Run("click BoardEditor.NextLevel", "wait 0.5");
            Assert.Equal(2, Board.board.Info.Level);
            Assert.Equal(2, Main.main.player.SaveData.Level);
            play.Run("click BoardEditor.PriorLevel", "wait 0.5");
            Assert.Equal(1, Board.board.Info.Level);
            // Back on level 1 the limit reads 22 rather than the written 21, which shows Next
            // saved the edit.
            Assert.Equal(22, Board.board.Info.MovementsLimit);
        }
    }

    [Fact]
    public void OnTheReleasedLevelsNextSavesTheLevelAndStopsAtTheLastOne()
    {
        using (var play = new Play())
        {
            play.Run("set MainConfig.LevelEditor true");
            play.ToMenu();
            play.CreateProfile("Aria");
            // The player's level is set to 99 before entering, so the editor opens on 99 and Next
            // saves 099.txt before moving to 100.
            Main.main.player.SaveData.Level = 99;
            play.Run("click MainMenu.LevelEditor", "wait 6", "click BoardEditor.NextLevel", "wait 0.5");
            Assert.Equal(100, Board.board.Info.Level);
            Assert.True(System.IO.File.Exists(LevelFile(play, 99)));
            play.Run("click BoardEditor.NextLevel", "wait 0.5");
            Assert.Equal(100, Main.main.player.SaveData.Level);
            Assert.Equal(100, Board.board.Info.Level);
        }
    }

    [Fact]
    public void PlayTestSavesAndPlaysTheLevelAndBackToEditorReturns()
    {
        using (var play = ToEditor(p => Levels.Write(p.Folder, 1, Levels.NoLines(), 20, new System.Collections.Generic.Dictionary<string, (int, string)> { { "Token5", (99, "token05") } })))
        {
            // The seeded file is deleted after the editor has loaded it, so its return proves that
            // Play writes the level before starting it.
            System.IO.File.Delete(LevelFile(play, 1));
            Main.main.player.SaveData.ShowHelp = false;
            var editorCamera = Object.FindObjectOfType<BoardCamera>();
            play.Run("click BoardEditor.Play", "wait 8");
            Assert.True(System.IO.File.Exists(LevelFile(play, 1)));
            Assert.Equal("level", UnityEngine.Application.loadedLevelName);
            Assert.Equal(BoardStatus.bsPlaying, Board.board.Status);
            Assert.True((bool)play.Show("Level.btBackToEditor.activeSelf"));
            play.Run("click Level.BackToEditor", "wait 2");
            Assert.Equal("editor", UnityEngine.Application.loadedLevelName);
            Assert.Equal(1, Board.board.Info.Level);
            // The reopened editor has a new camera. The pinch zooms it from 1 to 1.2, while the
            // camera kept before Play still reads 1.
            play.Run("touch pinch 100");
            Assert.Equal(1.2f, Object.FindObjectOfType<BoardCamera>().selectedCamera.ZoomFactor, 3);
            Assert.Equal(1f, editorCamera.selectedCamera.ZoomFactor, 3);
        }
    }

    [Fact]
    public void PinchZoomsAndATwoFingerSwipePansTheCamera()
    {
        using (var play = ToEditor())
        {
            var camera = Object.FindObjectOfType<BoardCamera>();
            play.Run("touch pinch 100");
            Assert.Equal(1.2f, camera.selectedCamera.ZoomFactor, 3);
            var before = camera.selectedCamera.transform.position;
            // A swipe of 1,0 moves the camera 10 units down along x, against the swipe; the pinch
            // of -100 then undoes the zoom of 1.2 back to 1.
            play.Run("touch swipe 1 0");
            Assert.Equal(before.x - 10, camera.selectedCamera.transform.position.x, 3);
            play.Run("touch pinch -100");
            Assert.Equal(1f, camera.selectedCamera.ZoomFactor, 3);
        }
    }
}
