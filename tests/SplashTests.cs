using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

public class SplashTests
{
    /// <summary>True when the scene was loaded, or its load was asked for before its builder exists.</summary>
    static bool Went(string scene, List<string> log)
        => EngineHost.LoadedScenes.Contains(scene) || log.Any(l => l.Contains("Scene '" + scene + "'"));

    [Fact]
    public void SplashShowsItsModelThenTheFirstRunGoesToTheTutorial()
    {
        var data = TestWorld.Start();
        var log = TestWorld.Log();
        var game = new Game(data);

        game.Execute("wait 1");
        var screen = game.Execute("show");
        Assert.Contains("scenes: Splash, Common", screen);
        Assert.Contains("3001 colour 21 at (1.2, 0, 0.4) 8 stud logos", screen);
        Assert.Contains("3004 colour 37 at (0.4, 2.88, 0) 2 stud logos", screen);
        Assert.False(Went("OnboardingDuck", log));

        game.Execute("wait 1");
        Assert.True(Went("OnboardingDuck", log));
        Assert.Single(EngineHost.LiveObjects, go => go.name == "Music");
    }

    [Fact]
    public void AfterOnboardingTheSplashGoesToTheMenuAndEscapeQuits()
    {
        var data = TestWorld.Start();
        PlayerPrefs.SetInt("hasCompletedOnboarding", 1);
        var log = TestWorld.Log();
        var game = new Game(data);
        game.Execute("wait 2");
        Assert.True(Went("Choose", log));
        Assert.False(Went("OnboardingDuck", log));

        game = new Game(data);
        game.Execute("key Escape");
        Assert.True(game.Ended);
    }
}
