/*
 * Steps the season settlement screen through a fixed sequence: last-season result, then the reward
 * chest panel, then the new-season result, then closing the UI. _nextType holds the step the next
 * OnClickNext will show, and Refesh shows a step and advances _nextType. The result steps hide the
 * next button and reveal it after _showTime seconds through StartShowNext. The reward panel calls
 * StartShowNext itself once its reward arrives. Start shows the first step with the user's global
 * rank.
 */
using UnityEngine;
using Qualifying;

public class QualifyingInfoPanelComponent : MonoBehaviour
{
    public enum SeasonType
    {
        NONE,
        LAST_SEASON,
        REWARD,
        NEW_SEASON,
    }

    [Tooltip("赛季结算")]
    [SerializeField]
    private QualifyingSeasonPanelComponent _lastSeasonPanel;

    [Tooltip("新赛季")]
    [SerializeField]
    private QualifyingSeasonPanelComponent _newSeasonPanel;

    [Tooltip("奖励领取面板")]
    [SerializeField]
    private QualifyingSeasonRewardPanelComponent _qualifyingSeasonRewardPanelComponent;

    [SerializeField]
    [Tooltip("下一步按钮")]
    private GameObject _nextButton;

    [SerializeField]
    [Tooltip("按钮显示时间")]
    private int _showTime;

    private QualifyingSeasonPanelComponent _curShowPanel;

    /// <summary>
    /// NONE means the sequence is over and the next click closes the UI.
    /// </summary>
    private SeasonType _nextType = SeasonType.LAST_SEASON;

    /// <summary>
    /// 点击下一步按钮
    /// </summary>
    public void OnClickNext()
    {
        if(_nextType == SeasonType.NONE)
        {
            RemoveSelf();
        }
        else
        {
            // Hidden so the player cannot skip ahead until StartShowNext's timer brings it back.
            _nextButton.SetActive(false);
            Refesh(_nextType, UserDataManager.Instance.GlobalRank);
        }
    }

    void Awake()
    {
        _curShowPanel = _lastSeasonPanel;
    }

    // Use this for initialization
    void Start()
    {
        Refesh(_nextType, UserDataManager.Instance.GlobalRank);
    }

    private void ShowNext()
    {
        _nextButton.SetActive(true);
    }

    public void StartShowNext()
    {
        CancelInvoke("ShowNext");
        // CancelInvoke before Invoke keeps only one pending reveal, timed from the latest call;
        // _showTime is whole seconds.
        Invoke("ShowNext", _showTime);
        _nextButton.SetActive(false);
    }

    /// <summary>
    /// globalRank defaults to -1, which the season panel treats as "leave the rank label
    /// unchanged".
    /// </summary>
    public void Refesh(SeasonType type, long globalRank = -1)
    {
        switch (type)
        {
            case SeasonType.LAST_SEASON:
                // Advance first so the next click opens the reward panel.
                _nextType = SeasonType.REWARD;
                _lastSeasonPanel.Refresh(UserDataManager.Instance.QualifyingScore, globalRank);
                StartShowNext();
                break;
            // This step does not call StartShowNext; the button stays hidden until the reward
            // panel calls it after a successful reward response.
            case SeasonType.REWARD:
                _nextType = SeasonType.NEW_SEASON;
                if (_lastSeasonPanel != null)
                {
                    _lastSeasonPanel.gameObject.SetActive(false);
                }
                if (_qualifyingSeasonRewardPanelComponent != null)
                {
                    _qualifyingSeasonRewardPanelComponent.gameObject.SetActive(true);
                }
                break;
            case SeasonType.NEW_SEASON:
                // Final step: after this, OnClickNext removes the settlement UI.
                _nextType = SeasonType.NONE;
                if (_qualifyingSeasonRewardPanelComponent != null)
                {
                    _qualifyingSeasonRewardPanelComponent.gameObject.SetActive(false);
                }
                if(_newSeasonPanel != null)
                {
                    _newSeasonPanel.gameObject.SetActive(true);
                }
                _newSeasonPanel.Refresh(UserDataManager.Instance.QualifyingScore, globalRank);
                StartShowNext();
                break;
            default:
                break;
        }
    }

    private void ShowQualifyingSeasonRewardPanel()
    {
        if (_qualifyingSeasonRewardPanelComponent != null)
        {
            _qualifyingSeasonRewardPanelComponent.gameObject.SetActive(true);
        }

        if (_lastSeasonPanel != null)
        {
            _lastSeasonPanel.gameObject.SetActive(false);
        }
    }

    public void RemoveSelf()
    {
        UIManager.RemoveUI(UIType.UI_QualifyingSeasonSettlement);
    }
}
