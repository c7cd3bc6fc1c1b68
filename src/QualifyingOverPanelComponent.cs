/*
 * Fills the qualifying match result screen: win or loss title, kill counts, score change, coins,
 * rank segment, player icons, a coin-limit indicator and an optional promotion card. The caller
 * drives it through the public Refresh methods, which each update a separate part of the screen
 * and read state from singleton managers such as QualifyingDataManager, UserDataManager and
 * BattleManager. A reward-info tip opens on button click and closes on the next touch event,
 * tracked by _isShowTips. The back-home button clears battle and rank state and returns to the
 * start screen.
 */
using LitJson;
using Qualifying;
using System;
using System.Collections.Generic;
using UnityEngine;

public class QualifyingOverPanelComponent : MonoBehaviour
{
    [Tooltip("标题")]
    [SerializeField]
    private UILabel _title;

    [Tooltip("玩家Icon列表")]
    [SerializeField]
    private List<QualifyingOverPlayerIconComponent> _playerIconList;

    [Tooltip("团队杀敌数")]
    [SerializeField]
    private UILabel _teamKilledNumber;

    [Tooltip("我的杀敌数")]
    [SerializeField]
    private UILabel _myKilledNumber;

    [Tooltip("积分变化")]
    [SerializeField]
    private UILabel _sorceChange;

    [Tooltip("积分")]
    [SerializeField]
    private UILabel _sorce;

    [Tooltip("金币")]
    [SerializeField]
    private UILabel _money;

    [Tooltip("段位图标")]
    [SerializeField]
    private UISprite _segmentIcon;

    [Tooltip("积分进度条")]
    [SerializeField]
    private UISprite _sorceProgressBar;

    [Tooltip("段位")]
    [SerializeField]
    private UILabel _segment;

    [Tooltip("段位")]
    [SerializeField]
    private MoreGameComponent _moreGameComponent;

    [Tooltip("金币节点")]
    [SerializeField]
    private GameObject _goldNode;

    [Tooltip("宝石节点")]
    [SerializeField]
    private GameObject _DiamondNode;

    [Tooltip("返回首页节点")]
    [SerializeField]
    private GameObject _backNode;

    [Tooltip("再来一局")]
    [SerializeField]
    private GameObject _againNode;

    [Tooltip("奖励信息按钮节点")]
    [SerializeField]
    private GameObject _rewardInfoButtonNode;

    [Tooltip("最大奖励信息按钮节点")]
    [SerializeField]
    private GameObject _rewardMaxInfoButtonNode;

    [Tooltip("奖励信息")]
    [SerializeField]
    private GameObject _rewardInfoNode;

    [Tooltip("段位特效")]
    [SerializeField]
    private GameObject _segmentParticle;

    [Tooltip("分数变化节点")]
    [SerializeField]
    private GameObject _scoreChangeNode;

    [Tooltip("段位节点")]
    [SerializeField]
    private GameObject _segmentNode;

    [Tooltip("loading节点")]
    [SerializeField]
    private GameObject _loadingNode;

    [Tooltip("金币信息节点")]
    [SerializeField]
    private GameObject _glodInfoNode;

    [Tooltip("最大金币信息节点")]
    [SerializeField]
    private GameObject _glodMaxInfoNode;

    [Tooltip("当前金币")]
    [SerializeField]
    private UILabel _curLable;

    [Tooltip("最大金币")]
    [SerializeField]
    private UILabel _maxLabel;

    /// <summary>
    /// Mirrors whether the reward-info node is shown; change it only through SetVisibleTips.
    /// </summary>
    private bool _isShowTips;

    private void Start()
    {
        // Registered here and removed in OnDestroy, so a destroyed panel no longer receives touch
        // events.
        EventDispatcher.instance.AddEventListener(EventNameList.eEventOnTouch, OnTouch);
    }

    private void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventOnTouch, OnTouch);
    }

    private void OnTouch(object data)
    {
        // The touch event carries no position, so any touch anywhere closes an open tip.
        if (_isShowTips)
        {
            SetVisibleTips(false);
        }
    }

    #region ui callbacks
    public void OnClickBackHome()
    {
        Singleton<RankManager>.Instance.clearAllView();
        Singleton<BattleManager>.Instance.resetReward();
        Singleton<AudioManager>.Instance.playButton();
        UIManager.PopAll();
        UIManager.CreateUI(UIType.UI_Start);
        Singleton<AdsManager>.Instance.showOpenScreenAds(Common.ADvertiseType.GAMEOVER);
        // Resets the qualifying client status after the UI stack has been replaced with the start
        // screen.
        Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.NONE;
    }

    public void OnClickRewardInfo()
    {
        SetVisibleTips(true);
    }

    public void OnClickRewardMaxInfo()
    {
        SetVisibleTips(true);
    }
    #endregion

    #region function
    public void RefreshPanel(bool isLoading, bool isWin, int teamKilledNumber, int myKilledNumber, int sorceChange, int money)
    {
        // When loading is true, the score, segment and loading nodes keep their current
        // visibility; only the texts below are updated.
        if (!isLoading)
        {
            _scoreChangeNode.SetActive(true);
            _segmentNode.SetActive(true);
            _loadingNode.SetActive(false);
        }
        _title.text = isWin ? "WIN" : "LOSE";
        this._teamKilledNumber.text = teamKilledNumber.ToString();
        this._myKilledNumber.text = myKilledNumber.ToString();
        this._sorceChange.text = sorceChange.ToString();
        this._money.text = money.ToString();
    }

    /// <summary>
    /// 刷新段位信息
    /// </summary>
    /// <param name="newScore"></param>
    public void RefreshSegment(int newScore)
    {
        // A score of zero or less leaves the whole segment display unchanged.
        if (newScore <= 0)
        {
            return;
        }

        QualifyingRankData newData = Singleton<QualifyingDataManager>.Instance.GetSegment(newScore);
        this._sorce.text = newScore.ToString();
        this._segmentIcon.spriteName = QualifyingConfig.GetSegmentIconName(newData.segment);
        this._segment.text = Singleton<LanguageManager>.Instance.getLanguageByTID(QualifyingConfig.GetSegmentTid(newData.segment)) + newData.index.ToString();
        this._sorceProgressBar.fillAmount = Singleton<QualifyingDataManager>.Instance.GetScoreRate(newData);
        this._sorceProgressBar.color = QualifyingConfig.GetSorceProgressBarColor(newData.segment);

        // The stored score is compared as the previous score, so the particle shows only if this
        // runs before QualifyingScore is updated to the new value.
        if (Singleton<UserDataManager>.Instance.QualifyingScore <= 0)
        {
            return;
        }

        QualifyingRankData oldData = Singleton<QualifyingDataManager>.Instance.GetSegment(Singleton<UserDataManager>.Instance.QualifyingScore);
        // Compares only the segment value, not the index, so a rise in index within the same
        // segment shows no particle.
        if (newData.segment > oldData.segment)
        {
            this._segmentParticle.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新更多游戏
    /// </summary>
    public void RefreshMoreGame()
    {
        if (this._moreGameComponent == null)
        {
            return;
        }

        string resultInnerCardData = DeviceHelper.getResultInnerCardData();
        if (resultInnerCardData == null)
        {
            QualifyingNetManager.Instance.DebugLog("RefreshMoreGame", "getResultInnerCardData is null");
            return;
        }

        innerPushGameData result = JsonMapper.ToObject<innerPushGameData>(resultInnerCardData);
        if (result == null)
        {
            return;
        }

        // The card stays hidden if the promoted app is already installed by either check.
        if (DeviceHelper.isAppExsit(result.pkg_name) || DeviceHelper.isApplicationExsit(result.getJsonString()))
        {
            return;
        }

        this._moreGameComponent.gameObject.SetActive(true);
        // Activating the object also runs MoreGameComponent.Start, which refreshes the card again
        // from the same device data.
        this._moreGameComponent.Refresh(result);
    }

    /// <summary>
    /// 刷新玩家Icon
    /// </summary>
    public void RefreshPlayerIcon(List<ScoreData> myScoreDataLists)
    {
        // Moves the local player's entry to slot 0 in the caller's own list; for example, [A, B,
        // Me] becomes [Me, B, A]. The loop starts at 1 because an entry already at 0 needs no
        // swap.
        for (int i = 1; i < myScoreDataLists.Count; i++)
        {
            if (myScoreDataLists[i].eid == Singleton<TempNetData>.Instance.entityId)
            {
                ScoreData curScoreData = myScoreDataLists[0];
                myScoreDataLists[0] = myScoreDataLists[i];
                myScoreDataLists[i] = curScoreData;
            }
        }

        Dictionary<int, SkinItemConfig> dictionary = new Dictionary<int, SkinItemConfig>();
        List<SkinItemConfig> infoLists = Singleton<ConditionManager>.Instance.getSkinConfigItem();
        for (int i = 0; i < infoLists.Count; i++)
        {
            // Dictionary.Add throws if two skin configs share an id.
            dictionary.Add(infoLists[i].id, infoLists[i]);
        }

        for (int i = 0; i < myScoreDataLists.Count; i++)
        {
            // Players beyond the number of icon slots are not shown.
            if (i >= _playerIconList.Count)
            {
                break;
            }
            ScoreData curScoreData = myScoreDataLists[i];
            QualifyingOverPlayerIconComponent component = _playerIconList[i];
            
            SkinItemConfig skinItemConfig = null;
            // If no skin config matches the icon id, that slot keeps its previous contents.
            if (dictionary.TryGetValue(curScoreData.icon, out skinItemConfig))
            {
                component.Refresh(Utils.GetHeroIconName(skinItemConfig.skinId), curScoreData.name, curScoreData.killed);
            }
        }
    }

    public void RefreshGlodLimit()
    {
        // The nodes and labels are set in the callback, so they change only after
        // requestIfOverLimit reports its result.
        Singleton<GameOverGiftManager>.Instance.requestIfOverLimit(delegate (bool isOverLimit)
        {
            _glodInfoNode.SetActive(!isOverLimit);
            _glodMaxInfoNode.SetActive(isOverLimit);
            _curLable.text = Singleton<BattleManager>.Instance.TodayTotalReward.ToString();
            _maxLabel.text = "/" + Singleton<BattleManager>.Instance.RewardMax.ToString();
        });
    }

    private void SetVisibleTips(bool isVisible)
    {
        _isShowTips = isVisible;
        _rewardInfoNode.SetActive(isVisible);
    }
    #endregion
}
