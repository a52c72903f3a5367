/*
 * Builds the two tutorial scenes. BuildDuck reuses the builder scene's kit and adds a brick
 * spawner and a see-through copy of each brick in the Duck table. It then creates move and rotate
 * gesture hints that point at those copies and hands everything to a TutorialManager in the Duck
 * stage. The copies are built before the hints because the hints take ghosts[0] and ghosts[2].
 * BuildGuess reuses the Playback builder in tutorial mode and adds a disabled TutorialManager.
 */
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>The tutorial: "OnboardingDuck" (build the duck brick by brick) and "OnBoardingGuess" (guess it).</summary>
    static class TutorialSceneBuilder
    {
        /// <summary>Where each stage's brick goes, as BrickInPlace accepts it: design, colour, position, yaw.</summary>
        static readonly (int design, int material, Vector3 position, float yaw)[] Duck =
        {
            (3021, 21, new Vector3(1.2f, 0.32f, 0.4f), 0),
            (3003, 24, new Vector3(0.4f, 0.64f, 0.4f), 0),
            (3001, 24, new Vector3(1.2f, 1.6f, 0.4f), 0),
            (3021, 21, new Vector3(2f, 2.56f, 0.4f), 0),
            (3003, 24, new Vector3(1.2f, 2.88f, 0.4f), 0),
            (3004, 24, new Vector3(-1.2f, 2.56f, -0.4f), 90),
        };

        /// <summary>
        /// Loads the prefab at "Geometry/" plus the design number, applies the colour through
        /// BrickMaterials, and then sets alpha to 0.35. The colour is read after SetMaterial so its
        /// RGB values are kept. Reading renderer.material gives this instance its own material, so
        /// other bricks keep their alpha. A missing prefab makes Instantiate throw.
        /// </summary>
        static GameObject SeeThroughBrick(int design, int material, Vector3 position, float yaw)
        {
            var go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Geometry/" + design));
            BrickMaterials.Instance.SetMaterial(go, material);
            var renderer = go.GetComponent<Renderer>();
            var c = renderer.material.color;
            renderer.material.color = new Color(c.r, c.g, c.b, 0.35f);
            go.transform.position = position;
            // The yaw turns the brick only about the vertical axis; the last Duck entry uses 90
            // degrees.
            go.transform.rotation = Quaternion.Euler(0, yaw, 0);
            return go;
        }

        public static void BuildDuck()
        {
            var kit = BuilderSceneBuilder.Kit(SceneLogger.SceneType.TutorialBuild);
            var canvas = kit.canvas;
            // Colours 21 and 24 are the two materials that appear in the Duck table.
            Add<BuildingSystem.BrickSpawner>("BrickSpawner", null, s => { s.brickTypes = new[] { 3021 }; s.brickColors = new[] { 21, 24 }; });

            var go = Object("TutorialManager");
            // ghosts[i] is the copy for Duck[i], so ghostList follows the stage order of the
            // table.
            var ghosts = new GameObject[Duck.Length];
            for (int i = 0; i < Duck.Length; i++)
                ghosts[i] = SeeThroughBrick(Duck[i].design, Duck[i].material, Duck[i].position, Duck[i].yaw);

            var move = Add<BrickMoveGestureAnimation>(Panel("Move Hint", canvas, false).gameObject, m =>
            {
                m.UIObject = Image("Move Pointer", m.transform, "hand").gameObject;
                m.targetBrick = ghosts[0];
                // This extra hidden copy has the same design and colour as Duck[0] (3021, colour
                // 21), which matches its target, ghosts[0].
                m.ghostBrick = SeeThroughBrick(3021, 21, Vector3.zero, 0);
                m.ghostBrick.SetActive(false);
            });
            Add<Animator>(move.gameObject, a => a.events.Add(("BrickMove", 0.5f, "OnTouched")));
            var rotate = Add<BrickRotateGestureAnimation>(Panel("Rotate Hint", canvas, false).gameObject, r =>
            {
                r.UIObject = Image("Rotate Pointer", r.transform, "hand").gameObject;
                r.baseBrick = ghosts[2];
                // It matches Duck[2] (3001, colour 24), the brick that baseBrick ghosts[2] shows.
                r.ghostBrick = SeeThroughBrick(3001, 24, Vector3.zero, 0);
                r.ghostBrick.SetActive(false);
            });
            Add<Animator>(rotate.gameObject, a =>
            {
                a.events.Add(("BrickRotate", 0.5f, "OnTouched"));
                // The rotate hint lists one OnTouched event at 0.5 and then OnRotated at 1.5 and
                // at 2.5.
                a.events.Add(("BrickRotate", 1.5f, "OnRotated"));
                a.events.Add(("BrickRotate", 2.5f, "OnRotated"));
            });

            Add<TutorialManager>(go, t =>
            {
                t.stage = TutorialManager.Stage.Duck;
                t.brickSpawnPosition = new Vector3(0, 10, -8);
                t.ghostList = ghosts;
                t.moveBrickAnimator = move;
                t.rotatebrickAnimator = rotate;
                t.rotateCameraAnimator = Add<Animator>(Image("Rotate Camera Hint", canvas, "rotate camera").gameObject);
                t.rotateCameraAnimator.gameObject.SetActive(false);
                t.zoomCameraAnimator = Add<Animator>(Image("Zoom Camera Hint", canvas, "zoom camera").gameObject);
                t.zoomCameraAnimator.gameObject.SetActive(false);
                // The Skip button starts hidden, while the Menu button below is always shown.
                t.nextButton = At(Button("Skip", canvas, t.OnNextButtonClick), 560, -290).gameObject;
                t.nextButton.SetActive(false);
                At(Button("Menu", canvas, t.QuitToMenu), -560, 290);
                t.rotationIcon = Image("Rotation Icon", canvas, "rotate brick").gameObject;
                t.rotationIcon.SetActive(false);
                t.buildSprite = Sprite.Placeholder("Duck");
            });
        }

        public static void BuildGuess()
        {
            // Only the scene objects are needed here, so the returned GuessManager is not kept.
            PlaybackSceneBuilder.Build(true);
            // Found by GuessManager.OnCompletedGuess; it takes no part in the round, so it does not update.
            Add<TutorialManager>("TutorialManager", null, t =>
            {
                t.stage = TutorialManager.Stage.Guess;
                t.enabled = false;
            });
        }
    }
}
