using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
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

    // Runs frames; before each, waits (a few seconds at most) until every request the game is
    // waiting on has its answer back from the network threads, so that a slow machine sees the same
    // frames as a fast one.
    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Settle();
            EngineLoop.Step();
            System.Threading.Thread.Sleep(1);
        }
    }

    const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
    static readonly FieldInfo NetInstance = typeof(Singleton<NetManager>).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly FieldInfo Callbacks = typeof(NetManager).GetField("m_mapCallbacks", Private);
    static readonly FieldInfo Received = typeof(NetManager).GetField("m_listHttpRecvDatas", Private);
    static readonly FieldInfo ReceivedLock = typeof(NetManager).GetField("m_httpRecvDataLock", BindingFlags.Static | BindingFlags.NonPublic);
    static readonly HashSet<string> GivenUp = new HashSet<string>();

    static void Settle()
    {
        NetManager net = NetInstance.GetValue(null) as NetManager;
        if (net == null) return;
        List<string> waiting = ((IDictionary)Callbacks.GetValue(net)).Keys.Cast<string>().Where(k => !GivenUp.Contains(k)).ToList();
        Stopwatch clock = Stopwatch.StartNew();
        while (waiting.Count > 0)
        {
            lock (ReceivedLock.GetValue(null))
                foreach (NetData data in (List<NetData>)Received.GetValue(net)) waiting.Remove(data._key);
            if (waiting.Count == 0) return;
            if (clock.ElapsedMilliseconds > 3000) { GivenUp.UnionWith(waiting); return; }
            System.Threading.Thread.Sleep(1);
        }
    }
}
