/*
 * Shows a season summary: global rank, score, rank segment icon and name, and a progress bar whose
 * fill and colour come from the segment QualifyingDataManager finds for the score. The settlement
 * flow uses it for both the last-season and new-season panels.
 */
using UnityEngine;
using Qualifying;

public class QualifyingSeasonPanelComponent : MonoBehaviour
{
    [SerializeField]
    [Tooltip("标题")]
    private UILabel _title;

    [Tooltip("段位")]
    [SerializeField]
    private UILabel _segment;
    
    [Tooltip("全球排名标题")]
    [SerializeField]
    private UILabel _globalRankTile;

    [SerializeField]
    [Tooltip("分数")]
    private UILabel _score;

    [Tooltip("全球排名")]
    [SerializeField]
    private UILabel _globalRank;

    [Tooltip("段位图标")]
    [SerializeField]
    private UISprite _segmentIcon;

    [Tooltip("积分进度条")]
    [SerializeField]
    private UISprite _sorceProgressBar;

    // Use this for initialization
    void Start()
    {

    }

    public void Refresh(int score, long globalRank)
    {
        // A negative rank, such as the default -1, or a missing label leaves the rank text as it
        // was.
        if(globalRank >= 0 && _globalRank != null)
        {
            _globalRank.text = globalRank.ToString();
        }
        // A score of zero or less skips every score, segment and bar update.
        if (score > 0)
        {
            Qualifying.QualifyingRankData curQualifyingRankData = QualifyingDataManager.Instance.GetSegment(score);
            _score.text = score.ToString();
            _segmentIcon.spriteName = Qualifying.QualifyingConfig.GetSegmentIconName(curQualifyingRankData.segment);
            _sorceProgressBar.fillAmount = QualifyingDataManager.Instance.GetScoreRate(curQualifyingRankData);
            _sorceProgressBar.color = Qualifying.QualifyingConfig.GetSorceProgressBarColor(curQualifyingRankData.segment);
            // The label is the localized segment name followed by the index within that segment.
            _segment.text = LanguageManager.Instance.getLanguageByTID(Qualifying.QualifyingConfig.GetSegmentTid(curQualifyingRankData.segment)) + curQualifyingRankData.index.ToString();
        }
    }
}
