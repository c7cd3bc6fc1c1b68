using System.Linq;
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

    // The time-limited match's last frame, handed to the room: the player and the leader (entity 90), then the
    // server's time-end flag.
    public static void TimeEnd(int myRank, int myKills, int topKills)
    {
        int me = (int)TempNetData.Instance.entityId;
        Frame f = Frame.Head().Hero(me, "Me", 0, 0, 100, 2, false).Mark('s', 'l').Bytes(2).Row(90, myRank == 1 ? 2 : 1, "Top", topKills);
        f.Row(me, myRank, "Me", myKills).Mark('t', 'm').Bytes(1).Hand();
    }
}

public class LimitedMatchTests : IDisposable
{
    public void Dispose() { GameServer.Server.Settings["battleSeconds"] = 180; TempNetData.Instance.OneUnlimitedMode = 2; Online.Close(); }

    static UIRoomOverController Shown()
    {
        Assert.Equal(UIType.UI_SingleLimitedResultView, UIManager.GetStackTopUIType());
        return ResultKit.Shown<UIRoomOverController>();
    }

    // The room's time runs out on the server: its end flag uploads the result and shows the kill ranking, the
    // player alone in it first.
    [Fact]
    public void TheRoomsTimeEndsTheMatchWithTheUploadAndTheKillRanking()
    {
        GameServer.Server.Settings["battleSeconds"] = 1;
        Online.QuickMatch("Me", true);
        ResultKit.Panels();
        Assert.Equal(EModeType.eOneLimited, GameLogic.ModeManager.getModeType());
        Online.SecondsUntil(() => UIManager.GetStackTopUIType() == UIType.UI_SingleLimitedResultView, 10);
        UIRoomOverController panel = Shown();
        Online.FramesUntil(() => GameServer.Server.Received.Contains("/arrow/operation key=37"));
        Assert.Contains("/arrow/operation key=37", GameServer.Server.Received);
        Assert.Equal(("Me", "0", "1", "0"), (panel.Label_MVP_name.text, panel.Label_MVP_score.text, panel.Label_my_rank.text, panel.Label_my_score.text));
        Assert.Equal("80", panel.Label_coin_gold.text);
        // The flag is now 2: a later frame of the match doesn't end it again.
        GameRun.Frames(10);
        Assert.Single(GameServer.Server.Received, r => r.EndsWith("key=37"));
    }

    // Coins follow the server's rank (80/70/60/55/50, 50 beyond); the MVP is the most kills, the player on a tie, and
    // with no kills at all the highest entity id.
    [Theory]
    [InlineData(1, 6, 3, 80, "Me", "1")]
    [InlineData(4, 6, 6, 55, "Me", "1")]
    [InlineData(3, 2, 6, 60, "Top", "3")]
    [InlineData(7, 0, 6, 50, "Top", "7")]
    [InlineData(2, 0, 0, 70, "Top", "2")]
    public void RewardFollowsTheRankAndTheMvpTheKills(int myRank, int myKills, int topKills, int coins, string mvp, string shownRank)
    {
        Online.QuickMatch("Me", true);
        ResultKit.Panels();
        ResultKit.TimeEnd(myRank, myKills, topKills);
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_SingleLimitedResultView);
        UIRoomOverController panel = Shown();
        Assert.Equal((coins.ToString(), mvp, shownRank), (panel.Label_coin_gold.text, panel.Label_MVP_name.text, panel.Label_my_rank.text));
        Assert.Equal(mvp == "Me", panel.mvp_node.activeSelf);
    }
}
