/*
 * Covers the revive panel's three ways out after the player dies in an offline match: paying
 * diamonds to go on, a missing reward video followed by the countdown, and giving up. Each test
 * starts from the home screen and builds the dead state with Die, then checks the panel, the game
 * flag and the saved values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ReviveTests
{
    // An offline match at level 2 whose player has just died: the revive panel is on top, with the
    // panel's script and buttons as its prefab holds them.
    static UIRelivePanel Die()
    {
        MatchKit.StartOffline();
        // Adding the exp at index 1 of the exp list is what puts the player at level 2, which the
        // diamond test later checks survives the revive.
        LevelManager.Instance.addExp(LevelManager.Instance.m_expList[1]);
        GameValues.Instance.player.GetComponent<HPController>().reduceHP(10000);
        // Four steps of 0.6 s let the death play out before the panel is expected on top of the
        // stack.
        for (int i = 0; i < 4; i++) EngineLoop.Step(0.6f);
        GameRun.Frames(1);
        Assert.Equal(UIType.UI_RelivePanel, UIManager.GetStackTopUIType());
        UIRelivePanel panel = Parts.Wire<UIRelivePanel>(UIManager.m_stack.Peek().obj);
        // The buttons get their click handlers here by name, so UICamera.Click reaches
        // onClickReliveBtn and onClickAdVideBtn.
        panel.m_btnRelive2.onClick.Add(new EventDelegate(panel, "onClickReliveBtn"));
        panel.m_btnFreeRelive.onClick.Add(new EventDelegate(panel, "onClickAdVideBtn"));
        GameRun.Frames(1);
        return panel;
    }

    [Fact]
    public void DiamondsReviveThePlayerInTheSameMatch()
    {
        MatchKit.Home();
        UserDataManager.Instance.DiamondNum = 50;
        // The balance is synced and given frames to settle, so the diamonds read next match what
        // the revive will spend from.
        UserDataManager.Instance.checkAccountSync(null);
        GameRun.Frames(20);
        int diamonds = UserDataManager.Instance.DiamondNum, price = TempNetData.Instance.getRelivePriceByIndex();
        UIRelivePanel panel = Die();
        UICamera.Click(panel.m_btnRelive2.gameObject);
        GameRun.Frames(20);
        Assert.Equal(diamonds - price, UserDataManager.Instance.DiamondNum);
        Assert.False(GameValues.Instance.player.GetComponent<PlayerEvent>().getIsDead());
        Assert.True(TempNetData.Instance.isInGame);
        Assert.Equal(2, LevelManager.Instance.getLevel());
        Assert.Equal(LevelManager.Instance.totalCount, GameValues.Instance.m_skillController.totalCount);
        Assert.DoesNotContain(UIManager.m_stack, u => u.type == UIType.UI_RelivePanel);
    }

    [Fact]
    public void WithoutAVideoThePanelStaysAndTheCountdownEndsTheGame()
    {
        MatchKit.Home();
        UIRelivePanel panel = Die();
        UICamera.Click(panel.m_btnFreeRelive.gameObject);
        EngineLoop.Step(1f);
        GameRun.Frames(2);
        Assert.Equal(UIType.UI_RelivePanel, UIManager.GetStackTopUIType());
        // With no video shown, the panel is sent OnApplicationPause(false), and the 10 s step then
        // runs its countdown down to the end of the game.
        panel.SendMessage("OnApplicationPause", false);
        EngineLoop.Step(10f);
        GameRun.Frames(20);
        Assert.DoesNotContain(UIManager.m_stack, u => u.type == UIType.UI_RelivePanel);
        Assert.False(TempNetData.Instance.isInGame);
    }

    [Fact]
    public void GivingUpEndsTheGameWithTheScoreSaved()
    {
        MatchKit.Home();
        UIRelivePanel panel = Die();
        int score = LevelManager.Instance.totalCount;
        panel.onClickCloseBtn();
        GameRun.Frames(20);
        Assert.DoesNotContain(UIManager.m_stack, u => u.type == UIType.UI_RelivePanel);
        Assert.False(TempNetData.Instance.isInGame);
        // Giving up stores the match's total count as the offline best score.
        Assert.Equal(score, UserDataManager.Instance.getAIBestScore());
    }
}
