// The tests' way into the game: a fresh start through the host, in a save folder of the test's own, and the
// host's commands as a player types them.
using System;
using System.IO;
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
        if (boot) Start();
    }

    /// <summary>Starts the game anew, as a player starting the program does, with this test's save folder.</summary>
    public void Start() { Game.Boot(); }

    public void Run(params string[] commands) { foreach (var c in commands) Commands.Run(c); }

    public object Show(string path) { return Commands.Resolve(path); }

    public string SaveFile { get { return Path.Combine(Main.main.MainConfig.SaveFolder, "save.dat"); } }

    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
        if (Directory.Exists(Home)) Directory.Delete(Home, true);
    }
}
