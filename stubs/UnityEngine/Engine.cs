// Stand-in for the Unity engine (not the engine itself): Time, Screen, Input, Application,
// PlayerPrefs, Debug, Resources, assets (TextAsset, Sprite, Font), Camera, Animator and the
// enums that the scripts name. Input holds only what the host's commands give it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Both deltaTime and fixedDeltaTime give the same frame step in this stub, and neither can
        /// be set, unlike Unity, where fixedDeltaTime is its own settable physics step.
        /// </summary>
        public static float deltaTime => PlayerLoop.FrameStep;
        public static float fixedDeltaTime => PlayerLoop.FrameStep;
        public static float time => PlayerLoop.time;
        public static int frameCount => PlayerLoop.frameCount;
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        internal const int LongSide = 1920, ShortSide = 1080;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        static bool Portrait => orientation == ScreenOrientation.Portrait || orientation == ScreenOrientation.PortraitUpsideDown;
        /// <summary>
        /// Width and height are a fixed 1920 by 1080 in this stub, swapped only by orientation,
        /// where Unity reports the real size of the display.
        /// </summary>
        public static int width => Portrait ? ShortSide : LongSide;
        public static int height => Portrait ? LongSide : ShortSide;
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    /// <summary>Input as the host's commands give it for the frames that follow; nothing else.</summary>
    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        internal static void Clear() { touches.Clear(); keysUp.Clear(); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".chemistry-toolkit");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always false in this stub, where Unity gives true when running on a phone or tablet.
        /// </summary>
        public static bool isMobilePlatform => false;
        /// <summary>
        /// A fixed string in this stub, where Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>Set by Quit; the host ends when it sees it.</summary>
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// Only sets the flag and prints a line in this stub, where Unity closes the running
        /// player.
        /// </summary>
        public static void Quit() { quitRequested = true; Console.WriteLine("Application.Quit"); }
        /// <summary>
        /// Only prints the address in this stub, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }
        public static event Action quitting;
        internal static void RaiseQuitting() => quitting?.Invoke();
    }

    /// <summary>Preferences kept in a file in persistentDataPath, so they last from run to run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                string file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    values = new Dictionary<string, string>();
                    loadedFrom = file;
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                        }
                }
                return values;
            }
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Each set writes the whole file at once in this stub, where Unity keeps changes in memory
        /// until Save is called or the player quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save() =>
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("Debug.Log: " + message);
        /// <summary>
        /// The context object is ignored in this stub, where Unity uses it to highlight that object
        /// in the editor when the message is clicked.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.WriteLine("Debug.LogWarning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Debug.LogError: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Console.WriteLine("Debug.LogException: " + e);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
    }

    /// <summary>Prefabs that the host registered under a path, else src/Resources text assets.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static void Clear() { builders.Clear(); loaded.Clear(); }

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object o) && o) return o;
            if (builders.TryGetValue(path, out Func<Object> build))
            {
                PlayerLoop.buildingAssets++;
                try { o = build(); } finally { PlayerLoop.buildingAssets--; }
            }
            else
            {
                string baseName = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                // Only these three extensions become text assets in this stub, where Unity also
                // imports others such as .csv and .xml.
                foreach (string ext in new[] { ".json", ".txt", ".bytes" })
                    if (File.Exists(baseName + ext))
                    {
                        o = new TextAsset(File.ReadAllBytes(baseName + ext)) { name = Path.GetFileName(path) };
                        break;
                    }
            }
            if (o != null) loaded[path] = o;
            return o;
        }
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        /// <summary>
        /// The pivot is ignored and not stored in this stub, where Unity uses it as the sprite's
        /// origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
    public class Font : Object { }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        // UI on an overlay canvas: world space is screen space.
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
    }

    /// <summary>Behaviour run when its Animator enters or leaves the state it belongs to.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    /// <summary>A state machine without animation: a trigger enters the state of that name at once.</summary>
    public class Animator : Behaviour
    {
        /// <summary>The states, each with its behaviours, as the host builds them.</summary>
        public List<(string name, StateMachineBehaviour[] behaviours)> states = new List<(string, StateMachineBehaviour[])>();
        public string currentState;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) => Enter(name);
        public void Play(string stateName) => Enter(stateName);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;

        void Enter(string name)
        {
            int next = states.FindIndex(s => s.name == name);
            if (next < 0) return;
            int prev = states.FindIndex(s => s.name == currentState);
            if (prev >= 0)
                foreach (var b in states[prev].behaviours) b.OnStateExit(this, new AnimatorStateInfo { stateName = currentState }, 0);
            currentState = name;
            foreach (var b in states[next].behaviours) b.OnStateEnter(this, new AnimatorStateInfo { stateName = name }, 0);
        }
    }
}
