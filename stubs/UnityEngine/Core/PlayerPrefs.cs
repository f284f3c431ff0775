// Stand-in for the engine's PlayerPrefs (UnityEngine): key/value settings kept in a JSON file in the data folder,
// one file a device (another device that the host starts has its own).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        static readonly Dictionary<string, Store> s_Stores = new Dictionary<string, Store>();

        // The caller's device name, "" for the player's; set by the stand-in that starts another device.
        internal static Func<string> Device = () => "";

        static string FilePath
        {
            get
            {
                string device = Device();
                return Path.Combine(Application.persistentDataPath, device == "" ? "playerprefs.json" : "playerprefs-" + device + ".json");
            }
        }

        // Finding the caller's device walks the call stack, so an operation finds its store once and Save its file once.
        static Store Data
        {
            get { return StoreAt(FilePath); }
        }

        static Store StoreAt(string path)
        {
            Store store;
            if (!s_Stores.TryGetValue(path, out store))
            {
                store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
                s_Stores[path] = store = store ?? new Store();
            }
            return store;
        }

        static Store Remove(string key)
        {
            Store data = Data;
            data.Ints.Remove(key);
            data.Floats.Remove(key);
            data.Strings.Remove(key);
            return data;
        }

        public static void SetInt(string key, int value)
        {
            Remove(key).Ints[key] = value;
            // Each SetInt, SetFloat, SetString, DeleteKey and DeleteAll writes the whole file at
            // once, so a failing write throws from that call. Unity keeps changes in memory and
            // writes them on Save or when the application quits.
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key).Floats[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Remove(key).Strings[key] = value;
            Save();
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int v;
            return Data.Ints.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float v;
            return Data.Floats.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return Data.Strings.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            Store data = Data;
            return data.Ints.ContainsKey(key) || data.Floats.ContainsKey(key) || data.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            s_Stores[FilePath] = new Store();
            Save();
        }

        public static void Save()
        {
            string path = FilePath;
            File.WriteAllText(path, JsonConvert.SerializeObject(StoreAt(path), Formatting.Indented));
        }
    }
}
