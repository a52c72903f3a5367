/*
 * In guided mode, Awake finds the preset LXFML named after the current build sprite, parses it and
 * instantiates it under a child object named Ghost; each part gets a BrickInfo kept in the static
 * ghostBrickList and is made translucent without colliders. Awake dereferences
 * ModelDataManager.Instance, so that singleton must already be set. HideGhost and SetGhostByToggle
 * only switch the ghost root on or off and do nothing when no ghost was built.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In guided mode, shows the item's preset model as a see-through ghost and lists its bricks for
/// the spawner.
/// </summary>
public class ModelGhost : SingletonMono<ModelGhost>
{
    public static List<LEGO.BrickInfo> ghostBrickList = new List<LEGO.BrickInfo>();

    public Toggle ghostToggle;

    GameObject ghostRoot;

    void Awake()
    {
        _instance = this;
        // Replaced on every Awake, so bricks listed for an earlier ghost are dropped and the list
        // stays empty when no ghost is built.
        ghostBrickList = new List<LEGO.BrickInfo>();

        if (!ItemsInterface.isGuidedMode || LXFMLData.Instance == null || LXFMLData.Instance.buildSprite == null)
        {
            return;
        }

        string itemName = LXFMLData.Instance.buildSprite.name;
        string model = ModelDataManager.Instance.presetModelData.GetModel(itemName);
        if (model == null)
        {
            Debug.LogWarning("No preset model for " + itemName);
            return;
        }

        CreateGhost(model);
    }

    void CreateGhost(string model)
    {
        LEGO.Lxfml lxfml = new LEGO.Lxfml();
        XmlDocument doc = new XmlDocument();
        // With no resolver, external entities and DTDs named in the text are not fetched.
        doc.XmlResolver = null;
        try
        {
            doc.LoadXml(model);
            if (!LEGO.LxfmlReader.ReadLxfml(doc, ref lxfml))
            {
                return;
            }
        }
        catch (XmlException excpt)
        {
            Debug.LogWarning("Catch XMLexception: " + excpt.Message);
            return;
        }

        ghostRoot = new GameObject("Ghost");
        ghostRoot.transform.SetParent(transform, false);
        List<GameObject> bricks = LEGO.ModelCreator.Instance.InstantiateLxfml(lxfml, ghostRoot, false);

        // Same order as InstantiateLxfml, so each object pairs with its part.
        int index = 0;
        foreach (var brick in lxfml.bricks)
        {
            foreach (var part in brick.parts)
            {
                GameObject obj = bricks[index++];
                LEGO.BrickInfo info = obj.AddComponent<LEGO.BrickInfo>();
                info.designId = part.designId;
                // Only a part's first material is recorded.
                info.materialId = part.materials[0];
                ghostBrickList.Add(info);
                MakeSeeThrough(obj);
            }
        }
    }

    void MakeSeeThrough(GameObject obj)
    {
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>())
        {
            // Reading renderer.material gives each renderer its own material instance, so shared
            // materials are not tinted.
            Color c = renderer.material.color;
            renderer.material.color = new Color(c.r, c.g, c.b, 0.35f);
        }
        foreach (Collider collider in obj.GetComponentsInChildren<Collider>())
        {
            Destroy(collider);
        }
    }

    public void HideGhost()
    {
        if (ghostRoot != null)
        {
            ghostRoot.SetActive(false);
        }
    }

    public void SetGhostByToggle()
    {
        if (ghostRoot != null)
        {
            // A missing toggle counts as on.
            ghostRoot.SetActive(ghostToggle == null || ghostToggle.isOn);
        }
    }
}
