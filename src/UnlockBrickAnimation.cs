/*
 * Plays a reveal of the newly unlocked brick: a gift box appears, the brick rises on an elevator,
 * then the box shrinks away. DOTween completion callbacks only set the state field, and Update
 * polls that state to start the next step, so each step runs once per state change. Profile skips
 * the box pop-in, Guess adds it and doubles the brick's size at the end. Test mode loops any
 * unlockable brick for tuning the scale. Completion clears ProgressionManager.newlyUnlockedBrickId
 * and raises OnAnimationCompleted.
 */
using BuildingSystem;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UnlockBrickAnimation : MonoBehaviour
{
    public enum AnimationType
    {
        Profile,
        Guess,
        Test
    }
    /// <summary>
    /// Each step sets the next state at once, so Update's polled cases (boxShown, brickGoneUp,
    /// animationCompleting) fire a single time.
    /// </summary>
    private enum State
    {
        showingBox,
        boxShown,
        boxOpening,
        boxOpened,
        brickGoingUp, 
        brickGoneUp,
        boxHiding,
        boxHidden,
        brickScaling,
        animationCompleting,
        animationCompleted,
    }
    public GameObject giftBoxObject;
    public Image giftBox;
    public GameObject brickTransform;
    [HideInInspector]
    public GameObject brick;
    public GameObject elevator;
    public float brickScale = .9f;
    public float boxOpenTime = 1;
    public float elevatorStart = -1.5f;
    public float elevatorEnd = .5f;

    public float elevatorStartTime = 1;

    public AnimationType animationType;
    /// <summary>
    /// Defaults to showingBox, the first value, which Update ignores, so nothing runs until Play or
    /// Test.
    /// </summary>
    State state;
    Vector3 elevatorStartPosition;
    Vector3 elevatorEndPosition;


    public event Action OnAnimationStarted;
    public event Action OnAnimationCompleted;

    [Header("Debug")]
    public int testBrickIndex;
    public float Scale;
    private int lastIndex;
    void Start()
    {
        // Only y changes between the two elevator positions; x and z come from the elevator's
        // current local position.
        elevatorStartPosition = new Vector3(elevator.transform.localPosition.x, elevatorStart, elevator.transform.localPosition.z);
        elevatorEndPosition = new Vector3(elevator.transform.localPosition.x, elevatorEnd, elevator.transform.localPosition.z);
        if (animationType == AnimationType.Guess)
            Play();


        if (animationType == AnimationType.Test)
            Test();
    }

    void Update()
    {
        // Test mode never reaches the switch below; each time the elevator finishes, Test resets
        // and replays it.
        if (animationType == AnimationType.Test)
        {
            if (state == State.brickGoneUp)
            {
                Test();
            }
            return;
        }
        switch (state)
        {                
            case State.boxShown:                
                OpenBox();
                break;
            case State.brickGoneUp:
                OnBrickGoneUp();
                break;
            case State.animationCompleting:
                OnAnimationComplete();
                break;
        }
    }

    public void Play()
    {

        // With no newly unlocked brick, Play neither raises OnAnimationStarted nor changes state.
        if (ProgressionManager.newlyUnlockedBrickId == null)
            return;

        OnAnimationStarted?.Invoke();
        switch (animationType)
        {
            case AnimationType.Profile:
                OpenBox();
                break;
            case AnimationType.Guess:
                ShowBox();
                break;
        }
    }

    void ShowBox()
    {
        gameObject.SetActive(true);
        state = State.showingBox;
        giftBox.transform.localScale = Vector3.zero;
        giftBox.transform.DOScale(1, 1)
            .OnComplete(() => { state = State.boxShown; });

    }

    public void OpenBox()
    {
        // Leaving boxShown here keeps Update from calling OpenBox again on the next frame.
        state = State.boxOpening;
        gameObject.SetActive(true);
        giftBoxObject.SetActive(true);
        brick = BrickSpawner.LoadBrickModel(ProgressionManager.newlyUnlockedBrickId, 1, 5);
        float brickSize = brick.CenterObject();
        brick.transform.SetParent(elevator.transform, false);
        // Layer 5 is Unity's built-in UI layer.
        brick.layer = 5;
        elevator.transform.localPosition = elevatorStartPosition;

        // The brick is scaled to a fixed size. Example: brickSize 2 and brickScale 0.9 give scale
        // 0.45, so the brick appears 0.9 units in size whatever its model's size.
        float scale =( 1f/brickSize) * brickScale;
        elevator.transform.localScale = new Vector3(scale, scale, scale);           
        StartCoroutine(StartElevator());
    }

    IEnumerator StartElevator()
    {        
        state = State.boxOpening;
        yield return new WaitForSeconds(boxOpenTime);
        // The rise takes 1 s after a wait of boxOpenTime.
        state = State.brickGoingUp;
        elevator.transform.DOLocalMove(elevatorEndPosition, 1)
            .OnComplete(() => { state = State.brickGoneUp; });

        yield break;
    }

    void OnBrickGoneUp()
    {
        // Moves the brick 10 units toward negative world z, once, before the box starts shrinking.
        brick.transform.position -= new Vector3(0, 0, 10);
        // Set before the tweens start so Update does not repeat this method while they run.
        state = State.boxHiding;
        switch (animationType)
        {
            case AnimationType.Profile:
                giftBoxObject.transform.DOScale(0, 1)
                    .OnComplete(() => { state = State.animationCompleting; });
                break;
            case AnimationType.Guess:
                giftBoxObject.transform.DOScale(0, 1)
                    .OnComplete(() =>
                    {
                        state = State.brickScaling;
                        // Doubles whatever scale OpenBox computed, over one second.
                        elevator.transform.DOScale(elevator.transform.localScale * 2, 1)
                        .OnComplete(() => { state = State.animationCompleting; });                        
                    });
                break;
        }
    }

    private void OnAnimationComplete()
    {
        state = State.animationCompleted;
        // The brick has been shown, so the next Guess round's Start plays nothing.
        ProgressionManager.newlyUnlockedBrickId = null;
        OnAnimationCompleted?.Invoke();
    }

    void Test()
    {
        // The index wraps to 0 when out of range, and the brick is reloaded only when the index
        // changed since the last run.
        var unlockableBricks = ProgressionManager.GuessUnlockableBricks;
        if (testBrickIndex >= unlockableBricks.Count)
        {
            testBrickIndex = 0;
        }

        if (testBrickIndex != lastIndex && brick != null)
        {
            Destroy(brick);
            // Destroy acts at the end of the frame, so the reference is dropped here for the
            // reload below.
            brick = null;
        }
        if (brick == null)
        {
            brick = BrickSpawner.LoadBrickModel(unlockableBricks[testBrickIndex], 1, 5);
        }
        float brickSize = brick.CenterObject();
        lastIndex = testBrickIndex;
        brick.transform.SetParent(elevator.transform, false);
        brick.layer = 5;
        elevator.transform.localPosition = elevatorStartPosition;
        // Recomputed on every loop, so the doubling in TestElevator does not build up across
        // loops.
        float scale = (1f / brickSize) * brickScale;
        Scale = scale;
        elevator.transform.localScale = new Vector3(scale, scale, scale);
        TestElevator();
    }

    void TestElevator()
    {
        // brickGoingUp keeps Update from calling Test again until the move and scale tweens both
        // finish and set brickGoneUp.
        state = State.boxOpening;
        state = State.brickGoingUp;
        elevator.transform.DOLocalMove(elevatorEndPosition, .5f)
            .OnComplete(() => { elevator.transform.DOScale(elevator.transform.localScale * 2, .5f)
            .OnComplete(() => { state = State.brickGoneUp; }); 
            });
    }
}
