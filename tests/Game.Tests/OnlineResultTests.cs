using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class OnlineResultTests : IDisposable
{
    public void Dispose() { GameServer.Server.Settings.Remove("battleDayLimit"); Online.Close(); }

    // A quick match at the given level that the player quits: the quit, the result upload, then the result screen.
    static GameOverpanelManager QuitAt(int level, Action beforeQuit = null)
    {
        Online.QuickMatch();
        Parts.Panel<GameOverpanelManager>("UIPanels/GameOverPanel");
        typeof(LevelManager).GetField("currentLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(LevelManager.Instance, level);
        beforeQuit?.Invoke();
        Online.Quit();
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_GameOver);
        Assert.Equal(UIType.UI_GameOver, UIManager.GetStackTopUIType());
        GameRun.Frames(2);
        return ResultKit.Shown<GameOverpanelManager>();
    }

    // Online coins by level: 10 a level to 6, then 5 a level + 20, 2 a level + 56, 1 a level + 75.
    [Theory]
    [InlineData(1, 0)]
    [InlineData(7, 55)]
    [InlineData(13, 82)]
    [InlineData(25, 100)]
    public void TheUploadPaysTheLevelRewardShownOnTheResult(int level, int coins)
    {
        int before = 0;
        GameOverpanelManager panel = QuitAt(level, () => before = UserDataManager.Instance.CoinNum);
        Assert.Equal("+" + coins, panel.reward.text);
        Assert.Equal(before + coins, UserDataManager.Instance.CoinNum);
        Assert.True(panel.m_btnInfo.gameObject.activeSelf);
    }

    [Fact]
    public void AtTheDayLimitTheRewardIsNoneAndTheLimitNoticeShows()
    {
        GameServer.Server.Settings["battleDayLimit"] = 0;
        GameOverpanelManager panel = QuitAt(25);
        Assert.Equal("+0", panel.reward.text);
        Assert.True(BattleManager.Instance.OverLimit);
        Assert.True(panel.m_btnMaxInfo.gameObject.activeSelf);
        Assert.False(panel.m_btnInfo.gameObject.activeSelf);
        Assert.True(panel.m_labelOverLimit.gameObject.activeSelf);
    }

    // The network lost before the quit (the result opens at once, before any reply), or a reply the server refuses:
    // the result opens without coins.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WithoutTheServersRewardTheResultShowsNoCoins(bool offline)
    {
        int coins = 0;
        GameOverpanelManager panel = QuitAt(25, () =>
        {
            coins = UserDataManager.Instance.CoinNum;
            if (offline) AndroidJavaObject.Answer = (c, m, a) => m == "getNetworkState" ? (object)0 : null;
            else UserDataManager.Instance.UserId = 424242;
        });
        Assert.False(panel.reward.gameObject.activeSelf);
        // Offline, BattleEnd still sends the upload after opening the screen, so only the refused reply keeps the coins.
        if (!offline) Assert.Equal(coins, UserDataManager.Instance.CoinNum);
    }
}
