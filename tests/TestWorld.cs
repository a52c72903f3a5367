using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh engine stand-in with an empty data folder of its own.</summary>
static class TestWorld
{
    public static string Start(int seed = 0, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        var data = Path.Combine(Path.GetTempPath(), "brick-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        EngineHost.Start(data, seed, platform);
        return data;
    }

    /// <summary>Runs frames until the condition holds, giving worker threads (model previews) real time too.</summary>
    public static void WaitFor(Player.Game game, Func<bool> condition)
    {
        for (int i = 0; i < 100 && !condition(); i++)
        {
            System.Threading.Thread.Sleep(10);
            game.Execute("wait 0.1");
        }
    }

    static Action<LogType, string> listener;

    /// <summary>Collects the lines the engine logs from now on (until the next call).</summary>
    public static List<string> Log()
    {
        var log = new List<string>();
        Debug.OnMessage -= listener;
        listener = (type, text) => { lock (log) log.Add(text); };
        Debug.OnMessage += listener;
        return log;
    }
}

static class Menu
{
    /// <summary>A run past onboarding, waited into the menu.</summary>
    public static Player.Game Open(string data, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        PlayerPrefs.SetInt("hasCompletedOnboarding", 1);
        var game = new Player.Game(data, 0, platform);
        game.Execute("wait 2");
        return game;
    }
}
