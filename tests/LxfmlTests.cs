/*
 * Checks the LXFML format both ways. MakeBrick spawns a brick model, attaches and initialises a
 * Brick, and places and turns it. The first test saves four such bricks with LxfmlSaver and parses
 * the text back with LxfmlReader. It then compares design ids, materials and bone transforms in
 * order. The second test builds an Lxfml by hand and instantiates it through ModelCreator. One of
 * its two parts has no brick type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using BuildingSystem;
using LEGO;
using UnityEngine;
using Xunit;

public class LxfmlTests
{
    static Brick MakeBrick(int designId, int material, Vector3 position, float yaw)
    {
        var go = BrickSpawner.LoadBrickModel(designId, material);
        // The object is named after its design id because the read-back design id is compared with
        // this name.
        go.name = designId.ToString();
        var brick = go.AddComponent<Brick>();
        brick.materialID = material;
        brick.Init(BrickConfig.Default);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return brick;
    }

    [Fact]
    public void SavedBricksReadBackAsTheSameBricksInTheSamePlaces()
    {
        TestWorld.Start();
        // On a device whose culture writes a decimal comma, with brick types read afresh.
        var culture = CultureInfo.CurrentCulture;
        // The de-DE culture writes a decimal comma, so this checks that numbers are saved and read
        // independent of culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        ((IDictionary)typeof(BrickLoader).GetField("brickTypeCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        var data = new GameObject("LXFMLData").AddComponent<LXFMLData>();
        data.buildCategory = Category.None;
        data.buildSprite = Sprite.Placeholder("Duck");
        var bricks = new List<Brick>
        {
            MakeBrick(3001, 21, new Vector3(0.4f, 0.32f, -0.4f), 0),
            MakeBrick(3004, 24, new Vector3(-1.2f, 1.28f, 0.4f), 90),
            MakeBrick(3021, 1, new Vector3(2f, 2.24f, 1.2f), 180),
            MakeBrick(3001, 1, new Vector3(1000.4f, 0.32f, -0.4f), 0),
        };
        Assert.Equal(new Vector3(3.16f, 0.92f, 1.56f), bricks[0].GetComponentInChildren<BoxCollider>().transform.localScale);

        var doc = new XmlDocument();
        doc.LoadXml(LxfmlSaver.GenerateString(bricks));
        var lxfml = new Lxfml();
        Assert.True(LxfmlReader.ReadLxfml(doc, ref lxfml));

        var read = lxfml.bricks.ToList();
        Assert.Equal(bricks.Count, read.Count);
        for (int i = 0; i < bricks.Count; i++)
        {
            var part = read[i].parts.Single();
            var bone = part.bones.Single();
            Assert.Equal(bricks[i].name, part.designId);
            Assert.Equal(bricks[i].materialID, part.materials[0]);
            // Positions must match within 1e-4, and rotations below within 0.01 degrees.
            Assert.True((bone.position - bricks[i].transform.position).magnitude < 1e-4f, "position of brick " + i);
            Assert.True(Quaternion.Angle(bone.rotation, bricks[i].transform.rotation) < 0.01f, "rotation of brick " + i);
        }
        // Puts back the culture captured at the start.
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void AModelBuildsWithoutItsPartsThatHaveNoGeometryOrType()
    {
        TestWorld.Start();
        var lxfml = new Lxfml();
        foreach (var id in new[] { "3001", "99999" })
        {
            var part = new Lxfml.Brick.Part { designId = id, materials = new[] { 21 } };
            part.bones.Add(new Lxfml.Brick.Part.Bone { rotation = Quaternion.identity });
            var brick = new Lxfml.Brick { designId = id };
            brick.parts.Add(part);
            lxfml.bricks.Add(brick);
        }
        // Only 3001 becomes an object; the part with design id 99999 is left out.
        Assert.Equal("3001", ModelCreator.Instance.InstantiateLxfml(lxfml, null).Single().name);
        Assert.Null(BrickLoader.GetBrickType(99999));
    }
}
