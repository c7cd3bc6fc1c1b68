/*
 * Start-screen qualifying button. It shows the player's segment, score and progress bar, derived
 * from UserDataManager.QualifyingScore through QualifyingDataManager and QualifyingConfig. While
 * QualifyingDataManager.OpenTime is positive, it shows a per-second countdown instead of the open
 * node. Clicking asks QualifyingNetManager to create a team, and the reply arrives through
 * CreateTeamHandle, which is subscribed only while enabled. Language changes, listened for from
 * Start until destruction, redraw the segment text.
 */
using Qualifying;
using QualifyingNetConfig;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 组件：天梯开始按钮1
/// </summary>
public class QualifyingEnterComponent : MonoBehaviour
{
    [Tooltip("段位节点")]
    [SerializeField]
    private GameObject _segmenNode;

    [Tooltip("加载中节点")]
    [SerializeField]
    private GameObject _loadingNode;

    [Tooltip("开启节点")]
    [SerializeField]
    private GameObject _openNode;

    [Tooltip("倒计时节点")]
    [SerializeField]
    private GameObject _timeNode;

    [Tooltip("等待节点")]
    [SerializeField]
    private GameObject _waitNode;

    [Tooltip("倒计时文字")]
    [SerializeField]
    private UILabel _time;

    [Tooltip("段位")]
    [SerializeField]
    private UILabel _segment;

    [Tooltip("分数")]
    [SerializeField]
    private UILabel _score;

    [Tooltip("段位图标")]
    [SerializeField]
    private UISprite _segmentIcon;

    [Tooltip("积分进度条")]
    [SerializeField]
    private UISprite _sorceProgressBar;

    /// <summary>
    /// The running countdown, or null once it finishes. OnEnable uses it to tell whether a
    /// countdown was interrupted.
    /// </summary>
    private Coroutine _refreshTimeCoroutine;

    /// <summary>
    /// Raises the start event.
    /// </summary>
    private void Start()
    {
        EventDispatcher.instance.AddEventListener(EventNameList.eEventRefreshLanguage, this.OnRefreshLanguage);
        this.RefresgSegnent();
        // null stands in for the event payload, which CheckOpenTime ignores.
        this.CheckOpenTime(null);
    }

    private void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventRefreshLanguage, this.OnRefreshLanguage);
    }

    /// <summary>
    /// 点击排位赛
    /// </summary>
    public void OnClickQualifying()
    {
        GameObject netWindow = UIManager.GetUI(UIType.UI_Start);
        if (netWindow == null)
        {
            return;
        }

        LoginPanelManager manager = netWindow.GetComponent<LoginPanelManager>();
        if (manager == null)
        {
            return;
        }

        // Team creation is requested only when the login panel's name check passes.
        if (!manager.CheckInputname())
        {
            return;
        }

        QualifyingNetManager.Instance.C2S_CreateTeam();
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        //监听创建队伍
        QualifyingNetManager.Instance.CreateTeamHandle += this.S2C_CreateTeamHandle;

        //监听刷新开启时间
        EventDispatcher.instance.AddEventListener(EventNameList.eEventRefreshQualifyingOpenTime, this.CheckOpenTime);

        // Disabling the object stops its coroutines but leaves this field set, so an interrupted
        // countdown restarts here from the current OpenTime.
        if (this._refreshTimeCoroutine != null)
        {
            this.StopCoroutine(this._refreshTimeCoroutine);
            this._refreshTimeCoroutine = this.StartCoroutine(this.RefreshTime());
        }
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    private void OnDisable()
    {
        //移除监听创建队伍
        QualifyingNetManager.Instance.CreateTeamHandle -= this.S2C_CreateTeamHandle;

        //移除监听刷新开启时间
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventRefreshQualifyingOpenTime, this.CheckOpenTime);
    }

    private void RefresgSegnent()
    {
        // A score of 0 shows the loading node in place of the segment.
        if (Singleton<UserDataManager>.Instance.QualifyingScore == 0)
        {
            this._segmenNode.SetActive(false);
            this._loadingNode.SetActive(true);
        }
        else
        {
            this._segmenNode.SetActive(true);
            this._loadingNode.SetActive(false);

            // Without the rank table, the segment node is shown but its labels keep their previous
            // values.
            if (Singleton<QualifyingDataManager>.Instance.StaticRankData == null)
            {
                return;
            }

            int score = Singleton<UserDataManager>.Instance.QualifyingScore;
            QualifyingRankData segment = Singleton<QualifyingDataManager>.Instance.GetSegment(score);
            this._score.text = score.ToString();
            this._segmentIcon.spriteName = QualifyingConfig.GetSegmentIconName(segment.segment);

            this._sorceProgressBar.fillAmount = Singleton<QualifyingDataManager>.Instance.GetScoreRate(segment);
            this._sorceProgressBar.color = QualifyingConfig.GetSorceProgressBarColor(segment.segment);

            // The localized segment name is followed by the section index, for example the gold
            // text followed by "2".
            this._segment.text = Singleton<LanguageManager>.Instance.getLanguageByTID(QualifyingConfig.GetSegmentTid(segment.segment)) + segment.index.ToString();
        }
    }

    private void CheckOpenTime(object obj)
    {
        // Each call with OpenTime > 0 restarts the coroutine, so only one decrements the
        // shared OpenTime per second.
        if (Singleton<QualifyingDataManager>.Instance.OpenTime > 0)
        {
            this._openNode.SetActive(false);
            this._timeNode.SetActive(true);
            if (this._refreshTimeCoroutine != null)
            {
                this.StopCoroutine(this._refreshTimeCoroutine);
            }
            this._refreshTimeCoroutine = this.StartCoroutine(this.RefreshTime());
        }

        this.RefresgSegnent();
    }

    private IEnumerator RefreshTime()
    {
        // The label shows the value before it is decremented. With OpenTime at 3 it shows 3, 2, 1,
        // then switches to the open node about three seconds later.
        while (Singleton<QualifyingDataManager>.Instance.OpenTime > 0)
        {
            this._time.text = this.FormatTime(Singleton<QualifyingDataManager>.Instance.OpenTime);
            Singleton<QualifyingDataManager>.Instance.OpenTime -= 1;
            yield return new WaitForSeconds(1);
        }

        this._openNode.SetActive(true);
        this._timeNode.SetActive(false);
        this._refreshTimeCoroutine = null;
        yield return null;
    }

    /// <summary>
    /// Raises the refresh language event.
    /// </summary>
    /// <param name="obj"></param>
    private void OnRefreshLanguage(object obj)
    {
        this.RefresgSegnent();
    }

    private string FormatTime(long time)
    {
        // Splits seconds into fields, so 90061 gives "01d01h:01m:01s".
        TimeSpan ts = TimeSpan.FromSeconds(time);
        return string.Format("{0:D2}d{1:D2}h:{2:D2}m:{3:D2}s", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
    }

    /// <summary>
    /// Raises the create team handle event.
    /// </summary>
    /// <param name="netData">Net data.</param>
    private void S2C_CreateTeamHandle(CreateTeamBase netData)
    {
        // Each reply creates the ready panel and fills its player icons from the team members.
        Prefabs.UI.QualifyingReadyPanelComponent component = UIManager.CreateUI(UIType.UI_QualifyingReady).obj.GetComponent<Prefabs.UI.QualifyingReadyPanelComponent>();

        //刷新所有队伍信息
        component.RefreshPlayerIcon(netData.data.members);
    }
}
