// Stand-in only (not a Unity API): the engine's frame loop as the player drives it. It calls the
// MonoBehaviour messages in Unity's order (Awake and OnEnable as an object becomes active, Start before
// its first Update, FixedUpdate, physics and mouse messages, Update, coroutines and Invoke, LateUpdate,
// OnGUI, end of frame), applies Destroy at the end of the frame and loads a scene asked for during the
// frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static int loadingDepth;

        /// <summary>Objects made while this is set are assets (prefabs): never awake, never found.</summary>
        public static bool CreatingAssets { get; set; }

        /// <summary>The folder behind Application.persistentDataPath and PlayerPrefs.</summary>
        public static string DataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "data");

        /// <summary>The build's scenes in order, each with the method that builds it (what a scene file holds).</summary>
        public static void RegisterScene(string sceneName, Action build) { SceneManagement.SceneManager.RegisterScene(sceneName, build); }

        /// <summary>Loads a scene at once, as the player does with the first one.</summary>
        public static void LoadFirstScene(string sceneName) { SceneManagement.SceneManager.LoadNow(sceneName); }
        public static void LoadFirstScene(int buildIndex) { SceneManagement.SceneManager.LoadNow(buildIndex); }

        /// <summary>What Resources.Load finds under a path besides the text files (prefabs, art).</summary>
        public static void RegisterResource(string path, Object asset) { Resources.Register(path, asset); }

        /// <summary>The root objects kept by DontDestroyOnLoad.</summary>
        public static GameObject[] PersistentRoots() { return GameObject.Live().Where(g => g.sceneHandle == SceneManagement.SceneManager.DontDestroyOnLoadHandle && g.transform.parent == null).ToArray(); }

        /// <summary>Set once the game called Application.Quit.</summary>
        public static bool QuitRequested { get { return Application.QuitRequested; } }

        /// <summary>Points the data folder elsewhere and forgets what PlayerPrefs had read.</summary>
        public static void SetDataPath(string path) { DataPath = path; PlayerPrefs.Reload(); }

        /// <summary>A start as clean as a new process: every object is forgotten, and the static fields of
        /// the engine stand-in and of the given script assemblies go back to their initial values, as a
        /// new start of the player (or Unity's domain reload) has them. A type whose static fields are
        /// readonly holds only fixed values and is left as it is. The runtime runs a type initializer only
        /// once, so it is called here through its code pointer.</summary>
        public static unsafe void ResetDomain(params Assembly[] scripts)
        {
            foreach (Assembly assembly in scripts.Append(typeof(EngineLoop).Assembly).Distinct())
                foreach (Type type in assembly.GetTypes())
                {
                    if (type.ContainsGenericParameters) continue;
                    FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    if (fields.Length == 0 || fields.Any(f => f.IsInitOnly)) continue;
                    foreach (FieldInfo f in fields.Where(f => !f.IsLiteral))
                        f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                    if (type.TypeInitializer != null) ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
                }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance();
            InputFeed.Apply();
            foreach (MonoBehaviour mb in Snapshot())
            {
                if (!mb.started && Runs(mb))
                {
                    mb.started = true;
                    Messages.Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in Snapshot()) if (mb.started && Runs(mb)) Messages.Call(mb, "FixedUpdate");
            PhysicsStep.Run();
            foreach (MonoBehaviour mb in Snapshot()) if (mb.started && Runs(mb)) Messages.Call(mb, "Update");
            Invokes.Run();
            Coroutines.Run(false);
            foreach (MonoBehaviour mb in Snapshot()) if (mb.started && Runs(mb)) Messages.Call(mb, "LateUpdate");
            GuiFeed.BeginPass();
            foreach (MonoBehaviour mb in Snapshot()) if (mb.started && Runs(mb)) Messages.Call(mb, "OnGUI");
            GuiFeed.EndPass();
            Coroutines.Run(true);
            RunDestroys();
            SceneManagement.SceneManager.RunPendingLoad();
            InputFeed.EndFrame();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunSeconds(float seconds) { Run(Mathf.CeilToInt(seconds / FrameTime - 0.001f)); }

        static List<MonoBehaviour> Snapshot() { return behaviours.ToList(); }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && !mb.gameObject.isAsset; }

        internal static void BeginLoading() { loadingDepth++; }
        internal static void EndLoading(IEnumerable<GameObject> roots)
        {
            loadingDepth--;
            foreach (GameObject go in roots.ToList()) Activate(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (loadingDepth > 0 || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
            Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        /// <summary>Awake and OnEnable for every component below go that is now active.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.destroyed || go.isAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Awaken(c);
            foreach (Transform child in go.transform.Children()) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && mb.onEnableCalled)
                {
                    mb.onEnableCalled = false;
                    Messages.Call(mb, "OnDisable");
                }
                if (c is MonoBehaviour owner) Coroutines.StopAll(owner);
            }
            foreach (Transform child in go.transform.Children())
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (loadingDepth > 0 || go.isAsset) return;
            bool isActive = go.activeInHierarchy;
            if (isActive && !wasActive) Activate(go);
            else if (!isActive && wasActive) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || loadingDepth > 0 || b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Awaken(mb);
            else if (mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = pendingDestroys.Where(p => p.Value <= Time.time + 1E-4f).ToList();
            foreach (KeyValuePair<Object, float> p in due)
            {
                pendingDestroys.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset) Deactivate(go);
                DestroyTree(go);
                go.transform.DetachFromParent();
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnableCalled) { mb.onEnableCalled = false; Messages.Call(mb, "OnDisable"); }
                    if (mb.awoken) Messages.Call(mb, "OnDestroy");
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                    behaviours.Remove(mb);
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.Children()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.awoken) Messages.Call(mb, "OnDestroy");
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            GameObject.Forget(go);
        }
    }
}
