using LitJson;
using UnityEngine;

/// <summary>
/// Values are implicit and follow declaration order from UI_Null = 0, so inserting an entry shifts
/// every later value; add new screens at the end.
/// </summary>
public enum UIType
{
    UI_Null = 0,
    UI_Start,//开始
    UI_Reconnecting,//断线重连Loading
    UI_ChooseSkinPanel,//皮肤选择面板
    UI_SettingPanel,//设置面板
    UI_GameOver,//游戏结束面板
    UI_Team,//组队空闲
    UI_CreateTeam,//建马场
    UI_TeamEasyTips,//组队-一人
    UI_TeamSelectTips,//组队-多人选择
    UI_FreeAd,//免费视频
    UI_RoomOver,// 组队解散

    UI_Team5V5Panel,//5v5UI
    UI_Team5V5Pre,//5v5组队准备UI
    UI_Team5V5Over,//5v5组队结算UI
    UI_TimeActiviyPanel,//限时活动
    UI_UpdateTips,//版本更新
    UI_NetBadTips,

    UI_CommonTips,//通用提示
    UI_MessageTips,//通用提示
    UI_Team5V5Return,//5v5组队返回UI

    UI_MoreGames,//更多游戏
    UI_SingleLimitedResultView,

    UI_DiamondStore,//钻石购买界面
    UI_GlodCoinStore,//金币购买界面
    UI_newMoneySystem,//金币钻石购买界面
    UI_GIFT_BOX,//宝箱领取界面
    UI_FirstCharge,//首充购买礼包界面
    UI_FirstChargeSuc,//首充购买礼包成功界面
    UI_UpdateTips2,//五周年版本更新
    UI_NewHeroPanel,
    UI_RelivePanel,

    UI_SharePanel,//分享界面

    UI_NoticePanel,

    UI_BattleRoyalePanel,//大逃杀匹配界面
    UI_BattleRoyaleEndPanel,//大逃杀结算页面

	/// <summary>
	/// Some entries here are tab-indented; the values still follow declaration order like the rest.
	/// </summary>
	UI_QualifyingReady,
	UI_QualifyingSelect,//选择角色
	UI_QualifyInfo,//排位信息
    UI_GuideEnd,//新手教学

	UI_QualifyingRewardInfo,//排位奖励
	UI_QualifyingSettlement,//排位结算
	UI_QualifyingSeasonSettlement,//赛季结算
    UI_BuyHeroActivities,
    UI_ChristmasPanel,//圣诞
}

/// <summary>
/// Value order is left, right, center, not positional order.
/// </summary>
public enum TpisClickType
{
    LEFT_BUTTON = 0,
    RIGHT_BUTTON = 1,
    CENTER_BUTTON = 2
}

public enum TipsType
{
    SINGLE_BUTTON = 0,
    DOUBLE_BUTTON = 1,
}

namespace Qualifying
{
    /// <summary>
    /// Implicit values run from NONE = 0 in the declared order of a ranked match.
    /// </summary>
    public enum QualifyingClientStatus
    {
        NONE = 0,
        MATCHING,
        LOADING,
        GAMING,
        SETTLEMENT
    }
}
