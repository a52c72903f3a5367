/*
 * Starts an analytics timed event for this scene's type when the object wakes and ends the same
 * event when it is destroyed. Build scenes also time a guided or an unguided event. The guess
 * scene logs a plain event, so nothing is ended for it on destroy.
 */
using UnityEngine;

public class SceneLogger : MonoBehaviour
{
    public SceneType sceneType;

    private void Awake()
    {
        switch (sceneType)
        {
            case SceneType.TutorialControl:
                AnalyticWrapper.LogTimedEvent("TutorialControl");
                break;
            case SceneType.TutorialBuild:
                AnalyticWrapper.LogTimedEvent("TutorialBuild");
                break;
            case SceneType.TutorialGuess:
                AnalyticWrapper.LogTimedEvent("TutorialGuess");
                break;
            case SceneType.Build:
                AnalyticWrapper.LogTimedEvent("BuildMode");
                // The guided flag is read again in OnDestroy, so it must keep its value for the
                // matching event to be ended.
                if (ItemsInterface.isGuidedMode)
                    AnalyticWrapper.LogTimedEvent("BuildModeGuided");
                else
                    AnalyticWrapper.LogTimedEvent("BuildModeUnguided");
                break;
            case SceneType.Guess:
                AnalyticWrapper.LogEvent("GuessMode");
                break;
        }
    }

    private void OnDestroy()
    {
        switch (sceneType)
        {
            case SceneType.TutorialControl:
                AnalyticWrapper.EndTimedEvent("TutorialControl");
                break;
            case SceneType.TutorialBuild:
                AnalyticWrapper.EndTimedEvent("TutorialBuild");
                break;
            case SceneType.TutorialGuess:
                AnalyticWrapper.EndTimedEvent("TutorialGuess");
                break;
            case SceneType.Build:
                AnalyticWrapper.EndTimedEvent("BuildMode");
                if (ItemsInterface.isGuidedMode)
                    AnalyticWrapper.EndTimedEvent("BuildModeGuided");
                else
                    AnalyticWrapper.EndTimedEvent("BuildModeUnguided");
                break;
        }
    }

    /// <summary>
    /// Set on each scene's object, and it picks which event names both switches use.
    /// </summary>
    public enum SceneType
    {
        TutorialControl,
        TutorialBuild,
        TutorialGuess,
        Build,
        Guess
    }


}
