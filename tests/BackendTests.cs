/*
 * Checks the AWS client against Lambda handlers registered by function name, and checks the
 * message banner's queue. Each test waits half a second after starting a world, and the assertions
 * right after each call rely on its callback having already run.
 */
using System;
using System.Linq;
using Amazon.Lambda;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BackendTests
{
    [Fact]
    public void TheModelToGuessIsMappedFromTheReplyAndAFailureReachesTheCaller()
    {
        var game = new Game(TestWorld.Start());
        game.Execute("wait 0.5");
        var api = AWSAPI.Instance;
        api.userId = "player-7";
        string payload = null;
        // The handler records the payload so the user id can be checked, and each field of its
        // JSON reply must land in the ModelInfo field asserted below.
        AmazonLambdaClient.RegisterFunction("GetModelToGuess_2", p =>
        {
            payload = p;
            return "{\"BuildId\":\"b1\",\"CreationTime\":\"2026-12-01\",\"BuilderPuId\":\"u9\",\"Category\":\"Animals\",\"Item\":\"Fox\",\"LXFML\":\"<LXFML/>\"}";
        });
        Exception error = null;
        ModelInfo info = null;
        api.GetModelToGuess((e, m) => { error = e; info = m; });

        Assert.Contains("\"player-7\"", payload);
        Assert.Null(error);
        Assert.Equal(("b1", "2026-12-01", "u9", "Animals", "Fox", "<LXFML/>"), (info.uuid, info.createdAt, info.builderId, info.categoryId, info.itemId, info.lxfml));

        // Registering the same name again must replace the handler, since the next call expects
        // the thrown message as the error and in the log.
        AmazonLambdaClient.RegisterFunction("GetModelToGuess_2", p => throw new InvalidOperationException("server down"));
        var log = TestWorld.Log();
        api.GetModelToGuess((e, m) => { error = e; info = m; });
        Assert.Equal("server down", error.Message);
        Assert.Null(info);
        Assert.Contains("server down", log);

        // Without a user id the call only logs, and the callback never runs.
        api.userId = null;
        bool answered = false;
        api.GetCurrentUserInfo((e, u) => answered = true);
        Assert.Contains("No user currently logged in", log);
        Assert.False(answered);
    }

    [Fact]
    public void TheBannerShowsOneMessageAtATimeInArrivalOrder()
    {
        var game = new Game(TestWorld.Start());
        game.Execute("wait 0.5");
        var banner = AWSAPI.Instance.messageCanvas;
        var text = banner.GetComponentInChildren<Text>();
        var background = text.transform.parent.GetComponent<Image>();
        banner.ShowErrorMessage("first");
        banner.ShowNotificationMessage("second");
        banner.ShowErrorMessage("third");

        // The first message has slid in to 640, 80 below the resting 720. Each wait of about 2.5 s
        // moves on to the next message, and after the third the banner is back at 720.
        game.Execute("wait 0.5");
        Assert.Equal("first", text.text);
        Assert.Equal(720 - 80, background.rectTransform.anchoredPosition.y, 1);
        Assert.Equal(new Color(0.85f, 0.2f, 0.2f), background.color);
        game.Execute("wait 2.5");
        Assert.Equal("second", text.text);
        Assert.Equal(new Color(0.95f, 0.75f, 0.2f), background.color);
        game.Execute("wait 2.6");
        Assert.Equal("third", text.text);
        game.Execute("wait 2.7");
        Assert.Equal(720, background.rectTransform.anchoredPosition.y, 1);
    }
}
