/*
 * Every save entry is kept in one in-memory string dictionary, and the whole dictionary is written
 * as a single JSON string to PlayerPrefs after each change; a separate version counter sits beside
 * it. Init fills the dictionary lazily through Values, so any read or write loads the store first.
 * Secure entries and the whole cloud payload use the same AES-CBC key and IV, so a cloud save can
 * be read only with the same key text. Load can replace the whole dictionary with the cloud copy,
 * so values read before it finishes may change afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// The game's save store over PlayerPrefs. A secure value is kept under the SHA1 of its key and
    /// encrypted; Get/Set keep serialized objects. Save raises the version; the cloud copy with a
    /// higher version wins at Load.
    /// </summary>
    public static class SavePrefs
    {
        /// <summary>
        /// PlayerPrefs key that holds the JSON of the whole dictionary. VersionKey holds the
        /// version as an invariant-culture decimal string.
        /// </summary>
        const string StoreKey = "SavePrefs";
        const string VersionKey = "SavePrefs_Version";

        /// <summary>
        /// Set once Init has loaded the dictionary; while it is true, Init returns at once.
        /// </summary>
        public static bool Initialized;
        /// <summary>
        /// Local save version. Save raises it by one, DeleteAll resets it to 0, and Load takes the
        /// cloud's version when the cloud's is higher.
        /// </summary>
        public static long Version;

        static Dictionary<string, string> _values;
        /// <summary>
        /// Starts at -1. SaveToCloud compares it with Version and sends whenever the two differ.
        /// </summary>
        static long _cloudVersion = -1;
        /// <summary>
        /// Fields are serialized as well as properties, and NaN and the infinities are written as
        /// named literals, so field-only classes and such floats round-trip.
        /// </summary>
        static readonly JsonSerializerOptions _json = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>
        /// Every accessor goes through this property, so the store is loaded on first use even when
        /// Init was never called.
        /// </summary>
        static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                    Init();
                return _values;
            }
        }

        public static void Init()
        {
            if (Initialized)
                return;
            string stored = PlayerPrefs.GetString(StoreKey, string.Empty);
            // A missing or empty store gives an empty dictionary. Text that is not valid JSON
            // makes Deserialize throw here.
            _values = string.IsNullOrEmpty(stored) ? new Dictionary<string, string>()
                : JsonSerializer.Deserialize<Dictionary<string, string>>(stored);
            // TryParse writes 0 on failure, so a missing or unparsable version leaves Version at
            // 0.
            long.TryParse(PlayerPrefs.GetString(VersionKey, "0"), out Version);
            Initialized = true;
        }

        /// <summary>Takes the cloud save when the server holds a newer version than the local one.</summary>
        public static IEnumerator Load(Action onDone)
        {
            Init();
            bool done = false;
            long cloudVersion = 0;
            // The callbacks set done, and the loops below yield one frame at a time until it is
            // set. If a callback never arrives, the coroutine never finishes.
            DataBaseManager.GetSaveVersion(v => { cloudVersion = v; done = true; });
            while (!done)
                yield return null;
            Debug.Log("SavePrefs: local save version " + Version + ", cloud save version " + cloudVersion);
            // Example: with local version 5 and cloud version 7, the cloud save is downloaded and
            // 7 becomes the local version. With cloud version 5, the cloud is only marked as up to
            // date. With cloud version 3, local data stays and _cloudVersion is left unchanged, so
            // the next SaveToCloud sends.
            if (cloudVersion > Version)
            {
                done = false;
                byte[] save = null;
                DataBaseManager.GetSave(s => { save = s; done = true; });
                while (!done)
                    yield return null;
                try
                {
                    // A null download changes nothing; the local data and version stay as they
                    // are.
                    if (save != null)
                    {
                        // The payload is the AES-encrypted JSON of the whole dictionary, the
                        // reverse of what SaveToCloud sends. It replaces every local entry, and
                        // then the store and the version are written to PlayerPrefs.
                        _values = DeserializeFromBytes<Dictionary<string, string>>(DecryptByRijndael(save));
                        Store();
                        SetVersion(cloudVersion);
                        _cloudVersion = cloudVersion;
                        Debug.Log("SavePrefs: cloud save " + cloudVersion + " loaded");
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("SavePrefs: cloud save unreadable");
                    Debug.Log(e);
                }
            }
            else if (cloudVersion == Version)
                _cloudVersion = cloudVersion;
            // onDone runs on every path, including after a failed cloud read.
            if (onDone != null)
                onDone();
        }

        /// <summary>
        /// Each Save raises the version by one, so a save made here outranks the cloud copy it came
        /// from. For example, 7 becomes 8, and SaveToCloud then sends 8. PlayerPrefs.Save writes to
        /// disk the PlayerPrefs changes that the setters made in memory.
        /// </summary>
        public static void Save()
        {
            SetVersion(Version + 1);
            Store();
            PlayerPrefs.Save();
        }

        /// <summary>Sends the save to the server unless it already holds this version (force sends anyway).</summary>
        public static void SaveToCloud(Action onDone, bool force)
        {
            // Sends when forced, or when the cloud is not known to hold Version.
            if (force || _cloudVersion != Version)
            {
                DataBaseManager.SendSave(EncryptByRijndael(SerializeToBytes(Values)), Version);
                // The sent version is recorded only while GameCenterManager.Autorized is true;
                // otherwise the next call sends again.
                if (GameCenterManager.Autorized)
                    _cloudVersion = Version;
            }
            if (onDone != null)
                onDone();
        }

        /// <summary>
        /// Clears every entry and sets the version to 0, so the next Load takes any cloud save
        /// whose version is above 0.
        /// </summary>
        public static void DeleteAll()
        {
            Values.Clear();
            Store();
            SetVersion(0);
        }

        public static void DeleteKey(string key)
        {
            // The key is used as given, so a secure entry is found only by its SHA1 hex. Store
            // runs only when something was removed.
            if (Values.Remove(key))
                Store();
        }

        public static bool HasKey(string key, bool secure = false)
        {
            return Values.ContainsKey(StoredKey(key, secure));
        }

        /// <summary>
        /// Objects are stored as Base64 of their JSON bytes, without encryption. A missing key
        /// gives defaultValue.
        /// </summary>
        public static T Get<T>(string key, T defaultValue = default(T))
        {
            string value = Read(key, false);
            return value == null ? defaultValue : DeserializeFromBytes<T>(Convert.FromBase64String(value));
        }

        public static void Set<T>(string key, T value)
        {
            Write(key, Convert.ToBase64String(SerializeToBytes(value)), false);
        }

        /// <summary>
        /// Parsed with the invariant culture to match SetInt. A stored string that is not an
        /// integer makes int.Parse throw.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0, bool secure = false)
        {
            string value = Read(key, secure);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value, bool secure = false)
        {
            Write(key, value.ToString(CultureInfo.InvariantCulture), secure);
        }

        public static float GetFloat(string key, float defaultValue = 0, bool secure = false)
        {
            string value = Read(key, secure);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The "R" format writes enough digits for GetFloat to parse back exactly the same float.
        /// </summary>
        public static void SetFloat(string key, float value, bool secure = false)
        {
            Write(key, value.ToString("R", CultureInfo.InvariantCulture), secure);
        }

        /// <summary>
        /// Strings are plain only; unlike the numeric accessors, they have no secure form.
        /// </summary>
        public static string GetString(string key, string defaultValue = "")
        {
            return Read(key, false) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // null is stored as an empty string, so GetString then returns empty rather than its
            // default.
            Write(key, value ?? string.Empty, false);
        }

        /// <summary>
        /// Secure entries live under the lowercase hex SHA1 of the key, so a secure entry and a
        /// plain entry with the same key stay apart.
        /// </summary>
        static string StoredKey(string key, bool secure)
        {
            return secure ? SHA1(key) : key;
        }

        static string Read(string key, bool secure)
        {
            string value;
            if (!Values.TryGetValue(StoredKey(key, secure), out value))
                return null;
            // A secure value is hex text of the AES-CBC ciphertext of the value's UTF-8 bytes.
            return secure ? Encoding.UTF8.GetString(DecryptByRijndael(ConvertFromHex(value))) : value;
        }

        static void Write(string key, string value, bool secure)
        {
            // Each write re-serializes the whole dictionary into PlayerPrefs, so the cost grows
            // with the number of entries.
            Values[StoredKey(key, secure)] = secure ? ConvertToHex(EncryptByRijndael(Encoding.UTF8.GetBytes(value))) : value;
            Store();
        }

        static void Store()
        {
            PlayerPrefs.SetString(StoreKey, JsonSerializer.Serialize(_values));
        }

        static void SetVersion(long version)
        {
            Version = version;
            PlayerPrefs.SetString(VersionKey, version.ToString(CultureInfo.InvariantCulture));
        }

        public static string SHA1(string text)
        {
            // Gives 40 hex characters: 20 SHA1 bytes, two lowercase digits each.
            return ConvertToHex(System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }

        public static string ConvertToHex(byte[] data)
        {
            // Two characters per byte; for example, 0x0F becomes "0f".
            var sb = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public static byte[] ConvertFromHex(string hex)
        {
            // Reads characters in pairs, high digit first. The length is halved with integer
            // division, so an odd trailing character is ignored. Digit values come from
            // DataBaseManager.GetHexVal.
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = (byte)((DataBaseManager.GetHexVal(hex[i * 2]) << 4) + DataBaseManager.GetHexVal(hex[i * 2 + 1]));
            return bytes;
        }

        // AES key and IV come from the SecurityKey asset's encryption key.
        static Aes CreateAes(out byte[] iv)
        {
            // SHA384 gives 48 bytes: the first 32 become the AES-256 key and the last 16 the IV.
            // The same key text therefore always yields the same key and IV.
            var material = SHA384.HashData(Encoding.UTF8.GetBytes(Resources.Load<SecurityKey>("SecurityKey").E_Key ?? string.Empty));
            var aes = Aes.Create();
            aes.Key = material.AsSpan(0, 32).ToArray();
            iv = material.AsSpan(32, 16).ToArray();
            return aes;
        }

        /// <summary>
        /// Uses .NET's default PKCS7 padding, which always adds 1 to 16 bytes: 20 bytes give 32,
        /// and 32 give 48.
        /// </summary>
        public static byte[] EncryptByRijndael(byte[] data)
        {
            byte[] iv;
            using (var aes = CreateAes(out iv))
                return aes.EncryptCbc(data, iv);
        }

        /// <summary>
        /// Input of the wrong length or with bad padding throws. Load catches this for cloud saves;
        /// Read lets it propagate.
        /// </summary>
        public static byte[] DecryptByRijndael(byte[] data)
        {
            byte[] iv;
            using (var aes = CreateAes(out iv))
                return aes.DecryptCbc(data, iv);
        }

        public static byte[] SerializeToBytes<T>(T value)
        {
            return JsonSerializer.SerializeToUtf8Bytes(value, _json);
        }

        public static T DeserializeFromBytes<T>(byte[] data)
        {
            return JsonSerializer.Deserialize<T>(data, _json);
        }
    }
}
