// Stand-in for the Bugly crash-report SDK: keeps its settings, reports nothing.
public static class BuglyAgent
{
    public static bool DebugMode { get; private set; }
    public static string AppId { get; private set; }
    public static bool ExceptionHandlerEnabled { get; private set; }

    public static void ConfigDebugMode(bool enable) { DebugMode = enable; }
    public static void InitWithAppId(string appId) { AppId = appId; }
    public static void EnableExceptionHandler() { ExceptionHandlerEnabled = true; }
}
