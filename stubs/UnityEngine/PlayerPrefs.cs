// Stand-in for the Unity engine: PlayerPrefs, strings in memory; Save writes them to the file the host opened.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        // Host: loads the file if it exists; Save() writes there (a null path: Save writes nothing).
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
                int eq = FindSeparator(line);
                if (eq < 0)
                {
                    continue;
                }
                values[Unescape(line.Substring(0, eq))] = Unescape(line.Substring(eq + 1));
            }
        }

        internal static void Reset()
        {
            values.Clear();
            path = null;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value ?? "";
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            values.Remove(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        // One "key=value" line each; '\' is written "\\", a newline "\n", and '=' in a key "\=".
        public static void Save()
        {
            if (path == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (var pair in values)
            {
                sb.Append(Escape(pair.Key, true)).Append('=').Append(Escape(pair.Value, false)).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
        }

        static string Escape(string s, bool key)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s)
            {
                if (c == '\\')
                {
                    sb.Append("\\\\");
                }
                else if (c == '\n')
                {
                    sb.Append("\\n");
                }
                else if (c == '\r')
                {
                    sb.Append("\\r");
                }
                else if (c == '=' && key)
                {
                    sb.Append("\\=");
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        static int FindSeparator(string line)
        {
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '\\')
                {
                    i++;
                }
                else if (line[i] == '=')
                {
                    return i;
                }
            }
            return -1;
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
