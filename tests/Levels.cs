// Level files that tests write into the save folder's levels/, in the format BoardSaveLoad reads: rows of
// the board's playable cells, one character a cell.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

public static class Levels
{
    /// <summary>
    /// 1-5: that token; '.': a token the board picks; C crystal, S stone, L lava, T thing, I ice, H chest,
    /// 0-4 after '+': onboard power-up 01, 02a, 02b, 03; ' ': no cell. A cell's '$' suffix puts a gold tile, '#' a chain, 'M' metal.
    /// </summary>
    public static void Write(string folder, int level, string[] rows, int moves, Dictionary<string, (int, string)> goals, int[] stars = null)
    {
        var tabs = new List<object>();
        for (var r = 0; r < rows.Length; r++)
        {
            var cells = rows[r].Split(' ');
            for (var c = 0; c < cells.Length; c++)
            {
                var cell = cells[c];
                if (cell == "_") continue;
                var kind = cell[0];
                var tipo = kind >= '1' && kind <= '5' ? TipoToken.Token : kind == 'C' ? TipoToken.Box : kind == 'S' ? TipoToken.Stone : kind == 'L' ? TipoToken.Lava
                    : kind == 'T' ? TipoToken.Thing : kind == 'I' ? TipoToken.Ice : kind == 'H' ? TipoToken.Chest : kind == '+' ? TipoToken.OnboardPowerUp01 + (cell[1] - '0') : TipoToken.Bomb;
                tabs.Add(new
                {
                    PresoPattern = cell.Contains("#") ? "chain" : "",
                    Coluna = c + 1, Linha = r + 1, EmptyAtStart = false, NoSpawn = false, Token = "",
                    TipoToken = cell.Contains("#") ? TipoToken.Bomb : tipo, IDToken = kind >= '1' && kind <= '5' ? kind - '0' : 0,
                    TokenSpecial = cell.Contains("$") ? 1 : 0, TokenSpecial2 = cell.Contains("M") ? 1 : 0
                });
            }
        }
        var objectives = new Dictionary<string, object>();
        foreach (var name in new[] { "SpecialToken1", "Token1", "Token2", "Token3", "Token4", "Token5", "Chest", "Ice", "Crystal", "Stone", "Metal", "Lava", "Thing", "Chain" })
            objectives[name] = new { LevelObjective = (object)null, Qtde = goals.ContainsKey(name) ? goals[name].Item1 : 0, spriteID = goals.ContainsKey(name) ? goals[name].Item2 : "" };
        stars = stars ?? new[] { 100, 200, 300 };
        var data = new
        {
            BoardTabs = tabs,
            Info = new
            {
                AutoCalculateScore = false, AvailableTokens = new[] { "token01", "token02", "token03", "token04", "token05" }, Background = 1,
                TabHeight = 60, TabWidth = 60, TotalColunas = rows[0].Split(' ').Length + 2, TotalLinhas = rows.Length + 2, TotalMovimentos = moves,
                Level = level, Star1Score = stars[0], Star2Score = stars[1], Star3Score = stars[2], MovementsLimit = moves, LevelGold = 250, MaxChests = 4
            },
            Objetives = objectives,
            Configuration = new { QuedaSpeed = 400f, FadeOutSpeed = 4f }
        };
        Directory.CreateDirectory(Path.Combine(folder, "levels"));
        File.WriteAllText(Path.Combine(folder, "levels", level.ToString("000") + ".txt"), JsonConvert.SerializeObject(data));
    }

    /// <summary>A board of 8x8 tokens with no line of three, that the test then changes where it needs.</summary>
    public static string[] NoLines()
    {
        var rows = new string[8];
        for (var r = 0; r < 8; r++)
        {
            var cells = new string[8];
            for (var c = 0; c < 8; c++) cells[c] = ((c + 2 * r) % 5 + 1).ToString();
            rows[r] = string.Join(" ", cells);
        }
        return rows;
    }

    /// <summary>The no-lines board with one swap, (3,8) with (3,7), that makes a line of three token01s in the bottom row.</summary>
    public static string[] OneSwapFromALine()
    {
        var rows = NoLines();
        rows[7] = "1 1 2 4 4 5 1 2";
        rows[6] = "3 4 1 1 2 3 4 5";
        return rows;
    }

    /// <summary>Puts a cell's character at column c, row r (both from 0) of the rows.</summary>
    public static string[] Put(string[] rows, int c, int r, string cell)
    {
        var cells = rows[r].Split(' ');
        cells[c] = cell;
        rows[r] = string.Join(" ", cells);
        return rows;
    }
}
