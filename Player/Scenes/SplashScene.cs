using UnityEngine;

namespace Player
{
    /// <summary>"Splash", the first scene of the build: the splash model and the camera that shows it.</summary>
    static class SplashScene
    {
        public static void Build()
        {
            Player.Build.MainCamera(new Vector3(0, 4, -9), new Vector3(0, 1.5f, 0));
            Player.Build.Add<LEGO.Splash>("Splash Manager");
            Player.Build.Add<TurnChooseScene>("TurnChooseScene");
        }
    }
}
