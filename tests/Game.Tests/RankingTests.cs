using System.Linq;
using UnityEngine;
using Xunit;

// The in-match ranking board: five top rows and the player's own row (the sixth), each with its
// name (Label1) and score (Label2).
public class RankingTests
{
    static UILabel[] Rows(out SingleRanking board)
    {
        SingleRanking b = board = GameValues.Instance.UIRoot.GetComponentInChildren<SingleRanking>();
        return Enumerable.Range(0, 6).Select(i => b.transform.Find("row" + i).GetComponent<UILabel>()).ToArray();
    }

    static string Name(UILabel row) => row.transform.Find("Label1").GetComponent<UILabel>().text;
    static string Score(UILabel row) => row.transform.Find("Label2").GetComponent<UILabel>().text;

    // Offline, the frame loop ranks the bots and the player by score: below the top five the
    // player has only the own row; with the best score the player heads the board in the own colour.
    [Fact]
    public void OfflineBoardOrdersByScoreAndKeepsThePlayersOwnRow()
    {
        MatchKit.Home();
        MatchKit.StartOffline("Tester");
        var bots = AIManager.Instance.m_AIList;
        for (int i = 0; i < bots.Count; i++) bots[i].GetComponent<SkillController>().totalCount = 100 * (i + 1);
        LevelManager.Instance.addExp(35);
        GameRun.Frames(2);
        UILabel[] rows = Rows(out SingleRanking board);
        Assert.Equal(new[] { "800", "700", "600", "500", "400" }, rows.Take(5).Select(Score));
        Assert.Equal(Enumerable.Range(3, 5).Reverse().Select(i => bots[i].name), rows.Take(5).Select(Name));
        Assert.Equal(new[] { "#6", "Tester", "350" }, new[] { rows[5].text, Name(rows[5]), Score(rows[5]) });
        Assert.Equal(6, board.MeItem.rank);

        LevelManager.Instance.addExp(55);
        GameRun.Frames(2);
        Assert.Equal(new[] { "Tester", "900" }, new[] { Name(rows[0]), Score(rows[0]) });
        Assert.Equal(rows[5].color, rows[0].color);
        Assert.NotEqual(rows[5].color, rows[1].color);
        Assert.Equal("#1", rows[5].text);
    }

    // An offline game still in the battle-royale mode (a first royale game ends its tutorial
    // offline and builds the map) gets only the single board, under the UI root; the player's
    // entry comes from it.
    [Fact]
    public void OfflineGameInTheRoyaleModeGetsOnlyTheSingleBoard()
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        Parts.Load("UIPanels/BattleRankingList/rankBattleRoyale", "rank5v5/Label_info:UILabel");
        GameLogic.ModeManager.setModeType(EModeType.eBattleRoyale);
        MapRandomer.Instance.randomMap();
        GameRun.Frames(1);

        SingleRanking board = Object.FindObjectOfType<SingleRanking>();
        Assert.Same(GameValues.Instance.UIRoot.transform, board.transform.parent);
        Assert.Null(GameValues.Instance.UIRoot.GetComponentInChildren<RoyaleRankManager>());
        Assert.Same(board.MeItem, RankManager.Instance.MeItem);
    }

    // Online, the board shows the server's ranking as the socket parser caches it: the first five,
    // and the player's own entry (entity 7) in the own row; the leader and the player's rank reach
    // the room. A frame with no entries leaves the board as it was.
    [Fact]
    public void OnlineBoardShowsTheServersTopFiveAndTheOwnEntry()
    {
        MatchKit.Home();
        MatchKit.StartOffline("Me");
        GameValues.Instance.OnNet = true;
        GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
        TempNetData.Instance.entityId = 7;
        RankManager.Instance.initView();
        GameRun.Frames(1);
        Frame f = new Frame();
        for (int i = 1; i <= 7; i++) f.I32(i).Bytes((byte)i).Name(i == 7 ? "Me" : "P" + i).I32(1000 - 100 * i).I32(1);
        int at = 0;
        NetDataCache.Instance.updateRankData(f.ToArray(), ref at, 7);
        RankManager.Instance.onUpdate();

        UILabel[] rows = Rows(out SingleRanking board);
        Assert.Equal(new[] { "P1", "P2", "P3", "P4", "P5" }, rows.Take(5).Select(Name));
        Assert.Equal(new[] { "#7", "Me", "300" }, new[] { rows[5].text, Name(rows[5]), Score(rows[5]) });
        Assert.Equal(300, TempNetData.Instance.score);
        Assert.Equal(("P1", 900, 7), (GameLogic.RoomManager.MVPName, GameLogic.RoomManager.MVPScore, GameLogic.RoomManager.myRank));

        at = 0;
        NetDataCache.Instance.updateRankData(new byte[0], ref at, 0);
        RankManager.Instance.onUpdate();
        Assert.Equal("P1", Name(rows[0]));
        Assert.Equal("#7", rows[5].text);
    }

    // Dying below the revive level ends the offline match without the revive panel: the result
    // screen shows the match score and the final score (times the arena's factor), and the best
    // scores only ever rise.
    [Theory]
    [InlineData(0)]
    [InlineData(1000000)]
    public void DeathBelowTheReviveLevelOpensTheResultWithTheBestScoreSaved(int earlierBest)
    {
        MatchKit.Home();
        Parts.Panel<GameOverpanelManager>("UIPanels/GameOverPanel");
        UserDataManager.Instance.setAIBestScore(earlierBest);
        MatchKit.StartOffline();
        LevelManager.Instance.addExp(3);
        Assert.True(LevelManager.Instance.getLevel() < TempNetData.Instance.ReliveLevel);
        int score = LevelManager.Instance.totalCount, final = score * AgeManager.Instance.getArenaTimes();
        int games = UserDataManager.Instance.arenaData.arenaList[(int)AgeManager.Instance.arenaType].gameNumber;
        GameValues.Instance.player.GetComponent<HPController>().reduceHP(10000);
        for (int i = 0; i < 4; i++) EngineLoop.Step(0.6f);
        GameRun.Frames(20);

        Assert.DoesNotContain(UIManager.m_stack, u => u.type == UIType.UI_RelivePanel);
        GameOverpanelManager panel = UIManager.GetUI(UIType.UI_GameOver).GetComponent<GameOverpanelManager>();
        Assert.Equal((score.ToString(), final.ToString(), "X1"), (panel.score.text, panel.finalscore.text, panel.online.text));
        Assert.Equal(System.Math.Max(final, earlierBest), UserDataManager.Instance.getAIBestScore());
        Assert.Equal(final, UserDataManager.Instance.arenaData.arenaList[(int)AgeManager.Instance.arenaType].maxofflineScore);
        Assert.Equal(games + 1, UserDataManager.Instance.arenaData.arenaList[(int)AgeManager.Instance.arenaType].gameNumber);
        Assert.False(TempNetData.Instance.isInGame);
    }
}
