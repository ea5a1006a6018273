// Stand-in for Unity's Application, Screen and SystemInfo: a phone as the game sees it, with no device behind it.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian = 18, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian,
        Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai,
        Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        /// <summary>Whether Debug output is printed; tests may turn it off.</summary>
        public static bool LogToConsole = true;
        internal static void RaiseLog(string text, string trace, LogType type) => logMessageReceived?.Invoke(text, trace, type);

        public static string version = Environment.GetEnvironmentVariable("GAME_VERSION") ?? "1.0";
        public static string identifier => "com.tankgame.app";
        public static string productName => "TankGame";
        public static string companyName => "TankGame";
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), out SystemLanguage l) ? l : SystemLanguage.English;
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "tank-game-data");
        public static string dataPath => AppContext.BaseDirectory;
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit() => EngineLoop.Quit();
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 320;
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
