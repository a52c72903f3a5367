/*
 * Drives the game through Game text commands such as "click", "wait", "accel" and "set", then
 * checks the captured log, the loaded scenes, the live objects and the "show" screen dump. The
 * first test follows the builder's analytics start and end events and the single Music object
 * across a scene change. The second covers shake detection, the shader gradient controls and the
 * pause panel's dim background. The third covers the menu brick's animation and the layout of the
 * board's bottom panel.
 */
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    [Fact]
    public void MusicStaysOneAcrossScenesAndTheBuilderLogsItsTimedEvents()
    {
        var data = TestWorld.Start();
        // The log is taken before the builder opens, because the Start events are written while it
        // loads and only lines logged after Log() are collected.
        var log = TestWorld.Log();
        // The false flag gives the unguided run, as the BuildModeUnguided events asserted here and
        // below show.
        var game = BuilderTests.OpenBuilder("Animals", "Cat", false, data);
        Assert.Contains("[Analytics] Start BuildMode", log);
        Assert.Contains("[Analytics] Start BuildModeUnguided", log);

        game.Execute("click Next");
        game.Execute("click Quit");
        // Half a second lets the move to the Choose scene finish before the scenes and end events
        // are checked.
        game.Execute("wait 0.5");
        Assert.Contains("Choose", EngineHost.LoadedScenes);
        // End lines carry a Duration that depends on elapsed game time, so only the prefix is
        // matched.
        Assert.Contains(log, l => l.StartsWith("[Analytics] End BuildMode Duration="));
        Assert.Contains(log, l => l.StartsWith("[Analytics] End BuildModeUnguided Duration="));
        // Exactly one Music object after the scene change shows the music object carries over
        // rather than being created again.
        Assert.Single(EngineHost.LiveObjects, go => go.name == "Music");
        Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void BuilderShakesOncePerSecondDrivesTheGradientAndDimsBehindThePausePanel()
    {
        var game = BuilderTests.OpenBuilder("Animals", "Cat", false);
        // The log starts after the builder has opened, so only shakes from the readings below are
        // counted.
        var log = TestWorld.Log();
        // Held or tilted, the device does not shake; a jolt does, at most once a second, and a
        // reading that stays put is no shake on later seconds.
        game.Execute("accel 0 -1 0");
        game.Execute("wait 1");
        game.Execute("accel 1.2 0 -1");
        game.Execute("accel 2 0.5 0");
        game.Execute("accel -2 0.5 0");
        game.Execute("wait 2.5");
        game.Execute("accel 0 -1 0");
        game.Execute("wait 1.5");
        // Only lines exactly equal to "shake" are counted, so two shakes come from this whole run
        // of readings and waits.
        Assert.Equal(2, log.Count(l => l == "shake"));

        var shader = GameObject.Find("Shader Gradient");
        game.Execute("set Strength 0.4");
        game.Execute("set Offset -0.5");
        game.Execute("set Light Intensity 3");
        // Precision 3 compares to three decimal places, which absorbs float rounding in the
        // material value.
        Assert.Equal(0.4f, shader.GetComponent<Renderer>().material.GetFloat("_Strength"), 3);
        Assert.Equal(-0.5f, shader.GetComponent<Renderer>().material.GetFloat("_Offset"), 3);
        Assert.Equal(3f, Object.FindObjectOfType<Light>().intensity);
        game.Execute("click Texture");
        game.Execute("click Shader");
        game.Execute("click Light");
        var screen = game.Execute("show");
        Assert.Contains("image  Texture Gradient: gradient", screen);
        Assert.False(shader.activeSelf);
        // FindObjectOfType skips inactive objects, so a null here means the Light toggle took the
        // light out of the scene or deactivated it.
        Assert.Null(Object.FindObjectOfType<Light>());

        game.Execute("click Next");
        Assert.Contains("image  Pause Background: dim", game.Execute("show"));
        game.Execute("click Resume");
        // Resume removes the dim background from the screen dump as well as the panel.
        Assert.DoesNotContain("Pause Background", game.Execute("show"));
    }

    [Fact]
    public void MenuBrickRunsItsSequenceAndTheBoardBottomFillsTheScreenHeight()
    {
        // The log is taken before the menu opens, so any "still null" line written during loading
        // would be caught.
        var log = TestWorld.Log();
        var game = Menu.Open(TestWorld.Start());
        Assert.Null(GameObject.Find("DebugLoader"));
        Assert.DoesNotContain(log, l => l.Contains("still null"));

        var brick = GameObject.Find("3003").transform;
        game.Execute("wait 1.52");
        // At 1.52 s the brick is near (4, 2, 0) and squashed to a y scale of about 0.2; 6.2 s
        // later (7.72 s in) it rests at the origin at full height.
        Assert.True((brick.position - new Vector3(4, 2, 0)).magnitude < 0.2f);
        Assert.Equal(0.2f, brick.localScale.y, 1);
        game.Execute("wait 6.2");
        Assert.True(brick.position.magnitude < 0.01f);
        Assert.Equal(1f, brick.localScale.y, 2);

        game.Execute("click Build");
        game.Execute("click Free");
        game.Execute("click Animals");
        var bottom = (RectTransform)GameObject.Find("BoardBottom").transform;
        // A height of 720 matches the 720-pixel screen height used in these runs, and -360 is half
        // of it.
        Assert.Equal(new Vector2(0, 720), bottom.sizeDelta);
        Assert.Equal(new Vector2(0, -360), bottom.anchoredPosition);
    }
}
