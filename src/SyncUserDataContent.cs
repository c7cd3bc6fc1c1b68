/*
 * User data sync response and the Christmas sale types. RecvUserDataContent carries game data,
 * arena and skin progress, timers, qualifying settings and limited-hero state. ChristmasSaleActive
 * holds its award settings as strings. The separate ChristmasRecvContent and
 * GetChristmasRewardReturnData responses deliver per-day and total login logs, using types nested
 * in ChristmasActivityData.
 */
using System.Collections.Generic;

/// <summary>
/// 返回的user数据的协议
/// </summary>

public class SyncUserDataContent : ServerDataBaseContent {
	public RecvUserDataContent data;
}

public class RecvUserDataContent {
    /// <summary>
    /// Holds coin, diamond, and unlocks as comma-separated strings.
    /// RecvGameDataContent.getUnlockArenaList and getUnlockSkinList turn the strings into id lists.
    /// </summary>
    public RecvGameDataContent gamedata;
    public ServerUserArenaItemData[] arenaData;//关卡数据
    public SkinData[] skinData;
    public int boxTimeOver;//宝箱cd时间,回来的数据是我期望的结束时间
    public int videoTimeOver;//视频cd时间,回来的数据是我期望的结束时间
    public int levelLimit;//剩余掠夺次数
    public int boxTime;//宝箱cd时间
    public int perpetual;//永久卡使用的剩余奖励总数
    public int common;//普通次卡使用的剩余奖励
    /// <summary>
    /// Several qualifying settings arrive as raw strings and are not parsed in this class.
    /// </summary>
    public string qualifyingOpenTime;//积分赛每周开始时间
    public string qualifyingScoreRank;//积分排行榜
    public string qualifyingGameScoreDan;//段位配置
    public string qualifyingGameSeasonReward;//赛季奖励
    public int qualifyingGameMatchTimeOut;//匹配超时时间
    public int qualifyingScore;//玩家的积分段位 
    public int qualifyingKilledNum;//积分赛前一次运动的场的击杀数
    public int qualifyingUserCount;//积分赛前一次运动的参战人数
    public int isNewUser;
	public int advance=0;
	/// <summary>
	/// The default of -1 lies outside both listed states, 0 and 1.
	/// </summary>
	public int commonRemain = -1;//0 未领取，1已领取
	public int advanceRemain = -1;//0未领取，1已领取
    public int canReceiveSeasonReward;//赛季奖励是否领取
    public int qualifyingSettleSecond;//人数不到阈值时的结算时间

    //限时英雄相关
    public int limitHeroToday = 0;//当天是否购买过限时英雄
    public int limitHeroRemainSecond = 0;//限时秒
    /// <summary>
    /// Unlike most string fields here, the product code defaults to null, not an empty string.
    /// </summary>
    public string limitHeroProductCode = null;//限时英雄支付计费代码
    public int limitHeroStatus = -1;//限时英雄状态 -1 限时英雄没有打开 0,没有限时英雄，1 当日限时英雄，2，四日限时英雄

    /// <summary>
    /// 圣诞惊喜大礼相关
    /// </summary>
    public ChristmasSaleActive saleActive;

    public int firstCharge = 1;
}

/// <summary>
/// 圣诞活动数据
/// </summary>
public class ChristmasSaleActive
{
    public int saleActiveOpen;//是否开启圣诞活动，0关闭 1打开
    public string everyDayLoginAwardConfig = null;//每一天的登陆奖励
    public string totalLoginAwardConfig = null;//总的登陆奖励情况
    public string activeResourceStartTime = null;//活动资源开始时间
    public string activeResourceEndTime = null;//活动资源结束时间
}

/// <summary>
/// Both award config classes share type, num and heroId. This one is keyed by a day string and
/// diffDays, and ChristmasTotleAwardConfig by total.
/// </summary>
public class ChristmasDayAwardConfig
{
    public string day = null;//时间
    public int type;//奖励类型
    public int num;//金币，钻石，皮肤奖励数量
    public int heroId;//英雄id
    public int diffDays;
}

public class ChristmasTotleAwardConfig
{
    public int total;//第几天登陆
    public int type;//奖励类型
    public int num;//金币，钻石，皮肤奖励数量
    public int heroId;//英雄id
}

public class ChristmasRecvContent : ServerDataBaseContent
{
    public ChristmasActivityData data;
}

/// <summary>
/// GetChristmasRewardReturnData refers to these nested classes by the
/// ChristmasActivityData.EveryDayLoginLog and ChristmasActivityData.TotalLoginLog paths. Renaming
/// or moving them affects that type too.
/// </summary>
public class ChristmasActivityData
{
    public SaleActiveUser saleActiveUser;
    public SaleActiveResource saleActiveResource;
    public List<EveryDayLoginLog> everyDayLoginLog;
    public List<TotalLoginLog> totalLoginLog;

    public class SaleActiveUser
    {
        public string areaLocation;
        public string clientVersion;
        public long created;
        public int diffDays;//已登陆了几个物理天，用于判读，这个是从channel_heroshooting_console的用户channel_user_info表读取的

        public long lastLoginTime;
        public int loginCount;//登陆的总次数
        public int protocolVersion;
        public int userId;
    }

    //一些活动资源的数据
    public class SaleActiveResource
    {
        public int channelId;
        public long endTime;
        public int flushTime;//多长时间拉取一次信息，以秒为单位
        public string icon;//图片的link地址，需要网络下载
        public int saleType;//sale的类型，1是圣诞
        public long startTime;
    }

    /// <summary>
    /// EveryDayLoginLog and TotalLoginLog have the same fields except diffDays, which only the
    /// daily log has. clientGetState sits alongside the server's receive flag.
    /// </summary>
    public class EveryDayLoginLog
    {
        public int activeType;///ActiveConstant.TOTAL_LOGIN_AWARD = 0,总登录奖励    ActiveConstant.SINGLE_LOGIN_AWARD = 1,单日登录奖励
        public long created;
        public int id;
        public int receive;//1为 0为未领取
        public int rewardNum;//奖励数量
        public int rewardType;//奖励类型
        public int totalDays;//第几天登陆
        public int userId;
        public int diffDays;//第几天登陆，和服务器物理天数对齐，方面比较需要领取的记录,服务器不返回该刺激典，只用于和服务器进行数据同步
        public int clientGetState;//客户端领取结果状态 0，表示未领取，1，已经领取了，2，表示领取中
    }

    public class TotalLoginLog
    {
        public int activeType;///ActiveConstant.TOTAL_LOGIN_AWARD = 0,总登录奖励    ActiveConstant.SINGLE_LOGIN_AWARD = 1,单日登录奖励
        public long created;
        public int id;
        public int receive;//1为 0为未领取
        public int rewardNum;//奖励数量
        public int rewardType;//奖励类型
        public int totalDays;//第几天登陆
        public int userId;
        public int clientGetState;//客户端领取结果状态 0，表示未领取，1，已经领取了，2，表示领取中
    }
}

public class GetChristmasRewardReturnData : ServerDataBaseContent
{
    public GetRewardReturnDataClass data;

    /// <summary>
    /// Claim result. optype reports whether the claim succeeded, heroId is set for a hero reward,
    /// and both login log lists come back alongside.
    /// </summary>
    public class GetRewardReturnDataClass
    {
        public int type;
        public int count;//圣诞惊喜大礼领取结果限制类型，0，单日领取和总共满足的全部，1，只要恭喜满足条件的.2 表示是否全部都已经领取完
        public int reward_type;//0,表示单日领取，1，表示总共的，其他的用不到就不进行使用了呗
        public int optype;//领取奖励的结果,0,表示没领取成功，1，表示领取成功
        public int heroId;//如果英雄领取成功了，则返回英雄的id
        public List<ChristmasActivityData.EveryDayLoginLog> everyDayLoginLog;
        public List<ChristmasActivityData.TotalLoginLog> totalLoginLog;
    }
}
