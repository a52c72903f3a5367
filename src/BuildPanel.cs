/*
 * A profile grid cell for one built model. When its thumbnail finishes loading,
 * OnThumbnailLoadCompleted marks it built and checks whether its sprite is the newly built one
 * held in SpriteLibrary. A new panel shows its item face, waits for the profile to appear, and
 * then plays a two-stage DOTween flip. Other panels count as loaded at once. The end of the tween
 * only sets a flag, which Update picks up to call OnFlipCompleted. Both paths report back to
 * unlockBrickUI.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class BuildPanel : MonoBehaviour
{
    public Sprite sprite;
    public string modelUUID;
    public bool built { get; private set; }
    public ProfileUnlockBrickPanel unlockBrickUI;
    public ProfileInterface profileInterface;
    public Image groupBackground;

    public bool isNewlyCreated;

    public Image modelMask;
    public RawImage modelImage;
    public Image itemImage;
    public Image itemBackground;

    /// <summary>
    /// Handed on to the profile's fullscreen viewer by ShowAsFullscreen, and only when modelImage
    /// already has a texture.
    /// </summary>
    public byte[] fullScreenImageData;

    /// <summary>
    /// Reset to false on every enable. Set true right after the thumbnail loads, or, for a newly
    /// created panel, only once the flip finishes.
    /// </summary>
    public bool thumbnailLoadCompelted { get; private set; }
    public void Init()
    {
        itemBackground.color = SpriteLibrary.Instance.GetCategoryColor(sprite);
    }
    public void CheckIsNewlyCreated()
    {
        if (SpriteLibrary.newlyBuilt == null)
        {
            isNewlyCreated = false;
            return;
        }

        if (SpriteLibrary.newlyBuilt.Contain(sprite))
        {
            isNewlyCreated = true;
            // Clearing the shared marker means only the first panel that matches takes the
            // new-item treatment; any panel checked later sees null.
            SpriteLibrary.newlyBuilt = null;
            profileInterface.ScrollToItem(sprite);
        }
        else
        {
            isNewlyCreated = false;
        }
    }

    public void Lock()
    {
        modelImage.GetComponent<Button>().interactable = false;
    }
    public void Unlock()
    {
        modelImage.GetComponent<Button>().interactable = true;
    }

    public void ShowAsFullscreen()
    {
        if (modelImage.texture != null)
        {
            profileInterface.ShowFullscreenImage(fullScreenImageData, modelImage.GetComponent<RectTransform>());
        }

    }

    /// <summary>
    /// 纹理图片加载完成时候触发
    /// </summary>
    public void OnThumbnailLoadCompleted()
    {
        built = true;
        CheckIsNewlyCreated();

        if (isNewlyCreated)
        {
            itemImage.enabled = true;
            modelMask.gameObject.SetActive(false);
            transform.localRotation = Quaternion.identity;
            // Starts the flip only after the profile is shown; OnProfileShown unsubscribes itself,
            // so it runs once.
            ProfileInterface.OnProfileShown += OnProfileShown;
        }
        else
        {
            thumbnailLoadCompelted = true;
        }

        unlockBrickUI.OnThumbnailLoadCompleted();
    }


    void OnEnable()
    {
        thumbnailLoadCompelted = false;
    }

    void OnProfileShown()
    {
        // Invoke finds Flip by its name string after half a second, so renaming Flip breaks this
        // without a compile error.
        Invoke("Flip", 0.5f);
        ProfileInterface.OnProfileShown -= OnProfileShown;
    }

    public void Flip()
    {
        modelMask.gameObject.SetActive(false);
        itemBackground.transform.rotation = Quaternion.identity;

        // The background turns edge-on at 90 degrees. The faces are then swapped, and the model's
        // parent goes from 270 to 360 so it turns into view.
        itemBackground.transform.DOLocalRotate(new Vector3(0, 90, 0), 1).OnComplete(delegate
        {
            // Only sets a flag; Update calls OnFlipCompleted on a later frame.
            flipCompelted = true;
            itemBackground.gameObject.SetActive(false);
            modelMask.gameObject.SetActive(true);
            modelMask.transform.parent.rotation = Quaternion.Euler(0, 270, 0);
            modelMask.transform.parent.DOLocalRotate(new Vector3(0, 360, 0), 1);
        });
    }

    bool flipCompelted;
    void Update()
    {
        if (flipCompelted)
        {
            OnFlipCompleted();
        }
        groupBackground.color = profileInterface.itemGroupColor;
    }
    public void OnFlipCompleted()
    {
        flipCompelted = false;
        // Disabling stops Update, so groupBackground stops following itemGroupColor once a flip
        // has finished.
        this.enabled = false;
        thumbnailLoadCompelted = true;
        unlockBrickUI.OnItemFlipCompleted();
    }

}
