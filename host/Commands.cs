/*
 * Interprets typed command lines that drive the running scene. Run splits each line into words,
 * the first word picks an action, and the rest are parsed as numbers or object paths. Objects are
 * found by name or slash path among active objects that are not under a disabled canvas, and the
 * same visibility rule filters the screen dump. Actions that change the scene go through
 * EngineLoop, usually followed by a frame. One touch is tracked across Press, Drag and Release by
 * the touching flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SmartLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The typed commands: advance time, tap buttons, touch the screen, print the screen.
    /// </summary>
    public class Commands
    {
        public const string Help =
            "wait SECONDS | frames N | click PATH | toggle PATH on|off | touch X Y | drag X1 Y1 X2 Y2 | release | show [PATH] | language CODE | quit\n" +
            "PATH is an object's name or a path of names (SettingsPanel/CloseButton); only active objects count.";

        readonly TextWriter output;
        /// <summary>
        /// True between a Press and a Release. Press uses it to lift an earlier touch first, and
        /// Drag uses it to start a touch when none is down.
        /// </summary>
        bool touching;

        public Commands(TextWriter output) { this.output = output; }

        /// <summary>Runs one command line; answers false for quit.</summary>
        public bool Run(string line)
        {
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // runs of spaces or tabs between words are ignored.
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # do nothing and keep the session running.
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            // A missing word shows up as an index past the end of words, and a bad number as a
            // FormatException. Both drop the command with a help hint. Other exceptions are not
            // caught here.
            try
            {
                switch (words[0])
                {
                    case "wait": EngineLoop.Advance(Number(words[1])); break;
                    case "frames": EngineLoop.Frames(int.Parse(words[1])); break;
                    case "click": Click(words[1]); break;
                    // Any word other than exactly "on", including "ON", turns the toggle off.
                    case "toggle": Toggle(words[1], words[2] == "on"); break;
                    case "touch": Press(Number(words[1]), Number(words[2])); break;
                    case "drag": Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4])); break;
                    case "release": Release(); break;
                    case "show": output.Write(Show(words.Length > 1 ? words[1] : null)); break;
                    case "language": EngineLoop.Step(() => LanguageManager.Instance.ChangeLanguage(words[1])); break;
                    case "help": output.WriteLine(Help); break;
                    case "quit": return false;
                    default: output.WriteLine("unknown command '" + words[0] + "'; " + Help); break;
                }
            }
            catch (IndexOutOfRangeException) { output.WriteLine("missing argument; " + Help); }
            catch (FormatException) { output.WriteLine("not a number; " + Help); }
            return true;
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same on every locale. "0,5" throws
        /// FormatException, which Run reports.
        /// </summary>
        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        /// <summary>The first active object with that name, or at that path of names (its first
        /// name may be any object's, not only a root's).</summary>
        public static GameObject Find(string path)
        {
            // The first name is matched against every object in every root's subtree, depth first.
            // The rest of the path is resolved with Transform.Find from that match. For
            // "SettingsPanel/CloseButton", rest is "CloseButton", so only a CloseButton directly
            // under a SettingsPanel is found.
            string[] parts = path.Split('/');
            string rest = string.Join("/", parts.Skip(1));
            foreach (Transform t in Roots().SelectMany(r => Descendants(r.transform)))
            {
                if (t.name != parts[0] || !Visible(t)) continue;
                Transform found = parts.Length == 1 ? t : t.Find(rest);
                // If the rest resolves to nothing or to a hidden object, the search moves on to
                // the next object with the same first name.
                if (found != null && Visible(found)) return found.gameObject;
            }
            return null;
        }

        /// <summary>Active, and not on a canvas that is hidden.</summary>
        static bool Visible(Transform t)
        {
            // activeInHierarchy covers inactive ancestors. The loop also checks the object and
            // each parent for a disabled Canvas, which hides a subtree without deactivating it.
            if (!t.gameObject.activeInHierarchy) return false;
            for (Transform p = t; p != null; p = p.parent)
            {
                Canvas canvas = p.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled) return false;
            }
            return true;
        }

        /// <summary>
        /// FindObjectsOfType returns only active objects, so inactive roots are never listed.
        /// </summary>
        static IEnumerable<GameObject> Roots() =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject);

        static IEnumerable<Transform> Descendants(Transform t)
        {
            yield return t;
            // Parents come before their children, through nested recursive iterators.
            foreach (Transform c in t) foreach (Transform d in Descendants(c)) yield return d;
        }

        /// <summary>A tap on a button, handled in a frame as the event system would, and one more
        /// frame for what it starts to show.</summary>
        public void Click(string path)
        {
            // The checks run in order and only the first failure is reported. A tutorial blocker
            // over the button refuses the tap even when the button is active and interactable.
            GameObject go = Find(path);
            Button button = go?.GetComponent<Button>();
            if (go == null) output.WriteLine("no active object '" + path + "'");
            else if (button == null) output.WriteLine("'" + path + "' is not a button");
            else if (!button.interactable) output.WriteLine("'" + path + "' is not interactable");
            else if (TutorialBlockers.Covers(go)) output.WriteLine("'" + path + "' is covered by the tutorial");
            else
            {
                // The listeners run inside EngineLoop.Step. One extra frame then lets whatever
                // they open update before the next command.
                EngineLoop.Step(() => button.onClick.Invoke());
                EngineLoop.Frames(1);
            }
        }

        public void Toggle(string path, bool on)
        {
            Toggle toggle = Find(path)?.GetComponent<Toggle>();
            // A missing object and an object without a Toggle give the same message.
            if (toggle == null) output.WriteLine("no active toggle '" + path + "'");
            else EngineLoop.Step(() => toggle.isOn = on);
        }

        public void Press(float x, float y)
        {
            // A second touch first lifts the one already down and gives it a frame, so only one
            // touch is down at a time.
            if (touching) { Input.TouchUp(); EngineLoop.Frames(1); }
            Input.TouchDown(new Vector2(x, y));
            touching = true;
            EngineLoop.Frames(1);
        }

        public void Drag(float x1, float y1, float x2, float y2)
        {
            // When a touch is already down, x1 and y1 are used only to compute the path and are
            // not pressed.
            if (!touching) Press(x1, y1);
            const int steps = 5;
            for (int i = 1; i <= steps; i++)
            {
                // Five evenly spaced moves, one frame each, end exactly on the target. From (0,0)
                // to (100,50) they go through (20,10), (40,20) and on to (100,50).
                Input.TouchMove(new Vector2(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps));
                EngineLoop.Frames(1);
            }
        }

        public void Release()
        {
            if (!touching) { output.WriteLine("no touch to release"); return; }
            Input.TouchUp();
            touching = false;
            EngineLoop.Frames(1);
        }

        /// <summary>The screen: every active object, with its texts, images, buttons and, for objects
        /// in the battlefield, where they are on the screen.</summary>
        public static string Show(string path = null)
        {
            var sb = new StringBuilder();
            // With no path, every visible root is printed. With a path, only its first match and
            // that match's subtree are printed. An unknown path gives an empty sequence.
            IEnumerable<GameObject> roots = path == null ? Roots().Where(r => Visible(r.transform)) : new[] { Find(path) }.Where(g => g != null);
            foreach (GameObject root in roots) Describe(root.transform, 0, sb);
            // Both an unknown path and a scene with no visible roots end up here. With no path,
            // the message shows empty quotes.
            if (sb.Length == 0) sb.AppendLine("nothing active at '" + path + "'");
            return sb.ToString();
        }

        static void Describe(Transform t, int depth, StringBuilder sb)
        {
            // A hidden object is skipped together with all its children.
            if (!Visible(t)) return;
            sb.Append(new string(' ', depth * 2)).Append(t.name);
            // Each component adds its tag to the same line, in the order GetComponents returns
            // them.
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text text: sb.Append(text.enabled ? " \"" + Escape(text.text) + "\"" : " [text hidden]"); break;
                    case TMP_Text mesh: sb.Append(" \"").Append(Escape(mesh.text)).Append('"'); break;
                    case Button button: sb.Append(button.interactable ? " [button]" : " [button, not interactable]"); break;
                    case Toggle toggle: sb.Append(toggle.isOn ? " [on]" : " [off]"); break;
                    case Image image:
                        if (!image.enabled) { sb.Append(" [image hidden]"); break; }
                        if (image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
                        if (image.fillAmount < 1f) sb.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                        break;
                    // Only sources with a clip are shown. The volume keeps up to two decimals, so
                    // 0.5 prints as 0.5 and 1 prints as 1.
                    case AudioSource audio when audio.clip != null:
                        sb.Append(" [").Append(audio.clip.name).Append(audio.isPlaying ? " playing" : " stopped").Append(" volume=").Append(audio.volume.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
                        break;
                    case EnemyController enemy: sb.Append(" [").Append(enemy.state).Append(" hp=").Append(enemy.GetHealth()).Append(']'); break;
                    // Screen points are printed for colliders on objects without a Rigidbody, and
                    // on enemies even when they have one. Each collider's bounds centre is
                    // projected through Camera.main and rounded to whole pixels. Nothing is
                    // printed when there is no main camera.
                    case Collider collider when t.GetComponent<Rigidbody>() == null || t.GetComponent<EnemyController>() != null:
                        Camera camera = Camera.main;
                        if (camera == null) break;
                        Vector3 p = camera.WorldToScreenPoint(collider.bounds.center);
                        sb.Append(" screen=(").Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y)).Append(')');
                        break;
                }
            }
            sb.AppendLine();
            foreach (Transform child in t) Describe(child, depth + 1, sb);
        }

        /// <summary>
        /// Backslashes are doubled before newlines become \n, so a literal backslash-n stays
        /// distinct from a line break. A null text prints as empty.
        /// </summary>
        static string Escape(string s) => (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n");
    }
}
