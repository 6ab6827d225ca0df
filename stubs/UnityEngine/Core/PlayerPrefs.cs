// Stands in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class PlayerPrefsException : Exception { public PlayerPrefsException(string error) : base(error) { } }

    public static class PlayerPrefs
    {
        // value kinds: i = int, f = float, s = string
        static Dictionary<string, (char, string)> s_Values;
        static readonly object s_Lock = new object();

        static PlayerPrefs() { EngineHost.OnReset(() => { lock (s_Lock) s_Values = new Dictionary<string, (char, string)>(); }); }

        /// <summary>
        /// Prefs are kept as JSON in playerprefs.json under persistentDataPath in this stub,
        /// whereas Unity keeps them in a platform store such as the registry on Windows or a plist
        /// on macOS.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, (char, string)> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, (char, string)>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
                            if (kv.Value != null && kv.Value.Length > 0) s_Values[kv.Key] = (kv.Value[0], kv.Value.Substring(1));
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: " + e.Message); }
                return s_Values;
            }
        }

        static void Set(string key, char kind, string value) { lock (s_Lock) Values[key] = (kind, value); }
        static bool TryGet(string key, char kind, out string value)
        {
            lock (s_Lock)
            {
                if (Values.TryGetValue(key, out var v) && v.Item1 == kind) { value = v.Item2; return true; }
                value = null;
                return false;
            }
        }

        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return TryGet(key, 'i', out var s) ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return TryGet(key, 'f', out var s) ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return TryGet(key, 's', out var s) ? s : defaultValue; }
        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
        public static void DeleteAll() { lock (s_Lock) Values.Clear(); }
        /// <summary>
        /// Here the file is written only when Save is called, whereas Unity also writes prefs to
        /// disk when the application quits.
        /// </summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                var d = new Dictionary<string, string>();
                foreach (var kv in Values) d[kv.Key] = kv.Value.Item1 + kv.Value.Item2;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(d));
            }
        }
    }
}
