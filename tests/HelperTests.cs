/*
 * Tests utility helpers directly. MeshBuilder merges meshes placed by matrices. TextureUtility and
 * ISynchronizeInvokeExtension hand work back to the main thread. The tests also cover the Next
 * extension on enums and GeneralUtilities' vector, rotation, bounds and layer functions. The
 * threading test needs a Game, because its "wait" commands run main-thread frames, and the queued
 * calls only execute during those frames.
 */
using System;
using System.Threading;
using Player;
using UnityEngine;
using Xunit;

public class HelperTests
{
    [Fact]
    public void MeshBuilderMergesMeshesWhereTheirMatricesPlaceThemUntilCleared()
    {
        var builder = new MeshBuilder();
        var cube = Mesh.Box("cube", Vector3.zero, Vector3.one);
        builder.AddMesh(cube, Matrix4x4.TRS(new Vector3(2, 0, 0), Quaternion.identity, Vector3.one));
        // A unit cube centred at the origin, moved 2 along x, plus the same cube turned 90
        // degrees, stretched to 4 in y and moved 5 along z.
        builder.AddMesh(cube, Matrix4x4.TRS(new Vector3(0, 0, 5), Quaternion.Euler(0, 90, 0), new Vector3(1, 4, 1)));

        var merged = builder.Build();
        Assert.Equal(16, merged.vertices.Length);
        Assert.Equal(72, merged.triangles.Length);
        // Merged x runs from -0.5 to 2.5, y from -2 to 2 and z from -0.5 to 5.5, giving centre (1,
        // 0, 2.5) and size (3, 4, 6).
        Assert.Equal(new Vector3(1, 0, 2.5f), merged.bounds.center);
        Assert.Equal(new Vector3(3, 4, 6), merged.bounds.size);
        // Build does not use up the added meshes; only Clear empties the builder.
        Assert.Equal(16, builder.Build().vertices.Length);
        builder.Clear();
        Assert.Empty(builder.Build().vertices);
    }

    [Fact]
    public void WorkerResultsComeBackOnTheMainThroughThreadManager()
    {
        var game = new Game(TestWorld.Start());
        game.Execute("wait 0.1");
        int mainThread = Thread.CurrentThread.ManagedThreadId;

        var input = new Texture2D(4, 2);
        var pixels = new Color[8];
        // Each pixel's red channel holds its index over 8, so the cropped pixels can be told
        // apart.
        for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(i / 8f, 0, 0);
        input.SetPixels(pixels);
        Texture2D cropped = null;
        int croppedOn = 0;
        TextureUtility.CropAsync(input, t => { cropped = t; croppedOn = Thread.CurrentThread.ManagedThreadId; });
        TestWorld.WaitFor(game, () => cropped != null);
        Assert.Equal(mainThread, croppedOn);
        Assert.Equal((2, 2), (cropped.width, cropped.height));
        // The 2x2 crop keeps the middle columns of both rows: indices 1, 2 of row 0 and 5, 6 of
        // row 1.
        Assert.Equal(new[] { pixels[1], pixels[2], pixels[5], pixels[6] }, cropped.GetPixels());

        var queued = ISynchronizeInvokeExtension.BeginInvoke(null, (Func<int>)(() => Thread.CurrentThread.ManagedThreadId), new object[0]);
        // With a null target the call is only queued, and it stays incomplete until a main-thread
        // frame runs.
        Assert.False(queued.IsCompleted);
        game.Execute("wait 0.02");
        Assert.True(queued.IsCompleted);
        // AsyncState holds the function's return value, here the id of the thread that ran it.
        Assert.Equal(mainThread, queued.AsyncState);

        // From a worker, Invoke waits until the main thread has run the call.
        int ranOn = 0;
        var worker = new Thread(() => ISynchronizeInvokeExtension.Invoke(null, () => ranOn = Thread.CurrentThread.ManagedThreadId, new object[0]));
        worker.Start();
        Thread.Sleep(100);
        // After 100 ms with no frames run, the worker is still blocked inside Invoke and the call
        // has not executed.
        Assert.True(worker.IsAlive);
        Assert.Equal(0, ranOn);
        TestWorld.WaitFor(game, () => !worker.IsAlive);
        Assert.Equal(mainThread, ranOn);
    }

    [Fact]
    public void NextWrapsToTheFirstValueAndRejectsNonEnums()
    {
        Assert.Equal(Category.Things, Category.Animals.Next());
        Assert.Equal(Category.Animals, Category.None.Next());
        // Out-of-range value 99 gives Animals, as None does.
        Assert.Equal(Category.Animals, ((Category)99).Next());
        // A plain int is not an enum, so Next throws ArgumentException.
        Assert.Throws<ArgumentException>(() => 3.Next());
    }

    [Fact]
    public void BoundsVectorAndLayerHelpers()
    {
        Assert.True(GeneralUtilities.ApproximateVectors(new Vector3(1, 0, 0), new Vector3(1, 0.01f, 0)));
        // Equal length but about 37 degrees apart counts as different.
        Assert.False(GeneralUtilities.ApproximateVectors(new Vector3(1, 0, 0), new Vector3(0.8f, 0.6f, 0)));
        Assert.False(GeneralUtilities.ApproximateVectors(new Vector3(1, 0, 0), new Vector3(2, 0, 0)));
        // Two zero vectors are not treated as approximate.
        Assert.False(GeneralUtilities.ApproximateVectors(Vector3.zero, Vector3.zero));
        Assert.Equal(new Vector3(1, 2, 3), GeneralUtilities.AbsVector3(new Vector3(-1, 2, -3)));

        var q = Quaternion.Euler(10, 70, -30);
        var rotation = GeneralUtilities.RotationQuaternion(q);
        var expected = Matrix4x4.TRS(Vector3.zero, q, Vector3.one).transpose;
        // Index i walks row i / 4 and column i % 4, comparing each entry to four decimal places.
        for (int i = 0; i < 16; i++) Assert.Equal(expected[i / 4, i % 4], rotation[i / 4, i % 4], 4);

        // Starts the engine before any GameObject is created.
        TestWorld.Start();
        var root = GameObject.CreatePrimitive(PrimitiveType.Cube);
        root.transform.position = new Vector3(0, 1, 0);
        root.transform.rotation = Quaternion.Euler(0, 45, 0);
        var child = GameObject.CreatePrimitive(PrimitiveType.Cube);
        child.transform.SetParent(root.transform, false);
        child.transform.localPosition = new Vector3(2, 0, 0);

        // Measured along the object's own axes: the child sits 2 to the right of the pivot.
        var bounds = GeneralUtilities.GetObjectBounds(root, out var offset);
        Assert.Equal(new Vector3(1, 1, 0), bounds.center);
        // In the root's own axes the unit root cube and the child at x 2 span -0.5 to 2.5, giving
        // size 3 in x and centre 1; y stays at the root's height of 1.
        Assert.Equal(new Vector3(3, 1, 1), bounds.size);
        // The root's rotation is back at 45 degrees after measuring.
        Assert.Equal(Quaternion.Euler(0, 45, 0), root.transform.rotation);
        Assert.Equal(new Vector3(-1, 0, 0), offset);
        child.SetActive(false);
        // The rotated root cube alone reaches only about 0.71 in x, so a max beyond 1.9 comes from
        // the inactive child.
        Assert.True(GeneralUtilities.GetAABounds(root).max.x > 1.9f);
        // Corner 5 is the corner at max x, min y and max z.
        Assert.Equal(new Vector3(bounds.max.x, bounds.min.y, bounds.max.z), GeneralUtilities.GetBoundsCorners(bounds)[5]);

        GeneralUtilities.SetLayer(root, "UI");
        // By layer name, only the root moves to layer 5; the child stays on 0.
        Assert.Equal((5, 0), (root.layer, child.layer));
        root.SetLayer(2);
        // The extension form sets the layer on the child too.
        Assert.Equal((2, 2), (root.layer, child.layer));
    }
}
