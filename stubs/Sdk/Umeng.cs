// Stand-in for the Umeng analytics SDK: keeps every call it is sent in Analytics.Sent (printed when logging is on).
using System;
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, string>> Sent = new List<KeyValuePair<string, string>>();
        static bool s_Log;

        public static string AppKey { get; private set; } = "";
        public static string ChannelId { get; private set; } = "";

        internal static void Keep(string name, string value)
        {
            lock (Sent) Sent.Add(new KeyValuePair<string, string>(name, value));
            if (s_Log) Console.WriteLine("[Umeng] " + name + " " + value);
        }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Keep("StartWithAppKeyAndChannelId", appKey + "," + channelId);
        }
        public static void SetLogEnabled(bool value) { s_Log = value; }
        public static void onResume(string appKey, string channelId) { Keep("onResume", channelId); }
        public static void onPause() { Keep("onPause", null); }
        public static void onKillProcess() { Keep("onKillProcess", null); }
        public static void Event(string eventId) { Keep(eventId, null); }
        public static void Event(string eventId, string label) { Keep(eventId, label); }
    }

    public static class GA
    {
        public static void StartLevel(string level) { Analytics.Keep("StartLevel", level); }
        public static void FinishLevel(string level) { Analytics.Keep("FinishLevel", level); }
    }
}
