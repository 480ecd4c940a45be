/*
 * Tracks per-level play statistics, objective progress and board layout for a match-style board,
 * all reading the shared Board.board instance and the Main.main singleton. BoardStatistics.Update
 * rebuilds the counts of blocker tiles by scanning every cell of Board.board.Tabs, and ToExcel
 * turns a finished level into one comma-separated row. Each BoardObjective pairs a target count
 * with progress; BoardObjectives holds fourteen of them, and BoardInfo.CalculateScore derives its
 * star thresholds from those targets.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Running counters for one level: the blocker counts are recomputed by Update, while the other
/// fields are only changed by code outside this class.
/// </summary>
[Serializable]
public class BoardStatistics
{
    public int Box;

    /// <summary>
    /// Starts at 1 and grows in whole steps through AddBonusMultiplier.
    /// </summary>
    public float BonusMultiplier = 1f;

    public int Chest;

    public int Gold;

    public int Ice;

    public int Stone;

    public int Chain;

    public int Lava;

    public int Metal;

    public int Virus;

    public int Matchs;

    public int Score;

    public int Shuffle;

    public int Joker;

    public int Special;

    public int Movements;

    public int Power1;

    public int Power2;

    public int Power3;

    public int Power4;

    public float TimePlaying;

    public int Bomb;

    public int ExtraMoves;

    public int Tokens;

    public int Coins;

    public float CoinsAnimating;

    public bool BoughtExtraMoves;

    public int Stars;

    public int MovementsOnLevelCompleted;

    public int MovementsLeftOnLevelCompleted;

    /// <summary>
    /// Zeroes only the board-derived counters before the scan, so each call reports the current
    /// board rather than adding to the last count; Gold, Score, Coins and the other totals keep
    /// their values.
    /// </summary>
    public void Update()
    {
        Box = 0;
        Ice = 0;
        Lava = 0;
        Virus = 0;
        Chest = 0;
        Metal = 0;
        Stone = 0;
        Chain = 0;
        Special = 0;

        // Flips chain mode only when cheat mode is on, and only on the frame the C key is
        // released.
        if (Main.main.MainConfig.CheatMode && Input.GetKeyUp(KeyCode.C))
        {
            Board.board.ChainMode = !Board.board.ChainMode;
        }

        BoardTab[,] tabs = Board.board.Tabs;
        for (int i = 0; i < tabs.GetLength(0); i++)
        {
            for (int j = 0; j < tabs.GetLength(1); j++)
            {
                BoardTab boardTab = tabs[i, j];
                // Only a TokenSpecial value of exactly 1 counts as special; TokenSpecial2 is
                // checked even on cells with no token.
                if (boardTab.TokenSpecial == 1)
                {
                    Special++;
                }

                if (boardTab.TokenSpecial2 > 0)
                {
                    Metal++;
                }

                // Empty cells skip the type checks, and a Thing token is counted under Virus.
                if (boardTab.Token != null)
                {
                    if (boardTab.Token.Info.TipoToken == TipoToken.Ice)
                    {
                        Ice++;
                    }

                    if (boardTab.Token.Info.TipoToken == TipoToken.Lava)
                    {
                        Lava++;
                    }

                    if (boardTab.Token.Info.TipoToken == TipoToken.Thing)
                    {
                        Virus++;
                    }

                    if (boardTab.Token.Info.TipoToken == TipoToken.Box)
                    {
                        Box++;
                    }

                    if (boardTab.Token.Info.TipoToken == TipoToken.Chest)
                    {
                        Chest++;
                    }

                    if (boardTab.Token.Info.TipoToken == TipoToken.Stone)
                    {
                        Stone++;
                    }

                    // Checked apart from the token type, so one cell can add to both Chain and a
                    // type counter.
                    if (boardTab.Token.PresoPattern == "chain")
                    {
                        Chain++;
                    }
                }
            }
        }
    }

    public string ToExcel()
    {
        // Level, time truncated to whole seconds, moves used, moves left, score, stars, coins,
        // then True or False for challenge mode, e.g. "12,95,20,5,30000,3,40,False".
        return $"{Board.board.Info.Level},{(int)TimePlaying},{MovementsOnLevelCompleted},{MovementsLeftOnLevelCompleted},{Score},{Stars},{Coins},{Main.main.player.SaveData.GameMode == GameMode.gmChallenge}";
    }

    public void AddBonusMultiplier()
    {
        BonusMultiplier += 1f;
        // Restarts the board's bonus tick count so the raised multiplier gets a fresh period.
        Board.board.BonusMultiplierTickCount = 0f;
    }
}

/// <summary>
/// One objective: a target count Qtde and progress QtdeCompleted, counted only while LevelObjective
/// converts to true.
/// </summary>
[Serializable]
public class BoardObjective
{
    public LevelObjective LevelObjective;

    public int Qtde;

    /// <summary>
    /// Left out of JSON, so a deserialized objective starts with zero progress.
    /// </summary>
    [JsonIgnore] public int QtdeCompleted;

    public string spriteID = string.Empty;

    public void Clear()
    {
        spriteID = string.Empty;
        Qtde = 0;
        QtdeCompleted = 0;
    }

    public bool ExistsAndNotCompleted()
    {
        // False when the target is 0, even if LevelObjective is set.
        return LevelObjective && Qtde > 0 && QtdeCompleted < Qtde;
    }

    public bool Completed()
    {
        // A missing LevelObjective counts as done, and a target of 0 is met at once because 0 >=
        // 0.
        return !LevelObjective || QtdeCompleted >= Qtde;
    }
}

[Serializable]
public class BoardObjectives
{
    public BoardObjective SpecialToken1;

    public BoardObjective Token1;

    public BoardObjective Token2;

    public BoardObjective Token3;

    public BoardObjective Token4;

    public BoardObjective Token5;

    public BoardObjective Chest;

    public BoardObjective Ice;

    public BoardObjective Crystal;

    public BoardObjective Stone;

    public BoardObjective Metal;

    public BoardObjective Lava;

    public BoardObjective Thing;

    public BoardObjective Chain;

    /// <summary>
    /// Every slot is created here, so Clear, Qtde and Completed can call into any of them without
    /// null checks.
    /// </summary>
    public BoardObjectives()
    {
        Token1 = new BoardObjective();
        Token2 = new BoardObjective();
        Token3 = new BoardObjective();
        Token4 = new BoardObjective();
        Token5 = new BoardObjective();
        SpecialToken1 = new BoardObjective();
        Chest = new BoardObjective();
        Ice = new BoardObjective();
        Crystal = new BoardObjective();
        Stone = new BoardObjective();
        Metal = new BoardObjective();
        Lava = new BoardObjective();
        Thing = new BoardObjective();
        Chain = new BoardObjective();
    }

    public void Start()
    {
    }

    /// <summary>
    /// SpecialToken1 and Chest lose their target, sprite and progress; the blocker objectives lose
    /// only progress, and Token1 to Token5 are left as they are.
    /// </summary>
    public void Clear()
    {
        SpecialToken1.Clear();
        Chest.Clear();
        Ice.QtdeCompleted = 0;
        Crystal.QtdeCompleted = 0;
        Stone.QtdeCompleted = 0;
        Metal.QtdeCompleted = 0;
        Lava.QtdeCompleted = 0;
        Thing.QtdeCompleted = 0;
        Chain.QtdeCompleted = 0;
    }

    public int Qtde()
    {
        // Counts objective kinds with a positive target, from 0 to 14; Token1.Qtde 10 and Ice.Qtde
        // 5 with the rest 0 gives 2.
        return ((SpecialToken1.Qtde > 0) ? 1 : 0) + (Token1.Qtde > 0 ? 1 : 0) + (Token2.Qtde > 0 ? 1 : 0) + (Token3.Qtde > 0 ? 1 : 0) + (Token4.Qtde > 0 ? 1 : 0) + (Token5.Qtde > 0 ? 1 : 0) + (Chest.Qtde > 0 ? 1 : 0) + (Ice.Qtde > 0 ? 1 : 0) + (Crystal.Qtde > 0 ? 1 : 0) + (Stone.Qtde > 0 ? 1 : 0) + (Metal.Qtde > 0 ? 1 : 0) + (Lava.Qtde > 0 ? 1 : 0) + (Thing.Qtde > 0 ? 1 : 0) + (Chain.Qtde > 0 ? 1 : 0);
    }

    public bool Completed()
    {
        // All fourteen must report Completed.
        return SpecialToken1.Completed() && Token1.Completed() && Token2.Completed() && Token3.Completed() && Token4.Completed() && Token5.Completed() && Chest.Completed() && Ice.Completed() && Crystal.Completed() && Stone.Completed() && Metal.Completed() && Lava.Completed() && Thing.Completed() && Chain.Completed();
    }
}

/// <summary>
/// Level layout and limits; Level stays -1 until set.
/// </summary>
[Serializable]
public class BoardInfo
{
    public bool AutoCalculateScore = true;

    public List<string> AvailableTokens;

    public int Background = 1;

    public int Offsetx;

    public int Offsety;

    public int TabHeight;

    public int TabWidth;

    public int TotalColunas;

    public int TotalLinhas;

    public int TotalMovimentos;

    public int Level = -1;

    public int Chests;

    public int Star1Score;

    public int Star2Score;

    public int Star3Score;

    public int MovementsLimit = 100;

    public int LevelGold = 250;

    public int TotalObjectivesNoChest = 0;

    public int MaxChests = 4;

    public void CalculateScore()
    {
        // Counts the thirteen non-chest kinds with a target; chests are weighted by their quantity
        // instead.
        int objectiveKinds = ((Board.board.Objectives.Chain.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Crystal.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Ice.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Lava.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Stone.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Thing.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Metal.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.SpecialToken1.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Token1.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Token2.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Token3.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Token4.Qtde > 0) ? 1 : 0) + ((Board.board.Objectives.Token5.Qtde > 0) ? 1 : 0);
        // With 2 chests and 3 kinds, Star1 is 2*5000 + 3*5000 = 25000, so Star2 becomes 32500 and
        // Star3 37500.
        Star1Score = Board.board.Objectives.Chest.Qtde * 5000 + objectiveKinds * 5000;
        Star2Score = Mathf.RoundToInt(Star1Score * 1.3f);
        Star3Score = Mathf.RoundToInt(Star1Score * 1.5f);
    }
}
