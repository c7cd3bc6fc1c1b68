// Stand-in for the Unity engine: PlayerPrefs, kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // value kinds: 'i' int, 'f' float, 's' string
        static Dictionary<string, KeyValuePair<char, string>> s_Data;
        static readonly object s_Lock = new object();

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, KeyValuePair<char, string>> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = new Dictionary<string, KeyValuePair<char, string>>();
                try
                {
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
                        {
                            string[] p = line.Split('\t');
                            if (p.Length == 3 && p[0].Length == 1)
                                s_Data[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
                        }
                }
                catch (Exception e) { Console.Error.WriteLine("PlayerPrefs: cannot read " + FilePath + ": " + e.Message); }
                return s_Data;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static void Put(string key, char kind, string value)
        {
            // Each set here writes the whole file at once, whereas Unity keeps changes in memory
            // and writes them to disk only when Save is called or the application quits.
            lock (s_Lock) { Data[key] = new KeyValuePair<char, string>(kind, value); Save(); }
        }
        static bool TryGet(string key, char kind, out string value)
        {
            lock (s_Lock)
            {
                value = null;
                if (key == null || !Data.TryGetValue(key, out var kv) || kv.Key != kind) return false;
                value = kv.Value; return true;
            }
        }

        public static void SetInt(string key, int value) { Put(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Put(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Put(key, 's', value ?? ""); }
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => TryGet(key, 'i', out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => TryGet(key, 'f', out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => TryGet(key, 's', out string v) ? v : defaultValue;
        public static void DeleteAll() { lock (s_Lock) { Data.Clear(); Save(); } }

        public static void Save()
        {
            lock (s_Lock)
            {
                var sb = new StringBuilder();
                foreach (var kv in Data) sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
                try
                {
                    string tmp = FilePath + ".tmp";
                    File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
                    File.Move(tmp, FilePath, true);
                }
                catch (Exception e) { Console.Error.WriteLine("PlayerPrefs: cannot write " + FilePath + ": " + e.Message); }
            }
        }
    }
}
