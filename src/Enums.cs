/*
 * Declares event identifiers and tip kinds as plain enums. EventNameList numbers its members
 * implicitly from eEventNone = 0, so inserting or reordering a member shifts every later value.
 */
using UnityEngine;

public enum EventNameList
{
    eEventNone = 0,
    eEventUpdateScore,
    eEventTest,
    eEventBabyShoot,   // 宝宝射击逻辑
    eEventBabyMove,
    /// <summary>
    /// Holds value 5 and is not the last member, so eEventTipsSkill continues at 6.
    /// </summary>
    eEventCount,
    eEventTipsSkill,
    eEventTipsDefeat,
    eEventUIWarningEnd,
    eEventUIHideLoginView,
    eEventUpdateDelayTime,
    eEventMoveEnd,
    eEventNameChanged,
    eEvent5v5DataChanged, //5v5数据变化
    eEventUpdateIdUI,
    eEventUpdateFirstChargeState,
    eEventUpdateOneUnlimitedMode,
    eEventUpdateBattleRoyaleState,
    eEventOnTouch,
    eEventRefreshSkinShopRedDot,
    eEventStartGuide,
    eEventRefreshLanguage,
    eEventRefreshQualifyingOpenTime,//刷新排位赛十级解锁标记
    eEventRefreshHomeGlodAndDiamond,//刷新金币钻石
    eEventBuyHeroActivities_Over,     //休眠英雄到期
    eEventBuyHeroActivities_GetProductData, //获取价格
    eEventBuyHeroActivities_BuySuccsee,      //购买成功
    eEventBuyHeroActivities_RefreshTime,      //刷新时间
    eEventChristmasUpdate,
}

public enum TipType
{
    ETip_Skill = 0,
    ETip_Defeat = 1,
}
