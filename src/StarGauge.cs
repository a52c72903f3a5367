/*
 * Animates a progress slider after stars are earned, wrapping through full once when the gain
 * crosses a whole stage, and flies star icons to a target meanwhile. AnimateProgress reads the new
 * total from ProgressionManager and chooses a forward or a wrap-around run. Update then lerps by
 * state and releases one star per time slice, and OnAnimationComplete raises the event and
 * disables the component.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarGauge : MonoBehaviour
{
    public event Action OnAnimationCompleted;

    public Image starPrefab;
    public Image starTarget;
    public Image[] stars;
    public bool isProfile;

    private enum State { stopped, additive, toEnd, fromFront }

    /// <summary>
    /// The whole fill lasts this long regardless of how many stars are added, so more stars means
    /// faster flights.
    /// </summary>
    private float animationTime = 1f;
    private int newStars;
    private int starIndex = 0;
    private Slider slider;
    private float startValue;
    private float targetValue;
    private State state;
    private float time;
    private float toEndTime;
    private float fromFrontTime;
    private bool wrap;
    private bool complete;
    private List<GameObject> spawnedStars;

    void Start()
    {
        slider = GetComponent<Slider>();
        slider.value = ProgressionManager.GetCurrentStageProgress();
        if (!isProfile) // only active during gameplay
            gameObject.SetActive(false);
        // Update stays off until AnimateProgress enables it.
        enabled = false;
        if (starPrefab != null)
            starPrefab.gameObject.SetActive(false);
    }

    void OnDisable()
    {
        if (spawnedStars != null)
        {
            foreach (GameObject go in spawnedStars)
                Destroy(go);
        }
    }

    public void SetValue(float precentage)
    {
        slider.value = precentage;
    }

    public void AnimateProgress(int newStars)
    {
        this.newStars = newStars;
        starIndex = 0;

		foreach (Image star in stars) {
			star.enabled = true;
		}

        gameObject.SetActive(true);
        enabled = true;
        // Completing at once also avoids dividing by zero stars in Update's time per star.
        if (newStars == 0)
        {
            OnAnimationComplete();
            return;
        }

        float prog = ProgressionManager.AddNewStars(newStars) + slider.value;
        // Only the fractional part is the target; for example, slider 0.7 plus 0.5 gives 1.2, a
        // wrap ending at 0.2.
        targetValue = prog % 1f;
        if (prog >= 1)
        {
            AnimateWrapAround();
        }
        else
        {
            AnimateForward();
        }
    }

    void AnimateWrapAround()
    {
        wrap = true;
        time = 0;
        startValue = slider.value;
        state = State.toEnd;

        // Splits the time in proportion to travel: 0.3 up to full plus 0.2 from empty is 0.5, so
        // 60% of the time fills to 1 and 40% runs from 0 to 0.2.
        float distance = (1f - slider.value) + targetValue;
        toEndTime = (1f - slider.value) / distance;
        fromFrontTime = targetValue / distance;
    }

    void AnimateForward()
    {
        time = 0;
        startValue = slider.value;
        state = State.additive;
    }

    void Update()
    {
        time += Time.deltaTime;

        // Extract time
        float normalTime = time / animationTime;
        switch (state)
        {
            case State.additive:
                slider.value = Mathf.Lerp(startValue, targetValue, normalTime);
                if (normalTime >= 1)
                {
                    OnAnimationComplete();
                }
                break;

            case State.toEnd:
                // toEndTime is a fraction of normalTime, so this reaches 1 exactly when the first
                // part of the time has passed.
                slider.value = Mathf.Lerp(startValue, 1f, normalTime / toEndTime);
                if (wrap && normalTime / toEndTime >= 1)
                    OnWrap();
                break;

            case State.fromFront:
                slider.value = Mathf.Lerp(0f, targetValue, (normalTime - toEndTime) / fromFrontTime);
                if ((normalTime - toEndTime) / fromFrontTime >= 1)
                    OnAnimationComplete();
                break;
        }

        // Handle star duplication and animation
        float timePerStar = animationTime / newStars;
        // Releases at most one star per frame, the first on the first frame; stars must have at
        // least newStars entries.
        if (time > timePerStar * starIndex && starIndex < newStars)
        {
            MoveStar(starIndex++, timePerStar);
        }
    }

    /// <summary>
    /// Clones the prefab under the parent Canvas at the slot's anchored position, hides the slot,
    /// then tweens the clone to starTarget while it shrinks to half size.
    /// </summary>
    void MoveStar(int index, float timePerStar)
    {
        if (spawnedStars == null)
            spawnedStars = new List<GameObject>();

        GameObject go = Instantiate(starPrefab.gameObject);
        spawnedStars.Add(go);
        go.SetActive(true);
        go.name = index.ToString();
        Image image = go.GetComponent<Image>();
        image.color = Color.white;
        image.rectTransform.SetParent(GetComponentInParent<Canvas>().gameObject.transform, false);
        image.rectTransform.anchoredPosition = stars[index].rectTransform.anchoredPosition;

        GameObject t = Instantiate(starTarget.gameObject);
        RectTransform targetRect = t.GetComponent<Image>().rectTransform;
        targetRect.anchorMin = new Vector2(0, 1);
        targetRect.anchorMax = new Vector2(0, 1);
        Vector2 target = new Vector2(targetRect.anchoredPosition.x, Screen.height - targetRect.anchoredPosition.y);
        Destroy(t);

        stars[index].enabled = false;
        image.transform.DOMove(starTarget.transform.position, timePerStar);
        image.transform.DOScale(.5f, timePerStar);
    }

    private void OnWrap()
    {
        state = State.fromFront;
    }

    private void OnAnimationComplete()
    {
        if (OnAnimationCompleted != null)
            OnAnimationCompleted();
        // Only the component is disabled, so the gauge stays visible.
        enabled = false;
    }
}
