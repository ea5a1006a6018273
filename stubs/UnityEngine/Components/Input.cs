// Stand-in for Unity's Input: no device; a test presses a key with SimulateKeyUp, seen until the frame's end.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static Input() { EngineLoop.FrameEnd += () => _up.Clear(); }
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static void SimulateKeyUp(KeyCode key) => _up.Add(key);
    }
}
