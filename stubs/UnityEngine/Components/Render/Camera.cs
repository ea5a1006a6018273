// Stand-in for Unity's Camera, GUI, Gizmos and ScreenCapture: nothing is drawn; state holders and no-ops, GUI buttons pressed by a test.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, orthographicSize = 5f;

        // The first enabled live camera tagged "MainCamera", else the first enabled one.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in EngineLoop.Live<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }
    }

    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle(), label = new GUIStyle();
    }

    // Immediate-mode GUI: a test presses a button by its text with SimulateClick, seen until the frame's end; the
    // labels drawn in a frame's OnGUI are kept in Labels once the frame ends.
    public class GUI
    {
        static readonly HashSet<string> _pressed = new HashSet<string>();
        static readonly List<string> _drawn = new List<string>();
        static GUI() { EngineLoop.FrameEnd += () => { _pressed.Clear(); Labels = _drawn.ToArray(); _drawn.Clear(); }; }
        public static GUISkin skin { get; } = new GUISkin();
        public static string[] Labels { get; private set; } = new string[0];
        public static bool Button(Rect position, string text) => _pressed.Contains(text);
        public static void Label(Rect position, string text) => _drawn.Add(text);
        public static void SimulateClick(string text) => _pressed.Add(text);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) => Debug.Log("ScreenCapture: " + filename);
    }
}
