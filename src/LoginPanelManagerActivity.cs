using System;
using System.Collections;
using UnityEngine;
using LitJson;

/// <summary>
/// The home screen's time-limited battle card and battle-royale buttons.
/// </summary>
public partial class LoginPanelManager
{
    /// <summary>
    /// Cloud section of the time-limited battle: {"open":1, "start_time":s, "end_time":s,
    /// "battle_time":n}, times in seconds since 1970.
    /// </summary>
    private const string sectionTimeBattle = "section_time_battle";

    /// <summary>
    /// Reads the time-limited battle from the cloud settings and sets the card for it. Without
    /// settings the card stays locked and says it is coming; activityUpdate then moves an open
    /// activity from countdown to playable to locked as the times pass.
    /// </summary>
    private void checkTimeBattle()
    {
        _activityIsOpen = false;
        _hasCloudData = false;
        string data = DeviceHelper.getCloudData(2, sectionTimeBattle);
        if (!string.IsNullOrEmpty(data) && JsonCheck.IsJson(data))
        {
            JsonData json = JsonMapper.ToObject(data);
            IDictionary dic = json;
            if (dic.Contains("start_time") && dic.Contains("end_time"))
            {
                DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                _startDateTime = dt1970.AddSeconds(long.Parse(json["start_time"].ToString()));
                _endDateTime = dt1970.AddSeconds(long.Parse(json["end_time"].ToString()));
                _activityBattleTime = dic.Contains("battle_time") ? int.Parse(json["battle_time"].ToString()) : 0;
                _hasCloudData = true;
                _activityIsOpen = !dic.Contains("open") || int.Parse(json["open"].ToString()) > 0;
            }
        }

        bool waiting = _activityIsOpen && DateTime.Now < _startDateTime;
        bool playing = _activityIsOpen && DateTime.Now >= _startDateTime && DateTime.Now < _endDateTime;
        if (timeActivityLock)
        {
            timeActivityLock.gameObject.SetActive(!waiting && !playing);
        }
        if (timeActivityTime)
        {
            timeActivityTime.gameObject.SetActive(waiting);
        }
        if (timeActivityBtn)
        {
            timeActivityBtn.gameObject.SetActive(playing);
        }
        if (timeBg && timeBg.GetComponent<UIButton>())
        {
            timeBg.GetComponent<UIButton>().enabled = playing;
        }
        resetTimeActivityLanguage();
    }

    /// <summary>
    /// Shows the battle-royale start buttons, the wait button while the account syncs, or the
    /// cooldown button while TempNetData counts down.
    /// </summary>
    private void onUpdateBattleRoyaleUI(object data)
    {
        bool cooling = Singleton<TempNetData>.Instance.BattleRoyaleCDTime > 0f;
        bool syncing = !cooling && Singleton<UserDataManager>.Instance.getUserSynchroizedType() == UserSynchroizedType.SynchronizedIng;
        bool canStart = !cooling && !syncing;
        if (m_btnBattleRoyaleStart)
        {
            m_btnBattleRoyaleStart.gameObject.SetActive(canStart);
        }
        if (m_btnBigBattleRoyaleStart)
        {
            m_btnBigBattleRoyaleStart.gameObject.SetActive(canStart);
        }
        if (m_btnBattleRoyaleWait)
        {
            m_btnBattleRoyaleWait.gameObject.SetActive(syncing);
        }
        if (m_btnBattleRoyaleTime)
        {
            m_btnBattleRoyaleTime.gameObject.SetActive(cooling);
        }
    }
}
