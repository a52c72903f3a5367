/*
 * Builds the "Choose" menu scene: a camera, escape handling, the SDK manager, a canvas with a
 * background, and a ChooseScene component that holds every menu panel. The build-or-guess,
 * guide-mode, category, items, profile and settings panels are all created inactive, so each stays
 * hidden until ChooseScene's handlers show it, and Game.Click can't reach controls inside a hidden
 * one. Buttons pass arguments through typed persistent listeners: a bool for guided or free, an
 * int for the category and the item Image for item clicks. The helpers for items, settings,
 * profile and the unlock animation each return their root for ChooseScene to hold.
 */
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
            // The background starts on the "bg0" sprite; bgSprite lists the four that ChooseScene
            // can switch between.
            var background = Image("Background", canvas, "bg0");

            var choose = Add<ChooseScene>(Panel("ChooseScene", canvas).gameObject);
            Add<AudioSource>(choose.gameObject, a => a.playOnAwake = false);
            choose.clickClip = Clip("click");
            choose.backclip = Clip("back");
            choose.background = background;
            choose.bgSprite = new[] { Sprite.Placeholder("bg0"), Sprite.Placeholder("bg1"), Sprite.Placeholder("bg2"), Sprite.Placeholder("bg3") };

            // The first menu panel, holding Build, Guess, Profile and Settings, starts hidden like
            // the others.
            var main = choose.buildGuessInterface = Panel("BuildOrGuess", canvas, false);
            At(Button("Build", main, choose.ShowGuideModeOptions, "BUILD"), -300, 0, 360, 240);
            At(Button("Guess", main, choose.LoadGuessing, "GUESS"), 300, 0, 360, 240);
            choose.profileButton = At(Button("Profile", main, choose.ShowProfile), 440, 290);
            At(Button("Settings", main, choose.ShowSettings), 560, 290);

            var mode = choose.guideModeInterface = Panel("GuideMode", canvas, false);
            // These buttons get no call from the helper; the bool listener passes true for Guided
            // and false for Free to ChooseGuidedMode.
            UnityEventTools.AddBoolPersistentListener(At(Button("Guided", mode, null, "GUIDED"), -300, 0, 360, 240).onClick, choose.ChooseGuidedMode, true);
            UnityEventTools.AddBoolPersistentListener(At(Button("Free", mode, null, "FREE"), 300, 0, 360, 240).onClick, choose.ChooseGuidedMode, false);

            var categories = choose.categoryInterface = Panel("Category", canvas, false);
            string[] names = { "Animals", "Things", "Buildings" };
            for (int i = 0; i < names.Length; i++)
                UnityEventTools.AddIntPersistentListener(At(Button(names[i], categories), -400 + 400 * i, 0, 300, 240).onClick, choose.ChooseBuildCategory, i);

            // The loading panel is shared: ChooseScene and ItemsInterface both get the same
            // object.
            choose.LoadPanl = Panel("LoadPanel", canvas, false).gameObject;
            Text("Loading", choose.LoadPanl.transform, "LOADING...");
            choose.itemInterface = Items(canvas, choose.LoadPanl);
            choose.profileInterface = Profile(canvas);
            choose.settingsInterface = Settings(canvas);

            // Registered with no action: while it shows, Escape goes back (ChooseScene) instead of quitting.
            choose.backButton = At(Button("Back", canvas, choose.Back), -560, 290).gameObject;
            Add<AddPanlToEscpaceQuit>(choose.backButton);
            // The upload indicator starts hidden.
            choose.uploading = Image("Uploading", canvas);
            choose.uploading.gameObject.SetActive(false);
            choose.loader = Loader("Loader", canvas);
            choose.screenFader = FullScreen(Image("ScreenFader", canvas, null, Color.white));

            Add<DebugLoader>("DebugLoader");
            // A 3003 geometry instance named "3003" that Sequences gets as its target.
            var brick = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Geometry/3003"));
            brick.name = "3003";
            Add<Sequences>("Sequences", null, s => s.target = brick.transform);
        }

        /// <summary>The loading overlay: it shows, but takes no presses.</summary>
        public static Loader Loader(string name, Transform parent)
            => Add<Loader>(Panel(name, parent).gameObject, l =>
            {
                l.loaderBackground = Image("LoaderBackground", l.transform);
                l.loaderCore = Image("LoaderCore", l.transform);
                l.loaderHint = Text("LoaderHint", l.transform, "");
                // All three parts take no presses, so the overlay never covers a click in
                // Game.Click's hit test.
                l.loaderBackground.raycastTarget = l.loaderCore.raycastTarget = l.loaderHint.raycastTarget = false;
            });

        static RectTransform Items(Transform canvas, GameObject loadPanel)
        {
            // The items panel and its overwrite dialog both start hidden.
            var panel = Panel("Items", canvas, false);
            var items = Add<ItemsInterface>(panel.gameObject);
            items.LoadPanl = loadPanel;
            items.overwriteInterface = Add<OverwriteInterface>(Panel("Overwrite", panel, false).gameObject);
            items.itemBoard = Panel("ItemBoard", panel).gameObject;
            Image("BoardTop", items.itemBoard.transform);
            Add<ScaleToScreenSize>(Image("BoardBottom", items.itemBoard.transform).gameObject);
            // Each grid adds its item images to the matching ItemsInterface list.
            items.animals = Grid(panel, "Animal Items", "Animals Grid", CommonScene.Animals, items, items.Animals);
            items.things = Grid(panel, "Things Items", "Things Grid", CommonScene.Things, items, items.Things);
            items.buildings = Grid(panel, "Building Items", "Buildings Grid", CommonScene.Buildings, items, items.Building);
            return panel;
        }

        /// <summary>Group / scroll view / viewport / grid / item images, each with its lock overlay as child 0.</summary>
        static RectTransform Grid(Transform parent, string group, string gridName, string[] itemNames, ItemsInterface items, List<Image> list)
        {
            // Builds the chain group, Scroll View, Viewport, then the grid inside.
            var viewport = Panel("Viewport", Panel("Scroll View", Panel(group, parent)));
            var grid = Panel(gridName, viewport);
            foreach (var itemName in itemNames)
            {
                // "Duck" is skipped and gets no image or list entry.
                if (itemName == "Duck") continue;
                // The x position follows the list's size, so from an empty list the 160x160 items
                // sit at -500, -300, -100 and so on.
                var image = At(Image(itemName, grid, itemName), -500 + 200 * list.Count, 0, 160, 160);
                // The lock is the first child made under the item image, which makes it child 0;
                // it starts hidden.
                var locked = Image("Lock", image.transform, "Lock");
                Text(itemName + " Locked", locked.transform, "LOCKED");
                locked.gameObject.SetActive(false);
                // The button on the item image passes that same Image to OnItemClicked.
                UnityEventTools.AddObjectPersistentListener(Add<Button>(image.gameObject).onClick, items.OnItemClicked, image);
                list.Add(image);
            }
            return grid;
        }

        static RectTransform Settings(Transform canvas)
        {
            var panel = Panel("Settings", canvas, false);
            var settings = Add<SettingsInterface>(panel.gameObject);
            // Settings uses the shared Mixer instance from Build.
            settings.masterMixer = Mixer;
            // Rows sit at y 200 and 100 for the sliders and at 0 and -100 for the toggles, with
            // the buttons at -220 and the version at -320.
            Fields.Set(settings, "sfxSlider", Slider("SFX", panel, settings.SetSFXVolume, 200));
            Fields.Set(settings, "musicSlider", Slider("Music", panel, settings.SetMusicVolume, 100));
            Fields.Set(settings, "rotationButton", Toggle("Rotation Button", "Show Rotation Button", panel, settings.SetRotationButton, 0));
            Toggle("Audio", "Audio", panel, settings.SetAudio, -100);
            // WipeData and ShowPolicy are added to the settings panel and their methods become the
            // button listeners.
            UnityEventTools.AddPersistentListener(At(Button("Wipe", panel, null, "WIPE DATA"), -150, -220, 240, 80).onClick, Add<WipeData>(panel.gameObject).Wipe);
            UnityEventTools.AddPersistentListener(At(Button("Policy", panel, null, "POLICY"), 150, -220, 240, 80).onClick, Add<ShowPolicy>(panel.gameObject).Show);
            Add<VersionLabel>(panel.gameObject, v => v.label = At(Text("Version", panel, ""), 0, -320, 300, 40));
            return panel;
        }

        static Text Label(string text, Transform parent, float y)
        {
            // Labels sit at x -200 opposite their controls at x 150, each with LangaugeLocalize.
            var label = At(Text(text + " Label", parent, text), -200, y, 300, 60);
            Add<LangaugeLocalize>(label.gameObject);
            return label;
        }

        static Slider Slider(string name, Transform parent, UnityEngine.Events.UnityAction<float> call, float y)
        {
            Label(name, parent, y);
            // The slider range runs from -8 to 0.
            var slider = At(Add<Slider>(Panel(name + " Slider", parent).gameObject, s => { s.minValue = -8; s.maxValue = 0; }), 150, y, 300, 60);
            UnityEventTools.AddPersistentListener(slider.onValueChanged, call);
            return slider;
        }

        static Toggle Toggle(string name, string label, Transform parent, UnityEngine.Events.UnityAction<bool> call, float y)
        {
            Label(label, parent, y);
            var toggle = At(Add<Toggle>(Image(name + " Toggle", parent).gameObject), 150, y, 80, 80);
            // The "Off" image starts hidden and gets ToggleOffImage.
            var off = Add<ToggleOffImage>(Image("Off", toggle.transform, "toggle off").gameObject);
            off.gameObject.SetActive(false);
            // Listeners run in the order added: the settings callback first, then the off image's
            // OnValueChanged.
            UnityEventTools.AddPersistentListener(toggle.onValueChanged, call);
            UnityEventTools.AddPersistentListener(toggle.onValueChanged, off.OnValueChanged);
            return toggle;
        }

        static RectTransform Profile(Transform canvas)
        {
            var panel = Panel("Profile", canvas, false);
            // The profile panel has a fixed 1280x720 size rather than the screen size.
            panel.sizeDelta = new Vector2(1280, 720);
            var profile = Add<ProfileInterface>(panel.gameObject);
            profile.itemGroupColor = new Color(1f, 0.9f, 0.6f);
            // EngineHost.Prefab builds the item panel through this callback; only ModelImage gets
            // a Button, which calls ShowAsFullscreen.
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
                // Only the saved build's picture takes presses.
                bp.groupBackground.raycastTarget = bp.itemBackground.raycastTarget = bp.itemImage.raycastTarget = bp.modelMask.raycastTarget = false;
                bp.modelImage = Add<RawImage>(Panel("ModelImage", bp.modelMask.transform).gameObject);
                UnityEventTools.AddPersistentListener(Add<Button>(bp.modelImage.gameObject).onClick, bp.ShowAsFullscreen);
            });
            // The panel background and the gift box take no presses.
            profile.brickUnlockPrefab = EngineHost.Prefab("UnlockBrickPanel", go =>
            {
                go.AddComponent<Image>().raycastTarget = false;
                var unlock = go.AddComponent<ProfileUnlockBrickPanel>();
                unlock.brickTransform = Panel("Brick", go.transform).gameObject;
                unlock.giftBoxObject = Image("GiftBox", go.transform, "gift box").gameObject;
                unlock.giftBoxObject.GetComponent<Image>().raycastTarget = false;
            });
            profile.itemScroll = Add<ScrollRect>(Panel("Scroll View", panel).gameObject);
            // The ScrollRect scrolls the 700x300 table content, laid out as a grid of seven fixed
            // columns.
            profile.tableContent = At(Panel("Table Content", Panel("Viewport", profile.itemScroll.transform)), 0, 0, 700, 300);
            profile.itemScroll.content = profile.tableContent;
            Add<GridLayoutGroup>(profile.tableContent.gameObject, g => { g.constraint = GridLayoutGroup.Constraint.FixedColumnCount; g.constraintCount = 7; });
            // aspectRatio is set by name through Fields.Set.
            Add<GridLayoutScaler>(profile.tableContent.gameObject, s => Fields.Set(s, "aspectRatio", 1f));
            profile.starProgress = At(Text("Star Progress", panel, ""), 0, 320, 400, 40);
            profile.fullScreenImageParent = Panel("FullScreen", panel);
            profile.fullScreenImage = Add<RawImage>(Panel("FullScreenImage", profile.fullScreenImageParent).gameObject);
            // The close button starts hidden and is registered with AddPanlToEscpaceQuit.
            profile.fullScreenCloseButton = At(Button("Close", profile.fullScreenImageParent, profile.HideFullscreenImage), 560, 290).gameObject;
            profile.fullScreenCloseButton.SetActive(false);
            Add<AddPanlToEscpaceQuit>(profile.fullScreenCloseButton);
            // As a Profile type, this animation is created inactive by UnlockAnimation.
            profile.unlockBrickAnimation = UnlockAnimation(panel, UnlockBrickAnimation.AnimationType.Profile);
            profile.fader = FullScreen(Image("Fader", panel, null, Color.white));
            profile.loader = Loader("ProfileLoader", panel);
            return panel;
        }

        /// <summary>
        /// Creates the gift box inside GiftBoxObject and Elevator inside BrickTransform; it is
        /// public, so other scene builders can create the Guess type.
        /// </summary>
        public static UnlockBrickAnimation UnlockAnimation(Transform parent, UnlockBrickAnimation.AnimationType type)
        {
            var go = Panel("UnlockBrickAnimation", parent).gameObject;
            var animation = Add<UnlockBrickAnimation>(go);
            animation.animationType = type;
            animation.giftBoxObject = Panel("GiftBoxObject", go.transform).gameObject;
            animation.giftBox = Image("GiftBox", animation.giftBoxObject.transform, "gift box");
            animation.brickTransform = Panel("BrickTransform", go.transform).gameObject;
            animation.elevator = Panel("Elevator", animation.brickTransform.transform).gameObject;
            // The guessing game's stays active from the load, its box scaled away until it shows.
            if (type == UnlockBrickAnimation.AnimationType.Guess) animation.giftBox.transform.localScale = Vector3.zero;
            else go.SetActive(false);
            return animation;
        }
    }
}
