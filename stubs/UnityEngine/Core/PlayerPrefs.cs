// Stand-in for Unity's PlayerPrefs: values kept in a JSON file whose path the setting GAME_PREFS gives
// (else a file in the temp folder), so a second start sees the first one's progress.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception { }

    public class PlayerPrefs
    {
        static string _path;
        static Dictionary<string, object> _values;
        static bool _dirty;

        /// <summary>The file the values live in; setting it reloads from that file (tests use a fresh path).</summary>
        public static string FilePath
        {
            get => _path ??= Environment.GetEnvironmentVariable("GAME_PREFS") is string p && p.Length > 0 ? p : Path.Combine(Path.GetTempPath(), "tank-game-playerprefs.json");
            set { _path = value; _values = null; }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                        _values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
                // Once any value has been read or set, changes are written to the file at the end
                // of every frame, unlike Unity, which writes preferences to disk only on Save or
                // when the application quits.
                EngineLoop.FrameEnd += Flush;
                return _values;
            }
        }

        static void Set(string key, object value) { Values[key] = value; _dirty = true; }
        static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) _dirty = true; }
        public static void DeleteAll() { Values.Clear(); _dirty = true; }
        public static void Save() { _dirty = true; Flush(); }

        static void Flush()
        {
            if (!_dirty || _values == null) return;
            _dirty = false;
            var dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(_values, Formatting.Indented));
        }
    }
}
