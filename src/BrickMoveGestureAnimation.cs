/*
 * Gesture hint showing how to drag a brick. A UI pointer moves from the last spawned brick toward
 * targetBrick over moveTime seconds, and a ghost brick follows it by raycasting from the pointer's
 * screen point into the scene. Play puts the pointer on the last brick and starts the "BrickMove"
 * animator state. OnTouched starts the motion and shows the ghost. The hint fades out and hides
 * the ghost when moveTime runs out or a brick is picked up.
 */
using UnityEngine;

public class BrickMoveGestureAnimation : MonoBehaviour
{
    public GameObject UIObject;
    public GameObject targetBrick;
    public GameObject ghostBrick;
    public float moveTime = 3f;
    private Vector2 startPosition;
    private Vector3 brickStartPosition;
    private Quaternion startRotation;

    private float time = 0f;
    private bool playing = false;
    
    private void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy, so a pickup ends the hint even while the
        // component is disabled.
        BuildingSystem.Picker.OnBrickPickedup += PlayCompleted;
    }

    void OnDisable()
    {
        if(ghostBrick)
        {
            ghostBrick.SetActive(false);
        }
    }

    void OnDestroy()
    {
        BuildingSystem.Picker.OnBrickPickedup-= PlayCompleted;
    }

    void Update()
    {
        if(playing)
        {
            time += Time.deltaTime;

            RectTransform t = (RectTransform)UIObject.transform;
            // The end point is recomputed every frame, so the pointer keeps tracking targetBrick
            // if the view changes.
            Vector2 end = WorldToScreenTracker.GetScaledScreenPosition(UIObject, targetBrick);
            // Lerp clamps its factor; with moveTime 3, at time 1.5 the pointer is halfway along.
            t.anchoredPosition = Vector2.Lerp(startPosition, end, time/moveTime);

            var scale = GetComponentInParent<Canvas>().scaleFactor;
            // The anchored position is scaled back to screen pixels with the canvas scale factor
            // before the ray is cast.
            var tPos = PositionConverter.UIToScreenPoint(t.anchoredPosition, scale);

            MoveGhostBrick(tPos);


            if(time >= moveTime)
            {
                PlayCompleted();
            }
        }
    }

    /// <summary>
    /// The optional Brick parameter lets this method be subscribed to Picker.OnBrickPickedup and
    /// also be called with no arguments from Update.
    /// </summary>
    private void PlayCompleted(BuildingSystem.Brick brick = null)
    {
        playing = false;
        GetComponent<Animator>().Play("BrickMoveFadeOut");
        ghostBrick.SetActive(false);
    }

    public void Play()
    {
        RectTransform t = (RectTransform)UIObject.transform;
        t.anchoredPosition = WorldToScreenTracker.GetScaledScreenPosition(UIObject, BuildingSystem.BrickSpawner.Instance.lastBrick);
        GetComponent<Animator>().Play("BrickMove");
    }

    public void OnTouched()
    {
        startPosition = WorldToScreenTracker.GetScaledScreenPosition(UIObject, BuildingSystem.BrickSpawner.Instance.lastBrick);

        playing = true;
        time = 0f;

        ghostBrick.SetActive(true);
        ghostBrick.transform.position = BuildingSystem.BrickSpawner.Instance.lastBrick.transform.position;
    }

    void MoveGhostBrick(Vector2 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);

        RaycastHit hit;
        // If the ray hits nothing, the ghost stays where it was.
        if (Physics.Raycast(ray, out hit))
        {
            ghostBrick.transform.position = hit.point;
        }
    }

}
