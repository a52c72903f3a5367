/*
 * Renders the model to a texture on demand, and after each brick snap pulls the camera back along
 * its view axis to fit the model's size. TakeThumbnail hides detached bricks and the ghost,
 * renders once into a temporary render texture, copies the pixels into a new Texture2D, then
 * restores the ghost from its toggle. The static longestLength is shared by all instances and
 * updated on each snap.
 */
using UnityEngine;
using BuildingSystem;

public class ThumbnailCamera : SingletonMono<ThumbnailCamera>
{
    public UnityEngine.UI.RawImage preview;

    public GameObject modelParent;

    /// <summary>
    /// Captured in Awake; each snap offsets from this position rather than the current one, so
    /// repeated snaps do not add up.
    /// </summary>
    Vector3 originalPosition;

    public static float longestLength;

    public float cameraScaleFactor = 0.3f;

    void Awake()
    {
        _instance = this;

        originalPosition = transform.position;
    }


    void OnEnable()
    {
        Picker.OnBrickSnapped += OnBrickSnapped;
    }

    void OnDisable()
    {
        Picker.OnBrickSnapped -= OnBrickSnapped;
    }

    public void SetBackgroundColor(Color color)
    {
        GetComponent<Camera>().backgroundColor = color;
    }

    public Texture2D TakeThumbnail()
    {
        BrickManager.Instance.HideDetachedBricks();
        ModelGhost.Instance.HideGhost();
        Camera camera = GetComponent<Camera>();
        RenderTexture rt = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, RenderTextureFormat.ARGB32);
        camera.targetTexture = rt;
        camera.Render();
        // ReadPixels reads from RenderTexture.active, so the texture must be made active before
        // the copy.
        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();
        // Reset both targets so later rendering goes to the screen again before the temporary
        // texture is released.
        RenderTexture.active = null;
        camera.targetTexture = null;
        RenderTexture.ReleaseTemporary(rt);
        ModelGhost.Instance.SetGhostByToggle();
        return screenShot;
    }

    void OnBrickSnapped(Brick baseBrick)
    {
        Bounds modelBounds = modelParent.GetModelBounds();
        longestLength = modelBounds.GetLongestLength();
        Vector3 center = modelBounds.center;

        // For example, longestLength 10 and factor 0.3 move the camera 3 units back from its
        // start, then the bounds center shifts it.
        transform.position = originalPosition + (-transform.forward) * longestLength * cameraScaleFactor;
        transform.position += center;
    }
}
