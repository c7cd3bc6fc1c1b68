using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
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

    // Boots a device of its own (ResultKit.Boot) with the match prefabs, taps the home screen's online button (its
    // prefab joins it to OnStartButtonClick) and plays until the battle socket's frames have put the hero on the field.
    // The config's home mode 1 (limited) makes the button start the time-limited match, 2 (its default) the quick match.
    // Given the cloud's "section_update" json, the device is a store build (not CN, which skips the section) whose plug-in
    // answers the section with it.
    public static void QuickMatch(string nick = "Me", bool limited = false, string updateSection = null)
    {
        ResultKit.Boot();
        if (updateSection != null) UmengUtils.m_channel = ChannelType.GP;
        MatchKit.Scene();
        UserDataManager.Instance.setIsFirstGame();
        Func<string, string, object[], object> device = AndroidJavaObject.Answer;
        Prefabs();
        AndroidJavaObject.Answer = (c, m, a) => m == "getNetworkState" ? (object)1 : updateSection != null && m == "getCloudData" && (string)a[1] == "section_update" ? updateSection : device(c, m, a);
        LoginPanelManager panel = MatchKit.HomePanel();
        panel.inputItem.value = nick;
        UIButton online = Parts.Child(panel.gameObject, "online").AddComponent<UIButton>();
        online.onClick.Add(new EventDelegate(panel, "OnStartButtonClick"));
        TempNetData.Instance.OneUnlimitedMode = limited ? 1 : 2;
        UICamera.Click(online.gameObject);
        InTheMatch();
    }

    public static void InTheMatch()
    {
        FramesUntil(() => GameValues.Instance.player != null && NetManager.Instance.netState == NetState.E_Connent_Success);
        Assert.NotNull(GameValues.Instance.player);
    }

    // The in-match quit button, as the Main scene's prefab joins it to UIRootController.
    public static void Quit()
    {
        UIButton quit = GameValues.Instance.quitGameBtn.GetComponent<UIButton>() ?? GameValues.Instance.quitGameBtn.AddComponent<UIButton>();
        if (quit.onClick.Count == 0) quit.onClick.Add(new EventDelegate(GameLogic.UIRootController, "OnQuitGameBtnClick"));
        UICamera.Click(quit.gameObject);
    }

    // The network library reports the socket closed, and the phone's answers are the stand-in's again.
    public static void Close()
    {
        NetManager.Instance.quitTaskLoop(NetConfig.SocketName);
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

    // Frames for up to the given seconds of real time (the server's clock), until the condition holds.
    public static void SecondsUntil(Func<bool> done, int seconds)
    {
        for (Stopwatch clock = Stopwatch.StartNew(); clock.Elapsed.TotalSeconds < seconds && !done(); Thread.Sleep(5)) GameRun.Frames(1);
    }
}

public class OnlineMatchTests : IDisposable
{
    public void Dispose() { Online.Close(); }

    // A second player's client joins the room over its own socket: its hero stands where it reports, both rank; the
    // player's quit leaves the room and uploads the result.
    [Fact]
    public void QuickMatchPlaysOverTheSocketAndTheQuitUploadsTheResult()
    {
        Online.QuickMatch("Tester");
        Assert.Equal(GameServer.Server.SocketUrl, NetConfig.SocketUrl);
        Assert.Equal("Tester", GameValues.Instance.player.name);
        int mate = TeamUi.Player("quick-mate");
        Assert.Equal(TempNetData.Instance.roomId, (int)TeamUi.Call(12, "{\"userId\":" + mate + ",\"pairType\":0,\"skinId\":3}")["data"]["room"]["roomId"]);
        using (ClientWebSocket other = new ClientWebSocket())
        {
            other.ConnectAsync(new Uri(GameServer.Server.SocketUrl + "/" + TempNetData.Instance.roomId + "/" + (TempNetData.Instance.entityId + 1)), CancellationToken.None).Wait();
            other.SendAsync(Encoding.UTF8.GetBytes("{\"timestamp\":1,\"x\":500,\"y\":-300,\"pairType\":0}"), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            Online.FramesUntil(() => EnemyManager.Instance.enemyDic.Count == 1 && EnemyManager.Instance.enemyDic.Values.First().transform.position.x == 5f);
            EnemyMove hero = EnemyManager.Instance.enemyDic.Values.Single();
            Assert.Equal(("quick-mate", 5f, -3f), (hero.name, hero.transform.position.x, hero.transform.position.z));
            string ranked = "";
            Online.FramesUntil(() => (ranked = string.Join(",", NetDataCache.Instance.getRankList().Select(r => r.name).OrderBy(n => n, StringComparer.Ordinal))) == "Tester,quick-mate");
            Assert.Equal("Tester,quick-mate", ranked);
        }
        GameServer.Server.Received.Clear();
        Online.Quit();
        Online.FramesUntil(() => GameServer.Server.Received.Contains("/arrow/operation key=37"));
        Assert.Equal(new[] { "/arrow/operation key=19", "/arrow/operation key=37" }, GameServer.Server.Received.Where(r => r.EndsWith("19") || r.EndsWith("37")));
        Assert.False(TempNetData.Instance.isInGame);
    }

    // The cloud publishes the installed version as the newest: the client is up to date, so the online button starts the
    // match and shows no update prompt.
    [Fact]
    public void TheOnlineButtonStartsAnUpToDateClientWithNoUpdatePrompt()
    {
        Online.QuickMatch("Tester", updateSection: "{\"version\":\"" + DeviceHelper.getVersionCode() + "\",\"url\":\"http://127.0.0.1/update\"}");
        Assert.Null(UIManager.GetUI(UIType.UI_UpdateTips));
    }
}
