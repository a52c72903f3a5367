/*
 * Plays the guessing round. StartRound opens the menu, clicks Guess and waits until the Playback
 * scene is loaded. Answer scans the four answer buttons and compares each sprite with LXFMLData's
 * build sprite. The first test picks a wrong answer and then the right one. It checks the cover,
 * points, stars, brick unlock and gauge, an AnimManager replay, answer shuffling, and a second
 * round. The second test drags the camera and then lets the round run out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GuessTests
{
    public static Game StartRound(string data = null)
    {
        // With no data folder given, the round runs in a fresh world from TestWorld.Start.
        var game = Menu.Open(data ?? TestWorld.Start());
        game.Execute("click Guess");
        // Eight seconds of game time let the Playback scene load before a caller clicks any
        // answer.
        game.Execute("wait 8");
        Assert.Contains("Playback", EngineHost.LoadedScenes);
        return game;
    }

    /// <summary>The answer button that shows (or does not show) the model's item.</summary>
    public static string Answer(bool right) => Enumerable.Range(1, 4).Select(i => "Answer " + i)
        .First(n => (GameObject.Find(n).GetComponent<Image>().sprite == LXFMLData.Instance.buildSprite) == right);

    [Fact]
    public void RightPickAfterAWrongOneScoresTwoStarsAndCrossesTheFirstStage()
    {
        var game = StartRound();
        int unlocksShown = 0;
        // The counter is hooked before any answer, so only unlock animations from this round are
        // counted.
        Object.FindObjectOfType<GuessManager>().unlockBrickAnimation.OnAnimationStarted += () => unlocksShown++;
        game.Execute("click " + Answer(false));
        Assert.Contains("image  WrongCover: red cover", game.Execute("show"));
        game.Execute("wait 0.5");
        // Half a second after the wrong pick, its button is covered and a second click only
        // reports the cover.
        Assert.Equal(Answer(false) + " is covered by WrongCover\n", game.Execute("click " + Answer(false)));
        game.Execute("wait 2");
        game.Execute("click " + Answer(true));
        game.Execute("wait 14");

        var screen = game.Execute("show");
        // The score is read from the Points text "N PTS"; a positive multiple of 5 is expected.
        var points = int.Parse(Regex.Match(screen, "Points: \"(\\d+) PTS\"").Groups[1].Value);
        Assert.True(points > 0 && points % 5 == 0);
        // A right answer after one wrong pick is worth 2 stars.
        Assert.Equal(2, PlayerPrefs.GetInt("Stars"));
        Assert.Contains(ProgressionManager.GuessUnlockableBricks[0] + "(Clone)", screen);
        Assert.Equal(1, unlocksShown);
        Assert.Contains("button Arrow", screen);

        // A second gauge run flies its stars from the first one again, and shows the others.
        var guess = Object.FindObjectOfType<GuessManager>();
        // Rerunning the gauge to full creates flying star objects named "0", meaning they start
        // from the first star, and turns the other stars on.
        guess.starGauge.AnimateProgress(1);
        game.Execute("wait 0.1");
        Assert.Contains(EngineHost.LiveObjects, go => go.name == "0");
        Assert.True(guess.starGauge.stars[1].enabled);
        game.Execute("wait 1.5");

        // Played again to its normal end, the model no longer calls back the rush that scored it.
        var log = TestWorld.Log();
        var playback = guess.GetComponent<LEGO.AnimManager>();
        // The AnimManager is cleared and given a single fresh brick, so the replay ends on its own
        // after a second.
        playback.Clear();
        playback.Setup(new List<GameObject> { BuildingSystem.BrickSpawner.LoadBrickModel(3001, 21) });
        playback.currentTime = 0;
        playback.playing = true;
        game.Execute("wait 1");
        Assert.DoesNotContain(log, l => l.Contains("CompletedGuess"));

        // The right answer, shuffled in, can come first.
        var sprite = LXFMLData.Instance.buildSprite;
        // Over 20 shuffles of four answers, at least one must put the right sprite first.
        Assert.Contains(Enumerable.Range(0, 20), _ => SpriteLibrary.GetRandomAnswers(sprite, 4)[0] == sprite);

        game.Execute("click Arrow");
        game.Execute("wait 0.1");
        Assert.Contains("Choose", EngineHost.LoadedScenes);
        game.Execute("wait 1");
        game.Execute("click Guess");
        game.Execute("wait 2");
        screen = game.Execute("show");
        Assert.Contains("Playback", EngineHost.LoadedScenes);
        // A second round after returning shows neither the gift box nor the brick unlocked in the
        // first round.
        Assert.DoesNotContain("GiftBox", screen);
        Assert.DoesNotContain(ProgressionManager.GuessUnlockableBricks[0] + "(Clone)", screen);
    }

    [Fact]
    public void DraggingTurnsTheCameraAndTimeUpScoresNothing()
    {
        var game = StartRound();
        float before = Camera.main.transform.eulerAngles.y;
        game.Execute("mouse down 900 360");
        game.Execute("mouse move 900 420");
        game.Execute("mouse move 900 480");
        // Cursor y is the mouse y minus the 720-pixel screen height: 480 - 720 = -240.
        Assert.Equal(new Vector2(900, -240), ((RectTransform)GameObject.Find("Cursor").transform).anchoredPosition);
        game.Execute("mouse up 900 480");
        game.Execute("wait 0.5");
        // A drag of 120 pixels turns the camera's yaw by more than 2 degrees.
        Assert.True(Quaternion.Angle(Quaternion.Euler(0, before, 0), Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0)) > 2f);

        // Sixty seconds with no answer ends the round with 0 points and 0 stars.
        game.Execute("wait 60");
        var screen = game.Execute("show");
        Assert.Contains("Points: \"0 PTS\"", screen);
        Assert.Contains("Times Up", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("Stars"));
        Assert.Contains("button Arrow", screen);
    }
}
