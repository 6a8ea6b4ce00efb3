// Stands in for Unity's PlayerPrefs: int and string values by key, kept in a JSON file (filePath, which
// the player sets from --prefs; by default a file in the user's home folder). The file is read on first use;
// Save writes it (the player also saves when it quits, as Unity does), so the values survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // The file's content: one table per type, a key lives in one of them.
        class Values
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static string s_filePath;
        static Values s_values;

        public static string filePath
        {
            get { return s_filePath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bighero6_playerprefs.json"); }
            set { s_filePath = value; s_values = null; }
        }

        static Values values { get { return s_values ??= Load(); } }

        static Values Load()
        {
            try
            {
                if (File.Exists(filePath))
                    return JsonSerializer.Deserialize<Values>(File.ReadAllText(filePath)) ?? new Values();
            }
            catch (JsonException e)
            {
                Debug.LogWarning("PlayerPrefs: unreadable " + filePath + " (" + e.Message + "), starting empty");
            }
            return new Values();
        }

        public static void SetInt(string key, int value) { DeleteKey(key); values.ints[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); values.strings[key] = value; }

        public static int GetInt(string key, int defaultValue) { int v; return values.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue) { string v; return values.strings.TryGetValue(key, out v) ? v : defaultValue; }

        public static void DeleteKey(string key)
        {
            values.ints.Remove(key);
            values.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            s_values = new Values();
        }

        public static void Save()
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(folder);
            File.WriteAllText(filePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }

        // Forgets the values read (not the file) and goes back to the default file.
        internal static void Reset()
        {
            s_filePath = null;
            s_values = null;
        }
    }
}
