/*
 * Drives the offer window. Start shows a loading indicator while it requests store product data,
 * fills the hero's hp, name and skill items from skin and skill configuration, and subscribes to
 * three data manager events. OnGetProductData shows the price, OnRefreshTime redraws the
 * countdown, and OnBuySuccess swaps the buy button for the completed one and unlocks the hero.
 * OnClickBuy starts the store purchase only while the offer is open and has a product code.
 * OnClickClose pops the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 购买英雄活动窗口组件
/// </summary>
public class BuyHeroActivitiesPanelComponent : MonoBehaviour
{
    /// <summary>
    /// 购买按钮节点
    /// </summary>
    [SerializeField]
    [Tooltip("购买按钮节点")]
    private GameObject _buyButtonNode;

    /// <summary>
    /// 购买完成按钮节点
    /// </summary>
    [SerializeField]
    [Tooltip("购买完成按钮节点")]
    private GameObject _completeButtonNode;

    /// <summary>
    /// 英雄名字
    /// </summary>
    [SerializeField]
    [Tooltip("英雄名字")]
    private UILabel _heroName;

    /// <summary>
    /// 倒计时
    /// </summary>
    [SerializeField]
    [Tooltip("倒计时时间")]
    private UILabel _time;

    /// <summary>
    /// 价格
    /// </summary>
    [SerializeField]
    [Tooltip("价格")]
    private UILabel _price;

    /// <summary>
    /// 血量
    /// </summary>
    [SerializeField]
    [Tooltip("血量")]
    private UILabel _hp;

    /// <summary>
    /// 技能描述
    /// </summary>
    [SerializeField]
    [Tooltip("技能列表")]
    private List<BuyHeroActivitiesSkillItemComponent> _skillComponentList;

    /// <summary>
    /// 英雄故事描述
    /// </summary>
    [SerializeField]
    [Tooltip("英雄故事描述")]
    private UILabel _storyText;

    /// <summary>
    /// Snapshot of the first-charge flag taken in Start, so that closing can tell whether a first
    /// charge happened while this window was open.
    /// </summary>
    private bool _isHasFirstCharge = false;

    // 关闭
    public void OnClickClose()
    {
        UIManager.PopUI();

        // The first-charge success window appears only when the flag was false when the window
        // opened and is true now.
        if (!_isHasFirstCharge && Singleton<UserDataManager>.Instance.HasFirstCharge)
        {
            UIManager.CreateUI(UIType.UI_FirstChargeSuc);
        }
    }

    // 购买
    public void OnClickBuy()
    {
        // The click is reported before any check, so it counts even when the offer has closed or
        // no product code is set.
        LorvelixUtils.ReportBuyHeroActivities(LorvelixUtils.BuyHeroActivitiesAction.ClickBuyButton);
        if (!Singleton<BuyHeroActivitiesDataManager>.Instance.IsOpen)
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("christmas_hero_tid_1"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
            return;
        }
        if (!string.IsNullOrEmpty(Singleton<BuyHeroActivitiesDataManager>.Instance.ProductCode))
        {
            BuyHeroActivitiesDataManager.DebugLog("BuyHeroActivitiesPanelComponent", "OnClickBuy");
            UIManager.showLoading(true);
			DeviceHelper.CMPBuyProduct (Singleton<BuyHeroActivitiesDataManager>.Instance.ProductCode);
        }
    }

    private void Start()
    {
        _isHasFirstCharge = Singleton<UserDataManager>.Instance.HasFirstCharge;
        BuyHeroActivitiesDataManager.DebugLog("BuyHeroActivitiesPanelComponent", "CMPRequestProducts");

        EventDispatcher.instance.AddEventListener(EventNameList.eEventBuyHeroActivities_BuySuccsee, OnBuySuccess);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventBuyHeroActivities_GetProductData, OnGetProductData);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventBuyHeroActivities_RefreshTime, OnRefreshTime);

        _storyText.text = Singleton<LanguageManager>.Instance.getLanguageByTID("nyear_hero_tid_5");

        // The loading indicator stays up until eEventBuyHeroActivities_GetProductData reaches
        // OnGetProductData.
        UIManager.showLoading(true);
        DeviceHelper.CMPRequestProducts();

        // 英雄属性
        List<SkinItemConfig> skinConfigItem = Singleton<ConditionManager>.Instance.getSkinConfigItem();

        // 获取技能列表数据
        Dictionary<int, SkillData> skillConfig = LoadSkill.getSkillDictionary("CSV/skill");

        SkinItemConfig skin = skinConfigItem.Find(info => int.Parse(info.skinId) == Singleton<BuyHeroActivitiesDataManager>.Instance.HeroID);

        // Without a matching skin whose buy field is 4, the hp, name and skills stay as laid out,
        // and the Show report below is not sent.
        if (skin == null || skin.buy != 4)
            return;
        _hp.text = skin.hp.ToString();
        _heroName.text = Singleton<LanguageManager>.Instance.getLanguageByTID("skin_name_" + Singleton<BuyHeroActivitiesDataManager>.Instance.HeroID);

        // 设置英雄技能
        var skillIds = skin.skillIds.Split(';');
        // Skill ids are paired with list entries by position. A null entry ends the loop, and an
        // id whose skill data is null leaves its item unchanged.
        for (var i = 0; i < skillIds.Length; ++i)
        {
            var node = _skillComponentList[i];
            if (node == null)
                break;
            var id = int.Parse(skillIds[i]);
            var item = skillConfig[id];
            if (item != null)
            {
                node.Refresh(item.ContentID, item.icon);
            }
        }

        LorvelixUtils.ReportBuyHeroActivities(LorvelixUtils.BuyHeroActivitiesAction.Show);
    }

    private void OnDestroy()
    {
        // Each handler added in Start is removed here so the dispatcher does not call into a
        // destroyed component.
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventBuyHeroActivities_BuySuccsee, OnBuySuccess);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventBuyHeroActivities_GetProductData, OnGetProductData);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventBuyHeroActivities_RefreshTime, OnRefreshTime);
    }

    private void OnBuySuccess(object obj)
    {
        BuyHeroActivitiesDataManager.DebugLog("BuyHeroActivitiesPanelComponent", "OnBuySuccess");
        _buyButtonNode.SetActive(false);
        _completeButtonNode.SetActive(true);
        Singleton<UserDataManager>.Instance.setUnlockSkinId(Singleton<BuyHeroActivitiesDataManager>.Instance.HeroID, true);
        // Setting IsOpen to false here raises the Over event again and makes later buy clicks stop
        // at the check in OnClickBuy.
        Singleton<BuyHeroActivitiesDataManager>.Instance.IsOpen = false;
    }

    private void OnGetProductData(object obj)
    {
        UIManager.showLoading(false);
        _price.text = Singleton<BuyHeroActivitiesDataManager>.Instance.Price;
    }

    private void OnRefreshTime(object obj)
    {
        _time.text = Singleton<BuyHeroActivitiesDataManager>.Instance.FormatTime();
    }
}
