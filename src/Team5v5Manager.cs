/*
 * Keeps the client's view of a five-player team and moves it through the server's HTTP team API:
 * create, join, poll, start and cancel pairing, quit, kick and resume after a restart. Each
 * request builds a JsonObject and passes it to NetManager.call with a response callback. That
 * callback reports timing, parses the JSON, copies state, leader, member slots and ids into this
 * singleton's fields and, for user actions, invokes the stored EventHandler. update() adds up
 * Time.deltaTime and, once a second when no poll is pending, polls either the team or the pairing
 * endpoint depending on StartPair. insertCaptainInHead and updateList share a five-slot member
 * list with the captain pinned to slot 0, while the pair parameters saved to native storage let
 * check5V5Game, returnGameRequest and reconnectionRequest pick the team up again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Singleton&lt;Team5v5Manager&gt; gives one shared instance, so every field below is team state
/// for the whole client. A late callback from an earlier request writes into the same fields as the
/// current one, and nothing here ties a reply to the request that caused it.
/// </summary>
public class Team5v5Manager : Singleton<Team5v5Manager>
{
    /// <summary>
    /// The integer values must match the state number the server returns in data.state, because
    /// responses cast it straight to this enum; renumbering a member changes how every response is
    /// read. None and Error are the values this class assigns itself, in reset and after a failed
    /// create.
    /// </summary>
    public enum TEAM_STATE
    {
        TEAM_STATE_None = -2,  //  没有队伍
        TEAM_STATE_Error = -1,  //  网络错误
        TEAM_STATE_Concentrate = 0,     // 集合中
        TEAM_STATE_Pairing_Mate = 1,    // 匹配自己队伍中
        TEAM_STATE_Pairing_Enemy = 2,   // 匹在配配对
        TEAM_STATE_CountDown = 3,       //  倒计时
        TEAM_STATE_TO_GC = 4,           //  去目标服
        TEAM_STATE_InGame = 5,          //  链接中，正在游戏中
        TEAM_STATE_End = 6, // 队伍解散
        TEAM_STARE_RETURN_Concentrate = 7, //  回到集合状态
        TEAM_STARE_CancelPair = 8,  //  取消匹配
        /// <summary>
        /// No branch in this class tests for STOP, so a server state of 9 is stored in
        /// m_emTeamState and otherwise passes through every switch and if-chain untouched.
        /// </summary>
        TEAM_STATE_STOP = 9,


    }
    /// <summary>
    /// Client-side result codes handed to EventHandler. responseJoinTeam maps server codes -11,
    /// -12, -13, -21 to -23 and -24 onto these. None does not mark success by itself: a join
    /// rejected with an unlisted server code reports false together with None.
    /// </summary>
    public enum ERROR_CODE
    {
        ERROR_CODE_None = 0,    // 没错误
        ERROR_CODE_TeamID_error = 1,    // 队伍id错误
        ERROR_CODE_Team_full = 2,   //  队伍人数已满
        ERROR_CODE_Net_Error = 3,   //  网络错误
        ERROR_CODE_USER_ERROR = 4,  //  user信息错误
        ERROR_CODE_TEAM_PAIRING = 5,    //  队伍正在匹配中
        ERROR_CODE_START_PAIR_ERROR = 6,   //  开始匹配失败
        ERROR_CODE_IN_GAME = 7  //       正在游戏中
    }
    // 队伍状态:0集合中， 1匹配自己队伍中， 2匹在配配对， 3倒计时， 4去目标服， 5链接中，
    //6队伍解散，  7 返回结合状态


    int m_nCaptainId = 0;
    /// <summary>
    /// Set from the shared arena type on create and from data.roomType on join; reset puts it back
    /// to 0.
    /// </summary>
    int m_nRoomType = 0;
    /// <summary>
    /// Current team state, either as last reported by the server or as set locally ahead of a
    /// reply. quitTeam reads it to choose between the exit request and the cancel-pair request.
    /// </summary>
    TEAM_STATE m_emTeamState = TEAM_STATE.TEAM_STATE_None;
    int m_nMemNum = 0;
    /// <summary>
    /// Copied from the server's createTime on create, team poll and join; reset puts it back to 0.
    /// </summary>
    long m_nCreateTime = 0;
    /// <summary>
    /// Seconds added up by update() since the last poll went out.
    /// </summary>
    float m_fPassingTime = 0.0f;
    /// <summary>
    /// Whether the local user leads the team. createTeam sets it before the reply, and the create
    /// and join replies recompute it from leaderUserId. Team polls change it only through
    /// insertCaptainInHead. reset does not clear it.
    /// </summary>
    bool m_bIsCaptain = false;
    public delegate void EventHandler(bool bSuccess, ERROR_CODE code);
    /// <summary>
    /// Single pending result callback. A second action started before the first reply overwrites
    /// it, and the next reply of any kind invokes whichever handler is stored then. The create,
    /// join and quit-team replies clear it after use; the start-pair, cancel-pair and quit-pair
    /// replies leave it set.
    /// </summary>
    EventHandler m_handler = null;
    /// <summary>
    /// Dirty flag for the member list and the captain. The DataChanged getter clears it on read, so
    /// only the first reader after a change sees true. The poll handlers test the field directly,
    /// so dispatching eEvent5v5DataChanged does not consume it.
    /// </summary>
    bool m_bDataChanged = false;
    // 课就事否被踢出来
    bool m_bIsBeKickOffed = false;
    /// <summary>
    /// Team id sent with every team request. joinTeam fills it from its argument, later replies
    /// overwrite it, and check5v5Responce sets it from the saved-data lookup.
    /// </summary>
    string m_strTeamId = string.Empty;
    /// <summary>
    /// Inviter id taken from joinTeam and sent as inviteUid by _joinTeam.
    /// </summary>
    string m_strInvitatorId = string.Empty;
    bool m_bRepeat = false;
    /// <summary>
    /// Chooses the endpoint that update() polls: false polls the team, true polls pairing.
    /// Pairing-type states in the create, join and team-poll replies turn it on; gathering and
    /// cancel states turn it off.
    /// </summary>
    bool m_bStartPair = false;
    /// <summary>
    /// Pending-invite flag that goes with InvitateMsg; checkRevInvitate consumes both after a
    /// resume check.
    /// </summary>
    bool m_bRecvOutInvitate = false;
    /// <summary>
    /// Five fixed member slots with index 0 to 4, and slot 0 is reserved for the captain. A slot
    /// counts as occupied when its userId is above 0. The list and its slot objects are never
    /// replaced, only overwritten field by field, so references handed out by getTeamMembers stay
    /// live.
    /// </summary>
    List<TeamMemModel> m_aryMembers = new List<TeamMemModel>();
    /// <summary>
    /// The field initializer has already run, so the list is empty here and five slots are created
    /// with matching index values.
    /// </summary>
    public Team5v5Manager()
    {
        if (m_aryMembers.Count == 0)
        {
            for (int i = 0; i < 5; ++i)
            {
                TeamMemModel model = new TeamMemModel();
                model.index = i;
                m_aryMembers.Add(model);
            }
        }
    }
    public bool BeKickOffed
    { get { return m_bIsBeKickOffed; } }
    /// <summary>
    /// Reading returns the flag and clears it, so a second read with no new set returns false.
    /// </summary>
    public bool RecvOutInvitate
    { get { bool ret = m_bRecvOutInvitate; m_bRecvOutInvitate = false; return ret; } set { m_bRecvOutInvitate = value; } }
    bool Repeat
    { get { bool ret = m_bRepeat; m_bRepeat = false; return ret; } set { m_bRepeat = value; } }
    // 正在配对
    public bool StartPair
    { get { return m_bStartPair; } set { m_bStartPair = value; } }
    /// <summary>
    /// Read-and-clear like RecvOutInvitate. Setting it to true is how the merge methods mark a
    /// change.
    /// </summary>
    public bool DataChanged
    { get { bool ret = m_bDataChanged; m_bDataChanged = false; return ret; } set { m_bDataChanged = value; } }
    public bool IsCaptain
    { get { return m_bIsCaptain; } }

    public TEAM_STATE Team_State
    {
        get
        {
            TEAM_STATE t = m_emTeamState;
            return t;
        }
    }
    public string TeamId
    { get { return m_strTeamId; } }
    string m_strUrl = string.Empty;
    bool m_bUpdateFinished = true;
    string m_strInvitateMsg = string.Empty;
    /// <summary>
    /// Read-and-clear: the getter hands back the stored invite text and empties it, so
    /// checkRevInvitate passes a given message on at most once.
    /// </summary>
    public string InvitateMsg
    {
        get
        {
            string ret = m_strInvitateMsg;
            m_strInvitateMsg = string.Empty;
            return ret;
        }
        set
        {
            m_strInvitateMsg = value;
        }
    }
    public string m_strFromTeamId = string.Empty;
    public string FromTeamId
    { get { return m_strFromTeamId; } }

    public string m_strFromUserId = string.Empty;
    public string FromUserId
    { get { return m_strFromUserId; } }

    public int RoomType
    { get { return m_nRoomType; } }

    public int MemNum
    { get { return m_nMemNum; } }

    /// <summary>
    /// Match ids echoed from the last pair poll in Pairing_Mate, Pairing_Enemy or CountDown.
    /// updatePair and savePairData send them back as tid and ttid. They start at 0, and reset
    /// leaves them unchanged.
    /// </summary>
    long m_nTid = 0;
    long m_nTtid = 0;

    /// <summary>
    /// Set from the pair poll only while the state is CountDown; other states leave the last value
    /// in place. m_wariDiffTime follows the same rule.
    /// </summary>
    long m_countDownTime = 0;

    public long CountDownTime
    { get { return m_countDownTime; } }

    int m_wariDiffTime = 0;
    public int WariDifftime
    {
        get { return m_wariDiffTime; }
    }


    /// <summary>
    /// Treats DeviceHelper states 1, 2, 3 and 5 as online. Any other value, including 0 and 4,
    /// makes the callers fail or skip their request.
    /// </summary>
    bool checkNetwork()
    {
        int state = DeviceHelper.getNetWorkState();
        return state == 1 ||
            state == 2 ||
            state == 3 ||
            state == 5;
    }

    /// <summary>
    /// Works in two asynchronous steps. TeamRegisterNet first registers the player with the temp
    /// nickname, and only its callback, _createTeam, sends the create request, so m_handler has to
    /// survive both steps. When offline, the handler gets Net_Error at once and nothing is stored.
    /// </summary>
    public void createTeam(EventHandler handler)
    {
        if (!checkNetwork())
        {
            if (handler != null)
            {
                handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            return;
        }
        Singleton<GameValues>.Instance.OnNet = true;
        Singleton<UserDataManager>.Instance.setIsFirstGame();

        // Marked as captain before any reply so responseCreateTeam can compare. If the server
        // names someone else, the mismatch raises DataChanged.
        m_bIsCaptain = true;
        m_handler = handler;
        UIManager.setLoadingResquestType("41");
        Singleton<TeamRegisterNet>.Instance.requestRegister(Singleton<NativeDataManager>.Instance.GetTempNickName(), _createTeam);
    }

    void _createTeam()
    {
        // m_strUrl keeps the request url so TeamNetFail can include it in a transport-failure
        // report.
        JsonObject param = encodeCreateTeamParam();
        m_strUrl = sendCreateTeamRequest(param);
        Debugger.Log(m_strUrl);
    }

    /// <summary>
    /// Besides building the body, this sets the shared arena type to eHeigh. responseCreateTeam
    /// later copies that arena type into m_nRoomType, so the two have to stay in step.
    /// </summary>
    protected JsonObject encodeCreateTeamParam()
    {
        JsonObject obj = new JsonObject();
        obj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
        obj.encode("roomType", (int)EArenaType.eHeigh);
        obj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        return obj;
    }

    protected string sendCreateTeamRequest(JsonObject param)
    {
        return Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CREATE_5V5TEAM, param, string.Empty, responseCreateTeam);
    }

    /// <summary>
    /// The report reads httpRequestTime and m_dicHttpUrls by netData._key, so it has to run before
    /// RemoveRegisterHttpTime drops that key. Every response handler in this class keeps that
    /// order.
    /// </summary>
    protected void responseCreateTeam(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CREATE_5V5TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        Debugger.Log("ChHECKPROCESS----------  建队回调");
        if (!netData._isSuccess)
        {
            // On a transport failure the state becomes Error, the failure is reported with the
            // url, and the handler gets Net_Error once and is then cleared.
            m_emTeamState = TEAM_STATE.TEAM_STATE_Error;
            TeamNetFail(false, netData, ErrorNetType.eError_5v5_create_Team_Fail);
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
                m_handler = null;
            }
            return;
        }
        Debugger.Log("== create json ===" + netData._data.ToString());
        Create5v5TeamContent content = JsonMapper.ToObject<Create5v5TeamContent>(netData._data);
        if (content.code == 0)
        {
            GameLogic.ModeManager.setModeType(EModeType.e5V5Limited);
            // TO_GC is folded into CountDown here, so readers of Team_State never see TO_GC right
            // after a create.
            m_emTeamState = (TEAM_STATE)content.data.state;
            if (m_emTeamState == TEAM_STATE.TEAM_STATE_TO_GC)
            {
                m_emTeamState = TEAM_STATE.TEAM_STATE_CountDown;
            }
            // Any state showing that pairing is already under way turns StartPair on, which makes
            // update() poll the pair endpoint instead of the team endpoint.
            if (m_emTeamState == TEAM_STATE.TEAM_STATE_Pairing_Mate ||
                m_emTeamState == TEAM_STATE.TEAM_STATE_Pairing_Enemy ||
                m_emTeamState == TEAM_STATE.TEAM_STATE_CountDown ||
                m_emTeamState == TEAM_STATE.TEAM_STATE_InGame)
            {
                StartPair = true;
            }
            m_nCaptainId = (int)content.data.leaderUserId;
            bool isOriginCaptain = m_bIsCaptain;
            m_bIsCaptain = (m_nCaptainId == Singleton<UserDataManager>.Instance.UserId);
            if (isOriginCaptain != m_bIsCaptain)
            {
                DataChanged = true;
            }
            // The room type comes from the arena type set while encoding the request, not from the
            // reply.
            m_nRoomType = (int)Singleton<AgeManager>.Instance.arenaType;
            Singleton<SkillManager>.Instance.updateWeightCSV();
            m_nMemNum = content.data.number;
            m_strTeamId = content.data.teamId;
            m_nCreateTime = content.data.createTime;

            Debugger.Log("创建队伍回调数据 ===" + netData._data.ToString());
            // insertCaptainInHead has to run before updateList. It pins the captain to slot 0;
            // updateList then finds the captain already present, removes that id from the
            // dictionary, and does not place the captain a second time.
            insertCaptainInHead(content.data.m_mapMembers);
            updateList(content.data.m_mapMembers);
            // The raw reply is kept in TempNetData.pairJsonData, and savePairData stores the
            // request parameters so check5V5Game can resume this team later.
            Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(netData._data);
            savePairData();
            if (m_handler != null)
            {
                m_handler.Invoke(true, ERROR_CODE.ERROR_CODE_None);
                m_handler = null;
            }
        }
        else
        {
            // -999 hides the loading view, shows the update_content tip and returns. The state is
            // left as it was, and the handler is neither invoked nor cleared.
            if (content.code == -999)
            {
                UIManager.showLoading(false);
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("update_content"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                return;
            }
            m_emTeamState = TEAM_STATE.TEAM_STATE_Error;
            TeamNetFail(true, netData, ErrorNetType.eError_5v5_create_Team_Fail);
            if (m_handler != null)
            {
                ERROR_CODE errorCode = ERROR_CODE.ERROR_CODE_Net_Error;
                // For -13 the stored UserId is set to -1 and createTeam runs again with the same
                // handler, repeating the offline check and registration. The handler is then
                // invoked only by the outcome of that retry.
                if (content.code == -13)
                {
                    errorCode = ERROR_CODE.ERROR_CODE_USER_ERROR;
                    Singleton<UserDataManager>.Instance.UserId = -1;
                    createTeam(m_handler);
                    return;

                }
                m_handler.Invoke(false, errorCode);
                m_handler = null;
            }
        }
    }

    // 刷新队伍
    public void updateTeam()
    {
        // This is the polling request used while StartPair is false. When offline it shows a tip
        // and returns before clearing m_bUpdateFinished, so update() tries again a second later.
        if (!checkNetwork())
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
            Debugger.Log("Team5v5Manager updateTeam 无网络");
            return;
        }
        // Stays false until responseUpdateTeam sets it again, which stops update() from sending
        // another poll while this one is in flight.
        m_bUpdateFinished = false;
        JsonObject param = encodeUpdateTeamParam();
        m_strUrl = sendUpdateTeamRequest(param);
        Debugger.Log("update url is " + m_strUrl);
    }

    protected JsonObject encodeUpdateTeamParam()
    {
        JsonObject obj = new JsonObject();
        obj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        obj.encode("teamId", m_strTeamId);
        return obj;
    }

    protected string sendUpdateTeamRequest(JsonObject param)
    {
        return Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_UPDATE_5V5TEAM, param, string.Empty, responseUpdateTeam);
    }

    protected void responseUpdateTeam(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_UPDATE_5V5TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        // m_bUpdateFinished is set before the in-game check, so polling can resume even when the
        // reply is then ignored because a match is running.
        m_bUpdateFinished = true;
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "轮询回调");
        Debugger.Log("ChHECKPROCESS----------  轮询回调");
        // A failed poll only logs. State and members keep their last values, and the next poll
        // tries again.
        if (!netData._isSuccess)
        {
            Debugger.Log("responseUpdateTeam 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_update_team_fail + "errorcode= " + netData._errorCode.ToString());
            return;
        }
        Debugger.Log("== update team json ===" + netData._data.ToString());
        Team5v5DataContent content = JsonMapper.ToObject<Team5v5DataContent>(netData._data);
        if (content.code == 0)
        {
            m_emTeamState = (TEAM_STATE)content.data.state;
            if (m_emTeamState == TEAM_STATE.TEAM_STATE_TO_GC)
            {
                m_emTeamState = TEAM_STATE.TEAM_STATE_CountDown;
            }
            if (m_emTeamState == TEAM_STATE.TEAM_STATE_Pairing_Mate ||
                m_emTeamState == TEAM_STATE.TEAM_STATE_Pairing_Enemy ||
                m_emTeamState == TEAM_STATE.TEAM_STATE_CountDown ||
                m_emTeamState == TEAM_STATE.TEAM_STATE_InGame)
            {
                StartPair = true;
            }
            GameLogic.ModeManager.setModeType(EModeType.e5V5Limited);
            // Compared before m_nCaptainId is overwritten below; a new leader raises DataChanged.
            if (m_nCaptainId != content.data.leaderUserId)
            {
                DataChanged = true;
            }
            // CancelPair is not among the pairing states above, so this only matters when
            // StartPair was already on. Clearing it sends update() back to team polling.
            if (m_emTeamState == TEAM_STATE.TEAM_STARE_CancelPair)
            {
                StartPair = false;
            }
            m_nCaptainId = (int)content.data.leaderUserId;
            bool isOriginCaptain = m_bIsCaptain;
            m_nMemNum = content.data.number;
            m_strTeamId = content.data.teamId;
            m_nCreateTime = content.data.createTime;

            // Unlike create and join, the poll does not recompute m_bIsCaptain from leaderUserId.
            // insertCaptainInHead flips it when the captain in the member list becomes, or stops
            // being, the local user.
            insertCaptainInHead(content.data.m_mapMembers);
            updateList(content.data.m_mapMembers);
            // The field is read here, not the DataChanged property, so the flag stays set for the
            // UI after the event fires.
            if (m_bDataChanged)
            {
                EventDispatcher.instance.InvokeEvent(EventNameList.eEvent5v5DataChanged, null);
            }
        }
        else
        {
            // A non-zero code is only logged, and no local state changes.
            Debugger.Log("responseUpdateTeam 连接失败 2 code==" + netData._data);
            JsonData obj = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_update_team_fail + " msg:" + obj.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
    }

    // 启动队伍匹配
    public void startPair(EventHandler handler)
    {
        // Pairing_Mate is set before the server answers and stays set if the reply fails.
        // StartPair is not turned on here; update() keeps polling the team until a team poll
        // reports a pairing state and switches it on.
        m_emTeamState = TEAM_STATE.TEAM_STATE_Pairing_Mate;
        m_handler = handler;
        JsonObject param = new JsonObject();
        param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        param.encode("teamId", m_strTeamId);
        Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_START_PAIR_5V5, param, string.Empty, responsePair);
    }
    /// <summary>
    /// content.data is a boolean: true confirms the start and sets Pairing_Mate again, false
    /// reports START_PAIR_ERROR. The handler stays stored after any outcome.
    /// </summary>
    private void responsePair(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_START_PAIR_5V5, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "startPair回调");
        Debugger.Log("ChHECKPROCESS----------  responsePair");
        if (!netData._isSuccess)
        {
            Debugger.Log("responseUpdatePair 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_start_pair_fail + "errorcode= " + netData._errorCode.ToString());
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            return;

        }
        Debugger.Log("== update json ===" + netData._data.ToString());
        StartPair5v5TeamContent content = JsonMapper.ToObject<StartPair5v5TeamContent>(netData._data);
        if (content.code == 0)
        {
            if (content.data)
            {
                m_emTeamState = TEAM_STATE.TEAM_STATE_Pairing_Mate;
                if (m_handler != null)
                {
                    m_handler.Invoke(true, ERROR_CODE.ERROR_CODE_None);
                }
            }
            else
            {
                if (m_handler != null)
                {
                    m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_START_PAIR_ERROR);
                }
            }
        }
        else
        {
            Debugger.Log("responseUpdateTeam 连接失败 2 code==" + netData._data);
            JsonData obj = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_start_pair_fail + " msg:" + obj.ToJson() + "errorcode= " + netData._errorCode.ToString());
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_START_PAIR_ERROR);
            }
        }
    }
    /// <summary>
    /// This is the pair poll used while StartPair is true. pairType is the current mode, and tid
    /// and ttid echo what the previous pair reply returned, which is 0 before the first one.
    /// </summary>
    private void updatePair()
    {
        if (!checkNetwork())
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
            Debugger.Log("Team5v5Manager updatePair 无网络");
            return;
        }
        m_bUpdateFinished = false;
        JsonObject param = new JsonObject();
        param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        param.encode("teamId", m_strTeamId);
        param.encode("pairType", (int)GameLogic.ModeManager.getModeType());
        param.encode("tid", m_nTid);
        param.encode("ttid", m_nTtid);
        param.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_PAIR_5V5, param, string.Empty, responseUpdatePair);
        Debugger.Log("匹配url is " + m_strUrl);
    }
    /// <summary>
    /// The reply is first read as untyped JsonData so the state can be checked before choosing the
    /// typed Pair5v5TeamContent parse.
    /// </summary>
    private void responseUpdatePair(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_PAIR_5V5, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        m_bUpdateFinished = true;
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "轮询回调");
        Debugger.Log("ChHECKPROCESS----------  responseUpdatePair");
        if (!netData._isSuccess)
        {
            Debugger.Log("responseUpdatePair 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_update_pair_fail + "errorcode= " + netData._errorCode.ToString());
            return;

        }
        Debugger.Log("== update pair json ===" + netData._data.ToString());
        JsonData obj = JsonMapper.ToObject(netData._data);
        // JsonData implements IDictionary, so Contains tests for the key. A body without code
        // takes the logging branch, while a body whose code is non-zero is dropped with no log.
        if (((IDictionary)obj).Contains("code"))
        {
            int code = (int)obj["code"];
            if (code == 0)
            {

                JsonData objData = obj["data"];
                int state = (int)objData["state"];
                // The match has started. Battle flags, pair data and mode are set, all UI is
                // popped and the socket connection is opened. reset() runs last, so anything that
                // needs team fields has to read them before that call.
                if (state == (int)Team5v5Manager.TEAM_STATE.TEAM_STATE_InGame)
                {
                    Singleton<GameValues>.Instance.Team5V5Battle = true;
                    Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netData._data));
                    Debugger.Log(Singleton<TempNetData>.Instance.pairJsonData.ToJson());
                    UIManager.PopAll();
                    Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
                    GameLogic.ModeManager.setModeType(EModeType.e5V5Limited);
                    Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
                    Singleton<NetManager>.Instance.onConnectSocket();
                    reset();
                    //  战中，开始游戏
                }
                else
                {

                    Pair5v5TeamContent content = JsonMapper.ToObject<Pair5v5TeamContent>(netData._data);
                    m_emTeamState = (TEAM_STATE)content.data.state;
                    // Only the listed states touch members. End, None, Error and STOP just update
                    // m_emTeamState.
                    switch ((TEAM_STATE)m_emTeamState)
                    {
                        case TEAM_STATE.TEAM_STATE_Pairing_Mate:
                        case TEAM_STATE.TEAM_STATE_Pairing_Enemy:
                        // Pairing and countdown states refresh the members and the match ids; the
                        // countdown fields are written only for CountDown.
                        case TEAM_STATE.TEAM_STATE_CountDown:
                            //   匹配中，更本成员
                            if (m_emTeamState == TEAM_STATE.TEAM_STATE_CountDown)
                            {
                                m_countDownTime = content.data.countDownTime;
                                m_wariDiffTime = content.data.wariDiffTime;


                            }
                            updateList(content.data.m_mapMembers);

                            m_nTid = content.data.tid;
                            m_nTtid = content.data.ttid;
                            break;
                        // Back in the gathering phase, StartPair turns off so the next poll goes
                        // to the team endpoint. Only RETURN_Concentrate pins the captain again
                        // before the merge.
                        case TEAM_STATE.TEAM_STATE_Concentrate:
                        case TEAM_STATE.TEAM_STARE_RETURN_Concentrate:
                        case TEAM_STATE.TEAM_STARE_CancelPair:
                            if (m_emTeamState == TEAM_STATE.TEAM_STARE_RETURN_Concentrate)
                            {
                                insertCaptainInHead(content.data.m_mapMembers);
                            }
                            StartPair = false;
                            updateList(content.data.m_mapMembers);
                            break;
                        // Unlike the create, join and team-poll replies, TO_GC is stored as it is
                        // here rather than folded into CountDown.
                        case TEAM_STATE.TEAM_STATE_TO_GC:
                            updateList(content.data.m_mapMembers);
                            break;
                    }
                }

                if (m_bDataChanged)
                {
                    EventDispatcher.instance.InvokeEvent(EventNameList.eEvent5v5DataChanged, null);
                }
            }
        }
        else
        {

            Debugger.Log("responseUpdateTeam 连接失败 2 code==" + netData._data);
            JsonData obj1 = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_update_pair_fail + " msg:" + obj1.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
    }
    /// <summary>
    /// Stores the pair parameters as a JSON string in native storage. check5V5Game,
    /// returnGameRequest and reconnectionRequest send that string back unchanged to the pair
    /// endpoint. pairType is fixed to e5V5Limited here, whereas updatePair sends the current mode.
    /// </summary>
    void savePairData()
    {
        JsonObject param = new JsonObject();
        param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        param.encode("teamId", m_strTeamId);
        param.encode("pairType", (int)EModeType.e5V5Limited);
        param.encode("tid", m_nTid);
        param.encode("ttid", m_nTtid);
        param.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        Singleton<NativeDataManager>.Instance.set5V5PairData((param.getJsonString()));
    }
    /// <summary>
    /// Switches to CancelPair and turns StartPair off before sending, so update() polls the team
    /// endpoint even before the reply arrives. operatorType 1 tells this request apart from
    /// quitTeam's operatorType 2 on the same endpoint.
    /// </summary>
    public void cancelPair(EventHandler handler)
    {
        m_emTeamState = TEAM_STATE.TEAM_STARE_CancelPair;
        StartPair = false;
        m_handler = handler;
        JsonObject param = new JsonObject();
        param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        param.encode("teamId", m_strTeamId);
        param.encode("operatorType", 1);
        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CANCEL_PAIR_5V5, param, string.Empty, responseCancelPair);
        Debugger.Log("取消匹配 " + m_strUrl);
    }

    /// <summary>
    /// On success the members are merged and the state returns to Concentrate. Any failure invokes
    /// the handler with Net_Error, and the handler is not cleared.
    /// </summary>
    private void responseCancelPair(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CANCEL_PAIR_5V5, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "轮询回调");
        Debugger.Log("ChHECKPROCESS----------  responseUpdatePair");
        if (!netData._isSuccess)
        {
            Debugger.Log("responseUpdatePair 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_cancel_pair_fail + "errorcode= " + netData._errorCode.ToString());
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            return;

        }
        Debugger.Log("== cancel pair json ===" + netData._data.ToString());
        Pair5v5TeamContent content = JsonMapper.ToObject<Pair5v5TeamContent>(netData._data);
        if (content.code == 0)
        {
            updateList(content.data.m_mapMembers);
            m_emTeamState = TEAM_STATE.TEAM_STATE_Concentrate;
            StartPair = false;
            if (m_handler != null)
            {
                m_handler.Invoke(true, ERROR_CODE.ERROR_CODE_None);
            }
        }
        else
        {
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            Debugger.Log("responseUpdateTeam 连接失败 2 code==" + netData._data);
            JsonData obj = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_cancel_pair_fail + " msg:" + obj.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
    }

    /// <summary>
    /// The dictionary is keyed by user id. This finds the first member whose isCaptain() is true
    /// and copies it into slot 0; with no captain in the dictionary nothing changes. Example: slots
    /// [A, B, C] with B now captain. B's old slot is reset and slot 0 becomes B, giving [B, -, C].
    /// updateList then finds A missing from the slots and places it in slot 1, giving [B, A, C].
    /// </summary>
    protected void insertCaptainInHead(Dictionary<int, TeamMemModel> dic)
    {
        TeamMemModel captain = null;
        foreach (KeyValuePair<int, TeamMemModel> item in dic)
        {
            if (item.Value.isCaptain())
            {
                captain = item.Value;
                break;
            }
        }
        if (captain != null)
        {
            // An empty slot 0 means this is the first fill. Slot 0 is written without touching
            // m_bIsCaptain or raising DataChanged.
            if (m_aryMembers[0] != null && m_aryMembers[0].userId > 0)
            {
                if (m_bIsCaptain) // 原来是队长
                {
                    // 队长变成别人
                    if (Singleton<UserDataManager>.Instance.UserId != captain.userId)
                    {
                        m_bIsCaptain = false;
                        // 更新按钮
                        DataChanged = true;
                    }
                }
                else
                {
                    //当前队长是我
                    if (captain.userId == Singleton<UserDataManager>.Instance.UserId)
                    {
                        m_bIsCaptain = true;
                        // 更新按钮
                        DataChanged = true;
                    }
                }
                //从原来的其他队长中的位置移除
                if (m_aryMembers[0].userId != captain.userId)
                {
                    foreach (TeamMemModel model in m_aryMembers)
                    {
                        if (model.userId == captain.userId)
                        {
                            model.reset();
                            break;
                        }
                    }
                    DataChanged = true;
                }

            }
            // Fields are copied instead of the slot object being replaced, so the slot keeps its
            // index and any outside reference to it stays valid.
            m_aryMembers[0].userId = captain.userId;
            m_aryMembers[0].eid = captain.eid;
            m_aryMembers[0].leader = captain.leader;
            m_aryMembers[0].nick = captain.nick;
            m_aryMembers[0].skinId = captain.skinId;
        }
    }

    /// <summary>
    /// Merges a server member dictionary, keyed by user id, into the five slots in three passes.
    /// Slots whose user is gone are reset, users still present are removed from the dictionary, and
    /// what remains goes into the first empty slots in order. The caller's dictionary is changed,
    /// and kept members get only their skinId refreshed. Example: slots [A, B, -, -, -] and
    /// dictionary {A, C}: B is reset, A is kept, and C fills slot 1, giving [A, C, -, -, -].
    /// </summary>
    protected void updateList(Dictionary<int, TeamMemModel> dic)
    {
        // A null dictionary leaves the slots untouched and skips the kick check.
        if (dic == null)
        {
            Debugger.Log("队伍数据为空");
            return;
        }
        List<int> keys = new List<int>();
        // 寻找已经离开的成员
        foreach (TeamMemModel model in m_aryMembers)
        {
            if (model != null && model.userId > 0)
            {
                // 已经不在队伍中的userid  变成-1
                if (dic.ContainsKey(model.userId) == false)
                {
                    // 存在玩家退出队伍
                    DataChanged = true;
                    model.reset();
                }
                else
                {
                    keys.Add(model.userId);
                    model.skinId = dic[model.userId].skinId;

                }
            }
        }
        // 把原有的离开的成员清除掉
        if (keys != null && keys.Count > 0)
        {
            foreach (int key in keys)
            {
                dic.Remove(key);
            }
        }
        // 重新添加新加入的成员
        foreach (KeyValuePair<int, TeamMemModel> item in dic)

        {
            // DataChanged is raised for every new entry, even one that finds no empty slot. When
            // all five slots are taken, the entry is dropped.
            DataChanged = true;
            for (int i = 0; i < m_aryMembers.Count; ++i)
            {
                if (m_aryMembers[i].userId > 0)
                {
                    continue;
                }
                m_aryMembers[i].userId = item.Value.userId;
                m_aryMembers[i].eid = item.Value.eid;
                m_aryMembers[i].leader = item.Value.leader;
                m_aryMembers[i].nick = item.Value.nick;
                m_aryMembers[i].skinId = item.Value.skinId;
                break;
            }
        }
        // Only a non-captain runs the kick check, and it runs after the slots match the server
        // list.
        if (!m_bIsCaptain)
        {
            checkKickOff();
        }
    }

    /// <summary>
    /// bHttpSuccess true means the request completed but the server code was non-zero, so the body
    /// is parsed and included in the report. False means the transport failed, so the raw data and
    /// the last m_strUrl go into the report instead.
    /// </summary>
    private void TeamNetFail(bool bHttpSuccess, NetData netData, ErrorNetType type)
    {
        if (bHttpSuccess)
        {
            Debugger.Log("TeamNetFail 连接失败 2 code==" + netData._data);
            JsonData obj = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)type + " msg:" + obj.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
        else
        {
            Debugger.Log("TeamNetFail 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)type + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString() + "url: " + m_strUrl);
        }
    }




    // 是否已经被当前队长踢出队伍了
    bool checkKickOff()
    {
        // 队员检查自己是否被踢
        bool isKickedOff = true;
        // The local user counts as kicked when no slot holds its UserId after a merge. This
        // includes a reply that lists no members at all, because every slot is then reset.
        foreach (TeamMemModel model in m_aryMembers)
        {
            if (model.userId == Singleton<UserDataManager>.Instance.UserId)
            {
                isKickedOff = false;
                break;
            }
        }
        if (isKickedOff)
        {
            // The flag stays set until reset, and the saved pair data is emptied so the resume
            // checks do not send for this team again.
            m_bIsBeKickOffed = true;
            Singleton<NativeDataManager>.Instance.set5V5PairData(string.Empty);
        }
        return isKickedOff;
    }

    // 踢出队伍
    public void kickOffMember(int nMemId)
    {
        // Only the captain can send a kick; anyone else returns silently. The request shares the
        // DISSOLVE_5V5TEAM task with join and quit, told apart by opType, and kickUid names the
        // target. The local slots are not changed; the next poll's updateList clears the kicked
        // member.
        if (!m_bIsCaptain)
        {
            return;
        }
        JsonObject param = new JsonObject();
        param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        param.encode("teamId", m_strTeamId);
        int nType = (int)OPTYPRE.OPTypr_KICKOFF;
        param.encode("opType", nType);
        param.encode("inviteUid", 0);
        param.encode("kickUid", nMemId);
        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_DISSOLVE_5V5TEAM, param, string.Empty, responsekickOffMember);
        Debugger.Log("kickoff team url is " + m_strUrl);
    }
    /// <summary>
    /// A kick reply only logs. There is no handler, and nothing local changes.
    /// </summary>
    private void responsekickOffMember(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_KICKOFF_5V5TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "踢人回调");
        Debugger.Log("ChHECKPROCESS----------  踢人回调");
        if (!netData._isSuccess)
        {
            TeamNetFail(false, netData, ErrorNetType.eError_5v5_dissolve_fail);
            return;
        }
        Debugger.Log("== kickoff json ===" + netData._data.ToString());
        KickOff5v5DataContent content = JsonMapper.ToObject<KickOff5v5DataContent>(netData._data);
        if (content.code == 0 && content.data == true)
        {
            Debugger.Log("踢人成功");
        }
        else
        {
            TeamNetFail(true, netData, ErrorNetType.eError_5v5_dissolve_fail);
        }
    }

    // 加入队伍
    public void joinTeam(string strTeamId, string strInvitaterId, EventHandler handler)
    {
        // When offline, the handler fails at once. When the cloud config lists a newer build, the
        // update tips open instead and the handler is not invoked.
        if (!checkNetwork())
        {
            if (handler != null)
            {
                handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            return;
        }
        string url = _getUpdateUrl();
        if (url != string.Empty)
        {
            GameLogic.SetUpdateUrl(url);
            UIManager.CreateUI(UIType.UI_UpdateTips);
            return;
        }

        // On the start screen, a nickname typed into the login input replaces the stored temp
        // nickname before registration uses it.
        if (UIManager.GetStackTopUIType() == UIType.UI_Start)
        {
            GameObject loginObj = UIManager.GetUI(UIType.UI_Start);
            if (loginObj != null)
            {
                LoginPanelManager mgr = loginObj.GetComponent<LoginPanelManager>();
                if (mgr != null && mgr.inputItem != null && mgr.inputItem.value != string.Empty)
                {
                    string nickName = mgr.inputItem.value;
                    if (nickName != Singleton<NativeDataManager>.Instance.GetTempNickName())
                    {
                        Singleton<NativeDataManager>.Instance.SetTempNickName(nickName);
                        Singleton<TempNetData>.Instance.nickName = nickName;
                    }
                }
            }
        }
        // There are three paths by account sync state. Finished runs checkAccountSync first, in
        // progress hands the join parameters to UserDataManager, and any other state registers
        // straight away. Both register paths store team id, handler and inviter before
        // requestRegister, so _joinTeam can read them.
        UserSynchroizedType userType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
        if (userType == UserSynchroizedType.SynchronizedFinish)
        {
            Singleton<UserDataManager>.Instance.checkAccountSync(delegate(int state)
                {
                    UIManager.showLoading(false);

                    Singleton<GameValues>.Instance.OnNet = true;
                    Singleton<UserDataManager>.Instance.setIsFirstGame();

                    m_strTeamId = strTeamId;
                    m_handler = handler;
                    m_strInvitatorId = strInvitaterId;
                    string nickName = Singleton<NativeDataManager>.Instance.GetTempNickName();
                    // Nickname fallback order: the stored temp nickname, then the account
                    // nickname, then a random name that is also saved as the temp nickname.
                    if (nickName == string.Empty)
                    {
                        nickName = Singleton<UserDataManager>.Instance.NickName;
                        if (nickName == string.Empty)
                        {
                            string temp = Singleton<GameValues>.Instance.getRandomName();
                            nickName = temp;
                            Singleton<NativeDataManager>.Instance.SetTempNickName(nickName);
                        }
                    }
                    Debugger.Log("*********注册名字 + " + nickName);
                    Singleton<TeamRegisterNet>.Instance.requestRegister(nickName, _joinTeam);
                });
        }
        else if (userType == UserSynchroizedType.SynchronizedIng)
        {
            // With a null handler nothing is queued and the join does not happen.
            if (handler != null)
            {
                Singleton<UserDataManager>.Instance.set5V5InviteFlagAndRquestPar(strTeamId, strInvitaterId, handler);
            }
        }
        else
        {
            Singleton<GameValues>.Instance.OnNet = true;
            Singleton<UserDataManager>.Instance.setIsFirstGame();

            m_strTeamId = strTeamId;
            m_handler = handler;
            m_strInvitatorId = strInvitaterId;
            string nickName = Singleton<NativeDataManager>.Instance.GetTempNickName();
            if (nickName == string.Empty)
            {
                nickName = Singleton<UserDataManager>.Instance.NickName;
                if (nickName == string.Empty)
                {
                    string temp = Singleton<GameValues>.Instance.getRandomName();
                    nickName = temp;
                    Singleton<NativeDataManager>.Instance.SetTempNickName(nickName);
                }
            }
            Debugger.Log("*********注册名字 + " + nickName);
            Singleton<TeamRegisterNet>.Instance.requestRegister(nickName, _joinTeam);
        }
    }
    private void _joinTeam()
    {
        // Runs as the registration callback and reads the m_strTeamId and m_strInvitatorId set in
        // joinTeam. The nickname sent comes from TempNetData, not from the name passed to
        // registration.
        JsonObject param = new JsonObject();
        param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        param.encode("teamId", m_strTeamId);
        int nType = (int)OPTYPRE.OPTypr_Join;
        param.encode("opType", nType);
        param.encode("inviteUid", m_strInvitatorId);
        param.encode("kickUid", 0);
        param.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        param.encode("nickname", Singleton<TempNetData>.Instance.nickName);
        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_DISSOLVE_5V5TEAM, param, string.Empty, responseJoinTeam);
        Debugger.Log("join team url is " + m_strUrl);
    }
    private void responseJoinTeam(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_JOIN_5V5TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        // Loading is hidden first, so every branch below, including the early -999 return, leaves
        // it off.
        UIManager.showLoading(false);
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "加入队伍回调");
        Debugger.Log("ChHECKPROCESS----------  加入队伍回调");
        if (!netData._isSuccess)
        {
            UIManager.showLoading(false);
            TeamNetFail(false, netData, ErrorNetType.eError_5v5_join_team_fail);
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
                m_handler = null;
            }
            return;
        }
        Debugger.Log("== join json ===" + netData._data.ToString());
        JoinTeam5v5Content content = JsonMapper.ToObject<JoinTeam5v5Content>(netData._data);
        bool bSuccess = false;
        ERROR_CODE errCode = ERROR_CODE.ERROR_CODE_None;
        if (content.code == 0)
        {
            m_emTeamState = (TEAM_STATE)content.data.state;
            // An End state means the team has already been dissolved. The join fails with
            // TeamID_error, and the stored state stays End.
            if (m_emTeamState == TEAM_STATE.TEAM_STATE_End)
            {

                bSuccess = false;
                errCode = ERROR_CODE.ERROR_CODE_TeamID_error;
            }
            else
            {
                if (m_emTeamState == TEAM_STATE.TEAM_STATE_TO_GC)
                {
                    m_emTeamState = TEAM_STATE.TEAM_STATE_CountDown;
                }
                if (m_emTeamState == TEAM_STATE.TEAM_STATE_Pairing_Mate ||
                    m_emTeamState == TEAM_STATE.TEAM_STATE_Pairing_Enemy ||
                    m_emTeamState == TEAM_STATE.TEAM_STATE_CountDown ||
                    m_emTeamState == TEAM_STATE.TEAM_STATE_InGame)
                {
                    StartPair = true;
                }
                m_nCaptainId = (int)content.data.leaderUserId;
                bool isOriginCaptain = m_bIsCaptain;
                m_bIsCaptain = (m_nCaptainId == Singleton<UserDataManager>.Instance.UserId);
                if (isOriginCaptain != m_bIsCaptain)
                {
                    DataChanged = true;
                }
                // A room type of 0 or below defaults to eHeigh. The result sets the shared arena
                // type and reloads the skill weight table.
                content.data.roomType = content.data.roomType <= 0 ? (int)EArenaType.eHeigh : content.data.roomType;
                m_nRoomType = content.data.roomType;
                Singleton<AgeManager>.Instance.arenaType = (EArenaType)m_nRoomType;
                Singleton<SkillManager>.Instance.updateWeightCSV();
                m_nMemNum = content.data.number;
                m_strTeamId = content.data.teamId;
                m_nCreateTime = content.data.createTime;

                insertCaptainInHead(content.data.m_mapMembers);
                updateList(content.data.m_mapMembers);
                Debugger.Log("加入回调数据 ===" + netData._data.ToString());
                bSuccess = true;
                savePairData();
                // With more than one UI on the stack, the top one is popped before the team panel
                // opens.
                if (UIManager.m_stack.Count > 1)
                {
                    UIManager.PopUI();
                }
                UIManager.CreateUI(UIType.UI_Team5V5Panel);
            }
        }
        else
        {
            // -999 shows the update tip and returns before the handler runs, so the caller gets no
            // result.
            if (content.code == -999)
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("update_content"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                return;
            }
            // A server code not listed here leaves errCode as None while bSuccess stays false.
            // Every non-zero case is still reported through TeamNetFail.
            switch (content.code)
            {
                case -11:
                    errCode = ERROR_CODE.ERROR_CODE_TEAM_PAIRING;
                    break;
                case -12:
                    errCode = ERROR_CODE.ERROR_CODE_IN_GAME;
                    break;
                case -13:
                    errCode = ERROR_CODE.ERROR_CODE_USER_ERROR;
                    break;
                case -22:// 队伍未找到
                case -21:// 队伍id错误
                case -23:// 队伍未初始化
                    errCode = ERROR_CODE.ERROR_CODE_TeamID_error;
                    break;
                case -24:// 队伍已满
                    errCode = ERROR_CODE.ERROR_CODE_Team_full;
                    break;
            }
            TeamNetFail(true, netData, ErrorNetType.eError_5v5_join_team_fail);
        }
        // A user error sets the stored UserId to -1; unlike createTeam, the join is not retried.
        if (errCode == ERROR_CODE.ERROR_CODE_USER_ERROR)
        {
            Singleton<UserDataManager>.Instance.UserId = -1;
        }
        if (m_handler != null)
        {
            m_handler.Invoke(bSuccess, errCode);
            m_handler = null;
        }
    }

    // 退出队伍
    public void quitTeam(EventHandler handler)
    {
        if (!checkNetwork())
        {
            if (handler != null)
            {
                handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            return;
        }
        // Gathering states, CancelPair and Pairing_Mate leave through the team operation request
        // with opType Exit. Every other state, including None, Error, Pairing_Enemy, CountDown,
        // TO_GC and InGame, sends cancel-pair with operatorType 2, and responseQuitPair handles
        // the reply.
        if (m_emTeamState == TEAM_STATE.TEAM_STATE_Concentrate ||
            m_emTeamState == TEAM_STATE.TEAM_STATE_Pairing_Mate ||
            m_emTeamState == TEAM_STATE.TEAM_STARE_RETURN_Concentrate ||
            m_emTeamState == TEAM_STATE.TEAM_STARE_CancelPair)
        {
            m_handler = handler;
            JsonObject param = new JsonObject();
            param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
            param.encode("teamId", m_strTeamId);
            int nType = (int)OPTYPRE.OPTypr_Exit;
            param.encode("opType", nType);
            param.encode("inviteUid", 0);
            param.encode("kickUid", 0);
            m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_DISSOLVE_5V5TEAM, param, string.Empty, responseQuitTeam);
            Debugger.Log("quit team url is " + m_strUrl);
        }
        else
        {
            m_handler = handler;
            JsonObject param = new JsonObject();
            param.encode("userId", Singleton<UserDataManager>.Instance.UserId);
            param.encode("teamId", m_strTeamId);
            param.encode("operatorType", 2);
            Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CANCEL_PAIR_5V5, param, string.Empty, responseQuitPair);
        }

    }
    private void responseQuitTeam(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_QUIT_5V5TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "退出队伍回调");
        Debugger.Log("ChHECKPROCESS----------  退出队伍回调");
        bool bSuccess = false;
        ERROR_CODE errCode = ERROR_CODE.ERROR_CODE_None;
        // A transport failure logs and returns before the handler and before reset. The caller
        // gets no result, and local team state stays as it was.
        if (!netData._isSuccess)
        {
            bSuccess = false;
            errCode = ERROR_CODE.ERROR_CODE_Net_Error;
            TeamNetFail(false, netData, ErrorNetType.eError_5v5_quit_team_fail);
            return;
        }
        Debugger.Log("== quit json ===" + netData._data.ToString());
        QuitTeamContent content = JsonMapper.ToObject<QuitTeamContent>(netData._data);
        if (content.code == 0)
        {
            // With code 0 but data false, the handler gets false with None, and reset still runs
            // below because the error code is not TEAM_PAIRING.
            if (content.data == true)
            {
                bSuccess = true;
                errCode = ERROR_CODE.ERROR_CODE_None;
                m_emTeamState = TEAM_STATE.TEAM_STATE_End;
                Singleton<NativeDataManager>.Instance.set5V5PairData(string.Empty);
                Debugger.Log("退出回调数据 ===" + netData._data.ToString());
            }
        }
        else if (content.code == -11) //正在匹配中不能解散或退出
        {
            bSuccess = false;
            errCode = ERROR_CODE.ERROR_CODE_TEAM_PAIRING;
        }
        else
        {
            bSuccess = false;
            errCode = ERROR_CODE.ERROR_CODE_Net_Error;
            TeamNetFail(true, netData, ErrorNetType.eError_5v5_quit_team_fail);
        }
        if (m_handler != null)
        {
            m_handler.Invoke(bSuccess, errCode);
            m_handler = null;
        }
        // The handler runs before reset() so it can still read team state. Local state is kept
        // when the server refuses with -11, since the player is still in the team.
        if (errCode != ERROR_CODE.ERROR_CODE_TEAM_PAIRING)
        {
            reset();
        }
    }

    private void responseQuitPair(NetData netData)
    {
        // On success the state drops back to Concentrate and the saved pair data is emptied, but
        // the team fields and slots are kept. No reset runs here, and the handler is not cleared.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CANCEL_PAIR_5V5, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "轮询回调");
        Debugger.Log("ChHECKPROCESS----------  responseUpdatePair");
        if (!netData._isSuccess)
        {
            Debugger.Log("responseUpdatePair 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_cancel_pair_fail + "errorcode= " + netData._errorCode.ToString());
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            return;

        }
        Debugger.Log("== cancel pair json ===" + netData._data.ToString());
        Pair5v5TeamContent content = JsonMapper.ToObject<Pair5v5TeamContent>(netData._data);
        if (content.code == 0)
        {
            updateList(content.data.m_mapMembers);
            m_emTeamState = TEAM_STATE.TEAM_STATE_Concentrate;
            StartPair = false;
            if (m_handler != null)
            {
                m_handler.Invoke(true, ERROR_CODE.ERROR_CODE_None);
            }
            Singleton<NativeDataManager>.Instance.set5V5PairData(string.Empty);
        }
        else
        {
            if (m_handler != null)
            {
                m_handler.Invoke(false, ERROR_CODE.ERROR_CODE_Net_Error);
            }
            Debugger.Log("responseUpdateTeam 连接失败 2 code==" + netData._data);
            JsonData obj = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_cancel_pair_fail + " msg:" + obj.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
    }

    public void update()
    {
        // m_fPassingTime keeps growing while a poll is in flight, so a slow reply is followed by a
        // poll on the very next frame. Example: after a reply that took 2.5 s the total is above
        // 1.0, so the next frame sends a poll and sets it back to 0.
        m_fPassingTime += UnityEngine.Time.deltaTime;
        if (m_fPassingTime >= 1.0f && m_bUpdateFinished)
        {
            m_fPassingTime = 0.0f;

            if (!StartPair)
            {
                updateTeam();
            }
            else
            {
                updatePair();
            }
        }
    }
    public void reset()
    {
        // Clears team identity, state, members, flags and handler, and marks polling as idle.
        // m_bIsCaptain, the match ids, the countdown values, the invite fields and the saved pair
        // data keep their values.
        m_nCaptainId = 0;
        m_nRoomType = 0;
        m_emTeamState = TEAM_STATE.TEAM_STATE_None;
        m_nMemNum = 0;
        m_nCreateTime = 0;
        m_fPassingTime = 0.0f;
        m_handler = null;
        m_bDataChanged = false;
        m_strInvitatorId = string.Empty;
        m_strTeamId = string.Empty;
        m_bStartPair = false;
        m_bIsBeKickOffed = false;
        foreach (TeamMemModel model in m_aryMembers)
        {
            model.reset();
        }
        m_bUpdateFinished = true;
    }

    public List<TeamMemModel> getTeamMembers()
    {
        // Returns the live slot list itself, not a copy. Callers see later merges, and any change
        // they make alters this manager's slots.
        List<TeamMemModel> ary = new List<TeamMemModel>();
        ary = m_aryMembers;
        return m_aryMembers;
    }

    public void check5V5Game()
    {
        // Replays the saved pair parameters to the pair endpoint to learn whether the saved team
        // still exists. An empty saved string sends nothing and leaves the loading view off.
        string pairData = Singleton<NativeDataManager>.Instance.get5V5PairData();
        if (pairData != string.Empty)
        {
            Singleton<GameValues>.Instance.OnNet = true;
            UIManager.showLoading(true);
            JsonObject paramsJO = new JsonObject(JsonMapper.ToObject(pairData));
            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_PAIR_5V5, paramsJO, string.Empty, check5v5Responce);
            Debugger.Log("check5V5Game---------- url: " + url);
        }
    }
    private void check5v5Responce(NetData netData)
    {
        // Restores the team after a restart. InGame opens the return panel and drops any pending
        // invite. End returns and leaves the saved data as it is. Other states look up the team id
        // and open the panel for that phase, and a non-zero code empties the saved data. Every
        // path that does not return early ends with checkRevInvitate.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CHECK_STATE_5V5, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        UIManager.showLoading(false);
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "检测5V5队伍是否还在游戏中");
        Debugger.Log("ChHECKPROCESS----------  check5v5Responce");
        if (!netData._isSuccess)
        {
            Debugger.Log("check5v5Responce 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_check_team_fail + "errorcode= " + netData._errorCode.ToString());
            return;
        }
        Debugger.Log("== update json ===" + netData._data.ToString());
        JsonData obj = JsonMapper.ToObject(netData._data);
        if (((IDictionary)obj).Contains("code"))
        {
            int code = (int)obj["code"];
            if (code == 0)
            {

                JsonData objData = obj["data"];
                int state = (int)objData["state"];

                if (state == (int)Team5v5Manager.TEAM_STATE.TEAM_STATE_InGame)
                {
                    UIManager.CreateUI(UIType.UI_Team5V5Return);
                    RecvOutInvitate = false;
                    InvitateMsg = string.Empty;
                    return;
                }
                else if (state == (int)Team5v5Manager.TEAM_STATE.TEAM_STATE_End)
                {
                    //   队伍解散了
                    Debugger.Log("房间已结束");
                    return;
                }
                else
                {
                    // getTeamId also merges the reply's members into the slots. An empty result
                    // means the local user appears in no listed team, so the saved data is
                    // cleared.
                    m_strTeamId = getTeamId(netData);
                    Debugger.Log("check5v5Responce teamid is " + m_strTeamId);
                    if (m_strTeamId == string.Empty)
                    {
                        Debugger.Log("未查找到teamid");
                        Singleton<NativeDataManager>.Instance.set5V5PairData(string.Empty);
                        return;
                    }
                    // m_emTeamState is not set in this handler; the first poll after the panel
                    // opens fills it in. States outside both groups open no panel but still save
                    // the pair data again.
                    switch ((TEAM_STATE)state)
                    {
                        case TEAM_STATE.TEAM_STATE_Concentrate:
                        case TEAM_STATE.TEAM_STATE_Pairing_Mate:
                        case TEAM_STATE.TEAM_STARE_RETURN_Concentrate:
                        case TEAM_STATE.TEAM_STARE_CancelPair:
                            // 集合中
                            if (state == (int)TEAM_STATE.TEAM_STATE_Pairing_Mate)
                            {
                                StartPair = true;

                            }
                            UIManager.CreateUI(UIType.UI_Team5V5Panel);
                            break;
                        case TEAM_STATE.TEAM_STATE_Pairing_Enemy:
                        case TEAM_STATE.TEAM_STATE_CountDown:
                        case TEAM_STATE.TEAM_STATE_TO_GC:
                            // 倒计时中
                            StartPair = true;
                            UIManager.CreateUI(UIType.UI_Team5V5Pre);
                            break;
                    }

                    // Saves again using the team id just found, replacing the stored string.
                    savePairData();
                }
            }
            else
            {
                Singleton<NativeDataManager>.Instance.set5V5PairData(string.Empty);
            }
        }
        else
        {
            Debugger.Log("check5v5Responce 连接失败 2 code==" + netData._data);
            JsonData obj1 = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_check_team_fail + " msg:" + obj1.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
        checkRevInvitate();
    }

    string getTeamId(NetData netData)
    {
        // Does two jobs. It merges m_mapMembers into the slots when the map is non-empty, then
        // returns the id of the first team in m_teamList whose members include the local UserId,
        // or an empty string when none do.
        string teamId = string.Empty;
        Pair5v5TeamContent content = JsonMapper.ToObject<Pair5v5TeamContent>(netData._data);
        if (content.data.m_mapMembers.Count > 0)
        {
            insertCaptainInHead(content.data.m_mapMembers);
            updateList(content.data.m_mapMembers);
        }
        int nUserId = Singleton<UserDataManager>.Instance.UserId;
        foreach (Pair5v5TeamItemData itm in content.data.m_teamList)
        {
            bool isFind = false;
            foreach (TeamMemModel model in itm.teamMembers)
            {
                if (model != null && model.userId == nUserId)
                {
                    isFind = true;
                    break;
                }
            }
            if (isFind)
            {
                teamId = itm.teamId;
                break;
            }
        }
        return teamId;
    }

    void checkRevInvitate()
    {
        // Reading RecvOutInvitate and InvitateMsg clears both, so a pending invite is forwarded to
        // ShareHelper.join5v5Team at most once.
        Debugger.Log("*******************(checkRevInvitate)");

        if (RecvOutInvitate == true)
        {
            Debugger.Log("*******************(ShareHelper.join5v5Team)");
            ShareHelper.join5v5Team(InvitateMsg);
        }
    }

    public void returnGameRequest()
    {
        // Uses the same saved parameters and endpoint as check5V5Game, with returnGameResponce
        // handling the reply. Nothing is sent when no data is saved.
        string pairData = Singleton<NativeDataManager>.Instance.get5V5PairData();
        if (pairData != string.Empty)
        {
            UIManager.showLoading(true);
            JsonObject paramsJO = new JsonObject(JsonMapper.ToObject(pairData));
            Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_PAIR_5V5, paramsJO, string.Empty, returnGameResponce);
        }
    }

    private void returnGameResponce(NetData netData)
    {
        // Acts only on an InGame state. The battle setup matches responseUpdatePair's InGame
        // branch, but it also records the user id in TempNetData and does not call reset. Other
        // states and non-zero codes do nothing beyond hiding the loading view.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CHECK_STATE_5V5, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        UIManager.showLoading(false);
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "返回5V5游戏");
        Debugger.Log("ChHECKPROCESS----------  returnGameResponce");
        if (!netData._isSuccess)
        {
            Debugger.Log("returnGameResponce 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_return_team_fail + "errorcode= " + netData._errorCode.ToString());
            return;
        }
        Debugger.Log("== update json ===" + netData._data.ToString());
        JsonData obj = JsonMapper.ToObject(netData._data);
        if (((IDictionary)obj).Contains("code"))
        {
            int code = (int)obj["code"];
            if (code == 0)
            {

                JsonData objData = obj["data"];
                int state = (int)objData["state"];

                if (state == (int)Team5v5Manager.TEAM_STATE.TEAM_STATE_InGame)
                {
                    Singleton<GameValues>.Instance.Team5V5Battle = true;
                    Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netData._data));
                    Debugger.Log(Singleton<TempNetData>.Instance.pairJsonData.ToJson());
                    Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
                    UIManager.PopAll();

                    Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
                    GameLogic.ModeManager.setModeType(EModeType.e5V5Limited);
                    Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
                    Singleton<TempNetData>.Instance.userId = Singleton<UserDataManager>.Instance.UserId;
                    Singleton<NetManager>.Instance.onConnectSocket();

                }
            }
        }
        else
        {
            Debugger.Log("returnGameResponce 连接失败 2 code==" + netData._data);
            JsonData obj1 = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_return_team_fail + " msg:" + obj1.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
    }
    public void reconnectionRequest()
    {
        // With no saved pair data it goes straight to returnLoginMethon; otherwise the reply
        // decides between rejoining the match and returning to login.
        string pairData = Singleton<NativeDataManager>.Instance.get5V5PairData();
        if (pairData != string.Empty)
        {
            UIManager.showLoading(true);
            JsonObject paramsJO = new JsonObject(JsonMapper.ToObject(pairData));
            Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_PAIR_5V5, paramsJO, string.Empty, reconnectionResponce);
        }
        else
        {
            Singleton<NetManager>.Instance.returnLoginMethon();
        }
    }
    private void reconnectionResponce(NetData netData)
    {
        // Unlike the other replies there is no in-game guard. InGame calls returnGameMethon, and
        // any other state or non-zero code calls returnLoginMethon. A transport failure or a body
        // without code pops the top UI and calls neither.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CHECK_STATE_5V5, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        UIManager.showLoading(false);
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "5v5重新连接");
        Debugger.Log("ChHECKPROCESS----------  reconnectionResponce");
        if (!netData._isSuccess)
        {
            UIManager.PopUI();
            Debugger.Log("reconnectionResponce 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_return_team_fail + "errorcode= " + netData._errorCode.ToString());
            return;
        }
        Debugger.Log("== update json ===" + netData._data.ToString());
        JsonData obj = JsonMapper.ToObject(netData._data);
        if (((IDictionary)obj).Contains("code"))
        {
            int code = (int)obj["code"];
            if (code == 0)
            {

                JsonData objData = obj["data"];
                int state = (int)objData["state"];

                if (state == (int)Team5v5Manager.TEAM_STATE.TEAM_STATE_InGame)
                {

                    Singleton<NetManager>.Instance.returnGameMethon();
                }
                else
                {
                    Singleton<NetManager>.Instance.returnLoginMethon();
                }
            }
            else
            {
                Singleton<NetManager>.Instance.returnLoginMethon();
            }
        }
        else
        {
            UIManager.PopUI();
            Debugger.Log("reconnectionResponce 连接失败 2 code==" + netData._data);
            JsonData obj1 = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (int)ErrorNetType.eError_5v5_return_team_fail + " msg:" + obj1.ToJson() + "errorcode= " + netData._errorCode.ToString());
        }
    }
    /// <summary>
    /// Returns the update URL when the cloud section_update config lists a version above the local
    /// build. It returns an empty string when the channel is CN, when the local build is as new or
    /// newer, or when the config, version or url is missing.
    /// </summary>
    private string _getUpdateUrl()
    {
        if (UmengUtils.m_channel == ChannelType.CN)
        {
            return string.Empty;
        }
        string strKey = "section_update";
        string jsonString1 = DeviceHelper.getCloudData(2, strKey);
        if (jsonString1 == string.Empty)
        {
            Debugger.Log("[update] no cloud section '" + strKey + "'.");
            return string.Empty;
        }
        Debugger.Log("[update] cloud data = " + jsonString1);
        JsonData table = JsonMapper.ToObject(jsonString1);
        if (((IDictionary)table).Contains("version"))
        {
            // System.Version compares component by component as numbers, so 1.2 is below 1.10. A
            // version with fewer parts sorts lower, so 1.2 is below 1.2.0. A string that does not
            // parse makes the constructor throw.
            Version localTempVer = new Version(DeviceHelper.getVersionCode());
            Version cloudTempVer = new Version((string)table["version"]);
            if (localTempVer < cloudTempVer)
            {
                if (((IDictionary)table).Contains("url"))
                {
                    string strUrl = (string)table["url"];
                    Debugger.Log("[update] url = " + strUrl);
                    return strUrl;
                }
                else
                {
                    Debugger.Log("[update] no url in json.");
                    return string.Empty;
                }
            }
            else
            {
                Debugger.Log("[update] localVer >= cloudVer (" + localTempVer + " >= " + cloudTempVer + ").");
                return string.Empty;
            }
        }
        else
        {
            Debugger.Log("[update] no version in json.");
            return string.Empty;
        }
    }
}
