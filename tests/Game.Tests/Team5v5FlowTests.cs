using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// What the 5v5 and ranked tests share: a field of a panel's script, and game seconds with their network replies.
static class Flow
{
    public static T Get<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    // Whole seconds of game time, each a few frames so network replies come in.
    public static void Seconds(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineLoop.Step(1f);
            GameRun.Frames(8);
        }
    }
}

public class Team5v5FlowTests : IDisposable
{
    public Team5v5FlowTests()
    {
        // A device of its own: the match's coins count to its own day limit.
        ResultKit.Boot();
        MatchKit.Scene();
        // The team mark that 5v5 heroes wear.
        Parts.Load("player/duiwu", "duiwu_blue", "duiwu_red");
        UserDataManager.Instance.setIsFirstGame();
        Online.Prefabs();
        // The player leaves a 5v5 team an earlier test left him in (the server hands that one back on create).
        string me = UserDataManager.Instance.UserId.ToString();
        string old = (string)TeamUi.Call(30, "{\"userId\":" + me + ",\"roomType\":1}")["data"]["teamId"];
        TeamUi.Call(32, "{\"userId\":" + me + ",\"teamId\":\"" + old + "\",\"opType\":3}");
        Parts.Panel<TeamTipsEasy>("UIPanels/TeamTips");
        UITeam5v5PKPanel p = Parts.Panel<UITeam5v5PKPanel>("UIPanels/Team5V5Panel");
        if (p.transform.Find("scaleContainer") == null)
        {
            foreach (string n in new[] { "weixin", "qq", "qqtop", "share" }) Parts.Child(p.gameObject, "scaleContainer/" + n + "/info", typeof(UILabel));
            Parts.Child(p.gameObject, "scaleContainer/facebook/info", typeof(UILabel));
            Parts.Child(p.gameObject, "scaleContainer/facebook", typeof(UIButton), typeof(BoxCollider));
            TeamUi.Button(p, p.m_btnStart, "onClickStartBtn");
            TeamUi.Button(p, p.m_btnCancle, "onClickCancelBtn");
            GameObject mate = (GameObject)Resources.Load("prefab/UI/mate");
            mate.AddComponent<MateItemUI>();
            Parts.Child(mate, "Label_name", typeof(UILabel));
            Parts.Child(mate, "head", typeof(UISprite));
            Parts.Child(mate, "plus_bg", typeof(UISprite));
            Parts.Child(mate, "fight_bg/duizhan", typeof(UILabel));
            Parts.Child(mate, "offline_bg/duizhan", typeof(UILabel));
            Parts.Child(mate, "fight_bg", typeof(UISprite));
            Parts.Child(mate, "offline_bg", typeof(UISprite));
            Parts.Child(mate, "select");
        }
        GameObject board = (GameObject)Resources.Load("UIPanels/BattleRankingList/rank5v5");
        if (board.transform.Find("rank5v5") == null) Parts.Fill(Parts.Child(board, "rank5v5").AddComponent<Rank5V5Manager>());
        Team5V5PreManager pre = Parts.Panel<Team5V5PreManager>("UIPanels/Team5V5PlanPanel");
        if (pre.transform.Find("scaleContainer") == null)
        {
            pre.gridRoot = null;
            foreach (string n in new[] { "Label_Wait", "Label_Title", "Label_Time/time/time_bg", "Label_Time/time", "Label_Time" })
                Parts.Child(pre.gameObject, "scaleContainer/bg/" + n, typeof(UILabel));
            Parts.Child(pre.gameObject, "scaleContainer/Return");
            foreach (GameObject player in new[] { pre.Player1, pre.Player2, pre.Player3, pre.Player4, pre.Player5 })
            {
                Parts.Child(player, "avator_me", typeof(UISprite));
                Parts.Child(player, "avator", typeof(UISprite));
                Parts.Child(player, "char_bg");
                Parts.Child(player, "Label_Name", typeof(UILabel));
            }
        }
    }

    public void Dispose()
    {
        GameServer.Server.Settings["pollsToMatch"] = 2;
        GameServer.Server.Settings["battleSeconds"] = 180;
        Online.Close();
    }

    // The 5v5 result panel's prefab: the script and its five player icons.
    static void OverPanel()
    {
        UITeam5V5OverController over = Parts.Panel<UITeam5V5OverController>("UIPanels/Team5V5OverPanel");
        if (over.iconList.Count > 0) return;
        for (int i = 0; i < 5; i++)
        {
            GameObject icon = Parts.Child(over.gameObject, "icon" + i, typeof(UISprite));
            foreach (string n in new[] { "Label_kill", "Label_name" }) Parts.Child(icon, n, typeof(UILabel));
            Parts.Child(icon, "mvp_bg");
            Parts.Child(icon, "me");
            over.iconList.Add(icon.GetComponent<UISprite>());
        }
    }

    // The captain's team with its mates started from the panel and paired into its match over the battle socket.
    static UITeam5v5PKPanel PairedIntoTheMatch(int mates)
    {
        UITeam5v5PKPanel panel = CaptainsTeam(mates);
        UICamera.Click(panel.m_btnStart.gameObject);
        GameRun.Frames(10);
        for (int i = 0; i < 6 && !GameValues.Instance.Team5V5Battle; i++) Flow.Seconds(1);
        Online.InTheMatch();
        return panel;
    }

    static UITeam5v5PKPanel Panel()
    {
        GameObject go = UIManager.GetUI(UIType.UI_Team5V5Panel);
        return go == null ? null : go.GetComponent<UITeam5v5PKPanel>();
    }

    static JsonNode ServerTeam(string id)
    {
        return TeamUi.Call(31, "{\"teamId\":\"" + id + "\"}")["data"];
    }

    // The captain's team as the home screen's 5v5 button makes it: created, then its panel opened.
    static UITeam5v5PKPanel CaptainsTeam(int mates)
    {
        Team5v5Manager.Instance.createTeam((ok, code) => { if (ok) UIManager.CreateUI(UIType.UI_Team5V5Panel); });
        GameRun.Frames(20);
        for (int i = 0; i < mates; i++)
            TeamUi.Call(32, "{\"userId\":" + TeamUi.Player("mate" + i) + ",\"teamId\":\"" + Team5v5Manager.Instance.TeamId + "\",\"opType\":1,\"kickUid\":0,\"nickname\":\"mate" + i + "\"}");
        Flow.Seconds(1);
        return Panel();
    }

    // Pairing: start -> pairing mates (start hidden, cancel shown) -> countdown (the pre-match screen replaces the
    // panel) -> in game: the match room is kept for the socket and the team is let go.
    [Fact]
    public void CaptainsPairingRunsToTheMatch()
    {
        // The room's time counts from the countdown, so it outlasts the seconds of pairing that follow.
        GameServer.Server.Settings["battleSeconds"] = 3;
        UITeam5v5PKPanel panel = CaptainsTeam(2);
        Assert.True(Team5v5Manager.Instance.IsCaptain);
        Assert.Equal("mate0", panel.m_labelMemberName_1.text);
        string teamId = Team5v5Manager.Instance.TeamId;

        UICamera.Click(panel.m_btnStart.gameObject);
        GameRun.Frames(10);
        Assert.Equal(Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Mate, Team5v5Manager.Instance.Team_State);
        Assert.True(Team5v5Manager.Instance.StartPair);
        Assert.False(panel.m_btnStart.gameObject.activeSelf);
        Assert.True(panel.m_btnCancle.gameObject.activeSelf);

        Flow.Seconds(2);
        Assert.Equal(Team5v5Manager.TEAM_STATE.TEAM_STATE_CountDown, Team5v5Manager.Instance.Team_State);
        Assert.Equal(UIType.UI_Team5V5Pre, UIManager.GetStackTopUIType());
        Assert.Null(Panel());

        Flow.Seconds(2);
        Assert.True(GameValues.Instance.Team5V5Battle);
        Assert.Equal(GameServer.Server.SocketUrl, (string)TempNetData.Instance.pairJsonData["data"]["websocketUrl"]);
        Assert.Equal(string.Empty, Team5v5Manager.Instance.TeamId);
        Assert.Equal(Team5v5Manager.TEAM_STATE.TEAM_STATE_None, Team5v5Manager.Instance.Team_State);
        Assert.Equal(5, (int)ServerTeam(teamId)["state"]);

        // The match over the socket: the mates' heroes from the frames, then the room's time ends it with the result.
        Online.InTheMatch();
        Online.FramesUntil(() => EnemyManager.Instance.enemyDic.Count == 2);
        Assert.Equal(new[] { "mate0", "mate1" }, EnemyManager.Instance.enemyDic.Values.Select(h => h.name).OrderBy(n => n));
        OverPanel();
        GameServer.Server.Received.Clear();
        Online.SecondsUntil(() => UIManager.GetStackTopUIType() == UIType.UI_Team5V5Over, 10);
        Assert.Equal(UIType.UI_Team5V5Over, UIManager.GetStackTopUIType());
        Assert.Contains("/arrow/operation key=37", GameServer.Server.Received);
    }

    // The captain's ten-second search runs out with no match: the panel cancels the pairing itself, the team is
    // gathering again and may start anew.
    [Fact]
    public void UnansweredPairingCancelsItselfAfterTenSeconds()
    {
        GameServer.Server.Settings["pollsToMatch"] = 100;
        UITeam5v5PKPanel panel = CaptainsTeam(1);
        UICamera.Click(panel.m_btnStart.gameObject);
        Flow.Seconds(7);
        Assert.Equal(Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Mate, Team5v5Manager.Instance.Team_State);
        Assert.InRange(int.Parse(panel.m_labelTime_2.text), 1, 3);

        Flow.Seconds(4);
        Assert.False(Team5v5Manager.Instance.StartPair);
        Assert.Contains(Team5v5Manager.Instance.Team_State, new[] { Team5v5Manager.TEAM_STATE.TEAM_STATE_Concentrate, Team5v5Manager.TEAM_STATE.TEAM_STARE_CancelPair });
        Assert.True(panel.m_btnStart.gameObject.activeSelf);
        Assert.False(panel.m_btnCancle.gameObject.activeSelf);
        Assert.Equal(8, (int)ServerTeam(Team5v5Manager.Instance.TeamId)["state"]);
        Assert.Contains(Umeng.Analytics.Sent, s => s.Key == GAEventType.AUTO_CANCEL_MATCH_IN_5v5.ToString());
    }

    // The team ends while the pre screen's cancel dialog is open: the player is sent home once, with neither the
    // dialog nor the pre screen (which would go on making home screens every frame) left behind.
    [Fact]
    public void TeamEndingUnderTheCancelDialogGoesHomeOnce()
    {
        Parts.Panel<TeamTipsSelected>("UIPanels/TeamTips2");
        UICamera.Click(CaptainsTeam(1).m_btnStart.gameObject);
        for (int i = 0; i < 6 && UIManager.GetUI(UIType.UI_Team5V5Pre) == null; i++) Flow.Seconds(1);
        UIManager.GetUI(UIType.UI_Team5V5Pre).GetComponent<Team5V5PreManager>().onCancelPair(null);
        Assert.Equal(UIType.UI_TeamSelectTips, UIManager.GetStackTopUIType());

        typeof(Team5v5Manager).GetField("m_emTeamState", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Team5v5Manager.Instance, Team5v5Manager.TEAM_STATE.TEAM_STATE_End);
        GameRun.Frames(5);
        UIType[] stack = UIManager.m_stack.Select(u => u.type).ToArray();
        Assert.Equal(1, stack.Count(t => t == UIType.UI_Start));
        Assert.DoesNotContain(UIType.UI_Team5V5Pre, stack);
        Assert.DoesNotContain(UIType.UI_TeamSelectTips, stack);
    }

    // The captain's kick button drops the mate from the server's team, and the next poll empties his slot.
    [Fact]
    public void CaptainKicksAMateOutOfHisSlot()
    {
        UITeam5v5PKPanel panel = CaptainsTeam(1);
        Assert.True(panel.m_btnKickOff_1.transform.parent.gameObject.activeSelf);
        UICamera.Click(panel.m_btnKickOff_1.gameObject);
        Flow.Seconds(2);
        Assert.Equal(1, (int)ServerTeam(Team5v5Manager.Instance.TeamId)["number"]);
        Assert.Equal(0, Team5v5Manager.Instance.getTeamMembers()[1].userId);
        Assert.False(panel.m_labelMemberName_1.gameObject.activeSelf);
    }

    // A member whom the leader kicks learns it from the next poll: the team and its saved resume data are dropped
    // and he is back on the home screen.
    [Fact]
    public void KickedMemberIsSentHome()
    {
        int leader = TeamUi.Player("kicking-leader");
        string id = (string)TeamUi.Call(30, "{\"userId\":" + leader + ",\"roomType\":1}")["data"]["teamId"];
        Team5v5Manager.Instance.joinTeam(id, "1", null);
        GameRun.Frames(20);
        Assert.NotNull(Panel());
        Assert.NotEqual(string.Empty, NativeDataManager.Instance.get5V5PairData());

        TeamUi.Call(32, "{\"userId\":" + leader + ",\"teamId\":\"" + id + "\",\"opType\":2,\"kickUid\":" + UserDataManager.Instance.UserId + "}");
        Flow.Seconds(2);
        Assert.Null(Panel());
        Assert.Equal(UIType.UI_Start, UIManager.GetStackTopUIType());
        Assert.Equal(string.Empty, Team5v5Manager.Instance.TeamId);
        Assert.Equal(string.Empty, NativeDataManager.Instance.get5V5PairData());
    }

    // Resume at the next start (the home screen checks the saved pair request): a gathering team reopens its
    // panel, a team in a match offers the return, a team that is gone is forgotten.
    [Theory]
    [InlineData("gathering", UIType.UI_Team5V5Panel)]
    [InlineData("match", UIType.UI_Team5V5Return)]
    [InlineData("gone", UIType.UI_Start)]
    public void ResumeAtTheNextStart(string team, UIType shown)
    {
        int leader = TeamUi.Player("resume-leader");
        string id = (string)TeamUi.Call(30, "{\"userId\":" + leader + ",\"roomType\":1}")["data"]["teamId"];
        Team5v5Manager.Instance.joinTeam(id, "1", null);
        GameRun.Frames(20);
        if (team == "match")
        {
            TeamUi.Call(36, "{\"userId\":" + leader + ",\"teamId\":\"" + id + "\"}");
            for (int i = 0; i < 4; i++) TeamUi.Call(33, "{\"userId\":" + leader + ",\"teamId\":\"" + id + "\"}");
        }
        if (team == "gone")
        {
            TeamUi.Call(32, "{\"userId\":" + leader + ",\"teamId\":\"" + id + "\",\"opType\":3}");
            TeamUi.Call(32, "{\"userId\":" + UserDataManager.Instance.UserId + ",\"teamId\":\"" + id + "\",\"opType\":3}");
        }
        // The app starts again: no team in memory; the home screen's Start checks the saved request.
        Team5v5Manager.Instance.reset();
        UIManager.PopAll();
        UIManager.CreateUI(UIType.UI_Start);
        Team5v5Manager.Instance.check5V5Game();
        GameRun.Frames(20);

        Assert.Equal(shown, UIManager.GetStackTopUIType());
        Assert.Equal(team == "gathering" ? id : string.Empty, Team5v5Manager.Instance.TeamId);
        Assert.Equal(team == "gone", NativeDataManager.Instance.get5V5PairData() == string.Empty);
    }

    // A player met on an earlier team lists as a recent mate (free to join: he is in no team); tapping him sends
    // him an invitation to the new team, which his next message poll brings.
    [Fact]
    public void RecentMateIsInvitedToTheTeam()
    {
        int mate = TeamUi.Player("recent-mate"), me = UserDataManager.Instance.UserId;
        string earlier = (string)TeamUi.Call(30, "{\"userId\":" + mate + ",\"roomType\":1}")["data"]["teamId"];
        TeamUi.Call(32, "{\"userId\":" + me + ",\"teamId\":\"" + earlier + "\",\"opType\":1,\"kickUid\":0}");
        foreach (int who in new[] { me, mate }) TeamUi.Call(32, "{\"userId\":" + who + ",\"teamId\":\"" + earlier + "\",\"opType\":3}");
        UITeam5v5PKPanel panel = CaptainsTeam(0);
        string teamId = Team5v5Manager.Instance.TeamId;
        Flow.Seconds(1);

        Assert.Contains("/arrow/operation key=29", GameServer.Server.Received);
        Transform item = panel.m_uigridRecentList.transform.Find(mate.ToString());
        Assert.NotNull(item);
        Assert.Equal("recent-mate", item.Find("Label_name").GetComponent<UILabel>().text);
        Assert.True(item.Find("plus_bg").gameObject.activeSelf);

        UICamera.Click(item.gameObject);
        GameRun.Frames(10);
        JsonNode messages = JsonNode.Parse((string)TeamUi.Call(22, "{\"userId\":" + mate + "}")["data"]["msessage"]);
        Assert.Equal(teamId, (string)messages[0]["fromTeamId"]);
        Assert.Equal(UserDataManager.Instance.UserId, (int)messages[0]["fromUser"]);
    }

    // The 5v5 result follows the team kills that the in-match board counts from the frames (a tie counts as a win),
    // the player's own kills show, the top killers get the MVP mark.
    [Theory]
    [InlineData(2, 2, "WIN")]
    [InlineData(1, 4, "LOSE")]
    public void ResultFollowsTheTeamKills(int ourKills, int theirKills, string title)
    {
        PairedIntoTheMatch(0);
        OverPanel();
        // Frames with the board's entries (eid, name, icon, kills; 1-5 our team, 6 theirs) until the in-match board
        // has counted them, then the last one with the end flag.
        Func<Frame> board = () =>
        {
            Frame f = Frame.Head().Hero(1, "Me", 0, 0, 100, 2, false).Bytes(0x83, 0x8c, 4);
            int[] kills = { ourKills - 1, 1, 0, theirKills };
            int[] eids = { 1, 2, 3, 6 };
            for (int i = 0; i < eids.Length; i++) f.I32(eids[i]).Name("p" + eids[i]).I32(1).I32(kills[i]);
            return f;
        };
        for (int i = 0; i < 5 && TempNetData.Instance.redAllKills != theirKills; i++) { board().Hand(); Online.FramesUntil(() => TempNetData.Instance.redAllKills == theirKills, 50); }
        board().Bytes(0x84, 0x8d, 1).Hand();
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_Team5V5Over, 400);
        GameRun.Frames(5);

        UITeam5V5OverController shown = UIManager.GetUI(UIType.UI_Team5V5Over).GetComponent<UITeam5V5OverController>();
        Assert.Equal(title, shown.title.text);
        Assert.Equal(ourKills.ToString(), shown.Label_allkills_number.text);
        Assert.Equal((ourKills - 1).ToString(), shown.Label_kill_number.text);
        Assert.False(shown.iconList[3].gameObject.activeSelf);
        bool mvpIsMe = ourKills - 1 >= 1;
        Assert.Equal(mvpIsMe, shown.iconList[0].transform.Find("mvp_bg").gameObject.activeSelf);
        Assert.Equal(ourKills - 1 <= 1, shown.iconList[1].transform.Find("mvp_bg").gameObject.activeSelf);
        Assert.Equal(string.Empty, NativeDataManager.Instance.get5V5PairData());
    }
}
