using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using LitJson;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    static JsonObject Json(string key, string value)
    {
        JsonObject json = new JsonObject();
        json.encode(key, value);
        return json;
    }

    // Calls made while the HTTP loop is down wait and go out with the next call; each keeps its own URL.
    [Fact]
    public void PendingCallsAreFlushedWithTheirOwnUrl()
    {
        GameRun.Boot();
        NetManager net = NetManager.Instance;
        net.quitTaskLoop(NetConfig.HttpName);
        System.Threading.Thread.Sleep(100);
        string first = null, second = null;
        net.call(NetConfig.HttpTaskType.HttpTaskType_REGISTER, Json("hardid", DeviceHelper.getDeviceId()), string.Empty, d => first = net.m_dicHttpUrls[d._key]);
        net.startConnectNet();
        net.call(NetConfig.HttpTaskType.HttpTaskType_Marquee, Json("lan", "en"), string.Empty, d => second = net.m_dicHttpUrls[d._key]);
        PfKit.Until(() => first != null && second != null);
        Assert.Contains("/arrow/operation?content=", first);
        Assert.Contains("&key=" + (int)NetConfig.HttpTaskType.HttpTaskType_REGISTER + "&", first);
        Assert.Contains("/gamep?content=", second);
    }

    // The notices asked for twice while the HTTP loop is down wait once and go out with the next call.
    [Fact]
    public void ARequestRepeatedWhileTheLoopIsDownGoesOutOnce()
    {
        GameRun.Boot();
        NetManager.Instance.quitTaskLoop(NetConfig.HttpName);
        System.Threading.Thread.Sleep(100);
        GameServer.Server.Received.Clear();
        NetForNotice.Instance.LoadNoticeData();
        NetForNotice.Instance.LoadNoticeData();
        NetManager.Instance.startConnectNet();
        UserDataManager.Instance.register();
        PfKit.Until(() => GameServer.Server.Received.Contains("/arrow/operation key=" + (int)NetConfig.HttpTaskType.HttpTaskType_NewNotice));
        Assert.Single(GameServer.Server.Received, r => r.EndsWith("key=" + (int)NetConfig.HttpTaskType.HttpTaskType_NewNotice));
    }

    [Fact]
    public void LosingTheSocketIn5v5OffersTheReturnAndReportsWhy()
    {
        GameRun.Boot();
        UIManager.PopAll();
        GameValues.Instance.Team5V5Battle = true;
        lock (Umeng.Analytics.Sent) Umeng.Analytics.Sent.Clear();
        ((SocketListener)NetManager.Instance).onSocketClosedByTimeout(NetConfig.SocketName);
        GameRun.Frames(2);
        Assert.Equal(UIType.UI_Team5V5Return, UIManager.GetStackTopUIType());
        Assert.Contains(new KeyValuePair<string, string>(GAEventType.ERROENET, "Error_Socket_SocketClosedByTimeout"), Umeng.Analytics.Sent);

        // The panel's prefab is not in the project: the least its script looks up is built on the placeholder.
        GameObject panel = UIManager.GetUI(UIType.UI_Team5V5Return);
        ReturnGamePanelManager returnPanel = panel.AddComponent<ReturnGamePanelManager>();
        returnPanel.labelInfo = new GameObject("info").AddComponent<UILabel>();
        returnPanel.labelBtn = new GameObject("btn").AddComponent<UILabel>();
        GameRun.Frames(1);
        Assert.Equal(LanguageManager.Instance.getLanguageByTID("exit_relink"), returnPanel.labelInfo.text);
        Assert.Contains(Umeng.Analytics.Sent, e => e.Key == GAEventType.BACK_IN_GAME_5v5);
        returnPanel.onReturnBtnClick();
        Assert.Equal(UIType.UI_Null, UIManager.GetStackTopUIType());
    }

    // The battle socket dropped once on the server's side: the network library reconnects to the same room and entity,
    // and the match plays on as the same hero: frames come again (the mate's hero moves where he reports), the ranking
    // names the player once, and no copy of him is on the field as an enemy.
    [Fact]
    public void ADroppedSocketReconnectsAsTheSameHero()
    {
        Online.QuickMatch("Dropper");
        long me = TempNetData.Instance.entityId;
        int mate = TeamUi.Player("drop-mate");
        TeamUi.Call(12, "{\"userId\":" + mate + ",\"pairType\":0,\"skinId\":3}");
        try
        {
            using (ClientWebSocket other = new ClientWebSocket())
            {
                other.ConnectAsync(new Uri(GameServer.Server.SocketUrl + "/" + TempNetData.Instance.roomId + "/" + (me + 1)), CancellationToken.None).Wait();
                Online.FramesUntil(() => EnemyManager.Instance.enemyDic.Count == 1);
                GameServer.Battle.Drop(TempNetData.Instance.roomId, me);
                // A second of play for the close and the library's reconnect.
                Online.SecondsUntil(() => false, 1);
                other.SendAsync(Encoding.UTF8.GetBytes("{\"timestamp\":1,\"x\":700,\"y\":-300,\"pairType\":0}"), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                Online.SecondsUntil(() => EnemyManager.Instance.enemyDic.Values.Any(h => h.transform.position.x == 7f), 5);
                Online.SecondsUntil(() => NetDataCache.Instance.getRankList().Count == 2, 2);

                Assert.Equal("drop-mate", EnemyManager.Instance.enemyDic.Values.Single(h => h.transform.position.x == 7f).name);
                Assert.Equal(new[] { "Dropper", "drop-mate" }, NetDataCache.Instance.getRankList().Select(r => r.name).OrderBy(n => n, StringComparer.Ordinal));
                Assert.DoesNotContain(EnemyManager.Instance.enemyDic.Values, h => h.name == "Dropper");
                Assert.False(EnemyManager.Instance.enemyDic.ContainsKey(me));
                Assert.True(TempNetData.Instance.isInGame);
            }
        }
        finally { Online.Close(); }
    }

    // A connect whose pair data holds no room (as a refused pairing leaves it) sends the player home, and the next
    // quick match still connects and plays.
    [Fact]
    public void AConnectWithoutARoomLeavesTheNextMatchFreeToConnect()
    {
        MatchKit.Home();
        Online.Prefabs();
        TempNetData.Instance.pairJsonData = JsonMapper.ToObject("{\"code\":-1}");
        NetManager.Instance.onConnectSocket();
        Assert.Equal(UIType.UI_Start, UIManager.GetStackTopUIType());
        LoginPanelManager panel = MatchKit.HomePanel();
        panel.inputItem.value = "Homeward";
        UIButton online = Parts.Child(panel.gameObject, "online").AddComponent<UIButton>();
        online.onClick.Add(new EventDelegate(panel, "OnStartButtonClick"));
        try
        {
            UICamera.Click(online.gameObject);
            Online.InTheMatch();
            Assert.True(TempNetData.Instance.isInGame);
        }
        finally { Online.Close(); }
    }

    [Fact]
    public void AnalyticsEventsReachUmengAndTheReportPlugin()
    {
        lock (Umeng.Analytics.Sent) Umeng.Analytics.Sent.Clear();
        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
        GameRun.Boot();
        PfKit.Until(() => UserDataManager.Instance.UserSynchroizedType == UserSynchroizedType.SynchronizedFinish);
        Assert.Contains(Umeng.Analytics.Sent, e => e.Key == "StartWithAppKeyAndChannelId");
        Assert.Contains(Umeng.Analytics.Sent, e => e.Key == GAEventType.ChHECKPROCESS);
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "reportData" && (string)c.args[0] == LorvelixTable.ARROWIO_QUALIFYING_SCORE
            && ((string)c.args[1]).Contains("&uuid=" + UserDataManager.Instance.UserId + "&"));
    }

    // Unity tells the game it resumes once at start: Umeng's session sees no pause until the player
    // leaves the app, and a resume only when the player comes back.
    [Fact]
    public void UmengSessionFollowsTheRealPauses()
    {
        GameRun.Boot();
        UmengManager umeng = UnityEngine.Object.FindObjectOfType<UmengManager>();
        lock (Umeng.Analytics.Sent) Umeng.Analytics.Sent.Clear();
        umeng.SendMessage("OnApplicationPause", false);
        Assert.Empty(Umeng.Analytics.Sent);
        umeng.SendMessage("OnApplicationPause", true);
        umeng.SendMessage("OnApplicationPause", false);
        Assert.Equal(new[] { "onPause", "onResume" }, Umeng.Analytics.Sent.Select(e => e.Key));
    }

    [Theory]
    [InlineData(7, "level-07")]
    [InlineData(12, "level-12")]
    public void LevelEventsArePaddedToTwoDigits(int level, string sent)
    {
        GameRun.Boot();
        UmengUtils.m_builder.SendStartLevel(level);
        UmengUtils.m_builder.SendEndLevel(level);
        Assert.Contains(new KeyValuePair<string, string>("StartLevel", sent), Umeng.Analytics.Sent);
        Assert.Contains(new KeyValuePair<string, string>("FinishLevel", sent), Umeng.Analytics.Sent);
    }
}
