using Player;
using UnityEngine;
using Xunit;

public class SplashTests
{
    /// <summary>
    /// Starts a Game directly to check the splash screen: the scenes and brick model it shows after
    /// one second, and the scene it moves to after two.
    /// </summary>
    [Fact]
    public void SplashShowsItsModelThenTheFirstRunGoesToTheTutorial()
    {
        var data = TestWorld.Start();
        var game = new Game(data);

        game.Execute("wait 1");
        var screen = game.Execute("show");
        Assert.Contains("scenes: Splash, Common", screen);
        Assert.Contains("3001 colour 21 at (1.2, 0, 0.4) 8 stud logos", screen);
        Assert.Contains("3004 colour 37 at (0.4, 2.88, 0) 2 stud logos", screen);
        // After one second the splash has not yet moved on.
        Assert.DoesNotContain("OnboardingDuck", EngineHost.LoadedScenes);

        game.Execute("wait 1");
        Assert.Contains("OnboardingDuck", EngineHost.LoadedScenes);
        // Exactly one Music object after the move to onboarding.
        Assert.Single(EngineHost.LiveObjects, go => go.name == "Music");
    }

    [Fact]
    public void AfterOnboardingTheSplashGoesToTheMenuAndEscapeQuits()
    {
        var data = TestWorld.Start();
        // The onboarding flag is set before the Game starts, so the splash goes to the menu
        // instead.
        PlayerPrefs.SetInt("hasCompletedOnboarding", 1);
        var game = new Game(data);
        game.Execute("wait 2");
        Assert.Contains("Choose", EngineHost.LoadedScenes);
        Assert.DoesNotContain("OnboardingDuck", EngineHost.LoadedScenes);

        game = new Game(data);
        // The log starts with the second run, so exactly one quit line is expected from its
        // Escape.
        var log = TestWorld.Log();
        game.Execute("wait 0.5");
        game.Execute("key Escape");
        Assert.True(game.Ended);
        Assert.Single(log, l => l == "Application.Quit");
    }
}
