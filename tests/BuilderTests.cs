/*
 * Plays the builder scene end to end through text commands, reaching it from the menu and turning
 * world points into the screen coordinates that mouse and touch commands take. A brick is chosen
 * only if a ray through its collider's screen point actually hits it, so a press on that point
 * picks that brick. The tests then check snapping and collision, touch gestures, guided spawning,
 * the search for connections to the root, and the camera and debug keys.
 */
using System.Globalization;
using System.Linq;
using BuildingSystem;
using Player;
using UnityEngine;
using Xunit;

public class BuilderTests
{
    public static Game OpenBuilder(string category, string item, bool guided, string data = null, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        // With no data a fresh world is started, and the final 3.5 s wait comes before the Builder
        // scene's presence is asserted.
        var game = Menu.Open(data ?? TestWorld.Start(), platform);
        game.Execute("click Build");
        game.Execute(guided ? "click Guided" : "click Free");
        game.Execute("click " + category);
        game.Execute("click " + item);
        game.Execute("wait 3.5");
        Assert.Contains("Builder", EngineHost.LoadedScenes);
        return game;
    }

    /// <summary>The world point's screen position, as the mouse commands take it.</summary>
    public static string At(Vector3 world)
    {
        var s = Camera.main.WorldToScreenPoint(world);
        // The invariant culture keeps a dot as the decimal mark on any machine, so the command
        // gets two plain space-separated numbers.
        return s.x.ToString(CultureInfo.InvariantCulture) + " " + s.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>Presses on the brick, carries it over the world point, and releases it there.</summary>
    public static void Carry(Game game, Brick brick, Vector3 target, params string[] whileCarried)
    {
        // Presses over the brick's collider child instead of the brick's own origin, which is the
        // same point Largest tested with its raycast.
        game.Execute("mouse down " + At(brick.GetComponentInChildren<BoxCollider>().transform.position));
        game.Execute("wait 0.2");
        game.Execute("mouse move " + At(target));
        // Extra commands run while the brick hangs over the target, before the 2 s hold and the
        // release.
        foreach (var command in whileCarried) game.Execute(command);
        game.Execute("wait 2");
        game.Execute("mouse up " + At(target));
        game.Execute("wait 0.2");
    }

    /// <summary>
    /// True when v lies on the 0.8 grid shifted by 0.4, within 0.02 of a cell. For 1.2, (1.2 - 0.4)
    /// / 0.8 = 1, a distance of 0, so true; for 0.8 the ratio is 0.5, a distance of 0.5, so false.
    /// </summary>
    static bool OnGrid(float v) => Mathf.Abs((v - 0.4f) / 0.8f - Mathf.Round((v - 0.4f) / 0.8f)) < 0.02f;

    static bool Overlap(Brick a, Brick b)
    {
        Bounds ba = a.renderers[0].bounds, bb = b.renderers[0].bounds;
        for (int i = 0; i < 3; i++)
            if (Mathf.Min(ba.max[i], bb.max[i]) - Mathf.Max(ba.min[i], bb.min[i]) < 0.05f) return false;
        return true;
    }


    /// <summary>The largest detached brick that nothing hides from the camera.</summary>
    public static Brick Largest() => BrickManager.Instance.GetDetachedBricks()
        .OrderByDescending(b => b.renderers[0].bounds.size.x * b.renderers[0].bounds.size.z)
        .First(b => Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(b.GetComponentInChildren<BoxCollider>().transform.position)), out var hit)
            && hit.collider.GetComponentInParent<Brick>() == b);

    [Fact]
    public void BricksSnapOntoFreeStudsNeverIntoAnother()
    {
        var game = OpenBuilder("Animals", "Cat", false);
        int spawned = BrickManager.Instance.bricks.Count;

        var first = Largest();
        Carry(game, first, new Vector3(0.4f, 0.32f, 0.4f));
        Assert.Contains(first, BrickManager.Instance.GetRootedBricks());
        Assert.True(OnGrid(first.transform.position.x) && OnGrid(first.transform.position.z));
        Assert.Equal(0.32f, first.transform.position.y, 2);
        Assert.Equal(spawned + 1, BrickManager.Instance.bricks.Count);
        Assert.Contains(" rooted", game.Execute("show"));
        // The camera eases onto the model's centre.
        game.Execute("wait 2");
        Assert.True((CameraOrbit.Instance.currentTarget - BrickManager.Instance.GetRootedBricksCenter()).magnitude < 0.05f);

        var second = Largest();
        var over = first.renderers[0].bounds.center;
        // Aimed at the first brick's centre, so the snap must place the second where the two don't
        // overlap; key D is pressed while it is held.
        Carry(game, second, new Vector3(over.x, 0.32f, over.z), "key D");
        Assert.Contains(second, BrickManager.Instance.GetRootedBricks());
        Assert.False(Overlap(first, second));
        var checker = Picker.Instance.GetComponent<CollisionChecker>();
        Assert.NotEmpty(checker.collidedPairs);
        // Each tested pose is recorded once, though the tester keeps reporting while the brick is held.
        Assert.Equal(checker.checkedPairs.Distinct().Count(), checker.checkedPairs.Count);

        // A drop away from the base leaves the brick where it is, not rooted.
        var third = Largest();
        Carry(game, third, new Vector3(-30, 0, 30));
        Assert.DoesNotContain(third, BrickManager.Instance.GetRootedBricks());
    }

    [Fact]
    public void OnAPhoneAFingerCarriesAndSnapsABrickASecondTurnsItAndASpreadZooms()
    {
        var game = OpenBuilder("Animals", "Cat", false, null, RuntimePlatform.Android);
        var brick = Largest();
        var target = new Vector3(0.4f, 0.32f, 0.4f);
        game.Execute("touch down 0 " + At(brick.GetComponentInChildren<BoxCollider>().transform.position));
        game.Execute("wait 0.2");
        game.Execute("touch move 0 " + At(target));
        var forward = brick.perferedForward;
        game.Execute("touch down 1 100 100");
        game.Execute("touch up 1 100 100");
        // A zero dot product means the second finger's tap turned the preferred forward by a right
        // angle.
        Assert.Equal(0, Vector3.Dot(forward, brick.perferedForward), 3);
        game.Execute("wait 2");
        game.Execute("touch up 0 " + At(target));
        game.Execute("wait 0.2");
        Assert.Contains(brick, BrickManager.Instance.GetRootedBricks());

        // A finger the system cancels lets go of the brick it carried, and frees its slot.
        var next = Largest();
        game.Execute("touch down 0 " + At(next.GetComponentInChildren<BoxCollider>().transform.position));
        game.Execute("wait 0.2");
        Assert.Same(next, Picker.Instance.pickedBrick);
        game.Execute("touch cancel 0 100 100");
        Assert.Null(Picker.Instance.pickedBrick);
        game.Execute("wait 0.2");

        float distance = CameraOrbit.Instance.distance;
        game.Execute("touch down 0 100 100");
        game.Execute("touch down 1 200 100");
        game.Execute("touch move 1 300 100");
        // The fingers start 100 px apart and spread to 200 px apart, and that spread must shrink
        // the orbit distance by exactly 2.5.
        Assert.Equal(distance - 2.5f, CameraOrbit.Instance.distance, 3);
    }

    [Fact]
    public void GuidedBuildShowsTheItemsGhostAndSpawnsItsBricks()
    {
        var game = OpenBuilder("Things", "Tree", true);
        var ghost = ModelGhost.ghostBrickList;
        Assert.Equal(8, ghost.Count);
        var spawned = BrickManager.Instance.bricks.Select(b => b.name).OrderBy(n => n);
        // Both lists are sorted before comparing, so spawned names must match the ghost's design
        // ids one for one, duplicates included.
        Assert.Equal(ghost.Select(g => g.designId).OrderBy(n => n), spawned);
        // Spawning again adds bricks of a kind only up to three.
        for (int i = 0; i < 3; i++) BrickSpawner.Instance.SpawnBricks();
        Assert.All(BrickManager.Instance.bricks.GroupBy(b => (b.name, b.materialID)), kind => Assert.True(kind.Count() <= 3, kind.Key.ToString()));

        // Each ghost brick appears in the show dump as a line holding RGBA, so hiding the ghost
        // must remove every such line.
        int shown = game.Execute("show").Split('\n').Count(l => l.Contains("RGBA"));
        Assert.Equal(8, shown);
        game.Execute("click Ghost Toggle");
        Assert.DoesNotContain("RGBA", game.Execute("show"));
        game.Execute("click Ghost Toggle");
        Assert.Contains("RGBA", game.Execute("show"));
    }

    [Fact]
    public void EveryNeighbourThatLeadsToTheRootIsFoundThoughTheyShareIt()
    {
        TestWorld.Start();
        Connectable Piece(bool root)
        {
            var go = new GameObject();
            // Only the static piece stands for the base, the root the search has to reach.
            go.isStatic = root;
            var piece = go.AddComponent<Connectable>();
            piece.Init();
            return piece;
        }
        void Link(Connectable a, Connectable b) { a.connectedObjects.Add(b); b.connectedObjects.Add(a); }

        // A brick bridging two bricks that stand on the base.
        Connectable basePlate = Piece(true), left = Piece(false), right = Piece(false), bridge = Piece(false);
        Link(left, basePlate);
        Link(right, basePlate);
        Link(bridge, left);
        Link(bridge, right);
        // Both neighbours must be returned, in the order they were linked to the bridge, even
        // though their paths meet at the same base.
        Assert.Equal(new[] { left, right }, bridge.GetRootedOrLargestConnectedObject());
    }

    [Fact]
    public void CameraOrbitsZoomsAndDebugKeysDraw()
    {
        var game = OpenBuilder("Buildings", "House", false);
        var camera = Camera.main.transform;
        var rotation = camera.rotation;
        game.Execute("mouse down 100 100");
        game.Execute("mouse move 200 120");
        game.Execute("mouse up 200 120");
        Assert.True(Quaternion.Angle(rotation, camera.rotation) > 1f);
        float distance = CameraOrbit.Instance.distance;
        game.Execute("mouse wheel 1");
        // One wheel step must bring the camera 5 units closer.
        Assert.Equal(distance - 5, CameraOrbit.Instance.distance, 3);

        // F1 gets a short wait before its node count is expected in the show output.
        game.Execute("key F1");
        game.Execute("wait 0.1");
        Assert.Contains("OpenNodes: 256", game.Execute("show"));
        game.Execute("key F3");
        // F3 shows every brick white, and a second press restores each brick's colour from its
        // material id.
        Assert.All(BrickManager.Instance.bricks, b => Assert.Equal(Color.white, b.renderers[0].shownColor));
        game.Execute("key F3");
        Assert.All(BrickManager.Instance.bricks, b => Assert.Equal(LEGOColors.GetColor(b.materialID), b.renderers[0].shownColor));
        // With F2 on, carrying a brick briefly must make the show output report drawn debug lines.
        game.Execute("key F2");
        var brick = Largest();
        game.Execute("mouse down " + At(brick.GetComponentInChildren<BoxCollider>().transform.position));
        game.Execute("mouse move " + At(new Vector3(0.4f, 0.32f, 0.4f)));
        game.Execute("wait 0.1");
        Assert.Contains("debug lines drawn", game.Execute("show"));
    }
}
