/*
 * Builds the "Builder" scene. Kit creates the parts that build scenes share and returns the ones
 * needed later in Parts. Build then wires the brick spawner, builder manager, interface controls,
 * pause panel, ghost toggle, rotation buttons and the gradient and light controls onto the
 * returned canvas, orbit and picker. Build needs Kit to run first, because BuilderManager takes
 * kit.orbit and both rotation buttons call kit.picker. Panels that start hidden are switched
 * inactive only after their children are attached.
 */
using BuildingSystem;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>"Builder": free and guided building on the base plate, with the pause / save panel.</summary>
    static class BuilderSceneBuilder
    {
        /// <summary>
        /// Used both as the resource path suffix under "Geometry/" and as the base plate object's
        /// name.
        /// </summary>
        public const int BaseDesignId = 91405;

        public static void Build()
        {
            // The scene type goes to SceneLogger, which Kit adds.
            var kit = Kit(SceneLogger.SceneType.Build);
            var canvas = kit.canvas;
            var spawner = Add<BrickSpawner>("BrickSpawner", null, s =>
            {
                s.brickTypes = new[] { 3001, 3003, 3004 };
                s.brickColors = new[] { 21, 23, 24, 1 };
            });
            Add<BuilderManager>("BuilderManager", null, b => b.cameraOrbit = kit.orbit);

            // InterfaceControl sits on a panel under the canvas, with its own AudioSource that
            // doesn't play on awake.
            var control = Add<InterfaceControl>(Panel("InterfaceControl", canvas).gameObject);
            Add<AudioSource>(control.gameObject, a => a.playOnAwake = false);
            control.finishBuild = Clip("finish build");
            control.backClip = Clip("back");
            control.dropSound = Clip("drop");
            control.categoryColors = new[] { new Color(1f, 0.85f, 0.6f), new Color(0.7f, 0.85f, 1f), new Color(0.75f, 0.95f, 0.75f), new Color(0.9f, 0.9f, 0.9f), Color.white };
            control.buildItemIcon = At(Image("BuildItemIcon", canvas), -560, 290);
            control.itemBoard = At(Image("ItemBoard", canvas), -540, 290, 200, 120);
            // The top-right button labelled DONE calls control.nextUiFunction.
            At(Button("Next", canvas, control.nextUiFunction, "DONE"), 560, 290);
            // A half-transparent black overlay that starts inactive; Test_Start_End on the pause
            // plane receives it as its bg.
            var pauseBackground = FullScreen(Image("Pause Background", canvas, "dim", new Color(0, 0, 0, 0.5f)));
            pauseBackground.gameObject.SetActive(false);
            // The 600x400 pause plane holds Upload, Resume and Quit stacked at y 100, 0 and -100;
            // it is deactivated only after they are added.
            control.NextUiPlane = At(Image("NextUiPlane", canvas), 0, 0, 600, 400);
            Add<Test_Start_End>(control.NextUiPlane.gameObject, t => t.bg = pauseBackground.gameObject);
            var upload = At(Button("Upload", control.NextUiPlane.transform, control.Upload), 0, 100, 300, 80);
            // These fields are assigned by name through Fields.Set rather than directly.
            Fields.Set(control, "uploadButton", upload);
            Fields.Set(control, "uploadLabel", Text("Upload Label", upload.transform, "SAVE"));
            // LangaugeLocalize goes on the label Text object, found through
            // GetComponentInChildren.
            Add<LangaugeLocalize>(At(Button("Resume", control.NextUiPlane.transform, control.Resume, "RESUME"), 0, 0, 300, 80).GetComponentInChildren<Text>().gameObject);
            Add<LangaugeLocalize>(At(Button("Quit", control.NextUiPlane.transform, control.Quit, "QUIT"), 0, -100, 300, 80).GetComponentInChildren<Text>().gameObject);
            Add<AddPanlToEscpaceQuit>(control.NextUiPlane.gameObject);
            control.NextUiPlane.gameObject.SetActive(false);
            // Nothing in the code fades it, so it takes no presses.
            control.screenFader = FullScreen(Image("ScreenFader", canvas, null, Color.white));
            control.screenFader.raycastTarget = false;

            var ghost = Add<ModelGhost>("ModelGhost");
            // A bottom-right toggle with a GHOST label child; AddVoidPersistentListener calls
            // SetGhostByToggle without passing the new value.
            ghost.ghostToggle = At(Add<Toggle>(Image("Ghost Toggle", canvas).gameObject), 560, -290);
            Text("Ghost Label", ghost.ghostToggle.transform, "GHOST");
            UnityEventTools.AddVoidPersistentListener(ghost.ghostToggle.onValueChanged, ghost.SetGhostByToggle);

            var rotation = Add<RotationButtons>("RotationButtons");
            // Each rotation button gets two click listeners: picker.RotateBrick from the Button
            // helper, and the control's matching left or right handler added next.
            rotation.rotationButtonLeft = At(Button("Rotate Left", canvas, kit.picker.RotateBrick), -560, -290).gameObject;
            UnityEventTools.AddPersistentListener(rotation.rotationButtonLeft.GetComponent<Button>().onClick, control.OnLeftRotateButtonClicked);
            rotation.rotationButtonRight = At(Button("Rotate Right", canvas, kit.picker.RotateBrick), -440, -290).gameObject;
            UnityEventTools.AddPersistentListener(rotation.rotationButtonRight.GetComponent<Button>().onClick, control.OnRightRotateButtonClicked);
            // Both start inactive, so Game.Click reports them as not found until something shows
            // them.
            rotation.rotationButtonLeft.SetActive(false);
            rotation.rotationButtonRight.SetActive(false);

            Add<DeviceShakeDetector>("DeviceShakeDetector");
            Gradient(canvas);
        }

        /// <summary>The background gradients and the light, with the sliders and toggles that GredientUI answers.</summary>
        static void Gradient(RectTransform canvas)
        {
            // A full-screen texture backdrop that takes no presses and starts off, matching the
            // "Texture" toggle's initial isOn of false.
            var textureGradient = FullScreen(Image("Texture Gradient", canvas, "gradient"));
            textureGradient.raycastTarget = false;
            textureGradient.gameObject.SetActive(false);
            // The shader backdrop is a quad at z 60 scaled to 200 by 120, with its collider off so
            // it takes no physics hits.
            var shaderGradient = GameObject.CreatePrimitive(PrimitiveType.Quad);
            shaderGradient.name = "Shader Gradient";
            shaderGradient.GetComponent<Collider>().enabled = false;
            shaderGradient.transform.position = new Vector3(0, 0, 60);
            shaderGradient.transform.localScale = new Vector3(200, 120, 1);
            shaderGradient.GetComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Gradient")) { name = "Gradient" };
            var light = Add<Light>("Directional Light");
            light.transform.rotation = Quaternion.Euler(50, -30, 0);

            // The control panel sits at x 520, right of centre, and GredientUI gets the texture
            // backdrop, shader quad and light.
            var panel = At(Panel("Gradient", canvas), 520, 0);
            var ui = Add<GredientUI>(panel.gameObject, g => { g.textureGredient = textureGradient.gameObject; g.shaderGrediant = shaderGradient; g.light = light; });
            // The range and starting value are set before the listener is added, so setting the
            // initial value doesn't call GredientUI.
            void GradientSlider(string name, float min, float max, float value, UnityEngine.Events.UnityAction<float> call, float y)
                => UnityEventTools.AddPersistentListener(At(Add<Slider>(Panel(name, panel).gameObject, s => { s.minValue = min; s.maxValue = max; s.value = value; }), 0, y, 200, 40).onValueChanged, call);
            void GradientToggle(string name, bool isOn, UnityEngine.Events.UnityAction<bool> call, float y)
                => UnityEventTools.AddPersistentListener(At(Add<Toggle>(Image(name, panel).gameObject, t => t.isOn = isOn), 0, y, 60, 50).onValueChanged, call);
            // Sliders sit at y 150, 100 and 50, toggles at -10, -70 and -130; Game.Set reaches
            // them by name, so "set Light Intensity 4" sets that slider to 4.
            GradientSlider("Strength", 0, 1, 1, ui.SetStrength, 150);
            GradientSlider("Offset", -1, 1, 0, ui.SetOffset, 100);
            GradientSlider("Light Intensity", 0, 8, 1, ui.SetLightIntensity, 50);
            GradientToggle("Texture", false, ui.ToggleTexture, -10);
            GradientToggle("Shader", true, ui.ToggleShader, -70);
            GradientToggle("Light", true, ui.ToggleLight, -130);
        }

        /// <summary>
        /// The pieces Kit creates that the calling scene builder wires into its own components.
        /// </summary>
        public class Parts
        {
            public RectTransform canvas;
            public CameraOrbit orbit;
            public Picker picker;
            public Brick baseBrick;
        }

        /// <summary>What the build scenes share: camera, base, the building system, debug drawing and sound.</summary>
        public static Parts Kit(SceneLogger.SceneType sceneType)
        {
            var parts = new Parts();
            // Each build scene gets its own EscpaceQuit and SceneLogger, and the logger is told
            // which scene type it is in.
            Add<EscpaceQuit>("EscpaceQuit");
            Add<SceneLogger>("SceneLogger", null, l => l.sceneType = sceneType);
            parts.canvas = Canvas("Canvas");

            // The camera starts at (0, 10, -28) looking at the origin; the orbit holds a distance
            // of 30 within 6 to 40.
            var camera = MainCamera(new Vector3(0, 10, -28), Vector3.zero);
            camera.fieldOfView = 75;
            parts.orbit = Add<CameraOrbit>(camera.gameObject, o => { o.distance = 30; o.distanceMin = 6; o.distanceMax = 40; o.autoRotateSpeed = 1; });
            Add<TouchThumbnail>(camera.gameObject, t =>
            {
                // The thumbnail view is a 200x200 RawImage under the canvas that starts hidden.
                t.thumbnailGraphics = Add<RawImage>(Panel("Thumbnail", parts.canvas).gameObject);
                t.thumbnailGraphics.rectTransform.sizeDelta = new Vector2(200, 200);
                t.thumbnailGraphics.gameObject.SetActive(false);
                t.thumbnailMaterial = new Material(Shader.Find("Thumbnail")) { name = "Thumbnail" };
            });

            var ground = GameObject.CreatePrimitive(PrimitiveType.Plane);
            ground.name = "Ground";
            // A plane scaled 20 times in x and z serves as the ground.
            ground.transform.localScale = new Vector3(20, 1, 20);

            // The base plate is instantiated from the "Geometry/" resource, marked static, placed
            // at (6, 0, 6) and given a Brick that can't be picked up.
            var basePlate = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Geometry/" + BaseDesignId));
            basePlate.name = BaseDesignId.ToString();
            basePlate.isStatic = true;
            basePlate.transform.position = new Vector3(6, 0, 6);
            parts.baseBrick = Add<Brick>(basePlate, b => { b.pickable = false; b.materialID = 194; });

            // A disabled camera at (0, 6, -10) looking at the origin; ThumbnailCamera gets the
            // base plate as its model parent.
            var thumbnail = Add<Camera>("ThumbnailCamera", null, c => c.enabled = false);
            thumbnail.transform.position = new Vector3(0, 6, -10);
            thumbnail.transform.LookAt(Vector3.zero);
            Add<ThumbnailCamera>(thumbnail.gameObject, t => t.modelParent = basePlate);

            Add<InputManager>("InputManager");
            // The building system's managers are separate root objects; the picker lifts bricks by
            // 0.3 and connections use a distance of 1.
            parts.picker = Add<Picker>("Picker", null, p => p.pickupHeight = 0.3f);
            Add<ConnectionManager>("ConnectionManager", null, c => c.connectionDistance = 1);
            Add<BrickManager>("BrickManager");
            // Config sizes it to the despawn distance; it is off so that it reports no overlaps with carried bricks.
            var trigger = Add<BoxCollider>("DespawnTrigger", null, c => { c.isTrigger = true; c.enabled = false; });
            // Config receives the trigger and the colours for each brick state.
            Add<Config>("Config", null, c =>
            {
                c.despawnTrigger = trigger;
                c.unrootedColor = Color.red;
                c.rootedColor = Color.green;
                c.deselectedColor = Color.white;
                c.selectedColor = Color.yellow;
                c.rootColor = Color.blue;
                c.potentialPairColor = Color.magenta;
            });

            // Debug drawing shows over the scene but takes no presses.
            Add<Drawer>(Panel("Drawer", parts.canvas).gameObject, d => d.pointPrefab = EngineHost.Prefab("Point", go => go.AddComponent<Image>().raycastTarget = false));
            // The debug text takes no presses, and DebugInfo starts disabled.
            var debug = Add<DebugInfo>(Panel("DebugInfo", parts.canvas).gameObject, d => { d.text = Text("Debug Text", d.transform, ""); d.text.raycastTarget = false; });
            debug.enabled = false;
            // Two click clips and an AudioSource that doesn't play on awake.
            var click = Add<ClickSoundPlayer>("ClickSoundPlayer", null, c => c.clickSounds = new[] { Clip("click 1"), Clip("click 2") });
            Add<AudioSource>(click.gameObject, a => a.playOnAwake = false);
            return parts;
        }
    }
}
