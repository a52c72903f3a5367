/*
 * Shows a loading indicator made of a background, a spinning core and a hint text, tweened with
 * DOTween. Loading fades them in and starts rotation, FinishLoading fades them out after a pause,
 * and Init hides them at once without tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Loader : MonoBehaviour
{
    public Image loaderBackground;
    public Image loaderCore;
    public Text loaderHint;

    public Color textColor = Color.white;

    private bool load;
    private bool coreRotation;

    /// <summary>
    /// Only a false-to-true change starts Loading. Because load is reset only when the hint
    /// fade-out ends, setting true within about 3.1 seconds of FinishLoading does nothing.
    /// </summary>
    public bool Load
    {
        set
        {
            var lastLoad = load;
            load = value;
            if (lastLoad != load && load)
            {
                Loading(LocalizationText.GetLocalizeTextByKey("UPLOADING..."));
            }
        }
    }

    private void Update()
    {
        if (coreRotation)
        {
            loaderCore.transform.Rotate(new Vector3(0, 0, -25) * Time.deltaTime);
        }
    }

    public void Init()
    {
        Color loadColor = loaderBackground.color;
        loadColor.a = 0;
        loaderBackground.color = loadColor;

        loadColor = loaderCore.color;
        loadColor.a = 0;
        loaderCore.color = loadColor;

        loadColor = textColor;
        loadColor.a = 0;
        loaderHint.color = loadColor;

        coreRotation = false;
    }

    public void Loading(string text = "UPLOADING...")
    {
        loaderHint.text = text;
        // Fade-outs still pending from FinishLoading would hide this load again, so they stop.
        loaderBackground.DOKill();
        loaderCore.DOKill();
        loaderHint.DOKill();
        // Background and core are reset to white, discarding their previous RGB, while the hint
        // keeps textColor's RGB.
        loaderBackground.color = loaderCore.color = new Color(1, 1, 1, 0);
        loaderHint.color = new Color(textColor.r, textColor.g, textColor.b, 0);

        loaderBackground.DOFade(1, 1);
        coreRotation = true;
        // Staggered fade-ins: background over 0–1 s, core over 0.3–1.3 s, hint over 0.7–1.7 s.
        loaderCore.DOFade(1, 1).SetDelay(0.3f);
        loaderHint.DOFade(1, 1).SetDelay(0.7f);
    }

    public void FinishLoading(string setHint)
    {
        loaderHint.text = setHint;
        // Passing false keeps the hint just set instead of replacing it with the success text.
        FinishLoading(false);
    }

    public void FinishLoading(bool updateHint = true)
    {
        if (updateHint)
        {
            loaderHint.text = "UPLOAD SUCCESS!";
        }

        // Fade-outs end 2.5, 2.8 and 3.1 seconds after the call. Rotation stops once the core is
        // hidden, and load clears last, which lets the Load setter fire again.
        loaderCore.DOFade(0, 0.5f).SetDelay(2).OnComplete(() => coreRotation = false);
        loaderBackground.DOFade(0, 0.5f).SetDelay(2.3f);
        loaderHint.DOFade(0, 0.5f).SetDelay(2.6f).OnComplete(() => load = false);
    }
}
