// Stand-in for the Unity engine (not the engine itself): the build list of scenes, which the host
// registers, and scene loads that replace the loaded scene's objects with a new build of a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        internal int Handle => handle;
        /// <summary>The build list's name of a loaded scene; an invalid scene (one not loaded) has none.</summary>
        public string name
        {
            get
            {
                int index = SceneManager.IndexOfHandle(handle);
                return index >= 0 ? SceneManager.buildList[index].name : (handle == SceneManager.DontDestroyOnLoadHandle ? "DontDestroyOnLoad" : null);
            }
        }
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => !(a == b);
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => handle;
    }

    /// <summary>The build list's scene paths, as the editor's build settings hold them.</summary>
    public static class SceneUtility
    {
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < SceneManager.buildList.Count ? "Assets/Scenes/" + SceneManager.buildList[buildIndex].name + ".unity" : "";
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;
        internal static readonly List<(string name, Action build)> buildList = new List<(string, Action)>();
        internal static int activeHandle;
        static int nextHandle = 1;
        static int activeIndex = -1;
        static (int index, AsyncOperation op)? pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static int IndexOfHandle(int handle) => handle == activeHandle ? activeIndex : -1;
        internal static void SetBuildList(IEnumerable<(string, Action)> scenes)
        {
            buildList.Clear(); buildList.AddRange(scenes);
            activeHandle = 0; activeIndex = -1; pending = null; sceneLoaded = null;
        }

        public static Scene GetActiveScene() => new Scene(activeHandle);
        public static Scene GetSceneByBuildIndex(int index) => new Scene(index == activeIndex ? activeHandle : 0);

        static int IndexOf(string name) => buildList.FindIndex(s => s.name == name || s.name == System.IO.Path.GetFileNameWithoutExtension(name));

        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(string sceneName) => LoadScene(Checked(sceneName), LoadSceneMode.Single);
        /// <summary>
        /// The mode is ignored here: an Additive load still destroys the loaded scene's root
        /// objects, and sceneLoaded reports Single. Unity, by contrast, keeps the loaded scenes and
        /// adds the new one.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Request(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Request(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Request(Checked(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Request(sceneBuildIndex);

        static int Checked(string name)
        {
            int i = IndexOf(name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        // A load asked for during a frame is carried out at the end of that frame.
        static AsyncOperation Request(int index)
        {
            var op = new AsyncOperation();
            if (index < 0 || index >= buildList.Count) { Debug.LogError("Scene with build index " + index + " couldn't be loaded"); return op; }
            pending = (index, op);
            if (!PlayerLoop.inFrame) ApplyPendingLoad();
            return op;
        }

        internal static void ApplyPendingLoad()
        {
            if (pending == null) return;
            var (index, op) = pending.Value; pending = null;
            foreach (GameObject g in PlayerLoop.LiveObjects())
                if (g.transform.parent == null && g.sceneHandle != DontDestroyOnLoadHandle) PlayerLoop.DestroyNow(g);
            activeHandle = nextHandle++;
            activeIndex = index;
            using (PlayerLoop.Defer()) buildList[index].build();
            op.Complete();
            sceneLoaded?.Invoke(new Scene(activeHandle), LoadSceneMode.Single);
        }
    }
}
