/*
 * Shows one selectable hero cell in the qualifying pick list. Refresh stores the skin config, sets
 * the portrait sprite from its skinId, fills one skill icon per ';'-separated skill id and tints
 * the background. The owning panel toggles selection through SetIsSeleted and, for long lists,
 * hooks the cell into a scroll view. A skill icon click reaches OnClickSkillIcon, which shows the
 * localized description until a queued SkillTipsHide closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class QualifyingHeroCellComponent : MonoBehaviour
{
    [SerializeField]
    [Tooltip("选中节点")]
    private UISprite _heroIcon;

    [SerializeField]
    [Tooltip("选中节点")]
    private GameObject _selectNode;

    [Tooltip("技能Tips节点")]
    [SerializeField]
    private GameObject _skillTipsNode;

    [SerializeField]
    [Tooltip("技能Tips")]
    private UILabel _skillTips;

    [SerializeField]
    [Tooltip("背景")]
    private UISprite _bg;

    [Tooltip("UIDragScrollView")]
    [SerializeField]
    private UIDragScrollView _DragScrollViewComponent;

    [SerializeField]
    [Tooltip("技能Icon列表")]
    private List<QualifyingSkillIconComponent> _skillIconList;

    /// <summary>
    /// Seconds the skill tip stays visible; passed to Invoke in OnClickSkillIcon.
    /// </summary>
    private float SKILL_TIPS_SHOW_TIME = 1f;

    public SkinItemConfig HeroInfo { get; private set; }

    public void Refresh(SkinItemConfig heroInfo, Color bgColor)
    {
        // A null config leaves the cell and HeroInfo exactly as they were.
        if(heroInfo == null)
        {
            return;
        }
        HeroInfo = heroInfo;
        _heroIcon.spriteName = Utils.GetHeroIconName(HeroInfo.skinId);
        // Must follow the HeroInfo assignment, since RefreshSkillIcon reads skillIds from it.
        RefreshSkillIcon();
        _bg.color = bgColor;
    }

    public void SetIsSeleted(bool isSelected)
    {
        _selectNode.SetActive(isSelected);
    }

    public void SetScrollViewTarget(UIScrollView scrollView)
    {
        _DragScrollViewComponent.enabled = true;
        _DragScrollViewComponent.scrollView = scrollView;
    }

    public void OnClickSkillIcon(int skillID)
    {
        SkillData curSkillData = SkillManager.Instance.GetSkillData(skillID);
        if(curSkillData == null)
        {
            return;
        }
        _skillTips.text = LanguageManager.Instance.getLanguageByTID("skill_content_des_" + curSkillData.ContentID);
        _skillTipsNode.SetActive(true);
        // Cancelling first restarts the timer on repeated clicks, so the tip stays a full
        // SKILL_TIPS_SHOW_TIME after the latest click rather than closing early from an earlier
        // one.
        CancelInvoke("SkillTipsHide");
        Invoke("SkillTipsHide", SKILL_TIPS_SHOW_TIME);
    }

    void Start()
    {

    }

    private void RefreshSkillIcon()
    {
        if (string.IsNullOrEmpty(HeroInfo.skillIds))
        {
            return;
        }

        Dictionary<int, SkillData> skillDic = LoadSkill.getSkillDictionary("CSV/skill");
        // E.g. "101;205" gives two ids and fills the first two icon slots; slots past the id count
        // keep whatever active state they already had.
        string[] skillIds = HeroInfo.skillIds.Split(';');
        for(int i = 0; i < skillIds.Length; i ++)
        {
            // Slot i shows skill i, so the order of the serialized list decides icon order.
            QualifyingSkillIconComponent qualifyingSkillIconComponent = _skillIconList[i];
            if(qualifyingSkillIconComponent == null)
            {
                break;
            }
            qualifyingSkillIconComponent.gameObject.SetActive(true);
            int skillID = int.Parse(skillIds[i]);
            qualifyingSkillIconComponent.SkillID = skillID;
            SkillData curSkillData = skillDic[skillID];
            if(curSkillData != null)
            {
                qualifyingSkillIconComponent.SetIcon(curSkillData.icon);
                qualifyingSkillIconComponent.SkillID = skillID;
            }
        }
    }

    private void SkillTipsHide()
    {
        _skillTipsNode.SetActive(false);
    }
}
