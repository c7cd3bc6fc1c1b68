using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The least of the store prefabs that StorePanelManager looks up (the project holds none), and what the
// gift and arena tests share: a tip finder and a boot whose rewarded-video handlers are this boot's only.
static class Shop
{
    static readonly string[] Item = { "sell_bg:UISprite", "sell_count:UILabel", "Buy_button/btn_text:UILabel", "zhekou_count:UILabel", "item_tag/Label:UILabel",
        "item_tag/Sprite:UISprite", "Offline", "Free_button/btn_text:UILabel", "Free_button/btn_text/times:UILabel", "Lock_button/loading", "Get_button/btn_text:UILabel", "name:UILabel",
        "description1:UILabel", "info1:UILabel", "info2:UILabel" };

    public static void Boot()
    {
        foreach (FieldInfo f in typeof(IronSourceEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        GameRun.Boot();
        Parts.Load("prefab/Tips/tips1", ":UILabel", "bg:UISprite", ":Tips1DestroyBehaviour");
        Parts.Wire<CommonTips>(Parts.Load("UIPanels/CommonTipsPanel", "rightButton/Label_Confirm:UILabel", "leftButton/Label_Cancel:UILabel", "centerButton/Label_Confirm:UILabel"));
        foreach (string p in new[] { "prefab/Animator/diamond_ani", "prefab/Animator/gold_ani" })
            Parts.Load(p, Enumerable.Range(1, 6).Select(i => "icon" + i + ":TweenTransform").ToArray());
        foreach (string p in new[] { "prefab/item_glod", "prefab/item_diamond", "prefab/item_activity" }) Parts.Load(p, Item);
        GameObject store = Parts.Load("UIPanels/StorePanel", "ScaleContainer/titlebar/title:UILabel", "ScaleContainer/titlebar1/title:UILabel",
            "MoveContainer/Num_diamond/diamond_label:UILabel", "MoveContainer/Num_diamond/diamond_sprite", "MoveContainer/Num_diamond/diamond/Number:UILabel",
            "MoveContainer/Num_gold/gold_label:UILabel", "MoveContainer/Num_gold/gold_sprite", "MoveContainer/Num_gold/gold/Number:UILabel", "AnimPanel",
            "noticeLabel:UILabel", "Scroll:UIScrollView", "Scroll/Grid:UIGrid", "Scroll1:UIScrollView", "Scroll1/Grid1:UIGrid", "Close", "Tab:UIToggle", "Tab1:UIToggle");
        if (store.GetComponent<StorePanelManager>() == null)
        {
            StorePanelManager s = store.AddComponent<StorePanelManager>();
            s.gridRoot = store.transform.Find("Scroll/Grid").gameObject;
            s.gridRoot1 = store.transform.Find("Scroll1/Grid1").gameObject;
            s.closeButton = store.transform.Find("Close").gameObject;
            s.toggle = store.transform.Find("Tab").GetComponent<UIToggle>();
            s.toggle1 = store.transform.Find("Tab1").GetComponent<UIToggle>();
            s.toggle.onChange.Add(new EventDelegate(s, "OnBarValueChange"));
        }
        Online.FramesUntil(() => UserDataManager.Instance.getUserSynchroizedType() == UserSynchroizedType.SynchronizedFinish);
        // The home screen's script, which the store tells its video count; its own Start needs the whole home prefab.
        PfKit.Home();
    }

    // Opens a store as the home screen's coin and diamond buttons do.
    // From the home screen the diamond store opens on the cards tab; packs clicks the gem-pack tab.
    public static StorePanelManager Open(UIType type, bool packs = true)
    {
        UIClass ui = UIManager.CreateUI(type);
        if (type == UIType.UI_DiamondStore) ui.obj.GetComponent<StorePanelManager>().SetFromType(UIType.UI_Start);
        GameRun.Frames(1);
        if (type == UIType.UI_DiamondStore && packs) UICamera.Click(ui.obj.GetComponent<StorePanelManager>().toggle.gameObject);
        return ui.obj.GetComponent<StorePanelManager>();
    }

    public static Transform Card(StorePanelManager store, string id) =>
        store.GetComponentsInChildren<Transform>(true).First(t => t.name == id && t.parent.name.StartsWith("Grid"));

    public static bool Tipped(string tid) =>
        GameValues.Instance.UITipsPanel.GetComponentsInChildren<UILabel>(true).Any(l => l.text == LanguageManager.Instance.getLanguageByTID(tid));

    public static bool Called(string method, string arg = null) { lock (AndroidJavaObject.Calls) return AndroidJavaObject.Calls.Any(c => c.method == method && (arg == null || c.args.Contains(arg))); }
}

public class StoreTests
{
    [Fact]
    public void BuyingCoinsSpendsDiamondsOnTheServer()
    {
        Shop.Boot();
        Ui.Fund(0, 50);
        StorePanelManager store = Shop.Open(UIType.UI_GlodCoinStore);

        UICamera.Click(Shop.Card(store, "coin2").Find("Buy_button").gameObject);
        Online.FramesUntil(() => UserDataManager.Instance.CoinNum > 0);

        Assert.Equal(6000, UserDataManager.Instance.CoinNum);
        Assert.Equal(0, UserDataManager.Instance.DiamondNum);
        Assert.Equal("6000", store.transform.Find("MoveContainer/Num_gold/gold_label").GetComponent<UILabel>().text);
    }

    // Too few diamonds on the client: no request, the "buy gems" prompt opens. Too few on the server: its op_code -1
    // leaves the coins as they were and tells the player.
    [Theory]
    [InlineData(5, 5, false)]
    [InlineData(50, 5, true)]
    public void TooFewDiamondsBuysNoCoins(int clientDiamonds, int serverDiamonds, bool asked)
    {
        Shop.Boot();
        Ui.Fund(0, serverDiamonds);
        UserDataManager.Instance.DiamondNum = clientDiamonds;
        StorePanelManager store = Shop.Open(UIType.UI_GlodCoinStore);
        int before = GameServer.Server.Received.Count;

        UICamera.Click(Shop.Card(store, "coin1").Find("Buy_button").gameObject);
        Online.FramesUntil(() => !UIManager.IsLoading());
        GameRun.Frames(3);

        Assert.Equal(0, UserDataManager.Instance.CoinNum);
        Assert.Equal(asked, GameServer.Server.Received.Count > before);
        if (asked) Assert.True(Shop.Tipped("gems_not_enough_desc"));
        else Assert.Equal(UIType.UI_CommonTips, UIManager.GetStackTopUIType());
    }

    // A diamond pack goes to billing; the stand-in leaves it unpaid, a failed answer tips, and only the test's own paid
    // answer (as the plug-in would send it) brings the diamonds.
    [Fact]
    public void DiamondPacksGoThroughBilling()
    {
        Shop.Boot();
        Ui.Fund(0, 0);
        StorePanelManager store = Shop.Open(UIType.UI_DiamondStore);
        Assert.True(Shop.Called("CMPRequestProducts"));
        Transform pack = Shop.Card(store, "diamond1");
        Assert.Equal("$0.99", pack.Find("Buy_button/btn_text").GetComponent<UILabel>().text);

        UICamera.Click(pack.Find("Buy_button").gameObject);
        GameRun.Frames(5);
        Assert.True(Shop.Called("CMPBuyProduct", "diamond1"));
        Assert.Equal(0, UserDataManager.Instance.DiamondNum);

        GameValues.Instance.deviceListener.payCallBack("{\"status\":200}");
        Assert.True(Shop.Tipped("check_order_fail_pay"));
        Assert.Equal(0, UserDataManager.Instance.DiamondNum);

        GameValues.Instance.deviceListener.payCallBack("{\"status\":100,\"count\":60,\"productId\":\"diamond1\",\"orderId\":\"o1\"}");
        Online.FramesUntil(() => UserDataManager.Instance.DiamondNum == 60);
        Assert.Equal(60, UserDataManager.Instance.DiamondNum);
    }

    // The free-video card shows the server's views left; a watched video adds its diamonds and counts one view down.
    [Fact]
    public void AWatchedVideoPaysFreeDiamonds()
    {
        Shop.Boot();
        Ui.Fund(0, 0);
        StorePanelManager store = Shop.Open(UIType.UI_DiamondStore);
        UILabel times = Shop.Card(store, "free_diamond_2").Find("Free_button/btn_text/times").GetComponent<UILabel>();
        Online.FramesUntil(() => times.text == "5");

        IronSourceEvents.InvokeRewardedVideoAdRewarded(new IronSourcePlacement("diamonds", 2));
        Online.FramesUntil(() => times.text == "4");

        Assert.Equal("4", times.text);
        Assert.Equal(2, UserDataManager.Instance.DiamondNum);
        Assert.Equal("2", Shop.Card(store, "free_diamond_2").Find("sell_count").GetComponent<UILabel>().text);
    }

    // Claiming a week card's daily diamonds without holding the card: the server refuses and the player is told.
    [Fact]
    public void AWeekCardClaimTheServerRefusesGivesNothing()
    {
        Shop.Boot();
        Ui.Fund(0, 0);
        NativeDataManager.Instance.setWeekCardCommon(1);
        StorePanelManager store = Shop.Open(UIType.UI_DiamondStore, false);
        Transform card = Shop.Card(store, "common_weekly_card");
        Assert.True(card.Find("Get_button").gameObject.activeSelf);

        UICamera.Click(card.Find("Get_button").gameObject);
        Online.FramesUntil(() => Shop.Tipped("get_reward_failed"));

        Assert.True(Shop.Tipped("get_reward_failed"));
        Assert.Equal(0, UserDataManager.Instance.DiamondNum);
    }
}
