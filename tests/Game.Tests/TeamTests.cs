using System;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Helpers for the team tests: a button's handler as the prefab joins it, and a second player talking to the
// server stand-in.
static class TeamUi
{
    /// <summary>
    /// One client is shared by all calls; GetStringAsync(...).Result blocks the test until the
    /// reply comes.
    /// </summary>
    static readonly HttpClient http = new HttpClient();

    public static void Button(MonoBehaviour script, UIButton button, string method)
    {
        // Adds the handler only when the button has none, so a prefab that already joins it, or a
        // second call, does not run it twice.
        if (button.onClick.Count == 0) button.onClick.Add(new EventDelegate(script, method));
    }

    // A task sent straight to the server stand-in, as another player's client would.
    public static JsonNode Call(int key, string content)
    {
        // The content is JSON with quotes and braces, so it is escaped before it goes into the
        // query string.
        string url = GameServer.Server.BaseUrl + "/arrow/operation?content=" + Uri.EscapeDataString(content) + "&key=" + key;
        return JsonNode.Parse(http.GetStringAsync(url).Result);
    }

    public static int Player(string device)
    {
        // The nickname is the device name, which is what the team panel shows in a member's slot,
        // e.g. "mate-device".
        return (int)Call(10, "{\"hardid\":\"" + device + "\",\"nickName\":\"" + device + "\",\"icon\":1}")["data"];
    }

    public static GameObject Label(TeamTipsEasy tips, string label)
    {
        // Reads the public label field by its name through reflection; an unknown name makes
        // GetField return null and GetValue throw.
        return ((UILabel)typeof(TeamTipsEasy).GetField(label).GetValue(tips)).gameObject;
    }

    public static TeamTipsEasy ShownTip()
    {
        return UnityEngine.Object.FindObjectOfType<TeamTipsEasy>();
    }
}

public class TeamTests
{
    static CreateTeamPanelManager OpenCreatePanel()
    {
        CreateTeamPanelManager p = Parts.Panel<CreateTeamPanelManager>("UIPanels/TeamCreatePanel");
        TeamUi.Button(p, p.createBtn, "OnCreateTeamButton");
        TeamUi.Button(p, p.joinBtn, "OnjoinButton");
        TeamTipsEasy tips = Parts.Panel<TeamTipsEasy>("UIPanels/TeamTips");
        // Every tip label starts hidden, so a label found active later was shown by the panel.
        foreach (UILabel l in tips.GetComponentsInChildren<UILabel>(true)) l.gameObject.SetActive(false);
        TeamPanelManager team = Parts.Panel<TeamPanelManager>("UIPanels/TeamPanel");
        TeamUi.Button(team, team.m_btnStart, "onClickStartGrayBtn");
        CreateTeamPanelManager panel = UIManager.CreateUI(UIType.UI_CreateTeam).obj.GetComponent<CreateTeamPanelManager>();
        GameRun.Frames(1);
        panel.startAnimationCallBack();
        return panel;
    }

    [Fact]
    public void CreatedTeamShowsAJoiningMateAndTheLeaderKicksHim()
    {
        GameRun.Boot();
        CreateTeamPanelManager panel = OpenCreatePanel();
        UICamera.Click(panel.createBtn.gameObject);
        // Thirty frames let the create request finish and the team panel open.
        GameRun.Frames(30);

        Assert.Equal(UIType.UI_Team, UIManager.GetStackTopUIType());
        TeamPanelManager team = UIManager.GetUI(UIType.UI_Team).GetComponent<TeamPanelManager>();
        Assert.True(TeamManager.Instance.IsCaptain);
        Assert.Equal(TeamManager.Instance.TeamId, team.m_labelTeamId.text);

        int mate = TeamUi.Player("mate-device");
        JsonNode join = TeamUi.Call(16, "{\"userId\":" + mate + ",\"groupId\":\"" + TeamManager.Instance.TeamId + "\",\"opType\":1,\"skinId\":1}");
        Assert.Equal(0, (int)join["code"]);
        // Engine time steps 0.6 seconds twice with frames between, so the team panel refreshes and
        // applies the new member.
        EngineLoop.Step(0.6f);
        GameRun.Frames(10);
        EngineLoop.Step(0.6f);
        Assert.Equal("mate-device", team.m_labelMemberName_1.text);
        Assert.True(team.m_btnKickOff_1.gameObject.activeInHierarchy);

        UICamera.Click(team.m_btnKickOff_1.gameObject);
        GameRun.Frames(10);
        EngineLoop.Step(0.6f);
        GameRun.Frames(10);
        EngineLoop.Step(0.6f);
        // After the kick and two more refreshes, slot 1's name label is hidden.
        Assert.False(team.m_labelMemberName_1.gameObject.activeSelf);
        Assert.Contains(GameServer.Server.Received, r => r.EndsWith("key=16"));
    }

    // A mate who leaves while another joins before the next poll: the newcomer takes the same slot,
    // so the count stays two; once the newcomer leaves too, the captain is alone again.
    [Fact]
    public void MateSwappedInOnePollKeepsTheStartButtonsCount()
    {
        GameRun.Boot();
        CreateTeamPanelManager panel = OpenCreatePanel();
        UICamera.Click(panel.createBtn.gameObject);
        GameRun.Frames(30);
        TeamPanelManager team = UIManager.GetUI(UIType.UI_Team).GetComponent<TeamPanelManager>();
        // The fragment ends at "opType":, so appending "1}" or "3}" completes the JSON.
        string group = ",\"groupId\":\"" + TeamManager.Instance.TeamId + "\",\"opType\":";
        int first = TeamUi.Player("swap-first"), second = TeamUi.Player("swap-second");
        TeamUi.Call(16, "{\"userId\":" + first + group + "1}");
        EngineLoop.Step(0.6f);
        GameRun.Frames(10);
        EngineLoop.Step(0.6f);
        GameRun.Frames(1);

        // The leave and the join both go in before the engine steps, so one refresh sees the swap.
        TeamUi.Call(16, "{\"userId\":" + first + group + "3}");
        TeamUi.Call(16, "{\"userId\":" + second + group + "1}");
        EngineLoop.Step(0.6f);
        GameRun.Frames(10);
        EngineLoop.Step(0.6f);
        Assert.Equal("swap-second", team.m_labelMemberName_1.text);
        Assert.True(team.m_btnStart.gameObject.activeSelf);

        TeamUi.Call(16, "{\"userId\":" + second + group + "3}");
        EngineLoop.Step(0.6f);
        GameRun.Frames(10);
        EngineLoop.Step(0.6f);
        Assert.False(team.m_labelMemberName_1.gameObject.activeSelf);
        // With the captain alone, m_btnStart is hidden and m_btnStart2 is shown.
        Assert.False(team.m_btnStart.gameObject.activeSelf);
        Assert.True(team.m_btnStart2.gameObject.activeSelf);
    }

    // The join errors the panel checks: an empty code (no request), a team that doesn't exist, a
    // full team; each shows its own TeamTipsEasy label. A member whose leader disbands the team is sent back with its tip.
    [Theory]
    [InlineData("", "Label_Null")]
    [InlineData("zz 99", "Label_Erro")]
    [InlineData("full", "Label_Full")]
    [InlineData("disband", "Label_Jiesan")]
    public void JoinErrorsShowTheirTip(string code, string label)
    {
        GameRun.Boot();
        int leader = TeamUi.Player(code + "-leader");
        // The full and disband cases need a real team, so the leader creates one with key 15 and
        // its group id becomes the code to type.
        if (code == "full" || code == "disband")
        {
            code = (string)TeamUi.Call(15, "{\"userId\":" + leader + ",\"groupId\":\"\",\"roomType\":1}")["data"]["groupId"];
            // Only the full case adds two mates before the panel tries to join.
            for (int i = 0; label == "Label_Full" && i < 2; i++)
                TeamUi.Call(16, "{\"userId\":" + TeamUi.Player("full-mate" + i) + ",\"groupId\":\"" + code + "\",\"opType\":1}");
        }
        CreateTeamPanelManager panel = OpenCreatePanel();
        panel.teamIDInput.value = code;
        UICamera.Click(panel.joinBtn.gameObject);
        GameRun.Frames(30);
        // For disband, the leader leaves the team after the panel's player has joined, and thirty
        // frames let the panel react.
        if (label == "Label_Jiesan") { TeamUi.Call(16, "{\"userId\":" + leader + ",\"groupId\":\"" + code + "\",\"opType\":3}"); GameRun.Frames(30); }

        Assert.NotEqual(UIType.UI_Team, UIManager.GetStackTopUIType());
        TeamTipsEasy tip = TeamUi.ShownTip();
        Assert.NotNull(tip);
        Assert.True(TeamUi.Label(tip, label).activeSelf);
        // The network-error label stays hidden, so the tip comes from the join rule, not from a
        // failed request.
        Assert.False(TeamUi.Label(tip, "Label_NetException").activeSelf);
    }
}
