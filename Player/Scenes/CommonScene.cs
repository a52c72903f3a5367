/*
 * Creates the objects that persist across scenes: a sprite library for three answer categories,
 * several manager components, the ad SDK with its loading hint, background music, game setup, and
 * an AWSAPI object carrying an on-screen message banner. Some steps depend on earlier ones. The
 * loading-hint and music prefabs are made first so that the CytarenSdk and backgroundMusic setup
 * lambdas can refer to them. The banner's canvas, image and text are also created before their
 * references are written into the private fields of APIMessageCanvas.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>"Common" (loaded additively by the splash): the objects kept across scenes that the other
    /// scenes find through their singletons.</summary>
    static class CommonScene
    {
        /// <summary>
        /// Each name becomes one placeholder sprite through Sprites, so these arrays fix both the
        /// count and the order of each category's sprites.
        /// </summary>
        public static readonly string[] Animals = { "Cat", "Elephant", "Fox", "Tiger", "Lion", "Frog", "Duck" };
        public static readonly string[] Things = { "Car", "Lamp", "Tree", "Rocket", "Cactus", "Truck" };
        public static readonly string[] Buildings = { "House", "Tower", "Castle", "Barn", "Greenhouse", "Temple" };

        /// <summary>
        /// Select keeps the input order, so the sprite at index i stands for the name at index i.
        /// For example, s.animals[2] belongs to "Fox".
        /// </summary>
        static Sprite[] Sprites(string[] names) => names.Select(Sprite.Placeholder).ToArray();

        public static void Build()
        {
            Player.Build.Add<SpriteLibrary>("SpriteLibrary", null, s =>
            {
                // There is one entry per category, and each gives a resources folder and a display
                // colour.
                s.categoryList = new[]
                {
                    new SpriteLibrary.CategoryDirectory { category = Category.Animals, resourceFolderPath = "Answers/Animals", Color = new Color(0.96f, 0.6f, 0.2f) },
                    new SpriteLibrary.CategoryDirectory { category = Category.Things, resourceFolderPath = "Answers/Things", Color = new Color(0.25f, 0.55f, 0.9f) },
                    new SpriteLibrary.CategoryDirectory { category = Category.Buildings, resourceFolderPath = "Answers/Buildings", Color = new Color(0.35f, 0.75f, 0.35f) },
                };
                s.animals = Sprites(Animals);
                s.things = Sprites(Things);
                s.buildings = Sprites(Buildings);
            });
            Player.Build.Add<ModelDataManager>("ModelDataManager");
            Player.Build.Add<LXFMLData>("LXFMLData");
            Player.Build.Add<ProgressionManager>("ProgressionManager");
            Player.Build.Add<ThreadManager>("ThreadManager");
            Player.Build.Add<EscpaceQuit>("EscpaceQuit");

            // The prefab must exist before the CytarenSdk lambda below runs, because that lambda
            // reads its LoadingVideoAdsProcess component.
            var loadingHint = EngineHost.Prefab("LoadingVideoAds", go =>
            {
                var process = go.AddComponent<LoadingVideoAdsProcess>();
                // The text is parented under the loading_ads panel rather than the prefab root, so
                // it is shown and hidden together with that panel.
                process.loading_ads = Player.Build.Panel("Loading Ads", go.transform, false).gameObject;
                process.loading_result = Player.Build.Text("Loading Result", process.loading_ads.transform, "The Video is Loading...").gameObject;
            });
            Player.Build.Add<CytarenSdk>("CytarenSdk", null, sdk =>
            {
                sdk.CurrentSdkType = AdSdkType.ERSANSAN;
                sdk.loadingAdPref = loadingHint.GetComponent<LoadingVideoAdsProcess>();
            });

            // The prefab holds a looping AudioSource with the "music" clip. backgroundMusic
            // receives the prefab itself, not a playing source.
            var music = EngineHost.Prefab("Music", go => Player.Build.Add<AudioSource>(go, a => { a.clip = Player.Build.Clip("music"); a.loop = true; }));
            Player.Build.Add<backgroundMusic>("BackgroundMusic", null, b => b.Music = music);
            Player.Build.Add<GameSetup>("GameSetup", null, g => g.masterMixer = Player.Build.Mixer);

            var aws = Player.Build.Add<AWSAPI>("AWSAPI");
            var canvas = Player.Build.Canvas("APIMessageCanvas");
            // The false argument keeps the canvas's local layout rather than its world position
            // when it moves under the AWSAPI object.
            canvas.SetParent(aws.transform, false);
            var banner = Player.Build.Image("Banner", canvas);
            // The banner's width is copied from the canvas width at build time, and its height is
            // fixed at 80.
            banner.rectTransform.sizeDelta = new Vector2(canvas.sizeDelta.x, 80);
            var text = Player.Build.Text("Message", banner.transform, "");
            var messages = Player.Build.Add<APIMessageCanvas>(canvas.gameObject);
            // These fields are set by name through reflection. A misspelled name throws
            // MissingFieldException while the scene is being built, not later.
            Fields.Set(messages, "rt", banner.rectTransform);
            Fields.Set(messages, "canvasRect", canvas);
            Fields.Set(messages, "text", text);
            Fields.Set(messages, "background", banner);
            Fields.Set(messages, "errorColor", new Color(0.85f, 0.2f, 0.2f));
            Fields.Set(messages, "warningColor", new Color(0.95f, 0.75f, 0.2f));
            aws.messageCanvas = messages;
        }
    }
}
