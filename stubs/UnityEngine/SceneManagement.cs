// Stand-in for UnityEngine.SceneManagement: scenes load by name or build index through the scene table
// that the player registers (EngineLoop stand-in), at the end of the frame as in Unity. A scene not in
// the table is an error, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name { get { return SceneManager.NameOf(handle); } }
        public int buildIndex { get { return SceneManager.IndexOf(handle); } }
        public bool isLoaded { get { return SceneManager.IsLoaded(handle); } }
        /// <summary>
        /// Always built from the name under Assets/Scenes here, while in Unity it is the scene's
        /// real asset path.
        /// </summary>
        public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
        public bool IsValid() { return handle != 0; }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return GameObject.Live().Where(g => g.sceneHandle == h && g.transform.parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene && ((Scene)o).handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        internal const int DontDestroyOnLoadHandle = -1;
        static List<KeyValuePair<string, Action>> table = new List<KeyValuePair<string, Action>>();
        static Dictionary<int, int> loaded = new Dictionary<int, int>(); // handle -> build index
        static int nextHandle = 1;
        static int activeHandle;
        static AsyncOperation pending;
        static int pendingIndex;
        static LoadSceneMode pendingMode;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static int ActiveHandle { get { return activeHandle; } }
        internal static Scene SceneOfHandle(int h) { return new Scene(h); }
        internal static string NameOf(int h) { int i; return loaded.TryGetValue(h, out i) ? table[i].Key : (h == DontDestroyOnLoadHandle ? "DontDestroyOnLoad" : null); }
        internal static int IndexOf(int h) { int i; return loaded.TryGetValue(h, out i) ? i : -1; }
        internal static bool IsLoaded(int h) { return loaded.ContainsKey(h); }

        internal static void RegisterScene(string sceneName, Action build) { table.Add(new KeyValuePair<string, Action>(sceneName, build)); }
        public static int sceneCountInBuildSettings { get { return table.Count; } }
        public static int sceneCount { get { return loaded.Count; } }

        public static Scene GetActiveScene() { return new Scene(activeHandle); }
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; activeHandle = scene.handle; return true; }
        /// <summary>
        /// Matches only the exact short name of a loaded scene, while Unity also accepts the
        /// scene's path.
        /// </summary>
        public static Scene GetSceneByName(string sceneName) { return new Scene(loaded.FirstOrDefault(p => table[p.Value].Key == sceneName).Key); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(loaded.FirstOrDefault(p => p.Value == index).Key); }
        public static Scene GetSceneAt(int index) { return new Scene(loaded.Keys.ElementAt(index)); }

        static int Resolve(string sceneName)
        {
            string shortName = sceneName.Split('/').Last();
            if (shortName.EndsWith(".unity")) shortName = shortName.Substring(0, shortName.Length - 6);
            int i = table.FindIndex(p => p.Key == shortName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return i;
        }
        static bool Valid(int index)
        {
            if (index >= 0 && index < table.Count) return true;
            Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { int i = Resolve(sceneName); if (i >= 0) LoadScene(i, mode); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!Valid(sceneBuildIndex)) return;
            Queue(sceneBuildIndex, mode, new AsyncOperation { progress = 0.9f });
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { int i = Resolve(sceneName); return i >= 0 ? LoadSceneAsync(i, mode) : null; }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            if (!Valid(sceneBuildIndex)) return null;
            AsyncOperation op = new AsyncOperation();
            Queue(sceneBuildIndex, mode, op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unloads at once and hands back an operation that is already done, and it does not
            // refuse the last loaded scene as Unity does.
            Unload(scene.handle);
            AsyncOperation op = new AsyncOperation { progress = 1f };
            op.isDone = true;
            return op;
        }

        static void Queue(int index, LoadSceneMode mode, AsyncOperation op)
        {
            pending = op;
            pendingIndex = index;
            pendingMode = mode;
            Debug.Log("[engine] loading scene " + index + " (" + table[index].Key + ")");
        }

        /// <summary>Called by the frame loop at the end of each frame.</summary>
        internal static void RunPendingLoad()
        {
            if (pending == null) return;
            AsyncOperation op = pending;
            if (op.progress < 0.9f)
            {
                // Progress is not tied to any real work: an async load goes 0, 0.3, 0.6, 0.9 over
                // three ends of frame and, if allowSceneActivation is set, loads at the fourth,
                // while LoadScene queues at 0.9 and so loads at the end of the frame it was asked
                // in.
                op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                return;
            }
            if (!op.allowSceneActivation) return;
            pending = null;
            Load(pendingIndex, pendingMode);
            op.progress = 1f;
            op.isDone = true;
            op.Completed();
        }

        internal static void LoadNow(string sceneName) { int i = Resolve(sceneName); if (i >= 0) Load(i, LoadSceneMode.Single); }
        internal static void LoadNow(int index) { if (Valid(index)) Load(index, LoadSceneMode.Single); }

        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (int h in loaded.Keys.ToList()) Unload(h);
            int handle = nextHandle++;
            loaded[handle] = index;
            int previous = activeHandle;
            activeHandle = handle;
            if (mode == LoadSceneMode.Additive && previous != 0) activeHandle = previous;
            int keep = activeHandle;
            activeHandle = handle;
            EngineLoop.BeginLoading();
            try
            {
                table[index].Value();
            }
            finally
            {
                activeHandle = keep;
                EngineLoop.EndLoading(new Scene(handle).GetRootGameObjects());
            }
            Time.SceneLoaded();
            Debug.Log("[engine] scene " + index + " (" + table[index].Key + ") loaded");
            sceneLoaded?.Invoke(new Scene(handle), mode);
        }

        static void Unload(int handle)
        {
            if (!loaded.ContainsKey(handle)) return;
            foreach (GameObject go in new Scene(handle).GetRootGameObjects()) EngineLoop.DestroyNow(go);
            Scene s = new Scene(handle);
            sceneUnloaded?.Invoke(s);
            loaded.Remove(handle);
        }
    }
}
