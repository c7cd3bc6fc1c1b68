/*
 * Keeps the local player's team in step with the game server over HTTP. Creating, joining,
 * kicking, dissolving, quitting and starting a team battle each send a JSON request through the
 * network singleton, and a matching private callback handles the reply. Replies write shared
 * fields (state, captain id, room type, team id) and merge the member map into a list of five
 * slots through insertCaptainInHead and updateList. While the team is regrouping or matched,
 * update polls the server every half second, with at most one poll in flight. Several getters are
 * read-once flags that clear themselves, so each change is seen by only one reader.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using System;

public class TeamManager : Singleton<TeamManager> {

    /// <summary>
    /// Server replies carry the state as an integer that is cast straight to this enum, so the
    /// values from Concentrate (0) onward must keep matching the server; None (-2) is the local
    /// idle value that reset sets.
    /// </summary>
    public enum TEAM_STATE {
        TEAM_STATE_None = -2,
        TEAM_STATE_Error = -1,              //错误
        TEAM_STATE_Concentrate = 0,         //重组
        TEAM_STATE_Enough,                  //匹配
        TEAM_STATE_HasBegin,                //开战
        TEAM_STATE_End,                     //结束
        TEAM_STATE_Dissolve,                //解散
        TEAM_STATE_Be_KickOff,              //被踢出
    }

    /// <summary>
    /// Reason passed to the create and join callbacks; the reply handlers map specific server codes
    /// onto these values.
    /// </summary>
    public enum ERROR_CODE {
        ERROR_CODE_None = 0,
        ERROR_CODE_TeamID_error,
        ERROR_CODE_Team_full,
        ERROR_CODE_Net_Error,
        ERROR_CODE_USER_ERROR,
        ERROR_CODE_INPUT_ERROR,
    }

    // 完成建队的回调的回调
    public delegate void EventHandler(bool bSuccess, ERROR_CODE code);

    /// <summary>
    /// Sent as groupId in every request after creation; reset leaves it unchanged.
    /// </summary>
    protected string m_strTeamId = string.Empty;
    protected int m_nCaptainId;
    protected int m_nRoomType;
    protected int m_nMemNum;
    protected long m_nCreateTime;
    /// <summary>
    /// update polls only while this is Concentrate or Enough.
    /// </summary>
    protected TEAM_STATE m_emTeamState = TEAM_STATE.TEAM_STATE_None;
    /// <summary>
    /// Seconds accumulated toward the next poll.
    /// </summary>
    protected float m_fPassingTime;
    /// <summary>
    /// Set when the create or join request goes out, not when a reply arrives, and reset does not
    /// clear it; kick, dissolve, quit and start check it.
    /// </summary>
    protected bool m_bIsCaptain;

    /// <summary>
    /// Callback for the pending create or join request; each handler calls it at most once and then
    /// clears it, so a later reply cannot fire it again.
    /// </summary>
    protected EventHandler m_handler;
    /// <summary>
    /// Holds the five slots made by the constructor; members are written into and cleared from
    /// these objects in place, and slot 0 receives the captain.
    /// </summary>
    protected List<TeamMemModel> m_aryMembers = new List<TeamMemModel>();
    /// <summary>
    /// Set by updateList when any slot is cleared or filled; read and cleared through DataChanged.
    /// </summary>
    protected bool m_bDataChanged;
    protected bool m_bIsBeKickOffed;

    /// <summary>
    /// URL returned by the network call for the latest request; transport failure reports include
    /// it.
    /// </summary>
    protected string m_strUrl = string.Empty;

    /// <summary>
    /// True when no poll is in flight. update clears it when sending, and responseUpdateTeam sets
    /// it back when any reply arrives, so polls from update never overlap.
    /// </summary>
    private bool m_bIsUpdateTeamReceive = true;

    protected bool m_bRepeat;
    /// <summary>
    /// Read-once: the getter returns the stored restart flag and clears it, so only the first read
    /// after startTeamBattle can see true.
    /// </summary>
    private bool Repeat {
        get {
            bool b = m_bRepeat;
            m_bRepeat = false;
            return b;
        }
        set {
            m_bRepeat = value;
        }
    }

    /// <summary>
    /// 初次创建默认为five
    /// </summary>
    public TeamManager() {
        // Fills the list with five empty members indexed 0 to 4; every later update writes into
        // these slots.
        if(m_aryMembers.Count == 0) {
            for(int i = 0; i < 5; i++) {
                TeamMemModel member = new TeamMemModel();
                member.index = i;
                m_aryMembers.Add(member);
            }
        }
    }

    /// <summary>
    /// Read-once: returns whether the slots changed since the last read and clears the flag, so
    /// only one consumer should poll it.
    /// </summary>
    public bool DataChanged {
        get {
            bool b = m_bDataChanged;
            m_bDataChanged = false;
            return b;
        }
    }
    public bool IsCaptain {
        get { return m_bIsCaptain; }
    }

    /// <summary>
    /// HasBegin is reported once: the first read returns it and switches the stored state to None,
    /// which also keeps update from polling. Every other state is returned unchanged on each read.
    /// </summary>
    public TEAM_STATE Team_State {
        get {
            TEAM_STATE emState = m_emTeamState;
            switch(emState) {
                case TEAM_STATE.TEAM_STATE_HasBegin:
                    m_emTeamState = TEAM_STATE.TEAM_STATE_None;
                    break;

                default:
                    break;
            }

            return emState;
        }
    }

    public string TeamId {
        get { return m_strTeamId; }
    }

    public int RoomType {
        get { return m_nRoomType; }
    }
    public int MemNum {
        get { return m_nMemNum; }
    }

    /// <summary>
    /// Copies the fields of the first member marked as captain into slot 0, overwriting what was
    /// there. It runs before updateList, so the captain's id is already in slot 0 and updateList
    /// treats the captain as an existing member instead of placing it in another slot.
    /// </summary>
    protected virtual void insertCaptainInHead(Dictionary<int, TeamMemModel> dic) {
        TeamMemModel captain = null;
        foreach(KeyValuePair<int, TeamMemModel> item in dic) {
            if(item.Value.isCaptain()) {
                captain = item.Value;
                break;
            }
        }
        if(captain != null) {
            m_aryMembers[0].userId = captain.userId;
            m_aryMembers[0].eid = captain.eid;
            m_aryMembers[0].leader = captain.leader;
            m_aryMembers[0].nick = captain.nick;
            m_aryMembers[0].skinId = captain.skinId;
        }
    }

    //处理队员列表
    protected virtual void updateList(Dictionary<int, TeamMemModel> dic) {
        // Merges the server's member map, keyed by user id, into the five slots, and removes
        // entries from the caller's dictionary as it goes. Example: the slots hold users 7 and 9
        // and the map holds 7 and 12. Slot 9 is reset, key 7 is removed, and 12 is copied into the
        // first slot whose userId is 0. A new member with no free slot is not stored. A null map
        // only logs.
        if(dic == null) {
            Debugger.Log("队伍数据为空");
            return;
        }
        //判断整体队伍里哪个没了
        foreach(TeamMemModel teamMem in m_aryMembers) {
            if(teamMem != null && teamMem.userId > 0) {
                if(!dic.ContainsKey(teamMem.userId)) {
                    m_bDataChanged = true;
                    teamMem.reset();
                } else {
                    dic.Remove(teamMem.userId);
                }
            }
        }
        //剩下的就是新加入的队员，后面筛选出来的数据就是新加入的队员
        foreach(KeyValuePair<int, TeamMemModel> item in dic) {
            m_bDataChanged = true;
            for(int i = 0; i < m_aryMembers.Count; i++) {
                if(m_aryMembers[i].userId > 0) continue;
                m_aryMembers[i].userId = item.Value.userId;
                m_aryMembers[i].eid = item.Value.eid;
                m_aryMembers[i].leader = item.Value.leader;
                m_aryMembers[i].nick = item.Value.nick;
                m_aryMembers[i].skinId = item.Value.skinId;
                break;
            }//end for
        }
        // 检测是否被踢出队伍
        if(!m_bIsCaptain) {
            // A captain skips this check, so a list update moves only a member, never the captain,
            // to Be_KickOff.
            checkKickOff();
        }
    }


    /// <summary>
    /// 建立队伍
    /// </summary>
    public void createTeam(EventHandler handler) {
        // The captain flag and handler are stored before the request, so they stay set even if
        // creation fails. groupId goes out empty and is taken from the reply.
        m_bIsCaptain = true;
        m_handler = handler;
        JsonObject callObj = new JsonObject();
        callObj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        int roomType = (int)Singleton<AgeManager>.Instance.arenaType;
        callObj.encode("roomType", roomType);
        callObj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        callObj.encode("groupId", string.Empty);

        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CREATE_TEAM, callObj, string.Empty, responseCreateTeam);
    }
    /// <summary>
    /// A transport failure sets Error and calls the handler with Net_Error. Code 0 fills the team
    /// fields and slots, stores the raw reply as pairing data, marks a team battle and calls the
    /// handler with success.
    /// </summary>
    private void responseCreateTeam(NetData netData) {
        #region 统计Http返回时间 和是否成功
        // The request's timing and URL are looked up by the reply key and then removed; every
        // response handler does the same first.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CREATE_TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        #endregion
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "建队回调");
        Debugger.Log("ChHECKPROCESS----------  建队回调");
        if(!netData._isSuccess) {
            m_emTeamState = TEAM_STATE.TEAM_STATE_Error;
            TeamNetFail(false, netData, ErrorNetType.eError_create_Team_Fail);
            if(m_handler != null) {
                m_handler(false, ERROR_CODE.ERROR_CODE_Net_Error);
                m_handler = null;
            }
            return;
        }
        Debugger.Log("== create json ===" + netData._data.ToString());
        CreateTeamContent dataContent = JsonMapper.ToObject<CreateTeamContent>(netData._data);
        if(dataContent.code == 0) {
            GameLogic.ModeManager.setModeType(EModeType.eTeamLimited);
            // The state is cast straight from the reply, but the room type comes from the local
            // arena type, not from the reply.
            m_emTeamState = (TEAM_STATE)dataContent.data.state;
            m_nCaptainId = dataContent.data.leaderUserId;
            m_nRoomType = (int)Singleton<AgeManager>.Instance.arenaType;
            Singleton<SkillManager>.Instance.updateWeightCSV();
            m_nMemNum = dataContent.data.number;
            m_strTeamId = dataContent.data.groupId;
            m_nCreateTime = dataContent.data.createTime;

            Debugger.Log("创建队伍回调数据 ===" + netData._data.ToString());
            insertCaptainInHead(dataContent.data.m_mapMembers);
            updateList(dataContent.data.m_mapMembers);
            Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(netData._data);

            Singleton<GameValues>.Instance.TeamBattle = true;

            if(m_handler != null) {
                m_handler(true, ERROR_CODE.ERROR_CODE_None);
                m_handler = null;
            }
        } else {
            //游戏命中修改数据能 弹出窗口 缓存中存在的问题
            if(dataContent.code == -999) {
                UIManager.showLoading(false);
                Singleton<TipsManager>.Instance.showTipOnce(
                Singleton<LanguageManager>.Instance.getLanguageByTID("update_content"),
                new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                return;
            }
            m_emTeamState = TEAM_STATE.TEAM_STATE_Error;
            TeamNetFail(true, netData, ErrorNetType.eError_create_Team_Fail);
            if(m_handler != null) {
                ERROR_CODE code = ERROR_CODE.ERROR_CODE_Net_Error;
                // Only -13 gets its own code (USER_ERROR); any other nonzero code reports
                // Net_Error.
                switch(dataContent.code) {
                    case -13:
                        code = ERROR_CODE.ERROR_CODE_USER_ERROR;
                        break;
                    default:
                        break;
                }
                m_handler(false, code);
                m_handler = null;
            }
        }
    }
    /// <summary>
    /// 队长踢出指定成员
    /// </summary>
    /// <param name="nMemId"></param>
    public void kickOffMember(int nMemId) {
        // Only the captain sends a kick. It goes to the join endpoint with opType 2 and the
        // target's id in kickUid, and roomType is sent as 0.
        if(!m_bIsCaptain) {
            return;
        }

        JsonObject callObj = new JsonObject();
        callObj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        int roomType = 0;
        callObj.encode("roomType", roomType);
        callObj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        callObj.encode("groupId", m_strTeamId);
        int nOptType = 2;
        callObj.encode("opType", nOptType);
        callObj.encode("kickUid", nMemId);

        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_JOIN_TEAM, callObj, string.Empty, responsekickOffMember);
    }
    private void responsekickOffMember(NetData netData) {
        #region 统计Http返回时间 和是否成功
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_KICKOFF, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        #endregion
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "踢人回调");
        Debugger.Log("ChHECKPROCESS----------  踢人回调");
        if(!netData._isSuccess) {
            TeamNetFail(false, netData, ErrorNetType.eError_kickoff_fail);
            return;
        }
        Debugger.Log("== kickoff json ===" + netData._data.ToString());
        KickOffDataContent dataContent = JsonMapper.ToObject<KickOffDataContent>(netData._data);

        // On success the team fields and slots are refreshed from the reply. The captain skips the
        // kick-off check, so the removed member's slot is simply reset.
        if(dataContent.code == 0) {
            m_emTeamState = (TEAM_STATE)dataContent.data.state;
            m_nCaptainId = dataContent.data.leaderUserId;
            m_nRoomType = dataContent.data.roomType;
            m_nMemNum = dataContent.data.number;
            m_strTeamId = dataContent.data.groupId;
            m_nCreateTime = dataContent.data.createTime;
            updateList(dataContent.data.m_mapMembers);
            Debugger.Log("踢人回调数据 ===" + netData._data.ToString());
        } else {
            TeamNetFail(true, netData, ErrorNetType.eError_kickoff_fail);
        }
    }
    /// <summary>
    /// 解散队伍
    /// </summary>
    public void dissolveTeam() {
        // Captain only. Sent to the join endpoint with opType 3, the same value quitTeam uses.
        if(!m_bIsCaptain) {
            return;
        }
        JsonObject callObj = new JsonObject();
        callObj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        int roomType = 0;
        callObj.encode("roomType", roomType);
        callObj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        callObj.encode("groupId", m_strTeamId);
        int nOptType = 3;
        callObj.encode("opType", nOptType);

        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_JOIN_TEAM, callObj, string.Empty, responseDissolveTeam);
    }
    private void responseDissolveTeam(NetData netData) {
        #region 统计Http返回时间 和是否成功
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_DISSOLVE, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        #endregion
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "解散回调");
        Debugger.Log("ChHECKPROCESS----------  解散回调");
        if(!netData._isSuccess) {
            TeamNetFail(false, netData, ErrorNetType.eError_dissolve_fail);
            return;
        }
        Debugger.Log("== dissolve json ===" + netData._data.ToString());
        DissolveTeamContent dataContent = JsonMapper.ToObject<DissolveTeamContent>(netData._data);

        if(dataContent.code == 0) {
            // reset sets the state to None, so Dissolve must be assigned after it.
            reset();
            m_emTeamState = TEAM_STATE.TEAM_STATE_Dissolve;
            Singleton<GameValues>.Instance.TeamBattle = false;
            Debugger.Log("解散回调数据 ===" + netData._data.ToString());
        } else {
            TeamNetFail(true, netData, ErrorNetType.eError_dissolve_fail);
        }
    }
    /// <summary>
    /// 开始匹配
    /// </summary>
    public void startTeamBattle(bool bRepeat = false) {
        // A member may call this only as a restart (bRepeat true); a normal start is captain-only.
        // The flag is stored in Repeat so the reply handler knows which case it answers.
        if(!m_bIsCaptain && !bRepeat) {
            return;
        }
        Repeat = bRepeat;
        GameLogic.ModeManager.setModeType(EModeType.eTeamLimited);

        JsonObject callObj = new JsonObject();
        callObj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        int roomType = (int)Singleton<UserDataManager>.Instance.getArenaType();
        callObj.encode("roomType", roomType);
        callObj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        callObj.encode("groupId", m_strTeamId);
        // type and pairType both carry the mode just set, once as a number and once as text;
        // isRestart is 1 for a restart and 0 otherwise.
        callObj.encode("type", (int)GameLogic.ModeManager.getModeType());
        callObj.encode("pairType", ((int)GameLogic.ModeManager.getModeType()).ToString());
        int isRestart = bRepeat ? 1 : 0;
        callObj.encode("isRestart", isRestart);

        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_TEAM_START, callObj, string.Empty, responseTeamBattle);
        Debugger.Log("k开战url " + m_strUrl);
    }
    private void responseTeamBattle(NetData netData) {
        #region 统计Http返回时间 和是否成功
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_TEAM_START, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        #endregion
        // Repeat is read once here, which clears it. A reply that arrives after the game has
        // already started is dropped unless it answers a restart.
        bool b = Repeat;
        if(Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game && !b) {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "开始团战回调");
        Debugger.Log("ChHECKPROCESS----------  开始团战回调");
        if(!netData._isSuccess) {
            TeamNetFail(false, netData, ErrorNetType.eError_start_battle_fail);
            // After a transport failure, only a restart offers the retry dialog.
            if(b)
                reStartBattleFail();
            return;
        }
        Debugger.Log("== TeamBattle json ===" + netData._data.ToString());
        JsonData result = JsonMapper.ToObject(netData._data);
        if(((IDictionary)result).Contains("code")) {
            int code = (int)result["code"];
            // For code 0, reset clears the team and HasBegin is set after it so the state
            // survives. gameState then moves to pairing, the cleaned reply becomes pairing data,
            // all UI closes and the socket connection starts.
            if(code == 0) {
                reset();
                m_emTeamState = TEAM_STATE.TEAM_STATE_HasBegin;
                Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
                if(Singleton<UserDataManager>.Instance.getIsFirstGame()) {
                    Singleton<UserDataManager>.Instance.setIsFirstGame();
                }
                Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netData._data));
                UIManager.PopAll();
                Singleton<NetManager>.Instance.onConnectSocket();
            } else {
                // Any other code goes back to the start screen, ends the team battle, clears the
                // team and shows the crowded-room tip.
                UIManager.PopAll();
                UIManager.CreateUI(UIType.UI_Start);
                Singleton<GameValues>.Instance.TeamBattle = false;
                Singleton<TeamManager>.Instance.reset();
                Singleton<TipsManager>.Instance.showTipOnce(
                    Singleton<LanguageManager>.Instance.getLanguageByTID("room_crowded"),
                    new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                TeamNetFail(true, netData, ErrorNetType.eError_start_battle_fail);

            }
        } else {
            // A reply with no code is reported as a failure and, for a restart, offers the retry
            // dialog.
            TeamNetFail(true, netData, ErrorNetType.eError_start_battle_fail);
            if(b)
                reStartBattleFail();
        }
    }

    /// <summary>
    /// Shows the team tips dialog with tip 4. Button 1 closes it and sends the start again as a
    /// restart. Button 0 hides both joysticks, returns to the start screen, resets and pauses the
    /// game values, and clears the team.
    /// </summary>
    private void reStartBattleFail() {
        UIClass uiclass = UIManager.CreateUI(UIType.UI_TeamSelectTips);
        if(uiclass != null) {
            TeamTipsSelected selected = uiclass.obj.GetComponent<TeamTipsSelected>();
            if(selected) {
                selected.setTips(4);
                selected.setButtonCallback((mode, button) => {
                    if(button == 1) {
                        UIManager.PopUI();
                        startTeamBattle(true);
                    } else if(button == 0) {
                        Singleton<GameValues>.Instance.showArrowJoy(false);
                        Singleton<GameValues>.Instance.showMoveJoy(false);
                        UIManager.PopAll();
                        UIManager.CreateUI(UIType.UI_Start);
                        Singleton<GameValues>.Instance.resetAndPause(true, true);
                        Singleton<TeamManager>.Instance.reset();
                    }
                });
            }
        }
    }

    /// <summary>
    /// 加入队伍
    /// </summary>
    public void joinTeam(string strTeamId, EventHandler handler) {
        // Joining makes this client a non-captain and stores the requested team id before the
        // reply; a successful reply overwrites it with the server's groupId.
        m_bIsCaptain = false;
        m_strTeamId = strTeamId;
        m_handler = handler;

        JsonObject callObj = new JsonObject();
        callObj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        int roomType = 0;
        callObj.encode("roomType", roomType);
        callObj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        m_strTeamId = strTeamId;
        callObj.encode("groupId", m_strTeamId);
        // Join sends opType 1; kick sends 2, and dissolve and quit send 3, all to the same
        // endpoint.
        int nOptType = 1;
        callObj.encode("opType", nOptType);

        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_JOIN_TEAM, callObj, string.Empty, responseJoinTeam);
    }
    private void responseJoinTeam(NetData netData) {
        #region 统计Http返回时间 和是否成功
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_JOIN_TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        #endregion
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "加入队伍回调");
        Debugger.Log("ChHECKPROCESS----------  加入队伍回调");
        if(!netData._isSuccess) {
            TeamNetFail(false, netData, ErrorNetType.eError_join_team_fail);
            if(m_handler != null) {
                m_handler(false, ERROR_CODE.ERROR_CODE_Net_Error);
                m_handler = null;
            }
            return;
        }
        Debugger.Log("== join json ===" + netData._data.ToString());
        JoinTeamContent dataContent = JsonMapper.ToObject<JoinTeamContent>(netData._data);
        bool bRet = false;
        ERROR_CODE retCode = ERROR_CODE.ERROR_CODE_None;
        if(dataContent.code == 0) {
            m_emTeamState = (TEAM_STATE)dataContent.data.state;
            m_nCaptainId = dataContent.data.leaderUserId;
            m_nRoomType = dataContent.data.roomType;
            // Here the room type comes from the server and is written back into the local arena
            // type before the skill weights are refreshed.
            Singleton<AgeManager>.Instance.arenaType = (EArenaType)m_nRoomType;
            Singleton<SkillManager>.Instance.updateWeightCSV();
            m_nMemNum = dataContent.data.number;
            m_strTeamId = dataContent.data.groupId;

            m_nCreateTime = dataContent.data.createTime;
            insertCaptainInHead(dataContent.data.m_mapMembers);
            updateList(dataContent.data.m_mapMembers);
            Debugger.Log("加入回调数据 ===" + netData._data.ToString());
            bRet = true;
            Singleton<GameValues>.Instance.TeamBattle = true;
        } else {
            // As in create, -999 returns early and leaves the handler pending.
            if(dataContent.code == -999) {
                UIManager.showLoading(false);
                Singleton<TipsManager>.Instance.showTipOnce(
                Singleton<LanguageManager>.Instance.getLanguageByTID("update_content"),
                new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                return;
            }
            // -13 maps to USER_ERROR, -21 to -23 map to TeamID_error and -24 maps to Team_full.
            // Any other code leaves retCode at None, so the handler receives (false, None).
            switch(dataContent.code) {
                case -13:
                    retCode = ERROR_CODE.ERROR_CODE_USER_ERROR;
                    break;
                case -21:
                case -22:
                case -23:
                    retCode = ERROR_CODE.ERROR_CODE_TeamID_error;
                    break;
                case -24:
                    retCode = ERROR_CODE.ERROR_CODE_Team_full;
                    break;
                default:
                    break;
            }
            TeamNetFail(true, netData, ErrorNetType.eError_join_team_fail);
        }
        // Reached on success and on every failure code except -999.
        if(m_handler != null) {
            m_handler(bRet, retCode);
            m_handler = null;
        }
    }
    /// <summary>
    /// 队员退出
    /// </summary>
    public void quitTeam() {
        // A captain's call returns without sending anything.
        if(m_bIsCaptain) {
            return;
        }

        JsonObject callObj = new JsonObject();
        callObj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        int roomType = 0;
        callObj.encode("roomType", roomType);
        callObj.encode("groupId", m_strTeamId);
        callObj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        int nOptType = 3;
        callObj.encode("opType", nOptType);

        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_JOIN_TEAM, callObj, string.Empty, responseQuitTeam);
    }
    private void responseQuitTeam(NetData netData) {
        #region 统计Http返回时间 和是否成功
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_QUIT_TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        #endregion
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "退出队伍回调");
        Debugger.Log("ChHECKPROCESS----------  退出队伍回调");
        if(!netData._isSuccess) {
            TeamNetFail(false, netData, ErrorNetType.eError_quit_team_fail);
            return;
        }
        Debugger.Log("退出退伍url" + m_strUrl);
        Debugger.Log("== quit json ===" + netData._data.ToString());
        QuitTeamContent dataContent = JsonMapper.ToObject<QuitTeamContent>(netData._data);
        // Success needs both code 0 and a true data field. reset runs first, and then the state
        // becomes End.
        if(dataContent.code == 0 && dataContent.data) {
            reset();
            m_emTeamState = TEAM_STATE.TEAM_STATE_End;
            Singleton<GameValues>.Instance.TeamBattle = false;
            Debugger.Log("退出回调数据 ===" + netData._data.ToString());
        } else {
            TeamNetFail(true, netData, ErrorNetType.eError_quit_team_fail);
        }
    }

    //检测是否被踢出队伍
    protected bool checkKickOff() {
        // Returns true when the local user id is in none of the slots; in that case the state
        // becomes Be_KickOff and the team battle flag is cleared. It runs right after updateList,
        // so it sees the merged slots.
        bool b = true;
        foreach(TeamMemModel teamMem in m_aryMembers) {
            if(teamMem.userId == Singleton<UserDataManager>.Instance.UserId) {
                b = false;
                break;
            }
        }
        if(b) {
            m_emTeamState = TEAM_STATE.TEAM_STATE_Be_KickOff;
            Singleton<GameValues>.Instance.TeamBattle = false;
        }
        return b;
    }

    //轮询
    public void update() {
        //重组状态轮询 匹配状态可以开战
        if((m_emTeamState == TEAM_STATE.TEAM_STATE_Concentrate || m_emTeamState == TEAM_STATE.TEAM_STATE_Enough)) {
            // Time keeps accumulating while a poll is in flight, so the next poll can go out as
            // soon as the reply reopens the gate. Example: at 0.016 s per frame, the 0.5 s
            // threshold is passed on the 32nd call.
            m_fPassingTime += Time.deltaTime;
            if(m_fPassingTime >= 0.5f && m_bIsUpdateTeamReceive) {
                m_bIsUpdateTeamReceive = false;
                m_fPassingTime = 0.0f;
                updateTeam();
            }
        }
    }

    /// <summary>
    /// Returns the live slot list rather than a copy, so callers see later updates and any change
    /// they make reaches the manager.
    /// </summary>
    public List<TeamMemModel> getTeamMembers() {
        return m_aryMembers;
    }
    /// <summary>
    /// 发送更新队伍数据指令 刷新队伍信息
    /// </summary>
    public void updateTeam() {
        // Polls with the create task type and the current groupId. Calling it directly bypasses
        // the in-flight gate that update uses.
        JsonObject callObj = new JsonObject();
        callObj.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        int roomType = 0;
        callObj.encode("roomType", roomType);
        callObj.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());
        callObj.encode("groupId", m_strTeamId);
        m_strUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CREATE_TEAM, callObj, string.Empty, responseUpdateTeam);
        Debugger.Log("update url is " + m_strUrl);
    }
    private void responseUpdateTeam(NetData netData) {
        #region 统计Http返回时间 和是否成功
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CREATE_TEAM, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        #endregion
        // Reopened before any early return, so polling resumes after failures and after dropped
        // in-game replies.
        m_bIsUpdateTeamReceive = true;
        if(Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game) {
            return;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "轮询回调");
        Debugger.Log("ChHECKPROCESS----------  轮询回调");
        if(!netData._isSuccess) {
            updateFail();
            Debugger.Log("responseUpdateTeam 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)(101)).ToString() + "errorcode= " + netData._errorCode.ToString());
            return;
        }
        Debugger.Log("== update json ===" + netData._data.ToString());
        JsonData result = JsonMapper.ToObject(netData._data);
        if(((IDictionary)result).Contains("code")) {
            int code = (int)result["code"];
            switch(code) {
                case 0:
                    JsonData data = result["data"];
                    // Without a state field nothing changes. HasBegin switches to pairing and
                    // stores the cleaned reply instead of touching the slots; any other state
                    // refreshes the team fields and slots. Nonzero codes are ignored.
                    if(((IDictionary)data).Contains("state")) {
                        int nState = (int)data["state"];
                        m_emTeamState = (TEAM_STATE)nState;
                        GameLogic.ModeManager.setModeType(EModeType.eTeamLimited);
                        if(m_emTeamState != TEAM_STATE.TEAM_STATE_HasBegin) {
                            TeamDataContent dataContent = JsonMapper.ToObject<TeamDataContent>(netData._data);
                            m_nCaptainId = dataContent.data.leaderUserId;
                            m_nMemNum = dataContent.data.number;
                            m_strTeamId = dataContent.data.groupId;
                            m_nCreateTime = dataContent.data.createTime;
                            updateList(dataContent.data.m_mapMembers);
                        } else {
                            Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
                            Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netData._data));
                        }
                    }
                    break;
                default:
                    break;
            }
        } else {
            // A reply with no code is logged with its body and reported as a failed poll.
            Debugger.Log("responseUpdateTeam 连接失败 2 code==" + netData._data);
            JsonData data = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)(102)).ToString() + " msg:" + data.ToJson() + "errorcode= " + netData._errorCode.ToString());
            updateFail();
        }
    }

    // 轮询失败
    private void updateFail() {
    }

    /// <summary>
    /// Clears the counters, state, poll timer, pending handler, change flag and every slot. It
    /// keeps the team id, captain flag, last URL and poll gate.
    /// </summary>
    public void reset() {
        m_nCaptainId = 0;
        m_nRoomType = 0;
        m_emTeamState = TEAM_STATE.TEAM_STATE_None;
        m_nMemNum = 0;
        m_nCreateTime = 0L;
        m_fPassingTime = 0.0f;

        m_handler = null;

        m_bDataChanged = false;

        foreach(TeamMemModel teamMem in m_aryMembers) {
            teamMem.reset();
        }
    }

    /// <summary>
    /// bHttpSuccess true means the server answered with a failing code, so the body is parsed and
    /// reported with the error type. False means a transport failure, so the raw body and last URL
    /// are reported instead.
    /// </summary>
    protected void TeamNetFail(bool bHttpSuccess, NetData netData, ErrorNetType type) {
        if(bHttpSuccess) {
            Debugger.Log("responseCreateTeam 连接失败 2 code==" + netData._data);
            JsonData data = JsonMapper.ToObject(netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)type).ToString() + " msg:" + data.ToJson() + "errorcode= " + netData._errorCode.ToString());
        } else {
            Debugger.Log("responseCreateTeam 连接失败 1");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)type).ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString() + "url: " + m_strUrl);
        }
    }
}
