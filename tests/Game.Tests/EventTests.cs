/*
 * Each test boots with its own device id, puts an event into GameServer.Server.Settings, builds
 * the least prefab the event's panel looks up, and builds the top bar, whose buttons come back in
 * the order first charge, hero offer, sign-in. Taps go through UICamera.Click, and waits run
 * frames until the server's request log or UserDataManager shows the change. Payments are answered
 * by calling the device listener's payCallBack with a JSON reply. Failed replies come from
 * pointing NetConfig.HttpUrl at port 1 on the loopback address for one step. Dispose removes both
 * event settings, so the next test starts without them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JArray = System.Text.Json.Nodes.JsonArray;
using JNode = System.Text.Json.Nodes.JsonNode;
using JObject = System.Text.Json.Nodes.JsonObject;
using UnityEngine;
using Xunit;

// The Christmas sign-in (ChristmasPanel), the limited hero offer (BuyHeroActivities*) and the first-charge offer
// (UIFirstChargePanel), each from the home screen's top buttons as LoginTopButtonLayoutLogic lays them out.
public class EventTests : IDisposable
{
    // Each test plays a fresh install on a device of its own, so the server holds a new user for it.
    public EventTests()
    {
        string device = Guid.NewGuid().ToString("N");
        // Answers getDeviceId with this test's id and every other plug-in call with null.
        AndroidJavaObject.Answer = (c, m, a) => m == "getDeviceId" ? device : null;
        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
    }

    public void Dispose()
    {
        // Settings lives on the one server every later test uses, so a leftover signIn or
        // limitHero entry would turn that event on for them.
        AndroidJavaObject.Answer = null;
        GameServer.Server.Settings.Remove("signIn");
        GameServer.Server.Settings.Remove("limitHero");
    }

    /// <summary>
    /// With these flags GetField finds only fields declared on the object's own runtime type, not
    /// private fields of a base class. A misspelled name yields null, and the SetValue call then
    /// throws.
    /// </summary>
    static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

    /// <summary>
    /// Numbers the children from 1, so Items(p, "skill", 2) gives skill1 and skill2 in that order,
    /// each with a T wired onto it.
    /// </summary>
    static List<T> Items<T>(GameObject root, string name, int n) where T : Component =>
        Enumerable.Range(1, n).Select(i => Parts.Wire<T>(Parts.Child(root, name + i), true)).ToList();

    // The home screen's top buttons (the least of its prefab): first charge, the hero offer and the sign-in, each with the
    // handler the prefab gives it; the home script gets the widgets a later sync refreshes.
    static GameObject[] TopBar()
    {
        // The start screen is taken from UIManager, so a boot must come first; its
        // LoginPanelManager receives every button's click.
        GameObject home = UIManager.GetUI(UIType.UI_Start);
        LoginPanelManager login = Parts.Wire<LoginPanelManager>(home, true);
        GameObject bar = Parts.Child(home, "top");
        // This order fixes the indexes callers use: 0 is first charge, 1 is the hero offer, 2 is
        // the sign-in.
        var items = new (string name, Type item, string click)[]
        {
            ("firstCharge", typeof(LayerOutItemFirstCharge), "onClickFirstChargeBtn"), ("limitHero", typeof(LayerOutItemLimitBuyHero), "OnClickLimitBuyHero"),
            ("register", typeof(LayerOutItemSignIn), "OpenChristmasUI"),
        };
        List<GameObject> buttons = new List<GameObject>();
        foreach (var (name, item, click) in items)
        {
            // Builds name/sprite and name/_time under the bar, then takes the name node itself as
            // the button.
            GameObject b = Parts.Build(bar, name + "/sprite", name + "/_time:UILabel").transform.Find(name).gameObject;
            Component c = b.AddComponent(item);
            // Only the hero offer's item gets its _time label, which the countdown test reads.
            if (c is LayerOutItemLimitBuyHero) Set(c, "_time", b.transform.Find("_time").GetComponent<UILabel>());
            // The handler is named by string, so each click name must match a LoginPanelManager
            // method.
            b.AddComponent<UIButton>().onClick.Add(new EventDelegate(login, click));
            buttons.Add(b);
        }
        LoginTopButtonLayoutLogic layout = bar.AddComponent<LoginTopButtonLayoutLogic>();
        // One x position per button, 100 apart, in the same order as _buttonList.
        Set(layout, "_posXList", new List<int> { 0, 100, 200 });
        Set(layout, "_buttonList", buttons);
        // One frame lets the new components run Start before the buttons are handed back.
        GameRun.Frames(1);
        return buttons.ToArray();
    }

    // ---- the Christmas sign-in ----

    static long Midnight(int daysFromToday) => new DateTimeOffset(DateTime.UtcNow.Date.AddDays(daysFromToday)).ToUnixTimeMilliseconds();

    static void SignInEvent(int startDay, int endDay)
    {
        // Five daily rewards of type 1, worth 10 to 50, and one total of type 2, worth 40, at two
        // login days. The tests read these back as 30 coins on day three and 40 diamonds from
        // item_1.
        GameServer.Server.Settings["signIn"] = new JObject
        {
            ["start"] = Midnight(startDay), ["end"] = Midnight(endDay),
            ["days"] = new JArray(new[] { 10, 20, 30, 40, 50 }.Select(n => (JNode)new JObject { ["type"] = 1, ["num"] = n }).ToArray()),
            ["totals"] = new JArray(new JObject { ["total"] = 2, ["type"] = 2, ["num"] = 40 }),
        };
    }

    static void SignInPrefab()
    {
        // Each spec is a path under the panel root, with a component after the colon where one is
        // needed.
        List<string> specs = new List<string>
        {
            "scaleContainer/title:UILabel", "scaleContainer/label_time:UILabel", "scaleContainer/label_day:UILabel", "scaleContainer/label_info:UILabel",
            "scaleContainer/Return:UIButton", "scaleContainer/listScroll:UIPanel", "scaleContainer/listScroll/reward/reward_Reindeer/reward_gold",
            "scaleContainer/listScroll/reward/reward_progress:UISprite", "scaleContainer/hero_ani", "MoveContainer/Num_gold/gold_label:UILabel",
            "MoveContainer/Num_gold/gold_sprite:UISprite", "MoveContainer/Num_gold/gold/Number:UILabel", "MoveContainer/Num_diamond/diamond_label:UILabel",
            "MoveContainer/Num_diamond/diamond_sprite:UISprite", "MoveContainer/Num_diamond/diamond/Number:UILabel", "MoveContainer2/skin", "AnimPanel",
        };
        // Twenty reward boxes, each with open, disable and close states, a sprite animation, a
        // time label and a tips label.
        for (int i = 1; i <= 20; i++)
            specs.AddRange(new[] { "_open", "_disable", "_close", "_fx:UISpriteAnimation" }.Select(s => "scaleContainer/listScroll/reward/reward_box" + i + "/reward_box" + i + s)
                .Concat(new[] { "reward_time/sprite:UISprite", "reward_time:UILabel", "tips/reward_coin:UILabel", "tips/sprite:UISprite" }.Select(s => "scaleContainer/listScroll/reward/reward_box" + i + "/" + s)));
        // Three total-reward items; the single total in SignInEvent is claimed through item_1.
        for (int i = 1; i <= 3; i++)
            specs.AddRange(new[] { "name:UILabel", "label_day:UILabel", "button_ok:UIButton", "button_complete:UISprite", "button_disable:UISprite", "gold", "diamond",
                "hero/herosprite:UISprite", "hero/hps:UILabel", "hero/skills/skillicon1:UISprite", "hero/skills/skillicon2:UISprite", "hero/skills/skillicon3:UISprite",
                "count:UILabel", "tips" }.Select(s => "scaleContainer/item_" + i + "/" + s));
        // An empty path puts ChristmasPanel on the panel root.
        specs.Add(":ChristmasPanel");
        Parts.Load("UIPanels/ChristmasPanel", specs.ToArray());
    }

    // The event began today: the boot's fetch logs day 1 in. Then two days pass, and the player taps the sign-in button on day 3.
    static Transform SignInOnDay3(out GameObject signIn)
    {
        // This first window, from today to five days on, is the one the boot's fetch sees.
        SignInEvent(0, 5);
        Shop.Boot();
        Ui.Fund(0, 0);
        // Waiting for ChristmasRecvData makes sure that fetch, and with it the day-one log-in, is
        // done before the window moves.
        Online.FramesUntil(() => UserDataManager.Instance.ChristmasRecvData != null);
        SignInPrefab();
        signIn = TopBar()[2];
        // Moving the window two days back, keeping its five-day length, makes today its third day.
        SignInEvent(-2, 3);
        // Only requests after this count are searched, so the key=51 request found is the one the
        // tap sent.
        int before = GameServer.Server.Received.Count;
        UICamera.Click(signIn);
        // Waits for both the request and the coins, since the request reaches the log before its
        // reply is applied.
        Online.FramesUntil(() => GameServer.Server.Received.Skip(before).Any(r => r.EndsWith("key=51")) && UserDataManager.Instance.CoinNum > 0);
        return UIManager.GetUI(UIType.UI_ChristmasPanel).transform;
    }

    /// <summary>
    /// Find returns null for a path the prefab lacks, so a wrong path throws rather than reading
    /// false.
    /// </summary>
    static bool Shown(Transform panel, string path) => panel.Find(path).gameObject.activeSelf;

    [Fact]
    public void TheSignInCountsLoginDaysAndPaysTodayAndTheTotal()
    {
        Transform panel = SignInOnDay3(out GameObject signIn);

        // The button stays shown while the event runs.
        Assert.True(signIn.activeSelf);
        // 30 is the third of 10, 20, 30, 40, 50, so the tap paid today's reward.
        Assert.Equal(30, UserDataManager.Instance.CoinNum);
        // Day one and day three make two login days; the missed second day counts for nothing, and
        // its box reads disabled like the first.
        Assert.Equal("Day 2", panel.Find("scaleContainer/label_day").GetComponent<UILabel>().text);
        Assert.True(Shown(panel, "scaleContainer/listScroll/reward/reward_box1/reward_box1_disable"));
        Assert.True(Shown(panel, "scaleContainer/listScroll/reward/reward_box2/reward_box2_disable"));
        Assert.True(Shown(panel, "scaleContainer/listScroll/reward/reward_box3/reward_box3_open"));

        // Two login days reach the total of 2, so item_1 pays its 40 diamonds.
        UICamera.Click(panel.Find("scaleContainer/item_1/button_ok").gameObject);
        Online.FramesUntil(() => UserDataManager.Instance.DiamondNum == 40);

        Assert.Equal(40, UserDataManager.Instance.DiamondNum);
        // After the claim, the item shows its complete mark in place of the ok button.
        Assert.True(Shown(panel, "scaleContainer/item_1/button_complete"));
        Assert.False(Shown(panel, "scaleContainer/item_1/button_ok"));
        // A day's hero is the player's at the claim, before any sync.
        ChristmasPanel.Instance.AddReward(new GetChristmasRewardReturnData.GetRewardReturnDataClass { type = 3, heroId = 153 });
        Assert.True(UserDataManager.Instance.getIsUnlockSkinId(153));
    }

    // A day already signed in: opening the panel again that day claims nothing.
    [Fact]
    public void ADaySignedInPaysOnce()
    {
        Transform panel = SignInOnDay3(out GameObject signIn);
        // The panel is closed before the second tap, so that tap opens it afresh.
        UICamera.Click(panel.Find("scaleContainer/Return").gameObject);

        UICamera.Click(signIn);
        Online.FramesUntil(() => UIManager.GetUI(UIType.UI_ChristmasPanel) != null);
        // Extra frames give any second claim time to reach the server before the log is checked.
        GameRun.Frames(10);

        // The whole log holds one claim, and the coins are still 30.
        Assert.Single(GameServer.Server.Received, r => r.EndsWith("key=51"));
        Assert.Equal(30, UserDataManager.Instance.CoinNum);
        Assert.True(Shown(UIManager.GetUI(UIType.UI_ChristmasPanel).transform, "scaleContainer/listScroll/reward/reward_box3/reward_box3_open"));
    }

    // A failed claim leaves the day's box closed and pays nothing.
    [Fact]
    public void AFailedClaimPaysNothing()
    {
        SignInEvent(0, 5);
        Shop.Boot();
        Ui.Fund(0, 0);
        SignInPrefab();
        GameObject signIn = TopBar()[2];
        UICamera.Click(signIn);
        Online.FramesUntil(() => UIManager.GetUI(UIType.UI_ChristmasPanel) != null);
        // Requests sent during the next 30 frames go to port 1 on the loopback address; finally
        // restores the URL, so later steps and tests reach the server again.
        string url = NetConfig.HttpUrl;
        NetConfig.HttpUrl = "http://127.0.0.1:1";
        try { GameRun.Frames(30); }
        finally { NetConfig.HttpUrl = url; }

        Assert.Equal(0, UserDataManager.Instance.CoinNum);
        // Today is day one, so box1 is today's box, and it still reads closed.
        Assert.True(Shown(UIManager.GetUI(UIType.UI_ChristmasPanel).transform, "scaleContainer/listScroll/reward/reward_box1/reward_box1_close"));
    }

    // The event has ended by the time the player taps the button: the server's -101 closes it and the button goes.
    [Fact]
    public void AnEndedEventClosesTheSignIn()
    {
        // The window runs from yesterday to tomorrow, so the event is live at boot and the button
        // shows.
        SignInEvent(-1, 1);
        Shop.Boot();
        SignInPrefab();
        GameObject signIn = TopBar()[2];
        Assert.True(signIn.activeSelf);
        // The window now ends at today's midnight, after the boot has already shown the button.
        SignInEvent(-3, 0);

        UICamera.Click(signIn);
        // The wait ends once the reply has switched mSaleActiveOpen off.
        Online.FramesUntil(() => !UserDataManager.Instance.mSaleActiveOpen);

        Assert.True(Shop.Tipped("xmas_login_finish_tips"));
        Assert.False(signIn.activeSelf);
        Assert.Null(UIManager.GetUI(UIType.UI_ChristmasPanel));
    }

    // ---- the limited hero offer ----

    static void HeroOffer(double startHours, double endHours)
    {
        // Start and end are Unix milliseconds, a given number of hours from now; productCode is
        // what the buy call hands to billing.
        GameServer.Server.Settings["limitHero"] = new JObject
        {
            ["heroId"] = 153, ["productCode"] = "nyear_hero_1",
            ["start"] = DateTimeOffset.UtcNow.AddHours(startHours).ToUnixTimeMilliseconds(), ["end"] = DateTimeOffset.UtcNow.AddHours(endHours).ToUnixTimeMilliseconds(),
        };
    }

    static void Resync()
    {
        // Starts a sync with no callback; the wait polls until the state reads SynchronizedFinish.
        UserDataManager.Instance.checkAccountSync(null);
        Online.FramesUntil(() => UserDataManager.Instance.getUserSynchroizedType() == UserSynchroizedType.SynchronizedFinish);
    }

    static void HeroPanelPrefab()
    {
        GameObject p = Parts.Load("UIPanels/ChristmasHeroPanel");
        BuyHeroActivitiesPanelComponent panel = Parts.Wire<BuyHeroActivitiesPanelComponent>(p, true);
        // skill1 and skill2 become the panel's private skill list.
        Set(panel, "_skillComponentList", Items<BuyHeroActivitiesSkillItemComponent>(p, "skill", 2));
        // The buy button is created with a UIButton whose click calls OnClickBuy by name.
        Parts.Child(p, "_buyButtonNode", typeof(UIButton)).GetComponent<UIButton>().onClick.Add(new EventDelegate(panel, "OnClickBuy"));
    }

    // The home button opens the offer; the purchase goes to billing, stays unpaid until the plug-in answers paid, and then
    // the hero is the player's and the offer closes.
    [Fact]
    public void BuyingTheOfferedHeroGoesThroughBilling()
    {
        // The offer began an hour ago and ends in a day.
        HeroOffer(-1, 24);
        Shop.Boot();
        UserDataManager.Instance.setIsFirstGame();
        HeroPanelPrefab();
        GameObject button = TopBar()[1];

        UICamera.Click(button);
        GameRun.Frames(2);
        Transform panel = UIManager.GetUI(UIType.UI_BuyHeroActivities).transform;
        // Opening the panel asks billing for its products before any purchase.
        Assert.True(Shop.Called("CMPRequestProducts"));
        Assert.Equal("$0.99", panel.Find("_price").GetComponent<UILabel>().text);

        UICamera.Click(panel.Find("_buyButtonNode").gameObject);
        GameRun.Frames(3);
        Assert.True(Shop.Called("CMPBuyProduct", "nyear_hero_1"));
        // The buy call alone unlocks nothing; only the paid answer below does.
        Assert.False(UserDataManager.Instance.getIsUnlockSkinId(153));

        // This test takes status 100 for the offer's product as the paid answer; count is 0, so no
        // diamonds come with it.
        GameValues.Instance.deviceListener.payCallBack("{\"status\":100,\"count\":0,\"productId\":\"nyear_hero_1\",\"orderId\":\"o1\"}");
        GameRun.Frames(1);

        Assert.True(UserDataManager.Instance.getIsUnlockSkinId(153));
        Assert.True(panel.Find("_completeButtonNode").gameObject.activeSelf);
        Assert.False(button.activeSelf);
    }

    // The offer is open between its dates, until the hero is bought; the server's status opens or closes it at the sync.
    [Theory]
    [InlineData(-1, 1, false, true)]
    [InlineData(1, 2, false, false)]
    [InlineData(-2, -1, false, false)]
    [InlineData(-1, 1, true, false)]
    public void TheHeroOfferFollowsItsDates(double startHours, double endHours, bool bought, bool open)
    {
        Shop.Boot();
        GameObject button = TopBar()[1];
        // The offer is set after the top bar is built, so only the sync below can open it. Of the
        // four cases, only an offer running now for a player without hero 153 is open.
        HeroOffer(startHours, endHours);
        // Owning hero 153 before the sync is what closes the fourth case.
        if (bought) UserDataManager.Instance.setUnlockSkinId(153, true);

        Resync();

        Assert.Equal(open, BuyHeroActivitiesDataManager.Instance.IsOpen);
        Assert.Equal(open, button.activeSelf);
    }

    // An offer whose last seconds run out while its panel is open sells nothing.
    [Fact]
    public void AnOfferThatRunsOutSellsNothing()
    {
        Shop.Boot();
        UserDataManager.Instance.setIsFirstGame();
        HeroPanelPrefab();
        GameObject button = TopBar()[1];
        // 2.5 / 3600 hours is 2.5 seconds, so after the sync's frames the countdown reads one
        // second.
        HeroOffer(-1, 2.5 / 3600);
        Resync();
        Transform panel = UIManager.GetUI(UIType.UI_BuyHeroActivities).transform;
        Assert.Equal("00h:00m:01s", button.transform.Find("_time").GetComponent<UILabel>().text);

        // Two one-second steps outrun that second, so the click below comes after the offer has
        // ended.
        EngineLoop.Step(1f);
        EngineLoop.Step(1f);
        UICamera.Click(panel.Find("_buyButtonNode").gameObject);

        Assert.False(button.activeSelf);
        Assert.True(Shop.Tipped("christmas_hero_tid_1"));
        Assert.False(Shop.Called("CMPBuyProduct"));
    }

    // ---- the first-charge offer ----

    static void FirstChargePrefab()
    {
        GameObject p = Parts.Load("UIPanels/FirstPayPanel");
        UIFirstChargePanel panel = Parts.Wire<UIFirstChargePanel>(p, true);
        // Two skill icons, skill1 and skill2, in that order.
        panel.m_skillIconList = Items<UIFirstChargePanelSkillIcon>(p, "skill", 2);
        panel.m_btnCharge.onClick.Add(new EventDelegate(panel, "onButtonCharge"));
    }

    // A player who has not charged sees the offer (hero 137 and 120 diamonds from the server); its button leads to the
    // diamond store, and the first paid pack brings the hero once, however many packs follow.
    [Fact]
    public void TheFirstChargeRewardComesOnce()
    {
        Shop.Boot();
        FirstChargePrefab();
        GameObject button = TopBar()[0];
        Assert.True(button.activeSelf);

        UICamera.Click(button);
        // The panel opens only after the offer's reply, so its labels hold the server's hero and
        // diamond count.
        Online.FramesUntil(() => UIManager.GetUI(UIType.UI_FirstCharge) != null);
        UIFirstChargePanel offer = UIManager.GetUI(UIType.UI_FirstCharge).GetComponent<UIFirstChargePanel>();
        Assert.Equal("120", offer.m_labelDiamondNum.text);
        Assert.Equal("char_137", offer.m_sprHero.spriteName);

        UICamera.Click(offer.m_btnCharge.gameObject);
        GameRun.Frames(1);
        // The charge button leads to the diamond store.
        StorePanelManager store = UIManager.GetUI(UIType.UI_DiamondStore).GetComponent<StorePanelManager>();
        UICamera.Click(store.toggle.gameObject);
        // Buys the diamond1 pack from its card; the hero waits for the payment answers below.
        UICamera.Click(Shop.Card(store, "diamond1").Find("Buy_button").gameObject);
        Assert.False(UserDataManager.Instance.getIsUnlockSkinId(137));
        // A baseline count, so only events from the answers below are counted.
        int rewards = Umeng.Analytics.Sent.Count(e => e.Key == GAEventType.GET_FIRST_PAY_REWARD);
        // Two paid answers for diamond1 with different order ids, o0 and o1; the asserts expect
        // the reward event only once.
        for (int i = 0; i < 2; i++)
            GameValues.Instance.deviceListener.payCallBack("{\"status\":100,\"count\":180,\"productId\":\"diamond1\",\"orderId\":\"o" + i + "\"}");
        GameRun.Frames(1);

        Assert.True(UserDataManager.Instance.getIsUnlockSkinId(137));
        Assert.Equal(rewards + 1, Umeng.Analytics.Sent.Count(e => e.Key == GAEventType.GET_FIRST_PAY_REWARD));
        Assert.False(button.activeSelf);
        // After a sync HasFirstCharge still reads true, so the charge holds beyond the local
        // state.
        Resync();
        Assert.True(UserDataManager.Instance.HasFirstCharge);
    }

    // A failed reply to the offer's request opens nothing and takes the loading screen away.
    [Fact]
    public void AFailedFirstChargeReplyOpensNothing()
    {
        Shop.Boot();
        FirstChargePrefab();
        GameObject button = TopBar()[0];
        string url = NetConfig.HttpUrl;
        NetConfig.HttpUrl = "http://127.0.0.1:1";
        try
        {
            UICamera.Click(button);
            // The loading screen goes once the failed reply has been handled, and the real URL
            // comes back in finally.
            Online.FramesUntil(() => !UIManager.IsLoading());
        }
        finally { NetConfig.HttpUrl = url; }

        Assert.False(UIManager.IsLoading());
        Assert.Null(UIManager.GetUI(UIType.UI_FirstCharge));
    }
}
