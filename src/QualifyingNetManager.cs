/*
 * Sends the qualifying-mode requests through NetManager and routes each reply to a public handler
 * delegate. Each request follows the same pattern: show the loading indicator, encode the user and
 * team ids into a JsonObject, and call NetManager with this class's matching S2C method as the
 * callback. Each S2C method hides the indicator, deserializes the reply and invokes its handler if
 * one is set, usually only after IsDataSuccess passes. Team id and score flow through
 * QualifyingDataManager and UserDataManager, so CreateTeam must succeed before the match, cancel
 * and polling calls send a meaningful team id.
 */
using LitJson;
using Qualifying;
using System;

public class QualifyingNetManager
{
    #region constructed and singleton

    /// <summary>
    /// Created lazily on the first Instance access and kept for the life of the program.
    /// </summary>
    private static QualifyingNetManager _instance;

    private QualifyingNetManager()
    {

    }

    public static QualifyingNetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new QualifyingNetManager();
            }

            return _instance;
        }
    }

    #endregion
    /// <summary>
    /// A code of zero means success; any other code is logged with the reply's key and message, and
    /// false is returned.
    /// </summary>
    public bool IsDataSuccess(ServerDataBaseContent netData)
    {
        if (netData.code == 0)
        {
            return true;
        }
        UnityEngine.Debug.LogFormat("key = {0} code = {1} message = {2}", netData.key, netData.code, netData.message);
        return false;
    }

    public void DebugLog(string tag, string str)
    {
    }

    #region C2S_SeasonReward
    public S2C_SeasonRewardHandle SeasonRewardHandle { get; set; }

    public void C2S_SeasonReward()
    {
        UIManager.showLoading(true);
        JsonObject args = new JsonObject();
        args.encode("userId", Singleton<UserDataManager>.Instance.UserId);

        string content = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Qualifying_SeasonReward, args, string.Empty, new NetManager.EventHandler(S2C_SeasonReward));
        DebugLog("C2S_SeasonReward", content);
    }

    public void S2C_SeasonReward(NetData netData)
    {
        UIManager.showLoading(false);
        DebugLog("S2C_SeasonReward", netData._data);

        // This reply goes to the handler without an IsDataSuccess check, so subscribers receive
        // error replies too.
        var data = JsonMapper.ToObject<QualifyingNetConfig.SeasonRewardBase>(netData._data);
        if (SeasonRewardHandle != null)
        {
            SeasonRewardHandle(data);
        }
    }
    #endregion

    #region C2S_CreateTeam
    public S2C_CreateTeamHandle CreateTeamHandle { get; set; }

    public void C2S_CreateTeam()
    {
        UIManager.showLoading(true);
        JsonObject args = new JsonObject();
        args.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        args.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());

        string content = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Qualifying_CreateTeam, args, string.Empty, new NetManager.EventHandler(S2C_CreateTeam));
        DebugLog("C2S_CreateTeam", content);
    }

    public void S2C_CreateTeam(NetData netData)
    {
        UIManager.showLoading(false);
        DebugLog("S2C_CreateTeam", netData._data);

        var data = JsonMapper.ToObject<QualifyingNetConfig.CreateTeamBase>(netData._data);
		// On success, the server's team id and score are stored before any handler runs, so later
		// calls such as C2S_StartMatchTeam send this team id.
		if (IsDataSuccess (data)) {
			Singleton<QualifyingDataManager>.Instance.TeamId = data.data.teamId;
			Singleton<UserDataManager>.Instance.QualifyingScore = data.data.score;
			EventDispatcher.instance.InvokeEvent (EventNameList.eEventRefreshQualifyingOpenTime, null);

			// State 0 hands the reply to the UI handler; any other state starts status polling
			// instead of notifying the handler.
			if (data.data.state == 0) {
				if (CreateTeamHandle != null) {
					CreateTeamHandle (data);
				}
			} else {
				Singleton<QualifyingPollingStatusProxy>.Instance.StartPolling ();
			}
		} 
		else if (data.code == -205) {
			UIManager.CreateUI (UIType.UI_QualifyingSeasonSettlement);
		} 
    }
    #endregion

    #region C2S_StartMatchTeam
    public S2C_StartMatchTeamHandle StartMatchTeamHandle { get; set; }

    public void C2S_StartMatchTeam()
    {
        UIManager.showLoading(true);
        JsonObject args = new JsonObject();
        args.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        // Uses the team id stored by S2C_CreateTeam.
        args.encode("teamId", Singleton<QualifyingDataManager>.Instance.TeamId);

        string content = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Qualifying_StartMatchTeam, args, string.Empty, new NetManager.EventHandler(S2C_StartMatchTeam));
        DebugLog("C2S_StartMatchTeam", content);
    }

    public void S2C_StartMatchTeam(NetData netData)
    {
        UIManager.showLoading(false);
        DebugLog("S2C_StartMatchTeam", netData._data);

        var data = JsonMapper.ToObject<QualifyingNetConfig.StartMatchTeamBase>(netData._data);
		if (IsDataSuccess (data) && StartMatchTeamHandle!=null) {
			StartMatchTeamHandle (data);
		}
    }
    #endregion

    #region C2S_CancelMatchTeam
    public S2C_CancelMatchTeamHandle CancelMatchTeamHandle { get; set; }

    public void C2S_CancelMatchTeam(QualifyingNetConfig.QualifyingOperatorType operatorType)
    {
        UIManager.showLoading(true);
        JsonObject args = new JsonObject();
        args.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        args.encode("teamId", Singleton<QualifyingDataManager>.Instance.TeamId);
        // The operator type is sent as its integer value.
        args.encode("operatorType", (int)operatorType);

        string content = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Qualifying_CancelMatchTeam, args, string.Empty, new NetManager.EventHandler(S2C_CancelMatchTeam));
        DebugLog("C2S_CancelMatchTeam", content);
    }

    public void S2C_CancelMatchTeam(NetData netData)
    {
        UIManager.showLoading(false);
        DebugLog("S2C_CancelMatchTeam", netData._data);

        var data = JsonMapper.ToObject<QualifyingNetConfig.CancelMatchTeamBase>(netData._data);
		if (IsDataSuccess (data) && CancelMatchTeamHandle!=null) {
			CancelMatchTeamHandle (data);
		}
    }
    #endregion

    #region C2S_PollingStatus
    public S2C_PollingStatusHandle PollingStatusHandle { get; set; }

    /// <summary>
    /// No loading indicator is shown here or hidden in the reply, unlike the other requests.
    /// </summary>
    public void C2S_PollingStatus()
    {
        JsonObject args = new JsonObject();
        args.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        args.encode("teamId", Singleton<QualifyingDataManager>.Instance.TeamId);
        // Room and pair types are fixed values, so every poll asks for the same mode.
        args.encode("roomType", (int)QualifyingNetConfig.RoomType.MIXED);
        args.encode("pairType", (int)QualifyingNetConfig.PairType.FUZZY);
        args.encode("skinId",  Singleton<UserDataManager>.Instance.getSkinId());

        // The exact request JSON is saved before sending.
        Singleton<QualifyingDataManager>.Instance.SaveData(args.getJsonString());

        string content = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Qualifying_PollingStatus, args, string.Empty, new NetManager.EventHandler(S2C_PollingStatus));
        DebugLog("C2S_PollingStatus", content);
    }

    public void S2C_PollingStatus(NetData netData)
    {
        DebugLog("S2C_PollingStatus", netData._data);

        if (PollingStatusHandle != null)
        {
            // The raw reply string is passed without deserializing or a success check; parsing is
            // left to the subscriber.
            PollingStatusHandle(netData._data);
        }
        // Set after the handler has run, whether or not a handler was registered.
        Singleton<QualifyingDataManager>.Instance.IsReceiveNet = true;
    }
    #endregion

    #region C2S_Settlement
    public S2C_SettlementHandle SettlementHandle { get; set; }

    /// <summary>
    /// Like polling, this request shows no loading indicator.
    /// </summary>
    public void C2S_Settlement()
    {
        JsonObject args = new JsonObject();
        args.encode("userId", Singleton<UserDataManager>.Instance.UserId);

        string content = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Qualifying_Settlement, args, string.Empty, new NetManager.EventHandler(S2C_Settlement));
        DebugLog("C2S_Settlement", content);
    }

    public void S2C_Settlement(NetData netData)
    {
        DebugLog("S2C_Settlement", netData._data);

        var data = JsonMapper.ToObject<QualifyingNetConfig.QualifyingSettlementBase>(netData._data);
		if (IsDataSuccess (data) && SettlementHandle!=null) {
			SettlementHandle (data);
		}
    }
    #endregion

    /// <summary>
    /// Handler signatures for the replies; each except the polling handler receives the
    /// deserialized response object.
    /// </summary>
    public delegate void S2C_CancelMatchTeamHandle(QualifyingNetConfig.CancelMatchTeamBase data);

    public delegate void S2C_CreateTeamHandle(QualifyingNetConfig.CreateTeamBase data);

    public delegate void S2C_PollingStatusHandle(string json);

    public delegate void S2C_SeasonRewardHandle(QualifyingNetConfig.SeasonRewardBase data);

    public delegate void S2C_SettlementHandle(QualifyingNetConfig.QualifyingSettlementBase data);

    public delegate void S2C_StartMatchTeamHandle(QualifyingNetConfig.StartMatchTeamBase data);
}
