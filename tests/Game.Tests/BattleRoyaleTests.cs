using System.Linq;
using UnityEngine;
using Xunit;

public class BattleRoyaleTests : System.IDisposable
{
    public void Dispose() { Online.Close(); }

    // The home screen's royale button opens the lobby, whose polls fill its slots until the room is made; the match
    // plays over the socket with the gas circle, and the frame that leaves one player alive ends it with the rank's gold on the result.
    [Fact]
    public void LobbyFillsItsSlotsThenTheMatchPlaysToTheLastOneAlive()
    {
        RoyaleKit.Match(false);
        int rival = TeamUi.Player("royale-rival");
        TeamUi.Call(80, "{\"userId\":" + rival + ",\"skinId\":3}");
        UIBattleRoyalePanel lobby = Parts.Wire<UIBattleRoyalePanel>((GameObject)Resources.Load("UIPanels/BattleRoyalePanel"));
        for (int i = 1; i <= 12; i++)
            Parts.Build(lobby.m_widgetPlayersContainer.gameObject, "Player_" + i + ":UIPanel", "Player_" + i + "/avator:UISprite", "Player_" + i + "/Label_Name:UILabel",
                "Player_" + i + "/Search:UISprite", "Player_" + i + "/me:UISprite");
        LoginPanelManager home = MatchKit.HomePanel();
        home.inputItem.value = "Me";
        home.onClickBattleRoyaleBtn();
        Online.FramesUntil(() => UIManager.GetUI(UIType.UI_BattleRoyalePanel) != null);
        Transform slots = UIManager.GetUI(UIType.UI_BattleRoyalePanel).GetComponent<UIBattleRoyalePanel>().m_widgetPlayersContainer.transform;
        for (int i = 0; i < 6 && GameLogic.ModeManager.getModeType() != EModeType.eBattleRoyale; i++)
        {
            EngineLoop.Step(2.1f);
            Online.FramesUntil(() => GameServer.Server.Received.Count(r => r.EndsWith("key=80")) > i + 1, 20);
            GameRun.Frames(3);
            if (i == 0) Assert.Equal(new[] { "Me", "royale-rival" }, Enumerable.Range(1, 2).Select(n => slots.Find("Player_" + n + "/Label_Name").GetComponent<UILabel>().text));
        }
        Assert.Equal(EModeType.eBattleRoyale, GameLogic.ModeManager.getModeType());
        Online.InTheMatch();
        Assert.NotNull(GameLogic.Escape.circleController);
        Online.FramesUntil(() => EnemyManager.Instance.enemyDic.Count == 1);
        Assert.Equal("royale-rival", EnemyManager.Instance.enemyDic.Values.Single().name);

        // The last frame: the player first with 3 kills, one player alive.
        int coins = UserDataManager.Instance.CoinNum, me = (int)TempNetData.Instance.entityId;
        // Sent again until the game has read it: the count is read only while a frame waits in the cache.
        for (int i = 0; i < 5 && UIManager.GetStackTopUIType() != UIType.UI_BattleRoyaleEndPanel; i++)
        {
            Frame.Head().Hero(me, "Me", 0, 0, 100, 2, true).Mark('s', 'l').Bytes(1).I32(me).Bytes(1).Name("Me").I32(900).I32(1).I32(3).I32(0)
                .Mark('s', '`').Bytes(1, 1).Hand();
            Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_BattleRoyaleEndPanel, 50);
        }
        Online.FramesUntil(() => GameServer.Server.Received.Contains("/arrow/operation key=84"));
        GameRun.Frames(2);
        Assert.Contains("/arrow/operation key=84", GameServer.Server.Received);
        UIBattleRoyaleOverPanel panel = ResultKit.Shown<UIBattleRoyaleOverPanel>();
        Assert.Equal(("1", "3", "+80"), (panel.m_labelRank.text, panel.m_labelKill.text, panel.m_labelReward.text));
        Assert.Equal(coins + 80, UserDataManager.Instance.CoinNum);
    }
}
