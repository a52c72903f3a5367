using UnityEngine;

namespace Player
{
    /// <summary>Registers a builder for each scene name the game loads: it creates what the scene file would hold.</summary>
    public static class SceneRegistry
    {
        public static void RegisterAll()
        {
            EngineHost.RegisterScene("Splash", SplashScene.Build);
            EngineHost.RegisterScene("Common", CommonScene.Build);
            EngineHost.RegisterScene("Choose", ChooseSceneBuilder.Build);
            EngineHost.RegisterScene("Builder", BuilderSceneBuilder.Build);
            EngineHost.RegisterScene("Playback", PlaybackSceneBuilder.Build);
            EngineHost.RegisterScene("OnboardingDuck", TutorialSceneBuilder.BuildDuck);
            EngineHost.RegisterScene("OnBoardingGuess", TutorialSceneBuilder.BuildGuess);
        }
    }
}
