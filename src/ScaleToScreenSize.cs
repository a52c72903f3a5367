/*
 * Sizes this rect to the screen height in canvas units and shifts it down by half: 1920 pixels at
 * scale 2 gives 960 at -480.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleToScreenSize : MonoBehaviour
{
    void Start()
    {
        float scaleFactor = GetComponentInParent<Canvas>().scaleFactor;
        RectTransform bottomPanelRectTransform = GetComponent<RectTransform>();
        float height = Screen.height / scaleFactor;
        bottomPanelRectTransform.sizeDelta = new Vector2(0, height);
        bottomPanelRectTransform.anchoredPosition = new Vector2(0, -height / 2);
    }
}
