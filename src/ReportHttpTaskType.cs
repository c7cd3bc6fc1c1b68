using UnityEngine;

/// <summary>
/// Request codes are contiguous from 1001; new requests take the next free number and existing
/// numbers must stay fixed.
/// </summary>
public enum ReportHttpTaskType
{
    HttpTaskType_REGISTER = 1001,//游戏登录

    HttpTaskType_PAIR = 1002,//申请匹配

    HttpTaskType_CREATE_TEAM = 1003,//建立组队

    HttpTaskType_JOIN_TEAM = 1004,//加入战队

    HttpTaskType_KICKOFF = 1005,//战队队长踢人

    HttpTaskType_QUIT_TEAM = 1006,//退出战队

    HttpTaskType_DISSOLVE = 1007,//解散战队

    HttpTaskType_TEAM_START = 1008,//战队开始游戏

    HttpTaskType_QUIT = 1009,//退出匹配

    HttpTaskType_QUIT_ROOM = 1010,//逃房退赛

    HttpTaskType_SENDUSER_ALIVE = 1011,//玩家存活数上报

    HttpTaskType_SENDINVITEMATE = 1012,//队友邀请发送

    HttpTaskType_MESSAGE_LIST = 1013,//聊天记录拉取

    HttpTaskType_OperateDiamond = 1014,//钻石运营功能接口

    HttpTaskType_GetVedioCountDown = 1015,//获取视频倒计时

    HttpTaskType_RECENTMATE = 1016,//最近队友列表

    HttpTaskType_CREATE_5V5TEAM = 1017,//创建5V5队伍

    HttpTaskType_UPDATE_5V5TEAM = 1018,//更新5V5队伍

    HttpTaskType_DISSOLVE_5V5TEAM = 1019,//解散5V5队伍

    HttpTaskType_JOIN_5V5TEAM = 1020,//加入5V5队伍

    HttpTaskType_QUIT_5V5TEAM = 1021,//退出5V5队伍

    HttpTaskType_KICKOFF_5V5TEAM = 1022,//5V5 kickoff

    HttpTaskType_PAIR_5V5 = 1023,//5V5开始匹配

    HttpTaskType_CHECK_STATE_5V5 = 1024,//5V5匹配查询

    HttpTaskType_CANCEL_PAIR_5V5 = 1025,//5V5取消匹配

    HttpTaskType_START_PAIR_5V5 = 1026,//开始游戏

    HttpTaskType_Marquee = 1027,//走马灯

    HttpTaskType_BattleResult = 1028,//战斗记录

    HttpTaskType_ACCEPT_AWARD = 1029,//抽奖领取奖励

    HttpTaskType_SyncData = 1030,//账号同步

    HttpTaskType_CoinChange = 1031,//碎片奖励发放

    HttpTaskType_OpenGiftBox = 1032,//开宝箱

    HttpTaskType_Limit_OVER = 1033,//开箱活动开启

    HttpTaskType_FirstCharge = 1034,//购买首充包

    HttpTaskType_Config = 1035,//更新配置表

    HttpTaskType_UpdateTips2 = 1036,//版本更新
    /// <summary>
    /// No comment is given for this code; it sits between the version update and week card
    /// requests.
    /// </summary>
    HttpTaskType_RegisterGameCenter = 1037,
    HttpTaskType_WeekCardReward = 1038,//周卡/月卡奖励
    HttpTaskType_WeekCardStateRefresh = 1039,//月卡/周卡状态刷新

    HttpTaskType_Notice = 1040,//公告数据
    /// <summary>
    /// Unlike the notice data request above, this one only records that a reward was claimed and
    /// grants no diamond or gold pack.
    /// </summary>
    HttpTaskType_Notice_Reward = 1041,//新公告协议（无钻石和金币礼包，只做领取奖励记录）
    
    /// <summary>
    /// The start and cancel battle royale requests come as a pair at 1042 and 1043.
    /// </summary>
    HttpTaskType_BattleRoyale = 1042,//开始大逃杀匹配
    HttpTaskType_CancelBattleRoyale = 1043,//取消大逃杀匹配
}
