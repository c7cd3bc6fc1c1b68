using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// What the online jobs need besides the boot: the prefabs they look up (the project holds none), and a
// battle socket that the network library has reported open.
public static class Online
{
    public static void Prefabs()
    {
        // The phone reports wifi (1), so the result upload waits for the server.
        AndroidJavaObject.Answer = (c, m, a) => m == "getNetworkState" ? (object)1 : null;
        GameObject tip = (GameObject)Resources.Load("prefab/Tips/tips1");
        if (tip.GetComponent<UILabel>() == null)
        {
            tip.AddComponent<UILabel>();
            Parts.Child(tip, "bg").AddComponent<UISprite>();
            tip.AddComponent<Tips1DestroyBehaviour>();
        }
        RankBoard<SingleRanking>("UIPanels/BattleRankingList/rank", 6);
        RankBoard<LimitedManager>("UIPanels/BattleRankingList/rankTimer", 5);
        GameObject royale = (GameObject)Resources.Load("UIPanels/BattleRankingList/rankBattleRoyale");
        if (royale.transform.Find("rank5v5") == null) Parts.Child(Parts.Child(royale, "rank5v5"), "Label_info").AddComponent<UILabel>();
        // Scene objects the Main scene holds that the match code looks up.
        if (GameValues.Instance.UIRoot.transform.Find("label3") == null) Parts.Child(GameValues.Instance.UIRoot, "label3").AddComponent<UILabel>();
        GameObject rig = GameValues.Instance.camera.transform.parent.gameObject;
        if (rig.GetComponent<CameraManager>() == null) rig.AddComponent<CameraManager>().m_camera = GameValues.Instance.camera.GetComponent<Camera>();
    }

    // A ranking board prefab: the script and its label rows (Label1 name, Label2 score, bg, and mvp on the first).
    static void RankBoard<T>(string path, int rows) where T : Component
    {
        GameObject p = (GameObject)Resources.Load(path);
        if (p.GetComponent<T>() != null) return;
        T board = p.AddComponent<T>();
        var labels = new List<UILabel>();
        for (int i = 0; i < rows; i++)
        {
            GameObject row = Parts.Child(p, "Label_" + (i + 1));
            labels.Add(row.AddComponent<UILabel>());
            Parts.Child(row, "Label1").AddComponent<UILabel>();
            Parts.Child(row, "Label2").AddComponent<UILabel>();
            Parts.Child(row, "bg");
            if (i == 0) Parts.Child(row, "mvp");
        }
        typeof(T).GetField("m_rankList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(board, labels);
    }

    // In a match of the given mode as entity 1 after the network library reported the socket open.
    public static void OpenSocket(EModeType mode)
    {
        Prefabs();
        // Stops a socket loop that an earlier match left retrying, and takes its last events.
        NetManager.Instance.quitTaskLoop(NetConfig.SocketName);
        GameRun.Frames(5);
        GameLogic.ModeManager.setModeType(mode);
        GameValues.Instance.OnNet = true;
        TempNetData.Instance.isInGame = true;
        // Not pairing, so the engine loop builds no heroes from the frames the tests send.
        TempNetData.Instance.gameState = GameState.E_Game_In_Start;
        TempNetData.Instance.entityId = 1;
        NetDataCache.Instance.clearNetData();
        UIManager.PopAll();
        ((SocketListener)NetManager.Instance).onSocketOpend("socket", 0);
    }

    // The network library reports the socket closed, and the phone's answers are the stand-in's again.
    public static void Close()
    {
        ((SocketListener)NetManager.Instance).onSocketClosedBySelf("socket");
        TempNetData.Instance.isInGame = false;
        AndroidJavaObject.Answer = null;
    }

    public static List<HerosList> Cached()
    {
        var list = new List<HerosList>();
        NetDataCache.Instance.GetNetData(list);
        return list;
    }

    public static void FramesUntil(Func<bool> done, int max = 200)
    {
        for (int i = 0; i < max && !done(); i++) GameRun.Frames(1);
    }
}

public class OnlineMatchTests : IDisposable
{
    public void Dispose() { Online.Close(); }

    [Fact]
    public void QuickMatchPairsThenReturnsHomeWhenTheSocketFails()
    {
        GameRun.Boot();
        Online.Prefabs();
        GameServer.Server.Received.Clear();
        GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
        UserDataManager.Instance.setIsFirstGame();
        GameConfigs.StartGame(true, "Tester");
        Online.FramesUntil(() => GameServer.Server.Received.Contains("/arrow/operation key=12") && TempNetData.Instance.gameState == GameState.E_Game_Paring);
        Assert.Contains("/arrow/operation key=10", GameServer.Server.Received);
        Assert.Equal(GameServer.Server.SocketUrl, NetConfig.SocketUrl);
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_Start);
        Assert.Equal(UIType.UI_Start, UIManager.GetStackTopUIType());
        Assert.Contains(Umeng.Analytics.Sent, s => s.Value == "Error_Socket_SocketConnectError");
        Assert.True(BattleStartNet.Instance.isCanSendMsg);
    }
}
