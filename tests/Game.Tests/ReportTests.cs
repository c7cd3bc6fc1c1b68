using System;
using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// Network health: ReportServer's timed batches of HTTP and socket delays, and NetManager's diagnosis of a room.
public class ReportTests : IDisposable
{
    public void Dispose()
    {
        Online.Close();
        GameServer.Server.Settings.Remove("roomNet");
    }

    static JsonData[] Batches()
    {
        return GameServer.Server.Reports.Select(r => JsonMapper.ToObject(r)["list"]).ToArray();
    }

    static void Network(int state) { AndroidJavaObject.Answer = (c, m, a) => m == "getNetworkState" ? (object)state : null; }

    // Each reply handler reports its delay; a minute after the last batch the next report sends what gathered since,
    // and nothing sent before.
    [Fact]
    public void HttpDelaysGoOutOnceAMinuteEachInOneBatch()
    {
        GameRun.Boot();
        PfKit.Until(() => UserDataManager.Instance.getUserSynchroizedType() == UserSynchroizedType.SynchronizedFinish);
        ReportServer report = ReportServer.Instance;
        FieldInfo lastSent = typeof(ReportServer).GetField("m_lLastSendHttpDelayDataTime", BindingFlags.Instance | BindingFlags.NonPublic);
        long now = NetUtil.GetTimeStamp();
        lastSent.SetValue(report, now - 61000);
        report.ReportHttp(ReportHttpTaskType.HttpTaskType_Marquee, 7, now - 300, "u1");
        PfKit.Until(() => Batches().Any(b => Enumerable.Range(0, b.Count).Any(i => (int)b[i]["state"] == 7)));

        report.ReportHttp(ReportHttpTaskType.HttpTaskType_Marquee, 8, now - 100, "u2");
        Assert.DoesNotContain(Batches(), b => Enumerable.Range(0, b.Count).Any(i => (int)b[i]["state"] == 8));
        lastSent.SetValue(report, NetUtil.GetTimeStamp() - 61000);
        report.ReportHttp(ReportHttpTaskType.HttpTaskType_Marquee, 9, now - 100, "u3");
        PfKit.Until(() => Batches().Any(b => Enumerable.Range(0, b.Count).Any(i => (int)b[i]["state"] == 9)));
        JsonData last = Batches().Last(b => Enumerable.Range(0, b.Count).Any(i => (int)b[i]["state"] == 9));
        int[] states = Enumerable.Range(0, last.Count).Select(i => (int)last[i]["state"]).ToArray();
        Assert.Contains(8, states);
        Assert.DoesNotContain(7, states);
        Assert.True((long)last[Array.IndexOf(states, 8)]["delay"] >= 100);
    }

    // ReportServer samples the socket (its Update calls ReportSocket about six times a second while the socket is up)
    // and sends a minute's samples as one batch; with no network the samples wait for it; with no player nothing is
    // sampled.
    [Fact]
    public void SocketSamplesGoOutAsAMinuteBatchOnceTheNetworkIsBack()
    {
        GameRun.Boot();
        ReportServer report = ReportServer.Instance;
        GameValues.Instance.player = new GameObject("me");
        Network(1);
        for (int i = 0; i < 400 && GameServer.Server.Reports.IsEmpty; i++) report.ReportSocket();
        PfKit.Until(() => !GameServer.Server.Reports.IsEmpty);
        while (GameServer.Server.Reports.TryDequeue(out _)) { }

        GameValues.Instance.player = null;
        for (int i = 0; i < 20; i++) report.ReportSocket();
        GameValues.Instance.player = new GameObject("me");
        Network(0);
        for (int i = 0; i < 400; i++) report.ReportSocket();
        GameRun.Frames(5);
        Assert.Empty(GameServer.Server.Reports);

        Network(1);
        report.ReportSocket();
        PfKit.Until(() => !GameServer.Server.Reports.IsEmpty);
        JsonData batch = Batches().Single();
        Assert.Equal(401, batch.Count);
        Assert.Equal(200, (int)batch[0]["state"]);
    }

    // The room's data turns the diagnosis on and sets its tolerance; a frame whose half round trip is over it marks the
    // net slow, only while the room has the diagnosis on.
    [Theory]
    [InlineData(1, true)]
    [InlineData(0, false)]
    public void RoomDiagnosisMarksASlowFrame(int open, bool slow)
    {
        GameServer.Server.Settings["roomNet"] = new System.Text.Json.Nodes.JsonObject { ["diagnoseOpen"] = open, ["delayTolerate"] = 50 };
        GameRun.Boot();
        Online.Prefabs();
        GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
        UserDataManager.Instance.setIsFirstGame();
        GameConfigs.StartGame(true, "Tester");
        Online.FramesUntil(() => GameServer.Server.Received.Contains("/arrow/operation key=12") && TempNetData.Instance.gameState == GameState.E_Game_Paring);
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_Start);
        Assert.Equal(open == 1, NetManager.Instance.isDiagnoseOpen());

        Online.OpenSocket(EModeType.eOneUnlimited);
        Frame.Head().Send(); // sent at 4000, taken at 4200: 100 ms one way
        Assert.Equal(100, NetManager.Instance.getDelay());
        Assert.Equal(slow, NetManager.Instance.isNetSlow());
        Assert.Equal(slow, NetManager.Instance.isStrictNetBad());
    }
}
