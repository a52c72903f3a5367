/*
 * Orbits the camera around currentTarget. UpdateCamera adds input deltas to yaw x and pitch y.
 * LateUpdate applies them each frame with auto-rotation and scroll-wheel zoom, places the camera
 * distance units behind the target, and raises OnCameraRotated when the position changes.
 * SmoothSetTarget eases the orbit centre toward a new target.
 */
using UnityEngine;
using System;

public class CameraOrbit : SingletonMono<CameraOrbit>
{
    public Vector3 currentTarget;
    public Vector3 target;

    public float distance = 5.0f;
    public float xSpeed = 120.0f;
    public float ySpeed = 120.0f;

    public float yMinLimit = -20f;
    public float yMaxLimit = 80f;

    public float distanceMin = .5f;
    public float distanceMax = 15f;

    /// <summary>
    /// Yaw and pitch in degrees, taken from the camera's starting angles in Start.
    /// </summary>
    private float x = 0.0f;
    private float y = 0.0f;

    Vector3 lastPosition;
    Vector3 velocity;

    public bool autoRotate;
    public float autoRotateSpeed;

    // 对外监听事件。
    public static event Action OnCameraRotated;

    // Use this for initialization
    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        lastPosition = transform.position;
    }

    public void UpdateCamera(Vector2 inputDelta)
    {
        // Yaw is scaled by distance and pitch is not. A delta of 1 with xSpeed 120 at distance 5
        // turns the camera 12 degrees.
        x += inputDelta.x * xSpeed * distance * 0.02f;
        y -= inputDelta.y * ySpeed * 0.02f;

        y = ClampAngle(y, yMinLimit, yMaxLimit);
    }

    void LateUpdate()
    {
        if (autoRotate)
        {
            // Added once per frame with no deltaTime, so the degrees turned per second change with
            // frame rate.
            x += autoRotateSpeed;
        }

        Quaternion rotation = Quaternion.Euler(y, x, 0);

        // A scroll step of 0.1 moves the camera 0.5 units closer, kept within distanceMin and
        // distanceMax.
        distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);

        Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
        Vector3 position = rotation * negDistance + currentTarget;

        transform.rotation = rotation;
        transform.position = position;

        // Fires on any change of position, including zoom and target moves, not only rotation.
        if (position != lastPosition)
        {
            lastPosition = position;
            if (OnCameraRotated != null)
            {
                OnCameraRotated();
            }
        }
    }

    public void SmoothSetTarget(Vector3 newTarget)
    {
        target = newTarget;
        // One damped step per call; velocity carries over between calls, so calls made every
        // frame ease the centre all the way to the target.
        currentTarget = Vector3.SmoothDamp(currentTarget, target, ref velocity, 0.5f);
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        // Wraps by a single 360 step before clamping.
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
