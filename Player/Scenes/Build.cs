/*
 * Helpers the scene builders call to create GameObjects, add and configure components, and place
 * UI elements. Object and Panel parent with SetParent(parent, false), Add runs an optional setter
 * right after AddComponent, and the UI helpers stack on one another: Image on Panel, and Button on
 * Image with an optional Text child. At and FullScreen set anchoredPosition and sizeDelta. Canvas
 * and FullScreen read UnityEngine.Screen when they are called, so the screen size must already be
 * set when a scene is built.
 */
using System;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    /// <summary>Small helpers the scene builders use to write down a scene's objects.</summary>
    static class Build
    {
        public static GameObject Object(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            // With worldPositionStays false the local transform is kept, so layout values set
            // later stay relative to the parent.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            var c = go.AddComponent<T>();
            // The setter runs before Add returns, so callers receive a component that is already
            // configured.
            set?.Invoke(c);
            return c;
        }

        public static T Add<T>(string name, Transform parent = null, Action<T> set = null) where T : Component
            => Add(Object(name, parent), set);

        public static RectTransform Canvas(string name)
        {
            // Passing RectTransform to the constructor makes the transform a RectTransform from
            // the start, which the cast below relies on.
            var go = new GameObject(name, typeof(RectTransform));
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>();
            var rt = (RectTransform)go.transform;
            // The canvas matches the screen, so a FullScreen element at 0, 0 covers it exactly.
            rt.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            return rt;
        }

        public static RectTransform Panel(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            // Hidden panels are created inactive; children can still be attached and stay hidden
            // with them.
            go.SetActive(active);
            return (RectTransform)go.transform;
        }

        /// <summary>Places a UI element as the scene lays it out: its centre from the parent's centre, and its size.</summary>
        public static T At<T>(T element, float x, float y, float width = 100, float height = 100) where T : Component
        {
            var rt = (RectTransform)element.transform;
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(width, height);
            return element;
        }

        /// <summary>Lays a UI element over the whole screen, as the canvas is sized.</summary>
        public static T FullScreen<T>(T element) where T : Component
            => At(element, 0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);

        public static Image Image(string name, Transform parent, string sprite = null, Color? color = null)
            => Add<Image>(Panel(name, parent).gameObject, i =>
            {
                // A sprite is set only when a sprite name is given, and a colour only when one is
                // passed.
                if (sprite != null) i.sprite = Sprite.Placeholder(sprite);
                if (color.HasValue) i.color = color.Value;
            });

        public static Text Text(string name, Transform parent, string text)
            => Add<Text>(Panel(name, parent).gameObject, t => t.text = text);

        /// <summary>A button with an optional label; `call` is its persistent listener.</summary>
        public static Button Button(string name, Transform parent, UnityAction call = null, string label = null)
        {
            var button = Add<Button>(Image(name, parent).gameObject);
            // The call is stored as a persistent listener on onClick, which Game.Click fires
            // through Invoke.
            if (call != null) UnityEventTools.AddPersistentListener(button.onClick, call);
            // The label is a child named "<name> Label", so a hit on the label resolves to this
            // button, while Find by the button's own name still finds the button.
            if (label != null) Text(name + " Label", button.transform, label);
            return button;
        }

        /// <summary>
        /// 44100 samples on one channel at 44100 Hz make a one-second clip.
        /// </summary>
        public static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

        /// <summary>The one mixer asset that the scenes share.</summary>
        public static readonly UnityEngine.Audio.AudioMixer Mixer = new UnityEngine.Audio.AudioMixer { name = "Master" };

        public static Camera MainCamera(Vector3 position, Vector3 lookAt)
        {
            var camera = Add<Camera>("Main Camera");
            // The "MainCamera" tag is what Camera.main looks for.
            camera.tag = "MainCamera";
            camera.transform.position = position;
            camera.transform.LookAt(lookAt);
            return camera;
        }
    }
}
