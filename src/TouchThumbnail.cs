/*
 * While a brick is held, shows a RawImage filled from the camera frame passed through
 * thumbnailMaterial. Picking up shows the image and records the first touch's finger; dropping or
 * snapping hides it. Each frame, OnRenderImage gives the material the pointer's normalized screen
 * position and a scale taken from the orbit camera's distance. It then blits into this object's
 * render texture and passes the frame on unchanged. The normalized position is also kept in a
 * static property.
 */
using UnityEngine;
using UnityEngine.UI;

using BuildingSystem;

public class TouchThumbnail : MonoBehaviour
{
    public RawImage thumbnailGraphics;
    public Material thumbnailMaterial;

    static public Vector2 normalizedPosition { get; private set; }

    RenderTexture thumbnailTexture;
    int fingerID;

    public float minScale = 0.1f;
    public float maxScale = 1.0f;

    void Awake()
    {
        Vector2 size = thumbnailGraphics.rectTransform.rect.size;
        // Sized in pixels to the RawImage's rect, with no depth buffer.
        thumbnailTexture = new RenderTexture((int)size.x, (int)size.y, 0);
        thumbnailMaterial.SetFloat("_Size", size.y);
        thumbnailGraphics.texture = thumbnailTexture;
    }

    public void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // The mouse position is the default and is replaced only if the recorded finger is among
        // the current touches.
        Vector3 touchPosition = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touch.fingerId == fingerID)
                {
                    touchPosition = touch.position;
                }
            }
        }

        Vector2 normalized = new Vector2(touchPosition.x / Screen.width, touchPosition.y / Screen.height);

        thumbnailMaterial.SetFloat("_X", normalized.x);
        thumbnailMaterial.SetFloat("_Y", normalized.y);

        normalizedPosition = normalized;

        CameraOrbit orbit = GetComponent<CameraOrbit>();
        // For example, with distanceMin 5, distanceMax 15 and distance 10, this gives 0.5 and the
        // square root gives 0.707. The scale is then Lerp(1, 0.1, 0.707) ≈ 0.36, so a nearer
        // camera gives a larger scale.
        float normalizedDistance = (orbit.distance - orbit.distanceMin) / (orbit.distanceMax - orbit.distanceMin);
        normalizedDistance = Mathf.Sqrt(normalizedDistance);

        float normalizedScale = Mathf.Lerp(maxScale, minScale, normalizedDistance);

        DebugInfo.SetText("thumbnail scale", normalizedScale);

        thumbnailMaterial.SetFloat("_Scale", normalizedScale);

        Graphics.Blit(source, thumbnailTexture, thumbnailMaterial);
        // The second blit leaves the main view unaltered; only thumbnailTexture gets the
        // material's output.
        Graphics.Blit(source, destination);
    }

    void OnPickup(Brick brick)
    {
        thumbnailGraphics.gameObject.SetActive(true);
        if (Input.touchCount > 0)
        {
            // Set only on touch input; with a mouse, fingerID keeps its previous value, which
            // starts at 0.
            fingerID = Input.touches[0].fingerId;
        }
    }

    public void OnDropped(Brick brick)
    {
        thumbnailGraphics.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The render texture is this object's own, so it goes with it.
        Destroy(thumbnailTexture);
    }

    void OnEnable()
    {
        Picker.OnBrickPickedup += OnPickup;
        Picker.OnBrickDropped += OnDropped;
        Picker.OnBrickSnapped += OnDropped;
    }
    void OnDisable()
    {
        // Material parameters are zeroed so the shared material does not keep the last pointer
        // position.
        thumbnailMaterial.SetFloat("_X", 0);
        thumbnailMaterial.SetFloat("_Y", 0);
        Picker.OnBrickPickedup -= OnPickup;
        Picker.OnBrickDropped -= OnDropped;
        Picker.OnBrickSnapped -= OnDropped;
    }
}
