// Stand-in for Unity's player loop: runs frames of simulated time, sends the messages Unity sends
// (found by reflection), runs Invoke and destroys at the frame's end. The host drives it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Simulated length of one frame, in seconds of unscaled time.</summary>
        public static float FrameTime = 1f / 30f;
        public static event Action FixedStep;
        public static event Action FrameEnd;
        internal static event Action FrameStart;
        /// <summary>Set by the host: builds the root objects of a scene; false when it has no such scene.</summary>
        public static Func<string, bool> SceneBuilder;
        public static bool QuitRequested { get; internal set; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        class InvokeEntry { public MonoBehaviour target; public string method; public float time; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Register(GameObject go) => objects.Add(go);
        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToArray();
        public static IEnumerable<T> Live<T>() where T : Component
            => components.Where(c => !c.destroyed && c is T && c.gameObject.activeInHierarchy).Cast<T>().ToArray();

        /// <summary>Runs one frame: fixed steps, Start, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, destroys.</summary>
        public static void Step()
        {
            Safe(FrameStart);
            Time.BeginFrame(FrameTime);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f && Time.timeScale > 0)
            {
                Time.BeginFixed();
                StartPending();
                Broadcast("FixedUpdate");
                Safe(FixedStep);
                Coroutines.Resume(Coroutines.Phase.Fixed);
                Time.EndFixed();
            }
            StartPending();
            Broadcast("Update");
            Coroutines.Resume(Coroutines.Phase.Update);
            RunInvokes();
            Broadcast("LateUpdate");
            // OnGUI is called once per frame here; Unity calls it at least twice a frame, once for
            // each GUI event such as layout and repaint.
            Broadcast("OnGUI");
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            Safe(FrameEnd);
            ProcessDestroys();
            Time.EndFrame();
        }

        public static void Run(int frames) { for (int i = 0; i < frames && !QuitRequested; i++) Step(); }
        public static void RunSeconds(float seconds) => Run(Mathf.CeilToInt(seconds / FrameTime));
        /// <summary>Runs frames until the condition holds or the frame budget runs out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        /// <summary>Ends the application: OnApplicationQuit to everything, PlayerPrefs saved.</summary>
        public static void Quit()
        {
            foreach (var c in components.ToArray()) if (!c.destroyed) Call(c, "OnApplicationQuit", null);
            PlayerPrefs.Save();
            QuitRequested = true;
        }
        public static void SendApplicationMessage(string message, bool value)
        {
            foreach (var c in components.ToArray()) if (!c.destroyed && c.gameObject.activeInHierarchy) Call(c, message, value);
        }

        /// <summary>Forgets every object and resets time, for a fresh run in the same process (tests).</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            objects.Clear(); components.Clear(); destroyQueue.Clear(); invokes.Clear();
            Coroutines.Clear();
            Time.Reset();
            QuitRequested = false;
            Resources.ClearCache();
            SceneManagement.SceneManager.Reset();
        }

        static void Safe(Action a)
        {
            if (a == null) return;
            foreach (Action d in a.GetInvocationList())
                try { d(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void StartPending()
        {
            foreach (var c in components.ToArray())
                if (!c.started && c.awoken && !c.destroyed && c is MonoBehaviour b && b.enabled && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    Call(c, "Start", null);
                }
        }

        static void Broadcast(string message)
        {
            foreach (var c in components.ToArray())
                if (!c.destroyed && c.started && c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy)
                    Call(c, message, null);
        }

        public static void SendToEnabled(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (!c.destroyed && (!(c is Behaviour b) || b.enabled) && go.activeInHierarchy) Call(c, message, arg);
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(Component) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethod);
            if (m == null && args == 1) m = FindMethod(type, name, 0);
            return methodCache[key] = m;
        }

        /// <summary>Calls a message on a component if it defines it; an exception is logged. True if defined.</summary>
        internal static bool Call(Component c, string message, object arg)
        {
            var m = FindMethod(c.GetType(), message, arg == null ? 0 : 1);
            if (m == null && arg == null) m = FindMethod(c.GetType(), message, 1);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg });
                // Any message method that returns an IEnumerator is run as a coroutine here,
                // Update and Awake included, whereas Unity allows this only for Start and certain
                // event messages.
                if (result is System.Collections.IEnumerator routine && c is MonoBehaviour mb && !c.destroyed && c.gameObject.activeInHierarchy)
                    Coroutines.Start(mb, routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return true;
        }

        // ----- lifecycle -----
        internal static Dictionary<GameObject, bool> ActiveStates(GameObject root)
            => root.isAsset ? null : root.Walk(true).ToDictionary(g => g, g => g.activeInHierarchy);

        internal static void HierarchyChanged(GameObject root, Dictionary<GameObject, bool> before)
        {
            if (before == null) return;
            foreach (var kv in before)
            {
                var g = kv.Key;
                if (g.destroyed || kv.Value == g.activeInHierarchy) continue;
                if (g.activeInHierarchy) foreach (var c in g.components.ToArray()) Activate(c);
                else
                {
                    foreach (var c in g.components.ToArray()) Deactivate(c);
                    Coroutines.StopObject(g);
                }
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.registered) return;
            c.registered = true;
            components.Add(c);
            if (c.gameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            if (c.destroyed || c.gameObject.isAsset) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (c is Behaviour b && b.enabled && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable", null); }
        }
        static void Deactivate(Component c)
        {
            if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable", null); }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy || !b.awoken) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        // ----- destroy -----
        internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));
        static void ProcessDestroys()
        {
            var due = destroyQueue.Where(d => d.time <= Time.time + 1e-5f).ToList();
            destroyQueue.RemoveAll(d => d.time <= Time.time + 1e-5f);
            foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
        }
        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    foreach (var c in go.components.ToArray()) DestroyComponent(c);
                    go.transform.DetachQuietly();
                    go.destroyed = true;
                    objects.Remove(go);
                    break;
                case Transform t: Debug.LogError("Can't destroy Transform component of '" + t.name + "'."); break;
                case Component c: DestroyComponent(c); c.gameObject.components.Remove(c); break;
                default: obj.destroyed = true; break;
            }
        }
        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Deactivate(c);
            if (c.awoken) Call(c, "OnDestroy", null);
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour mb) { Coroutines.Stop(mb, _ => true); CancelInvoke(mb, null); }
        }

        // ----- Invoke -----
        internal static void AddInvoke(MonoBehaviour target, string method, float time)
            => invokes.Add(new InvokeEntry { target = target, method = method, time = Time.time + time });
        internal static void CancelInvoke(MonoBehaviour target, string method)
            => invokes.RemoveAll(i => i.target == target && (method == null || i.method == method));
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.target == null) { invokes.Remove(i); continue; }
                if (i.time > Time.time + 1e-5f || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                Call(i.target, i.method, null);
            }
        }
    }
}
