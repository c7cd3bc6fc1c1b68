using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Prefabs.UI;
using Qualifying;
using QualifyingNetConfig;
using UnityEngine;
using Xunit;

public class RankedFlowTests : IDisposable
{
    public RankedFlowTests()
    {
        // A device of its own: its ranked score and coins start fresh.
        ResultKit.Boot();
        MatchKit.Scene();
        UserDataManager.Instance.setIsFirstGame();
        Parts.Load("player/duiwu", "duiwu_blue", "duiwu_red");
        Parts.Panel<QualifyingRankPanelComponent>("UIPanels/BattleRankingList/rank5v5_");
        Online.Prefabs();
        Parts.Panel<QualifyingReadyPanelComponent>("UIPanels/TeamQualifyingPanel");
        QualifyingSelectPanelComponent select = Parts.Panel<QualifyingSelectPanelComponent>("UIPanels/TeamQualifyingSelectPanel");
        GameObject cell = Flow.Get<GameObject>(select, "_heroCellPrefab");
        if (cell.GetComponent<QualifyingHeroCellComponent>() == null) Parts.Fill(cell.AddComponent<QualifyingHeroCellComponent>());
        Parts.Panel<TeamTipsSelected>("UIPanels/TeamTips2");
        // The poll and settlement replies go to this boot's proxy and battle manager: earlier boots' are gone.
        QualifyingNetManager.Instance.PollingStatusHandle = null;
        QualifyingNetManager.Instance.SettlementHandle = null;
        UnityEngine.Object.DestroyImmediate(QualifyingPollingStatusProxy.Instance.gameObject);
        Assert.NotNull(QualifyingPollingStatusProxy.Instance);
    }

    public void Dispose()
    {
        foreach (string k in new[] { "qualifyingScoreChange", "qualifyingCoin", "seasonReward" }) GameServer.Server.Settings.Remove(k);
        GameServer.Server.Settings["pollsToMatch"] = 2;
        GameServer.Server.Settings["battleSeconds"] = 180;
        Online.Close();
    }

    static int Sent(int key) { return GameServer.Server.Received.Count(r => r == "/arrow/operation key=" + key); }

    static T Top<T>() where T : Component
    {
        return UIManager.m_stack.Peek().obj.GetComponent<T>();
    }

    // The home screen's ranked entry (its create-team reply opens the ready panel), then the ready panel's start.
    static QualifyingReadyPanelComponent ReadyAndStart()
    {
        // The home screen's name field holds a name (its script stays off: its Start needs the whole home prefab).
        GameObject home = UIManager.GetUI(UIType.UI_Start);
        LoginPanelManager login = PfKit.Home();
        login.inputItem = Parts.Child(home, "input", typeof(UIInput)).GetComponent<UIInput>();
        login.inputItem.value = "Ranker";
        GameObject entry = new GameObject("QualifyingEntry");
        Parts.Fill(entry.AddComponent<QualifyingEnterComponent>());
        GameRun.Frames(1);
        entry.GetComponent<QualifyingEnterComponent>().OnClickQualifying();
        GameRun.Frames(15);
        QualifyingReadyPanelComponent ready = Top<QualifyingReadyPanelComponent>();
        ready.OnClickStart();
        GameRun.Frames(15);
        return ready;
    }

    // The ranked settlement panel's prefab, its more-games part taken out.
    static void OverPanel()
    {
        QualifyingOverPanelComponent prefab = Parts.Panel<QualifyingOverPanelComponent>("UIPanels/TeamQualifyingOverPanel");
        if (Flow.Get<MoreGameComponent>(prefab, "_moreGameComponent") != null)
        {
            UnityEngine.Object.DestroyImmediate(Flow.Get<MoreGameComponent>(prefab, "_moreGameComponent").transform.parent.gameObject);
            Flow.Get<GameObject>(prefab, "_segmentParticle").SetActive(false);
        }
    }

    // From the ranked entry through ready and hero select into the match over the battle socket.
    static void IntoTheMatch()
    {
        ReadyAndStart();
        for (int i = 0; i < 8 && GameValues.Instance.player == null; i++) Flow.Seconds(1);
        Online.InTheMatch();
        Assert.Equal(EModeType.eQualifying, GameLogic.ModeManager.getModeType());
    }

    // Ready -> matching members (the ready panel shows the search) -> countdown (the hero select replaces it and
    // keeps the room) -> in game: the poll reply is the match's pair data and polling stops. The match over the socket
    // fills the team board from the room's seats; the room's time ends it with the settlement, whose score and coins
    // become the server's, and a second match of the same session reaches the game.
    [Fact]
    public void TeamPlaysThroughReadyAndSelectToTheSettlementAndAgain()
    {
        OverPanel();
        GameServer.Server.Settings["pollsToMatch"] = 3;
        GameServer.Server.Settings["battleSeconds"] = 10;
        QualifyingReadyPanelComponent ready = ReadyAndStart();
        Assert.Equal(5, QualifyingConfig.TeamNumber);
        Assert.Equal(QualifyingClientStatus.MATCHING, QualifyingDataManager.Instance.CurClientStatus);
        Assert.True(Flow.Get<GameObject>(ready, "_cancelButton").activeSelf);
        Assert.False(Flow.Get<GameObject>(ready, "_startButton").activeSelf);
        Assert.Equal(UserDataManager.Instance.NickName, Flow.Get<UILabel>(Flow.Get<List<QualifyingReadyPlayerIconComponent>>(ready, "_playerIcoList")[0], "_name").text);

        Flow.Seconds(1);
        Assert.Null(UIManager.GetUI(UIType.UI_QualifyingReady));
        Assert.NotNull(UIManager.GetUI(UIType.UI_QualifyingSelect));
        Assert.NotEqual(0, QualifyingDataManager.Instance.RoomId);
        GameServer.Server.Settings["battleSeconds"] = 180;

        Flow.Seconds(3);
        Assert.Equal(EModeType.eQualifying, GameLogic.ModeManager.getModeType());
        Assert.Equal(GameServer.Server.SocketUrl, (string)TempNetData.Instance.pairJsonData["data"]["websocketUrl"]);
        Assert.Equal(5, (int)TempNetData.Instance.pairJsonData["data"]["status"]);
        Assert.Null(UIManager.GetUI(UIType.UI_QualifyingSelect));
        int polls = Sent(93);
        Flow.Seconds(2);
        Assert.Equal(polls, Sent(93));

        // The hero on the field and the player's row of the full board (both sides' seats) from the frames.
        Online.InTheMatch();
        Online.FramesUntil(() => TempNetData.Instance.myScoreData != null);
        Assert.Equal(5, TempNetData.Instance.myScoreData.Count);
        Assert.Single(TempNetData.Instance.myScoreData, r => r.eid == TempNetData.Instance.entityId);

        int s0 = UserDataManager.Instance.QualifyingScore;
        Online.SecondsUntil(() => UIManager.GetUI(UIType.UI_QualifyingSettlement) != null, 15);
        QualifyingOverPanelComponent over = UIManager.GetUI(UIType.UI_QualifyingSettlement).GetComponent<QualifyingOverPanelComponent>();
        JsonNode server = TeamUi.Call(95, "{\"userId\":" + UserDataManager.Instance.UserId + "}")["data"];
        Assert.Equal(((int)server["score"] - s0).ToString(), Flow.Get<UILabel>(over, "_sorceChange").text);
        Assert.Equal(((int)server["score"], (int)server["coin"]), (UserDataManager.Instance.QualifyingScore, UserDataManager.Instance.CoinNum));

        over.OnClickBackHome();
        GameRun.Frames(2);
        Assert.True(GameValues.Instance.player == null);
        ReadyAndStart();
        Online.SecondsUntil(() => GameValues.Instance.player != null, 15);
        Online.InTheMatch();
        Assert.Equal(EModeType.eQualifying, GameLogic.ModeManager.getModeType());
    }

    // Stopping a search: cancel keeps the team on the ready panel, ready to start again; leaving (confirmed in
    // the dialog) closes the panel. Either way the polling stops.
    [Theory]
    [InlineData(QualifyingOperatorType.CANCEL)]
    [InlineData(QualifyingOperatorType.EXIST)]
    public void StoppingTheSearch(QualifyingOperatorType how)
    {
        GameServer.Server.Settings["pollsToMatch"] = 100;
        QualifyingReadyPanelComponent ready = ReadyAndStart();
        if (how == QualifyingOperatorType.CANCEL) ready.OnClickCancel();
        else
        {
            ready.OnClickClose();
            GameRun.Frames(2);
            UICamera.Click(Top<TeamTipsSelected>().Button_Confirm.gameObject);
        }
        GameRun.Frames(15);
        int polls = Sent(93);
        Flow.Seconds(2);

        Assert.Equal(polls, Sent(93));
        Assert.Equal(how == QualifyingOperatorType.CANCEL, UIManager.GetUI(UIType.UI_QualifyingReady) != null);
        if (how == QualifyingOperatorType.CANCEL) Assert.True(Flow.Get<GameObject>(ready, "_startButton").activeSelf);
        else Assert.Equal(UIType.UI_Start, UIManager.GetStackTopUIType());
    }

    // The settlement after a ranked match that a handed frame ends, 5 team kills to 3 on the in-match board: a
    // changed score is taken from the first reply; an unchanged one only from the last of the three. The panel shows
    // the change, the new score's tier, the coins won, and the new score and coins become the player's.
    [Theory]
    [InlineData(30, 1)]
    [InlineData(0, 3)]
    public void SettlementShowsTheScoreChange(int change, int requests)
    {
        OverPanel();
        int s0 = UserDataManager.Instance.QualifyingScore, coins = UserDataManager.Instance.CoinNum;
        GameServer.Server.Settings["qualifyingScoreChange"] = change;
        GameServer.Server.Settings["qualifyingCoin"] = 40;
        QualifyingDataManager.Instance.ParseQualifyingRankData("[[0],[" + (s0 + 1) + "]]");
        IntoTheMatch();
        // Frames with the board's ten entries (eid, name, icon, kills; 1-5 our team, 6-10 theirs) until the in-match
        // board has counted them, then the last one with the end flag.
        Func<Frame> board = () =>
        {
            Frame f = Frame.Head().Hero(TempNetData.Instance.entityId, "Ranker", 0, 0, 100, 2, false).Bytes(0x83, 0x8c, 10);
            for (int eid = 1; eid <= 10; eid++) f.I32(eid).Name("p" + eid).I32(1).I32(eid == 1 ? 5 : eid == 6 ? 3 : 0);
            return f;
        };
        for (int i = 0; i < 5 && TempNetData.Instance.myAllKills != 5; i++) { board().Hand(); Online.FramesUntil(() => TempNetData.Instance.myAllKills == 5, 50); }
        GameServer.Server.Received.Clear();
        board().Bytes(0x84, 0x8d, 1).Hand();
        Online.FramesUntil(() => QualifyingDataManager.Instance.CurClientStatus == QualifyingClientStatus.SETTLEMENT);
        for (int i = 0; i < 5 && UIManager.GetUI(UIType.UI_QualifyingSettlement) == null; i++) Flow.Seconds(1);

        Assert.Equal(requests, Sent(95));
        QualifyingOverPanelComponent over = UIManager.GetUI(UIType.UI_QualifyingSettlement).GetComponent<QualifyingOverPanelComponent>();
        Assert.Equal("WIN", Flow.Get<UILabel>(over, "_title").text);
        Assert.Equal(change.ToString(), Flow.Get<UILabel>(over, "_sorceChange").text);
        Assert.Equal("40", Flow.Get<UILabel>(over, "_money").text);
        Segment tier = change == 0 ? Segment.BRONZE : Segment.SILVER;
        Assert.Equal(LanguageManager.Instance.getLanguageByTID(QualifyingConfig.GetSegmentTid(tier)) + "1", Flow.Get<UILabel>(over, "_segment").text);
        Assert.Equal(change > 0, Flow.Get<GameObject>(over, "_segmentParticle").activeSelf);
        Assert.Equal(s0 + change, UserDataManager.Instance.QualifyingScore);
        Assert.Equal(coins + 40, UserDataManager.Instance.CoinNum);
    }

    // The season settlement panel opened and moved on to its chest, the chest's close button hidden.
    static QualifyingSeasonRewardPanelComponent SeasonChest()
    {
        UIManager.CreateUI(UIType.UI_QualifyingSeasonSettlement);
        GameRun.Frames(3);
        QualifyingInfoPanelComponent info = Top<QualifyingInfoPanelComponent>();
        info.OnClickNext();
        QualifyingSeasonRewardPanelComponent chest = Flow.Get<QualifyingSeasonRewardPanelComponent>(info, "_qualifyingSeasonRewardPanelComponent");
        GameRun.Frames(2);
        Flow.Get<GameObject>(chest, "_closeButtonNode").SetActive(false);
        return chest;
    }

    // The season settlement's chest: opening it takes the season's coins and diamonds once (the cards show the
    // gain, the balances become the server's totals); a second try is refused and only offers the close button.
    [Fact]
    public void SeasonRewardIsTakenOnce()
    {
        GameServer.Server.Settings["seasonReward"] = new System.Text.Json.Nodes.JsonObject { ["season"] = Guid.NewGuid().ToString(), ["coin"] = 100, ["diamond"] = 5, ["skin"] = "" };
        Parts.Panel<QualifyingInfoPanelComponent>("UIPanels/QualifyingInfoPanel");
        UserDataManager.Instance.setIsFirstGame();
        int coins = UserDataManager.Instance.CoinNum, diamonds = UserDataManager.Instance.DiamondNum;
        QualifyingSeasonRewardPanelComponent chest = SeasonChest();
        chest.OnCliclBox();
        GameRun.Frames(15);

        Assert.Equal("100", Flow.Get<UILabel>(chest, "_glod").text);
        Assert.Equal("5", Flow.Get<UILabel>(chest, "_diamond").text);
        Assert.True(Flow.Get<GameObject>(chest, "_goldNode").activeSelf);
        Assert.Equal(coins + 100, UserDataManager.Instance.CoinNum);
        Assert.Equal(diamonds + 5, UserDataManager.Instance.DiamondNum);
        Assert.False(Flow.Get<GameObject>(chest, "_closeButtonNode").activeSelf);

        chest.OnCliclBox();
        GameRun.Frames(15);
        Assert.True(Flow.Get<GameObject>(chest, "_closeButtonNode").activeSelf);
        Assert.Equal(coins + 100, UserDataManager.Instance.CoinNum);
    }

    // A chest of coins, diamonds and three skins: the player gets all five, each card in a place of its own.
    [Fact]
    public void SeasonRewardOfFiveItemsIsPaidAndLaidOut()
    {
        GameServer.Server.Settings["seasonReward"] = new System.Text.Json.Nodes.JsonObject { ["season"] = Guid.NewGuid().ToString(), ["coin"] = 100, ["diamond"] = 5, ["skin"] = "2,3,4" };
        QualifyingSeasonRewardPanelComponent prefab = Flow.Get<QualifyingSeasonRewardPanelComponent>(Parts.Panel<QualifyingInfoPanelComponent>("UIPanels/QualifyingInfoPanel"), "_qualifyingSeasonRewardPanelComponent");
        foreach (string card in new[] { "_normalHeroCardPrefab", "_superHeroCardPrefab" })
        {
            QualifyingSeasonHeroCardComponent c = Flow.Get<GameObject>(prefab, card).AddComponent<QualifyingSeasonHeroCardComponent>();
            Parts.Fill(c);
            typeof(QualifyingSeasonHeroCardComponent).GetField("_skillIconList", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(c, new List<UISprite>());
        }
        UserDataManager.Instance.setIsFirstGame();
        int coins = UserDataManager.Instance.CoinNum, diamonds = UserDataManager.Instance.DiamondNum;
        QualifyingSeasonRewardPanelComponent chest = SeasonChest();
        chest.OnCliclBox();
        GameRun.Frames(15);

        Assert.Equal(coins + 100, UserDataManager.Instance.CoinNum);
        Assert.Equal(diamonds + 5, UserDataManager.Instance.DiamondNum);
        Assert.All(new[] { 2, 3, 4 }, s => Assert.True(UserDataManager.Instance.getIsUnlockSkinId(s)));
        IEnumerable<Transform> cards = chest.GetComponentsInChildren<QualifyingSeasonHeroCardComponent>(true).Select(c => c.transform).Where(t => t.parent == chest.transform);
        List<float> xs = new[] { Flow.Get<GameObject>(chest, "_goldNode").transform, Flow.Get<GameObject>(chest, "_diamondNode").transform }.Concat(cards).Select(t => t.localPosition.x).ToList();
        Assert.Equal(5, xs.Count);
        Assert.Equal(5, xs.Distinct().Count());
    }
}
