// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): values kept in memory and in the file
// <Engine.DataRoot>/PlayerPrefs.txt (read on first use, written by Save and on quit). One entry a
// line: kind (i/f/s), key and value separated by tabs, with \\, \t and \n escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps typed entries in a dictionary that every public call reaches through Values under
    /// s_Lock, filled from the file on first use; Save writes the dictionary back, and Unload drops
    /// it so the next call reads the file again.
    /// </summary>
    public class PlayerPrefsException : Exception
    {
        public PlayerPrefsException(string error) : base(error) { }
    }

    public sealed class PlayerPrefs
    {
        /// <summary>
        /// The lock lets any thread read and write these values, whereas Unity allows PlayerPrefs
        /// calls only on the main thread.
        /// </summary>
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;

        private static string FilePath => Path.Combine(Engine.DataRoot, "PlayerPrefs.txt");

        // Forgets the values in memory (the data root changed); the file is read again on next use.
        internal static void Unload()
        {
            lock (s_Lock) s_Values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                string file = FilePath;
                if (!File.Exists(file)) return s_Values;
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]);
                    string value = Unescape(parts[2]);
                    switch (parts[0])
                    {
                        case "i":
                            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) s_Values[key] = i;
                            break;
                        case "f":
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) s_Values[key] = f;
                            break;
                        case "s":
                            s_Values[key] = value;
                            break;
                    }
                }
                return s_Values;
            }
        }

        private static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        private static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (s_Lock) Values[key] = value;
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock)
                return key != null && Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public static bool HasKey(string key)
        {
            lock (s_Lock) return key != null && Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock) if (key != null) Values.Remove(key);
        }

        public static void DeleteAll()
        {
            lock (s_Lock) Values.Clear();
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values == null) return;
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, object> pair in s_Values)
                {
                    string kind;
                    string text;
                    switch (pair.Value)
                    {
                        case int i: kind = "i"; text = i.ToString(CultureInfo.InvariantCulture); break;
                        case float f: kind = "f"; text = f.ToString("R", CultureInfo.InvariantCulture); break;
                        default: kind = "s"; text = (string)pair.Value; break;
                    }
                    sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
                }
                Directory.CreateDirectory(Engine.DataRoot);
                File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
            }
        }
    }
}
