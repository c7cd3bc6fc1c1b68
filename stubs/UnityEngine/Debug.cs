// Stand-in for the Unity engine: Debug logging (console output and Application.logMessageReceived).
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly Logger s_Logger = new Logger();
        public static ILogger logger => s_Logger;

        static void Write(LogType type, string message, string stack)
        {
            if (!s_Logger.logEnabled) return;
            // Messages go to the process console rather than an editor console. Warnings, errors
            // and exceptions go to standard error with a text prefix.
            if (type == LogType.Log) Console.WriteLine(message);
            else Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ") + message);
            Application.RaiseLog(message, stack ?? new StackTrace(2, false).ToString(), type);
        }

        public static void Log(object message) { Write(LogType.Log, message?.ToString() ?? "Null", null); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args), null); }
        public static void LogWarning(object message) { Write(LogType.Warning, message?.ToString() ?? "Null", null); }
        public static void LogError(object message) { Write(LogType.Error, message?.ToString() ?? "Null", null); }
        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
    }
}
