/*
 * Data classes shaped like the qualifying server replies. Each class whose name ends in Base
 * extends ServerDataBaseContent and carries its payload in a data field. StartMatchTeamBase adds
 * no payload, and QualifyingMatchInfo stands alone. MembersData is shared by team creation and
 * polling results, and QualifyingEnterComponent passes CreateTeamData.members to the ready panel.
 */
using System.Collections.Generic;

namespace QualifyingNetConfig
{
    /// <summary>
    /// 天梯赛 季度奖励
    /// </summary>
    public class SeasonRewardBase : ServerDataBaseContent
    {
        public SeasonRewardData data;
    }

    public class SeasonRewardData
    {
        public int coin;
        public int diamond;
        /// <summary>
        /// The skin reward is kept as raw text, unlike the numeric coin and diamond fields.
        /// </summary>
        public string skin;
        public int score;
    }

    /// <summary>
    /// 天梯赛- 创建队伍
    /// </summary>
    public class CreateTeamBase : ServerDataBaseContent
    {
        public CreateTeamData data;
    }

    public class CreateTeamData
    {
        public string teamId;
        public int state;
        public int number;
        public int leaderUserId;
        public int roomType;
        public List<MembersData> members;
        public int score;
    }

    public class MembersData
    {
        public int userId;
        public string nickName;
        public int skinId;
        public int status;
        public int inviteId;
    }

    /// <summary>
    /// 天梯赛- 队伍开始匹配
    /// </summary>
    public class StartMatchTeamBase : ServerDataBaseContent
    {
    }

    /// <summary>
    /// 天梯赛- 队伍取消匹配和离开队伍
    /// </summary>
    public class CancelMatchTeamBase : ServerDataBaseContent
    {
        public CancelMatchTeam data;
    }

    public class CancelMatchTeam
    {
        public int operatorType;
    }

    /// <summary>
    /// 天梯赛- 轮询开始任务
    /// </summary>
    public class PollingStatusBase : ServerDataBaseContent
    {
        public QualifyingPollingStatusData data;
    }

    public class QualifyingPollingStatusData
    {
        public int waitDiffTime;

        public int operatorType;
        public int status;
        public int playerCount;

        public string websocketUrl;
        public string networkCheckUrl;
        /// <summary>
        /// Held as a string, unlike the other numeric fields in this class.
        /// </summary>
        public string framePerMilliseconds;

        /// <summary>
        /// One entry per team in the polling result, each with its own member list.
        /// </summary>
        public List<QualifyingPollingStatus> dataList;
    }

    public class QualifyingPollingStatus
    {
        public int leaderUserId;
        public int number;
        public int roomId;
        public int roomType;
        public int roomMapId;
        public int status;
        public string teamId;
        public List<MembersData> teamMembers;
    }

    /// <summary>
    /// 天梯赛- 积分结算
    /// </summary>
    public class QualifyingSettlementBase : ServerDataBaseContent
    {
        public QualifyingSettlement data;
    }

    public class QualifyingSettlement
    {
        public int coin;
        public int score;
    }

    /// <summary>
    /// 天梯赛 - 匹配机制信息
    /// </summary>
    public class QualifyingMatchInfo
    {
        public int userId;
        public int roomType;
        public int pairType;
        public int skinId;
        public string teamId;
    }
}
