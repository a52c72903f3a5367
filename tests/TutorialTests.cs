using BuildingSystem;
using Player;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>Picks the brick up and holds it so that, turned as it will snap, its origin hovers over the
    /// target; releases it there. Aims again by the miss when it snaps elsewhere.</summary>
    static void PlaceAt(Game game, Brick brick, Vector3 target, bool rotate = false)
    {
        var correction = Vector3.zero;
        for (int attempt = 0; attempt < 4 && (brick.transform.position - target).magnitude > 0.1f; attempt++)
        {
            game.Execute("mouse down " + BuilderTests.At(brick.GetComponentInChildren<BoxCollider>().transform.position));
            if (rotate && attempt == 0) game.Execute("key D");
            game.Execute("wait 0.2");
            var turned = Quaternion.LookRotation(brick.perferedForward, brick.perferedUp);
            var grab = target + correction + new Vector3(0, Picker.Instance.pickupHeight, 0) + turned * Picker.Instance.localPoint;
            game.Execute("mouse move " + BuilderTests.At(grab));
            game.Execute("wait 2");
            game.Execute("mouse up " + BuilderTests.At(grab));
            game.Execute("wait 0.2");
            var miss = target - brick.transform.position;
            correction += new Vector3(miss.x, 0, miss.z);
        }
    }

    static Brick Spawned() => BrickSpawner.Instance.lastBrick.GetComponent<Brick>();

    [Fact]
    public void BuildingTheDuckThenGuessingItEndsOnboarding()
    {
        var data = TestWorld.Start();
        var game = new Game(data);
        game.Execute("wait 2");
        Assert.Contains("OnboardingDuck", EngineHost.LoadedScenes);
        var ghosts = TutorialManager.Instance.ghostList;

        // Snapped somewhere the stage does not accept: nothing moves on.
        var plate = Spawned();
        PlaceAt(game, plate, new Vector3(-2.8f, 0.32f, -2.8f));
        Assert.Contains(plate, BrickManager.Instance.GetRootedBricks());
        Assert.True(ghosts[0].activeSelf);
        Assert.Same(plate, Spawned());

        var stages = new (Vector3 at, bool rotate)[]
        {
            (new Vector3(1.2f, 0.32f, 0.4f), false),
            (new Vector3(0.4f, 0.64f, 0.4f), false),
            (new Vector3(-1.2f, 1.6f, -0.4f), true),
            (new Vector3(2f, 2.56f, 0.4f), false),
            (new Vector3(1.2f, 2.88f, 0.4f), false),
            (new Vector3(-1.2f, 2.56f, 0.4f), true),
        };
        for (int i = 0; i < stages.Length; i++)
        {
            var brick = Spawned();
            // Turned a hair past a full turn: its Euler angles read near 360, yet it fits.
            if (i == 0) brick.perferedForward = Quaternion.Euler(0, -0.05f, 0) * Vector3.forward;
            PlaceAt(game, brick, stages[i].at, stages[i].rotate);
            Assert.False(ghosts[i].activeSelf, "ghost of stage " + (i + 1));
            if (i + 1 < ghosts.Length) Assert.True(ghosts[i + 1].activeSelf);
            if (i + 1 < stages.Length) Assert.NotSame(brick, Spawned());
        }

        Assert.True(CameraOrbit.Instance.autoRotate);
        // With no data object left in the scenes, the tutorial makes its own for the guess.
        Object.DestroyImmediate(LXFMLData.Instance.gameObject);
        game.Execute("wait 4");
        Assert.Contains("OnBoardingGuess", EngineHost.LoadedScenes);
        Assert.True(LXFMLData.Instance != null);
        Assert.Equal("Duck", LXFMLData.Instance.buildSprite.name);
        game.Execute("wait 8");
        game.Execute("click " + GuessTests.Answer(true));
        game.Execute("wait 10");
        game.Execute("click Arrow");
        game.Execute("wait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("hasCompletedOnboarding"));
        Assert.Contains("Choose", EngineHost.LoadedScenes);

        game = new Game(data);
        game.Execute("wait 2");
        Assert.Contains("Choose", EngineHost.LoadedScenes);
    }
}
