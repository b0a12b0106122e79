// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here). Values persist in a JSON file named by
// the environment variable WARZONE_PLAYERPREFS (default: state/playerprefs.json under the current directory).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, object> values;

        static string FilePath {
            get {
                string p = Environment.GetEnvironmentVariable("WARZONE_PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "state", "playerprefs.json") : p;
            }
        }

        static Dictionary<string, object> Values {
            get {
                if (values == null) {
                    values = new Dictionary<string, object>();
                    string path = FilePath;
                    if (File.Exists(path)) {
                        foreach (var pair in JObject.Parse(File.ReadAllText(path))) {
                            switch (pair.Value.Type) {
                                case JTokenType.Integer: values[pair.Key] = (int)pair.Value; break;
                                case JTokenType.Float: values[pair.Key] = (float)pair.Value; break;
                                default: values[pair.Key] = (string)pair.Value; break;
                            }
                        }
                    }
                }
                return values;
            }
        }

        static void Save() {
            string path = FilePath;
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            var obj = new JObject();
            foreach (var pair in Values) {
                obj[pair.Key] = JToken.FromObject(pair.Value);
            }
            File.WriteAllText(path, obj.ToString());
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) {
            Values[key] = value;
            // Each set writes the whole file at once, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save is called or the application quits.
            Save();
        }

        public static void SetString(string key, string value) {
            Values[key] = value ?? "";
            Save();
        }

        public static void DeleteAll() {
            Values.Clear();
            Save();
        }

        // Forgets the loaded values, so the file (maybe another one) is read again on next use.
        internal static void Reset() { values = null; }
    }
}
