/*
 * Checks saving a build. SnapBricks carries the largest brick onto the base at stepped spots. The
 * first test keeps the pause panel's Upload disabled after two snapped bricks and enables it after
 * two more. It then saves, compares the stored LXFML positions with the rooted bricks, and opens
 * the saved picture full screen from the profile. The second test saves eleven other items first.
 * Building Cat then unlocks brick 92946 while two other bricks stay locked.
 */
using System.Linq;
using System.Xml;
using BuildingSystem;
using LEGO;
using Player;
using UnityEngine;
using Xunit;

public class SaveTests
{
    /// <summary>Snaps `count` bricks onto the base, one beside the other.</summary>
    static void SnapBricks(Game game, int count)
    {
        // Steps of 2.4 in x and 1.6 in z keep bricks apart: i = 0 goes to (-4.4, 0.32, -2.8) and i
        // = 1 to (-2.0, 0.32, -1.2).
        for (int i = 0; i < count; i++)
            BuilderTests.Carry(game, BuilderTests.Largest(), new Vector3(-4.4f + 2.4f * i, 0.32f, -2.8f + 1.6f * i));
    }

    [Fact]
    public void SaveNeedsFiveRootedBricksThenStoresTheBuildAndShowsItOnTheProfile()
    {
        var data = TestWorld.Start();
        LocalizationText.translations.Clear();
        var game = BuilderTests.OpenBuilder("Animals", "Cat", false, data);
        SnapBricks(game, 2);
        game.Execute("click Next");
        var screen = game.Execute("show");
        Assert.Contains("text   Upload Label: \"至少移动 2 次\"", screen);
        Assert.Contains("text   Resume Label: \"继续游戏\"", screen);
        Assert.Contains("text   Quit Label: \"退出游戏\"", screen);
        // With two snapped bricks the label asks for more moves and Upload stays disabled.
        Assert.Contains("button Upload (disabled)", screen);
        game.Execute("click Resume");
        Assert.DoesNotContain("button Upload", game.Execute("show"));

        SnapBricks(game, 2);
        game.Execute("click Next");
        // The expected label comes from the same lookup the game uses, so this holds in any
        // language.
        Assert.Contains("text   Upload Label: \"" + LocalizationText.GetLocalizeTextByKey("SAVE") + "\"", game.Execute("show"));
        // Rooted positions are taken before the upload, in GetRootedBricks order, and are compared
        // pairwise with the saved bones below.
        var rooted = BrickManager.Instance.GetRootedBricks().Select(b => b.transform.position).ToList();
        var thumbnails = ThumbnailCamera.Instance.GetComponent<Camera>();
        game.Execute("click Upload");
        game.Execute("wait 3");
        // After rendering the thumbnail, the thumbnail camera no longer has a target texture.
        Assert.Null(thumbnails.targetTexture);
        // WaitFor gives the preview worker real time to finish before the profile picture appears.
        TestWorld.WaitFor(game, () => game.Execute("show").Contains("picture ModelImage"));
        Assert.Contains("Choose", EngineHost.LoadedScenes);
        Assert.Contains("picture ModelImage: 720x720", game.Execute("show"));

        var saved = ModelDataManager.Instance.ListAllModelInfo().Single();
        Assert.Equal("Cat", saved.itemId);
        var doc = new XmlDocument();
        doc.LoadXml(saved.lxfml);
        var lxfml = new Lxfml();
        LxfmlReader.ReadLxfml(doc, ref lxfml);
        var read = lxfml.bricks.Select(b => b.parts.Single().bones.Single().position).ToList();
        Assert.Equal(rooted.Count, read.Count);
        // Zip pairs bricks by index, so the save must keep the rooted bricks' order and positions
        // within 1e-3.
        Assert.All(rooted.Zip(read), p => Assert.True((p.First - p.Second).magnitude < 1e-3f));

        game = Menu.Open(data);
        game.Execute("click Profile");
        TestWorld.WaitFor(game, () => game.Execute("show").Contains("picture ModelImage"));
        Assert.Contains("picture ModelImage: 720x720", game.Execute("show"));
        game.Execute("wait 4");
        game.Execute("click ModelImage");
        screen = game.Execute("show");
        Assert.Contains("picture FullScreenImage: 1280x720", screen);
        // The full-screen picture hides the Back button.
        Assert.DoesNotContain("button Back", screen);
        // Escape first closes the full-screen picture and does not end the game.
        game.Execute("key Escape");
        game.Execute("wait 1.5");
        screen = game.Execute("show");
        Assert.DoesNotContain("FullScreenImage", screen);
        Assert.Contains("button Back", screen);
        Assert.False(game.Ended);
    }

    [Fact]
    public void BuildingTheLastItemOfARowUnlocksItsBrickAndAnIncompleteRowStaysLocked()
    {
        var data = TestWorld.Start();
        var game = Menu.Open(data);
        var png = new Texture2D(64, 48).EncodeToPNG();
        // The eleven saved items give the Cat build the rest of its row.
        foreach (var item in new[] { "Elephant", "Fox", "Tiger", "Lion", "Frog", "Car", "Lamp", "Tree", "Rocket", "Cactus", "Duck" })
            ModelDataManager.Instance.SaveModelFile("Animals", item, "<LXFML/>", png);

        game = BuilderTests.OpenBuilder("Animals", "Cat", false, data);
        SnapBricks(game, 4);
        game.Execute("click Next");
        game.Execute("click Upload");
        game.Execute("wait 4");
        // The unlock may finish later than the upload, so frames are run until it shows.
        TestWorld.WaitFor(game, () => ProgressionManager.CheckUnlocked("92946"));
        game.Execute("wait 8");

        Assert.True(ProgressionManager.CheckUnlocked("92946"));
        Assert.Contains("92946", ProgressionManager.UnlockedBricks);
        Assert.Equal("92946", ProgressionManager.LastUnlockedBrick);
        // Bricks for rows that are still incomplete stay locked.
        Assert.False(ProgressionManager.CheckUnlocked("3298"));
        Assert.False(ProgressionManager.CheckUnlocked("30503"));
        Assert.Contains("92946(Clone) colour", game.Execute("show"));
        // The duck's build has no panel, yet its preview counts: the profile finishes loading.
        Assert.Contains("text   Star Progress: \"0 / 30\"", game.Execute("show"));

        game.Execute("click ModelImage");
        Assert.Contains("picture FullScreenImage: 1280x720", game.Execute("show"));
    }
}
