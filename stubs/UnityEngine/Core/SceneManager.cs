// Stand-in for Unity's scene manager. Scenes are not written: loading a scene destroys the old scene's
// objects (not those kept with DontDestroyOnLoad) and asks the host (EngineLoop.SceneBuilder) for the new roots.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(int handle) { this.handle = handle; }
        public int handle { get; }
        public string name => SceneManager.NameOf(handle);
        public GameObject[] GetRootGameObjects()
        {
            var h = handle;
            return EngineLoop.SceneObjects().Where(g => g.transform.parent == null && g.sceneHandle == h).ToArray();
        }
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;
        internal static int ActiveHandle = 1;
        static int _next = 1;
        static readonly System.Collections.Generic.Dictionary<int, string> names = new System.Collections.Generic.Dictionary<int, string>();
        static string _pending;
        static AsyncOperation _pendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static string NameOf(int handle) => handle == DontDestroyHandle ? "DontDestroyOnLoad" : names.TryGetValue(handle, out var n) ? n : "";
        public static Scene GetActiveScene() => new Scene(ActiveHandle);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation { progress = 0.9f };
            Request(sceneName, op);
            return op;
        }

        /// <summary>The scene a load has been asked for and not yet done (the last asked wins), else null.</summary>
        public static string PendingScene => _pending;

        static void Request(string sceneName, AsyncOperation op)
        {
            _pending = sceneName;
            _pendingOp = op;
            EngineLoop.FrameStart -= LoadPending;
            EngineLoop.FrameStart += LoadPending;
        }

        static void LoadPending()
        {
            if (_pendingOp != null && !_pendingOp.allowSceneActivation) return;
            EngineLoop.FrameStart -= LoadPending;
            var name = _pending; var op = _pendingOp;
            _pending = null; _pendingOp = null;
            Load(name);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        /// <summary>Loads a scene at once: the old scene's roots are destroyed, the host builds the new one's.</summary>
        public static void Load(string sceneName)
        {
            foreach (var g in EngineLoop.SceneObjects().Where(g => g.transform.parent == null && g.sceneHandle == ActiveHandle).ToArray())
                EngineLoop.DestroyNow(g);
            ActiveHandle = ++_next;
            names[ActiveHandle] = sceneName;
            Time.levelLoadTime = Time.time;
            Debug.Log("Scene loaded: " + sceneName);
            if (EngineLoop.SceneBuilder == null || !EngineLoop.SceneBuilder(sceneName))
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            EngineLoop.FrameStart -= LoadPending;
            _pending = null; _pendingOp = null; names.Clear(); ActiveHandle = _next = 1;
        }
    }
}
