/*
 * Gesture hint showing how to rotate a brick. Play puts the UI pointer on the last spawned brick,
 * starts the "BrickRotate" animator state and resets the clock. OnTouched shows a ghost brick one
 * unit above the last brick, with the rotation recorded in Awake, and starts a moveTime window.
 * Each OnRotated turns the ghost 90 degrees. A brick pickup or a camera rotation fades the hint
 * out and hides the ghost.
 */
using UnityEngine;

public class BrickRotateGestureAnimation : MonoBehaviour
{
    public GameObject UIObject;
    public GameObject baseBrick;
    public GameObject ghostBrick;

    private Vector2 startPosition;
    public float moveTime = 3f;

    public float animationTime = 5f;

    private Vector3 brickStartPosition;
    private Quaternion startRotation;

    private float time;
    private float touchTime;
    private bool moving;

    void Awake()
    {
        // Recorded once, so each OnTouched restores the same starting orientation however many
        // times the ghost was rotated before.
        startRotation = ghostBrick.transform.rotation;

        BuildingSystem.Picker.OnBrickPickedup += AnimationCompleted;
        CameraOrbit.OnCameraRotated += AnimationCompleted;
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
        BuildingSystem.Picker.OnBrickPickedup -= AnimationCompleted;
        CameraOrbit.OnCameraRotated -= AnimationCompleted;
    }

    void Update()
    {
        // time counts up on every frame even when not moving, and touchTime stores its value at
        // the touch to measure the window.
        time += Time.deltaTime;
        if(moving)
        {
            RectTransform t = (RectTransform)UIObject.transform;


            Vector3 brickPos = BuildingSystem.BrickSpawner.Instance.lastBrick.transform.position;
            Vector2 end = WorldToScreenTracker.GetScaledScreenPosition(UIObject, new Vector3(brickPos.x - 3, brickPos.y, brickPos.z + 3));

            var elapsed = Mathf.Clamp01((time - touchTime) / moveTime);

            // For example, a touch at time 4 with moveTime 3 ends the move at time 7.
            if (time - touchTime >= moveTime)
            {
                MoveComplete();
            }

        }
   }

    public void OnRotated()
    {
        // Pivoting on its own position with the ghost's local up axis turns it in place rather
        // than swinging it around another point.
        ghostBrick.transform.RotateAround(ghostBrick.transform.position, ghostBrick.transform.rotation*Vector3.up, 90);
    }

    void MoveComplete()
    {
        moving = false;
    }

    public void Play()
    {
        RectTransform t = (RectTransform)UIObject.transform;
        t.anchoredPosition = WorldToScreenTracker.GetScaledScreenPosition(UIObject, BuildingSystem.BrickSpawner.Instance.lastBrick);

        GetComponent<Animator>().Play("BrickRotate");
        time = 0f;
    }

    public void OnTouched()
    {
        startPosition = WorldToScreenTracker.GetScaledScreenPosition(UIObject, BuildingSystem.BrickSpawner.Instance.lastBrick);

        moving = true;
        ghostBrick.SetActive(true);

        ghostBrick.transform.rotation = startRotation;
        ghostBrick.transform.position = BuildingSystem.BrickSpawner.Instance.lastBrick.transform.position + Vector3.up;

        touchTime = time;
    }

    /// <summary>
    /// There are two overloads so that the same fade-out can be subscribed to events with and
    /// without a Brick argument.
    /// </summary>
    public void AnimationCompleted()
    {
        GetComponent<Animator>().Play("BrickRotateFadeOut");
        ghostBrick.SetActive(false);
    }

    public void AnimationCompleted(BuildingSystem.Brick brick = null)
    {
        GetComponent<Animator>().Play("BrickRotateFadeOut");
        ghostBrick.SetActive(false);
    }

    void MoveGhostBrick(Vector2 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            ghostBrick.transform.position = hit.point;
        }
    }

}
