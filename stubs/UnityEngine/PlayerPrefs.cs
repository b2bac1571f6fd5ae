// Stand-in for the Unity engine: PlayerPrefs, strings in memory; Save writes them to the file the host opened.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        // Host: loads the file (one "key=value" a line) if it exists; Save() writes there (a null path: Save writes nothing).
        public static void Open(string filePath)
        {
            values.Clear();
            path = filePath;
            if (path == null || !File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    values[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
        }

        internal static void Reset()
        {
            values.Clear();
            path = null;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = (value ?? "").Replace("\n", " ");
        }

        public static void Save()
        {
            if (path != null)
            {
                File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
            }
        }
    }
}
