// Stand-in for the Unity engine: Application, Screen, SystemInfo and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    /// <summary>
    /// Unity's LogType also has Assert at 1, so here Warning, Log and Exception are 1, 2 and 3
    /// rather than Unity's 2, 3 and 4.
    /// </summary>
    public enum LogType { Error, Warning, Log, Exception }
    public enum SystemLanguage
    {
        Afrikaans, Chinese, English, French, German, Japanese, Korean, Portuguese, Russian, Spanish,
        ChineseSimplified, ChineseTraditional
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        // Settable so a caller (a test, the start) can play another platform or language.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0.0";
        // URLs passed to OpenURL, in order.
        public static readonly List<string> openedUrls = new List<string>();

        static string s_DataPath;
        /// <summary>
        /// Unity gives a fixed per-app folder; here it comes from GAME_DATA_PATH or a folder under
        /// local app data, and is cached after the first read.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath != null) return s_DataPath;
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                    p = Path.Combine(root, "ArenaGame");
                }
                Directory.CreateDirectory(p);
                return s_DataPath = p;
            }
        }

        public static void OpenURL(string url)
        {
            lock (openedUrls) openedUrls.Add(url);
            Console.WriteLine("[Application] OpenURL " + url);
        }

        // Runs OnApplicationQuit on the scripts and stops the frame loop (EngineLoop.IsQuitting).
        public static void Quit()
        {
            Console.WriteLine("[Application] Quit");
            EngineLoop.Quit();
        }

        // Writes a blank screen-sized PNG, relative names under persistentDataPath as on a phone.
        public static void CaptureScreenshot(string filename) { CaptureScreenshot(filename, 1); }
        public static void CaptureScreenshot(string filename, int superSize)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
            var tex = new Texture2D(Screen.width, Screen.height);
            File.WriteAllBytes(path, tex.EncodeToPNG());
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed but settable here; Unity's are read-only and give the real screen size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        static string s_Id;
        // A stable id per data folder, kept beside the saved settings.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_Id != null) return s_Id;
                string file = Path.Combine(Application.persistentDataPath, "device_id.txt");
                try { if (File.Exists(file)) s_Id = File.ReadAllText(file).Trim(); } catch (IOException) { }
                if (string.IsNullOrEmpty(s_Id))
                {
                    s_Id = Guid.NewGuid().ToString("N");
                    try { File.WriteAllText(file, s_Id); } catch (IOException) { }
                }
                return s_Id;
            }
            set { s_Id = value; }
        }
    }
}
