// Stand-in for the Unity engine: the frame loop a host drives (not Unity API). One Step = one frame:
// posted actions, pending Starts, FixedUpdate/Update, Invoke timers, coroutines, LateUpdate,
// end-of-frame coroutines, deferred destroys, scene load.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        sealed class InvokeCall { public MonoBehaviour target; public string method; public float at, repeat; }

        static readonly List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string s_PendingScene;
        static GameObject s_PrefabHolder;
        static volatile bool s_Quit;

        public static int MainThreadId { get; private set; } = Environment.CurrentManagedThreadId;
        public static bool QuitRequested { get => s_Quit; internal set => s_Quit = value; }
        public static Func<string, bool> SceneLoader;
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static string Version = "1.0.0";
        public static int ScreenWidth = 1920, ScreenHeight = 1080;
        public static event Action<string, string> LogMessage;

        // Parent for prefab objects a host builds: it is inactive, so they get no Awake/Update and are
        // not found by Find; their Instantiate clones are placed at the scene root, active.
        public static Transform PrefabRoot
        {
            get
            {
                if (s_PrefabHolder == null)
                {
                    s_PrefabHolder = new GameObject("Prefabs") { m_DontDestroyOnLoad = true };
                    s_PrefabHolder.SetActive(false);
                }
                return s_PrefabHolder.transform;
            }
        }

        public static void Post(Action action) => s_Posted.Enqueue(action);

        // The key counts as pressed (GetKey/GetKeyDown) during the next frame.
        public static void PressKey(KeyCode key) => Input.Press(key);

        public static void Step(float deltaTime = 1f / 60)
        {
            MainThreadId = Environment.CurrentManagedThreadId;
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            while (s_Posted.TryDequeue(out var action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var mb in s_Scripts.ToArray())
            {
                if (!mb.m_On || mb.m_Started || mb.m_Destroyed) continue;
                mb.m_Started = true;
                if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
            // FixedUpdate runs exactly once per Step whatever deltaTime is, unlike Unity, which
            // runs it zero or more times per frame at its own fixed timestep.
            Each("FixedUpdate");
            Each("Update");
            foreach (var call in s_Invokes.ToArray())
            {
                if (call.target == null) { s_Invokes.Remove(call); continue; }
                if (Time.time < call.at || !s_Invokes.Contains(call)) continue;
                if (call.repeat > 0) call.at += call.repeat; else s_Invokes.Remove(call);
                Call(call.target, call.method);
            }
            Coroutine.Tick(false);
            Each("LateUpdate");
            Coroutine.Tick(true);
            var due = s_Destroys.Where(d => d.at <= Time.time).ToArray();
            s_Destroys.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) if (d.obj != null) Object.DestroyNow(d.obj);
            if (s_PendingScene != null)
            {
                var scene = s_PendingScene;
                s_PendingScene = null;
                foreach (var go in GameObject.s_All.Where(g => g.transform.parent is null && !g.m_DontDestroyOnLoad).ToArray())
                    Object.DestroyNow(go);
                if (SceneLoader == null || !SceneLoader(scene))
                    Debug.LogError("Scene '" + scene + "' couldn't be loaded: no scene loader builds it.");
            }
        }

        // Steps frames at the target frame rate (60 unless Application.targetFrameRate is set), timed by the
        // real clock, until Application.Quit() or until returns true. On quit: OnApplicationQuit, prefs saved,
        // every object destroyed.
        public static void Run(Func<bool> until = null)
        {
            var clock = Stopwatch.StartNew();
            double last = clock.Elapsed.TotalSeconds;
            bool first = true;
            while (!QuitRequested && !(until?.Invoke() ?? false))
            {
                double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
                double now = clock.Elapsed.TotalSeconds;
                Step(first ? (float)frame : (float)Math.Min(now - last, 0.25));
                first = false;
                last = now;
                double wait = last + frame - clock.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
            }
            if (!QuitRequested) return;
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            DestroyAll();
        }

        // Sends a message (e.g. OnApplicationPause(true), OnApplicationFocus(false)) to every script on an active object.
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var mb in s_Scripts.ToArray())
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) Call(mb, message, arg, out _);
        }

        public static void Reset()
        {
            DestroyAll();
            GameObject.s_All.Clear();
            s_Scripts.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_Posted.Clear();
            Coroutine.Clear();
            s_PendingScene = null;
            s_PrefabHolder = null;
            Prefabs.Clear();
            SceneLoader = null;
            QuitRequested = false;
            Platform = RuntimePlatform.LinuxPlayer;
            Version = "1.0.0";
            ScreenWidth = 1920;
            ScreenHeight = 1080;
            Application.targetFrameRate = -1;
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.NextFrame();
            Input.NextFrame();
            PlayerPrefs.Reload();
        }

        // The loaded scene goes first, the DontDestroyOnLoad objects last (as Unity unloads its scenes).
        static void DestroyAll()
        {
            foreach (var go in GameObject.s_All.Where(g => g.transform.parent is null).OrderBy(g => g.m_DontDestroyOnLoad).ToArray()) Object.DestroyNow(go);
        }

        static void Each(string message)
        {
            foreach (var mb in s_Scripts.ToArray())
                if (mb.m_On && mb.m_Started && !mb.m_Destroyed) Call(mb, message);
        }

        internal static void Register(MonoBehaviour mb) => s_Scripts.Add(mb);
        internal static void Unregister(MonoBehaviour mb) => s_Scripts.Remove(mb);
        internal static void RaiseLog(string level, string text) => LogMessage?.Invoke(level, text);
        internal static void RequestScene(string name) => s_PendingScene = name;
        internal static void DestroyLater(Object obj, float delay) => s_Destroys.Add((obj, Time.time + delay));

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            if (FindMethod(mb.GetType(), method, 0) == null)
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + method + " couldn't be called.");
            else
                s_Invokes.Add(new InvokeCall { target = mb, method = method, at = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            s_Invokes.RemoveAll(c => ReferenceEquals(c.target, mb) && (method == null || c.method == method));

        internal static bool IsInvoking(MonoBehaviour mb, string method) =>
            s_Invokes.Any(c => ReferenceEquals(c.target, mb) && c.method == method);

        // Message methods are looked up by name on the runtime type and its bases, at any access level.
        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (s_Methods.TryGetValue((type, name, argCount), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount && !x.IsGenericMethodDefinition);
            return s_Methods[(type, name, argCount)] = m;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            Call(mb, name, null, out var result);
            return result;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg, out object result)
        {
            result = null;
            var m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
            if (m == null || arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return false;
            try { result = m.Invoke(mb, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }
    }
}
