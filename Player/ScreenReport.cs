/*
 * Produces a text snapshot of the screen. It begins with a header of the loaded scenes and the
 * time, then lists the visible UI components of each live object, then each brick with its colour,
 * position and screen point, and ends with the count of debug lines. Numbers use the invariant
 * culture, so the decimal separator is always a dot.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>`show`: what the screen shows, as text.</summary>
    public static class ScreenReport
    {
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scenes: " + string.Join(", ", EngineHost.LoadedScenes) + string.Format(CultureInfo.InvariantCulture, "   time {0:0.00} s", Time.time));
            // An object counts as shown only if it is active in the hierarchy and its world scale
            // is nonzero on both x and y; the z scale is not checked.
            var live = EngineHost.LiveObjects.Where(go => go.activeInHierarchy && go.transform.lossyScale.x != 0 && go.transform.lossyScale.y != 0).ToArray();
            foreach (var go in live)
            {
                // Text is skipped when disabled, empty or almost transparent (alpha at most 0.01).
                // Newlines are escaped so each entry stays on one line.
                if (go.GetComponent<Text>() is Text text && text.enabled && text.text.Length > 0 && text.color.a > 0.01f)
                    sb.AppendLine("  text   " + go.name + ": \"" + text.text.Replace("\n", "\\n") + "\"");
                if (go.GetComponent<Button>() is Button button && button.enabled)
                    sb.AppendLine("  button " + go.name + (button.interactable ? "" : " (disabled)"));
                if (go.GetComponent<Toggle>() is Toggle toggle && toggle.enabled)
                    sb.AppendLine("  toggle " + go.name + ": " + (toggle.isOn ? "on" : "off"));
                // Fill is reported only below 1. For example, a fillAmount of 0.375 prints
                // "(filled 37.5%)".
                if (go.GetComponent<Image>() is Image image && image.enabled && image.sprite != null && image.sprite.name != go.name && image.color.a > 0.01f)
                    sb.AppendLine("  image  " + go.name + ": " + image.sprite.name + (image.fillAmount < 1 ? " (filled " + F(image.fillAmount * 100) + "%)" : ""));
                if (go.GetComponent<RawImage>() is RawImage picture && picture.enabled && picture.texture != null)
                    sb.AppendLine("  picture " + go.name + ": " + picture.texture.width + "x" + picture.texture.height);
                if (go.GetComponent<Slider>() is Slider slider && slider.enabled)
                    sb.AppendLine("  slider " + go.name + ": " + F(slider.value));
            }
            var camera = Camera.main;
            // A brick is recognised by its name parsing as an integer once "(Clone)" is removed,
            // so "3021(Clone)" counts, and it also needs an enabled Renderer.
            var bricks = live.Where(go => int.TryParse(go.name.Replace("(Clone)", ""), out _) && go.GetComponent<Renderer>() is Renderer r && r.enabled).ToArray();
            if (bricks.Length > 0) sb.AppendLine("  bricks (" + bricks.Length + "):");
            foreach (var go in bricks)
            {
                var color = go.GetComponent<Renderer>().shownColor;
                // A key of 0 is treated as no match, because that is also what FirstOrDefault
                // returns when nothing matches; in that case the raw colour is printed.
                var id = LEGOColors.colors.FirstOrDefault(p => p.Value == color).Key;
                var p = go.transform.position;
                sb.Append("    " + go.name + " colour " + (id != 0 ? id.ToString() : color.ToString()) + " at (" + F(p.x) + ", " + F(p.y) + ", " + F(p.z) + ")");
                var root = go.transform.root;
                if (root != go.transform && root.gameObject.isStatic) sb.Append(" rooted");
                // Enumerating a Transform visits only its direct children, so deeper StudLogo
                // objects are not counted.
                var logos = go.transform.Cast<Transform>().Count(t => t.name == "StudLogo");
                if (logos > 0) sb.Append(" " + logos + " stud logos");
                if (camera != null)
                {
                    var s = camera.WorldToScreenPoint(p);
                    // A depth (z) of zero or less means the point is not in front of the camera,
                    // so no screen coordinates are printed.
                    sb.Append(s.z > 0 ? " screen (" + F(s.x) + ", " + F(s.y) + ")" : " behind the camera");
                }
                sb.AppendLine();
            }
            var lines = EngineHost.DebugLines.Count;
            if (lines > 0) sb.AppendLine("  debug lines drawn: " + lines);
            return sb.ToString();
        }

        /// <summary>
        /// Formats with at most two decimals and drops trailing zeros. For example, 3 becomes "3",
        /// 2.5 becomes "2.5" and 1.236 becomes "1.24".
        /// </summary>
        static string F(float v) => v.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
