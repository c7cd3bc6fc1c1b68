using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The result screens of the online matches: their prefabs (not in the project) with the script and
// the children it looks up, and the server's rank section of a battle frame.
static class ResultKit
{
    // Boots as a device of its own: the server keeps its users (and their day's coins) across boots,
    // so the match's coins start from a fresh day total and leave the shared user's untouched.
    public static void Boot()
    {
        string id = "result-" + Guid.NewGuid().ToString("N");
        AndroidJavaObject.Answer = (c, m, a) => m == "getDeviceId" ? id : null;
        GameRun.Boot();
    }

    public static void Panels()
    {
        foreach (string path in new[] { "UIPanels/TimerOverPanel", "UIPanels/RoomOverPanel" })
        {
            GameObject p = (GameObject)Resources.Load(path);
            if (p.GetComponent<UIRoomOverController>() != null) continue;
            Parts.Wire<UIRoomOverController>(p);
            Parts.Child(p, "gold_node/sprite");
            Parts.Child(p, "gold_node/sprite_up");
        }
    }

    public static T Shown<T>() where T : Component { return UIManager.m_stack.Peek().obj.GetComponent<T>(); }

    // One row of the "sl" section in the time-limited match: eid, rank, name, icon, kills.
    public static Frame Row(this Frame f, int eid, int rank, string name, int kills)
    {
        return f.I32(eid).Bytes((byte)rank).Name(name).I32(1).I32(kills);
    }

    // The time-limited match's last frame: the player (entity 1) and the leader (entity 9), then the
    // server's time-end flag.
    public static void TimeEnd(int myRank, int myKills, int topKills)
    {
        Frame f = Frame.Head().Hero(1, "Me", 0, 0, 100, 2, false).Mark('s', 'l').Bytes(2).Row(9, myRank == 1 ? 2 : 1, "Top", topKills);
        f.Row(1, myRank, "Me", myKills).Mark('t', 'm').Bytes(1).Send();
    }
}

public class LimitedMatchTests : IDisposable
{
    public void Dispose() { Online.Close(); }

    static UIRoomOverController EndLimitedMatch(int myRank, int myKills, int topKills)
    {
        ResultKit.Boot();
        ResultKit.Panels();
        Online.OpenSocket(EModeType.eOneLimited);
        GameServer.Server.Received.Clear();
        ResultKit.TimeEnd(myRank, myKills, topKills);
        // NetManager.onUpdate runs this each frame of the match.
        BattleManager.Instance.checkLimitedNetOver();
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_SingleLimitedResultView);
        return ResultKit.Shown<UIRoomOverController>();
    }

    [Fact]
    public void TimeEndUploadsTheResultAndShowsTheKillRanking()
    {
        UIRoomOverController panel = EndLimitedMatch(2, 4, 6);
        Assert.Contains("/arrow/operation key=37", GameServer.Server.Received);
        Assert.Equal(UIType.UI_SingleLimitedResultView, UIManager.GetStackTopUIType());
        Assert.Equal(2, NetDataCache.Instance.getTimeTriaEnd());
        Assert.Equal(("Top", "6", "2", "4"), (panel.Label_MVP_name.text, panel.Label_MVP_score.text, panel.Label_my_rank.text, panel.Label_my_score.text));
        Assert.Equal("70", panel.Label_coin_gold.text);
        Assert.Equal(70, UserDataManager.Instance.CoinNum);
        Assert.False(panel.mvp_node.activeSelf);
        // The flag is now 2: a later frame of the match doesn't end it again.
        BattleManager.Instance.checkLimitedNetOver();
        GameRun.Frames(3);
        Assert.Single(GameServer.Server.Received, r => r.EndsWith("key=37"));
    }

    // Coins follow the server's rank (80/70/60/55/50, 50 beyond); the MVP is the most kills, the
    // player on a tie, and with no kills at all the highest entity id.
    [Theory]
    [InlineData(1, 6, 3, 80, "Me", "1")]
    [InlineData(4, 6, 6, 55, "Me", "1")]
    [InlineData(3, 2, 6, 60, "Top", "3")]
    [InlineData(7, 0, 6, 50, "Top", "7")]
    [InlineData(2, 0, 0, 70, "Top", "2")]
    public void RewardFollowsTheRankAndTheMvpTheKills(int myRank, int myKills, int topKills, int coins, string mvp, string shownRank)
    {
        UIRoomOverController panel = EndLimitedMatch(myRank, myKills, topKills);
        Assert.Equal((coins.ToString(), mvp, shownRank), (panel.Label_coin_gold.text, panel.Label_MVP_name.text, panel.Label_my_rank.text));
        Assert.Equal(mvp == "Me", panel.mvp_node.activeSelf);
    }
}
