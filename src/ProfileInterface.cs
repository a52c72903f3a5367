/*
 * Builds the profile screen's grid of item panels, one for each sprite in the library's animals,
 * buildings and things except the duck, grouped six at a time with one brick-unlock panel for each
 * full group. Refresh requests the preview of every saved model. Each result is passed to the main
 * thread, matched to a panel by sprite name, cropped into a cached thumbnail and shown. Update
 * waits for the outstanding count to reach zero, then hides the uploading indicator, raises
 * OnProfileShown and updates the star text. A preview can open full screen, growing out of its
 * panel and shrinking back on close, and every panel stays locked meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BuildingSystem;
using DG.Tweening;
public class ProfileInterface : InterfaceController
{
    /// <summary>
    /// Raised at the end of each refresh, after the uploading indicator is hidden.
    /// </summary>
    public static event Action OnProfileShown;

    public GameObject itemPanelPrefab;
    public GameObject brickUnlockPrefab;
    public RectTransform tableContent;
    public RectTransform fullScreenImageParent;
    public RawImage fullScreenImage;
    public GameObject fullScreenCloseButton;
    public ScrollRect itemScroll;
    public Text starProgress;
    public Color itemGroupColor;
    public UnlockBrickAnimation unlockBrickAnimation;

    public Image fader;
    public Loader loader;

    /// <summary>
    /// Keyed by sprite name. A preview reaches its panel only when its model identifier equals a
    /// sprite's name.
    /// </summary>
    Dictionary<string, BuildPanel> itemPanels;

    /// <summary>
    /// Screen position and size of the panel the full-screen image grew from, kept so
    /// HideFullscreenImage can shrink it back there.
    /// </summary>
    Vector3 originalFSPosition;
    Vector2 originalFSSize;


    /// <summary>
    /// Signature used to wrap OnGetModelPreviewCompleted as a delegate that ThreadManager can
    /// invoke.
    /// </summary>
    delegate void OnGetModelPreviewCompletedHandler(Exception exception, string modelId, string modelIdentifier, byte[] bytes);

    /// <summary>
    /// Item panels in creation order, used to lock or unlock all of them together.
    /// </summary>
    List<BuildPanel> buildPanels;
    List<Sprite> allItems;

    /// <summary>
    /// Next index into ProgressionManager's build-unlockable list; it advances by one for each full
    /// group of six.
    /// </summary>
    int unlockBrickIndex;
    /// <summary>
    /// Count of closed groups. It is also the row stored on each item and the divisor that turns a
    /// row into a scroll position.
    /// </summary>
    int totalRow;

    float verticalNormalizedPosition;

    bool refreshing;

    void OnEnable()
    {
        fullScreenImageParent.gameObject.SetActive(false);
    }
    void Awake()
    {
        allItems = new List<Sprite>();
        allItems.AddRange(SpriteLibrary.Instance.animals);
        allItems.AddRange(SpriteLibrary.Instance.things);
        allItems.AddRange(SpriteLibrary.Instance.buildings);
        itemPanels = new Dictionary<string, BuildPanel>();
        // Panels are built once here. Refresh only fills in their preview thumbnails.
        CreateAllItemPanels();

        // Scrolling is switched off while the shared brick-unlock animation plays and back on when
        // it completes.
        unlockBrickAnimation.OnAnimationStarted += OnUnlockAnimationStarted;
        unlockBrickAnimation.OnAnimationCompleted += OnUnlockAnimationCompelted;
    }

    /// <summary>
    /// Previews still awaited. Refresh sets it to the number requested, and each result lowers it.
    /// </summary>
    int modelLoading = 0;

    /// <summary>
    /// Refresh sets refreshing before any preview arrives, so OnRefreshed waits until every
    /// requested preview has counted modelLoading back down to zero.
    /// </summary>
    void Update()
    {
        if (refreshing)
        {
            // Every preview counts down, failed ones too. Late previews of an earlier refresh can
            // take the count below zero.
            if (modelLoading <= 0)
            {
                OnRefreshed();
            }
        }
        // Escape closes the full-screen image only while its close button is showing.
        if (fullScreenCloseButton.activeSelf && Input.GetKeyUp(KeyCode.Escape))
        {
            HideFullscreenImage();
        }
    }
    void OnRefreshed()
    {
        ChooseScene.Instance.uploading.gameObject.SetActive(false);
        refreshing = false;

        if (OnProfileShown != null)
        {
            OnProfileShown();
        }
        // Shows the number of completed star stages against the size of the guess-unlockable list.
        starProgress.text = ProgressionManager.GetCurrentStarUnlockedBricks().ToString() + " / " + ProgressionManager.GuessUnlockableBricks.Count;
    }

    void CreateAllItemPanels()
    {
        unlockBrickIndex = 0;
        buildPanels = new List<BuildPanel>();
        // Neither totalRow nor the unlock index is reset between these calls, so rows and brick
        // indices carry on from animals into buildings and then things.
        FillItemPanel(SpriteLibrary.Instance.animals);
        FillItemPanel(SpriteLibrary.Instance.buildings);
        FillItemPanel(SpriteLibrary.Instance.things);
    }
    void FillItemPanel(Sprite[] sprites)
    {
        List<BuildPanel> bps = new List<BuildPanel>();
        for (int i = 0; i < sprites.Length; i++)
        {
            // The duck gets no panel, but it still takes up its index i in the grouping below.
            if (sprites[i] != SpriteLibrary.duck)
            {
                BuildPanel bp = CreateItemPanelFor(sprites[i]);
                AnswerData answerData = SpriteLibrary.GetAnswerData(sprites[i]);
                // Each item gets the row its group's unlock panel will receive, because totalRow
                // only advances when the group closes.
                answerData.profileRow = totalRow;
                bps.Add(bp);

                // A group closes at each i where i + 1 is a multiple of six (i = 5, 11, ...). The
                // panels gathered since the last close share one unlock panel.
                if ((i + 1) % 6 == 0)
                {
                    var brickUnlockPanel = CreateUnlockBrickIcon(bps.ToArray(), unlockBrickIndex++);
                    brickUnlockPanel.row = totalRow++;
                    bps.Clear();
                }
                //bgImage the first one in each row
                if (i % 6 == 0)
                {
                    bp.groupBackground.gameObject.SetActive(true);
                    bp.groupBackground.color = itemGroupColor;
                }
                buildPanels.Add(bp);
            }
        }
    }
    BuildPanel CreateItemPanelFor(Sprite sprite)
    {
        GameObject go = Instantiate(itemPanelPrefab);
        // Passing false keeps the prefab's local transform instead of its world position.
        go.transform.SetParent(tableContent, false);
        BuildPanel bp = go.GetComponent<BuildPanel>();
        bp.profileInterface = this;
        bp.itemImage.sprite = sprite;
        bp.modelImage.gameObject.SetActive(false);
        bp.sprite = sprite;
        bp.Init();
        // A later sprite with the same name replaces this entry.
        itemPanels[sprite.name] = bp;
        return bp;
    }
    ProfileUnlockBrickPanel CreateUnlockBrickIcon(BuildPanel[] requiredItems, int unlockBrickIndex)
    {
        GameObject go = Instantiate(brickUnlockPrefab);
        go.transform.SetParent(tableContent, false);
        var unlockBrickPanel = go.GetComponent<ProfileUnlockBrickPanel>();
        // The brick is chosen by group index, not by which items are in the group.
        unlockBrickPanel.SetReference(requiredItems, ProgressionManager.GetUnlockableBrickId(unlockBrickIndex));
        unlockBrickPanel.profile = this;
        return unlockBrickPanel;
    }

    public override void Refresh()
    {
        // Frees assets that are no longer referenced before the new previews load.
        Resources.UnloadUnusedAssets();

        List<ModelInfo> modelInfos = ModelDataManager.Instance.ListAllModelInfo();
        // With no saved models the count is already zero, so the next Update finishes the refresh
        // at once.
        modelLoading = modelInfos.Count;
        ChooseScene.Instance.uploading.gameObject.SetActive(true);
        foreach (var modelInfo in modelInfos)
        {
            ModelDataManager.InstanceDirect.GetModelPreview(modelInfo.uuid, modelInfo.itemId, OnGetMoedelPreviewWorkerCallback);
        }
        refreshing = true;
    }
    void OnGetMoedelPreviewWorkerCallback(Exception exception, string modelId, string modelIdentifier, byte[] bytes)
    {
        OnGetModelPreviewCompletedHandler methodDelegate = OnGetModelPreviewCompleted;
        // ThreadManager runs the completion on the main thread, where the panel, texture and tween
        // work must happen.
        ThreadManager.InstanceDirect.InvokeOnMainThread(methodDelegate, exception, modelId, modelIdentifier, bytes);
    }
    void OnGetModelPreviewCompleted(Exception exception, string modelId, string modelIdentifier, byte[] bytes)
    {
        // Counted before any early return, so every result lowers the count exactly once.
        modelLoading--;
        if (exception != null)
        {
            Debug.LogWarning("Error getting preview [" + modelId + "] " + exception.Message);
            return;
        }
        if (bytes == null || bytes.Length == 0)
        {
            Debug.LogWarning("Error getting preview bytes for [" + modelId + "] ");
            return;
        }
        if (!itemPanels.ContainsKey(modelIdentifier))
        {
            Debug.LogWarning("Item Panel not found for: " + modelIdentifier);
            return;
        }

        // Each preview that is shown starts its own tween. The fader turns transparent over one
        // second after a three-second delay, then is hidden.
        fader.DOFade(0, 1).SetDelay(3).OnComplete(() =>
        {
            fader.gameObject.SetActive(false);
        });
        loader.FinishLoading();
        BuildPanel itemPanel = itemPanels[modelIdentifier];
        itemPanel.modelUUID = modelId;
        itemPanel.fullScreenImageData = bytes;
        RawImage image = itemPanel.modelImage;
        image.gameObject.SetActive(true);
        AnswerData answerData = SpriteLibrary.GetAnswerData(modelIdentifier);
        // The cropped thumbnail is cached on the item's answer data and reused by later refreshes.
        // The newly built item is the exception: it is always cropped again from the fresh bytes.
        if (answerData.thumbnail == null || answerData == SpriteLibrary.newlyBuilt)
        {
            answerData.thumbnail = CropThumbnail(bytes);
        }
        image.texture = answerData.thumbnail;
        itemPanel.OnThumbnailLoadCompleted();
    }

    Texture2D CropThumbnail(byte[] bytes)
    {
        // LoadImage resizes the zero-sized texture to the image's own dimensions.
        Texture2D texture = new Texture2D(0, 0);
        texture.LoadImage(bytes);
        return TextureUtility.Crop(texture);
    }

    public void ScrollToItem(Sprite sprite)
    {
        int row = SpriteLibrary.GetAnswerData(sprite).profileRow;
        // Maps a row onto the scroll range, where 1 is the top. With totalRow 10 and row 4,
        // verticalScrollPos is 0.6, step is 0.1 × 0.4 = 0.04, and the target is 0.56.
        float verticalScrollPos = 1 - (row / (float)totalRow);
        float step = 1f / totalRow * (1 - verticalScrollPos);
        verticalNormalizedPosition = verticalScrollPos - step;
        StartCoroutine(SetVerticalNormalizedPosition());
    }
    IEnumerator SetVerticalNormalizedPosition()
    {
        // Writes the stored position only at the end of the frame, after that frame's own updates
        // to the scroll view.
        yield return new WaitForEndOfFrame();
        itemScroll.verticalNormalizedPosition = verticalNormalizedPosition;
    }

    void UpdateAllItem()
    {
        foreach (var p in itemPanels)
        {
            p.Value.CheckIsNewlyCreated();
        }
    }

    void LockAllPanel()
    {
        foreach (var p in buildPanels)
        {
            p.Lock();
        }
    }
    void UnlockAllPanel()
    {
        foreach (var p in buildPanels)
        {
            p.Unlock();
        }
    }

    /// <summary>
    /// Created in ShowFullscreenImage and destroyed once the hide tweens finish.
    /// </summary>
    Texture2D fullScreenTexture;

    public void ShowFullscreenImage(byte[] bytes, RectTransform sender)
    {
        fullScreenTexture = new Texture2D(0, 0);
        fullScreenTexture.LoadImage(bytes);

        ChooseScene.Instance.backButton.SetActive(false);
        fullScreenCloseButton.SetActive(true);

        fullScreenImageParent.gameObject.SetActive(true);

        fullScreenImage.texture = fullScreenTexture;
        // The image starts over the sender panel, so it appears to grow out of it.
        Vector3 pos = new Vector3(sender.position.x, sender.position.y, 0);
        fullScreenImageParent.position = pos;
        originalFSPosition = pos;

        Vector2 size = new Vector2(sender.rect.size.x - sender.sizeDelta.x, sender.rect.size.y);
        fullScreenImageParent.sizeDelta = size;
        originalFSSize = size;

        RectTransform mine = GetComponent<RectTransform>();

        // Both half-second tweens end with the image filling this interface's rect.
        fullScreenImageParent.DOAnchorPos(mine.rect.center, 0.5f);
        fullScreenImageParent.DOSizeDelta(mine.rect.size, 0.5f);
        // Restores full opacity, because hiding fades the image to transparent.
        fullScreenImage.color = new Color(1, 1, 1, 1);

        LockAllPanel();
    }

    public void HideFullscreenImage()
    {
        ChooseScene.Instance.backButton.SetActive(true);
        fullScreenCloseButton.SetActive(false);

        // The move and the resize run together. The fade starts only when the resize ends, and
        // only after the fade is the texture freed, the parent hidden and the panels unlocked.
        fullScreenImageParent.DOMove(originalFSPosition, 0.5f);

        fullScreenImageParent.DOSizeDelta(originalFSSize, 0.5f).OnComplete(() =>
        {
            fullScreenImage.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f).OnComplete(() =>
            {
                Destroy(fullScreenTexture);
                fullScreenImageParent.gameObject.SetActive(false);
                UnlockAllPanel();
            });
        });
    }

    public void OnUnlockAnimationStarted()
    {
        itemScroll.enabled = false;
    }

    public void OnUnlockAnimationCompelted()
    {
        itemScroll.enabled = true;
    }
}
