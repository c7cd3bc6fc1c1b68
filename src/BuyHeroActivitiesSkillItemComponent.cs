/*
 * Shows one skill's title, description and icon, looked up from the skill type passed to Refresh.
 * It also has a tips node that OnClick opens and the next eEventOnTouch event closes.
 */
using UnityEngine;

/// <summary>
/// 购买英雄活动技能奖品组件
/// </summary>
public class BuyHeroActivitiesSkillItemComponent : MonoBehaviour
{
    /// <summary>
    /// 名字
    /// </summary>
    [SerializeField]
    [Tooltip("名字")]
    private UILabel _name;

    /// <summary>
    /// 描述
    /// </summary>
    [SerializeField]
    [Tooltip("技能描述")]
    private UILabel _skillContent;

    /// <summary>
    /// 图标
    /// </summary>
    [SerializeField]
    [Tooltip("技能图标")]
    private UISprite _skillIcon;

    /// <summary>
    /// 提示
    /// </summary>
    [SerializeField]
    [Tooltip("提示节点")]
    private GameObject _tipsNode;

    /// <summary>
    /// 能否显示
    /// </summary>
    private bool _isShowTips = false;

    private void Start()
    {
        EventDispatcher.instance.AddEventListener(EventNameList.eEventOnTouch, OnTouch);
    }

    private void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventOnTouch, OnTouch);
    }

    public void OnClick()
    {
        SetVisibleTips(true);
    }

    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="skillType"></param>
    public void Refresh(int skillType, string icon)
    {
        // Title and description share the skill type as a suffix, so type 7 uses
        // skill_content_title_7 and skill_content_des_7.
        _name.text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + skillType);
        _skillContent.text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_des_" + skillType);
        _skillIcon.spriteName = icon;
    }

    /// <summary>
    /// Touches while the tips are hidden are ignored, so the node is switched off only after
    /// SetVisibleTips has shown it.
    /// </summary>
    private void OnTouch(object data)
    {
        if (_isShowTips)
        {
            SetVisibleTips(false);
        }
    }

    /// <summary>
    /// 显示操作提示
    /// </summary>
    /// <param name="isVisible"></param>
    private void SetVisibleTips(bool isVisible)
    {
        // Keeping the flag in step with the node lets OnTouch skip the SetActive call when nothing
        // is shown.
        _isShowTips = isVisible;
        _tipsNode.SetActive(isVisible);
    }
}
