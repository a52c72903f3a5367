/*
 * Turns text command lines into simulated input and UI actions on the engine host, then runs
 * frames so the scene can react. The constructor starts EngineHost, registers the scenes and loads
 * "Splash", in that order. Execute splits a line on whitespace and dispatches on its first word,
 * and malformed arguments come back as a "bad command" reply. Input commands change input state
 * and call Frame, which runs a frame only while no quit is pending and sets Ended once EngineHost
 * reports one. Click and Set find active controls by object name, and Click first hit-tests the
 * control's centre through the canvases, so a covered control is reported instead of pressed.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>One run of the game: starts the engine stand-in on the first scene and carries out typed commands.</summary>
    public class Game
    {
        /// <summary>
        /// Set by the quit command, or once EngineHost.QuitRequested is seen after a command or a
        /// frame; Program's read loop stops on it.
        /// </summary>
        public bool Ended { get; private set; }

        public Game(string dataPath, int seed = 0, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
        {
            EngineHost.Start(dataPath, seed, platform);
            // Scenes are registered before the first load, which then asks for "Splash" by name.
            SceneRegistry.RegisterAll();
            EngineHost.LoadFirstScene("Splash");
        }

        /// <summary>Runs one command and returns what it prints.</summary>
        public string Execute(string line)
        {
            // A null separator array splits on any whitespace, and RemoveEmptyEntries drops the
            // gaps, so "  mouse  down 10 20" gives the four parts mouse, down, 10, 20.
            var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # produce no output and run no
            // frame.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return "";
            try
            {
                switch (parts[0])
                {
                    case "wait":
                        EngineHost.RunSeconds(Number(parts[1]));
                        break;
                    case "key":
                        // The key name is matched ignoring case, so "key space" gives
                        // KeyCode.Space; an unknown name throws ArgumentException, which the catch
                        // below turns into "bad command".
                        var key = Enum.Parse<KeyCode>(parts[1], true);
                        // Press and release each get their own frame, so the key reads as held in
                        // one frame and released in the next.
                        Input.PressKey(key);
                        Frame();
                        Input.ReleaseKey(key);
                        Frame();
                        break;
                    // The guard sends "mouse wheel N" here first; any other mouse verb falls
                    // through to the general case below.
                    case "mouse" when parts[1] == "wheel":
                        Input.Scroll(Number(parts[2]));
                        Frame();
                        break;
                    case "mouse":
                        // The pointer is moved before the button changes, so a press or release
                        // happens at the given point.
                        Input.MoveMouse(new Vector2(Number(parts[2]), Number(parts[3])));
                        if (parts[1] == "down") Input.PressMouse();
                        else if (parts[1] == "up") Input.ReleaseMouse();
                        else if (parts[1] != "move") return "usage: mouse down|move|up X Y\n";
                        Frame();
                        break;
                    case "touch" when !Input.touchSupported:
                        return "touch needs a touch screen: start with --platform Android\n";
                    case "touch":
                        // Unknown phase words throw ArgumentException, which the catch turns into
                        // "bad command" rather than printing the usage text.
                        var phase = parts[1] == "down" ? TouchPhase.Began : parts[1] == "move" ? TouchPhase.Moved : parts[1] == "up" ? TouchPhase.Ended
                            : parts[1] == "cancel" ? TouchPhase.Canceled : throw new ArgumentException("usage: touch down|move|up|cancel FINGER X Y");
                        Input.Finger(int.Parse(parts[2]), phase, new Vector2(Number(parts[3]), Number(parts[4])));
                        Frame();
                        break;
                    case "accel":
                        Input.acceleration = new Vector3(Number(parts[1]), Number(parts[2]), Number(parts[3]));
                        Frame();
                        break;
                    case "click":
                        // Rest rejoins the remaining words, so names with spaces such as "Rotate
                        // Left" work.
                        return Click(Rest(parts, 1));
                    case "set":
                        // The last word is the value and the words between are the name: "set
                        // Light Intensity 4" gives the name "Light Intensity" and the value "4".
                        return Set(Rest(parts, 1, parts.Length - 1), parts[parts.Length - 1]);
                    case "show":
                        return ScreenReport.Show();
                    case "quit":
                        Ended = true;
                        break;
                    default:
                        return "unknown command: " + parts[0] + "\n";
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                return "bad command: " + line + "\n";
            }
            // Commands that don't call Frame, such as wait or show, can still leave a quit request
            // behind.
            if (EngineHost.QuitRequested) Ended = true;
            return "";
        }

        void Frame()
        {
            // No frame runs once quit is requested; the flag is checked again afterwards because
            // the frame itself may request it.
            if (!EngineHost.QuitRequested) EngineHost.RunFrame();
            if (EngineHost.QuitRequested) Ended = true;
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same on every locale.
        /// </summary>
        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        /// <summary>
        /// Takes parts from index `from` up to but not including `to`, where a negative `to` means
        /// the end; for set, Fire, Rate, 1 with from 1 and to 3, that gives "Fire Rate".
        /// </summary>
        static string Rest(string[] parts, int from, int to = -1) => string.Join(" ", parts.Skip(from).Take((to < 0 ? parts.Length : to) - from));

        /// <summary>
        /// Only active objects with the exact name count, and same-named objects lacking T are
        /// skipped; gives null when none match.
        /// </summary>
        static T Find<T>(string name) where T : Component
            => EngineHost.LiveObjects.Where(go => go.activeInHierarchy && go.name == name)
                .Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);

        string Click(string name)
        {
            var button = Find<Button>(name);
            var toggle = Find<Toggle>(name);
            // A usable button is preferred over a toggle of the same name, and either one must be
            // enabled and interactable.
            Selectable control = button != null && button.enabled && button.interactable ? button
                : toggle != null && toggle.enabled && toggle.interactable ? (Selectable)toggle : null;
            if (control == null) return "no active button or toggle named " + name + "\n";
            // The centre of the control's rect, converted from its local space to a world point
            // for hit-testing.
            var hit = RaycastTarget(control.transform.TransformPoint(((RectTransform)control.transform).rect.center));
            if (hit == null) return "nothing at the centre of " + name + " takes the press\n";
            // A hit on the control's own label passes, because ClickHandler walks up from the
            // label Text to the button that owns it.
            if (ClickHandler(hit) != control.gameObject) return name + " is covered by " + hit.name + "\n";
            // A button fires onClick and a toggle flips isOn; either way one frame then runs.
            if (control == button) button.onClick.Invoke();
            else toggle.isOn = !toggle.isOn;
            Frame();
            return "";
        }

        /// <summary>The topmost active raycast target at the point: canvases in the order they are drawn,
        /// each in hierarchy order.</summary>
        static GameObject RaycastTarget(Vector3 point)
        {
            GameObject top = null;
            // Only root canvases are walked, meaning those with no Canvas above them, because
            // nested canvases are reached through the recursion in Topmost.
            foreach (var canvas in EngineHost.LiveObjects.Select(go => go.GetComponent<Canvas>())
                .Where(c => c != null && c.enabled && c.gameObject.activeInHierarchy && (c.transform.parent == null || c.transform.parent.GetComponentInParent<Canvas>() == null)))
                top = Topmost(canvas.transform, point) ?? top;
            return top;
        }

        /// <summary>
        /// Depth-first, with child results overriding the parent and later siblings overriding
        /// earlier ones, so the last graphic visited under the point is the one returned; an
        /// inactive object hides its whole subtree.
        /// </summary>
        static GameObject Topmost(Transform t, Vector3 point)
        {
            if (!t.gameObject.activeSelf) return null;
            GameObject top = null;
            var scale = t.lossyScale;
            // A graphic counts only when it is enabled, is a raycast target, has nonzero x and y
            // world scale, and contains the point in its local rect.
            if (t.GetComponent<Graphic>() is Graphic g && g.enabled && g.raycastTarget && scale.x != 0 && scale.y != 0
                && ((RectTransform)t).rect.Contains(t.InverseTransformPoint(point)))
                top = t.gameObject;
            foreach (Transform child in t)
                top = Topmost(child, point) ?? top;
            return top;
        }

        /// <summary>What the event system hands a click on `hit` to: the nearest button or toggle at or above it.</summary>
        static GameObject ClickHandler(GameObject hit)
        {
            // Walks from the hit up to the root and returns the first enabled Button or Toggle, or
            // null if there is none.
            for (var t = hit.transform; t != null; t = t.parent)
                if (t.GetComponent<Button>() is Button b && b.enabled || t.GetComponent<Toggle>() is Toggle g && g.enabled) return t.gameObject;
            return null;
        }

        string Set(string name, string value)
        {
            var slider = Find<Slider>(name);
            var toggle = Find<Toggle>(name);
            // A slider is preferred over a toggle; a toggle value goes through bool.Parse, so a
            // word other than true or false (in any case) fails as "bad command".
            if (slider != null) slider.value = Number(value);
            else if (toggle != null) toggle.isOn = bool.Parse(value);
            else return "no active slider or toggle named " + name + "\n";
            Frame();
            return "";
        }
    }
}
