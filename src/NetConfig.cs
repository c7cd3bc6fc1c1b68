/*
 * Holds the client's network settings as public static fields. These cover server endpoints,
 * task-loop type and name strings, protocol version numbers, request keys, and the HttpTaskType
 * enum of numeric HTTP request codes. None of the fields are readonly, so any code may reassign
 * them at run time, and readers see whichever value was written last.
 */
using UnityEngine;

public class NetConfig
{
	public static string ReportUrl = "http://report.example";
	public static string FeedbackUrl = "https://tuc.report.example/report";
	
	public static string HttpUrl = "http://game.example";

	//这个域名专门提供push消息服务
	public static string messageServerHttpUrl = "http://push.example";
	
	/// <summary>
	/// The ws scheme marks a WebSocket endpoint, with its port given explicitly.
	/// </summary>
	public static string  SocketUrl = "ws://game.example:9000";
	
	 public static string HttpTastType = "OT_ActiveHttpTaskLoop";
	
	public static string SocketTastType = "OT_BridgeWsTaskLoop";
	
	public static string HttpName = "Arrow_Http";

	public static string HttpName_2 = "Arrow_Http_2";
	
	
	public static string SocketName = "Arrow_Ws";
	//当前协议版本
	public static int httpProtocolVer = 22;
	/// <summary>
	/// The WebSocket version is kept apart from the HTTP version, so each can change without the
	/// other.
	/// </summary>
	public static int webSocketProtocolVer = 15;

	public static string checkout = "1";
	
	public static string platform = "0";
	
	/// <summary>
	/// Several members share a value: JOIN_TEAM, KICKOFF, QUIT_TEAM and DISSOLVE are all 16,
	/// DISSOLVE_5V5TEAM through KICKOFF_5V5TEAM are all 32, PAIR_5V5 and CHECK_STATE_5V5 are 33,
	/// and QUIT_ROOM and RegisterGameCenter are 100. A received code cast back to this enum cannot
	/// tell these apart.
	/// </summary>
	public  enum HttpTaskType {
		
		HttpTaskType_REGISTER = 10,			// 账号注入, 用于下载游戏后进入主页，如果是新用户则产生一定量的金币
		HttpTaskType_PAIR = 12,				// 匹配
		HttpTaskType_CREATE_TEAM = 15,		// 组队聊天组队词创建队伍
		HttpTaskType_JOIN_TEAM = 16,		// 加入队伍，组队聊天匹配时
		HttpTaskType_KICKOFF = 16,			// 踢人聊天踢人的时候
		HttpTaskType_QUIT_TEAM = 16,		// 踢人聊天退出房间的时候
		HttpTaskType_DISSOLVE = 16,			// 踢人聊天房主解散队伍的时候
		HttpTaskType_TEAM_START = 17,		// 踢人聊天--房间开始
		HttpTaskType_QUIT = 19,				// 退出流程--3v3  5v5每局结束会发送房间退出请求
		HttpTaskType_QUIT_ROOM = 100,		// 一直玩的个人输了，会发送此请求
		HttpTaskType_SENDUSER_ALIVE = 20,	// 腾讯--用户存活状态的发送
		HttpTaskType_SENDINVITEMATE = 21,	// 腾讯 邀请状态的发送
		HttpTaskType_MESSAGE_LIST = 22,		// 腾讯 friendslist分享到腾讯上面
		HttpTaskType_OperateDiamond = 23,	// 兑换钻石
		HttpTaskType_GetVedioCountDown = 24,// 获取视频倒计时数据;
		HttpTaskType_RECENTMATE = 29,		// 3V3最近玩家
		HttpTaskType_CREATE_5V5TEAM = 30,	// 创建5v5队伍
		HttpTaskType_UPDATE_5V5TEAM = 31,	// 更新5v5队伍
		HttpTaskType_DISSOLVE_5V5TEAM = 32,	// 解散队伍
		HttpTaskType_JOIN_5V5TEAM = 32,		// 加入队伍
		HttpTaskType_QUIT_5V5TEAM = 32,		// 离开队伍
		HttpTaskType_KICKOFF_5V5TEAM = 32,	// 踢人
		HttpTaskType_PAIR_5V5 = 33,			// 点击快速匹配的时候
		HttpTaskType_CHECK_STATE_5V5 = 33,	// 检测是否可以快速匹配的时候，true表示可以匹配（在队伍为满的时候），false表示不行，需要继续等待，发送HttpTaskType_PAIR_5V5
		HttpTaskType_CANCEL_PAIR_5V5 = 34,	// 取消匹配
		/// <summary>
		/// Values are not in numeric order (36 precedes 35 here), so check a new code's number
		/// against every member before adding it.
		/// </summary>
		HttpTaskType_START_PAIR_5V5 = 36,	// 真正五开始匹配
		HttpTaskType_Marquee = 35,			// 5v5跑马灯
		HttpTaskType_BattleResult = 37,		// 获取战绩
		HttpTaskType_ACCEPT_AWARD = 38,		// 通用领取奖励
		
		HttpTaskType_SyncData = 40,			// 数据校对
		
		HttpTaskType_CoinChange = 41,				// 兑换金币
		
		HttpTaskType_ChristmasActivityData = 50,			// 获取圣诞活动数据
		HttpTaskType_ChristmasActivityGetReward = 51,		// 领取圣诞活动奖励
		HttpTaskType_OpenGiftBox = 60,			// 领取圣诞活动礼盒
		HttpTaskType_Limit_OVER = 61,			// 限时活动抽奖
		HttpTaskType_FirstCharge = 62,			// 首充
		HttpTaskType_Config = 63,				// 配置
		HttpTaskType_UpdateTips2 = 64,			// 更新小池塘数据
		HttpTaskType_RegisterGameCenter = 100,	//iOS游戏中心的注册
		HttpTaskType_Get_Token = 101,	//获取操作token
		/// <summary>
		/// The two report codes sit far above the rest, which keeps them clear of the ordinary
		/// request range.
		/// </summary>
		HttpTaskType_Report_Http = 10002,	// httpTimeout.上报
		HttpTaskType_Report_Websocket = 10003,	// websocketTimeout.上报
		HttpTaskType_WeekCardReward = 65, //周卡奖励
		HttpTaskType_WeekCardStateRefresh = 66, //周卡状态刷新
		HttpTaskType_Notice      = 70,   // 消息中心消息请求
		HttpTaskType_Notice_Reward = 71,   // 消息中心领取奖励
		HttpTaskType_BattleRoyale = 80, //大逃杀匹配
		HttpTaskType_CancelBattleRoyale = 81, //取消大逃杀匹配
		HttpTaskType_NewNotice = 82, //新消息中心 HttpTaskType_Notice等待被淘汰，
		HttpTaskType_NewNoticeReward = 83, //新消息领取奖励
		HttpTaskType_BattleRoyaleGiftInfo = 84, //大逃杀新礼包描述信息
		HttpTaskType_Qualifying_SeasonReward = 90, // 获取赛季信息及奖励领取
		HttpTaskType_Qualifying_CreateTeam = 91,	// 创建战队
		HttpTaskType_Qualifying_StartMatchTeam = 92, //开始匹配战队
		HttpTaskType_Qualifying_PollingStatus = 93, //查询状态 
		HttpTaskType_Qualifying_CancelMatchTeam = 94, //取消匹配战队
		HttpTaskType_Qualifying_Settlement = 95, //结算
	}
	
	
	
	
	/// <summary>
	/// RegisterKey, PairKey and RoomKey hold, as text, the same numbers as REGISTER, PAIR and QUIT
	/// in HttpTaskType. RankingKey 13 and CheckTimeKey 14 match no enum member.
	/// </summary>
	public static string RegisterKey = "10";

	public static string PairKey = "12";
	
	public static string RankingKey = "13";

	public static string CheckTimeKey ="14";
	
	public static string RoomKey = "19";

	/// <summary>
	/// This key is an int, unlike the string keys above, and its 21 equals the value of
	/// HttpTaskType_SENDINVITEMATE.
	/// </summary>
	public static int UpMoveDataKey = 21;
}
