/*
 * Builds the guessing-game scene and returns its GuessManager. It sets up audio, an AnimManager, a
 * camera with orbit control and drag and pinch recognizers, and a ground plane, then creates the
 * UI on one canvas and stores each piece in GuessManager's fields. The tutorial flag changes only
 * the logger's scene type and GuessManager.tutorial. TutorialSceneBuilder.BuildGuess reuses this
 * with true. Objects are created in drawing order: the input-blocking panels come before the
 * buttons that must stay pressable, and the cursor comes last.
 */
using LEGO;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>"Playback", the guessing game: a preset model builds up against the timer; pick its item.</summary>
    static class PlaybackSceneBuilder
    {
        /// <summary>
        /// This parameterless form matches the delegate that SceneRegistry registers for
        /// "Playback", and it discards the returned manager.
        /// </summary>
        public static void Build() => Build(false);

        public static GuessManager Build(bool tutorial)
        {
            Add<EscpaceQuit>("EscpaceQuit");
            Add<SceneLogger>("SceneLogger", null, l => l.sceneType = tutorial ? SceneLogger.SceneType.TutorialGuess : SceneLogger.SceneType.Guess);
            var canvas = Canvas("Canvas");

            var go = Object("GuessManager");
            Add<AudioSource>(go, a => a.playOnAwake = false);
            var anim = Add<AnimManager>(go, a =>
            {
                // Each click sound plays through a copy of this prefab's AudioSource, which has
                // playOnAwake off so it stays silent until triggered.
                a.audioPrefab = EngineHost.Prefab("BrickClick", p => p.AddComponent<AudioSource>().playOnAwake = false);
                a.clickSounds.Add(Clip("brick click"));
            });
            var camera = MainCamera(new Vector3(0, 14, -14), Vector3.zero);
            // The camera control gets the AnimManager made just above, so that object must be
            // created first.
            var control = Add<SimplifiedCameraControl>(camera.gameObject, c => c._main = anim);
            Add<DragRecognizer>(camera.gameObject);
            Add<PinchRecognizer>(camera.gameObject);
            var ground = GameObject.CreatePrimitive(PrimitiveType.Plane);
            ground.name = "Ground";
            // A Unity plane primitive is 10 by 10 units, so scaling it by 5 gives a 50 by 50
            // ground.
            ground.transform.localScale = new Vector3(5, 1, 5);

            var guess = Add<GuessManager>(go, g =>
            {
                g.tutorial = tutorial;
                g.camControl = control;
                g.plane = ground.GetComponent<MeshRenderer>();
                g.categoryColors = new[] { Color.white, Color.white, Color.white, Color.white };
                g.starSound = Clip("star");
                g.noise = Clip("noise");
                g.error = Clip("error");
                g.finish = Clip("finish");
                g.backClip = Clip("back");
            });
            guess.processBarCore = At(Image("TimeBar", canvas, "time bar"), 0, 320, 800, 20);
            guess.options = new Button[4];
            for (int i = 0; i < guess.options.Length; i++)
            {
                // The x position is -450 + 300 * i, which gives -450, -150, 150 and 450: four
                // options 300 apart, centred on 0. The option frame is the button stored in
                // guess.options, and the answer image inside it has a button of its own.
                var option = At(Add<Button>(Image("Option " + (i + 1), canvas, "option frame").gameObject), -450 + 300 * i, -250, 220, 220);
                var answer = At(Image("Answer " + (i + 1), option.transform), 0, 0, 200, 200);
                Add<Button>(answer.gameObject);
                Add<UIImageSaturationAnimation>(option.gameObject);
                Add<Animation>(option.gameObject);
                guess.options[i] = option;
            }
            guess.clock = Image("Clock", canvas, "clock");
            guess.TimesUp = Text("Times Up", canvas, "TIME'S UP");
            Add<LangaugeLocalize>(guess.TimesUp.gameObject);
            // The red cover lies over the options.
            guess.wrongChoiceCover = At(Image("WrongCover", canvas, "red cover"), 0, -250, 1280, 260);
            guess.wrongIcon = Image("WrongIcon", canvas, "wrong");
            guess.correctPanel = At(Image("CorrectPanel", canvas), 0, 120, 500, 200);
            guess.correctIcon = Image("CorrectIcon", guess.correctPanel.transform, "correct");
            guess.correctText = Text("Points", guess.correctPanel.transform, "");
            // Both star rows start fully transparent (alpha 0), so they are invisible until the
            // result shows them.
            guess.stars = Stars(canvas, "Star", "star", new Color(1, 1, 1, 0));
            guess.starsFail = Stars(canvas, "Empty Star", "empty star", new Color(1, 1, 1, 0));

            // Turned on to block every press below the exit and the arrow while the result plays out.
            guess.uploadingPanel = FullScreen(Image("UploadingPanel", canvas));
            guess.uploadingPanel.raycastTarget = false;
            // It is created after the uploading panel, so it sits above that panel and stays
            // pressable while the panel blocks input.
            guess.ExitBtn = At(Button("Exit", canvas, guess.OnCancelGuess), -560, 290).gameObject;
            // Escape triggers the same OnCancelGuess handler as the button. The listener is added
            // as a persistent one, so it is stored on the event rather than added at run time.
            Add<AddPanlToEscpaceQuit>(guess.ExitBtn, p => UnityEventTools.AddPersistentListener(p.ExecuteAction, guess.OnCancelGuess));
            var arrow = At(Button("Arrow", canvas, guess.OnCompletedGuess), 560, -290);
            guess.greyArrow = arrow.GetComponent<Image>();
            guess.greyArrow.sprite = Sprite.Placeholder("grey arrow");
            // The arrow keeps its button but swaps its sprite and starts transparent and inactive,
            // so it cannot be pressed until the round turns it on.
            guess.greyArrow.color = new Color(1, 1, 1, 0);
            Add<AddPanlToEscpaceQuit>(arrow.gameObject, p => UnityEventTools.AddPersistentListener(p.ExecuteAction, guess.OnCompletedGuess));
            arrow.gameObject.SetActive(false);

            var gauge = At(Panel("StarGauge", canvas), 0, 250, 400, 100);
            Add<Slider>(gauge.gameObject);
            Add<CanvasGroup>(gauge.gameObject);
            guess.starGauge = Add<StarGauge>(gauge.gameObject, s =>
            {
                s.starPrefab = Image("Flying Star", gauge, "star");
                s.starTarget = Image("Star Target", gauge, "star");
                // Unlike the result stars, these three gauge stars are white and opaque from the
                // start.
                s.stars = Stars(gauge, "Gauge Star", "star", Color.white);
            });
            guess.unlockBrickAnimation = ChooseSceneBuilder.UnlockAnimation(canvas, UnlockBrickAnimation.AnimationType.Guess);

            guess.loader = ChooseSceneBuilder.Loader("Loader", canvas);
            // It is full-screen, opaque white, and starts over everything created before it.
            guess.screenFader = FullScreen(Image("ScreenFader", canvas, null, Color.white));
            // The code turns the first fader's block off and never turns the second one's on.
            guess.screenFader2 = FullScreen(Image("ScreenFader2", canvas, null, new Color(1, 1, 1, 0)));
            guess.screenFader2.raycastTarget = false;
            // With raycastTarget off, the cursor image never catches the presses it sits over.
            // Being created last, it draws above the rest of the canvas.
            Add<GUIFollowCursor>(Image("Cursor", canvas, "cursor").gameObject).GetComponent<Image>().raycastTarget = false;
            return guess;
        }

        /// <summary>
        /// Creates three images named with the suffixes 1 to 3, each with its own non-autoplaying
        /// AudioSource so that each star can play its own sound.
        /// </summary>
        static Image[] Stars(Transform parent, string name, string sprite, Color color)
        {
            var stars = new Image[3];
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i] = Image(name + " " + (i + 1), parent, sprite, color);
                Add<AudioSource>(stars[i].gameObject, a => a.playOnAwake = false);
            }
            return stars;
        }
    }
}
