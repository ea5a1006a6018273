// Stand-in for Unity's Input: no device; a test presses a key with SimulateKeyUp, seen until the frame's end.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static Input() { EngineLoop.FrameEnd += () => _up.Clear(); }

        public static Vector3 mousePosition => Vector3.zero;
        public static int touchCount => 0;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static void SimulateKeyUp(KeyCode key) => _up.Add(key);
    }
}
