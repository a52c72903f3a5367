/*
 * Asset describing one buildable answer item: its name, icon, category and a set of sprite
 * variants. Each variant has a color tag, brick color codes, preview colors and a ghost flag.
 * Lookups by sprite or by sprite name scan spriteInfos in order and return the first match. The
 * built flag is stored in PlayerPrefs under the asset's name, so it persists across runs and is
 * shared by any assets with the same name. The thumbnail and full-screen textures exist only at
 * runtime.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AnswerData", menuName = "Data/AnswerData")]
public class AnswerData : ScriptableObject
{
    public string itemName;
    public Sprite icon;

    public Category category;

    public SpriteInfo[] spriteInfos;

    public bool HasGhost
    {
        get
        {
            for (var j = 0; j < spriteInfos.Length; j++)
            {
                if (spriteInfos[j].hasGhost) return true;
            }

            return false;
        }
    }

	[NonSerialized]
	public Texture2D thumbnail;

	[NonSerialized]
	public Texture2D fullScreen;
    
    public int profileRow { get; set; }

    public bool built
    {
        set
        {
            if(value)
            {
                PlayerPrefs.SetInt(name, 1);
            }
			else
			{
				PlayerPrefs.SetInt(name, 0);
			}
        }
        get
        {
            // GetInt returns 0 for a key that was never set, so an asset that was never marked
            // reads as not built.
            return PlayerPrefs.GetInt(name) == 1;
        }
    }

    public bool Contain(string spriteName)
    {
        for (int i = 0; i < spriteInfos.Length; i++)
        {
            if (spriteInfos[i].sprite.name == spriteName)
            {
                return true;
            }
        }
        return false;
    }

    public bool Contain(Sprite sprite)
    {
        for (int i = 0; i < spriteInfos.Length; i++)
        {
            if (spriteInfos[i].sprite == sprite)
            {
                return true;
            }
        }
        return false;
    }

    public Sprite GetRandomSprite()
    {
        // Range's upper bound is exclusive, so every entry can be picked; an empty spriteInfos
        // throws on indexing.
        return spriteInfos[UnityEngine.Random.Range(0, spriteInfos.Length)].sprite;
    }

    public Sprite GetRandomSpriteWithGhost()
    {
        var ghostInfos = new List<SpriteInfo>();
        for (var j = 0; j < spriteInfos.Length; j++)
        {
            if (spriteInfos[j].hasGhost) ghostInfos.Add(spriteInfos[j]);
        }

        // If no variant has a ghost the list is empty and indexing throws, so callers need
        // HasGhost to be true first.
        return ghostInfos[UnityEngine.Random.Range(0, ghostInfos.Count)].sprite;
    }

    public ColorTag GetColorTag(Sprite sprite)
    {
        for (int i = 0; i < spriteInfos.Length; i++)
        {
            if (spriteInfos[i].sprite == sprite)
            {
                return spriteInfos[i].colorTag;
            }
        }

        Debug.LogError("ColorTag not found for " + sprite.name);

        // An unknown sprite logs an error and falls back to white instead of failing.
        return ColorTag.white;
    }

    public LEGOColors.ColorCode[] GetMaterialColorCode(Sprite sprite)
    {
        for (int i = 0; i < spriteInfos.Length; i++)
        {
            if (sprite == spriteInfos[i].sprite)
            {
                return spriteInfos[i].brickColors;
            }
        }

        Debug.LogError("Color List for " + sprite + " could not be found");

        // Callers get null for a sprite that is not in this asset.
        return null;
    }

    [Serializable]
    public class SpriteInfo
    {
        [Sprite]
        public Sprite sprite;
        public ColorTag colorTag;
        public LEGOColors.ColorCode[] brickColors;
        public Color[] colorPreview;
        public bool hasGhost;
    }
}
