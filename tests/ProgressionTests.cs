using UnityEngine;
using Xunit;

public class ProgressionTests
{
    [Fact]
    public void StarsUnlockGuessBricksStageByStage()
    {
        TestWorld.Start();
        new GameObject("Progression").AddComponent<ProgressionManager>();

        // 14 stars pass stage 0 (2) and stage 1 (10), with 2 of the 15 of stage 2.
        ProgressionManager.SetStars(14);
        Assert.Equal(2, ProgressionManager.GetCurrentStarUnlockedBricks());
        Assert.Equal(2f / 15f, ProgressionManager.GetCurrentStageProgress(), 4);

        // 13 more complete stage 2: its brick is the newly unlocked one and progress moves one stage on.
        float progress = ProgressionManager.AddNewStars(13);
        Assert.Equal(ProgressionManager.GuessUnlockableBricks[2], ProgressionManager.newlyUnlockedBrickId);
        Assert.Equal(ProgressionManager.GuessUnlockableBricks[2], ProgressionManager.LastUnlockedBrick);
        Assert.Equal(1f - 2f / 15f, progress, 4);
        Assert.Equal(27, PlayerPrefs.GetInt("Stars"));

        // Within a stage nothing unlocks.
        ProgressionManager.AddNewStars(1);
        Assert.Null(ProgressionManager.newlyUnlockedBrickId);

        ProgressionManager.AddStarUnlockedBricks();
        Assert.Contains(ProgressionManager.GuessUnlockableBricks[2], ProgressionManager.UnlockedBricks);
        Assert.DoesNotContain(ProgressionManager.GuessUnlockableBricks[3], ProgressionManager.UnlockedBricks);
    }
}
