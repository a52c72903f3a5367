/*
 * Drives a build tutorial. Bricks spawn one per stage, and the player must snap each into one of
 * several accepted poses while idle time triggers gesture hints. brickStage counts spawns, and
 * BrickInPlace checks a snapped brick against the targets for the current count. A match hides
 * that brick's ghost, shows the next ghost, spawns the next brick and locks the placed one. After
 * the last placement the camera auto-rotates until cameraRotateTime runs out. Then the build is
 * serialized into a persistent LXFMLData object and the guess scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using BuildingSystem;


public class TutorialManager : SingletonMono<TutorialManager>
{
    public BrickMoveGestureAnimation moveBrickAnimator;
    public BrickRotateGestureAnimation rotatebrickAnimator;
    public Animator rotateCameraAnimator;
    public Animator zoomCameraAnimator;

    public GameObject nextButton;


    public enum HintType
    {
        None,
        MoveBrick,
        RotateBrick,
        RotateCamera,
        ZoomCamera,
    }
    /// <summary>
    /// Selects which animation Hint plays when idle; changed through SetHintType so the outgoing
    /// animation is hidden.
    /// </summary>
    public HintType hintType;

    public Vector3 brickSpawnPosition;

    /// <summary>
    /// Idle timer counted up in Update. It is reset on pickup, set to -2 after a hint, and set to
    /// hintTime - 1.2 after a stage change, so the first hint comes 1.2 s later.
    /// </summary>
    float time;
    public float hintTime = 3;

    /// <summary>
    /// Number of bricks spawned by SpawnNextBrick, which is also the 1-based stage of the brick in
    /// play; its ghost sits at index brickStage - 1.
    /// </summary>
    int brickStage = 0;

    public int waitForBrickCount = 5;

    /// <summary>
    /// Counts down only while the camera auto-rotates; below zero, Update moves on to the guess
    /// scene.
    /// </summary>
    public float cameraRotateTime = 3;

    [HideInInspector]
    public GameObject lastBrick;

    void Awake()
    {
        // In the Guess stage nothing is spawned and the ghosts are left as they are.
        if (stage == Stage.Guess)
        {
            return;
        }
        time = hintTime - 1.2f;
        SpawnNextBrick();
        // Only the first ghost is left visible; later ghosts appear one at a time as bricks are
        // placed.
        for (int i = 1; i < ghostList.Length; i++)
        {
            ghostList[i].SetActive(false);
        }
    }

    void OnEnable()
    {
        Picker.OnBrickSnapped += OnBrickPlaced;
        CameraOrbit.OnCameraRotated += RotateCameraLearned;
        Picker.OnBrickPickedup += OnBrickPickup;
    }

    void OnDisable()
    {
        Picker.OnBrickSnapped -= OnBrickPlaced;
        CameraOrbit.OnCameraRotated -= RotateCameraLearned;
        Picker.OnBrickPickedup -= OnBrickPickup;
    }

    public enum Stage
    {
        Duck,
        Guess
    }
    public Stage stage;


    GameObject SpawnNextBrick()
    {
        // Post-increment: the case uses the old count, and brickStage is already advanced when the
        // brick spawns and when BrickInPlace later checks it. Calls past case 5 still increment
        // but return null.
        switch (brickStage++)
        {
            case 0:
                AnalyticWrapper.LogTimedEvent("Build Tutorial Stage 1");
                SetHintType(HintType.MoveBrick);
                return BrickSpawner.Instance.SpawnBrick(3021, 21, brickSpawnPosition);
            case 1:
                AnalyticWrapper.EndTimedEvent("Build Tutorial Stage 1");
                AnalyticWrapper.LogTimedEvent("Build Tutorial Stage 2");
                SetHintType(HintType.None);
                return BrickSpawner.Instance.SpawnBrick(3003, 24, brickSpawnPosition);
            case 2:
                AnalyticWrapper.EndTimedEvent("Build Tutorial Stage 2");
                AnalyticWrapper.LogTimedEvent("Build Tutorial Stage 3");
                SetHintType(HintType.RotateBrick);
                rotationIcon.SetActive(true);
                var brick = BrickSpawner.Instance.SpawnBrick(3001, 24, brickSpawnPosition, Quaternion.Euler(0, 90, 0));
                brick.GetComponent<Brick>().Rotate();
                return brick;
            case 3:
                AnalyticWrapper.EndTimedEvent("Build Tutorial Stage 3");
                AnalyticWrapper.LogTimedEvent("Build Tutorial Stage 4");
                SetHintType(HintType.None);
                return BrickSpawner.Instance.SpawnBrick(3021, 21, brickSpawnPosition);
            case 4:
                AnalyticWrapper.EndTimedEvent("Build Tutorial Stage 4");
                AnalyticWrapper.LogTimedEvent("Build Tutorial Stage 5");
                return BrickSpawner.Instance.SpawnBrick(3003, 24, brickSpawnPosition);
            case 5:
                AnalyticWrapper.EndTimedEvent("Build Tutorial Stage 5");
                SetHintType(HintType.RotateCamera);
                // The camera position normalized is the direction from the world origin to the
                // camera. The brick spawns 4 units from the origin on the opposite side, at height
                // 10. For example, a camera at (0, 5, -10) gives roughly (0, 10, 3.58).
                Vector3 cameraForward = Camera.main.transform.position.normalized;
                Vector3 position = new Vector3(-cameraForward.x * 4, 10, -cameraForward.z * 4);
                return BrickSpawner.Instance.SpawnBrick(3004, 24, position);
            default:
                break;
        }
        return null;
    }
    public void SpawnNewBrick()
    {
        // Spawns outside the stage sequence and leaves brickStage unchanged.
        BrickSpawner.Instance.SpawnBrick(3001, 1, brickSpawnPosition, Quaternion.identity);
    }

    void OnBrickPickup(Brick brick)
    {
        time = 0;
    }

    void OnBrickPlaced(Brick brick)
    {
        Debug.Log("[TutorialManager]  OnBrickPlaced 111");

        if (BrickInPlace(brick.transform))
        {
            Debug.Log("[TutorialManager]  OnBrickPlaced 222");

            // Hides the ghost of the brick just placed; ghostList must hold at least brickStage
            // entries.
            ghostList[brickStage - 1].SetActive(false);
            if (brickStage < ghostList.Length)
            {
                ghostList[brickStage].SetActive(true);
            }
            // SpawnNextBrick increments brickStage before the check below. Placing the sixth brick
            // calls it with 6, which spawns nothing and leaves 7, so the tutorial ends.
            SpawnNextBrick();
            brick.pickable = false;
            if (brickStage == 7)
            {
                OnLastBrickPlaced();
            }
        }
    }

    public void OnLastBrickPlaced()
    {
        // Assigned directly rather than through SetHintType, so no animation is deactivated and
        // the timer is not reset.
        hintType = HintType.None;
        CameraOrbit.Instance.autoRotate = true;
    }

    public GameObject[] ghostList;

    public Sprite buildSprite;

    public GameObject rotationIcon;

    /// <summary>
    /// Each stage accepts a few position and rotation pairs, and a brick matches only if both fit
    /// the same pair. For example, a stage 1 brick at (1.2, 0.3, 0.4) with rotation (0, 180, 0) is
    /// rejected. Counts outside 1 to 6 always return false.
    /// </summary>
    bool BrickInPlace(Transform transform)
    {
        Vector3 position = transform.position;
        Quaternion rotation = transform.rotation;
        
        switch (brickStage)
        {
            case 1:
                // The rotation is a Quaternion, so the Quaternion overload applies: the rotation
                // must be within 1 degree of the target angles, however its Euler angles read.
                if (Fit(position, new Vector3(1.2f, 0.3f, 0.4f)) && Fit(rotation, new Vector3(0, 0, 0))) return true;
                if (Fit(position, new Vector3(-0.4f, 0.3f, -0.4f)) && Fit(rotation, new Vector3(0, 180, 0))) return true;
                break;
            case 2:
                if (Fit(position, new Vector3(0.4f, 0.6f, 0.4f)) && Fit(rotation, new Vector3(0, 0, 0))) return true;
                if (Fit(position, new Vector3(0.4f, 0.6f, -0.4f)) && Fit(rotation, new Vector3(0, 90, 0))) return true;
                if (Fit(position, new Vector3(-0.4f, 0.6f, -0.4f)) && Fit(rotation, new Vector3(0, 180, 0))) return true;
                if (Fit(position, new Vector3(-0.4f, 0.6f, 0.4f)) && Fit(rotation, new Vector3(0, 270, 0))) return true;
                break;
            case 3:
                if (Fit(position, new Vector3(1.2f, 1.6f, 0.4f)) && Fit(rotation, new Vector3(0, 0, 0))) return true;
                if (Fit(position, new Vector3(-1.2f, 1.6f, -0.4f)) && Fit(rotation, new Vector3(0, 180, 0))) return true;
                break;
            case 4:
                if (Fit(position, new Vector3(2f, 2.56f, 0.4f)) && Fit(rotation, new Vector3(0, 0, 0))) return true;
                if (Fit(position, new Vector3(0.4f, 2.56f, -0.4f)) && Fit(rotation, new Vector3(0, 180, 0))) return true;
                break;
            case 5:
                if (Fit(position, new Vector3(1.2f, 2.88f, 0.4f)) && Fit(rotation, new Vector3(0, 0, 0))) return true;
                if (Fit(position, new Vector3(1.2f, 2.88f, -0.4f)) && Fit(rotation, new Vector3(0, 90, 0))) return true;
                if (Fit(position, new Vector3(0.4f, 2.88f, -0.4f)) && Fit(rotation, new Vector3(0, 180, 0))) return true;
                if (Fit(position, new Vector3(0.4f, 2.88f, 0.4f)) && Fit(rotation, new Vector3(0, 270, 0))) return true;
                break;
            case 6:
                if (Fit(position, new Vector3(-1.2f, 2.56f, -0.4f)) && Fit(rotation, new Vector3(0, 90, 0))) return true;
                if (Fit(position, new Vector3(-1.2f, 2.56f, 0.4f)) && Fit(rotation, new Vector3(0, 270, 0))) return true;
                break;
        }

        return false;
    }

    /// <summary>
    /// Quaternion.Angle gives the smallest angle between the two rotations, so a target of (0, 270,
    /// 0) also matches a brick whose angles read (0, -90, 0).
    /// </summary>
    bool Fit(Quaternion brick, Vector3 targetEuler)
    {
        Quaternion target = Quaternion.Euler(targetEuler);
        float angle = Quaternion.Angle(brick, target);
        return angle < 1.0f;
    }

    /// <summary>
    /// Positions fit within 0.1 units in any direction.
    /// </summary>
    bool Fit(Vector3 brick, Vector3 target)
    {
        return (brick - target).magnitude < 0.1f;
    }


    public void OnTutorialCompleted()
    {
        Debug.Log("[TutorialManager]  OnTutorialCompleted");
        // Saved right away so the onboarding flag persists even if the app stops soon after.
        PlayerPrefs.SetInt("hasCompletedOnboarding", 1);
        PlayerPrefs.Save();

        AnalyticWrapper.LogEvent("CompletedTutorial");
    }


    void Update()
    {
        time += Time.deltaTime;
        // With hintTime 3, a hint fires after 3 s idle, or 1.2 s after a stage change.
        if (time >= hintTime)
        {
            Hint();
        }

        if (CameraOrbit.Instance.autoRotate)
        {
            cameraRotateTime -= Time.deltaTime;
        }

        if (cameraRotateTime < 0)
        {
            // OnNextButtonClick destroys this object, so Update does not run again after this
            // call.
            OnNextButtonClick();
        }
    }

    void Hint()
    {
        // While a touch or mouse press is active, time is not reset, so the check repeats every
        // frame until release. Only MoveBrick, RotateCamera and ZoomCamera show an animation here.
        if (Input.touchCount > 0 || Input.GetMouseButton(0))
        {
            return;
        }
        switch (hintType)
        {
            case HintType.MoveBrick:
                HintMoveBrick();
                break;

            case HintType.RotateCamera:
                HintRotateCamera();
                break;
            case HintType.ZoomCamera:
                HintZoomCamera();
                break;
        }
        // The next hint then needs hintTime + 2 seconds, for example 5 s with hintTime 3.
        time = -2;
    }

    void HintMoveBrick()
    {
        moveBrickAnimator.gameObject.SetActive(true);
        moveBrickAnimator.Play();
    }

    void HintRotateBrick()
    {
        rotatebrickAnimator.gameObject.SetActive(true);
        rotatebrickAnimator.Play();
    }

    void HintRotateCamera()
    {
        // The camera hints are only activated; unlike the brick hints, Play is not called.
        rotateCameraAnimator.gameObject.SetActive(true);
    }

    void HintZoomCamera()
    {
        zoomCameraAnimator.gameObject.SetActive(true);
    }

    void RotateCameraLearned()
    {
        // Clears the hint only while camera rotation is the current hint, ignoring rotations at
        // other stages.
        if (hintType == HintType.RotateCamera)
        {
            SetHintType(HintType.None);
        }
    }

    public void OnNextButtonClick()
    {
        AnalyticWrapper.LogEvent("CompletedTutorialBuild");
        // LoadScene finishes on a later frame, so BrickManager and this object are still usable in
        // the lines below.
        SceneManager.LoadScene("OnBoardingGuess");

        if (FindObjectOfType<LXFMLData>() == null)
        {
            // On an object of its own that outlives this scene, since the manager is destroyed below.
            DontDestroyOnLoad(new GameObject("LXFMLData").AddComponent<LXFMLData>());
        }
        LXFMLData.Instance.buildSprite = buildSprite;
        // Serializes the bricks returned by GetNonExcludedBrick into the string the next scene
        // reads.
        LXFMLData.Instance.lxfmlData = LxfmlSaver.GenerateString(BrickManager.Instance.GetNonExcludedBrick());

        Destroy(gameObject);
    }

    public void QuitToMenu()
    {
        // Leaves without saving the build or setting the onboarding flag.
        AnalyticWrapper.LogEvent("QuitTutorialBuild");
        SceneManager.LoadScene("Choose");
        print("=================");
    }


    /// <summary>
    /// Switches on the old value to hide the outgoing hint before assigning the new one. Leaving
    /// RotateCamera also unsubscribes RotateCameraLearned until OnEnable subscribes it again. The
    /// timer reset makes the new hint appear 1.2 s later.
    /// </summary>
    void SetHintType(HintType hintType)
    {
        switch (this.hintType)
        {
            case HintType.MoveBrick:
                moveBrickAnimator.gameObject.SetActive(false);
                break;
            case HintType.RotateBrick:
                rotatebrickAnimator.gameObject.SetActive(false);
                break;
            case HintType.RotateCamera:
                rotateCameraAnimator.gameObject.SetActive(false);
                CameraOrbit.OnCameraRotated -= RotateCameraLearned;
                break;
            case HintType.ZoomCamera:
                zoomCameraAnimator.gameObject.SetActive(false);
                break;
        }
        this.hintType = hintType;
        time = hintTime - 1.2f;
    }
}
