/*
 * Orbits the camera around groundCenterPoint from drag gestures, eases it toward a distance set by
 * pinch or by brick animation progress, and flings or auto-spins with a decaying angle. Update
 * picks the angle for each frame (auto-spin, then smoothing, otherwise the last drag value) and
 * calls Apply, which rotates the camera and computes the target position that Update then lerps
 * toward. Drags store recent per-event angles, and StartRotationSmoothing turns them into a
 * weighted start speed that DOTween eases to zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LEGO;
using DG.Tweening;

public class SimplifiedCameraControl : MonoBehaviour
{
    public Vector3 groundCenterPoint;
    private FingerGestures.Finger finger;
    private float rotationAngle;
    /// <summary>
    /// Holds up to five recent per-event drag angles, oldest first, which StartRotationSmoothing
    /// uses as the fling history.
    /// </summary>
    private List<float> rotationAngles;
    [SerializeField]
    private float smoothingAngle;
	private bool autoSpin;
    private bool smoothing;
    private Tweener smoothTween;
    private Vector3 cameraMoveToPosition;
    //Move Camera
    public float idealDistance = 20f;
    public float minDistance = 15f;
    public float maxDistance = 35f;
    public float pinchZoomSensitivity = 5f;
	public bool getBricks;
	public GameObject model;
	public GameObject[] brick;
	public float vertAngle = 45f;
	public AnimManager _main;
	public bool _apply;
	public float distDistance = 10f;
    public float IdealDistance
    {
        get { return idealDistance; }
        // Only writes through this setter are clamped to minDistance..maxDistance; Apply writes
        // the field directly.
        set { idealDistance = Mathf.Clamp(value, minDistance, maxDistance); }
    }
    private Vector2 screenCenter;
    private Vector2 referenceTouchPoint;
    private float nextDragTime;

    void Start()
    {
        screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
        rotationAngles = new List<float>();
        Apply();
    }

    void Update()
    {
        if (autoSpin)
        {
            // rotationAngle is not reset after Apply, so whatever value is set keeps turning the
            // camera every frame until it changes.
            rotationAngle = 2;
        } 
        if (smoothing)
        {
            rotationAngle = smoothingAngle;
        }
        Apply();

        // Moves about 5·deltaTime of the remaining gap each frame, easing the camera toward the
        // position Apply computed.
        transform.position = Vector3.Lerp(transform.position, cameraMoveToPosition, 5 * Time.deltaTime);

		// This is a one-shot request: it takes a snapshot of the model's children as the brick
		// list and turns on brick-driven distance in Apply.
		if (getBricks) {
			brick = new GameObject[model.transform.childCount];
			for (int i =0; i < brick.Length; i++) {
				brick[i] = model.transform.GetChild (i).gameObject;
			}
			_apply = true;
			getBricks = false;
		}
    }

    void Apply()
    {
        // Negative angle around the world up axis; a drag sets rotationAngle to -euler.z, so the
        // net turn follows the finger's screen angle.
        transform.RotateAround(groundCenterPoint, Vector3.up, -rotationAngle);

        // The horizontal direction from the centre to the main camera is tilted by vertAngle
        // around the horizontal axis Cross(dir, up); if the camera is straight above the centre
        // that axis is zero and the target collapses to the centre.
        Vector3 dir = Camera.main.transform.position - groundCenterPoint;
        dir.y = 0;
        dir = Quaternion.AngleAxis(vertAngle, Vector3.Cross(dir, Vector3.up)) * dir;
        dir.Normalize();
        dir *= IdealDistance;

		if (_apply) {
			// Picks the brick being animated now; for example, totalTime 10 with 5 bricks and
			// currentTime 4.5 gives floor(4.5 / 2) = 2, and once currentTime reaches totalTime the
			// index equals the count and brick-driven distance ends.
			int curBrick = Mathf.FloorToInt (_main.currentTime / (_main.totalTime / brick.Length));
			if (curBrick <= brick.Length - 1) {
				float endYpos = brick [curBrick].GetComponent<AnimBrick> ().endPosition.y;
				// distDistance climbs one unit per call until it passes minDistance + the brick's
				// end height + 5 (15 + 3 + 5 = 23 for a brick ending at 3), so the camera backs
				// away gradually rather than jumping.
				if (minDistance + endYpos +	5 > distDistance)
					distDistance++;
				
				idealDistance = distDistance;
			} else
				_apply = false;
		}

        cameraMoveToPosition = groundCenterPoint + dir;

        transform.LookAt(groundCenterPoint);
    }

	public void AutoSpin()
	{
		autoSpin = true;
		smoothing = false;
		rotationAngles.Clear();
		// Five entries of 2 make the weighted average in StartRotationSmoothing exactly 2, since
		// the weights sum to 1, so StopSpin eases down from the spin speed.
		for(int i = 0; i < 5; ++i)
			rotationAngles.Add(2);
	}

	public void StopSpin()
	{
		autoSpin = false;
		StartRotationSmoothing();
	}

    void OnDrag(DragGesture gesture)
    {
		if (autoSpin)
			return;
        // Drags are ignored for 0.25 s after any pinch, so pinch fingers do not also rotate.
        if (Time.time < nextDragTime)
        {
            return;
        }
        switch (gesture.State)
        {
            case GestureRecognitionState.Started:
                if (finger == null)
                {
                    finger = gesture.Fingers[0];
                    referenceTouchPoint = finger.Position;
                    smoothing = false;
                    rotationAngles.Clear();
                }
                break;
            case GestureRecognitionState.InProgress:
                if (finger == gesture.Fingers[0])
                {
                    // Measures the finger's turn around the screen centre since the last event,
                    // rounds it to whole degrees, maps 0..360 to -180..180 and caps it at ±15.
                    Vector2 currentDir = (finger.Position - screenCenter).normalized;
                    Vector2 referenceDir = (referenceTouchPoint - screenCenter).normalized;
                    Quaternion rotDif = Quaternion.FromToRotation(referenceDir, currentDir);
                    Vector3 euler = rotDif.eulerAngles;
                    euler.z = Mathf.Round(euler.z);
                    if (euler.z > 180) euler.z -= 360;

                    if (Mathf.Abs(euler.z) > 15)
                        euler.z = 15 * Mathf.Sign(euler.z);

                    rotationAngle = -euler.z;
                    referenceTouchPoint = finger.Position;
                    rotationAngles.Add(rotationAngle);
                    // Drops the oldest entry so the history holds only the last five angles.
                    if (rotationAngles.Count > 5)
                    {
                        rotationAngles.RemoveAt(0);
                    }
                }
                break;
            case GestureRecognitionState.Failed:
                Debug.Log("Failed");
                finger = null;
                rotationAngle = 0;
                break;
            case GestureRecognitionState.Ended:
                if (finger = gesture.Fingers[0])
                {
                    // Releasing hands the recent history to smoothing for a fling.
                    finger = null;
                    StartRotationSmoothing();
                }
                break;
            default:
                break;
        }
    }

    void OnPinch(PinchGesture gesture)
    {
		if (autoSpin)
			return;
        // Pinch delta in centimetres times sensitivity moves the distance; for example, 1 cm at
        // sensitivity 5 changes it by 5 units before clamping.
        IdealDistance -= gesture.Delta.Centimeters() * pinchZoomSensitivity;
        nextDragTime = Time.time + 0.25f;
    }

    void StartRotationSmoothing()
    {        
        // Weights apply oldest to newest, so the latest angle counts 60%.
        float[] rotationMultipliers = { 0.05f, 0.05f, 0.1f, 0.2f, 0.6f };
        if (smoothTween != null)
        {
            smoothTween.Kill();
            smoothTween = null;
        }
        smoothingAngle = 0;
        if (rotationAngles.Count > 0)
        {
            // Short histories are padded at the front with copies of the oldest angle; for
            // example, [4, 6] becomes [4,4,4,4,6], giving 4·0.4 + 6·0.6 = 5.2.
            while (rotationAngles.Count < 5)
            {
                rotationAngles.Insert(0, rotationAngles[0]);
            }
            for (int i = 0; i < 5; ++i)
            {
                smoothingAngle += rotationAngles[i] * rotationMultipliers[i];
            }
        }
        smoothing = true;
        // Update copies smoothingAngle into rotationAngle each frame while this 1.5 s tween eases
        // it to zero.
        smoothTween = DOTween.To(() => smoothingAngle, x => smoothingAngle = x, 0, 1.5f)
            .OnComplete(()=> { smoothTween = null; smoothing = false; });
    }
}
