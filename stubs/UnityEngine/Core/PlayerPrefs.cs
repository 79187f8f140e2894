// Stand-in for Unity's PlayerPrefs (UnityEngine.CoreModule): kept in <persistentDataPath>/PlayerPrefs.json, written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal sealed class Store
        {
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
        }

        internal static Store store;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Store Data => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        public static int GetInt(string key, int defaultValue = 0) => Data.Int.TryGetValue(key, out int v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Data.Float.TryGetValue(key, out float v) ? v : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Data.String.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>
        /// Each Set call rewrites the whole file in this stub, while Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Clear(key).Int[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Clear(key).Float[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Clear(key).String[key] = value;
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));

        private static Store Clear(string key)
        {
            Data.Int.Remove(key);
            Data.Float.Remove(key);
            Data.String.Remove(key);
            return Data;
        }
    }
}
