/*
 * Shows the brick that a group of profile items unlocks, and runs the unlock once all of those
 * items are built. SetReference links each item panel back to this panel and loads the brick model
 * hidden under brickTransform, so it must run before any check. CheckUnlocked turns the panel
 * green once every item is built, then either shows the brick that is already saved or marks it as
 * newly unlocked. When an item flip completes on a newly unlocked group, the unlock is logged and
 * saved. The gift box then flies into the shared UnlockBrickAnimation, and the brick from that
 * animation flies back into this panel's slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BuildingSystem;
using DG.Tweening;

public class ProfileUnlockBrickPanel : MonoBehaviour
{
    [HideInInspector]
    public ProfileInterface profile;

    public GameObject brickTransform;
    public GameObject giftBoxObject;

    public int row;

    GameObject brick;

    BuildPanel[] requiredItems;

    string brickId;

    bool newlyUnlocked;

    public void SetReference(BuildPanel[] requiredItems, string brickId)
    {
        this.requiredItems = requiredItems;
        this.brickId = brickId;
        foreach (var item in requiredItems)
            item.unlockBrickUI = this;

        // The id is parsed as an integer, so it must be numeric, as every id in
        // ProgressionManager's lists is.
        brick = BrickSpawner.LoadBrickModel(int.Parse(brickId), 1, 0);
        brick.transform.SetParent(brickTransform.transform, false);
        brick.transform.localPosition = Vector3.zero;
        brick.CenterObject();

        // Stays hidden until the unlock is saved. Its scale and local position are also the target
        // the animated brick flies to.
        brick.SetActive(false);
    }

    public void OnThumbnailLoadCompleted()
    {
        CheckUnlocked();
    }

    public void CheckUnlocked()
    {
        bool unlocked = true;
        foreach (var item in requiredItems)
        {
            if (!item.built)
            {
                unlocked = false;
            }
        }

        if (unlocked)
        {
            GetComponent<Image>().color = Color.green;

            // Reads the saved flag, so a finished group whose unlock was never saved reports as
            // newly unlocked.
            if (ProgressionManager.CheckUnlocked(brickId))
            {
                newlyUnlocked = false;
                brick.SetActive(true);
                if (giftBoxObject != null)
                    giftBoxObject.SetActive(false);
            }
            else
            {
                newlyUnlocked = true;
                ProgressionManager.newlyUnlockedBrickId = brickId;
            }
        }
    }

    public void OnItemFlipCompleted()
    {
        if (newlyUnlocked)
            OnNewlyUnlocked();
    }

    public void OnNewlyUnlocked()
    {
        AnalyticWrapper.LogEvent("Unlock From Build",
new KeyValuePair<string, string>("Unlocked Brick", brickId),
new KeyValuePair<string, string>("Row", (row + 1).ToString()));
        ProgressionManager.Unlock(brickId);
        PlayUnlockAnimation();
    }

    public void PlayUnlockAnimation()
    {
        UnlockBrickAnimation animation = profile.unlockBrickAnimation;
        animation.gameObject.SetActive(true);
        var endObj = animation.giftBoxObject;
        // Reparenting keeps the box's world pose, and the next line pulls it 5 world units along
        // negative z.
        giftBoxObject.transform.SetParent(animation.brickTransform.transform, true);
        giftBoxObject.transform.position = giftBoxObject.transform.position - new Vector3(0, 0, 5);
        giftBoxObject.transform.DOScale(endObj.transform.localScale, 1);
        giftBoxObject.transform.DOLocalMove(endObj.transform.localPosition, 1).OnComplete(OnFlyCompleted);
    }

    public void OnFlyCompleted()
    {
        Destroy(giftBoxObject);
        profile.unlockBrickAnimation.Play();
        // The handler removes itself when it runs, so a later completion of the shared animation
        // for another row does not reach this panel.
        profile.unlockBrickAnimation.OnAnimationCompleted += OnUnlockBrickAnimationCompelted;
    }

    public void OnUnlockBrickAnimationCompelted()
    {
        profile.unlockBrickAnimation.OnAnimationCompleted -= OnUnlockBrickAnimationCompelted;
        var brick = profile.unlockBrickAnimation.brick;
        brick.transform.SetParent(brickTransform.transform, true);
        // The animation's brick tweens to the hidden model's scale and local position, so it
        // settles where that model sits.
        brick.transform.DOScale(this.brick.transform.localScale, 1);
        brick.transform.DOLocalMove(this.brick.transform.localPosition, 1);
    }
}
