/*
 * Runs the qualifying hero select screen during matchmaking. It builds one hero cell per unlocked
 * skin from QualifyingSelectProxy, records the clicked cell's skin as the player's choice, shows
 * members in the player icon slots and drives a countdown. Closing, by button or Escape, opens a
 * confirm dialog whose non-zero button asks the server to cancel the match; a cancel notice from
 * another member pops this UI. The close button appears after a configured delay, which
 * StopShowCloseButton can suppress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Qualifying;

public class QualifyingSelectPanelComponent : MonoBehaviour
{
    [SerializeField]
    [Tooltip("英雄Icon")]
    private GameObject _heroCellPrefab;

    [SerializeField]
    [Tooltip("英雄Icon Root")]
    private GameObject _heroCellRoot;

    [SerializeField]
    [Tooltip("关闭按钮")]
    private GameObject _closeNode;

    [SerializeField]
    [Tooltip("UIScrollView")]
    private UIScrollView _scrollView;

    [Tooltip("倒计时节点")]
    [SerializeField]
    private GameObject _timeNode;

    [Tooltip("静态时间文字")]
    [SerializeField]
    private UILabel _timeStatic;

    [SerializeField]
    [Tooltip("动画时间文字")]
    private UILabel _timeAnimation;
    
    [Tooltip("匹配中")]
    [SerializeField]
    private UILabel _matching;

    [Tooltip("玩家Icon列表")]
    [SerializeField]
    private List<QualifyingSelectPlayerIconlComponent> _playerIconList;

    private QualifyingSelectProxy _qualifyingSelectProxy;

    private QualifyingHeroCellComponent _lastClickHeroCell;

    /// <summary>
    /// Keyed by config id so RefreshPlayerIcon can turn a member's skinId into a skin config.
    /// </summary>
    private Dictionary<int, SkinItemConfig> staticHeroList = new Dictionary<int, SkinItemConfig>();

    private bool _isCountDown;

    private const int _countDownTime = 0;

    // Use this for initialization
    void Start()
    {
        //英雄数据
        List<SkinItemConfig> skinConfigItem = ConditionManager.Instance.getSkinConfigItem();
        for (int i = 0; i < skinConfigItem.Count; i++)
        {
            // Dictionary.Add throws if two configs share an id.
            staticHeroList.Add(skinConfigItem[i].id, skinConfigItem[i]);
        }

        QualifyingNetManager.Instance.CancelMatchTeamHandle += S2C_CancelMatchTeam;
        // The proxy must exist before RefreshUnlockHero, which reads its unlocked list.
        _qualifyingSelectProxy = new QualifyingSelectProxy();
        RefreshUnlockHero();
        Invoke("ShowCloseButton", QualifyingConfig.ShowCloseButtonCountDown);
    }

    void OnDestroy()
    {
        QualifyingNetManager.Instance.CancelMatchTeamHandle -= S2C_CancelMatchTeam;
        _qualifyingSelectProxy = null;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickClose();
        }
    }

    public void StopShowCloseButton()
    {
        // Cancelling the pending Invoke keeps the delayed ShowCloseButton from bringing the button
        // back.
        CancelInvoke("ShowCloseButton");
        _closeNode.SetActive(false);
    }

    public void RefreshPlayerIcon(List<QualifyingNetConfig.MembersData> dataLis)
    {
        for(int i = 0; i < _playerIconList.Count; i++)
        {
            QualifyingSelectPlayerIconlComponent curPlayerIcon = _playerIconList[i];
            // Slots beyond the member count are reset to the icon for id 0 and an empty name.
            if (i < dataLis.Count)
            {
                QualifyingNetConfig.MembersData curData = dataLis[i];
                // The local player's slot uses the local skin, nickname and isMe variant; other
                // members are looked up by skinId in staticHeroList, and an unknown skinId leaves
                // that slot unchanged.
                if (curData.userId == UserDataManager.Instance.UserId)
                {
                    curPlayerIcon.RefreshShow(Utils.GetHeroIconName(UserDataManager.Instance.GetSkinResID()), UserDataManager.Instance.NickName, true);
                }
                else
                {
                    SkinItemConfig curSkinItemConfig = null;
                    if (staticHeroList.TryGetValue(curData.skinId, out curSkinItemConfig))
                    {
                        curPlayerIcon.RefreshShow(Utils.GetHeroIconName(curSkinItemConfig.skinId), curData.nickName);
                    }
                }
            }
            else
            {
                curPlayerIcon.RefreshShow(Utils.GetHeroIconName(0), string.Empty);
            }
        }
    }

    private void S2C_CancelMatchTeam(QualifyingNetConfig.CancelMatchTeamBase netData)
    {
        // Only a cancel started by another member pops the UI here.
        if (netData.data.operatorType == (int)QualifyingNetConfig.QualifyingOperatorType.OTHER)
        {
            UIManager.PopUI();
        }
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void OnClickClose()
    {
        UIClass teamTips = UIManager.CreateUI(UIType.UI_TeamSelectTips);
        TeamTipsSelected teamTipsSelected = teamTips.obj.GetComponent<TeamTipsSelected>();
        teamTipsSelected.setTips(2);
        teamTipsSelected.setButtonCallback(delegate (int mode, int button) {
            // Button 0 closes nothing and sends nothing; any other button sends the cancel
            // request.
            if (button == 0)
            {
                return;
            }
            else
            {
                QualifyingNetManager.Instance.C2S_CancelMatchTeam(QualifyingNetConfig.QualifyingOperatorType.EXIST);
            }
        });
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    public void RefreshCountDown(int time)
    {
        // Sets the counter directly from outside; unlike StartCountDown, it starts no coroutine.
        if(_matching.gameObject.activeInHierarchy)
        {
            _matching.gameObject.SetActive(false);
        }

        if(_timeNode.activeInHierarchy == false)
        {
            _timeNode.SetActive(true);
        }
        _timeStatic.text = time.ToString();
        _timeAnimation.text = time.ToString();
    }

    public void StartCountDown(int time)
    {
        // Ignored while a countdown runs; _isCountDown clears only when the coroutine reaches its
        // end.
        if(_isCountDown == true)
        {
            return;
        }
        _isCountDown = true;
        _matching.gameObject.SetActive(false);
        // Stops every coroutine on this component, not just an earlier countdown.
        StopAllCoroutines();
        StartCoroutine(CountDown(time));
    }

    IEnumerator CountDown(int time)
    {
        _timeNode.SetActive(true);
        // Starts at time - 1: e.g. time 5 shows 4, 3, 2, 1, 0 one second apart, then turns on
        // loading after the last wait. A time of 0 or less shows nothing and goes straight to
        // loading.
        int count = time - 1;
        while (count >= 0)
        {
            _timeStatic.text = count.ToString();
            _timeAnimation.text = count.ToString();
            // Mirrors the current value into QualifyingDataManager.
            QualifyingDataManager.Instance.CountDownTime = count;
            yield return new WaitForSeconds(1f);
            count--;
        }
        _isCountDown = false;
        UIManager.showLoading(true);
        yield return null;
    }

    /// <summary>
    /// 点击英雄头像
    /// </summary>
    /// <param name="heroCell"></param>
    private void OnClickHeroCell(GameObject heroCell)
    {
        QualifyingHeroCellComponent qualifyingHeroCellComponent = heroCell.GetComponent<QualifyingHeroCellComponent>();
        if (qualifyingHeroCellComponent == null)
        {
            return;
        }
        if (_lastClickHeroCell != null)
        {
            // Keeps only one cell marked as selected at a time.
            _lastClickHeroCell.SetIsSeleted(false);
        }
        qualifyingHeroCellComponent.SetIsSeleted(true);
        _lastClickHeroCell = qualifyingHeroCellComponent;
        // Both the numeric skinId and the config id are stored for the chosen skin.
        UserDataManager.Instance.SetSkinResID(int.Parse(qualifyingHeroCellComponent.HeroInfo.skinId));
        UserDataManager.Instance.setSkinId(qualifyingHeroCellComponent.HeroInfo.id);             
    }

    private void ShowCloseButton()
    {
        if (_closeNode != null)
        {
            _closeNode.SetActive(true);
        }
    }

    private void RefreshUnlockHero()
    {
        // With more than 12 unlocked heroes, cells are connected to the scroll view so dragging
        // them scrolls the list.
        bool isUseScrollView = _qualifyingSelectProxy.UnLockHeroList.Count > 12 ? true : false;
        for (int i = 0; i < _qualifyingSelectProxy.UnLockHeroList.Count; i++)
        {
            SkinItemConfig heroInfo = _qualifyingSelectProxy.UnLockHeroList[i];
            GameObject go = NGUITools.AddChild(_heroCellRoot, _heroCellPrefab);
            QualifyingHeroCellComponent curQualifyingHeroCellComponent = go.GetComponent<QualifyingHeroCellComponent>();
            // Backgrounds alternate by index: even cells get the deeper blue, odd cells the paler
            // one.
            Color bgColor = i % 2 == 0 ? new Color(0.69f, 0.81f, 1, 1f) : new Color(0.86f, 0.91f, 0.99f, 1f);
            curQualifyingHeroCellComponent.Refresh(heroInfo, bgColor);
            if(isUseScrollView == true)
            {
                curQualifyingHeroCellComponent.SetScrollViewTarget(_scrollView);
            }
            // The cell matching the saved skin id starts selected and becomes the one deselected
            // on the next click.
            if (UserDataManager.Instance.SkinId == heroInfo.id)
            {
                curQualifyingHeroCellComponent.SetIsSeleted(true);
                _lastClickHeroCell = curQualifyingHeroCellComponent;
            }
            UIEventListener.Get(go).onClick = OnClickHeroCell;
        }
    }
}
