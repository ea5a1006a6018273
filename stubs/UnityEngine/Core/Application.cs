// Stand-in for Unity's Application, Screen and SystemInfo: a phone as the game sees it, with no device behind it.
using System;

namespace UnityEngine
{
    public enum SystemLanguage { English, French, German, Russian, Ukrainian }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>Whether Debug output is printed; tests may turn it off.</summary>
        public static bool LogToConsole = true;
        internal static void RaiseLog(string text, string trace, LogType type) => logMessageReceived?.Invoke(text, trace, type);

        /// <summary>
        /// This is a writable field taken from GAME_VERSION here; Unity's version is read-only and
        /// set from the build.
        /// </summary>
        public static string version = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        public static string identifier => "com.tankgame.app";
        public static bool isFocused { get; internal set; } = true;
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;
        /// <summary>
        /// This only logs the URL, where Unity hands it to the device to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Screen
    {
        /// <summary>
        /// The width is fixed, where Unity reports the current screen's pixel width.
        /// </summary>
        public static int width => 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "stand-in-device";
        public static string deviceModel => "Stand-in phone";
        public static string deviceName => "stand-in";
        public static string operatingSystem => "Android OS (stand-in)";
        public static string graphicsDeviceName => "Stand-in GPU";
        public static string graphicsDeviceVendor => "None";
        public static string graphicsDeviceType => "Null";
        public static int graphicsMemorySize => 1024;
        public static int systemMemorySize => 4096;
        public static int processorCount => Environment.ProcessorCount;
        public static int processorFrequency => 2000;
    }
}
