using System;
using System.Collections;

namespace Dordevel
{
    public static class SavePrefs
    {
        public static bool Initialized;
        public static long Version;
        public static void Init() { }
        public static IEnumerator Load(Action onDone) { yield break; }
        public static void Save() { }
        public static void SaveToCloud(Action onDone, bool force) { }
        public static void DeleteAll() { }
        public static void DeleteKey(string key) { }
        public static bool HasKey(string key, bool secure = false) { return false; }
        public static T Get<T>(string key, T defaultValue = default(T)) { return defaultValue; }
        public static void Set<T>(string key, T value) { }
        public static int GetInt(string key, int defaultValue = 0, bool secure = false) { return defaultValue; }
        public static void SetInt(string key, int value, bool secure = false) { }
        public static float GetFloat(string key, float defaultValue = 0, bool secure = false) { return defaultValue; }
        public static void SetFloat(string key, float value, bool secure = false) { }
        public static string GetString(string key, string defaultValue = "") { return defaultValue; }
        public static void SetString(string key, string value) { }
        public static string SHA1(string text) { return null; }
        public static string ConvertToHex(byte[] data) { return null; }
        public static byte[] ConvertFromHex(string hex) { return null; }
        public static byte[] EncryptByRijndael(byte[] data) { return null; }
        public static byte[] DecryptByRijndael(byte[] data) { return null; }
        public static byte[] SerializeToBytes<T>(T value) { return null; }
        public static T DeserializeFromBytes<T>(byte[] data) { return default(T); }
    }
}
