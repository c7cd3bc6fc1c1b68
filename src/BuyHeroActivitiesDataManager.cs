/*
 * Holds the state of a timed offer to buy one hero. AnalysisNetData reads the server status into
 * IsOpen, ProductCode and a seconds counter, starts a once-per-second countdown and may open the
 * offer window on its own. Every write to IsOpen raises eEventBuyHeroActivities_Over. Each
 * countdown tick raises eEventBuyHeroActivities_RefreshTime so an open panel can redraw
 * FormatTime. BuySuccess closes the offer and reports the purchase.
 */
using System;
using UnityEngine;

/// <summary>
/// 购买英雄活动管理器
/// </summary>
public class BuyHeroActivitiesDataManager : Singleton<BuyHeroActivitiesDataManager>
{
    /// <summary>
    /// 是否自主触发打开
    /// </summary>
    public bool IsInitiative = false;

    public int HeroID = 153;

    public string ProductCode = "nyear_hero_1";

    /// <summary>
    /// 道具价格描述
    /// </summary>
    public string Price;

    /// <summary>
    /// 是否显示
    /// </summary>
    public bool IsOpen
    {
        get { return _isOpen; }
        // The event fires on every assignment, even when the value does not change, so listeners
        // can get several close events in a row, for example from BuySuccess and then from the
        // panel's OnBuySuccess.
        set { _isOpen = value; EventDispatcher.instance.InvokeEvent(EventNameList.eEventBuyHeroActivities_Over, null); }
    }

    /// <summary>
    /// 活动倒计时
    /// </summary>
    private long _countDownTime = 0;

    /// <summary>
    /// 活动日是否提示过
    /// </summary>
    private bool _isShowToday = false;

    private bool _isOpen = false;

    public static void DebugLog(string tag, string str)
    {
        Debug.LogFormat("BUY_HERO_DEBUG {0} --- {1}", tag, str);
    }

    /// <summary>
    /// 解析网络数据
    /// </summary>
    /// <param name="netData"></param>
    public void AnalysisNetData(RecvUserDataContent netData)
    {
        DebugLog("limitHeroStatus", netData.limitHeroStatus.ToString());
        switch ((BuyHeroActivitiesStatus)netData.limitHeroStatus)
        {
            case BuyHeroActivitiesStatus.Bought:
                IsOpen = false;
                break;
            case BuyHeroActivitiesStatus.Expired:
                IsOpen = false;
                break;
            case BuyHeroActivitiesStatus.Close:
                IsOpen = false;
                break;
            case BuyHeroActivitiesStatus.Open:
                DebugLog("limitHeroToday", netData.limitHeroToday.ToString());
                DebugLog("limitHeroProductCode", netData.limitHeroProductCode.ToString());
                DebugLog("limitHeroRemainSecond", netData.limitHeroRemainSecond.ToString());
                // A zero today flag from the server means the window has not been shown today, so
                // the window is opened automatically below.
                _isShowToday = netData.limitHeroToday == 0;
                ProductCode = netData.limitHeroProductCode;
                _countDownTime = netData.limitHeroRemainSecond;
                // The offer counts as open only while seconds remain. With 0 or less it is closed,
                // and StartCountDown returns without starting a timer.
                IsOpen = _countDownTime > 0;
                StartCountDown();
                // 是否自动打开窗口
                if (_isShowToday && IsOpen)
                {
                    IsInitiative = false;
                    UIManager.CreateUI(UIType.UI_BuyHeroActivities);
                }
                break;
            default:
                break;
        }
        DebugLog("IsOpen", IsOpen.ToString());
    }

    /// <summary>
    /// 转换倒计时格式
    /// </summary>
    /// <returns></returns>
    public string FormatTime()
    {
        TimeSpan ts = TimeSpan.FromSeconds(_countDownTime);
        // Days are folded into hours so long offers still read correctly: 90061 seconds is 1 day
        // 1h 1m 1s and prints as 25h:01m:01s.
        return string.Format("{0:D2}h:{1:D2}m:{2:D2}s", ts.Hours + ts.Days * 24, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// 开始倒计时
    /// </summary>
    public void StartCountDown()
    {
        if (!IsOpen)
            return;
        // Cancelling first keeps repeated calls, such as a second server update, from running two
        // timers that would each subtract a second.
        CancelInvoke("CountDown");
        InvokeRepeating("CountDown", 0, 1);
    }

    /// <summary>
    /// 购买成功
    /// </summary>
    public void BuySuccess()
    {
        IsOpen = false;
        LorvelixUtils.ReportHaveHeroNew(HeroID);
        LorvelixUtils.ReportBuyHeroActivities(LorvelixUtils.BuyHeroActivitiesAction.BuySuccess);
        EventDispatcher.instance.InvokeEvent(EventNameList.eEventBuyHeroActivities_BuySuccsee, null);
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    private void CountDown()
    {
        // With a zero start delay the first tick runs at once, so a remaining 5 becomes 4 right
        // away. Reaching exactly 0 stops the timer and closes the offer.
        _countDownTime--;
        if (_countDownTime == 0)
        {
            CancelInvoke("CountDown");
            IsOpen = false;
        }
        EventDispatcher.instance.InvokeEvent(EventNameList.eEventBuyHeroActivities_RefreshTime, null);
    }
}
