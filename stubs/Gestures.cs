// Stands in for the FingerGestures library: the gesture types SimplifiedCameraControl reads and the
// DragRecognizer / PinchRecognizer components that turn the Input stand-in's touches and mouse drags
// into OnDrag / OnPinch messages on their GameObject.
using UnityEngine;

public enum GestureRecognitionState
{
    Ready,
    Started,
    InProgress,
    Failed,
    Ended,
}

public static class FingerGestures
{
    public class Finger
    {
        public Vector2 Position { get; set; }

        public static implicit operator bool(Finger f) => f != null;
    }
}

public class Gesture
{
    public GestureRecognitionState State { get; set; }
    public FingerGestures.Finger[] Fingers { get; set; } = new FingerGestures.Finger[0];
}

public class DragGesture : Gesture
{
}

public class PinchGesture : Gesture
{
    /// <summary>Change of distance between the two fingers since the last event, in pixels.</summary>
    public float Delta { get; set; }
}

public static class GestureUnits
{
    const float DefaultDpi = 160f;

    /// <summary>Pixels to centimetres at Screen.dpi (160 dpi when the screen reports 0).</summary>
    public static float Centimeters(this float pixels)
    {
        float dpi = Screen.dpi > 0 ? Screen.dpi : DefaultDpi;
        return pixels / dpi * 2.54f;
    }
}

/// <summary>
/// One finger (or the left mouse button) dragging. Started once it moves MoveTolerance pixels from where
/// it went down, InProgress on each later frame it moves, Ended when it lifts. A second finger landing
/// before the start fails the gesture until every finger is up.
/// </summary>
public class DragRecognizer : MonoBehaviour
{
    const float MoveTolerance = 5f;

    DragGesture gesture;
    bool started;
    bool useMouse;
    int fingerId;
    bool blocked;
    Vector2 startPosition;

    void Update()
    {
        if (gesture == null)
        {
            if (blocked)
            {
                if (Input.touchCount > 0)
                    return;
                blocked = false;
            }
            if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
                Begin(false, Input.GetTouch(0).fingerId, Input.GetTouch(0).position);
            else if (Input.touchCount == 0 && Input.GetMouseButtonDown(0))
                Begin(true, -1, MousePosition());
            return;
        }

        FingerGestures.Finger finger = gesture.Fingers[0];
        Vector2 position = finger.Position;
        bool up = true;
        bool secondFinger = false;
        if (useMouse)
        {
            position = MousePosition();
            up = Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0);
        }
        else
        {
            secondFinger = Input.touchCount > 1;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == fingerId)
                {
                    position = touch.position;
                    up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                }
            }
        }
        bool moved = (position - finger.Position).magnitude > 0;
        finger.Position = position;

        if (!started)
        {
            if (secondFinger)
            {
                blocked = true;
                Send(GestureRecognitionState.Failed);
                gesture = null;
            }
            else if (up)
                gesture = null;
            else if ((position - startPosition).magnitude >= MoveTolerance)
            {
                started = true;
                Send(GestureRecognitionState.Started);
            }
            return;
        }
        if (up)
        {
            Send(GestureRecognitionState.Ended);
            gesture = null;
        }
        else if (moved)
            Send(GestureRecognitionState.InProgress);
    }

    void Begin(bool mouse, int id, Vector2 position)
    {
        useMouse = mouse;
        fingerId = id;
        started = false;
        startPosition = position;
        gesture = new DragGesture
        {
            State = GestureRecognitionState.Ready,
            Fingers = new[] { new FingerGestures.Finger { Position = position } },
        };
    }

    void Send(GestureRecognitionState state)
    {
        gesture.State = state;
        gameObject.SendMessage("OnDrag", gesture, SendMessageOptions.DontRequireReceiver);
    }

    static Vector2 MousePosition()
    {
        Vector3 m = Input.mousePosition;
        return new Vector2(m.x, m.y);
    }
}

/// <summary>
/// Two touches pinching: an InProgress OnPinch each frame the distance between them changes, with Delta
/// the change in pixels since the last frame.
/// </summary>
public class PinchRecognizer : MonoBehaviour
{
    PinchGesture gesture;
    float lastDistance;

    void Update()
    {
        if (Input.touchCount < 2)
        {
            gesture = null;
            return;
        }
        Touch a = Input.GetTouch(0);
        Touch b = Input.GetTouch(1);
        float distance = (a.position - b.position).magnitude;
        if (gesture == null)
        {
            gesture = new PinchGesture { State = GestureRecognitionState.Ready };
            lastDistance = distance;
            return;
        }
        if (distance == lastDistance)
            return;
        gesture.State = GestureRecognitionState.InProgress;
        gesture.Delta = distance - lastDistance;
        lastDistance = distance;
        gameObject.SendMessage("OnPinch", gesture, SendMessageOptions.DontRequireReceiver);
    }
}
