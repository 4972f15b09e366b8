// Stand-in for the Unity player: the frame loop, scenes, time, logging, and the host calls that example/ and tests/ use.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long, so Time.deltaTime never varies and FixedUpdate runs
        /// once a frame. In Unity frame length varies and FixedUpdate runs zero or more times a
        /// frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        internal sealed class SceneData
        {
            public string name;
            public int buildIndex;
            public Action build;
        }

        static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene;
        static SceneData pendingLoad;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> Live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static double time, levelLoadTime;
        internal static int frameCount;
        internal static System.Random random = new System.Random(1);
        static int suspended;

        /// <summary>Registers a scene; its build index is the order of registration.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add(new SceneData { name = name, buildIndex = scenes.Count, build = build });
        }

        /// <summary>Loads the first scene at once, before any frame runs.</summary>
        public static void Start(string sceneName)
        {
            var s = FindScene(sceneName);
            if (s == null) throw new ArgumentException(NotInBuild(sceneName));
            Load(s);
        }

        /// <summary>Makes a prefab: outside the scene, no lifecycle, never found. Children parented to it become part of it.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            MakePrefab(go);
            return go;
        }

        internal static void MakePrefab(GameObject root)
        {
            foreach (var go in root.Tree(true).ToList())
            {
                go.isPrefab = true;
                go.scene = null;
                objects.Remove(go);
                go.components.ForEach(c => Live.Remove(c));
            }
        }

        /// <summary>Forgets every object, scene and engine state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; go.components.ForEach(c => c.destroyed = true); }
            objects.Clear();
            Live.Clear();
            coroutines.Clear();
            destroys.Clear();
            scenes.Clear();
            activeScene = pendingLoad = null;
            time = levelLoadTime = 0;
            frameCount = 0;
            random = new System.Random(1);
            Input.Reset();
            NetworkServer.Reset();
            SceneManager.Reset();
            RenderSettings.fogColor = Color.gray;
            Shader.globals.Clear();
            UnityEngine.EventSystems.EventSystem.hovered = null;
            Physics.Reset();
        }

        static SceneData FindScene(string name) { return scenes.FirstOrDefault(x => x.name == name); }

        static string NotInBuild(string name) { return "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"; }

        internal static Scene SceneOf(SceneData s) { return s == null ? new Scene(null, -1) : new Scene(s.name, s.buildIndex); }

        internal static bool RequestLoad(string name)
        {
            pendingLoad = FindScene(name);
            if (pendingLoad == null) Debug.LogError(NotInBuild(name));
            return pendingLoad != null;
        }

        static void Load(SceneData s)
        {
            for (int pass = 0; pass < 3; pass++)
                foreach (var root in objects.Where(g => !g.destroyed && g.scene != null && g.transform.parent == null).ToList())
                    DestroyNow(root);
            activeScene = s;
            suspended++;
            try { s.build(); }
            finally { suspended--; }
            levelLoadTime = time;
            NetworkServer.HoldSceneObjects(objects.Where(g => g.scene == s));
            foreach (var mb in Behaviours()) Refresh(mb);
            NetworkServer.SpawnSceneObjectsIfActive();
            foreach (var mb in Behaviours())
                if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnLevelWasLoaded", new object[] { s.buildIndex });
            SceneManager.Loaded(SceneOf(s));
        }

        static List<MonoBehaviour> Behaviours() { return Live.OfType<MonoBehaviour>().ToList(); }

        internal static IDisposable Suspend()
        {
            suspended++;
            return new Resume();
        }

        sealed class Resume : IDisposable
        {
            public void Dispose() { suspended--; }
        }

        /// <summary>Brings a behaviour's Awake, OnEnable and OnDisable in line with its object's state.</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (suspended > 0) return;
            bool live = !mb.destroyed && mb.gameObject.activeInHierarchy;
            if (live && !mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool on = mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy;
            if (on && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= argCount)
                    .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
            return methods[key] = found;
        }

        /// <summary>Calls a script method by name, whatever its visibility; says whether the script has it.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object[] args = null)
        {
            args = args ?? new object[0];
            var m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null) return false;
            var ps = m.GetParameters();
            if (ps.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0])) return false;
            try { m.Invoke(mb, ps.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            return true;
        }

        internal static void LogException(Exception e)
        {
            // Prints only the exception type, its message and the first frame outside the engine,
            // not the full stack trace that Unity logs.
            var frame = new StackTrace(e).GetFrames()?.FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly != typeof(Engine).Assembly)
                ?? new StackTrace(e).GetFrame(0);
            var where = frame?.GetMethod();
            var type = where?.DeclaringType;
            if (type != null && type.Name.StartsWith("<")) type = type.DeclaringType;
            string method = where == null ? null : where.Name.StartsWith("<") ? where.Name.Substring(1, where.Name.IndexOf('>') - 1) : where.Name;
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (where == null ? "" : "\n  at " + type?.Name + "." + method));
        }

        /// <summary>Runs one frame: input, a pending load, Start, FixedUpdate, physics, Update, coroutines, SyncVar hooks, destroys.</summary>
        public static void Frame()
        {
            Input.BeginFrame();
            if (pendingLoad != null)
            {
                var s = pendingLoad;
                pendingLoad = null;
                Load(s);
            }
            foreach (var mb in Behaviours())
                if (mb.onEnabled && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            foreach (var mb in Behaviours())
                if (mb.onEnabled && mb.started && !mb.destroyed) Call(mb, "FixedUpdate");
            Physics.Step();
            foreach (var animator in Live.OfType<Animator>().ToList())
                if (animator.isActiveAndEnabled && !animator.destroyed) animator.Animate();
            foreach (var mb in Behaviours())
                if (mb.onEnabled && mb.started && !mb.destroyed) Call(mb, "Update");
            RunCoroutines(false);
            RunCoroutines(true);
            NetworkServer.RunHooks();
            var due = destroys.Where(d => d.Value <= time + 1e-6).ToList();
            destroys.RemoveAll(d => d.Value <= time + 1e-6);
            due.ForEach(d => DestroyNow(d.Key));
            time += FrameTime;
            frameCount++;
            Live.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Wait(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Frame();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.endOfFrame != endOfFrame) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (!endOfFrame && (c.startFrame == frameCount || c.resumeAt > time + 1e-6)) continue;
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Step(Coroutine c)
        {
            c.endOfFrame = false;
            c.startFrame = frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                LogException(e);
                c.done = true;
                return;
            }
            var wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = wait == null ? 0 : time + wait.seconds;
            c.endOfFrame = c.routine.Current is WaitForEndOfFrame;
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroys.Add(new KeyValuePair<Object, double>(obj, time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                var tree = go.Tree(true).ToList();
                foreach (var g in tree)
                    foreach (var mb in g.GetComponents<MonoBehaviour>()) Teardown(mb);
                foreach (var g in tree)
                {
                    g.components.ForEach(c => c.destroyed = true);
                    g.destroyed = true;
                }
                go.transform.SetParent(null);
            }
            else if (!(obj is Transform))
            {
                if (obj is MonoBehaviour mb) Teardown(mb);
                obj.destroyed = true;
            }
        }

        static void Teardown(MonoBehaviour mb)
        {
            if (mb.onEnabled)
            {
                mb.onEnabled = false;
                Call(mb, "OnDisable");
            }
            if (mb.awoken) Call(mb, "OnDestroy");
        }

        /// <summary>Sends OnApplicationQuit to every script, as the player does when it closes.</summary>
        public static void Quit()
        {
            foreach (var mb in Behaviours())
                if (mb.awoken && !mb.destroyed) Call(mb, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)Engine.time; } }
        public static int frameCount { get { return Engine.frameCount; } }
        public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
    }

    public static class Application
    {
        /// <summary>
        /// These are fixed values: isEditor is always false and isPlaying always true, where Unity
        /// reports where and whether it runs. OpenURL only prints the address.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
    }

    public static class Screen
    {
        /// <summary>
        /// Always 800 by 600 in this stub, unlike Unity, which gives the current window or display
        /// size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }

    public class AsyncOperation : YieldInstruction { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Only name and buildIndex exist here, and an invalid scene is a null name with index -1.
    /// Unity's Scene also has IsValid, isLoaded and path.
    /// </summary>
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() { sceneLoaded = null; }

        /// <summary>
        /// Handlers always get LoadSceneMode.Single, as this stub has no additive loading.
        /// </summary>
        internal static void Loaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }

        public static Scene GetActiveScene() { return Engine.SceneOf(Engine.activeScene); }

        public static Scene GetSceneByName(string name)
        {
            var active = GetActiveScene();
            // Only the active scene can be found, since a load here destroys every scene root
            // first. Unity searches all loaded scenes.
            return active.name == name ? active : new Scene(null, -1);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // The load runs all at once at the start of the next Frame. The returned
            // AsyncOperation has none of Unity's isDone, progress or allowSceneActivation.
            return Engine.RequestLoad(sceneName) ? new AsyncOperation() : null;
        }
    }
}
