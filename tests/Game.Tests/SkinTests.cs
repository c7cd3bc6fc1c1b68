using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// What the hero, store, gift and event tests share: the yes/no pop-up, the network answer, funds and waits.
static class Ui
{
    // The pop-up a panel opens for a yes/no answer (UI_TeamSelectTips); Confirm clicks its yes button.
    public static void TipsPrefab() { Parts.Wire<TeamTipsSelected>(Parts.Load("UIPanels/TeamTips2")); }
    public static void Confirm() { GameRun.Frames(1); UICamera.Click(UIManager.GetUI(UIType.UI_TeamSelectTips).GetComponent<TeamTipsSelected>().Button_Confirm.gameObject); }

    // The plug-in stand-in answers "offline" to the network query unless a test answers it; Online answers Wi-Fi (1).
    public static void Online(bool on = true)
    {
        AndroidJavaObject.Answer = on ? (c, m, a) => m == "getNetworkState" ? (object)1 : null : null;
    }

    // Gives the player just these coins and diamonds, on the client and on the server stand-in (read, then add or spend).
    public static void Fund(int coins, int diamonds)
    {
        global::Online.FramesUntil(() => UserDataManager.Instance.getUserSynchroizedType() == UserSynchroizedType.SynchronizedFinish);
        UserDataManager.Instance.CoinNum = coins;
        UserDataManager.Instance.DiamondNum = diamonds;
        foreach (var (key, name, num) in new[] { (41, "coin", coins), (23, "diamond", diamonds) })
        {
            int have = (int)Balance(key, 2, 0)["data"][name];
            if (have != num) Balance(key, have < num ? 1 : 0, Math.Abs(num - have));
        }
    }

    static System.Text.Json.Nodes.JsonNode Balance(int key, int type, int num) =>
        TeamUi.Call(key, "{\"userId\":" + UserDataManager.Instance.UserId + ",\"type\":" + type + ",\"num\":" + num + "}");
}

public class SkinTests : IDisposable
{
    public SkinTests() { Ui.Online(); }
    public void Dispose() { Ui.Online(false); }

    static readonly string[] ItemParts =
    {
        "front/herosprite:UISprite", "front/hps:UILabel", "front/choose_gold/coinIcon/coinNum:UILabel", "front/choose_diamond/coinIcon/coinNum:UILabel",
        "front/choose_ok", "front/choose_select/button_select:UILabel", "front/choose_firstpay/button_pay:UILabel", "front/des:UILabel",
        "front/redot/lebel:UILabel", "front/herosprite_bg", "front/herosprite_bg2", "front/herosprite_bg_SpringFestival", "front/herosprite_bg_Valentine",
        "front/info", "front/info_christmas", "front/choose_christmas/button_pay:UILabel", "front/skills/skillicon1:UISprite:UIButton",
        "front/skills/skillicon2:UISprite:UIButton", "front/skills/skillicon3:UISprite:UIButton", "name:UILabel", "back/info1/name:UILabel",
        "back/info1:UILabel", "back/info2/name:UILabel", "back/info2:UILabel", "back/info3/name:UILabel", "back/info3:UILabel",
        "bg11", "bg12", "bg13", "bg14", "bg21", "bg22", "bg23", "bg24", "bg_SpringFestival", "bg_SpringFestival_f", "bg_Valentine",
        "bg_Valentine_f", "bg_christmas", "bg_christmas_f", ":skinItemAni",
    };

    // Opens the hero panel as the home screen's hero button does (UIManager.CreateUI) and lets it build its grids;
    // new heroes are handed over before its Start, as the new-hero notice does.
    internal static ChooseSkinPanelManager OpenPanel(params int[] newHeroes)
    {
        Parts.Load("prefab/Skins/item_skin", ItemParts);
        Ui.TipsPrefab();
        GameObject panel = Parts.Load("UIPanels/ChooseSkinPanel", "ScaleContainer/title:UILabel", "ScaleContainer/titlebg_bg:UISprite",
            "ScaleContainer/titlebg_bg2:UISprite", "ScaleContainer/Return", "ScaleContainer/NormalScroll:UIPanel:UIScrollView",
            "ScaleContainer/NormalScroll/NormalGrid:UIGrid", "ScaleContainer/SuperScroll:UIPanel:UIScrollView", "ScaleContainer/SuperScroll/SuperGrid:UIGrid",
            "ScaleContainer/titlebar/titlebg_off", "ScaleContainer/titlebar/titlebg_on", "ScaleContainer/titlebar2/titlebg_off",
            "ScaleContainer/titlebar2/titlebg_on", "ScaleContainer/titlebar2/redot/lebel:UILabel", "ScaleContainer/Num_gold/gold_label:UILabel",
            "ScaleContainer/Num_diamond/diamond_label:UILabel", ":ChooseSkinPanelManager");
        GameObject ui = UIManager.CreateUI(UIType.UI_ChooseSkinPanel).obj;
        if (newHeroes.Length > 0) ui.GetComponent<ChooseSkinPanelManager>().setNewHeroInfo(newHeroes.ToList(), true);
        GameRun.Frames(2);
        return ui.GetComponent<ChooseSkinPanelManager>();
    }

    internal static Transform Item(ChooseSkinPanelManager panel, int skinId)
    {
        return panel.GetComponentsInChildren<Transform>(true).First(t => t.parent != null && t.parent.name.EndsWith("Grid") && int.Parse(t.name) % 1000000 == skinId);
    }

    static void Buy(ChooseSkinPanelManager panel, int skinId, string button)
    {
        Transform item = Item(panel, skinId);
        if (!item.gameObject.activeInHierarchy) UICamera.Click(panel.transform.Find("ScaleContainer/titlebar2/titlebg_off").gameObject);
        UICamera.Click(item.Find("front/" + button).gameObject);
        Ui.Confirm();
    }

    [Fact]
    public void BuyingAHeroWithGoldUnlocksAndSelectsIt()
    {
        GameRun.Boot();
        Ui.Fund(1500, 0);
        ChooseSkinPanelManager panel = OpenPanel();

        Buy(panel, 3, "choose_gold");
        Online.FramesUntil(() => UserDataManager.Instance.getIsUnlockSkinId(3));

        Assert.True(UserDataManager.Instance.getIsUnlockSkinId(3));
        Assert.Equal(500, UserDataManager.Instance.CoinNum);
        Assert.Equal(3, UserDataManager.Instance.getSkinId());
        Assert.Contains(GameServer.Server.Received, r => r.EndsWith("key=41"));
    }

    // Too few coins or diamonds: the server answers op_code -1, the hero stays locked and the panel offers the store.
    [Theory]
    [InlineData(3, "choose_gold")]
    [InlineData(4, "choose_diamond")]
    public void TooFewCoinsOrDiamondsKeepsTheHeroLocked(int skinId, string button)
    {
        GameRun.Boot();
        Ui.Fund(10, 10);
        ChooseSkinPanelManager panel = OpenPanel();
        int before = GameServer.Server.Received.Count;

        Buy(panel, skinId, button);
        Online.FramesUntil(() => UIManager.GetUI(UIType.UI_TeamSelectTips) != null);

        Assert.False(UserDataManager.Instance.getIsUnlockSkinId(skinId));
        Assert.NotNull(UIManager.GetUI(UIType.UI_TeamSelectTips));
        Assert.True(GameServer.Server.Received.Count > before);
    }

    // A failed reply (the server unreachable) leaves the hero locked and the coins as they were.
    [Fact]
    public void AFailedReplyKeepsTheHeroLocked()
    {
        GameRun.Boot();
        Ui.Fund(5000, 0);
        ChooseSkinPanelManager panel = OpenPanel();
        string url = NetConfig.HttpUrl;
        NetConfig.HttpUrl = "http://127.0.0.1:1";
        try
        {
            Buy(panel, 3, "choose_gold");
            Online.FramesUntil(() => !UIManager.IsLoading());
            GameRun.Frames(20);
        }
        finally { NetConfig.HttpUrl = url; }

        Assert.False(UserDataManager.Instance.getIsUnlockSkinId(3));
        Assert.Equal(5000, UserDataManager.Instance.CoinNum);
    }

    // Skin 2 of CSV/skin unlocks at an online best score of 1000 ("1:0:1000"); the result screens run the check.
    [Theory]
    [InlineData(999, false)]
    [InlineData(1000, true)]
    public void AConditionHeroUnlocksAtItsThreshold(int bestScore, bool unlocked)
    {
        GameRun.Boot();
        UserDataManager.Instance.setBattleBestScore(bestScore);

        ConditionManager.Instance.checkSkinIsUnlock();

        Assert.Equal(unlocked, UserDataManager.Instance.getIsUnlockSkinId(2));
    }

    // New heroes that are all legendary open the panel on the legendary tab, as a tap on it does; both tabs still switch.
    [Fact]
    public void OnlyLegendaryNewHeroesOpenTheLegendaryTab()
    {
        GameRun.Boot();
        Transform root = OpenPanel(146, 147).transform.Find("ScaleContainer");
        UILabel title = root.Find("title").GetComponent<UILabel>();
        string legend = LanguageManager.Instance.getLanguageByTID("panel_title_legendhero");

        Assert.Equal(legend, title.text);
        Assert.True(root.Find("SuperScroll/SuperGrid").gameObject.activeSelf && root.Find("titlebg_bg2").gameObject.activeSelf);
        Assert.False(root.Find("NormalScroll/NormalGrid").gameObject.activeSelf || root.Find("titlebg_bg").gameObject.activeSelf);
        Assert.True(root.Find("titlebar2/titlebg_on").gameObject.activeSelf);
        Assert.False(root.Find("titlebar/titlebg_on").gameObject.activeSelf);

        UICamera.Click(root.Find("titlebar/titlebg_off").gameObject);
        Assert.Equal(LanguageManager.Instance.getLanguageByTID("panel_title_hero"), title.text);
        UICamera.Click(root.Find("titlebar2/titlebg_off").gameObject);
        Assert.Equal(legend, title.text);
        Assert.True(root.Find("SuperScroll/SuperGrid").gameObject.activeSelf && root.Find("titlebar2/titlebg_on").gameObject.activeSelf);
    }

    // While the event offers are open, their heroes lead the legendary list, the new one (153) first.
    [Fact]
    public void TheNewEventHeroLeadsTheList()
    {
        GameRun.Boot();
        BuyHeroActivitiesDataManager.Instance.IsOpen = true;
        UserDataManager.Instance.mSaleActiveOpen = true;
        try
        {
            ChooseSkinPanelManager panel = OpenPanel();
            Transform first = panel.transform.Find("ScaleContainer/SuperScroll/SuperGrid").Cast<Transform>().OrderBy(t => t.name).First();
            Assert.Equal(153, int.Parse(first.name) % 1000000);
        }
        finally
        {
            BuyHeroActivitiesDataManager.Instance.IsOpen = false;
            UserDataManager.Instance.mSaleActiveOpen = false;
        }
    }
}
