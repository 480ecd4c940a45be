/*
 * Checks that four in a row, five in a row and crossing lines each make their power-up token, and
 * that a clicked or swapped power-up goes off.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class SpecialsTests
{
    static Dictionary<string, (int, string)> Goal = new Dictionary<string, (int, string)> { { "Token5", (99, "token05") } };

    /// <summary>
    /// Tokens marked Morrendo are left out, so ones still being removed are not counted.
    /// </summary>
    static int Count(TipoToken kind) { return Board.board.TokenList.Count(t => t.Info.TipoToken == kind && !t.Morrendo); }

    [Theory]
    [InlineData("1 1 2 1 5 2 3 4", "3 4 1 1 2 3 4 5", "3,1", "3,2", TipoToken.OnboardPowerUp01)]
    [InlineData("1 1 2 1 1 2 3 4", "3 4 1 5 2 3 4 5", "3,1", "3,2", TipoToken.OnboardPowerUp02a)]
    [InlineData("1 1 2 1 5 2 3 4", "3 4 1 4 2 3 4 5", "3,1", "4,1", TipoToken.OnboardPowerUp03)]
    public void FourFiveAndCrossingLinesMakeTheirPowerUps(string row0, string row1, string from, string to, TipoToken made)
    {
        using (var play = new Play())
        {
            var rows = Levels.NoLines();
            rows[0] = row0;
            rows[1] = row1;
            if (made == TipoToken.OnboardPowerUp03) rows[2] = "5 1 1 3 4 5 1 2";
            Levels.Write(play.Folder, 5, rows, 20, Goal);
            play.ToLevel(5, ownLevelFile: true);
            play.Swap(from, to);
            play.Run("wait 3");
            Assert.Equal(1, Count(made));
            Assert.Equal(1, Board.board.Statistics.Bomb);
        }
    }

    [Fact]
    public void AClickedPowerUpGoesOffOnItsDiagonals()
    {
        using (var play = new Play())
        {
            Levels.Write(play.Folder, 5, Levels.Put(Levels.NoLines(), 3, 3, "+0"), 20, Goal);
            play.ToLevel(5, ownLevelFile: true);
            // Levels.Put counts from zero, so its (3,3) is cell (4,4).
            Assert.Equal(TipoToken.OnboardPowerUp01, play.TokenAt(4, 4).Info.TipoToken);
            play.Run("mouse down 4,4", "mouse up 4,4", "mouse down 4,4", "mouse up 4,4", "wait 4");
            Assert.Equal(0, Count(TipoToken.OnboardPowerUp01));
            Assert.Equal(8, Board.board.Statistics.Tokens);
            // 64 tokens have AnexadoEm set, one for each cell of the 8 by 8 rows.
            Assert.Equal(64, Board.board.TokenList.Count(t => t.AnexadoEm != null));
        }
    }

    [Fact]
    public void ASwappedLinePowerUpShootsAlongItsRow()
    {
        using (var play = new Play())
        {
            Levels.Write(play.Folder, 5, Levels.Put(Levels.NoLines(), 4, 5, "+1"), 20, Goal);
            play.ToLevel(5, ownLevelFile: true);
            play.Swap("5,6", "5,5");
            play.Run("wait 5");
            Assert.Equal(0, Count(TipoToken.OnboardPowerUp02a));
            Assert.True(Board.board.Statistics.Tokens >= 7);
        }
    }
}
