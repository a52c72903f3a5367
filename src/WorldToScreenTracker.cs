/*
 * Each frame, moves a UI element over a world object's screen position, optionally keeping its
 * on-screen pixel size fixed; the static helpers compute the same position without changing
 * anything. Screen pixels are divided by the parent Canvas scale factor to get canvas units, and y
 * is measured from the top of the screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldToScreenTracker : MonoBehaviour
{   
    public GameObject worldObject;

    public bool scaleRectTransform;
    Vector2 originalSize;
    // Use this for initialization
    void Start()
    {
        if (worldObject == null)
            Debug.LogError("null object");

        originalSize = GetComponent<RectTransform>().sizeDelta;
    }

    // Update is called once per frame
    void Update()
    {        
        // Read every frame, so a change in the canvas scale factor takes effect at once.
        float factor = GetComponentInParent<Canvas>().scaleFactor;

        Vector3 screenPosition = Camera.main.WorldToScreenPoint(worldObject.transform.position);      
        RectTransform rectTransform = GetComponent<RectTransform>();
        // Example: on a 1920-pixel-high screen with factor 2, pixel (540, 960) becomes (270,
        // -480).
        screenPosition = new Vector3(screenPosition.x / factor, (screenPosition.y - Screen.height) / factor, 0);
        // The shift is half the width left and half the height up; with a top-left pivot, the
        // rect's centre lands on the point. A 100x50 rect moves from (270, -480) to (220, -455).
        screenPosition -= new Vector3(rectTransform.rect.width / 2, -rectTransform.rect.height / 2, 0);
        rectTransform.anchoredPosition = new Vector2(screenPosition.x, screenPosition.y);


        if (scaleRectTransform)
        {
            // Dividing by the factor keeps the on-screen pixel size equal to the original
            // sizeDelta values.
            rectTransform.sizeDelta = new Vector2(originalSize.x / factor, originalSize.y / factor);
        }
    }

    public static Vector2 GetScaledScreenPosition(GameObject UIObject, GameObject worldObject)
    {      
        return GetScaledScreenPosition(UIObject, worldObject.transform.position);
    }

    /// <summary>
    /// Same mapping as Update, using the Canvas above UIObject and its rect for the centring
    /// offset.
    /// </summary>
    public static Vector2 GetScaledScreenPosition(GameObject UIObject, Vector3 worldPosition)
    {
        Canvas canvas = UIObject.GetComponentInParent<Canvas>();
        float factor = canvas.scaleFactor;

        Vector3 screenPosition = Camera.main.WorldToScreenPoint(worldPosition);
        RectTransform rectTransform = (RectTransform)UIObject.transform;
        screenPosition = new Vector3(screenPosition.x / factor, (screenPosition.y - Screen.height) / factor, 0);
        screenPosition -= new Vector3(rectTransform.rect.width / 2, -rectTransform.rect.height / 2, 0);
        return new Vector2(screenPosition.x, screenPosition.y);
    }
}
