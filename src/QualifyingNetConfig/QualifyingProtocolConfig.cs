/*
 * Codes exchanged with the qualifying server: room status pushes, operator request kinds, and
 * request result codes. Status values start at NONE = -1, so 0 is a real state, CREATE_TEAM.
 * Result codes use 0 for success and negative values for every failure.
 */
namespace QualifyingNetConfig
{
    public enum QualifyingServerStatus
    {
        NONE = -1,
        CREATE_TEAM = 0,            //通知客户端可开始创建房间
        MATCH_MEMBER = 1,        //通知客户端可开始匹配（当前玩家以匹配到其他玩家（单人模式无其他玩家），2秒发送）
        MATCH_TEAM = 2,          //通知客户端可开始匹配（已组成小队，2秒发送一次）
        COUNTDOWN = 3,          //匹配完成通知客户端进入倒计时（5秒发送一次）
        DC = 4,                //通知客户端掉线（发送一次）
        IN_GAMEING = 5,             //通知客户端进入游戏（发送一次）
        ROOM_CLOSE = 6,             //通知客户端房间关闭（发送一次）
        FULL_PEOPLE = 7,            //通知客户端房间满员（发送一次）
    }

    //启动行为类型
    public enum QualifyingOperatorType
    {
        //取消
        CANCEL = 1,
        //检查队伍是否存在
        EXIST = 2,
        OTHER = 3,
    }

    /// <summary>
    /// Failures are grouped by hundreds: -1xx and -2xx concern users and teams, -4xx covers
    /// countdown and team size, -5xx reconnection, and -6xx room creation.
    /// </summary>
    public enum ErrorCode
    {
        SUCCESS = 0,                    //请求成功
        SYSTEM_ABNORMAL = -1,           //网络繁忙，请重试

        CLOSE = -100,                   //匹配未开始(队伍匹配未开始)
        NOT_EXIST_USER_ID = -101,       //该play不存在
        CAN_FIND_TEAM = -202,           //不存在该play的队伍信息
        NOT_EXIST_TEAM_ID = -203,       //该play不存在teamId
        NOT_RECEIVE_SEASON_REWARD = -205,//该play赛季奖励没有领取 

        FAILED_GET_COUNTDOWN_TIMESTAMP = -403,//倒计时时间戳获取失败
        NUMBER_TEAM_EXCEEDS_LIMIT = -404,     //队伍人数超过限制
        RECONNECTION_EXCEPTION = -501,   //重连异常
        FAILED_CREATE_ROOM = -601,      //创建房间失败
    }
}
