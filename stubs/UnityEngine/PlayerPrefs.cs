// Stand-in for Unity's PlayerPrefs (UnityEngine): in memory, read from and saved to one file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";

        private static Dictionary<string, object> _values;

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    Reload();
                }
                return _values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            var file = new Stored();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                switch (pair.Value)
                {
                    case int i:
                        file.Ints[pair.Key] = i;
                        break;
                    case float f:
                        file.Floats[pair.Key] = f;
                        break;
                    case string s:
                        file.Strings[pair.Key] = s;
                        break;
                }
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(file, Formatting.Indented));
        }

        private static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        /// <summary>Drops what is in memory and reads the file again.</summary>
        internal static void Reload()
        {
            _values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return;
            }
            Stored file = JsonConvert.DeserializeObject<Stored>(File.ReadAllText(FilePath)) ?? new Stored();
            foreach (KeyValuePair<string, int> pair in file.Ints)
            {
                _values[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, float> pair in file.Floats)
            {
                _values[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, string> pair in file.Strings)
            {
                _values[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Unity keeps prefs in per-platform storage such as the registry or a plist; here the int,
        /// float and string keys are written as three separate maps in one JSON file.
        /// </summary>
        private sealed class Stored
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }
    }
}
