using System;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class Team5v5Tests : IDisposable
{
    // The 5v5 handlers ask the Java plug-in for the network state first: on wifi (1).
    public Team5v5Tests()
    {
        AndroidJavaObject.Answer = (c, m, a) => m == "getNetworkState" ? (object)1 : null;
    }

    public void Dispose()
    {
        AndroidJavaObject.Answer = null;
    }

    // A player's 5v5 team on the server stand-in, with `mates` more members; gives its id.
    static string ServerTeam(string device, int mates)
    {
        string id = (string)TeamUi.Call(30, "{\"userId\":" + TeamUi.Player(device) + ",\"roomType\":1}")["data"]["teamId"];
        for (int i = 0; i < mates; i++)
            TeamUi.Call(32, "{\"userId\":" + TeamUi.Player(device + i) + ",\"teamId\":\"" + id + "\",\"opType\":1,\"kickUid\":0}");
        return id;
    }

    // An invitation's join (as InvitationNoticeManager and ShareHelper start it): the joined team
    // opens the 5v5 panel; an unknown team and a full team come back as their error codes.
    [Theory]
    [InlineData(-1, Team5v5Manager.ERROR_CODE.ERROR_CODE_TeamID_error)]
    [InlineData(4, Team5v5Manager.ERROR_CODE.ERROR_CODE_Team_full)]
    public void InvitedJoin(int mates, Team5v5Manager.ERROR_CODE expected)
    {
        GameRun.Boot();
        string id = mates < 0 ? "T999999" : ServerTeam("host" + mates, mates);
        bool? ok = null;
        Team5v5Manager.ERROR_CODE code = Team5v5Manager.ERROR_CODE.ERROR_CODE_Net_Error;
        Team5v5Manager.Instance.joinTeam(id, "1", (b, c) => { ok = b; code = c; });
        GameRun.Frames(30);

        Assert.Equal(expected == Team5v5Manager.ERROR_CODE.ERROR_CODE_None, ok);
        Assert.Equal(expected, code);
        Assert.Equal(ok == true, UIManager.GetUI(UIType.UI_Team5V5Panel) != null);
        if (ok == true) Assert.Equal(id, Team5v5Manager.Instance.TeamId);
    }

    // A member's quit reaches the server with the opType the team handlers send for it (3; join 1,
    // kick 2), so the member leaves the server's team.
    [Fact]
    public void QuitLeavesTheServerTeam()
    {
        GameRun.Boot();
        string id = ServerTeam("kicker", 2);
        Team5v5Manager.Instance.joinTeam(id, "1", null);
        GameRun.Frames(30);
        Assert.Equal(4, (int)TeamUi.Call(31, "{\"teamId\":\"" + id + "\"}")["data"]["number"]);
        Team5v5Manager.Instance.quitTeam(null);
        GameRun.Frames(10);
        JsonNode team = TeamUi.Call(31, "{\"teamId\":\"" + id + "\"}");
        Assert.Equal(3, (int)team["data"]["number"]);
    }
}
