/*
 * Starts an Image in grayscale and, once Play is called, fades it back to its original color over
 * 0.2 s. It then raises OnCompleted, plays the attached Animation and calls Play on next, so
 * linked instances run in sequence. Awake disables the component so Update runs only between Play
 * and completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageSaturationAnimation : MonoBehaviour
{
    public UIImageSaturationAnimation next;

    Color startColor;
    float startLuminance;

    float startTime;
    float animationTime = 0.2f;

    public event System.Action OnCompleted;

    void Awake()
    {
        Image image = GetComponent<Image>();

        startColor = image.color;
        // Weighted luminance; for example, pure red (1, 0, 0) becomes gray 0.299. The
        // three-argument Color gives alpha 1.
        startLuminance = 0.299f * startColor.r + 0.587f * startColor.g + 0.114f * startColor.b;
        image.color = new Color(startLuminance, startLuminance, startLuminance);

        enabled = false;
    }

    void Update()
    {
        if (Time.time - startTime < animationTime)
        {
            LerpSaturation((Time.time - startTime) / animationTime);
        }
        else
        {
            enabled = false;
            OnComplete();
        }
    }

    void OnComplete()
    {
        if (OnCompleted != null)
            OnCompleted();
        GetComponent<Animation>().Play();
        if (next != null)
        {
            next.Play();
        }
    }

    public void LerpSaturation(float time)
    {
        Image image = GetComponent<Image>();

        // t of 0 gives the gray and 1 the original color; Color.Lerp clamps t to that range.
        image.color = Color.Lerp(new Color(startLuminance, startLuminance, startLuminance, 1), startColor, time);
    }

    public void Play()
    {
        enabled = true;
        startTime = Time.time;
    }
}
