// Stand-in for the engine's host services: Time, Input, Screen, Application, PlayerPrefs, Debug and the
// script attributes (ENGINE.md, "Host services").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        /// <summary>
        /// Both follow scaled game time here, unlike Unity, where unscaledTime ignores timeScale
        /// and realtimeSinceStartup reads the real clock.
        /// </summary>
        public static float unscaledTime => time;
        public static float realtimeSinceStartup => time;
        public static float timeSinceLevelLoad { get; private set; }
        internal static void Set(float now, float delta, float sinceLevelLoad)
        {
            time = now;
            deltaTime = delta;
            timeSinceLevelLoad = sinceLevelLoad;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftShift, RightShift, LeftControl, RightControl
    }

    /// <summary>Set by the start program from typed commands; Down and Up last one frame, as do a finger's
    /// Began, Moved, Ended and Canceled phases (a held finger is Stationary on later frames).</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> fingers = new List<Touch>();
        static bool mouseHeld, mouseDown, mouseUp;
        static int mouseFinger = -1;
        static float scroll;

        public static Vector3 mousePosition { get; private set; }
        /// <summary>A phone's touch screen: only on Android.</summary>
        public static bool touchSupported => Application.platform == RuntimePlatform.Android;
        public static Touch[] touches => fingers.ToArray();
        public static int touchCount => fingers.Count;
        public static Touch GetTouch(int index) => fingers[index];
        public static Vector3 acceleration { get; set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        /// <summary>
        /// Only button 0 exists here; buttons 1 and 2 always give false, unlike Unity, which
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
        /// <summary>
        /// Every name other than the scroll wheel gives 0 here, unlike Unity, which reads
        /// configured axes such as Horizontal.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0f;

        // Host side.
        public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); }
        public static void ReleaseKey(KeyCode key) { held.Remove(key); up.Add(key); }
        public static void MoveMouse(Vector2 position) => mousePosition = position;
        public static void PressMouse() { mouseHeld = true; mouseDown = true; }
        public static void ReleaseMouse() { mouseHeld = false; mouseUp = true; }
        public static void Scroll(float delta) => scroll = delta;

        /// <summary>Puts finger `id` down (Began), moves it (Moved), lifts it (Ended) or has the system cancel
        /// it (Canceled). The first finger down, while it stays down, also stands for the mouse: pointer
        /// position and button 0.</summary>
        public static void Finger(int id, TouchPhase phase, Vector2 position)
        {
            int i = fingers.FindIndex(t => t.fingerId == id);
            if ((phase == TouchPhase.Began) != (i < 0)) throw new ArgumentException("finger " + id + (i < 0 ? " is not down" : " is already down"));
            var touch = i < 0 ? new Touch { fingerId = id, position = position } : fingers[i];
            touch.deltaPosition = position - touch.position;
            touch.position = position;
            touch.phase = phase;
            if (i < 0) fingers.Add(touch); else fingers[i] = touch;

            if (phase == TouchPhase.Began && mouseFinger < 0) { mouseFinger = id; PressMouse(); }
            if (id != mouseFinger) return;
            MoveMouse(position);
            if (phase >= TouchPhase.Ended) { mouseFinger = -1; ReleaseMouse(); }
        }

        internal static void EndFrame()
        {
            down.Clear(); up.Clear();
            mouseDown = mouseUp = false;
            scroll = 0;
            fingers.RemoveAll(t => t.phase >= TouchPhase.Ended);
            for (int i = 0; i < fingers.Count; i++)
                fingers[i] = new Touch { fingerId = fingers[i].fingerId, position = fingers[i].position, phase = TouchPhase.Stationary };
        }
        internal static void Reset()
        {
            held.Clear(); fingers.Clear(); EndFrame();
            mouseHeld = false;
            mouseFinger = -1;
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WindowsPlayer, OSXPlayer, LinuxEditor }

    public static class Application
    {
        internal static bool quitRequested;
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "player-data");
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
    }

    /// <summary>Kept in prefs.json under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0)
            => values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f)
            => values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "")
            => values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); Save(); }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>One line to standard output per message, with its level.</summary>
    public static class Debug
    {
        internal static readonly List<(Vector3, Vector3, Color)> lastFrameLines = new List<(Vector3, Vector3, Color)>();
        static readonly List<(Vector3, Vector3, Color)> frameLines = new List<(Vector3, Vector3, Color)>();
        static readonly object gate = new object();

        /// <summary>Receives each line as it is written (the start program and tests may listen).</summary>
        public static event Action<LogType, string> OnMessage;

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            lock (gate)
            {
                Console.WriteLine("[" + type + "] " + text);
                OnMessage?.Invoke(type, text);
            }
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        /// <summary>
        /// The duration is ignored: each line is kept for one frame, when EndFrame moves it into
        /// lastFrameLines, unlike Unity, which shows it for the given time.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
            lock (gate) frameLines.Add((start, end, color));
        }

        internal static void EndFrame()
        {
            lock (gate)
            {
                lastFrameLines.Clear();
                lastFrameLines.AddRange(frameLines);
                frameLines.Clear();
            }
        }
    }

    // Script attributes: read only by the editor, except SerializeField, which marks serialized fields.
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    /// <summary>
    /// The header text is dropped, unlike Unity, which keeps it in a header field.
    /// </summary>
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The bounds are dropped, unlike Unity, which keeps them in min and max fields.
    /// </summary>
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class MultilineAttribute : PropertyAttribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}
