// Stand-in for Unity's PlayerPrefs (engine not available here): kept in the file the host names, one "key\ttype\tvalue" a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string filePath;
        private static Dictionary<string, object> values;
        private static readonly List<string> order = new List<string>();

        // null keeps the preferences in memory only.
        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values = null;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    order.Clear();
                    if (filePath != null && File.Exists(filePath))
                    {
                        foreach (string line in File.ReadAllLines(filePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                            {
                                continue;
                            }
                            string key = Unescape(parts[0]);
                            object v;
                            if (parts[1] == "int")
                            {
                                v = int.Parse(parts[2], CultureInfo.InvariantCulture);
                            }
                            else if (parts[1] == "float")
                            {
                                v = float.Parse(parts[2], CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                v = Unescape(parts[2]);
                            }
                            Put(key, v);
                        }
                    }
                }
                return values;
            }
        }

        private static void Put(string key, object v)
        {
            if (!values.ContainsKey(key))
            {
                order.Add(key);
            }
            values[key] = v;
        }

        /// <summary>
        /// Every SetInt, SetFloat and SetString call here rewrites the whole file at once through
        /// Save, and DeleteKey and DeleteAll do the same, whereas Unity keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        private static void Set(string key, object v)
        {
            Dictionary<string, object> dummy = Values;
            Put(key, v);
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static string GetString(string key, string defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                order.Remove(key);
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            order.Clear();
            Save();
        }

        public static void Save()
        {
            if (filePath == null || values == null)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (string key in order)
            {
                object v = values[key];
                string type = v is int ? "int" : v is float ? "float" : "string";
                string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture) :
                    v is int ? ((int)v).ToString(CultureInfo.InvariantCulture) : Escape((string)v);
                sb.Append(Escape(key)).Append('\t').Append(type).Append('\t').Append(text).Append('\n');
            }
            File.WriteAllText(filePath, sb.ToString());
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }
}
