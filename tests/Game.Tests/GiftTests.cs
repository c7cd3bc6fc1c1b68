using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GiftTests
{
    // The least of the gift box prefab that GiftBoxPanelManager looks up; the project holds none.
    static void BoxPrefab()
    {
        Parts.Load("UIPanels/BoxPanel", "returnContainer/Return", "boxContainer/box/box1:UnityEngine.Animation", "boxContainer/box/box2:UnityEngine.Animation",
            "boxContainer/scaleContainer/Button_Play/PlayLabel:UILabel", "boxContainer/coin1", "boxContainer/coin2", "boxContainer/gem1", "boxContainer/gem2",
            "boxContainer/fx_open", "boxContainer/coin_num:UnityEngine.Animation", "boxContainer/coin_num/Number:UILabel", "boxContainer/gem_num:UnityEngine.Animation",
            "boxContainer/gem_num/Number:UILabel", "boxContainer/scaleContainer/BestScore/score_Label:UILabel", "boxContainer/scaleContainer/BestScore/title_Label:UILabel",
            "boxContainer/scaleContainer/BestScore/info_Label:UILabel", "boxContainer/scaleContainer/BestScore/title_bg:UISprite",
            "boxContainer/scaleContainer/BestScore/title_bg (1):UISprite", "boxContainer/button", ":GiftBoxPanelManager");
    }

    // An offline match has ended: the gift box is offered as GameConfigs.GameOver offers it (counters, then the
    // server's day limit), and opened after its half-second wait.
    static GameObject EndMatch(int boxes, int videoBoxes)
    {
        Shop.Boot();
        Ui.Fund(0, 0);
        BoxPrefab();
        GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
        GameValues.Instance.OnNet = false;
        NativeDataManager.Instance.SetGiftBoxCountsDay(boxes);
        NativeDataManager.Instance.SetGiftBoxCountsVideoDay(videoBoxes);
        NativeDataManager.Instance.SetGiftBoxLevel(0);
        if (GameOverGiftManager.Instance.ifShowGiftBox())
            GameOverGiftManager.Instance.requestIfOverLimit(over => { if (!over) GameOverGiftManager.Instance.showGiftBox(); });
        Online.FramesUntil(() => UIManager.GetUI(UIType.UI_GIFT_BOX) != null);
        GameRun.Frames(1);
        EngineLoop.Step(1f);
        return UIManager.GetUI(UIType.UI_GIFT_BOX);
    }

    [Fact]
    public void TheGiftBoxAfterAMatchPaysCoins()
    {
        GameObject box = EndMatch(3, 0);

        UICamera.Click(box.transform.Find("boxContainer/button").gameObject);
        UILabel coins = box.transform.Find("boxContainer/coin_num/Number").GetComponent<UILabel>();
        Online.FramesUntil(() => coins.text != "");

        Assert.Equal("50", coins.text);
        Assert.Equal(2, NativeDataManager.Instance.GetGiftBoxCountsDay());
        Assert.Contains(GameServer.Server.Received, r => r.EndsWith("key=60"));
    }

    // A box opened by a watched video spends one of each day counter.
    [Fact]
    public void AVideoBoxCountsBothDayCounters()
    {
        EndMatch(3, 3);

        IronSourceEvents.InvokeRewardedVideoAdRewarded(new IronSourcePlacement("box", 1));
        Online.FramesUntil(() => NativeDataManager.Instance.GetGiftBoxCountsDay() == 2);

        Assert.Equal(2, NativeDataManager.Instance.GetGiftBoxCountsDay());
        Assert.Equal(2, NativeDataManager.Instance.GetGiftBoxCountsVideoDay());
    }

    // No boxes left today: none is offered after the match, and a panel still open asks nothing and says why.
    [Fact]
    public void NoBoxesLeftOpensNothing()
    {
        Shop.Boot();
        NativeDataManager.Instance.SetGiftBoxCountsDay(0);
        Assert.False(GameOverGiftManager.Instance.ifShowGiftBox());

        GameObject box = EndMatch(1, 0);
        NativeDataManager.Instance.SetGiftBoxCountsDay(0);
        int before = GameServer.Server.Received.Count;
        UICamera.Click(box.transform.Find("boxContainer/button").gameObject);
        GameRun.Frames(5);

        Assert.Equal(before, GameServer.Server.Received.Count);
        Assert.True(Shop.Tipped("open_chest_limit_time"));
    }

    // A failed reply leaves the box closed, the counter as it was, and the way out open.
    [Fact]
    public void AFailedReplyLeavesTheBoxClosed()
    {
        GameObject box = EndMatch(3, 0);
        string url = NetConfig.HttpUrl;
        NetConfig.HttpUrl = "http://127.0.0.1:1";
        try
        {
            UICamera.Click(box.transform.Find("boxContainer/button").gameObject);
            Online.FramesUntil(() => Shop.Tipped("get_reward_failed"));
        }
        finally { NetConfig.HttpUrl = url; }

        Assert.True(Shop.Tipped("get_reward_failed"));
        Assert.Equal(3, NativeDataManager.Instance.GetGiftBoxCountsDay());
        Assert.True(box.transform.Find("returnContainer/Return").gameObject.activeSelf);
    }

    // An old player who has not taken the award gets the award panel; after its five-second wait the button claims it.
    [Fact]
    public void TheOldPlayersAwardPaysDiamondsOnce()
    {
        Shop.Boot();
        Ui.Fund(0, 0);
        Parts.Wire<GiftPanelManager>(Parts.Load("UIPanels/GiftPanel"));
        GiftPanelManager panel = UIManager.CreateUI(UIType.UI_newMoneySystem).obj.GetComponent<GiftPanelManager>();
        GameRun.Frames(1);
        for (int i = 0; i < 6; i++) EngineLoop.Step(1f);

        UICamera.Click(panel.okButton.gameObject);
        Online.FramesUntil(() => NativeDataManager.Instance.getAcceptAward() == 1);

        Assert.Equal(200, UserDataManager.Instance.DiamondNum);
        Assert.Null(UIManager.GetUI(UIType.UI_newMoneySystem));
    }
}
