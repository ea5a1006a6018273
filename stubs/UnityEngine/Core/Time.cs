// Stand-in for Unity's Time and Debug: simulated clocks advanced by the host's frames; logs to the console.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static float _timeScale = 1f;
        static bool _inFixed;
        static float _deltaTime, _smooth = 1f / 30f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// It advances only by the simulated frame lengths passed to BeginFrame, not by wall-clock
        /// time as Unity's does.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedUnscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float deltaTime => _inFixed ? fixedDeltaTime : _deltaTime;
        public static float smoothDeltaTime => _smooth;
        internal static float levelLoadTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get => _timeScale; set => _timeScale = Math.Max(0f, value); }

        internal static void BeginFrame(float frame)
        {
            unscaledDeltaTime = frame;
            unscaledTime += frame;
            realtimeSinceStartup += frame;
            _deltaTime = Math.Min(frame, maximumDeltaTime) * _timeScale;
            time += _deltaTime;
            _smooth += (_deltaTime - _smooth) * 0.2f;
        }
        internal static void EndFrame() => frameCount++;
        internal static void BeginFixed() { _inFixed = true; fixedTime += fixedDeltaTime; fixedUnscaledTime += fixedDeltaTime; }
        internal static void EndFixed() => _inFixed = false;
        internal static void Reset()
        {
            time = unscaledTime = realtimeSinceStartup = fixedTime = fixedUnscaledTime = unscaledDeltaTime = _deltaTime = levelLoadTime = 0;
            frameCount = 0; _timeScale = 1; _inFixed = false;
        }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        static void Write(LogType type, object message)
        {
            var text = message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
            var trace = message is Exception ex ? ex.StackTrace ?? "" : "";
            if (Application.LogToConsole)
                Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (trace.Length > 0 ? "\n" + trace : ""));
            Application.RaiseLog(text, trace, type);
        }
    }
}
