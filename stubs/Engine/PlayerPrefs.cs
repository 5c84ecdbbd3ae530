// Stand-in for the Unity engine (no registry serves it): PlayerPrefs, in memory, and kept in a
// JSON file when the host sets FilePath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store = new Store();
        static string filePath;

        // When set, the prefs are loaded from this file if it exists, and written to it after every
        // change.
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                if (value != null && File.Exists(value))
                {
                    store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(value)) ?? new Store();
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return store.ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return store.floats.TryGetValue(key, out float v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return store.strings.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            store.ints[key] = value;
            // Unity writes prefs to disk only on Save or when the application quits. Here every
            // Set, and DeleteAll, writes the whole file at once whenever FilePath is set.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            store.floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            store.strings[key] = value;
            Save();
        }

        public static bool HasKey(string key) => store.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key);

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }

        public static void Save()
        {
            if (filePath != null)
            {
                File.WriteAllText(filePath, JsonConvert.SerializeObject(store, Formatting.Indented));
            }
        }

        // A key holds one type of value at a time.
        static void Remove(string key)
        {
            store.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }

        internal static void Reset()
        {
            filePath = null;
            store = new Store();
        }
    }
}
