/*
 * Turns mouse and touch input into brick picking, dropping, rotation and camera control.
 * FixedUpdate raycasts from the cursor or first finger to find the brick under it, falling back to
 * the nearest detached brick on screen. It keeps that raycast for Update to pass to the Picker and
 * for pick-ups to use as the grab point. Up to two fingers are tracked in slots: the first picks
 * up and drops like the left mouse button, a short tap of the second rotates the picked brick, and
 * two fingers pinch-zoom. Dragging with nothing picked orbits the camera in LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSystem
{
    public class InputManager : SingletonMono<InputManager>
    {
        /// <summary>
        /// True while the left button or the first finger is held.
        /// </summary>
        bool isDown;
        Brick hittedBrick;

        Brick selectedBrick;

        /// <summary>
        /// Finger IDs held in the two tracked slots; -1 means the slot is free.
        /// </summary>
        int firstID = -1;
        int secondID = -1;

        RaycastInfo inputRaycastInfo;

        Vector2 lastPosition;

        /// <summary>
        /// Touch is a struct, so HandleTouch refreshes these copies from Input.touches every frame.
        /// </summary>
        Touch firstTouch;
        Touch secondTouch;
        float secondTouchBeginTime;

        float lastFingerDistance;

        void FixedUpdate()
        {
            // The mouse position is used unless a first finger is tracked.
            Vector2 cursorPosition = Input.mousePosition;
            if (firstID != -1)
            {
                cursorPosition = firstTouch.position;
            }
            hittedBrick = GetBrickFromRaycast(cursorPosition);
            if (hittedBrick == null)
            {
                hittedBrick = GetClosestBrick(cursorPosition);
            }
            SelectBrick(hittedBrick);
        }

        Brick GetBrickFromRaycast(Vector2 cursorPosition)
        {
            inputRaycastInfo = ScreenRayCaster.Cast(cursorPosition);

            if (inputRaycastInfo.hit.collider != null)
            {
                return inputRaycastInfo.hit.collider.gameObject.GetComponentInParent<Brick>();
            }
            return null;
        }

        /// <summary>
        /// Falls back to the nearest detached brick on screen within brickPickDistance, measured
        /// from the cursor position (the tracked finger on a touch screen).
        /// </summary>
        Brick GetClosestBrick(Vector2 cursorPosition)
        {
            // dist starts at float.MaxValue, so the first brick within brickPickDistance is always
            // taken, and later ones replace it only if strictly closer.
            float dist = float.MaxValue;
            Brick ret = null;
            Vector2 screenPos = Vector2.zero;
            foreach (Brick brick in BrickManager.Instance.GetDetachedBricks())
            {
                screenPos = Camera.main.WorldToScreenPoint(brick.transform.position);
                float d = Vector2.Distance(screenPos, cursorPosition);
                if (d < Config.Instance.brickPickDistance && d < dist)
                {
                    dist = d;
                    ret = brick;
                }
            }
            return ret;
        }

        void Update()
        {
            if (!Input.touchSupported)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    OnLeftMouseDown();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    OnLeftMouseUp();
                }
            }
            // Runs every frame with the raycast stored by FixedUpdate, which is refreshed at the
            // fixed timestep rather than every frame.
            Picker.Instance.UpdatePickedBrick(inputRaycastInfo);

            if (Input.GetKeyUp(KeyCode.F1))
            {
                Config.Instance.ToggleDrawNode();
            }
            if (Input.GetKeyUp(KeyCode.F2))
            {
                Config.Instance.drawCollision = !Config.Instance.drawCollision;
            }
            if (Input.GetKeyUp(KeyCode.F3))
            {
                Config.Instance.ToggleDrawHierarchy();
            }
            if (Input.GetKeyUp(KeyCode.D))
            {
                Picker.Instance.RotateBrick();
            }

            DebugInfo.SetText("first Touch: ", firstID);
            DebugInfo.SetText("second Touch: ", secondID);
            HandleTouch();
        }

        void LateUpdate()
        {
            //HandleCameraMovement
            if (isDown && Picker.Instance.pickedBrick == null && Input.touchCount <= 2)
            {
                Vector2 currentPosition = Input.mousePosition;
                // The mouse delta is measured from the previous frame's position, while a tracked
                // finger uses its own delta scaled by 3 instead; either is then divided by 25.
                // Example: a 50-pixel mouse drag orbits by 2.
                Vector2 deltaPosition = currentPosition - lastPosition;
                if (firstID != -1)
                {
                    deltaPosition = firstTouch.deltaPosition * 3f;
                }
                CameraOrbit.Instance.UpdateCamera(deltaPosition / 25);
                lastPosition = currentPosition;
            }
        }

        void HandleTouch()
        {
            Touch[] touches = Input.touches;

            foreach (Touch touch in touches)
            {
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        OnFingerDown(touch);
                        break;
                    case TouchPhase.Ended:
                    case TouchPhase.Canceled:
                        OnFingerUp(touch);
                        break;
                    default:
                        break;
                }
            }

            // A slot freed this frame no longer matches any finger, so its stored Touch keeps its
            // last data.
            foreach (Touch touch in touches)
            {
                if (touch.fingerId == firstID)
                {
                    firstTouch = touch;
                }
                if (touch.fingerId == secondID)
                {
                    secondTouch = touch;
                }
            }

            //Pinch Zoom
            if (touches.Length >= 2)
            {
                float currentFingerDistance = (touches[0].position - touches[1].position).magnitude;
                CameraOrbit.Instance.distance += (lastFingerDistance - currentFingerDistance)/40;
                lastFingerDistance = currentFingerDistance;
            }
        }

        void OnFingerDown(Touch touch)
        {
            // A third finger is ignored while both slots are taken.
            if (firstID == -1)//first
            {
                firstID = touch.fingerId;
                firstTouch = touch;
                OnFirstFingerDown();
            }
            else if (secondID == -1)//second
            {
                secondID = touch.fingerId;
                secondTouch = touch;
                OnSecondFingerDown();
            }
        }

        void OnFingerUp(Touch touch)
        {
            if(firstID == touch.fingerId)
            {
                firstID = -1;
                OnFirstFingerUp();
            }
            if(secondID == touch.fingerId)
            {
                secondID = -1;
                OnSecondFingerUp();
            }
        }

        void OnFirstFingerDown()
        {
            isDown = true;
            // A finger that refills the first slot while the second is held starts a new pinch
            // baseline too.
            if (Input.touchCount >= 2)
            {
                lastFingerDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
            }
            // Only a brick flagged pickable is picked up; otherwise the press just starts a camera
            // drag.
            if (hittedBrick != null && hittedBrick.pickable)
            {
                Picker.Instance.PickUp(hittedBrick, inputRaycastInfo.hit.point);
            }
            lastPosition = firstTouch.position;
        }

        void OnFirstFingerUp()
        {
            isDown = false;
            Picker.Instance.Drop();
        }

        void OnSecondFingerDown()
        {
            secondTouchBeginTime = Time.time;
            if(Input.touchCount >= 2)
            {
                lastFingerDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
            }
        }

        void OnSecondFingerUp()
        {
            // A second finger lifted within rotationBrickTouchThreshold seconds of touching down
            // counts as a tap and rotates the picked brick.
            if (Time.time - secondTouchBeginTime < Config.Instance.rotationBrickTouchThreshold)
            {
                Picker.Instance.RotateBrick();
            }
        }

        void OnLeftMouseDown()
        {
            isDown = true;
            if (hittedBrick != null && hittedBrick.pickable)
            {
                Picker.Instance.PickUp(hittedBrick, inputRaycastInfo.hit.point);
            }
            // Seeds the drag origin so the first LateUpdate delta is measured from the press.
            lastPosition = Input.mousePosition;
        }

        void OnLeftMouseUp()
        {
            isDown = false;
            Picker.Instance.Drop();
        }

        /// <summary>
        /// Runs every FixedUpdate with the hovered brick. The previous selection's colour is reset
        /// first, so when brick is null the old selection stays stored but loses its highlight.
        /// </summary>
        void SelectBrick(Brick brick)
        {
            if (Config.Instance.drawBrickHierarchy && selectedBrick != null)
            {
                selectedBrick.SetHierarchyColor(Config.Instance.deselectedColor);
            }

            if (brick == null)
            {
                return;
            }

            selectedBrick = brick;

            if (Config.Instance.drawBrickHierarchy)
            {
                selectedBrick.SetHierarchyColor(Config.Instance.selectedColor);
                selectedBrick.SetColor(Config.Instance.rootColor);

                DebugInfo.SetText("Connected: ", selectedBrick.connectedObjects.Count);
                DebugInfo.SetText("Closed: ", selectedBrick.occupiedNodes.Count);
                DebugInfo.SetText("child: ", selectedBrick.GetComponentsInChildren<Connectable>().Length);
                DebugInfo.SetText("nodes", selectedBrick.nodes);

                // Marks in blue the neighbours that DisconnectRootOrLargestGroup would cut this
                // brick away from.
                List<Connectable> roots = selectedBrick.GetRootedOrLargestConnectedObject();
                foreach (Connectable connectable in roots)
                {
                    Drawer.DrawPoint(connectable.transform.position, Color.blue, 10);
                }
            }
        }
    }
}
