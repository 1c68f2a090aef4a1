// Stand-in for the Unity engine (not the engine itself). Not Unity API: the host's side of the
// engine, which the player (and the tests through it) use as the Unity player would: the build
// list, registered prefabs, frames, input from commands, and pointer events.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Ends every object and clears the registries, input and time: a fresh start.</summary>
        public static void Reset()
        {
            PlayerLoop.Reset();
            Resources.Clear();
            SceneManager.SetBuildList(new (string, Action)[0]);
            Input.Clear();
            Input.mousePosition = Vector3.zero;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Application.quitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            pointerOver = null; pressed = null; pressData = null;
        }

        public static void SetBuildList(IEnumerable<(string name, Action build)> scenes) => SceneManager.SetBuildList(scenes);
        public static void RegisterPrefab(string path, Func<GameObject> build) => Resources.builders[path] = build;
        /// <summary>Builds an asset (a prefab, or a canvas that a script's field points at) outside the scene.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            PlayerLoop.buildingAssets++;
            try { return build(); } finally { PlayerLoop.buildingAssets--; }
        }

        public static IReadOnlyList<Exception> Exceptions => PlayerLoop.exceptions;
        public static bool QuitRequested => Application.quitRequested;

        /// <summary>Runs one frame, with the host's events in it; input given for one frame is cleared after it.</summary>
        public static void RunFrame(Action events = null)
        {
            PlayerLoop.RunFrame(events);
            Input.Clear();
        }
        public static void RunFor(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / PlayerLoop.FrameStep));
            for (int i = 0; i < frames && !Application.quitRequested; i++) RunFrame();
        }

        /// <summary>The root objects of the loaded scene, then those kept across loads.</summary>
        public static GameObject[] Roots() =>
            PlayerLoop.LiveObjects().Where(g => g.transform.parent == null)
                .OrderBy(g => g.sceneHandle == SceneManager.DontDestroyOnLoadHandle ? 1 : 0).ToArray();

        public static void KeyForOneFrame(KeyCode key) => Input.keysUp.Add(key);
        public static void TouchForOneFrame(Vector2 position) =>
            Input.touches.Add(new Touch { position = position, phase = TouchPhase.Began, tapCount = 1 });

        static GameObject pointerOver;
        static PointerEventData Data(Vector2 position) =>
            new PointerEventData(EventSystem.current) { position = position, pressPosition = position };

        /// <summary>The pointer moves onto target: exit for the object it leaves, enter up target's hierarchy.</summary>
        public static void PointAt(GameObject target, Vector2 position)
        {
            Input.mousePosition = position;
            if (pointerOver == target) return;
            var leaving = pointerOver != null ? Ancestors(pointerOver) : new List<GameObject>();
            var entering = target != null ? Ancestors(target) : new List<GameObject>();
            foreach (GameObject g in leaving.Where(g => !entering.Contains(g)))
                ExecuteEvents.Execute(g, Data(position), ExecuteEvents.pointerExitHandler);
            foreach (GameObject g in entering.Where(g => !leaving.Contains(g)))
                ExecuteEvents.Execute(g, Data(position), ExecuteEvents.pointerEnterHandler);
            pointerOver = target;
        }
        static List<GameObject> Ancestors(GameObject g)
        {
            var list = new List<GameObject>();
            for (Transform t = g ? g.transform : null; t != null; t = t.parent) list.Add(t.gameObject);
            return list;
        }

        static GameObject pressed;
        static PointerEventData pressData;

        /// <summary>The pointer comes onto target and goes down there; it is held until Release.
        /// Returns the object up target's hierarchy that took the press, or null.</summary>
        public static GameObject Press(GameObject target, Vector2 position)
        {
            PointAt(target, position);
            pressData = Data(position);
            pressData.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = position, worldPosition = position };
            pressData.pointerPressRaycast = pressData.pointerCurrentRaycast;
            pressed = ExecuteEvents.ExecuteHierarchy(target, pressData, ExecuteEvents.pointerDownHandler);
            pressData.pointerPress = pressed; pressData.rawPointerPress = target; pressData.eligibleForClick = true;
            return pressed;
        }

        /// <summary>The held pointer comes up at position; false when nothing is pressed.</summary>
        public static bool Release(Vector2 position)
        {
            if (pressData == null) return false;
            Input.mousePosition = position;
            pressData.position = position;
            if (pressed != null) ExecuteEvents.Execute(pressed, pressData, ExecuteEvents.pointerUpHandler);
            pressed = null; pressData = null;
            return true;
        }

        /// <summary>A tap: the pointer comes onto target, then down, up and click, as the event system sends them.</summary>
        public static void Click(GameObject target, Vector2 position)
        {
            TouchForOneFrame(position);
            GameObject down = Press(target, position);
            // with no press handler, the click handler is the pressed object, as in the event system
            pressed = down ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            PointerEventData data = pressData;
            data.pointerPress = pressed;
            GameObject clicked = pressed;
            Release(position);
            if (clicked != null && clicked == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
                ExecuteEvents.Execute(clicked, data, ExecuteEvents.pointerClickHandler);
        }

        /// <summary>Begin-drag, drag and end-drag on the handler up target's hierarchy, moving by delta.</summary>
        public static void Drag(GameObject target, Vector2 from, Vector2 delta)
        {
            PointAt(target, from);
            PointerEventData data = Data(from);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = target, screenPosition = from, worldPosition = from };
            data.pointerPressRaycast = data.pointerCurrentRaycast;
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            data.pointerPress = pressed;
            GameObject dragged = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            data.pointerDrag = dragged;
            data.dragging = true;
            if (dragged != null)
            {
                ExecuteEvents.Execute(dragged, data, ExecuteEvents.initializePotentialDrag);
                ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
            }
            data.delta = delta;
            data.position = from + delta;
            Input.mousePosition = data.position;
            if (dragged != null) ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
            Input.touches.Add(new Touch { position = data.position, deltaPosition = delta, phase = TouchPhase.Moved });
            if (pressed != null) ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);
            if (dragged != null) ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
        }
    }
}
