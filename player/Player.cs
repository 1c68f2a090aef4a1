// The player: the host's part, as the Unity player would do it. It registers the build list and
// the prefabs, loads scene 0, runs frames, and turns typed commands into taps and typing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace ChemPlayer
{
    /// <summary>
    /// Drives the host from text commands. Start resets the host, installs the build list and
    /// prefabs, loads scene 0 and runs its first frame; Execute then takes one line at a time. Each
    /// input command finds its target by a slash path through TryFind, which walks down from the
    /// host's root objects, and acts inside one Host.RunFrame. Show and Describe print the active
    /// hierarchy as indented lines, with the state of each input, toggle, slider, dropdown, image
    /// and line. Errors in a command are written to the output, and the session goes on.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Receives show listings, errors and the quit notice; the constructor falls back to
        /// Console.Out when given null.
        /// </summary>
        readonly TextWriter output;
        public Player(TextWriter output = null) { this.output = output ?? Console.Out; }

        /// <summary>A fresh start: the build list (the game's, unless one is given), the prefabs, and
        /// scene 0 loaded with its first frame.</summary>
        public void Start(IEnumerable<(string name, Action build)> scenes = null)
        {
            Host.Reset();
            Host.SetBuildList(scenes ?? Game.Scenes);
            Game.RegisterPrefabs();
            // The prefabs are registered before scene 0 loads, and the frame that follows runs its
            // scripts' first frame before any command is read.
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
            Host.RunFrame();
        }

        public bool Quit => Host.QuitRequested;

        /// <summary>Runs one command line; false once the program has ended.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with # run no frame; they only report whether the
            // program is still going.
            if (line.Length == 0 || line.StartsWith("#")) return !Quit;
            // Splits at the first space only, so "tap Canvas/Ok 10 20" gives cmd "tap" and rest
            // "Canvas/Ok 10 20".
            string[] words = line.Split(new[] { ' ' }, 2);
            string cmd = words[0], rest = words.Length > 1 ? words[1].Trim() : "";
            // The active scene is remembered so that a command which changed it gets one more
            // frame at the end.
            var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            try
            {
                switch (cmd)
                {
                    case "quit": return false;
                    // show returns at once, so it skips the scene check and the quit notice below
                    // and never runs a frame.
                    case "show": output.Write(Show(rest)); return true;
                    case "wait": Host.RunFor(Number(rest)); break;
                    case "scene":
                        // A number is taken as a build index, anything else as a scene name.
                        if (int.TryParse(rest, out int index)) UnityEngine.SceneManagement.SceneManager.LoadScene(index);
                        else UnityEngine.SceneManagement.SceneManager.LoadScene(rest);
                        Host.RunFrame();
                        break;
                    case "key":
                        // Only escape is known; any other key is reported as an error.
                        if (rest != "escape") throw new ArgumentException("unknown key: " + rest);
                        Host.KeyForOneFrame(KeyCode.Escape); Host.RunFrame();
                        break;
                    case "touch": Host.TouchForOneFrame(new Vector2(Screen.width / 2f, Screen.height / 2f)); Host.RunFrame(); break;
                    // The object is found before the frame runs, so a wrong path is reported
                    // without advancing the game; the click lands on the object's centre.
                    case "click": { GameObject go = Find(rest); Host.RunFrame(() => Host.Click(go, Center(go))); break; }
                    // tap takes X and Y after the path and clicks at that point, not at the
                    // centre.
                    case "tap": { var (go, a) = PathAndArgs(rest, 2); Host.RunFrame(() => Host.Click(go, new Vector2(Number(a[0]), Number(a[1])))); break; }
                    case "press":
                        {
                            var (go, a) = PathAndArgs(rest, 2);
                            // Host.Press returns null when the object takes no press; the check
                            // runs inside the frame's action.
                            Host.RunFrame(() => { if (Host.Press(go, Point(a)) == null) throw new ArgumentException(go.name + " takes no pointer press"); });
                            break;
                        }
                    case "release":
                        {
                            // release takes no path; Point reads the last two words as X and Y.
                            string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                            Host.RunFrame(() => { if (!Host.Release(Point(a))) throw new ArgumentException("nothing is pressed"); });
                            break;
                        }
                    // The drag starts at the object's centre and ends at the given point.
                    case "drag": { var (go, a) = PathAndArgs(rest, 2); Host.RunFrame(() => Host.Drag(go, Center(go), new Vector2(Number(a[0]), Number(a[1])))); break; }
                    case "type":
                        {
                            var (go, text) = PathAndText(rest);
                            InputField f = Get<InputField>(go);
                            // The text is set and EndEdit is called within one frame, as typing
                            // and then leaving the field would do.
                            Host.RunFrame(() => { f.text = text; f.EndEdit(); });
                            break;
                        }
                    // Only the word on turns the toggle on; any other value turns it off.
                    case "toggle": { var (go, a) = PathAndArgs(rest, 1); Toggle t = Get<Toggle>(go); Host.RunFrame(() => t.isOn = a[0] == "on"); break; }
                    case "slide": { var (go, a) = PathAndArgs(rest, 1); Slider s = Get<Slider>(go); float v = Number(a[0]); Host.RunFrame(() => s.value = v); break; }
                    // The number is cast to int, so 2.9 picks option 2.
                    case "pick": { var (go, a) = PathAndArgs(rest, 1); Dropdown d = Get<Dropdown>(go); int v = (int)Number(a[0]); Host.RunFrame(() => d.value = v); break; }
                    case "texture":
                        {
                            var (go, file) = PathAndText(rest);
                            // The 2x2 size is only a start: LoadImage replaces the size and pixels
                            // with the file's, and returns false for data it cannot decode.
                            var tex = new Texture2D(2, 2);
                            if (!tex.LoadImage(File.ReadAllBytes(file))) throw new ArgumentException("not a PNG or JPEG image: " + file);
                            Get<RawImage>(go).texture = tex;
                            Host.RunFrame();
                            break;
                        }
                    case "png":
                        {
                            var (go, file) = PathAndText(rest);
                            Texture t = Get<RawImage>(go).texture;
                            Texture2D tex = t as Texture2D;
                            // A camera texture is copied into a new Texture2D of the same size,
                            // because only a Texture2D is encoded here.
                            if (t is WebCamTexture cam) { tex = new Texture2D(cam.width, cam.height); tex.SetPixels(cam.GetPixels()); }
                            if (tex == null) throw new ArgumentException("the RawImage has no texture");
                            File.WriteAllBytes(file, tex.EncodeToPNG());
                            output.WriteLine("wrote " + file + " (" + tex.width + "x" + tex.height + ")");
                            break;
                        }
                    default: output.WriteLine("error: unknown command: " + cmd); break;
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is IOException || ex is FormatException)
            {
                // ArgumentException, IOException and FormatException are the command's own
                // mistakes (a bad path, file or number) and print as one line; anything else
                // prints in full, stack trace included.
                output.WriteLine("error: " + ex.Message);
            }
            catch (Exception ex)
            {
                // what a tap or typing sets off and does not catch, Unity logs; the program goes on
                output.WriteLine("exception: " + ex);
            }
            // a newly loaded scene is shown as after its first frame, when its scripts have started
            if (!Quit && UnityEngine.SceneManagement.SceneManager.GetActiveScene() != scene) Host.RunFrame();
            // After any command, once the host reports quit, the notice is printed and the false
            // return stops the caller's loop.
            if (Quit) output.WriteLine("the application has quit");
            return !Quit;
        }

        static Vector2 Point(string[] a)
        {
            if (a.Length < 2) throw new ArgumentException("expected X and Y");
            // Takes the last two words, so any words before them are ignored: "release 1 2 3" uses
            // 2 and 3.
            return new Vector2(Number(a[a.Length - 2]), Number(a[a.Length - 1]));
        }

        /// <summary>
        /// Invariant culture makes 0.5 parse under every system locale, while 0,5 throws a
        /// FormatException that Execute reports as an error.
        /// </summary>
        static float Number(string s) =>
            float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>
        /// Turns a missing component into an ArgumentException that names the object and the type,
        /// which Execute prints.
        /// </summary>
        static T Get<T>(GameObject go) where T : Component =>
            go.GetComponent<T>() ?? throw new ArgumentException(go.name + " has no " + typeof(T).Name);

        (GameObject, string[]) PathAndArgs(string rest, int count)
        {
            string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < count + 1) throw new ArgumentException("expected PATH and " + count + " value(s)");
            // The last count words are the values, and everything before them, rejoined with
            // single spaces, is the path: "Canvas/My Button 10 20" with count 2 gives path
            // "Canvas/My Button" and values 10 and 20.
            string path = string.Join(" ", parts.Take(parts.Length - count));
            return (Find(path), parts.Skip(parts.Length - count).ToArray());
        }

        /// <summary>PATH then the rest of the line; the path is the longest prefix that names an object.</summary>
        (GameObject, string) PathAndText(string rest)
        {
            // Split without removing empty entries, so runs of spaces in the typed text are kept.
            string[] parts = rest.Split(' ');
            // Longest prefix first: for "Form/Name field hello world" it tries three words, then
            // two, so "Form/Name field" wins over "Form/Name" when both exist, and the text is
            // then "hello world".
            for (int n = parts.Length - 1; n >= 1; n--)
            {
                GameObject go = TryFind(string.Join(" ", parts.Take(n)));
                if (go != null) return (go, string.Join(" ", parts.Skip(n)));
            }
            // Only when no shorter prefix names an object is the whole line taken as the path,
            // with empty text.
            GameObject whole = TryFind(rest);
            if (whole != null) return (whole, "");
            throw new ArgumentException("no object at path: " + rest);
        }

        public static Vector2 Center(GameObject go)
        {
            // For UI objects, the rect's centre is turned from local space into world space; other
            // objects use their position.
            if (go.transform is RectTransform rt) return rt.TransformPoint(rt.rect.center);
            return go.transform.position;
        }

        // ---- paths ----
        public GameObject Find(string path) => TryFind(path) ?? throw new ArgumentException("no object at path: " + path);

        public GameObject TryFind(string path)
        {
            // A blank path finds nothing, rather than the first root.
            if (string.IsNullOrWhiteSpace(path)) return null;
            string[] segments = path.Split('/');
            IEnumerable<GameObject> level = Host.Roots();
            GameObject found = null;
            foreach (string segment in segments)
            {
                // Each slash-separated segment is matched among the previous match's direct
                // children, starting from the host's roots; a segment with no match ends the
                // search with null, and Match falls back to inactive objects by name only.
                found = Match(level.ToList(), segment);
                if (found == null) return null;
                level = found.transform.Cast<Transform>().Select(t => t.gameObject);
            }
            return found;
        }

        // An active object of that name first; else one whose own or descendants' Text shows the text.
        static GameObject Match(List<GameObject> candidates, string segment) =>
            candidates.FirstOrDefault(g => g.activeInHierarchy && g.name == segment)
            ?? candidates.FirstOrDefault(g => g.activeInHierarchy && g.GetComponentsInChildren<Text>().Any(t => Plain(t.text) == segment || t.text == segment))
            ?? candidates.FirstOrDefault(g => g.name == segment);

        /// <summary>
        /// Strips rich-text tags, so a label "&lt;b&gt;Save&lt;/b&gt;" is matched by the segment
        /// Save.
        /// </summary>
        static string Plain(string s) => System.Text.RegularExpressions.Regex.Replace(s ?? "", "<[^>]+>", "");

        // ---- show ----
        public string Show(string path)
        {
            var sb = new StringBuilder();
            // An empty path lists every root.
            if (string.IsNullOrEmpty(path)) foreach (GameObject root in Host.Roots()) Show(root, 0, sb);
            else Show(Find(path), 0, sb);
            return sb.ToString();
        }

        static void Show(GameObject go, int depth, StringBuilder sb)
        {
            // An inactive object is skipped with its whole subtree, so the listing shows only what
            // is active in the hierarchy, two spaces of indent per level.
            if (!go.activeInHierarchy) return;
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            string what = Describe(go);
            if (what.Length > 0) sb.Append("  ").Append(what);
            sb.Append('\n');
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, sb);
        }

        /// <summary>
        /// Newlines are escaped so that each object stays on one line.
        /// </summary>
        static string Q(string s) => "\"" + (s ?? "").Replace("\n", "\\n") + "\"";
        /// <summary>
        /// At most three decimals in invariant culture: 2 prints as 2 and 1.23456 as 1.235.
        /// </summary>
        static string F(float f) => f.ToString("0.###", CultureInfo.InvariantCulture);

        public static string Describe(GameObject go)
        {
            var parts = new List<string>();
            InputField input = go.GetComponent<InputField>();
            if (input != null) parts.Add("[input " + Q(input.text) + (input.interactable ? "" : " disabled") + "]");
            Text text = go.GetComponent<Text>();
            // The input's own text component is skipped so that its value is not shown twice, once
            // in [input] and once as a quoted text.
            if (text != null && text.text.Length > 0 && (input == null || input.textComponent != text)) parts.Add(Q(text.text));
            if (go.GetComponent<Button>() is Button b) parts.Add(b.interactable ? "[button]" : "[button disabled]");
            if (go.GetComponent<Toggle>() is Toggle t) parts.Add("[toggle " + (t.isOn ? "on" : "off") + "]");
            if (go.GetComponent<Slider>() is Slider s) parts.Add("[slider " + F(s.value) + " of " + F(s.minValue) + ".." + F(s.maxValue) + "]");
            if (go.GetComponent<Dropdown>() is Dropdown d)
                parts.Add("[dropdown " + d.value + ": " + string.Join(" | ", d.options.Select(o => o.text)) + "]");
            if (go.GetComponent<RawImage>() is RawImage r) parts.Add(r.texture != null ? "[image " + r.texture.width + "x" + r.texture.height + "]" : "[image none]");
            if (go.GetComponent<UILineRenderer>() is UILineRenderer l)
            {
                Vector2[] p = l.Points ?? new Vector2[0];
                // The range is the points' bounding box: points (0,1) and (2,5) give x 0..2 y
                // 1..5.
                string range = p.Length == 0 ? "" : " x " + F(p.Min(v => v.x)) + ".." + F(p.Max(v => v.x)) + " y " + F(p.Min(v => v.y)) + ".." + F(p.Max(v => v.y));
                parts.Add("[line " + p.Length + " points" + range + "]");
            }
            return string.Join(" ", parts);
        }
    }
}
