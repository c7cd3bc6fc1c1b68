/*
 * Drives a booted client's notice board, update tips, team invite and local reminder against the
 * test server. Each test sets the server's Settings or the device's stored data, starts the flow
 * from the home screen or with a direct call, and waits with PfKit.Until for panels, coins or
 * recorded requests. AwardBoard prepares the server's tab listing and NoticePrefab the panel's
 * children, and OpenBoardFromHome opens the board and returns its award item.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using JObj = System.Text.Json.Nodes.JsonObject;
using UnityEngine;
using Xunit;

public class NoticeTests : IDisposable
{
    public void Dispose() { PfKit.Reset(); }

    /// <summary>
    /// True once the test server has recorded a request ending in "key=" plus the given number; the
    /// scan runs under the list's lock.
    /// </summary>
    static bool Sent(int key) { lock (GameServer.Server.Received) return GameServer.Server.Received.Any(r => r.EndsWith("key=" + key)); }

    // One activity tab whose award pays 50 coins (the server keeps a device's account between boots,
    // so each test takes its own award).
    static void AwardBoard(int award)
    {
        // One tab with a single award whose id is the argument, shown as 50 of reward type 1;
        // noticeRewards below is keyed by the same id, and that entry is what pays the 50 coins.
        GameServer.Server.Settings["noticeTabs"] = JsonNode.Parse("[{\"id\":3,\"sort\":1,\"tabDocName\":\"Gifts\",\"tabType\":3,\"subDocName\":\"Free gold\"," +
            "\"announceActive\":{\"id\":9,\"icon\":2,\"docNames\":[\"Take it\"],\"announceActiveTypes\":[{\"id\":" + award + ",\"rewardTypes\":[1],\"rewardNums\":[50],\"btnReceiveType\":1}]}}]");
        GameServer.Server.Settings["noticeRewards"] = new JObj { [award.ToString()] = new JObj { ["coin"] = 50, ["diamond"] = 0 } };
        UserDataManager.Instance.setIsFirstGame();
    }

    /// <summary>
    /// Fills the placeholder notice panel prefab with what the panel code looks up: a tab prefab,
    /// an award panel with one text label, an award item with one sprite, one number label and a
    /// clickable receive button, and the gold counter's labels.
    /// </summary>
    static UINoticePanel NoticePrefab()
    {
        UINoticePanel p = PfKit.Prefab<UINoticePanel>("UIPanels/NoticePanel");
        p.tabsPrefab = EngineLoop.MakePrefab(new GameObject("Tab"));
        Parts.Child(p.tabsPrefab, "Label_Confirm", typeof(UILabel), typeof(TweenPosition));
        Parts.Child(p.tabsPrefab, "sel1");
        UINoticeActivePanel act = PfKit.Prefab<UINoticeActivePanel>(null);
        act.textList = new[] { Parts.Child(act.gameObject, "text", typeof(UILabel)).GetComponent<UILabel>() };
        p.awardPrefab = act.gameObject;
        UINoticeAwardItem item = PfKit.Prefab<UINoticeAwardItem>(null);
        item.itemSpriteList = new[] { Parts.Child(item.gameObject, "sprite", typeof(UISprite)).GetComponent<UISprite>() };
        item.itemNumList = new[] { Parts.Child(item.gameObject, "num", typeof(UILabel)).GetComponent<UILabel>() };
        item.receiveBtnObj.AddComponent<UIButton>();
        Parts.Child(item.receiveBtnObj, "label", typeof(UILabel));
        p.awardItemPrefab = item.gameObject;
        Parts.Child(p.goldNum, "gold_label", typeof(UILabel));
        Parts.Child(Parts.Child(p.goldNum, "gold"), "Number", typeof(UILabel));
        return p;
    }

    // The home screen starts the update tips, which hand on to the notice board; its first tab
    // opens 0.2 s after the board.
    static UINoticeAwardItem OpenBoardFromHome()
    {
        NoticePrefab();
        PfKit.Home();
        UpdateTipsManager.Instance.OnStart();
        PfKit.Until(() => UIManager.GetUI(UIType.UI_NoticePanel) != null);
        GameRun.Frames(1);
        // 0.25 s passes the 0.2 s delay of the first tab, and the frame after lets it build the
        // award item before the lookup.
        EngineLoop.Step(0.25f);
        GameRun.Frames(1);
        return UnityEngine.Object.FindObjectOfType<UINoticeAwardItem>();
    }

    [Fact]
    public void NoticeBoardOpensFromHomeAndItsAwardPays()
    {
        PfKit.Boot();
        AwardBoard(7);
        int coins = UserDataManager.Instance.CoinNum;
        UINoticeAwardItem item = OpenBoardFromHome();
        Assert.Equal("50", item.itemNumList[0].text);
        PfKit.Until(() => item.receiveBtnObj.activeSelf && !item.haveReceiveBtnObj.activeSelf);

        Assert.True(UICamera.Click(item.receiveBtnObj));
        PfKit.Until(() => item.haveReceiveBtnObj.activeSelf);
        PfKit.Until(() => UserDataManager.Instance.CoinNum == coins + 50);
        Assert.False(item.receiveBtnObj.GetComponent<UIButton>().isEnabled);
    }

    [Fact]
    public void AnAwardTakenBeforeShowsAsCollected()
    {
        PfKit.Boot();
        AwardBoard(8);
        // Call 83 is made for this user and award 8 before the board opens; the lines below show
        // that the board then treats the award as collected and pays nothing.
        TeamUi.Call(83, (new JObj { ["userId"] = UserDataManager.Instance.UserId, ["actBussId"] = 8, ["type"] = 1 }).ToJsonString());
        int coins = UserDataManager.Instance.CoinNum;
        UINoticeAwardItem item = OpenBoardFromHome();
        PfKit.Until(() => item.haveReceiveBtnObj.activeSelf && !item.receiveBtnObj.activeSelf);
        Assert.Equal(coins, UserDataManager.Instance.CoinNum);
    }

    [Fact]
    public void FirstReplyWithoutTabsKeepsTheBoardShutAndALaterOneOpensItEmpty()
    {
        PfKit.Boot();
        UserDataManager.Instance.setIsFirstGame();
        UINoticePanel prefab = NoticePrefab();
        NetForNotice.Instance.LoadNoticeData();
        // isStart turns false once the load has finished, so the asserts below see its outcome.
        PfKit.Until(() => !NetForNotice.Instance.isStart);
        Assert.Null(UIManager.GetUI(UIType.UI_NoticePanel));
        Assert.Equal("", NativeDataManager.Instance.GetNoticeJsonData());

        // A second load opens the board, and with no tabs it shows the no-more-notices text.
        NetForNotice.Instance.LoadNoticeData();
        PfKit.Until(() => UIManager.GetUI(UIType.UI_NoticePanel) != null);
        GameRun.Frames(1);
        UINoticePanel board = UIManager.GetUI(UIType.UI_NoticePanel).GetComponent<UINoticePanel>();
        Assert.Equal(LanguageManager.Instance.getLanguageByTID("board_nomore_tips"), board.noNoticeLabel.text);
    }

    [Fact]
    public void FailedNoticeReplyOpensNoBoard()
    {
        PfKit.Boot();
        AwardBoard(9);
        NativeDataManager.Instance.SetNoticeJsonData("{\"code\":0,\"data\":{\"version\":\"1\"}}");
        string url = NetConfig.HttpUrl;
        // The request to this address fails; finally restores the real URL so later tests in the
        // run still reach the server.
        NetConfig.HttpUrl = "http://127.0.0.1:1";
        try
        {
            NetForNotice.Instance.LoadNoticeData();
            PfKit.Until(() => !NetForNotice.Instance.isStart);
        }
        finally { NetConfig.HttpUrl = url; }
        Assert.Null(UIManager.GetUI(UIType.UI_NoticePanel));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(999, false)]
    public void UpdateNoticeShowsOncePerNewerVersion(int seenVersion, bool shown)
    {
        PfKit.Boot();
        // The server offers 9.9.9, which the last assert shows saved as 999: seenVersion 0 is
        // older and gets the tips, while 999 is not older and gets none.
        GameServer.Server.Settings["updateTips"] = new JObj { ["clientVersion"] = "9.9.9", ["title"] = "New", ["content"] = "Update", ["quantum"] = 0 };
        NativeDataManager.Instance.SaveLatestUpdateTipVersion(seenVersion);
        PfKit.Home();
        UpdateTipsManager.Instance.OnStart();
        // Waiting on a request with key 82 as well lets the not-shown case end the wait.
        PfKit.Until(() => UIManager.GetUI(UIType.UI_UpdateTips2) != null || Sent(82));
        Assert.Equal(shown, UIManager.GetUI(UIType.UI_UpdateTips2) != null);
        Assert.Equal(999, NativeDataManager.Instance.GetLatestUpdateTipVersion());
    }

    [Fact]
    public void TeamInviteFromAnotherPlayerPopsUpAtTheNextPoll()
    {
        PfKit.Boot();
        MessageTipsUIManager prefab = PfKit.Prefab<MessageTipsUIManager>("UIPanels/MessageTips");
        Parts.Child(prefab.gameObject, "moveContainer1");
        Parts.Child(prefab.gameObject, "moveContainer2", typeof(TweenPosition));
        Parts.Child(prefab.btnCancle.gameObject, "Label_Cancel", typeof(UILabel));
        Parts.Child(prefab.btnAgree.gameObject, "Label_Confirm", typeof(UILabel));
        // Invite to this user from user 4242, named Robin, for team 77.
        TeamUi.Call(21, (new JObj { ["toUser"] = UserDataManager.Instance.UserId, ["fromUser"] = 4242, ["fromUserName"] = "Robin", ["fromTeamId"] = "77" }).ToJsonString());

        EngineLoop.Step(10f);
        PfKit.Until(() => UIManager.GetMessageUI(UIType.UI_MessageTips) != null);
        GameRun.Frames(1);
        MessageTipsUIManager tips = UIManager.GetMessageUI(UIType.UI_MessageTips).GetComponent<MessageTipsUIManager>();
        Assert.Equal("Robin invites you to a team.", tips.labelMessage02.text);

        Assert.True(UICamera.Click(tips.btnAgree.gameObject));
        // Agreeing stores the inviter's team and user ids as strings, so 4242 reads back as
        // "4242".
        Assert.Equal("77", Team5v5Manager.Instance.m_strFromTeamId);
        Assert.Equal("4242", Team5v5Manager.Instance.m_strFromUserId);
    }

    [Theory]
    [InlineData(1, 60, "setNotify")]
    [InlineData(0, 60, "cancelNotification")]
    [InlineData(1, -60, null)]
    public void LocalReminderFollowsTheCloudSwitch(int open, int startsIn, string call)
    {
        PfKit.Boot();
        // startsIn 60 puts the start a minute ahead and -60 a minute in the past; a past start
        // with the switch on calls neither method.
        long start = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + startsIn;
        PfKit.Answers["getCloudData"] = "{\"new_one_unlimited_push_open\":" + open + ",\"new_one_unlimited_push_starttime\":" + start + "}";
        EngineLoop.Step(5f);
        lock (AndroidJavaObject.Calls)
        {
            var calls = AndroidJavaObject.Calls.Where(c => c.method == "setNotify" || c.method == "cancelNotification").ToList();
            // SingleOrDefault fails on two or more calls, so each case allows exactly the expected
            // call, or none when call is null.
            Assert.Equal(call, calls.Select(c => c.method).SingleOrDefault());
            // The delay argument is the 60 s lead in milliseconds less up to the 5 s stepped, so
            // it must lie between 55000 and 61000.
            if (call == "setNotify") Assert.InRange((long)calls[0].args[3], 55000L, 61000L);
        }
    }
}
