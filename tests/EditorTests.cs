using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class EditorTests
{
    /// <summary>The developer's build: the editor's button on the main menu, levels in the save folder; then the editor.</summary>
    static Play ToEditor(System.Action<Play> before = null)
    {
        var play = new Play();
        play.Run("set MainConfig.LevelEditor true", "set MainConfig.ExternalLevels true");
        if (before != null) before(play);
        play.ToMenu();
        play.CreateProfile("Aria");
        Assert.True(MainMenu.instance.btLevelEditor.activeSelf);
        play.Run("click MainMenu.LevelEditor", "wait 6");
        Assert.Equal("editor", Application.loadedLevelName);
        return play;
    }

    static string LevelFile(Play play, int level) { return Path.Combine(play.Folder, "levels", level.ToString("000") + ".txt"); }

    static void Paint(Play play, string tool, params string[] cells)
    {
        play.Run("click " + tool, "wait 0.1");
        play.Run("mouse down " + cells[0], "wait 0.1");
        foreach (var cell in cells.Skip(1)) play.Run("mouse drag " + cell, "wait 0.1");
        play.Run("mouse up " + cells.Last(), "wait 0.1");
    }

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
            Paint(play, tool, "3,3", "4,3", "5,3");
            Assert.All(new[] { 3, 4, 5 }, c => Assert.Equal(kind, Board.board.Tabs[c, 3].Token.Info.TipoToken));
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
            Assert.Equal(new[] { "token01", "token02", "token03", "token04", "token05" }, Board.board.Info.AvailableTokens);
            play.Run("click token02", "click token07");
            Assert.Equal(new[] { "token01", "token03", "token04", "token05", "token07" }, Board.board.Info.AvailableTokens);
            Assert.Equal("Available Tokens (5)", play.Show("BoardEditor.labelAvailableTokens.text"));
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
            play.Run("click btPlusToken1");
            Assert.Equal(1, Board.board.Objectives.Token1.Qtde);
            play.Run("hold LeftShift", "click btPlusToken1", "release LeftShift");
            Assert.Equal(11, Board.board.Objectives.Token1.Qtde);
            play.Run("hold LeftAlt", "click btPlusToken1", "release LeftAlt");
            Assert.Equal(111, Board.board.Objectives.Token1.Qtde);
            play.Run("hold LeftAlt", "click btMinusToken1", "click btMinusToken1", "release LeftAlt");
            Assert.Equal(0, Board.board.Objectives.Token1.Qtde);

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
            play.Run("click btMoreMovimentsLimit", "hold LeftShift", "click btMoreMovimentsLimit", "release LeftShift", "click btLessMoviments");
            Assert.Equal(moves + 10, Board.board.Info.MovementsLimit);
            play.Run("click btMoreLevelGold", "click btLessLevelGold", "click btLessLevelGold");
            Assert.Equal(249, Board.board.Info.LevelGold);
            play.Run("click btMoreChests", "click btMoreChests", "click btMoreMaxChests", "click btNextBackground");
            Assert.Equal(2, Board.board.Info.Chests);
            Assert.Equal(2, Board.board.Objectives.Chest.Qtde);
            Assert.Equal(5, Board.board.Info.MaxChests);
            Assert.Equal(2, Board.board.Info.Background);
            play.Run("wait 0.1");
            Assert.Equal(10000, Board.board.Info.Star1Score);
            Assert.Equal(13000, Board.board.Info.Star2Score);
            play.Run("click btMore2", "hold LeftAlt", "click btLess1", "release LeftAlt");
            Assert.False(Board.board.Info.AutoCalculateScore);
            Assert.Equal(13010, Board.board.Info.Star2Score);
            Assert.Equal(9000, Board.board.Info.Star1Score);
            play.Run("click BoardEditor.ChangeAutoCalculate", "wait 0.1");
            Assert.True(Board.board.Info.AutoCalculateScore);
            Assert.Equal(10000, Board.board.Info.Star1Score);
        }
    }
}
