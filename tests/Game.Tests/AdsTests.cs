using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Helpers for the notice, ads and share tests: a boot with the plug-in's answers the test picks, the
// least of a panel prefab that its script looks up, and waits for the server's replies.
static class PfKit
{
    // Boots a fresh install on a connected phone; answers maps plug-in methods to what they return.
    public static Dictionary<string, object> Answers;

    public static void Boot(params (string method, object value)[] answers)
    {
        Dictionary<string, object> map = Answers = answers.ToDictionary(a => a.method, a => a.value);
        if (!map.ContainsKey("getNetworkState")) map["getNetworkState"] = 1;
        AndroidJavaObject.Answer = (c, m, a) => map.TryGetValue(m, out object v) ? v : null;
        NetForNotice.Instance.isStart = true;
        GameRun.Boot();
        Until(() => UserDataManager.Instance.getUserSynchroizedType() == UserSynchroizedType.SynchronizedFinish);
        lock (AndroidJavaObject.Calls) AndroidJavaObject.Calls.Clear();
    }

    public static void Reset()
    {
        AndroidJavaObject.Answer = null;
        GameServer.Server.Settings.Remove("noticeTabs");
        GameServer.Server.Settings.Remove("updateTips");
        GameServer.Server.Settings["noticeRewards"] = new System.Text.Json.Nodes.JsonObject();
    }

    // The script on the placeholder prefab the game loads (or on a new prefab asset), its widgets wired.
    public static T Prefab<T>(string path) where T : MonoBehaviour =>
        Parts.Wire<T>(path != null ? Resources.Load(path) as GameObject : EngineLoop.MakePrefab(new GameObject(typeof(T).Name)));

    public static void Wire(UIButton button, MonoBehaviour target, string method)
    {
        button.onClick.Add(new EventDelegate(target, method));
    }

    // The home screen's script, present for those who look it up; its own Start needs the whole
    // home prefab, so it stays disabled.
    public static LoginPanelManager Home()
    {
        LoginPanelManager home = UIManager.GetUI(UIType.UI_Start).AddComponent<LoginPanelManager>();
        home.enabled = false;
        return home;
    }

    // Runs frames until the condition holds (the server answers on its own threads).
    public static void Until(Func<bool> done, int frames = 400)
    {
        for (int i = 0; i < frames && !done(); i++) GameRun.Frames(1);
        Assert.True(done());
    }

    public static bool Called(string method) { lock (AndroidJavaObject.Calls) return AndroidJavaObject.Calls.Any(c => c.method == method); }
}

public class AdsTests : IDisposable
{
    public void Dispose() { PfKit.Reset(); }

    static UIFreeAdPanel OpenFreeAdPanel()
    {
        UIFreeAdPanel prefab = PfKit.Prefab<UIFreeAdPanel>("UIPanels/AdPanel");
        Parts.Child(prefab.actWidget.gameObject, "Number", typeof(UILabel));
        PfKit.Wire(prefab.playBtn, prefab, "OnPlayBtnClick");
        PfKit.Home().OnFreeAdButton();
        GameRun.Frames(1);
        return UIManager.GetUI(UIType.UI_FreeAd).GetComponent<UIFreeAdPanel>();
    }

    [Fact]
    public void WatchedFreeVideoPaysTheCoinsAndCountsDown()
    {
        PfKit.Boot(("canShowEvrozoVideo", true), ("showEvrozoVideo", true));
        int coins = UserDataManager.Instance.CoinNum;
        UIFreeAdPanel panel = OpenFreeAdPanel();
        Assert.True(UICamera.Click(panel.playBtn.gameObject));
        Assert.True(PfKit.Called("showEvrozoVideo"));

        IronSourceEvents.InvokeRewardedVideoAdRewarded(new IronSourcePlacement("coins", 1));
        // The next reply with a coin total keeps them: the server holds them too.
        CommonHttpManager.Instance.syncCoinData();
        GameRun.Frames(2);

        Assert.Equal(coins + AdsManager.vidoRewardNum, UserDataManager.Instance.CoinNum);
        Assert.Equal(AdsManager.loginVideoMaxNum - 1, AdsManager.Instance.curVideoNum);
        Assert.Equal(AdsManager.loginVideoMaxNum - 1, NativeDataManager.Instance.GetLoginVideoCount());
        Assert.True(panel.actWidget.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(false, 5)]
    [InlineData(true, 0)]
    public void VideoButtonIsOffWithNoReadyVideoOrNoneLeftToday(bool ready, int left)
    {
        PfKit.Boot(("canShowEvrozoVideo", ready));
        AdsManager.Instance.curVideoNum = left;
        int coins = UserDataManager.Instance.CoinNum;
        UIFreeAdPanel panel = OpenFreeAdPanel();
        Assert.False(panel.playBtn.gameObject.activeSelf);
        Assert.True(panel.disableSp.gameObject.activeSelf);

        // A video the plug-in reports as failed pays nothing.
        GameValues.Instance.deviceListener.evrozoVideoComplete("fail");
        Assert.Equal(coins, UserDataManager.Instance.CoinNum);
        Assert.Equal(left, AdsManager.Instance.curVideoNum);
    }

    static void Match(long seconds)
    {
        AdsManager ads = AdsManager.Instance;
        ads.gameStart();
        FieldInfo start = typeof(AdsManager).GetField("startGameTime", BindingFlags.Instance | BindingFlags.NonPublic);
        start.SetValue(ads, (long)start.GetValue(ads) - seconds);
        ads.endGameAndCheckInsert();
    }

    [Fact]
    public void EveryThirdMatchLongerThanThirtySecondsShowsAnInterstitial()
    {
        PfKit.Boot(("adCanShow", true), ("getChanel", "oppo"));
        UserDataManager.Instance.setIsFirstGame();
        int before = AdsManager.Instance.curInsertNum;

        Match(30);
        Assert.Equal(0, AdsManager.Instance.curInsertValidNum);
        Match(31);
        Match(40);
        Assert.Equal(2, AdsManager.Instance.curInsertValidNum);
        Assert.False(PfKit.Called("showAd"));
        Match(31);
        Assert.Equal(0, AdsManager.Instance.curInsertValidNum);
        Assert.True(PfKit.Called("showAd"));
        Assert.Equal(before - 1, AdsManager.Instance.curInsertNum);
    }

    [Fact]
    public void TheFirstGameNeverCountsTowardAnInterstitial()
    {
        PfKit.Boot(("adCanShow", true), ("getChanel", "oppo"));
        Assert.True(UserDataManager.Instance.getIsFirstGame());
        Match(60);
        Assert.Equal(0, AdsManager.Instance.curInsertValidNum);
    }

    [Theory]
    [InlineData(0, 2)]
    [InlineData(1, AdsManager.loginVideoMaxNum)]
    public void DailyVideoCountIsRestoredTheSameDayAndRefilledTheNext(int daysSinceFirstStart, int expected)
    {
        PfKit.Boot();
        NativeDataManager.Instance.SetLoginVideoCount(2);
        NativeDataManager.Instance.setFistActivateDate(int.Parse(DateTime.Now.AddDays(-daysSinceFirstStart).ToString("yyyyMMdd")));
        AdsManager.Instance.initData();
        Assert.Equal(expected, AdsManager.Instance.curVideoNum);
    }
}
