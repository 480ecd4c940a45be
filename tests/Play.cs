// The tests' way into the game: a fresh start through the host, in a save folder of the test's own, and the
// host's commands as a player types them.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
    public readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play(bool boot = true)
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
        // As in the editor, where the game's quit leaves the process running.
        Application.isEditor = true;
        if (boot) Start();
    }

    /// <summary>Starts the game anew, as a player starting the program does, with this test's save folder.</summary>
    public void Start() { Game.Boot(); }

    public void Run(params string[] commands) { foreach (var c in commands) Commands.Run(c); }

    public object Show(string path) { return Commands.Resolve(path); }

    /// <summary>Waits through the splashes to the main menu.</summary>
    public Play ToMenu() { Run("wait 15"); return this; }

    /// <summary>Creates a profile from the open create-player dialog and keeps the game mode it is offered.</summary>
    public void CreateProfile(string name)
    {
        Run("type interfaceCreatePlayer.edName " + name, "click interfaceCreatePlayer.CreatePlayOk", "wait 1.5", "click formGameMode.Ok", "wait 1.5");
    }

    /// <summary>A saved profile, as an earlier session left it (set up by setup), then a new start and Play to the map.</summary>
    public Play ToMap(Action<PlayerSaveData> setup = null)
    {
        var player = new Player("Aria");
        player.SaveData.NeedShowIntro = false;
        if (setup != null) setup(player.SaveData);
        Main.main.SaveData.playerList.Add(player);
        Main.main.SaveData.ActivePlayerIndex = 0;
        Main.main.Save();
        Start();
        ToMenu();
        Run("click MainMenu.Play", "wait 5");
        Assert.Equal("map", Application.loadedLevelName);
        return this;
    }

    /// <summary>
    /// From the map to a level as a player goes: the level's button twice, hero selection's Play, the loading scene, until
    /// the board is in play. With a level file of the test's, levels come from the save folder, as the editor's do.
    /// </summary>
    public Play ToLevel(int level, Action<PlayerSaveData> setup = null, bool ownLevelFile = false)
    {
        ToMap(s =>
        {
            s.UnlockedLevel = level; s.Level = level; s.ShowHelp = false;
            for (var i = 1; i <= level; i++) s.PlayerDialog.Dialogs.Add("dialog" + i);
            foreach (var hero in new[] { 1, 2, 3, 4, 5 }) { s.PlayerDialog.Dialogs.Add("hero_" + hero); s.Help.Add("help_hero_0" + hero); }
            s.getHero(1).Unlocked = level >= 2;
            if (setup != null) setup(s);
        });
        if (ownLevelFile) Run("set MainConfig.ExternalLevels true");
        CloseMapForms(4);
        Run("click Map.Play", "wait 1", "click HeroSelection.Play", "wait 6");
        Assert.Equal("level", Application.loadedLevelName);
        for (var t = 0; t < 20 && Board.board.Status != BoardStatus.bsPlaying; t++) Run("wait 0.5");
        Run("wait 1");
        return this;
    }

    public string Folder { get { return Main.main.MainConfig.SaveFolder; } }

    public Token TokenAt(int c, int r) { return Board.board.Tabs[c, r].Token; }

    /// <summary>A swap as a player drags it: press on one cell, move onto its neighbour, let go.</summary>
    public void Swap(string from, string to)
    {
        Run("mouse down " + from, "mouse enter " + to, "mouse up " + to, "mouse exit " + to);
    }

    /// <summary>Closes the map's story and quest forms and the new-hero form as they open.</summary>
    public void CloseMapForms(float seconds = 12)
    {
        for (var t = 0f; t < seconds; t += 0.5f)
        {
            if (Dialogs.Modals.Count > 0 && !Engine.Errors.Any())
                Run(Modals.Last() == "formDialog" ? "click formDialog.NextDialog" : Dialogs.Modals.Last().EscapeButton != null ? "key Escape" : "key Return");
            Run("wait 0.5");
        }
    }

    public string[] Modals { get { return Dialogs.Modals.Select(d => d.name.Replace("(Clone)", "")).ToArray(); } }

    public string SaveFile { get { return Path.Combine(Main.main.MainConfig.SaveFolder, "save.dat"); } }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        if (Directory.Exists(Home)) Directory.Delete(Home, true);
    }
}
