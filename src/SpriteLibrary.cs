/*
 * Loads AnswerData assets from per-category Resources folders and indexes them by category and by
 * sprite color tag in static tables. Init fills these tables once per instance, and the static
 * lookups and random pickers depend on it having run. Answer sets are built from sprites sharing
 * the correct answer's color tag, and item picks skip the duck item and can require ghosts. Built
 * flags and the newly built item live on the shared AnswerData assets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class SpriteLibrary : SingletonMono<SpriteLibrary>
{
    public Sprite[] animals;
    public Sprite[] things;
    public Sprite[] buildings;
    public Sprite[] vehicles;
    /// <summary>
    /// Set in Init to the first sprite of the item whose itemName is "Duck"; GetRandomItem uses it
    /// to exclude that item.
    /// </summary>
    public static Sprite duck;
    public static AnswerData newlyBuilt;

    public static bool shuffleAnswer = true;

    static Dictionary<Category, List<AnswerData>> catagoryToAnswerDataList;

    /// <summary>
    /// Pools sprites from every category by color tag; a sprite listed in several items appears
    /// more than once.
    /// </summary>
    public static Dictionary<ColorTag, List<Sprite>> tagToSpriteList;

    [System.Serializable]
    public class CategoryDirectory
    {
        public Category category;
        public string resourceFolderPath;
        public Color Color;
    }

    static Dictionary<Category, CategoryDirectory> categoryInfos;

    public CategoryDirectory[] categoryList;

    bool isInitialized = false;
    void Awake()
    {
        // Init may already have been called directly before Awake, and the flag stops the tables
        // from being rebuilt.
        if (!isInitialized)
            Init();
    }

    void Start()
    {
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
        if (isInitialized)
            return;
        isInitialized = true;
        catagoryToAnswerDataList = new Dictionary<Category, List<AnswerData>>();
        tagToSpriteList = new Dictionary<ColorTag, List<Sprite>>();
        categoryInfos = new Dictionary<Category, CategoryDirectory>();

        foreach (CategoryDirectory directory in categoryList)
        {
            // A repeated category overwrites here, but the Add below throws on the same duplicate.
            categoryInfos[directory.category] = directory;

            AnswerData[] answerDatas = Resources.LoadAll<AnswerData>(directory.resourceFolderPath);
            foreach (AnswerData answerData in answerDatas)
            {
                foreach (AnswerData.SpriteInfo info in answerData.spriteInfos)
                {
                    if (!tagToSpriteList.ContainsKey(info.colorTag))
                    {
                        tagToSpriteList[info.colorTag] = new List<Sprite>();
                    }
                    tagToSpriteList[info.colorTag].Add(info.sprite);
                }
                if (answerData.itemName == "Duck")
                {
                    duck = answerData.spriteInfos[0].sprite;
                }
				// Writes the category onto the loaded asset itself, which GetCategoryColor(Sprite)
				// later reads.
				answerData.category = directory.category;
            }
            catagoryToAnswerDataList.Add(directory.category, answerDatas.ToList());
        }
    }

    public static void SetBuilt(Sprite sprite)
    {
        // The sprite must belong to a loaded item; otherwise GetAnswerData logs an error and
        // returns null.
        AnswerData ad = GetAnswerData(sprite);
        ad.built = true;
        newlyBuilt = ad;
    }

    public static bool IsBuilt(Sprite sprite)
    {
        AnswerData ad = GetAnswerData(sprite);
        return ad.built;
    }

    public static AnswerData GetAnswerData(string spriteName)
    {
        // Searches every category in dictionary order, and the first item that contains the name
        // wins.
        foreach (var item in catagoryToAnswerDataList)
        {
            foreach (var itemData in item.Value)
            {
                if (itemData.Contain(spriteName))
                    return itemData;
            }
        }
        Debug.LogError(spriteName + " not found");
        return null;
    }

    public static AnswerData GetAnswerData(Sprite sprite)
    {
        foreach (var item in catagoryToAnswerDataList)
        {
            foreach (var itemData in item.Value)
            {
                if (itemData.Contain(sprite))
                    return itemData;
            }
        }
        Debug.LogError(sprite.name + " not found");
        return null;
    }

    public static List<Sprite> GetRandomAnswers(Sprite correctAnswer, int limit = 6)
    {
        List<Sprite> answerList = new List<Sprite>();

        answerList.Add(correctAnswer);
        // The dictionary indexer throws if the tag was never registered. The tag's list must hold
        // at least limit distinct sprites, or the redraw loop below never ends.
        List<Sprite> spriteList = tagToSpriteList[GetColorTag(correctAnswer)];
        for (int i = 1; i < limit; i++)
        {
            Sprite sprite = spriteList[Random.Range(0, spriteList.Count)];
            while (answerList.Contains(sprite)) // generate new answer
            {
                sprite = spriteList[Random.Range(0, spriteList.Count)];
            }
            answerList.Add(sprite);
        }

        if (!shuffleAnswer)
        {
            return answerList;
        }

        // Shuffle Answer
        for (int i = answerList.Count - 1; i >= 0; --i)
        {
            Sprite tmp = answerList[i];
            int random = Random.Range(0, i + 1);
            answerList[i] = answerList[random];
            answerList[random] = tmp;
        }

        return answerList;
    }

	public static List<Sprite> GetRandomItem(Category category, bool mustHasGhost, int count = 3)
    {
        if (!catagoryToAnswerDataList.ContainsKey(category))
        {
            Debug.LogError("Sprite list not found for " + category);
            return null;
        }

        List<Sprite> spriteList = new List<Sprite>();
        List<AnswerData> answerList = catagoryToAnswerDataList[category];
        // Indexes into the category list keep picks distinct; the capacity of 3 is only an initial
        // size.
        List<int> pickedIndexes = new List<int>(3);
        for (int i = 0; i < count; ++i)
        {
            int random = Random.Range(0, answerList.Count);

			// Redraws until the item is unused, is not the duck item and, if required, has a
			// ghost; the category needs at least count such items or this never ends.
			while (pickedIndexes.Contains(random) || answerList[random].Contain(duck) || (mustHasGhost && !answerList[random].HasGhost))
				random = Random.Range (0, answerList.Count);

            pickedIndexes.Add(random);
			if (mustHasGhost)
				spriteList.Add (answerList [random].GetRandomSpriteWithGhost ());
			else
				spriteList.Add(answerList[random].GetRandomSprite());
        }

        return spriteList;
    }

	public static Sprite GetSprite(Category category, string spriteName)
	{
		switch (category) {
		case Category.Animals:
			// Searches the inspector arrays on the scene instance, not the Resources data loaded
			// by Init.
			return SearchSprite (Instance.animals, spriteName);
		case Category.Things:
			return SearchSprite (Instance.things, spriteName);
		case Category.Buildings:
			return SearchSprite (Instance.buildings, spriteName);
		case Category.Vehicles:
			return SearchSprite (Instance.vehicles, spriteName);
		default:
			return null;
		}
	}

    public static Sprite SearchSprite(Sprite[] sprites, string spriteName)
    {
        foreach (Sprite sprite in sprites)
        {
            if (sprite.name == spriteName)
            {
                return sprite;
            }
        }
        Debug.LogError(spriteName + " not found");
        return null;
    }

    public static ColorTag GetColorTag(Sprite sprite)
    {
        // Needs the sprite to be registered, since a null AnswerData from the lookup cannot give a
        // tag.
        return GetAnswerData(sprite).GetColorTag(sprite);
    }

    public static Color GetCategoryColor(Category category)
    {
        // The dictionary indexer throws for a category missing from categoryList.
        return categoryInfos[category].Color;
    }

    public Color GetCategoryColor(Sprite sprite)
    {
        AnswerData ad = GetAnswerData(sprite);
        foreach (CategoryDirectory cd in categoryList)
        {
            if (cd.category == ad.category)
            {
                return cd.Color;
            }
        }
        // Returned when no configured directory matches the item's category.
        return Color.white;
    }

    public static void Test(string spriteName)
    {
        foreach (var item in catagoryToAnswerDataList)
        {
            foreach (var itemData in item.Value)
            {
                foreach (var spriteInfo in itemData.spriteInfos)
                {
                    if (spriteInfo.sprite.name == spriteName)
                    {
                        Debug.Log("SpriteLibrary Test: Setting newly built sprite to " + spriteInfo.sprite.name);
                        // Sets newlyBuilt without marking the item as built, unlike SetBuilt.
                        newlyBuilt = itemData;

                        return;
                    }
                }
            }
        }
        print("SpriteLibrary Test: " + spriteName + " not found for test");
    }
}
