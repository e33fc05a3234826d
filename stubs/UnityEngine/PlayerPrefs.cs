// Stand-in for Unity's PlayerPrefs (UnityEngine): a text file in Application.persistentDataPath; not the engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Holds int, float and string values in a dictionary read from the file on first access; a
    /// getter returns its default when the stored type differs.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
        static Dictionary<string, object> Data { get { if (data == null) Load(); return data; } }

        // One entry a line: type (i/f/s), key and value, tab separated, key and string value escaped.
        internal static void Load()
        {
            data = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]);
                if (p[0] == "i") data[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[0] == "f") data[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[0] == "s") data[key] = Uri.UnescapeDataString(p[2]);
            }
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Data)
            {
                string key = Uri.EscapeDataString(kv.Key);
                if (kv.Value is int i) lines.Add("i\t" + key + "\t" + i.ToString(CultureInfo.InvariantCulture));
                else if (kv.Value is float f) lines.Add("f\t" + key + "\t" + f.ToString("R", CultureInfo.InvariantCulture));
                else lines.Add("s\t" + key + "\t" + Uri.EscapeDataString((string)kv.Value));
            }
            File.WriteAllLines(FilePath, lines);
        }

        static void Set(string key, object value)
        {
            Data[key] = value;
            // Unity keeps changes in memory until Save or quit; this stub rewrites the whole file
            // on every Set.
            Save();
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
    }
}
