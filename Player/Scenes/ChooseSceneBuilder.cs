using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>"Choose", the menu: build or guess, guided or free, category, items, profile and settings.</summary>
    static class ChooseSceneBuilder
    {
        public static void Build()
        {
            MainCamera(new Vector3(0, 0, -10), Vector3.zero);
            Add<EscpaceQuit>("EscpaceQuit");
            Add<LEGOSDKManager>("LEGOSDKManager");
            var canvas = Canvas("Canvas");
            var background = Image("Background", canvas, "bg0");

            var choose = Add<ChooseScene>(Panel("ChooseScene", canvas).gameObject);
            Add<AudioSource>(choose.gameObject, a => a.playOnAwake = false);
            choose.clickClip = Clip("click");
            choose.backclip = Clip("back");
            choose.background = background;
            choose.bgSprite = new[] { Sprite.Placeholder("bg0"), Sprite.Placeholder("bg1"), Sprite.Placeholder("bg2"), Sprite.Placeholder("bg3") };

            var main = choose.buildGuessInterface = Panel("BuildOrGuess", canvas, false);
            Button("Build", main, choose.ShowGuideModeOptions, "BUILD");
            Button("Guess", main, choose.LoadGuessing, "GUESS");
            choose.profileButton = Button("Profile", main, choose.ShowProfile);
            Button("Settings", main, choose.ShowSettings);

            var mode = choose.guideModeInterface = Panel("GuideMode", canvas, false);
            UnityEventTools.AddBoolPersistentListener(Button("Guided", mode, null, "GUIDED").onClick, choose.ChooseGuidedMode, true);
            UnityEventTools.AddBoolPersistentListener(Button("Free", mode, null, "FREE").onClick, choose.ChooseGuidedMode, false);

            var categories = choose.categoryInterface = Panel("Category", canvas, false);
            string[] names = { "Animals", "Things", "Buildings" };
            for (int i = 0; i < names.Length; i++)
                UnityEventTools.AddIntPersistentListener(Button(names[i], categories).onClick, choose.ChooseBuildCategory, i);

            choose.LoadPanl = Panel("LoadPanel", canvas, false).gameObject;
            Text("Loading", choose.LoadPanl.transform, "LOADING...");
            choose.itemInterface = Items(canvas, choose.LoadPanl);
            choose.profileInterface = Profile(canvas);
            choose.settingsInterface = Settings(canvas);

            // Registered with no action: while it shows, Escape goes back (ChooseScene) instead of quitting.
            choose.backButton = Button("Back", canvas, choose.Back).gameObject;
            Add<AddPanlToEscpaceQuit>(choose.backButton);
            choose.uploading = Image("Uploading", canvas);
            choose.uploading.gameObject.SetActive(false);
            choose.loader = Loader("Loader", canvas);
            choose.screenFader = Image("ScreenFader", canvas, null, Color.white);

            Add<DebugLoader>("DebugLoader");
            var brick = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Geometry/3003"));
            brick.name = "3003";
            Add<Sequences>("Sequences", null, s => s.target = brick.transform);
        }

        public static Loader Loader(string name, Transform parent)
            => Add<Loader>(Panel(name, parent).gameObject, l =>
            {
                l.loaderBackground = Image("LoaderBackground", l.transform);
                l.loaderCore = Image("LoaderCore", l.transform);
                l.loaderHint = Text("LoaderHint", l.transform, "");
            });

        static RectTransform Items(Transform canvas, GameObject loadPanel)
        {
            var panel = Panel("Items", canvas, false);
            var items = Add<ItemsInterface>(panel.gameObject);
            items.LoadPanl = loadPanel;
            items.overwriteInterface = Add<OverwriteInterface>(Panel("Overwrite", panel, false).gameObject);
            items.itemBoard = Panel("ItemBoard", panel).gameObject;
            Image("BoardTop", items.itemBoard.transform);
            Add<ScaleToScreenSize>(Image("BoardBottom", items.itemBoard.transform).gameObject);
            items.animals = Grid(panel, "Animal Items", "Animals Grid", CommonScene.Animals, items, items.Animals);
            items.things = Grid(panel, "Things Items", "Things Grid", CommonScene.Things, items, items.Things);
            items.buildings = Grid(panel, "Building Items", "Buildings Grid", CommonScene.Buildings, items, items.Building);
            return panel;
        }

        /// <summary>Group / scroll view / viewport / grid / item images, each with its lock overlay as child 0.</summary>
        static RectTransform Grid(Transform parent, string group, string gridName, string[] itemNames, ItemsInterface items, List<Image> list)
        {
            var viewport = Panel("Viewport", Panel("Scroll View", Panel(group, parent)));
            var grid = Panel(gridName, viewport);
            foreach (var itemName in itemNames)
            {
                if (itemName == "Duck") continue;
                var image = Image(itemName, grid, itemName);
                var locked = Image("Lock", image.transform, "Lock");
                Text(itemName + " Locked", locked.transform, "LOCKED");
                locked.gameObject.SetActive(false);
                UnityEventTools.AddObjectPersistentListener(Add<Button>(image.gameObject).onClick, items.OnItemClicked, image);
                list.Add(image);
            }
            return grid;
        }

        static RectTransform Settings(Transform canvas)
        {
            var panel = Panel("Settings", canvas, false);
            var settings = Add<SettingsInterface>(panel.gameObject);
            settings.masterMixer = Mixer;
            Fields.Set(settings, "sfxSlider", Slider("SFX", panel, settings.SetSFXVolume));
            Fields.Set(settings, "musicSlider", Slider("Music", panel, settings.SetMusicVolume));
            Fields.Set(settings, "rotationButton", Toggle("Rotation Button", "Show Rotation Button", panel, settings.SetRotationButton));
            Toggle("Audio", "Audio", panel, settings.SetAudio);
            UnityEventTools.AddPersistentListener(Button("Wipe", panel, null, "WIPE DATA").onClick, Add<WipeData>(panel.gameObject).Wipe);
            UnityEventTools.AddPersistentListener(Button("Policy", panel, null, "POLICY").onClick, Add<ShowPolicy>(panel.gameObject).Show);
            Add<VersionLabel>(panel.gameObject, v => v.label = Text("Version", panel, ""));
            return panel;
        }

        static Text Label(string text, Transform parent)
        {
            var label = Text(text + " Label", parent, text);
            Add<LangaugeLocalize>(label.gameObject);
            return label;
        }

        static Slider Slider(string name, Transform parent, UnityEngine.Events.UnityAction<float> call)
        {
            Label(name, parent);
            var slider = Add<Slider>(Panel(name + " Slider", parent).gameObject, s => { s.minValue = -8; s.maxValue = 0; });
            UnityEventTools.AddPersistentListener(slider.onValueChanged, call);
            return slider;
        }

        static Toggle Toggle(string name, string label, Transform parent, UnityEngine.Events.UnityAction<bool> call)
        {
            Label(label, parent);
            var toggle = Add<Toggle>(Image(name + " Toggle", parent).gameObject);
            var off = Add<ToggleOffImage>(Image("Off", toggle.transform, "toggle off").gameObject);
            off.gameObject.SetActive(false);
            UnityEventTools.AddPersistentListener(toggle.onValueChanged, call);
            UnityEventTools.AddPersistentListener(toggle.onValueChanged, off.OnValueChanged);
            return toggle;
        }

        static RectTransform Profile(Transform canvas)
        {
            var panel = Panel("Profile", canvas, false);
            panel.sizeDelta = new Vector2(1280, 720);
            var profile = Add<ProfileInterface>(panel.gameObject);
            profile.itemGroupColor = new Color(1f, 0.9f, 0.6f);
            profile.itemPanelPrefab = EngineHost.Prefab("ItemPanel", go =>
            {
                var panelTransform = go.AddComponent<RectTransform>();
                panelTransform.sizeDelta = new Vector2(180, 180);
                var bp = go.AddComponent<BuildPanel>();
                bp.groupBackground = Image("GroupBackground", go.transform);
                bp.groupBackground.gameObject.SetActive(false);
                bp.itemBackground = Image("ItemBackground", go.transform);
                bp.itemImage = Image("ItemImage", bp.itemBackground.transform);
                bp.modelMask = Image("ModelMask", Panel("ModelFrame", go.transform));
                bp.modelImage = Add<RawImage>(Panel("ModelImage", bp.modelMask.transform).gameObject);
                UnityEventTools.AddPersistentListener(Add<Button>(bp.modelImage.gameObject).onClick, bp.ShowAsFullscreen);
            });
            profile.brickUnlockPrefab = EngineHost.Prefab("UnlockBrickPanel", go =>
            {
                go.AddComponent<Image>();
                var unlock = go.AddComponent<ProfileUnlockBrickPanel>();
                unlock.brickTransform = Panel("Brick", go.transform).gameObject;
                unlock.giftBoxObject = Image("GiftBox", go.transform, "gift box").gameObject;
            });
            profile.itemScroll = Add<ScrollRect>(Panel("Scroll View", panel).gameObject);
            profile.tableContent = Panel("Table Content", Panel("Viewport", profile.itemScroll.transform));
            profile.itemScroll.content = profile.tableContent;
            Add<GridLayoutGroup>(profile.tableContent.gameObject, g => { g.constraint = GridLayoutGroup.Constraint.FixedColumnCount; g.constraintCount = 7; });
            Add<GridLayoutScaler>(profile.tableContent.gameObject, s => Fields.Set(s, "aspectRatio", 1f));
            profile.starProgress = Text("Star Progress", panel, "");
            profile.fullScreenImageParent = Panel("FullScreen", panel);
            profile.fullScreenImage = Add<RawImage>(Panel("FullScreenImage", profile.fullScreenImageParent).gameObject);
            profile.fullScreenCloseButton = Button("Close", profile.fullScreenImageParent, profile.HideFullscreenImage).gameObject;
            profile.fullScreenCloseButton.SetActive(false);
            Add<AddPanlToEscpaceQuit>(profile.fullScreenCloseButton);
            profile.unlockBrickAnimation = UnlockAnimation(panel, UnlockBrickAnimation.AnimationType.Profile);
            profile.fader = Image("Fader", panel, null, Color.white);
            profile.loader = Loader("ProfileLoader", panel);
            return panel;
        }

        public static UnlockBrickAnimation UnlockAnimation(Transform parent, UnlockBrickAnimation.AnimationType type)
        {
            var go = Panel("UnlockBrickAnimation", parent).gameObject;
            var animation = Add<UnlockBrickAnimation>(go);
            animation.animationType = type;
            animation.giftBoxObject = Panel("GiftBoxObject", go.transform).gameObject;
            animation.giftBox = Image("GiftBox", animation.giftBoxObject.transform, "gift box");
            animation.brickTransform = Panel("BrickTransform", go.transform).gameObject;
            animation.elevator = Panel("Elevator", animation.brickTransform.transform).gameObject;
            go.SetActive(false);
            return animation;
        }
    }
}
