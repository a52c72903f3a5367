/*
 * Keeps brick-unlock progress in static lists and in PlayerPrefs. The star total is stored under
 * "Stars", and each unlocked brick id is stored with the value 1. Awake fills the starting bricks,
 * the bricks unlocked by building and the bricks unlocked by stars, adds any ids already saved,
 * builds the star table and adds the bricks for stages already paid. It must therefore run before
 * the static helpers are used. Stars pay for stages in table order: stage i costs
 * starProgressionTable[i] once the earlier stages are paid, and completing it unlocks
 * GuessUnlockableBricks[i].
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ProgressionManager : SingletonMonoManager<ProgressionManager>
{
    public static int stars;

    public static string newlyUnlockedBrickId;

    /// <summary>
    /// Number of starting bricks, taken before any saved unlocks are added.
    /// </summary>
    public static int initialBrickNumber;

    /// <summary>
    /// Last id written by Unlock or AddNewStars.
    /// </summary>
    public static string LastUnlockedBrick
    {
        get
        {
            return PlayerPrefs.GetString("LastUnlockedBrick");
        }
    }

    public static List<string> UnlockedBricks;
    public static List<string> BuildUnlockableBricks;
    public static List<string> GuessUnlockableBricks;

    static List<int> starProgressionTable; //the number of stars need to unlock a level

    void Test()
    {
    }

    void Start()
    {
        Test();
    }

    void Awake()
    {
        UnlockedBricks = new List<string>();
        UnlockedBricks.Add("3001");
        UnlockedBricks.Add("3003");
        UnlockedBricks.Add("3010");
        UnlockedBricks.Add("3004");
        UnlockedBricks.Add("3005");
        UnlockedBricks.Add("3020");
        UnlockedBricks.Add("3022");
        UnlockedBricks.Add("3710");
        UnlockedBricks.Add("3023");
        UnlockedBricks.Add("3024");
        initialBrickNumber = UnlockedBricks.Count;

        BuildUnlockableBricks = new List<string>();
        BuildUnlockableBricks.Add("92946");
        BuildUnlockableBricks.Add("30503");
        BuildUnlockableBricks.Add("3298");
        BuildUnlockableBricks.Add("6143");
        BuildUnlockableBricks.Add("11211");
        BuildUnlockableBricks.Add("30236");
        BuildUnlockableBricks.Add("2450");
        BuildUnlockableBricks.Add("30414");
        BuildUnlockableBricks.Add("52107");
        BuildUnlockableBricks.Add("32028");
        BuildUnlockableBricks.Add("4150");
        BuildUnlockableBricks.Add("85984");
        // Ids saved as unlocked in an earlier session join the unlocked list here.
        foreach (string id in BuildUnlockableBricks)
        {
            AddIfUnlocked(id);
        }

        GuessUnlockableBricks = new List<string>();
        GuessUnlockableBricks.Add("3063");
        GuessUnlockableBricks.Add("3002");
        GuessUnlockableBricks.Add("3040");
        GuessUnlockableBricks.Add("14716");
        GuessUnlockableBricks.Add("4287");
        GuessUnlockableBricks.Add("15571");
        GuessUnlockableBricks.Add("3070");
        GuessUnlockableBricks.Add("3795");
        GuessUnlockableBricks.Add("4032");
        GuessUnlockableBricks.Add("3660");
        GuessUnlockableBricks.Add("2431");
        GuessUnlockableBricks.Add("3039");

        GuessUnlockableBricks.Add("3009");
        GuessUnlockableBricks.Add("3957");
        GuessUnlockableBricks.Add("3031");
        GuessUnlockableBricks.Add("3622");
        GuessUnlockableBricks.Add("3747");
        GuessUnlockableBricks.Add("50746");
        GuessUnlockableBricks.Add("3069");
        GuessUnlockableBricks.Add("2453");
        GuessUnlockableBricks.Add("87087");
        GuessUnlockableBricks.Add("2412");
        GuessUnlockableBricks.Add("2357");
        GuessUnlockableBricks.Add("3665");
        GuessUnlockableBricks.Add("2432");
        GuessUnlockableBricks.Add("3045");
        GuessUnlockableBricks.Add("4286");
        GuessUnlockableBricks.Add("3300");
        GuessUnlockableBricks.Add("6141");
        GuessUnlockableBricks.Add("47905");
        foreach (string id in GuessUnlockableBricks)
        {
            AddIfUnlocked(id);
        }
        // Costs never decrease, running from 2 stars for the first stage up to 200 for the last.
        starProgressionTable = new List<int>();
        starProgressionTable.Add(2);  //1 
        starProgressionTable.Add(10);   //2
        starProgressionTable.Add(15);   //3
        starProgressionTable.Add(20);  //4
        starProgressionTable.Add(25);   //5
        starProgressionTable.Add(30);   //6
        starProgressionTable.Add(35);  //7
        starProgressionTable.Add(35);  //8
        starProgressionTable.Add(35);  //9
        starProgressionTable.Add(35);  //10
        starProgressionTable.Add(35);  //11
        starProgressionTable.Add(35);  //12
        starProgressionTable.Add(35);  //13
        starProgressionTable.Add(35);  //14
        starProgressionTable.Add(35);  //15

        starProgressionTable.Add(35); //16
        starProgressionTable.Add(35); //17
        starProgressionTable.Add(35);  //18
        starProgressionTable.Add(35);  //19
        starProgressionTable.Add(35);  //20
        starProgressionTable.Add(35);  //21
        starProgressionTable.Add(35);  //22
        starProgressionTable.Add(45);  //23
        starProgressionTable.Add(55); //24
        starProgressionTable.Add(75);
        starProgressionTable.Add(100);
        starProgressionTable.Add(150);
        starProgressionTable.Add(175);
        starProgressionTable.Add(200);

        AddStarUnlockedBricks();
        // The manager object survives scene loads.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Gets the latest stars earned and add unlocked bricks
    /// </summary>
    public static void AddStarUnlockedBricks()
    {
        int earnedStar = PlayerPrefs.GetInt("Stars");

        // Costs never decrease, so once a stage can't be paid, no later stage can be either. With
        // 13 stars, 13 - 2 = 11 unlocks stage 0, then 11 - 10 = 1 unlocks stage 1, and 1 falls
        // short of 15.
        for (int i = 0; i < starProgressionTable.Count; i++)
        {
            if (earnedStar >= starProgressionTable[i])
            {
                earnedStar -= starProgressionTable[i];
                // Skips ids already in the list, such as ones restored from a saved flag.
                if (!UnlockedBricks.Contains(GuessUnlockableBricks[i]))
                {
                    UnlockedBricks.Add(GuessUnlockableBricks[i]);
                }
            }
        }
    }

    /// <summary>
    /// Gets the number of unlocked bricks earned in guess
    /// </summary>
    public static float GetCurrentStarUnlockedBricks()
    {
        int earnedStar = PlayerPrefs.GetInt("Stars");

        for (int i = 0; i < starProgressionTable.Count; i++)
        {
            if (earnedStar < starProgressionTable[i])
            {
                // Returns the number of completed stages. With 14 stars that is 2, and it is the
                // number of stages when all are done.
                return i;
            }
            else
                earnedStar -= starProgressionTable[i];
        }
        return starProgressionTable.Count;
    }

    /// <summary>
    /// Gets the progression of unlock in the current stage
    /// </summary>
    public static float GetCurrentStageProgress()
    {
        int earnedStar = PlayerPrefs.GetInt("Stars");

        for (int i = 0; i < starProgressionTable.Count; i++)
        {
            if (earnedStar < starProgressionTable[i])
            {
                // With 20 stars, 20 - 2 = 18 and 18 - 10 = 8, and 8 < 15 returns 8 / 15, about
                // 0.53 of stage 2.
                return (float)earnedStar / (float)starProgressionTable[i];
            }
            else
                earnedStar -= starProgressionTable[i];
        }
        // -1 means every stage is complete.
        return -1;
    }

    /// <summary>
    /// Adds new stars and check new unlocked brick, returns the new stages progress
    /// </summary>
    public static float AddNewStars(int newStar)
    {

        int earnedStar = PlayerPrefs.GetInt("Stars");
        // The new total is saved first, and earnedStar keeps the old total for the comparison
        // below.
        PlayerPrefs.SetInt("Stars", earnedStar + newStar);

        float newEarnedStar = earnedStar + newStar;

        // Past every stage, the stage is one beyond the last.
        int oldStageId = starProgressionTable.Count;
        float oldStageProgress = 0;

        // Finds the stage the old total had reached and the fraction of it already paid.
        for (int i = 0; i < starProgressionTable.Count; i++)
        {
            if (earnedStar < starProgressionTable[i])
            {
                oldStageId = i;
                oldStageProgress = (float)earnedStar / (float)starProgressionTable[i];
                break;
            }
            else
                earnedStar -= starProgressionTable[i];
        }

        int newStageId = starProgressionTable.Count;
        float newStageProgress = 0;
        // Default for a total past every stage: the last stage's brick.
        newlyUnlockedBrickId = GuessUnlockableBricks[starProgressionTable.Count - 1];

        for (int i = 0; i < starProgressionTable.Count; i++)
        {
            if (newEarnedStar < starProgressionTable[i])
            {
                newStageId = i;
                // The newest unlocked brick belongs to the last completed stage, i - 1. It is the
                // last stage's brick if newEarnedStar passes every stage.
                newlyUnlockedBrickId = i > 0 ? GuessUnlockableBricks[i - 1] : null;
                newStageProgress = newEarnedStar / starProgressionTable[i];
                break;
            }
            else
                newEarnedStar -= starProgressionTable[i];
        }

        // Crossing no stage boundary means nothing new. If several boundaries are crossed, only
        // the brick of the last completed stage is reported.
        if (newStageId == oldStageId)
        {
            newlyUnlockedBrickId = null;
        }

        if (newlyUnlockedBrickId != null)
        {
            AnalyticWrapper.LogEvent("Unlock From Star", new KeyValuePair<string, string>("Unlocked Brick", newlyUnlockedBrickId));
        }
        // The result, which may be null, is stored as the last unlocked brick.
        PlayerPrefs.SetString("LastUnlockedBrick", newlyUnlockedBrickId);
        // Returns the stages gained plus the change in fraction. Adding 5 to 10 stars: the old
        // total sits in stage 1 at 8/10 = 0.8, and the new total of 15 leaves 3 in stage 2, giving
        // 3/15 = 0.2. The result is 2 - 1 + 0.2 - 0.8 = 0.4, and GuessUnlockableBricks[1] is the
        // new brick.
        return newStageId - oldStageId + newStageProgress - oldStageProgress;
    }

    /// <summary>
    /// Adds a unlocked bricks
    /// </summary>
    public static void Unlock(string brickId)
    {
        // The saved flag persists across sessions, and CheckUnlocked and AddIfUnlocked both read
        // it.
        PlayerPrefs.SetInt(brickId, 1);
        PlayerPrefs.SetString("LastUnlockedBrick", brickId);
        if (!UnlockedBricks.Contains(brickId))
            UnlockedBricks.Add(brickId);
    }

    /// <summary>
    /// Returns true if the brick is unlocked
    /// </summary>
    public static bool CheckUnlocked(string brickId)
    {
        // An id that was never saved reads as 0, so it counts as locked.
        return PlayerPrefs.GetInt(brickId) == 1;
    }

    /// <summary>
    /// Adds to the saved total without working out stages, unlike AddNewStars.
    /// </summary>
    public static void AddStar(int stars)
    {
        int savedStar = PlayerPrefs.GetInt("Stars");
        PlayerPrefs.SetInt("Stars", savedStar + stars);
    }

    public static void AddIfUnlocked(string brickId)
    {
        if (PlayerPrefs.GetInt(brickId) == 1)
        {
            UnlockedBricks.Add(brickId);
        }
    }

    public static string GetUnlockableBrickId(int index)
    {
        // The index comes from ProfileInterface's group counter. An index past the end of the list
        // throws ArgumentOutOfRangeException.
        return BuildUnlockableBricks[index];
    }

    public static string GetRandomUnlockedBrickId()
    {
        // The integer Range excludes its upper bound, so any listed index can be picked.
        return UnlockedBricks[UnityEngine.Random.Range(0, UnlockedBricks.Count)];
    }

    public static void SetStars(int stars)
    {
        // Overwrites the saved total. The unlocked list changes only when AddStarUnlockedBricks
        // next runs.
        PlayerPrefs.SetInt("Stars", stars);
    }


}
