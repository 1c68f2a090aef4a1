// The player's builders: small helpers that make UI objects as a scene or prefab holds them,
// with buttons wired by persistent calls (a target script and its method), as in the editor.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ChemPlayer
{
    public static class Ui
    {
        public static GameObject Node(string name, Transform parent, float w = 100, float h = 30)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        /// <summary>A root canvas covering the screen.</summary>
        public static GameObject Canvas(string name = "Canvas")
        {
            GameObject go = Node(name, null, Screen.width, Screen.height);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
            go.AddComponent<GraphicRaycaster>();
            return go;
        }

        public static Text Text(Transform parent, string name, string text, float w = 200, float h = 30)
        {
            Text t = Node(name, parent, w, h).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(Transform parent, string name, float w = 100, float h = 100) => Node(name, parent, w, h).AddComponent<Image>();
        public static RawImage RawImage(Transform parent, string name, float w = 400, float h = 300) => Node(name, parent, w, h).AddComponent<RawImage>();

        /// <summary>A button with its label; each call is a persistent call of a script's method
        /// (with its static argument, when given).</summary>
        public static Button Button(Transform parent, string name, string label, Delegate call = null, params object[] args)
        {
            GameObject go = Node(name, parent, 160, 40);
            Image img = go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            b.targetGraphic = img;
            Text(go.transform, "Text", label, 160, 40);
            if (call != null) b.onClick.AddPersistentListener(call, args);
            return b;
        }

        public static InputField Input(Transform parent, string name, string placeholder = "", float w = 200, float h = 40)
        {
            GameObject go = Node(name, parent, w, h);
            go.AddComponent<Image>();
            InputField f = go.AddComponent<InputField>();
            f.targetGraphic = go.GetComponent<Image>();
            Text ph = Text(go.transform, "Placeholder", placeholder, w, h);
            f.placeholder = ph;
            f.textComponent = Text(go.transform, "Text", "", w, h);
            return f;
        }

        public static Toggle Toggle(Transform parent, string name, string label, bool on, Delegate call = null)
        {
            GameObject go = Node(name, parent, 200, 30);
            Toggle t = go.AddComponent<Toggle>();
            t.SetIsOnWithoutNotify(on);
            Text(go.transform, "Label", label);
            if (call != null) t.onValueChanged.AddPersistentListener(call);
            return t;
        }

        public static Slider Slider(Transform parent, string name, float min, float max, float value, Delegate call = null)
        {
            Slider s = Node(name, parent, 200, 20).AddComponent<Slider>();
            s.minValue = min; s.maxValue = max; s.SetValueWithoutNotify(value);
            if (call != null) s.onValueChanged.AddPersistentListener(call);
            return s;
        }

        public static Dropdown Dropdown(Transform parent, string name, Delegate call = null)
        {
            GameObject go = Node(name, parent, 300, 40);
            go.AddComponent<Image>();
            Dropdown d = go.AddComponent<Dropdown>();
            d.captionText = Text(go.transform, "Label", "", 300, 40);
            if (call != null) d.onValueChanged.AddPersistentListener(call);
            return d;
        }

        /// <summary>A scroll view: the ScrollRect with its viewport and content, and a vertical scrollbar.</summary>
        public static ScrollRect Scroll(Transform parent, string name, float w = 600, float h = 400)
        {
            GameObject go = Node(name, parent, w, h);
            ScrollRect sr = go.AddComponent<ScrollRect>();
            GameObject viewport = Node("Viewport", go.transform, w, h);
            sr.viewport = (RectTransform)viewport.transform;
            sr.content = (RectTransform)Node("Content", viewport.transform, w, h).transform;
            sr.verticalScrollbar = Node("Scrollbar", go.transform, 20, h).AddComponent<Scrollbar>();
            return sr;
        }

        /// <summary>What every screen's canvas holds: the script that answers the phone's back key,
        /// and the quick access panel.</summary>
        public static void BackKeyAndQuickAccess(Transform canvas)
        {
            Node("BackKey", canvas, 0, 0).AddComponent<ApplicationShutdownController>();
            ShellScenes.QuickAccess(canvas);
        }

        /// <summary>A method of a script as a delegate, for a persistent call.</summary>
        public static Delegate M(object target, string method)
        {
            var mi = target.GetType().GetMethod(method);
            var types = Array.ConvertAll(mi.GetParameters(), p => p.ParameterType);
            Type del = types.Length == 0 ? typeof(UnityAction) : typeof(UnityAction<>).MakeGenericType(types);
            return Delegate.CreateDelegate(del, target, mi);
        }
    }
}
