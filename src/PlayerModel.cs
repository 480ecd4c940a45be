/*
 * Serializable records that make up one player's save state. PlayerSaveData is the root and holds
 * lists of levels, power-ups, heroes, quests, level items and strings, plus nested dialog and
 * quest containers. The small classes carry only fields, except Quest, whose constructor derives
 * Ingred from its name, and LevelItem, whose constructor sets three fields. PlayerSaveData's two
 * lookup methods find a record by number and append a fresh default one when none exists, so
 * reading through them can grow the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HeroesSave
{
    public int Hero;
    public bool Unlocked;

}

[Serializable]
public class PowerUpSave
{
    public LevelPowerUps PowerUp;
    public bool Unlocked;
    /// <summary>
    /// Power-ups start at level 1 rather than 0 when a save entry is created.
    /// </summary>
    public int Level = 1;
    public float Tokens;
}

[Serializable]
public class PlayerDialog
{
    public List<string> Dialogs = new List<string>();
}

[Serializable]
public class LevelItem
{
    public int Level;
    public string ItemName;
    public int Qtde;
    public int QtdeFound;

    /// <summary>
    /// Sets only the identifying fields; QtdeFound keeps its default of 0.
    /// </summary>
    public LevelItem(int _Level, string _ItemName, int _Qtde)
    {
        Level = _Level;
        ItemName = _ItemName;
        Qtde = _Qtde;
    }
}

[Serializable]
public class Quest
{
    public int Qtde;
    public int QtdeFound;
    public bool Completed;
    public string Name = string.Empty;
    public string Ingred = string.Empty;
    public bool New = true;

    /// <summary>
    /// QtdeFound is reset to 0, and Completed and New keep their defaults of false and true, so a
    /// fresh quest counts from nothing and is flagged as new.
    /// </summary>
    public Quest(string _Name, int _Qtde)
    {
        Name = _Name;
        Qtde = _Qtde;
        QtdeFound = 0;

        // Maps "questN" to "item_NN" with a two-digit number, so "quest7" gives "item_07"; any
        // other name leaves Ingred as string.Empty.
        switch (Name)
        {
            case "quest1": Ingred = "item_01"; break;
            case "quest2": Ingred = "item_02"; break;
            case "quest3": Ingred = "item_03"; break;
            case "quest4": Ingred = "item_04"; break;
            case "quest5": Ingred = "item_05"; break;
            case "quest6": Ingred = "item_06"; break;
            case "quest7": Ingred = "item_07"; break;
            case "quest8": Ingred = "item_08"; break;
            case "quest9": Ingred = "item_09"; break;
            case "quest10": Ingred = "item_10"; break;
            case "quest11": Ingred = "item_11"; break;
            case "quest12": Ingred = "item_12"; break;
            case "quest13": Ingred = "item_13"; break;
            case "quest14": Ingred = "item_14"; break;
            case "quest15": Ingred = "item_15"; break;
            case "quest16": Ingred = "item_16"; break;
            case "quest17": Ingred = "item_17"; break;
            case "quest18": Ingred = "item_18"; break;
            case "quest19": Ingred = "item_19"; break;
            case "quest20": Ingred = "item_20"; break;
            case "quest21": Ingred = "item_21"; break;
            case "quest22": Ingred = "item_22"; break;
            case "quest23": Ingred = "item_23"; break;
            case "quest24": Ingred = "item_24"; break;
            case "quest25": Ingred = "item_25"; break;
            case "quest26": Ingred = "item_26"; break;
            case "quest27": Ingred = "item_27"; break;
            case "quest28": Ingred = "item_28"; break;
            case "quest29": Ingred = "item_29"; break;
            case "quest30": Ingred = "item_30"; break;
            case "quest31": Ingred = "item_31"; break;
            case "quest32": Ingred = "item_32"; break;
        }
    }
}

[Serializable]
public class PlayerQuests
{
    public List<Quest> Quests = new List<Quest>();
}

[Serializable]
public class PlayerMessages
{
    public int Welcome;
    public bool NeedSelectGameMode = true;
}

[Serializable]
public class LevelInfo
{
    public int Level;
    public bool Played;
    public bool Completed;
    public int Stars;
}

[Serializable]
public class PlayerSaveData
{
    public string Name;
    public int Coin;
    /// <summary>
    /// These initializers are the starting values of a new save: level 1 unlocked and current, hero
    /// 1 active, challenge mode, and the intro and help both shown.
    /// </summary>
    public int UnlockedLevel = 1;
    public int Level = 1;
    public float Score;
    public int ActiveHero = 1;
    public GameMode GameMode = GameMode.gmChallenge;
    public float MapOffSet = 3264f;
    public bool Ending;
    public bool NeedShowIntro = true;
    public bool ShowHelp = true;
    public List<LevelInfo> Levels = new List<LevelInfo>();
    public List<PowerUpSave> PowerUp = new List<PowerUpSave>();
    public List<HeroesSave> Heroes = new List<HeroesSave>();
    public int TokensUnlockPowerUpHero1 = 0;
    public int TokensUnlockPowerUpHero2 = 0;
    public int TokensUnlockPowerUpHero3 = 0;
    public int TokensUnlockPowerUpHero4 = 0;
    public int TokensUnlockPowerUpHero5 = 0;

    public bool IsFemale = true;

    public PlayerDialog PlayerDialog = new PlayerDialog();
    public PlayerQuests PlayerQuests = new PlayerQuests();
    public List<LevelItem> LevelItems = new List<LevelItem>();
    public List<string> GoldCollected = new List<string>();
    public List<string> Help = new List<string>();
    /// <summary>
    /// Searches linearly and returns the first entry whose Hero matches. If there is none, a locked
    /// entry for that number is created, appended to Heroes and returned, so later calls get the
    /// same object. For example, getHero(3) on an empty list adds {Hero = 3, Unlocked = false}.
    /// </summary>
    public HeroesSave getHero(int Hero)
    {
        foreach (HeroesSave heroe in Heroes)
        {
            if (heroe.Hero == Hero)
            {
                return heroe;
            }
        }

        HeroesSave _heroe = new HeroesSave();
        _heroe.Hero = Hero;
        _heroe.Unlocked = false;

        Heroes.Add(_heroe);

        return _heroe;
    }

    /// <summary>
    /// Uses the same find-or-create pattern as getHero, keyed on Level. An unknown level gets a new
    /// LevelInfo with Played, Completed and Stars at their defaults, and it is added to Levels, so
    /// callers can set fields on the result and have them kept.
    /// </summary>
    public LevelInfo LevelInfo(int _Level)
    {
        foreach (LevelInfo item in Levels)
        {
            if (item.Level == _Level)
            {
                return item;
            }
        }

        LevelInfo _LevelInfo = new LevelInfo();
        _LevelInfo.Level = _Level;

        Levels.Add(_LevelInfo);

        return _LevelInfo;
    }
}
