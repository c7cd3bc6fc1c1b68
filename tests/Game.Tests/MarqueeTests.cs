using System;
using System.Linq;
using System.Reflection;
using JObject = System.Text.Json.Nodes.JsonObject;
using UnityEngine;
using Xunit;

// The home screen's marquee (LoginPanelManager asks the server for the text in the player's language) and more
// games (MoreGamePanelManager's rows and MoreGameComponent's scrolling card) from the plug-in's data.
public class MarqueeTests : IDisposable
{
    public void Dispose()
    {
        GameServer.Server.Settings["marquee"] = new JObject();
        AndroidJavaObject.Answer = null;
    }

    // The home screen's script on its placeholder prefab, with the marquee bar (nexttipbgObj and its scrolling label).
    static UILabel HomeMarquee()
    {
        GameObject home = UIManager.GetUI(UIType.UI_Start);
        LoginPanelManager login = home.AddComponent<LoginPanelManager>();
        login.nexttipbgObj = Parts.Child(home, "nexttipbg");
        Parts.Child(login.nexttipbgObj, "nexttip", typeof(UILabel), typeof(TweenPosition));
        Parts.Build(home, "startButton/StartLabel:UILabel", "offlineButton/StartLabel:UILabel", "lockobj/lock_con:UILabel",
            "activityButton/TeamBtnLabel:UILabel", "home_diamond/times", "home_diamond/diamondButton", "home_gold/goldButton",
            "testButton/SkillLabel:UILabel", "testButton/SkillLabel_shadow:UILabel");
        foreach (int i in new[] { 1, 2, 3, 4 }) Parts.Build(home, "Container/arena/arena_icon" + i, "titleBG/title_bg" + i);
        Parts.Wire<LoginPanelManager>(home, true);
        GameRun.Frames(1);
        return login.nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>();
    }

    static int MarqueeAsks() => GameServer.Server.Received.Count(r => r == "/gamep key=" + (int)NetConfig.HttpTaskType.HttpTaskType_Marquee);

    // The home screen asks for the marquee in the player's language and scrolls the text; a text longer than 1400 units
    // (30 a character) runs further and longer.
    [Fact]
    public void HomeScreenScrollsTheServersMarqueeInThePlayersLanguage()
    {
        string text = new string('m', 60);
        GameServer.Server.Settings["marquee"] = new JObject { ["RU"] = text, ["CN"] = "wrong language" };
        GameRun.Boot();
        LanguageManager.Instance.setLanguageType(SystemLanguage.Russian);
        UILabel label = HomeMarquee();
        PfKit.Until(() => label.text == text);
        Assert.True(label.transform.parent.gameObject.activeSelf);
        Assert.Equal(-400 - 1800, label.GetComponent<TweenPosition>().to.x);
        Assert.Equal((800 + 1800) / 80f, label.GetComponent<TweenPosition>().duration);
    }

    // An old player who took the award sees the upgrade tip for his first ten starts instead, and nothing is asked;
    // after that, an empty marquee for his language hides the bar.
    [Theory]
    [InlineData(10, true)]
    [InlineData(11, false)]
    public void OldPlayersSeeTheUpgradeTipForTenStartsThenAnEmptyMarqueeHidesTheBar(int starts, bool tip)
    {
        GameRun.Boot();
        NativeDataManager.Instance.setOldUserAcceptAward(1);
        NativeDataManager.Instance.setGoldMarqueeCount(starts);
        GameServer.Server.Received.Clear();
        UILabel label = HomeMarquee();
        GameRun.Frames(20);
        Assert.Equal(tip ? 0 : 1, MarqueeAsks());
        Assert.Equal(tip, label.transform.parent.gameObject.activeSelf);
        Assert.Equal(tip ? LanguageManager.Instance.getLanguageByTID("shengjitishi_2_bs") : "", label.text);
    }

    // ---- more games ----

    static void PlugIn(string games, string installedPkg = "none")
    {
        AndroidJavaObject.Answer = (c, m, a) => m switch
        {
            "getFamilyGamesData" or "getResultCardData" => games,
            "isInnerPushAppInstalled" => ((string)a[0]).Contains("\"pkg_name\":\"" + installedPkg + "\""),
            "canShowFamilyGamesCard" => true,
            "getNetworkState" => 1,
            _ => null,
        };
    }

    // The home screen's more-games button opens the list (MoreGamePanel, its rows prefab/UI/game; neither prefab is in
    // the project, so the least the script looks up is built on the placeholders).
    static MoreGamePanelManager OpenMoreGames(LoginPanelManager home)
    {
        MoreGamePanelManager panel = Parts.Wire<MoreGamePanelManager>((GameObject)Resources.Load("UIPanels/MoreGamePanel"), true);
        if (panel.closeBtn.onClick.Count == 0) panel.closeBtn.onClick.Add(new EventDelegate(panel, "closeWindow"));
        Parts.Load("prefab/UI/game", "download:UIButton", "download/Label:UILabel", "open:UIButton", "open/Label:UILabel",
            "Label:UILabel", "Label2:UILabel", "icon:UITexture", "redot");
        home.OnMoreButton();
        GameRun.Frames(2);
        return UIManager.GetUI(UIType.UI_MoreGames).GetComponent<MoreGamePanelManager>();
    }

    // Each game of the plug-in's list is a row: its titles, the red dot it asks for, open when installed and download
    // otherwise; a click tells the plug-in which game; closing refreshes the home screen's button.
    [Fact]
    public void MoreGamesListsThePlugInsGamesAndOpensTheClickedOne()
    {
        GameRun.Boot();
        PlugIn("[{\"title\":\"Alpha\",\"subtitle\":\"a\",\"pkg_name\":\"pa\",\"show_card_red_dot\":\"1\",\"icon_image_path\":\"/none.png\"}," +
            "{\"title\":\"Beta\",\"subtitle\":\"b\",\"pkg_name\":\"pb\",\"show_card_red_dot\":\"0\",\"icon_image_path\":\"/none.png\"}]", "pb");
        UmengUtils.m_channel = ChannelType.GP; // the store build that promotes other games (the next boot sets it again)
        LoginPanelManager home = PfKit.Home();
        home.moreButton = Parts.Child(home.gameObject, "more", typeof(UIButton)).GetComponent<UIButton>();
        Parts.Child(home.moreButton.gameObject, "redot", typeof(UISprite));
        home.moreButton.gameObject.SetActive(false);
        MoreGamePanelManager panel = OpenMoreGames(home);
        Transform[] rows = Enumerable.Range(0, panel.grid.transform.childCount).Select(i => panel.grid.transform.GetChild(i)).ToArray();
        Assert.Equal(new[] { "0", "1" }, rows.Select(r => r.name));
        Assert.Equal(new[] { "Alpha", "Beta" }, rows.Select(r => r.Find("Label").GetComponent<UILabel>().text));
        Assert.Equal(new[] { true, false }, rows.Select(r => r.Find("redot").gameObject.activeSelf));
        Assert.Equal(new[] { true, false }, rows.Select(r => r.Find("download").gameObject.activeSelf));
        Assert.Equal(new[] { false, true }, rows.Select(r => r.Find("open").gameObject.activeSelf));

        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
        UICamera.Click(rows[1].Find("open").gameObject);
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "clickFamilyGameCard" && ((string)c.args[0]).Contains("\"title\":\"Beta\""));
        UICamera.Click(panel.closeBtn.gameObject);
        Assert.Null(UIManager.GetUI(UIType.UI_MoreGames));
        Assert.True(home.moreButton.gameObject.activeSelf);
    }

    // A list that is not a JSON array shows no rows.
    [Fact]
    public void MoreGamesShowsNoRowsForDataThatIsNoList()
    {
        GameRun.Boot();
        PlugIn("{\"title\":\"Alpha\"}");
        MoreGamePanelManager panel = OpenMoreGames(PfKit.Home());
        Assert.Equal(0, panel.grid.transform.childCount);
    }

    // The result screens' card fills from the plug-in's card data, scrolls its labels up at its speed, puts a label that
    // reaches the top back to the start and halts the whole list for its stay time; a click reports the card.
    [Fact]
    public void ResultCardScrollsItsLabelsAndPausesAtEachWrap()
    {
        GameRun.Boot();
        PlugIn("{\"title\":\"Gamma\",\"subtitle\":\"g\",\"pkg_name\":\"pg\",\"show_card_red_dot\":\"0\",\"icon_image_path\":\"/none.png\"}");
        GameObject card = new GameObject("moreGame");
        Transform a = Parts.Child(card, "info1").transform, b = Parts.Child(card, "info2").transform;
        b.localPosition = new Vector3(0, -40, 0);
        MoreGameComponent comp = card.AddComponent<MoreGameComponent>();
        void Set(string f, object v) => typeof(MoreGameComponent).GetField(f, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(comp, v);
        Set("_lableList", new System.Collections.Generic.List<Transform> { a, b });
        Set("_speed", 100f);
        Set("_topLimitY", 50f);
        Set("_resetPosY", -50f);
        Set("_stayTime", 1f);
        Parts.Wire<MoreGameComponent>(card, true);
        GameRun.Frames(1);
        Assert.Equal("Gamma", ((UILabel)typeof(MoreGameComponent).GetField("_title", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(comp)).text);

        float start = a.localPosition.y;
        EngineLoop.Step(0.2f);
        Assert.Equal(start + 20, a.localPosition.y, 3);
        while (a.localPosition.y > start - 1) EngineLoop.Step(0.2f);
        Assert.Equal(-50f, a.localPosition.y);
        float held = b.localPosition.y;
        EngineLoop.Step(0.5f);
        Assert.Equal(held, b.localPosition.y);
        EngineLoop.Step(0.6f);
        EngineLoop.Step(0.2f);
        Assert.True(b.localPosition.y > held);

        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
        comp.OnClick();
        Assert.Contains(AndroidJavaObject.Calls, c => c.method == "clickResultCard" && ((string)c.args[0]).Contains("\"title\":\"Gamma\""));
    }
}
