using System;
using UnityEngine;
using Xunit;

// The room team's start: the leader's start button or, for a member, the team poll -> pairing -> the
// battle socket, where the team's room plays.
public class TeamBattleTests : IDisposable
{
    string teamId;
    int leader;

    // The server stand-in keeps teams across boots: the leader's quit removes this test's team.
    public void Dispose()
    {
        Online.Close();
        if (teamId != null) TeamUi.Call(16, "{\"userId\":" + leader + ",\"groupId\":\"" + teamId + "\",\"opType\":3}");
    }

    static CreateTeamPanelManager CreatePanel()
    {
        MatchKit.Home();
        Online.Prefabs();
        CreateTeamPanelManager create = Parts.Panel<CreateTeamPanelManager>("UIPanels/TeamCreatePanel");
        TeamUi.Button(create, create.createBtn, "OnCreateTeamButton");
        TeamUi.Button(create, create.joinBtn, "OnjoinButton");
        TeamPanelManager team = Parts.Panel<TeamPanelManager>("UIPanels/TeamPanel");
        TeamUi.Button(team, team.m_btnStart, "onClickStartBtn");
        Parts.Panel<TeamTipsSelected>("UIPanels/TeamTips2");
        create = UIManager.CreateUI(UIType.UI_CreateTeam).obj.GetComponent<CreateTeamPanelManager>();
        GameRun.Frames(1);
        create.startAnimationCallBack();
        return create;
    }

    // This client leads a team that one mate has joined, on the team panel the create button opens.
    TeamPanelManager TeamOfTwo()
    {
        UICamera.Click(CreatePanel().createBtn.gameObject);
        GameRun.Frames(30);
        TeamPanelManager team = UIManager.GetUI(UIType.UI_Team).GetComponent<TeamPanelManager>();
        (teamId, leader) = (TeamManager.Instance.TeamId, UserDataManager.Instance.UserId);
        TeamUi.Call(16, "{\"userId\":" + TeamUi.Player("battle-mate") + ",\"groupId\":\"" + teamId + "\",\"opType\":1,\"skinId\":1}");
        for (int i = 0; i < 4 && !team.m_btnStart.gameObject.activeSelf; i++) { EngineLoop.Step(0.6f); GameRun.Frames(10); }
        return team;
    }

    // The team's room plays over the battle socket: this client's hero and its mate's are on the field from the frames.
    static void AssertTheTeamPlays()
    {
        Online.InTheMatch();
        Assert.True(GameValues.Instance.TeamBattle);
        Online.FramesUntil(() => EnemyManager.Instance.enemyDic.Count == 1);
        Assert.Single(EnemyManager.Instance.enemyDic);
        int ranked = 0;
        Online.FramesUntil(() => (ranked = NetDataCache.Instance.getRankList().Count) == 2);
        Assert.Equal(2, ranked);
    }

    [Fact]
    public void LeaderStartsTheTeamBattle()
    {
        TeamPanelManager team = TeamOfTwo();
        Assert.True(team.m_btnStart.gameObject.activeSelf);
        GameServer.Server.Received.Clear();
        UICamera.Click(team.m_btnStart.gameObject);
        Online.FramesUntil(() => TempNetData.Instance.gameState == GameState.E_Game_Paring);
        Assert.Contains("/arrow/operation key=17", GameServer.Server.Received);
        Assert.Equal(EModeType.eTeamLimited, GameLogic.ModeManager.getModeType());
        AssertTheTeamPlays();
    }

    // A member's panel learns of the leader's start from its poll, leaves the team panel and connects.
    [Fact]
    public void MemberFollowsTheLeadersStart()
    {
        CreateTeamPanelManager create = CreatePanel();
        leader = TeamUi.Player("battle-leader");
        teamId = (string)TeamUi.Call(15, "{\"userId\":" + leader + ",\"groupId\":\"\",\"roomType\":1}")["data"]["groupId"];
        create.teamIDInput.value = teamId;
        UICamera.Click(create.joinBtn.gameObject);
        GameRun.Frames(20);
        Assert.Equal(UIType.UI_Team, UIManager.GetStackTopUIType());
        Assert.Equal(0, (int)TeamUi.Call(17, "{\"userId\":" + leader + ",\"groupId\":\"" + teamId + "\",\"roomType\":1}")["code"]);
        for (int i = 0; i < 3 && TempNetData.Instance.gameState != GameState.E_Game_Paring; i++) { EngineLoop.Step(0.6f); GameRun.Frames(10); }
        Assert.Equal(GameState.E_Game_Paring, TempNetData.Instance.gameState);
        AssertTheTeamPlays();
    }

    // The server refuses the start (the team is gone): the leader is sent home with the "room crowded" tip.
    [Fact]
    public void RefusedStartSendsTheLeaderHome()
    {
        TeamPanelManager team = TeamOfTwo();
        TeamUi.Call(16, "{\"userId\":" + leader + ",\"groupId\":\"" + teamId + "\",\"opType\":3}");
        UICamera.Click(team.m_btnStart.gameObject);
        GameRun.Frames(20);
        Assert.Equal(UIType.UI_Start, UIManager.GetStackTopUIType());
        Assert.False(GameValues.Instance.TeamBattle);
        Assert.NotEqual(GameState.E_Game_Paring, TempNetData.Instance.gameState);
        string crowded = LanguageManager.Instance.getLanguageByTID("room_crowded");
        Assert.Contains(GameValues.Instance.UITipsPanel.GetComponentsInChildren<UILabel>(), l => l.text == crowded);
    }
}
