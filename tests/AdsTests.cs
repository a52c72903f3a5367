/*
 * Drives the menu and builder through text commands to check ad pacing per network and the Escape
 * key. The pacing test first resets the static timestamps by reflection, because they would
 * otherwise carry over from earlier tests. It then compares the native Android calls logged across
 * several trips through Settings and Back.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AdsTests
{
    /// <summary>The pacing stamps are static, as in a fresh start of the app.</summary>
    static void FreshPacing()
    {
        // GetField yields null for a field that isn't there, so a renamed field makes this throw a
        // NullReferenceException instead of passing silently.
        void Set(System.Type type, string field, float value)
            => type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        Set(typeof(Ersansan), "last_interstitial_time", -60);
        Set(typeof(Ersansan), "last_fullVideo_time", 0);
        Set(typeof(MengGongChang), "last_fullVideo_time", 0);
    }

    [Fact]
    public void InterstitialsAndFullVideosArePacedPerNetwork()
    {
        FreshPacing();
        var game = Menu.Open(TestWorld.Start(), RuntimePlatform.Android);
        var log = TestWorld.Log();
        // Keeps the lines logged for Android and cuts each after its last dot, so "[Android]
        // a.b.playFullVideo()" becomes "playFullVideo()".
        string[] Native() => log.Where(l => l.StartsWith("[Android]")).Select(l => l.Substring(l.LastIndexOf('.') + 1)).ToArray();
        void Settings() { game.Execute("click Settings"); game.Execute("click Back"); }

        Settings();   // 62 s since the last interstitial: one plays
        Settings();   // right after: nothing
        game.Execute("wait 61");
        Settings();   // 61 s later: the next interstitial
        game.Execute("wait 30");
        Settings();   // past 90 s: the full video comes first
        Settings();
        Assert.Equal(new[] { "showInterstitialAd()", "showInterstitialAd()", "playFullVideo()" }, Native());

        log.Clear();
        // The log was cleared first, so only calls made under the MGC network are compared.
        CytarenSdk.Instance.CurrentSdkType = AdSdkType.MGC;
        Settings();   // MGC: a full video every 30 s
        Settings();
        game.Execute("wait 31");
        Settings();
        Assert.Equal(new[] { "playFullVideo()", "playFullVideo()" }, Native());
    }

    [Fact]
    public void EscapeRunsTheOpenPanelsActionElseQuitsAndIgnoresASecondQuickPress()
    {
        var game = BuilderTests.OpenBuilder("Animals", "Cat", false);
        game.Execute("click Next");
        Assert.Contains("button Resume", game.Execute("show"));
        game.Execute("key Escape");
        Assert.DoesNotContain("button Resume", game.Execute("show"));
        game.Execute("key Escape");
        Assert.False(game.Ended);
        game.Execute("wait 0.6");
        game.Execute("key Escape");
        Assert.True(game.Ended);
    }
}
