using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class OnlineResultTests : IDisposable
{
    public void Dispose() { GameServer.Server.Settings.Remove("battleDayLimit"); Online.Close(); }

    // An online match at the given level ends as the room's time-over does: the result upload, then
    // the room result screen. The player (entity 1) is second by score behind entity 9.
    static void EndRoomMatch(int level)
    {
        ResultKit.Boot();
        ResultKit.Panels();
        Online.OpenSocket(EModeType.eOneUnlimited);
        typeof(LevelManager).GetField("currentLevel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(LevelManager.Instance, level);
        TempNetData.Instance.score = 300;
        Frame.Head().Hero(1, "Me", 0, 0, 100, 2, false).Mark('s', 'l').Bytes(2)
            .I32(9).Bytes(1).Name("Top").I32(500).I32(1).I32(1).Bytes(2).Name("Me").I32(300).I32(1).Send();
        GameConfigs.RoomNetTimeOver(GameConfigs.GameOverType.GameOver);
    }

    static UIRoomOverController Shown()
    {
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_RoomOver);
        Assert.Equal(UIType.UI_RoomOver, UIManager.GetStackTopUIType());
        return ResultKit.Shown<UIRoomOverController>();
    }

    // Online coins by level: 10 a level to 6, then 5 a level + 20, 2 a level + 56, 1 a level + 75.
    [Theory]
    [InlineData(1, 0)]
    [InlineData(7, 55)]
    [InlineData(13, 82)]
    [InlineData(25, 100)]
    public void TheUploadPaysTheLevelRewardShownOnTheRoomResult(int level, int coins)
    {
        EndRoomMatch(level);
        int before = UserDataManager.Instance.CoinNum;
        UIRoomOverController panel = Shown();
        Assert.Equal((coins.ToString(), "Top", "500", "2"), (panel.Label_coin_gold.text, panel.Label_MVP_name.text, panel.Label_MVP_score.text, panel.Label_my_rank.text));
        Assert.Equal((300 * AgeManager.Instance.getArenaTimes()).ToString(), panel.Label_my_score.text);
        Assert.Equal(before + coins, UserDataManager.Instance.CoinNum);
        Assert.True(panel.m_btnInfo.gameObject.activeSelf);
    }

    [Fact]
    public void AtTheDayLimitTheRewardIsNoneAndTheLimitNoticeShows()
    {
        GameServer.Server.Settings["battleDayLimit"] = 0;
        EndRoomMatch(25);
        UIRoomOverController panel = Shown();
        Assert.Equal(("0", "/ 0"), (panel.Label_coin_gold.text, panel.m_labelMaxNum.text));
        Assert.True(BattleManager.Instance.OverLimit);
        Assert.True(panel.m_btnMaxInfo.gameObject.activeSelf);
        Assert.False(panel.m_btnInfo.gameObject.activeSelf);
        Assert.True(panel.m_labelOverLimit.gameObject.activeSelf);
    }

    // Without a network the screen opens at once; a reply the server refuses opens it without coins.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void WithoutTheServersRewardTheResultShowsNoCoins(bool offline)
    {
        ResultKit.Boot();
        int coins = UserDataManager.Instance.CoinNum;
        Online.Prefabs();
        if (offline) AndroidJavaObject.Answer = (c, m, a) => m == "getNetworkState" ? (object)0 : null;
        else UserDataManager.Instance.UserId = 424242;
        ResultKit.Panels();
        GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
        GameValues.Instance.OnNet = true;
        TempNetData.Instance.entityId = 1;
        GameConfigs.RoomNetTimeOver(GameConfigs.GameOverType.GameOver);
        if (offline) Assert.Equal(UIType.UI_RoomOver, UIManager.GetStackTopUIType());
        UIRoomOverController panel = Shown();
        Assert.False(BattleManager.Instance.GetReward);
        Assert.False(panel.gold_node.activeSelf);
        Assert.Equal(LanguageManager.Instance.getLanguageByTID("tips_noreward"), panel.m_labelRewardTips.text);
        Assert.Equal(coins, UserDataManager.Instance.CoinNum);
    }
}
