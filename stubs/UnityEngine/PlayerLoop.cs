// Stand-in for the Unity engine (not the engine itself): the frame loop that sends the life-cycle
// messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy),
// steps coroutines and Invoke timers, and carries out Destroy and scene loads at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        /// <summary>
        /// Every frame advances the clock by exactly this step and runs FixedUpdate exactly once.
        /// In Unity, frame length varies, and FixedUpdate can run zero or several times in one
        /// frame.
        /// </summary>
        internal const float FrameStep = 0.02f;
        internal static float time;
        internal static int frameCount;
        internal static bool inFrame;
        internal static int buildingAssets;
        static int deferDepth;
        static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<GameObject> allObjects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<(float at, Object obj)> timedDestroy = new List<(float, Object)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Exception> exceptions = new List<Exception>();

        internal sealed class Invocation
        {
            public readonly MonoBehaviour target; public readonly string method; public float at; public readonly float repeat;
            public Invocation(MonoBehaviour target, string method, float at, float repeat) { this.target = target; this.method = method; this.at = at; this.repeat = repeat; }
        }

        internal static void Register(GameObject go) { if (!go.isAsset) allObjects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() => allObjects.Where(g => !g.destroyed).ToList();

        internal static void Reset()
        {
            foreach (GameObject g in allObjects.ToList()) if (g.transform.parent == null) DestroyNow(g);
            allObjects.Clear(); pendingAwake.Clear(); pendingDestroy.Clear(); timedDestroy.Clear();
            coroutines.Clear(); invokes.Clear(); exceptions.Clear();
            time = 0; frameCount = 0; deferDepth = 0; inFrame = false;
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }
        internal static bool Has(Component c, string name) => Find(c.GetType(), name) != null;

        /// <summary>Calls a message; an exception is printed and the loop goes on, as in Unity.</summary>
        internal static object Call(Component c, string name, object arg)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && c is MonoBehaviour mb && (name == "Start" || name == "OnEnable" || name == "Awake")) { mb.StartCoroutine(e); return null; }
                return r;
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); return null; }
        }
        internal static void Report(Exception ex)
        {
            exceptions.Add(ex);
            Debug.LogException(ex);
        }

        static void Wake(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
            if (b.enabledField && !b.enableSent && !b.destroyed && b.gameObject.activeInHierarchy) { b.enableSent = true; Call(b, "OnEnable", null); }
        }
        static void Disable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false; Call(b, "OnDisable", null);
        }

        internal static void ComponentAdded(Component c)
        {
            if (deferDepth > 0) pendingAwake.Add(c); else Wake(c);
        }
        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToList())
                foreach (Component c in g.components.ToList())
                {
                    if (!(c is Behaviour b)) continue;
                    if (active) { if (deferDepth > 0) pendingAwake.Add(c); else Wake(c); }
                    else if (!g.activeInHierarchy) Disable(b);
                }
        }
        internal static void EnabledChanged(Behaviour b, bool value) { if (value) Wake(b); else Disable(b); }

        sealed class Deferral : IDisposable
        {
            public void Dispose()
            {
                if (--deferDepth > 0) return;
                var list = pendingAwake.ToList(); pendingAwake.Clear();
                foreach (Component c in list) Wake(c);
            }
        }
        /// <summary>While a scene or a clone is being made, Awake and OnEnable wait until it is whole.</summary>
        internal static IDisposable Defer() { deferDepth++; return new Deferral(); }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.transform.SetParentRaw(null);
                go.destroyed = true;
                allObjects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                Disable(b);
                if (b.awoken) Call(b, "OnDestroy", null);
            }
            c.destroyed = true;
        }

        // ---- the frame ----
        static List<Behaviour> Running() =>
            LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabledField && b.awoken).ToList();
        static bool Alive(Behaviour b) => !b.destroyed && b.enabledField && b.gameObject.activeInHierarchy;

        /// <summary>One frame; events (the host's taps and typing) are handled after Start and before
        /// Update, as the event system does.</summary>
        internal static void RunFrame(Action events)
        {
            inFrame = true;
            time += FrameStep;
            frameCount++;
            foreach (Behaviour b in Running()) if (!b.started && Alive(b)) { b.started = true; Call(b, "Start", null); }
            if (events != null)
                try { events(); }
                catch (Exception ex) { Report(ex); }
            foreach (string phase in new[] { "FixedUpdate", "Update" })
                foreach (Behaviour b in Running()) if (b.started && Alive(b)) Call(b, phase, null);
            foreach (Invocation inv in invokes.Where(i => i.at <= time + 1e-4f).ToList())
            {
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                if (inv.target && inv.target.isActiveAndEnabled) Call(inv.target, inv.method, null);
            }
            StepCoroutines(false);
            foreach (string phase in new[] { "LateUpdate", "OnGUI" })
                foreach (Behaviour b in Running()) if (b.started && Alive(b)) Call(b, phase, null);
            StepCoroutines(true);
            foreach (var td in timedDestroy.Where(d => d.at <= time + 1e-4f).ToList()) { timedDestroy.Remove(td); pendingDestroy.Add(td.obj); }
            EndOfFrame();
            inFrame = false;
            SceneManagement.SceneManager.ApplyPendingLoad();
        }

        internal static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList(); pendingDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
                try { c.Resume(endOfFrame); }
                catch (Exception ex) { c.finished = true; Report(ex); }
            coroutines.RemoveAll(c => c.finished);
        }
    }
}
