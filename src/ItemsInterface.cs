/*
 * Drives the item picker. Awake copies the sprite of every slot image into per-category lists.
 * Refresh repaints the slots from those lists and shows only the panel for the current build
 * category. A click either starts a build or unlocks the slot. Each slot's first child is an
 * overlay, and while it is active a click goes to UnlockItems instead of the build path. Choosing
 * an item writes the sprite into LXFMLData, OverwriteInterface and the brick spawner's color list,
 * and the Builder scene then loads after a fixed delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LEGO;

public class ItemsInterface : InterfaceController
{

    public GameObject LoadPanl;
    public static bool isGuidedMode = false;
    public GameObject itemBoard;
    public RectTransform animals;
    public RectTransform things;
    public RectTransform buildings;
    public OverwriteInterface overwriteInterface;
    public Sprite testSprite;

    /// <summary>
    /// Awake fills this with three entries only, so Refresh can show a panel just for Animals,
    /// Things or Buildings.
    /// </summary>
    Dictionary<Category, RectTransform> categoryToItemsParent;

    public List<Image> Animals;
    public List<Image> Things;
    public List<Image> Building;
    /// <summary>
    /// These copies are taken once in Awake, so SetItemSprites keeps using the sprites the slots
    /// had at startup even after testSprite has replaced what the Image components show.
    /// </summary>
    List<Sprite> AnimalsIn = new List<Sprite>();
    List<Sprite> ThingsIn = new List<Sprite>();
    List<Sprite> BuildingIn = new List<Sprite>();

    private void Awake()
    {
        categoryToItemsParent = new Dictionary<Category, RectTransform>();
        categoryToItemsParent[Category.Animals] = animals;
        categoryToItemsParent[Category.Things] = things;
        categoryToItemsParent[Category.Buildings] = buildings;
        for (int i = 0; i < Animals.Count; i++)
        {
            AnimalsIn.Add(Animals[i].sprite);
        }
        for (int i = 0; i < Things.Count; i++)
        {
            ThingsIn.Add(Things[i].sprite);
        }
        for (int i = 0; i < Building.Count; i++)
        {
            BuildingIn.Add(Building[i].sprite);
        }
    }

    private void SetItemSprites(RectTransform itemsParent, List<Sprite> sprites)
    {
        int spriteIndex = 0;

        foreach (Transform child in itemsParent.transform)
        {
            // Slots are paired with sprites by child order, so sprites must hold at least as many
            // entries as itemsParent has children, or this index throws.
            Sprite sprite = sprites[spriteIndex++];
            if (testSprite == null)
                child.GetComponent<Image>().sprite = sprite;
            else
                child.GetComponent<Image>().sprite = testSprite;
            // The overlay state follows the real sprite even when testSprite is displayed instead.
            Transform item = child.GetChild(0);
            item.gameObject.SetActive(SpriteLibrary.IsBuilt(sprite));
        }
    }

    public override void Refresh()
    {
        animals.gameObject.SetActive(false);
        things.gameObject.SetActive(false);
        buildings.gameObject.SetActive(false);

        SetItemSprites(animals, AnimalsIn);
        SetItemSprites(things, ThingsIn);
        SetItemSprites(buildings, BuildingIn);

        Category category = LXFMLData.Instance.buildCategory;
        categoryToItemsParent[category].gameObject.SetActive(true);

        itemBoard.SetActive(true);

        foreach (Transform body in itemBoard.transform)
        {
            // Only direct children of itemBoard are tinted.
            body.GetComponent<Image>().color = SpriteLibrary.GetCategoryColor(category);
        }
    }

    public void OnItemClicked(Image image)
    {
        // activeInHierarchy is also false when an ancestor is hidden, so an overlay under an
        // inactive parent counts as inactive here.
        if (!image.transform.GetChild(0).gameObject.activeInHierarchy)
        {


            if (LXFMLData.Instance != null)
            {
                ChooseScene.Instance.PlayClickSound();
                // This is set before the analytics call, which reads buildSprite back to find the
                // item name.
                LXFMLData.Instance.buildSprite = image.sprite;
                AnswerData itemAnswerData = SpriteLibrary.GetAnswerData(image.sprite);

                BuildingSystem.BrickSpawner.colorsList = itemAnswerData.GetMaterialColorCode(image.sprite);

                AnalyticWrapper.LogEvent("ItemChosen", new KeyValuePair<string, string>("Category", LXFMLData.Instance.buildCategory.ToString()), new KeyValuePair<string, string>("Item", SpriteLibrary.GetAnswerData(LXFMLData.Instance.buildSprite).itemName));

                OverwriteInterface.builderSprite = image.sprite;

                StartCoroutine(LoadSceneAsync());

            }

        }
        else
        {

            // Unlocking does not start a build; the player has to click again once the overlay is
            // hidden.
            UnlockItems(image);
        }
    }
    IEnumerator LoadSceneAsync()
    {
        LoadPanl.SetActive(true);
        yield return new WaitForSeconds(3);
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("Builder");
        yield return asyncOperation;
    }

    public void UnlockItems(Image image)
    {
        CytarenSdk.PlayVideo(() =>
        {
            // Walks four levels up from the slot image to its category container and picks the
            // PlayerPrefs prefix from that object's name. Any name other than the two checked
            // falls through to the Buildings prefix. For example, a slot "Cat" under "Animal
            // Items" stores "Animals_Cat" = 1.
            GameObject categoryItems = image.transform.parent.parent.parent.parent.gameObject;
            if (categoryItems.name == "Animal Items")
            {
                PlayerPrefs.SetInt("Animals_" + image.name, 1);
                image.transform.GetChild(0).gameObject.SetActive(false);

            }
            else if (categoryItems.name == "Things Items")
            {
                PlayerPrefs.SetInt("Things_" + image.name, 1);
                image.transform.GetChild(0).gameObject.SetActive(false);

            }
            else
            {
                PlayerPrefs.SetInt("Buildings_" + image.name, 1);
                image.transform.GetChild(0).gameObject.SetActive(false);

            }
        });


    }
}
