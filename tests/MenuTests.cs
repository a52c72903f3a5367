/*
 * Drives the main menu after onboarding through Menu.Open. The tests cover panel navigation with
 * Back and Escape, and a locked item that unlocks when its reward video completes on Android. They
 * also open a free item into the builder with its colours. The settings test restarts the Game on
 * the same data folder to check that settings persist until Wipe removes them.
 */
using System.Linq;
using BuildingSystem;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MenuSwitchesPanelsAndBackAndEscapeReturn()
    {
        var game = Menu.Open(TestWorld.Start());
        Assert.Contains("button Build", game.Execute("show"));
        // The top panel has no Back button.
        Assert.DoesNotContain("button Back", game.Execute("show"));

        game.Execute("click Build");
        game.Execute("click Guided");
        // Choosing Guided sets the static guided flag before any item is picked.
        Assert.True(ItemsInterface.isGuidedMode);
        var screen = game.Execute("show");
        Assert.Contains("button Animals", screen);
        Assert.Contains("button Back", screen);

        game.Execute("click Back");
        Assert.Contains("button Free", game.Execute("show"));
        game.Execute("key Escape");
        Assert.Contains("button Build", game.Execute("show"));
        // Escape from a submenu only goes back a panel; it does not end the game.
        Assert.False(game.Ended);
    }

    [Fact]
    public void LockedItemOpensOnlyWhenItsRewardVideoCompletes()
    {
        // The run uses the Android platform, where locked items go through a reward video.
        var game = Menu.Open(TestWorld.Start(), RuntimePlatform.Android);
        game.Execute("click Build");
        game.Execute("click Free");
        game.Execute("click Animals");
        Assert.Contains("Tiger Locked", game.Execute("show"));

        game.Execute("click Tiger");
        Assert.Contains("text   Loading Result: \"The Video is Loading... \\n Please Wait !\"", game.Execute("show"));
        game.Execute("wait 5");
        // Waiting alone does not unlock the item while the video loads.
        Assert.Contains("Tiger Locked", game.Execute("show"));

        // The ad network reports the video watched to the end; a second report opens nothing more.
        CytarenSdk.Instance.OnVideoComplete("");
        // The second completion report must not unlock a second item.
        CytarenSdk.Instance.OnVideoComplete("");
        game.Execute("wait 0.1");
        var screen = game.Execute("show");
        Assert.DoesNotContain("Tiger Locked", screen);
        Assert.Contains("Lion Locked", screen);
        // The unlock is stored under the key "category_item" as 1, and Lion's key stays 0.
        Assert.Equal(1, PlayerPrefs.GetInt("Animals_Tiger"));
        Assert.Equal(0, PlayerPrefs.GetInt("Animals_Lion"));
    }

    [Fact]
    public void OpenItemLoadsTheBuilderWithItsColours()
    {
        var game = Menu.Open(TestWorld.Start());
        game.Execute("click Build");
        game.Execute("click Free");
        game.Execute("click Things");
        game.Execute("click Car");
        Assert.Contains("text   Loading", game.Execute("show"));
        Assert.Equal("Car", LXFMLData.Instance.buildSprite.name);
        // Clicking the item sets the build sprite and the brick colour list straight away, before
        // the builder scene loads.
        Assert.Equal(new[] { 21, 26, 24 }, BrickSpawner.colorsList.Select(c => (int)c));

        game.Execute("wait 2.9");
        Assert.DoesNotContain("Builder", EngineHost.LoadedScenes);
        game.Execute("wait 0.2");
        // The builder scene loads between 2.9 and 3.1 seconds after the click.
        Assert.Contains("Builder", EngineHost.LoadedScenes);
    }

    [Fact]
    public void SettingsAreSavedShownAfterRestartAndWiped()
    {
        var data = TestWorld.Start();
        var game = Menu.Open(data);
        game.Execute("click Settings");
        game.Execute("set SFX Slider -3");
        // The listener volume is captured after the SFX change, so the next line checks that the
        // music slider leaves it alone.
        float listenerVolume = AudioListener.volume;
        game.Execute("set Music Slider -4");
        Assert.True(Object.FindObjectOfType<SettingsInterface>().masterMixer.GetFloat("MusicVolume", out var music));
        // Music slider -4 appears in the mixer as MusicVolume -16.
        Assert.Equal((-16f, listenerVolume), (music, AudioListener.volume));
        game.Execute("click Rotation Button Toggle");
        // A saved model gives Wipe something to remove.
        ModelDataManager.Instance.SaveModelFile("Animals", "Cat", "<LXFML/>", new byte[] { 1 });

        // A new Game on the same data folder acts as a restart.
        game = new Player.Game(data);
        game.Execute("wait 2");
        game.Execute("click Settings");
        var screen = game.Execute("show");
        Assert.Contains("slider SFX Slider: -3", screen);
        Assert.Contains("text   SFX Label: \"音量\"", screen);
        // Switched to English after Chinese, a text keeps its key.
        LocalizationText.Curlanguage = LocalizationText.GameLanguage.Language_EN;
        LocalizationText.InitText();
        string english = LocalizationText.GetLocalizeTextByKey("SFX");
        LocalizationText.Curlanguage = LocalizationText.GameLanguage.Language_ZH;
        // Chinese is switched back on so the run's language stays as it was.
        LocalizationText.InitText();
        Assert.Equal("SFX", english);
        Assert.Contains("toggle Rotation Button Toggle: off", screen);
        Assert.Single(ModelDataManager.Instance.ListAllModelInfo());

        game.Execute("click Wipe");
        Assert.Empty(ModelDataManager.Instance.ListAllModelInfo());
        // Wipe also deletes the SFXVolume preference.
        Assert.False(PlayerPrefs.HasKey("SFXVolume"));
    }
}
