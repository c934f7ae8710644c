// Stand-in for the Unity engine: PlayerPrefs (kept in <Application.persistentDataPath>/PlayerPrefs.json).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Each SetInt and SetString calls Save and so writes the whole JSON file at once, unlike
    /// Unity, which keeps changes in memory until Save is called or the application quits.
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// The file's content: one table per value type.
        /// </summary>
        private class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        private static Store _store;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        /// <summary>
        /// Reads the file of the current persistentDataPath again (called when that path changes).
        /// </summary>
        internal static void Reload()
        {
            _store = null;
        }

        private static Store Values
        {
            get
            {
                if (_store == null)
                {
                    _store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                }
                return _store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Values.ints[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Values.strings[key] = value;
            Save();
        }

        private static void Remove(string key)
        {
            Values.ints.Remove(key);
            Values.floats.Remove(key);
            Values.strings.Remove(key);
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
