using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as Host does: the server stand-in, NetConfig pointed at it, the two scenes, and
// the frame loop; each boot begins as a fresh install.
static class GameRun
{
    static GameRun()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        MainScene.PointNetConfig(GameServer.Server.Start(), GameServer.Server.SocketUrl);
    }

    public static void Boot()
    {
        EngineLoop.Quit();
        EngineLoop.Reset();
        UIManager.PopAll();
        PlayerPrefs.DeleteAll();
        GameServer.Server.Received.Clear();
        // A boot is a new process on the device: the plug-in and SDK logs and handlers start empty.
        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
        lock (Umeng.Analytics.Sent) Umeng.Analytics.Sent.Clear();
        foreach (System.Reflection.FieldInfo f in typeof(IronSourceEvents).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        MainScene.Register();
        SceneManager.LoadScene("EmptyScene");
        Frames(30);
    }

    // Runs frames, giving the network threads time to answer between them.
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineLoop.Step();
            System.Threading.Thread.Sleep(5);
        }
    }
}
