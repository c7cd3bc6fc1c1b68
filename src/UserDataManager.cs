/*
 * Holds the player's profile (id, nickname, coins, diamonds, skins, best scores, arena progress)
 * as a singleton and writes every change through to the local native store. At startup init loads
 * the stored values, runs one-off migrations and calls checkAccountSync. That call either
 * registers a new account or goes straight to fetching the game config and syncing the profile
 * with the server. The sync response overwrites local currency, merges arena stats, and feeds
 * qualifying, gift-box, week-card and sale-activity data to other managers. Afterwards the
 * registered callbacks are told the outcome, and any queued 5v5 invite or activity request is
 * carried out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.Xml.Serialization;
using LitJson;

public class UserDataManager : Singleton<UserDataManager>
{
	/// <summary>
	/// Receives 1 after a successful sync, -2 when the request or connection failed, and -1 when
	/// the server answered with bad data or a non-zero code.
	/// </summary>
	public delegate void SyncDataEventHandler(int syncDataState);

	/// <summary>
	/// Notified once when registration or sync ends, then reset to null; checkAccountSync replaces
	/// it rather than adding to it.
	/// </summary>
	public SyncDataEventHandler syncCallbacks;
	/// <summary>
	/// Notified before syncCallbacks when a sync response arrives, and likewise cleared after one
	/// call.
	/// </summary>
	private SyncDataEventHandler syncCallback_2 = null;

	/// <summary>
	/// Set true near the end of init and set false when registration fails or when any sync
	/// response is handled.
	/// </summary>
	public bool localSyncDataIng = false;

	//用户数据
	int m_nUserId = -1;//用户id
	string m_strNickName = string.Empty;//昵称
	string m_strDeviceId = string.Empty;//设备ID，获取后不允许修改

	int m_nCurSkinId = 1;//当前戴皮肤id
	private NativeDataManager m_localData = null;//本地文件
	int m_nCoinNum = 0;//金币
	int m_nDiamondNum = 0;//钻石
	bool m_bIsNewUser = true;//新用户标记
	EArenaType m_emArenaType = EArenaType.eLow;//当前选择模式
	int m_nOffLineBestScore = 0;//离线最好成绩
	int m_nOnLineBestScore = 0;//在线最好成绩
	int m_nBestScore = 0;//最好成绩
	int m_nFinalScore = 0;//最后的成绩
	string m_strCheckOut = string.Empty;//检查数据变动
	UserArenaData m_arenaData = null;//竞技场
	long m_globalRank = 0;//服务器总排行
	int m_qualifyingScroe=0;//竞技积分
	public List<QualifyingRewardCfg> mQualifyingRewardCfgList { get; private set; }
	public bool mSaleActiveOpen { get; set; }
	public string mChristmasActivityStartTime { get; set; }
	public string mChristmasActivityEndTime { get; set; }
	public List<ChristmasDayAwardConfig> mEveryDayLoginAwardConfig { get; private set; }
	public List<ChristmasTotleAwardConfig> mTotalLoginAwardConfig { get; private set; }




	/// <summary>
	/// Set from the qualifyingScoreRank string in the sync response.
	/// </summary>
	public long GlobalRank{
		set{m_globalRank = value;}
		get{ return m_globalRank;}
	}
	/// <summary>
	/// Values below 1 are stored as 1, so a server score of 0 or -5 reads back as 1.
	/// </summary>
	public int QualifyingScore{
		set{m_qualifyingScroe = value<1?1:value;}
		get{ return m_qualifyingScroe;}
	}
	/// <summary>
	/// Every assignment fires the first-charge update event, even when the value does not change.
	/// </summary>
	public bool HasFirstCharge {
		get { return m_bHasFirstCharge; }
		set { 
			m_bHasFirstCharge = value; 
			EventDispatcher.instance.InvokeEvent(EventNameList.eEventUpdateFirstChargeState);
		}
	}
	bool m_bHasFirstCharge = true;



	private List<int> m_listUnlockedSkins = new List<int>();//解锁的皮肤列表



	bool inviteFlag = false;//好友邀请标记
	string invite5V5strTeamId;//5v5组队服务器队伍ID 邀请特殊队伍
	string invite5V5StrInvitaterId;//5v5邀请者 馈送皮肤
	Team5v5Manager.EventHandler invite5V5handler = null; // 服务器返回信息回调






	UserSynchroizedType m_emUserSynchroizedType;//用户服务器数据同步状态
	/// <summary>
	/// Setting through this property fires the battle-royale update event; code that writes the
	/// backing field directly (as the failure paths do) raises no event.
	/// </summary>
	public UserSynchroizedType UserSynchroizedType 
	{ 
		get{ return m_emUserSynchroizedType;}
		set
		{ 
			m_emUserSynchroizedType = value; 
			EventDispatcher.instance.InvokeEvent(EventNameList.eEventUpdateBattleRoyaleState);
		}
	}

	/// <summary>
	/// Fetches the native-data singleton on first use and keeps it for later calls.
	/// </summary>
	NativeDataManager LocalData 
	{ 
		get
		{
			if (m_localData == null)
			{
				m_localData = Singleton<NativeDataManager>.Instance;
			}
			return m_localData;
		}
	}
	
	//用户ID
	public int UserId 
	{
		get{ return m_nUserId;}
		set 
		{ 
			m_nUserId = value;
			// Persisted immediately so the next launch's init reads the same id; -1 means no id
			// has been assigned yet.
			LocalData.saveUserId(m_nUserId); 
		}
	}
	//昵称
	public string NickName 
	{
		get{ return m_strNickName;}
		set 
		{ 
			m_strNickName = value;
			LocalData.saveNickName(m_strNickName); 	 
		}
	}
	//金币 废弃
	public int CoinNum 
	{ 
		get{ return m_nCoinNum; } 
		set
		{
			m_nCoinNum = value;
			// Writes through the cached field rather than LocalData, so it relies on m_localData
			// having been set by an earlier LocalData access.
			m_localData.saveCoinNum(m_nCoinNum);
		}
	}
	//加减金币
	public void addCoin(int nAdd)
	{
		// Negative amounts become 0, so addCoin can never lower the balance.
		nAdd = nAdd < 0 ? 0 : nAdd;
		m_nCoinNum += nAdd;
		m_localData.saveCoinNum(m_nCoinNum);
	}
	public void costCoin(int nCost)
	{
		// Negative costs become 0 and the result is floored at 0; with 30 coins, costCoin(50)
		// leaves 0.
		nCost = nCost < 0 ? 0 : nCost;
		m_nCoinNum -= nCost;
		m_nCoinNum = m_nCoinNum < 0 ? 0 : m_nCoinNum;
		m_localData.saveCoinNum(m_nCoinNum);
	}
	
	//钻石 废弃
	public int DiamondNum 
	{
		get{ return m_nDiamondNum; }
		set 
		{
			m_nDiamondNum = value;
			LocalData.saveDiamondNum(m_nDiamondNum);
		}
	}
	//当前皮肤ID
	public int SkinId
	{
		get{ return m_nCurSkinId; }
		set
		{
			m_nCurSkinId = value;
			LocalData.saveSkinId(m_nCurSkinId);
		}
	}
	//新用户
	public bool getIsFirstGame()
	{
		return m_bIsNewUser;
	}
	/// <summary>
	/// Only ever clears the new-user flag; there is no way back to true through this class.
	/// </summary>
	public void setIsFirstGame()
	{
		m_bIsNewUser = false;
		LocalData.saveNewUser(!m_bIsNewUser);
	}

	//当前游戏模式
	public EArenaType ArenaType
	{
		get{ return m_emArenaType;}
		set
		{
			m_emArenaType = value;
			LocalData.saveArenaType((int)m_emArenaType);
		}
	}
	//离线游戏最好成绩
	public int OfflineBestScore
	{
		get{ return m_nOffLineBestScore; }
		set
		{
			// Only raises the stored value: a score equal to or below the current best is ignored
			// and nothing is saved.
			if(value <= m_nOffLineBestScore) return;
			
			m_nOffLineBestScore = value;
			LocalData.saveOfflineBestScore(m_nOffLineBestScore); 
		}
	}
	//在线游戏最好成绩
	public int OnlineBestScore
	{
		get{ return m_nOnLineBestScore; }
		set
		{
			if(value <= m_nOnLineBestScore) return;

			m_nOnLineBestScore = value;
			LocalData.saveOnlineBestScore(m_nOnLineBestScore); 
		}
	}
	//最好成绩
	public int BestScore
	{
		get{ return m_nBestScore; }
		set
		{
			if(value <= m_nBestScore) return;

			m_nBestScore = value;
			LocalData.saveBestScore(m_nBestScore);
		}
	}
	//最后成绩
	public int FinalScore
	{
		get{ return m_nFinalScore; }
		set
		{
			m_nFinalScore = value;
			LocalData.setFinalScore(m_nFinalScore); 
		}
	}

	//数据中心
	public UserArenaData arenaData
	{
		get{ return m_arenaData; }
	}
	
	//当前皮肤res
	public int ResSkinId
	{
		get{ return m_nResSkinId; }
		set
		{
			// Saves only on an actual change, avoiding a write when the same id is set again.
			if(m_nResSkinId != value)
			{
				m_nResSkinId = value;
				LocalData.saveResSkinId(m_nResSkinId); 
			}
		}
	}
	//皮肤资源ID
	int m_nResSkinId = 0;//怪物资源ID

	/// <summary>
	/// Loads every stored field first, then runs the one-off migration steps, marks the local sync
	/// as in progress and starts the account check. Each "-n," marker appended to loginLogStr
	/// records how far startup got.
	/// </summary>
	private void init()
	{
		Singleton<TempNetData>.Instance.loginLogStr  += "-1,";
		m_nUserId = LocalData.getUserId ();
		// Both 0 and -1 are treated as no valid id, so only a real id is copied into the network
		// data.
		if (m_nUserId != 0 && m_nUserId != -1) //上次同步userId合法
		{
			Singleton<TempNetData>.Instance.userId = m_nUserId;
		}
		m_strNickName = LocalData.getNickName (string.Empty);
		m_nCurSkinId = LocalData.getSkinId(1);
		m_nResSkinId = LocalData.getResSkinId(1);
		Singleton<TempNetData>.Instance.loginLogStr  += "-2,";
		
		m_nCoinNum = LocalData.getCoinNum (0);
		if (Debugger.ifLog)
		{
		    Debugger.Log(" ----------------------m_nCoinNum:  " + m_nCoinNum);
		}
		m_nDiamondNum = LocalData.getDiamondNum (0);
		m_bIsNewUser = LocalData.getIsNewUser (true);
		m_emArenaType = (EArenaType)LocalData.getArenaType (EArenaType.eLow);
		m_nOffLineBestScore = LocalData.getOfflineBestScore ();
		m_nOnLineBestScore = LocalData.getOnlineBestScore ();
		m_nBestScore = LocalData.getBestScore (0);
		m_nFinalScore = LocalData.getFinalScore ();
		m_strCheckOut = LocalData.getCheckOutString ();

		// Skin 1 is unlocked on every start so the default skin is always usable.
		Singleton<UserDataManager>.Instance.setUnlockSkinId(1, true);
		
		Singleton<TempNetData>.Instance.loginLogStr  += "-3,";
		
		// Must run before any sync, because syncDataToLoacl and createUserData index into
		// m_arenaData.
		initArenaData ();
		
		if (Debugger.ifLog)
		{
			Debugger.Log("----------------UserDataManager.Instance.getIsFirstGame() :   " + UserDataManager.Instance.getIsFirstGame() + "  award: " + NativeDataManager.Instance.getOldUserAcceptAward());
		}
		// -1 means the award flag was never recorded; it is set once to 1 for a returning player
		// and to 0 for a player still on their first game.
		if (NativeDataManager.Instance.getOldUserAcceptAward() == -1)
		{
			if (!UserDataManager.Instance.getIsFirstGame())//新用户直接记录接收标记为0
			{
				NativeDataManager.Instance.setOldUserAcceptAward(1);
			}
			else
			{
				NativeDataManager.Instance.setOldUserAcceptAward(0);
			}
		}
		
		Singleton<TempNetData>.Instance.loginLogStr  += "-4,";
		 
		if (NativeDataManager.Instance.getOldUserAcceptAward() == 1)
		{
			// Counts launches only for players whose award flag is 1.
			int gameNUM = LocalData.getOldUserGameNum() + 1;
			LocalData.setOldUserGameNum(gameNUM);
		}

		Singleton<TempNetData>.Instance.loginLogStr  += "-5,";
		
		if (NativeDataManager.Instance.getOldUserAcceptAward() == 1)
		{
			int goldMarqueeNUM = NativeDataManager.Instance.getGoldMarqueeCount();
			if (Debugger.ifLog)
			{
				Debugger.Log("----------------NativeDataManager.Instance.getGoldMarqueeCount() : " + goldMarqueeNUM);
			}
			// Increments while the count is at most 10, so it stops at 11.
			if (goldMarqueeNUM <= 10)
			{
				goldMarqueeNUM = goldMarqueeNUM + 1;
				NativeDataManager.Instance.setGoldMarqueeCount(goldMarqueeNUM);
			}
		}


		Singleton<TempNetData>.Instance.loginLogStr  += "-6,";
		// One-time currency conversion for returning players, guarded by the new-money-system
		// flag, which is set to 1 afterwards.
		if ((NativeDataManager.Instance.getNewMoneySystem() == -1) && NativeDataManager.Instance.getOldUserAcceptAward() == 1)
		{   
			// Divides the old balance by 100 and rounds: 123456 coins become 1235, and 300000
			// would become 3000 and then be capped to 2500.
			int newGold = Mathf.RoundToInt(float.Parse(m_nCoinNum.ToString()) / 100);
			if (newGold > 2500)
			{
				newGold = 2500;
			}

			string strLog = "fist transform:  new gold " + newGold + " old gold: " + m_nCoinNum + " diamond: " + m_nDiamondNum;
			Utils.saveLog(strLog);

			m_nCoinNum = newGold;
			LocalData.saveCoinNum(newGold);
			NativeDataManager.Instance.setNewMoneySystem(1);
		}

		localSyncDataIng = true;

		Singleton<TempNetData>.Instance.loginLogStr  += "0init,";
		
		string strLog2 = "init:   gold: " + m_nCoinNum + " diamond: " + m_nDiamondNum;
		Utils.saveLog(strLog2);
		
		checkAccountSync(null);
	}

	/// <summary>
	/// A null handler keeps whatever callback is already registered; a non-null one replaces it.
	/// The state field is set directly, so no battle-royale event fires here.
	/// </summary>
	public void checkAccountSync(SyncDataEventHandler handler)
	{
		m_emUserSynchroizedType = UserSynchroizedType.SynchronizedIng;
		if (handler != null)
		{
			syncCallbacks = handler;
		}
		
		Singleton<TempNetData>.Instance.loginLogStr  += "1checkAccountSync,";

		normalRegister();
	}

	private void normalRegister()
	{
		// Registers when there is no user id yet or the register flag was never saved; otherwise
		// the stored account is reused and the config fetch and sync go out together.
		if (m_nUserId == -1 || !LocalData.getRegisterFlag())
		{
			register();//register
			if (Debugger.ifLog)
			{
				Debugger.Log ("zhongqiu log : register");
			}
		}
		else
		{
			loadConfig();
			syncUserData();//syncData
			if (Debugger.ifLog)
			{
				Debugger.Log ("zhongqiu log : syncUserData");
			}
		}
	}
	
	//------------------- register -------------- begin
	public void register()
	{
		// Sends the current id (possibly -1), the device id from DeviceHelper, Unity's device
		// identifier and the stored nickname; the reply goes to responseRegister.
		JsonObject json = new JsonObject();
		json.encode("userId", m_nUserId);
		string deviceId = DeviceHelper.getDeviceId();
		json.encode("hardid", deviceId);
		json.encode("oldHardid", SystemInfo.deviceUniqueIdentifier);
		json.encode("nickName", NativeDataManager.Instance.getNickName (string.Empty));
		Singleton<TempNetData>.Instance.loginLogStr  += "2register,";
		string url = NetManager.Instance.call(NetConfig.HttpTaskType.HttpTaskType_REGISTER, json, string.Empty, new NetManager.EventHandler(responseRegister));
		if (Debugger.ifLog)
		{
			Debugger.Log("register url is " + url);
		}
	}
	
	private void responseRegister(NetData netData)
	{
		// Reports timing with the request key and then removes it, so the key must still be
		// present in both NetManager dictionaries when this runs.
		ReportServer.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_REGISTER, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key],
		                                 NetManager.Instance.m_dicHttpUrls[netData._key]);
		NetManager.Instance.RemoveRegisterHttpTime(netData._key);
		// A failed request or an empty body is reported to the callback as -2, a parseable reply
		// without "data" as -1; either way the sync state resets and a first-time player is sent
		// into the guide.
		if (!netData._isSuccess || netData._data.Length <= 0)
		{
			Singleton<TempNetData>.Instance.loginLogStr  += "3registerfalse,";
			if (Debugger.ifLog)
			{
				Debugger.Log("responseRegister 连接失败 1");
			}
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (101).ToString() + "errorcode= " + netData._errorCode + "msg: " + netData._data);

			if (syncCallbacks != null)
			{
				syncCallbacks(-2);//同步数据错误回掉
				syncCallbacks = null;
			}
			
			m_emUserSynchroizedType = UserSynchroizedType.NoSynchronized;
			localSyncDataIng = false;
            if (UserDataManager.Instance.getIsFirstGame())
            {
                EventDispatcher.instance.InvokeEvent(EventNameList.eEventStartGuide);
            }
		}
		else
		{
			if (Debugger.ifLog)
			{
				Debugger.Log("== register json ===" + netData._data);
			}
						
			JsonData jsonObj = null;
			
			// Only a body starting with "{" is handed to the JSON parser; anything else is treated
			// as having no data.
			if (netData._data.Substring(0,1) != "{")
			{
				jsonObj = null;
			}
			else
			{
				jsonObj = JsonMapper.ToObject(netData._data);
			}
			
			if (jsonObj != null && ((IDictionary)jsonObj).Contains("data"))
			{
				//UserId
				int userId =  (int)jsonObj["data"];
				UserDataManager.Instance.UserId = userId;
				Singleton<TempNetData>.Instance.userId = userId;
				LocalData.setRegisterFlag();
				if (Debugger.ifLog)
				{
					Debugger.Log("注册回调数据 ===" + netData._data);
				}
				Singleton<TempNetData>.Instance.loginLogStr  += "3.1registerOK,";
				
				DeviceHelper.CMPInitPurchase();
				// Registration success continues exactly like the already-registered path in
				// normalRegister: config fetch, then profile sync.
				loadConfig();
				syncUserData();
			}
			else
			{
				Singleton<TempNetData>.Instance.loginLogStr  += "4registerdataerror,";
				if (Debugger.ifLog)
				{
					Debugger.Log("responseRegister 连接失败 2 code==" + netData._data);
				}

				
				if (syncCallbacks != null)
				{
					syncCallbacks(-1);//同步数据错误回掉
					syncCallbacks = null;
				}				

				m_emUserSynchroizedType = UserSynchroizedType.NoSynchronized;

				localSyncDataIng = false;

				if (UserDataManager.Instance.getIsFirstGame())
				{
					EventDispatcher.instance.InvokeEvent(EventNameList.eEventStartGuide);
				}
			}
		}
	}
	
	//------------------- register -------------- end

	private void loadConfig() 
	{
		string strData = NativeDataManager.Instance.getGameConfig();
		// An empty or non-JSON cached config is wiped and its version reset to 0, so the request
		// below asks the server for a full config.
		if (strData == string.Empty || !JsonCheck.IsJson(strData)) {
			NativeDataManager.Instance.saveGameConfigVersion (0);
			NativeDataManager.Instance.saveGameConfig (string.Empty);
		}
		
		GameConfigUploadData uploadData = new GameConfigUploadData();
		uploadData.userId = m_nUserId;
		uploadData.version = NativeDataManager.Instance.getGameConfigVersion();

		// Sends the user id and cached version; the handler uses the fresh response when the
		// versions differ and the cached copy otherwise.
		NetManager.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Config, (Serialize)uploadData, new NetManager.EventHandler(delegate(NetData netData)
		{
			ReportServer.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_Config, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key],
			                                 NetManager.Instance.m_dicHttpUrls[netData._key]);
			NetManager.Instance.RemoveRegisterHttpTime(netData._key);
			// On a failed request nothing is changed, so skills, ads timing and relive settings
			// keep their previous values.
			if (!netData._isSuccess) {
				if (Debugger.ifLog)
				{
					Debugger.Log("拉取配置失败");
				}
				return;
			}

			if (Debugger.ifLog)
			{
				Debugger.Log("== gameconfig json ===" + netData._data);
			}

			//先解析获取版本号
			JsonData jsonObj = JsonMapper.ToObject(netData._data);
			if (((IDictionary)jsonObj).Contains("code"))
			{
				int code = (int)jsonObj["code"];
				if (code == 0) {
					JsonData dataObj = jsonObj["data"];
					int ret1 = (int)dataObj ["version"];

					GameConfigRecvContent contentRet = null;
					// A changed version stores both the new number and the raw response, which
					// later launches parse when the server reports the same version.
					if (ret1 != NativeDataManager.Instance.getGameConfigVersion()) {
						NativeDataManager.Instance.saveGameConfigVersion (ret1);
						contentRet = JsonMapper.ToObject<GameConfigRecvContent>(netData._data);
						NativeDataManager.Instance.saveGameConfig (netData._data);
					} else {
						contentRet = JsonMapper.ToObject<GameConfigRecvContent>(NativeDataManager.Instance.getGameConfig());
					}

					Dictionary <int, SkillData> lstSkill = new Dictionary <int, SkillData>();
					
					// Skills whose type LoadSkill.getCanUse rejects are skipped; the kept types
					// must be unique, because Dictionary.Add throws on a repeated key.
					foreach(SkillData2 skillObj in contentRet.data.skillDatas)
					{
						SkillData skillData = SkillData. create (skillObj);
						
						if (!LoadSkill.getCanUse((int)skillData.type))
						{
							continue;
						}
						lstSkill.Add((int)skillData.type, skillData);
					}
					
					// The skill manager's list is replaced as a whole by the newly built
					// dictionary.
					SkillManager.Instance.m_SkillList.Clear();
					SkillManager.Instance.m_SkillList = lstSkill;
					
					// A value of 0 from the server leaves the existing AdsManager setting in
					// place.
					if (contentRet.data.insertScreenInterval != 0)
					{
						AdsManager.insertScreenInterval = contentRet.data.insertScreenInterval;
					}
					if (contentRet.data.insertScreenValidTime != 0)
					{
						AdsManager.insertScreenValidTime = contentRet.data.insertScreenValidTime;
					}

					if (Debugger.ifLog)
					{
						Debugger.Log("gameconfig homemode is " + contentRet.data.homeModeRun);
					}
					Singleton<TempNetData>.Instance.OneUnlimitedMode = contentRet.data.homeModeRun;
					Singleton<TempNetData>.Instance.ReliveLevel = contentRet.data.reliveLevel;
					Singleton<TempNetData>.Instance.ReliveByAdVideoIndex = contentRet.data.reliveByAdVideoIndex;
					Singleton<TempNetData>.Instance.ReliveTimesInOneRound = contentRet.data.reliveTimesInOneRound;
					Singleton<TempNetData>.Instance.RelivePrice = contentRet.data.relivePrice;
					Singleton<TempNetData>.Instance.ReviveTimeout = contentRet.data.reviveTimeout;

					// battleRoyaleCDTime is always read from this response, even when the other
					// settings above came from the cached config.
					contentRet = JsonMapper.ToObject<GameConfigRecvContent>(netData._data);
					Singleton<TempNetData>.Instance.BattleRoyaleCDTime = contentRet.data.battleRoyaleCDTime;
				}
			}
		}));
	}
	
	
	//------------------------------- sync -------- begin
	private void syncUserData()
	{
		// An empty device id is only logged; the sync still goes ahead.
		string deviceId = DeviceHelper.getDeviceId();
		if (deviceId.Length == 0) {
			if (Debugger.ifLog) {
				Debugger.Log ("获取device id失败");
			}
		}
		// The payload is built from the in-memory fields, so anything changed before this call is
		// sent to the server.
		SendUserDataContent content = createUserData();
		
		string strLog2 = "syncDataBefore:   gold: " + m_nCoinNum + " diamond: " + m_nDiamondNum;
		Utils.saveLog(strLog2);
		
		string json = content.encode();
		if (Debugger.ifLog)
		{
			Debugger.Log("json is " + content.encode());
		}
		Singleton<TempNetData>.Instance.loginLogStr += "5syncUserData,";
		string url = NetManager.Instance.call (NetConfig.HttpTaskType.HttpTaskType_SyncData, (Serialize)content, new NetManager.EventHandler (responseSyncUserData));
		
		if (Debugger.ifLog) {
			Debugger.Log ("同步数据接口 : " + url);
		}
	}


	/// <summary>
	/// Handles three outcomes: network failure, a server code of 0, or any other code. Both
	/// callbacks hear the result once. Afterwards, in every case, the local-sync flag is cleared, a
	/// queued 5v5 invite is replayed and the sale activity is requested if it is open.
	/// </summary>
	private void responseSyncUserData(NetData netData)
	{
		QualifyingNetManager.Instance.DebugLog("SyncData",netData._data);
		ReportServer.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_SyncData, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key],
		                                 NetManager.Instance.m_dicHttpUrls[netData._key]);
		NetManager.Instance.RemoveRegisterHttpTime(netData._key);
		string strLog1 = "syncData:   serverResponse ";
		UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "同步数据回调");
		if (Debugger.ifLog)
		{
			Debugger.Log("ChHECKPROCESS----------  同步数据回调");
		}
		// Network failure: both callbacks receive -2 and loading error code "4" is recorded for
		// the UI.
		if (!netData._isSuccess)
		{
			if (Debugger.ifLog)
			{
				Debugger.Log("responseSyncUserData 连接失败 1");
			}
			UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (126).ToString() + "errorcode= " + netData._errorCode + "msg: " + netData._data);
			
			if (syncCallback_2 != null)
			{
				syncCallback_2 (-2);//同步数据错误回掉
				syncCallback_2 = null;
			}
			if (syncCallbacks != null)
			{
				syncCallbacks(-2);//同步数据错误回掉
				syncCallbacks = null;
			}
			Singleton<TempNetData>.Instance.loginLogStr += "6syncUserDatafail,";
			strLog1 += "net fail";
			m_emUserSynchroizedType = UserSynchroizedType.NoSynchronized;
			localSyncDataIng = false;
			if (Debugger.ifLog)
			{
				Debugger.Log(" fail this.localSyncDataIng:  " + localSyncDataIng);
			}
			UIManager.setLoadingResquestErrorCode("4");
			UIManager.setLoadingResquestResult(netData._data);
			if (UserDataManager.Instance.getIsFirstGame())
			{
				EventDispatcher.instance.InvokeEvent(EventNameList.eEventStartGuide);
			}
		}
		else
		{
			if (Debugger.ifLog)
			{
				Debugger.Log("同步数据返回 " + netData._data);
			}

			SyncUserDataContent content = JsonMapper.ToObject<SyncUserDataContent>(netData._data);
			if (content.code == 0)
			{
				strLog1 += "  serverResponseOK ";
				// The server data is applied before the callbacks run, so they see the merged
				// values.
				syncDataToLoacl(content);
				if (syncCallback_2 != null)
				{
					syncCallback_2 (1);//同步数据成功
					syncCallback_2 = null;
				}
				if (syncCallbacks != null)
				{
					syncCallbacks(1);//同步数据成功
					syncCallbacks = null;
				}
				// Set through the property here so the battle-royale update event fires on
				// success.
				UserSynchroizedType = UserSynchroizedType.SynchronizedFinish;
				LocalData.saveSyncDataSucceed(1);
				Singleton<TempNetData>.Instance.loginLogStr =Singleton<TempNetData>.Instance.loginLogStr+ "7syncUserDataOK,";
				UIManager.setLoadingResquestErrorCode("5-"+content.code);
				UIManager.setLoadingResquestResult(netData._data);

				// Gift-box limits and the five week-card values are stored as sent; the week-card
				// helpers below read the perpetual value back from the native store.
				LocalData.SetGiftBoxCountsDay (content.data.boxTimeOver);
				LocalData.SetGiftBoxCountsVideoDay (content.data.videoTimeOver);
				LocalData.SetGiftBoxLevel (content.data.levelLimit);

				Debugger.Log("weekcard perpetual:"+content.data.perpetual);
				Debugger.Log("weekcard common:"+content.data.common);
				Debugger.Log("weekcard commonRemain:"+content.data.commonRemain);
				Debugger.Log("weekcard advance:"+content.data.advance);
				Debugger.Log("weekcard advanceRemain:"+content.data.advanceRemain);

				LocalData.setWeekCardPerpetual (content.data.perpetual);
				LocalData.setWeekCardCommon (content.data.common);
				LocalData.setWeekCardCommonRemain (content.data.commonRemain);
				LocalData.setWeekCardAdvance (content.data.advance);
				LocalData.setWeekCardAdvanceRemain (content.data.advanceRemain);


				// The client sends isNewUser as 0 for a new player, so 0 here means the server
				// still sees a new player and the guide starts if this is the first game; any
				// other value marks the local player as returning.
				if (content.data.isNewUser == 0)
				{
					if (UserDataManager.Instance.getIsFirstGame())
					{
						EventDispatcher.instance.InvokeEvent(EventNameList.eEventStartGuide);
					}
				}
				else
				{
					UserDataManager.Instance.setIsFirstGame();
				}

				//积分数据刷新
				try
				{
					mQualifyingRewardCfgList = JsonMapper.ToObject<List<QualifyingRewardCfg>>(content.data.qualifyingGameSeasonReward);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				GlobalRank = long.Parse(content.data.qualifyingScoreRank);
				QualifyingScore = content.data.qualifyingScore;
				// The timeout arrives in milliseconds and is stored in seconds by integer
				// division: 15000 becomes 15, 1500 becomes 1.
				Qualifying.QualifyingConfig.ShowCloseButtonCountDown = content.data.qualifyingGameMatchTimeOut/1000;
				Singleton<QualifyingDataManager>.Instance.ParseQualifyingRankData(content.data.qualifyingGameScoreDan);
				Singleton<QualifyingDataManager>.Instance.IsSeasonReward = content.data.canReceiveSeasonReward == 1;
				Singleton<QualifyingDataManager>.Instance.WinKilledNumber = content.data.qualifyingKilledNum;
				Singleton<QualifyingDataManager>.Instance.OpenTime = long.Parse(content.data.qualifyingOpenTime);
				Qualifying.QualifyingConfig.TeamNumber = content.data.qualifyingUserCount;
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingGameSeasonReward = {0},",content.data.qualifyingGameSeasonReward));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingScoreRank = {0},",content.data.qualifyingScoreRank));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingScore = {0},",content.data.qualifyingScore));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingGameMatchTimeOut = {0},",content.data.qualifyingGameMatchTimeOut));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingGameScoreDan = {0},",content.data.qualifyingGameScoreDan));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("canReceiveSeasonReward = {0},",content.data.canReceiveSeasonReward));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingKilledNum = {0},",content.data.qualifyingKilledNum));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingOpenTime = {0},",content.data.qualifyingOpenTime));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingUserCount = {0},",content.data.qualifyingUserCount));
				QualifyingNetManager.Instance.DebugLog("QualifyingStartData",string.Format("qualifyingSettleSecond = {0},",content.data.qualifyingSettleSecond));
				// The Christmas configs are parsed only when the sale is open; otherwise the
				// properties keep whatever an earlier sync stored.
				mSaleActiveOpen = content.data.saleActive.saleActiveOpen == 1;
				if (mSaleActiveOpen) {
					mEveryDayLoginAwardConfig = JsonMapper.ToObject<List<ChristmasDayAwardConfig>>(content.data.saleActive.everyDayLoginAwardConfig);
					mTotalLoginAwardConfig = JsonMapper.ToObject<List<ChristmasTotleAwardConfig>>(content.data.saleActive.totalLoginAwardConfig);
					mChristmasActivityStartTime = content.data.saleActive.activeResourceStartTime;
					mChristmasActivityEndTime = content.data.saleActive.activeResourceEndTime;
				}

				LorvelixUtils.ReportQualifyingScore(0);
				EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshQualifyingOpenTime);
				// A claimable season reward opens the settlement UI; otherwise status polling
				// starts.
				if(Singleton<QualifyingDataManager>.Instance.IsSeasonReward)
                {
                    UIManager.CreateUI(UIType.UI_QualifyingSeasonSettlement);
                    Singleton<QualifyingDataManager>.Instance.IsReceiveNet = true;
                }
				else
				{
				    Singleton<QualifyingPollingStatusProxy>.Instance.OnStartCheckStatus();
				}
				
				Singleton<BuyHeroActivitiesDataManager>.Instance.AnalysisNetData(content.data);

				if(Debugger.ifLog)
				{
					Debugger.Log("dev gift box 条件 boxTimeOver : " + content.data.boxTimeOver + " videoTimeOver :  " + content.data.videoTimeOver + " levelLimit:  " + content.data.levelLimit);
				}
			}
			else
			{
				// Non-zero server code: callbacks receive -1 and loading error code "6-<code>" is
				// recorded. The sync state resets, but localSyncDataIng is cleared further down
				// for every outcome.
				strLog1 = strLog1 + " errorCode " + content.code;
				if (Debugger.ifLog)
				{
					Debugger.Log("responseSyncUserData 连接失败 1");
				}
				UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + (126).ToString() + "errorcode= " + netData._errorCode + "msg: " + netData._data);
				
				if (syncCallback_2 != null)
				{
					syncCallback_2 (-1);//同步数据错误回掉
					syncCallback_2 = null;
				}
				if (syncCallbacks != null)
				{
					syncCallbacks(-1);//同步数据错误回掉
					syncCallbacks = null;
				}
				
				m_emUserSynchroizedType = UserSynchroizedType.NoSynchronized;
				Singleton<TempNetData>.Instance.loginLogStr += "8syncUserDatadataerror," + content.code;
				UIManager.setLoadingResquestErrorCode("6-"+content.code);
				UIManager.setLoadingResquestResult(netData._data);
				if (UserDataManager.Instance.getIsFirstGame())
				{
					EventDispatcher.instance.InvokeEvent(EventNameList.eEventStartGuide);
				}
			}
		}
		
		Utils.saveLog(strLog1);
		
		localSyncDataIng = false;
		if (Debugger.ifLog)
		{
			Debugger.Log(" OK this.localSyncDataIng:  " + localSyncDataIng);
		}

		// 自动组队
		if (inviteFlag)
		{
			Team5v5Manager.Instance.joinTeam(invite5V5strTeamId, invite5V5StrInvitaterId, invite5V5handler);
			inviteFlag = false;
			invite5V5strTeamId = string.Empty;
			invite5V5StrInvitaterId = string.Empty;
			invite5V5handler = null;
		}

		// Requests the activity in auto-open mode, so RecvChristmasActivityData goes through the
		// panel's data check instead of opening the UI directly.
		if (mSaleActiveOpen)
		{
			GetChristmasActivityData (true);
		}
	}

	/// <summary>
	/// Queues a 5v5 join to run after the next sync response; calling again before that replaces
	/// the queued team, inviter and handler.
	/// </summary>
	public void set5V5InviteFlagAndRquestPar(string strTeamId, string strInvitaterId, Team5v5Manager.EventHandler handler)
	{
		inviteFlag = true;
		invite5V5strTeamId = strTeamId;
		invite5V5StrInvitaterId = strInvitaterId;
		invite5V5handler = handler;
	}
	
	/// <summary>
	/// Server coin and diamond counts overwrite the local ones. Arena stats are merged entry by
	/// entry, and server-unlocked skins are added without relocking any local ones.
	/// </summary>
	private void syncDataToLoacl(SyncUserDataContent content)
	{
		RecvUserDataContent dataContent = content.data;
		
		string strLog1 = "syncData:   server gold: " + dataContent.gamedata.coin + "server diamond: " + dataContent.gamedata.diamond + 
			" heroSkin: " + dataContent.gamedata.skinList + " arenaList: " + dataContent.gamedata.arenaList;
		Utils.saveLog(strLog1);
		HasFirstCharge = content.data.firstCharge == 0 ?false:true;
		CoinNum = dataContent.gamedata.coin;
		LocalData.saveCoinNum(m_nCoinNum);
		DiamondNum = dataContent.gamedata.diamond;
		LocalData.saveDiamondNum(m_nDiamondNum);
		
		string strLog2 = "syncDataAfter:    gold: " + CoinNum + " diamond: " + DiamondNum;
		Utils.saveLog(strLog2);
		
		int offlineBest = 0;
		int onlineBest = 0;
		int bestScore = 0;
		// Entries beyond the local arena list are skipped. bestScore tracks the highest of the
		// running offline and online bests; with arenas (offline 50, online 80) and (offline 120,
		// online 30) the results are 120, 80 and 120.
		if (dataContent.arenaData != null && dataContent.arenaData.Length > 0)
		{
			for (int i = 0; i < dataContent.arenaData.Length; i++)
			{
				if (i >= m_arenaData.arenaList.Length)
				{
					continue;
				}
				UserArenaOne userArena = createArenaData(i, dataContent.arenaData[i]);
				offlineBest = userArena.maxofflineScore > offlineBest ? userArena.maxofflineScore : offlineBest;
				onlineBest = userArena.maxonlineScore > onlineBest ? userArena.maxonlineScore : onlineBest;
				bestScore = bestScore > offlineBest ? bestScore : offlineBest;
				bestScore = bestScore > onlineBest ? bestScore : onlineBest;
			}
		}
		
		// These setters only raise stored values, so a lower server best never replaces a higher
		// local one.
		OfflineBestScore = offlineBest;
		OnlineBestScore = onlineBest;
		BestScore = bestScore;
		
		SaveArenaData();

		List<int> unlockSkin = content.data.gamedata.getUnlockSkinList();
		foreach (int id in unlockSkin)
		{
			setUnlockSkinId(id, true);
		}

		// Refreshes the start panel's arena buttons and lock icons if that panel is open.
		UnityEngine.GameObject loginPanel = UIManager.GetUI(UIType.UI_Start);
		if (loginPanel)
		{
			LoginPanelManager loginCom = loginPanel.GetComponent<LoginPanelManager>();
			if (loginCom)
			{
				loginCom.updateChangeAreanLeftRightButton();
				loginCom.updateUILockState();
			}
		}

		EventDispatcher.instance.InvokeEvent(EventNameList.eEventUpdateIdUI);
		EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshSkinShopRedDot);
	}
	public UserSynchroizedType getUserSynchroizedType()
	{
		return m_emUserSynchroizedType;
	}
	
	//重新构造arenaOne
	private UserArenaOne createArenaData(int index, ServerUserArenaItemData item)
	{
		UserArenaOne userArena = m_arenaData.arenaList[index];
		userArena.unlock = item.unlock == 0 ? false : true;
		userArena.maxonlineScore = item.maxonlineScore;
		userArena.maxofflineScore = item.maxofflineScore > m_arenaData.arenaList[index].maxofflineScore ? item.maxofflineScore : m_arenaData.arenaList[index].maxofflineScore;
		userArena.killonline = item.killonline;
		userArena.killoffline = item.killoffline > m_arenaData.arenaList[index].killoffline ? item.killoffline : m_arenaData.arenaList[index].killoffline;
		userArena.killonlineover = item.killonlineover;
		userArena.killofflineover = item.killofflineover > m_arenaData.arenaList[index].killofflineover ? item.killofflineover : m_arenaData.arenaList[index].killofflineover;
		userArena.maxHPonline = item.maxHPonline;
		userArena.maxHPoffline = item.maxHPoffline > m_arenaData.arenaList[index].maxHPoffline ? item.maxHPoffline : m_arenaData.arenaList[index].maxHPoffline;
		userArena.gameNumber = item.gameNumber > m_arenaData.arenaList[index].gameNumber ? item.gameNumber : m_arenaData.arenaList[index].gameNumber;
		m_arenaData.arenaList[index].gameNumber = userArena.gameNumber;
		if (index == 1) {
			Debugger.Log("(((((((((((((((((())))))))))))item.gameNumber = "+item.gameNumber);
		}

		
		return userArena;
	}
	
	//设置上传数据
	private SendUserDataContent createUserData()
	{
		SendUserDataContent content = new SendUserDataContent();
		content.userId = m_nUserId;
		content.idType = int.Parse(NetConfig.platform);
		string deviceId = DeviceHelper.getDeviceId();
		content.deviceId = deviceId;
		content.channelId = NetForNotice.Instance.GetChannel();
		BuyHeroActivitiesDataManager.DebugLog("channelId",content.channelId.ToString());


		List<SkinData> skinContent = new List<SkinData>();
		
		if (Debugger.ifLog)
		{
			Debugger.Log("deviceid add devicePlatform is " + content.deviceId);
		}
		content.currentSkinId = m_nCurSkinId;
		content.currentResSkinId = m_nResSkinId;
		content.coin = m_nCoinNum;
		content.diamond = m_nDiamondNum;
		// Inverted encoding: a new player is sent as 0 and a returning one as 1.
		content.isNewUser = m_bIsNewUser == true ? 0 : 1;
		content.finalScore = m_nFinalScore;
		
		content.arenaData = new ServerUserArenaData();
		content.arenaData.highFirstUnlock = m_arenaData.heighFirstUnlock;
		// The UTC offset's whole hours shifted by 12: UTC+8 becomes 20, UTC-5 becomes 7, and
		// UTC+5:30 becomes 17 because Hours drops the minutes.
		content.timeZone = TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours + 12;

		List<ServerUserArenaItemData> arenaContent = new List<ServerUserArenaItemData>();
		// Exactly five arena slots are read and sent with 1-based ids, so arenaList must hold at
		// least five entries; null entries are left out.
		for (int i = 0; i < 5; i++)
		{
			UserArenaOne arenaData = m_arenaData.arenaList[i];
			if (arenaData != null)
			{
				ServerUserArenaItemData userArena = new ServerUserArenaItemData();
				userArena.arenaId = i + 1; 
				userArena.unlock = arenaData.unlock == true ? 1 : 0;
				userArena.maxonlineScore = arenaData.maxonlineScore;
				userArena.maxofflineScore = arenaData.maxofflineScore;
				userArena.killonline = arenaData.killonline;
				userArena.killoffline = arenaData.killoffline;
				userArena.killonlineover = arenaData.killonlineover;
				userArena.killofflineover = arenaData.killofflineover;
				userArena.maxHPonline = arenaData.maxHPonline;
				userArena.maxHPoffline = arenaData.maxHPoffline;
				userArena.gameNumber = arenaData.gameNumber;
				arenaContent.Add(userArena);
			}
		}

		content.arenaData.list = arenaContent.ToArray();
		
		List<SkinItemConfig> skin_item_temp = LoadSkill.getSkinConfigList();
		for (int index = 0; index < skin_item_temp.Count; index++) 
		{
			// Skin 1 is always sent as unlocked. Other skins are sent only when unlocked, so every
			// entry in the list carries unlock 1.
			if (skin_item_temp [index].id == 1) 
			{
				SkinData skinValue = new SkinData();
				skinValue.id = 1;
				skinValue.unlock = 1;
				skinContent.Add (skinValue);
			} else 
			{
				if (!getIsUnlockSkinId (skin_item_temp [index].id)) 
				{
					continue;
				}
				SkinItemConfig skinItem = skin_item_temp [index];
				SkinData skinValue = new SkinData();
				skinValue.id = skinItem.id;
				skinValue.unlock = getIsUnlockSkinId (skinItem.id) ? 1 : 0;
				skinContent.Add (skinValue);
			}
		}
		
		content.skinData = skinContent.ToArray();

		return content;
	}
	
	/// <summary>
	/// Zeroes and locks every arena in memory and stores an empty string, which makes the next
	/// initArenaData build the default layout.
	/// </summary>
	private void clearArenaData()
	{
		for (int i = 0; i < m_arenaData.arenaList.Length; i++)
		{
			m_arenaData.arenaList[i].maxonlineScore = 0;
			m_arenaData.arenaList[i].maxofflineScore = 0;
			m_arenaData.arenaList[i].killonline = 0;
			m_arenaData.arenaList[i].killoffline = 0;
			m_arenaData.arenaList[i].killonlineover = 0;
			m_arenaData.arenaList[i].killofflineover = 0;
			m_arenaData.arenaList[i].maxHPonline = 0;
			m_arenaData.arenaList[i].maxHPoffline = 0;
			m_arenaData.arenaList[i].gameNumber = 0;
			
			m_arenaData.arenaList[i].unlock = false;
		}
		LocalData.saveArenaData(string.Empty);
	}
	
	/// <summary>
	/// Puts the player back on skin 1 and locks every skin in the condition manager's config,
	/// including skin 1 if it is listed there.
	/// </summary>
	private void clearSkinData()
	{
		setSkinId(1);
		
		List<SkinItemConfig> skinList = ConditionManager.Instance.getSkinConfigItem();
		foreach (SkinItemConfig item in skinList)
		{
			setUnlockSkinId(item.id, false);
		}
	}
	
	private void initArenaData()
	{
		// An empty stored string means no arena data yet; a new default set is built and saved at
		// once.
		string strContent = m_localData.getArenaData(string.Empty);

		if (strContent == string.Empty)
		{
			UserArenaData arenaData = new UserArenaData();
			arenaData.arenaList = new UserArenaOne[ConstData.MAXARENANUMBER];

			for (int i = 0; i < ConstData.MAXARENANUMBER; i++)
			{
				arenaData.arenaList[i] = new UserArenaOne();
			}
			// A fresh profile starts with only the arena at index 1 unlocked.
			arenaData.arenaList[1].unlock = true;
			
			arenaData.heighFirstUnlock = 0;

			m_arenaData = arenaData;
			SaveArenaData();
		}
		else
		{
			m_arenaData = JsonMapper.ToObject<UserArenaData>(strContent);
			if (Debugger.ifLog)
			{
				Debugger.Log("init local data(((((((((((((((((())))))))))))UserDataManager.Instance.arenaData.arenaList[(int)EArenaType.eLow].gameNumber = " + UserDataManager.Instance.arenaData.arenaList[(int)EArenaType.eLow].gameNumber);
			}
		}
	}
	
	public void SaveArenaData()
	{
		// Does nothing until initArenaData or GetArenaData has created the arena data.
		if (m_arenaData == null)
		{
			return;
		}

        string strContent = LitJson.JsonMapper.ToJson (m_arenaData);

		m_localData.saveArenaData(strContent);
	}
	
	/// <summary>
	/// Entry point: runs init and then unlocks the default skin once more.
	/// </summary>
	public void OnStart()
	{
		init();
		Singleton<UserDataManager>.Instance.setUnlockSkinId(1, true);
	}
	
	public void setAIBestScore(int aiBestScore)
	{
		OfflineBestScore = aiBestScore;
	}
	
	public int getAIBestScore()
	{
		return OfflineBestScore;
	}
	
	public void setBattleBestScore(int battleBestScore)
	{
		OnlineBestScore = battleBestScore;
	}
	
	public int getBattleBestScore()
	{
		// Reads the PlayerPrefs key "BattleBestScore" rather than the OnlineBestScore field that
		// setBattleBestScore writes.
		return PlayerPrefs.GetInt ("BattleBestScore",0);
	}
	
	public void setBestScore(int score)
	{
		BestScore = score;
	}
	
	public int getBestScore()
	{
		return BestScore;
	}
	
	public void setFinalScore (int score)
	{
		FinalScore = score;
	}
	
	public int getFinalScore ()
	{
		return FinalScore;
	}
	
	/// <summary>
	/// Collection state lives in PlayerPrefs under "pokedex" plus the index, with 1 meaning
	/// collected.
	/// </summary>
	public bool getIsCollect(int index)
	{
		string key = "pokedex" + index.ToString();
		return (PlayerPrefs.GetInt (key, 0) == 1);
	}
	
	public void setNewCollect(int index)
	{
		string key = "pokedex" + index.ToString();
		bool bIsCollect = getIsCollect (index);
		// Counts each index only the first time it is collected, so repeated calls do not inflate
		// the total.
		if (!bIsCollect)
		{
			PlayerPrefs.SetInt (key, 1);
			addCollectNumber();
		}
	}
	
	private void addCollectNumber()
	{
		int number = getCollectNumber ();
		number++;
		PlayerPrefs.SetInt ("collectNumber", number);
	}
	
	private int getCollectNumber()
	{
		return PlayerPrefs.GetInt ("collectNumber", 0);
	}
	
	/// <summary>
	/// Checks indices 1 through the skill-content count and returns a truncated integer percent: 7
	/// of 20 gives 35, 1 of 3 gives 33.
	/// </summary>
	public int getCollectPercent()
	{
		int numFrom = SkillManager.Instance.m_skillContent.Count;
		int unlock = 0;
		for (int i = 1; i <= numFrom; i++)
		{
			if (getIsCollect (i))
			{
				unlock++;
			}
		}
		
		return (unlock * 100) / numFrom;
	}
	//set Skin Id
	public void setSkinId (int  skinId)
	{
		SkinId =skinId;
	}
	
	public int getSkinId()
	{
		return SkinId;
	}
	
	/// <summary>
	/// Each skin's unlock flag is stored under "skinIdlock" plus its id; getIsUnlockSkinId reads
	/// the same key and defaults to locked.
	/// </summary>
	public void setUnlockSkinId(int skinId, bool isUnlock)
	{
		m_localData.saveSkinState("skinIdlock" + skinId, isUnlock);
	}
	
	public bool getIsUnlockSkinId(int skinId)
	{
		return m_localData.getSkinUnlock("skinIdlock" + skinId, false);
	}
	
	public EArenaType getArenaType()
	{
		return ArenaType;
	}
	
	public void setArenaType(EArenaType type)
	{
		ArenaType = type;
	}
	
	public bool getArenaUnlock(EArenaType type)
	{
		return m_arenaData.arenaList[(int)type].unlock;
	}
	
	/// <summary>
	/// heighFirstUnlock becomes 1 only the first time eHeigh is unlocked; unlocking any arena saves
	/// the arena data at once.
	/// </summary>
	public void setArenaUnlock(EArenaType type)
	{
		if (type == EArenaType.eHeigh && !m_arenaData.arenaList[(int)type].unlock)
		{
			m_arenaData.heighFirstUnlock = 1;
		}
		
		m_arenaData.arenaList[(int)type].unlock = true;
		SaveArenaData();
	}
	
	public bool getArenaHeighFirstUnlock()
	{
		return m_arenaData.heighFirstUnlock == 1;
	}
	
	/// <summary>
	/// Moves the flag from 1 to 2, so getArenaHeighFirstUnlock returns false from then on and the
	/// guide shows only once.
	/// </summary>
	public void setArenaHeighFirstUnlock()
	{
		m_arenaData.heighFirstUnlock ++;
		SaveArenaData();
	}
	
	//第一次解锁地狱模式
	public bool getShowHeighGuide()
	{
		return getArenaUnlock(EArenaType.eHeigh) && getArenaHeighFirstUnlock();
	}
	
	/// <summary>
	/// Reads arena data straight from PlayerPrefs. When none is stored it builds the default set,
	/// makes it current and saves it; otherwise it returns a newly parsed copy without replacing
	/// m_arenaData.
	/// </summary>
	public UserArenaData GetArenaData ()
	{
		string strData = PlayerPrefs.GetString (ConstData.ARENADATA, string.Empty);
		
		if (strData == string.Empty)
		{
			UserArenaData arenaData = new UserArenaData ();
			arenaData.arenaList = new UserArenaOne[ConstData.MAXARENANUMBER];
			for (int i = 0; i < ConstData.MAXARENANUMBER; i++)
			{
				arenaData.arenaList[i] = new UserArenaOne ();
			}
			arenaData.arenaList[1].unlock = true;
			arenaData.heighFirstUnlock = 0;

			m_arenaData= arenaData;
			SaveArenaData();
			return arenaData;
		}
		
		UserArenaData JsonArenaData = JsonMapper.ToObject<UserArenaData> (strData);
		return JsonArenaData;
	}
	
	public void SetSkinResID (int skinResId)
	{
		ResSkinId = skinResId;
	}
	
	public int GetSkinResID ()
	{
		return ResSkinId;
	}




	/// <summary>
	/// The perpetual week-card value is written out in binary and that digit string is read back as
	/// a decimal number, so each decimal digit is one bit. For 5 the string "101" becomes 101, and
	/// its last digit (bit 0) is 1, giving true.
	/// </summary>
	public bool haveBreakThroughCard()
	{
		int a =NativeDataManager.Instance.getWeekCardPerpetual ();
		string strCard = Convert.ToString (a, 2);
		a = int.Parse (strCard);
		int b = a%100;
		int c = b % 10;
		return c>0?true:false;
	}

	public bool haveIncreaseGoldencoinsCard()
	{
		int a =NativeDataManager.Instance.getWeekCardPerpetual ();
		string strCard = Convert.ToString (a, 2);
		a = int.Parse (strCard);
		int b = a%100;
		// The tens digit is bit 1: for 6 ("110" read as 110) it is 1, giving true; for 5 ("101")
		// it is 0.
		int c = b/10;
		return c>0?true:false;
	}

	public bool haveIncreaseLuckyboxCard()
	{
		int a =NativeDataManager.Instance.getWeekCardPerpetual ();
		string strCard = Convert.ToString (a, 2);
		a = int.Parse (strCard);
		// Dividing by 100 leaves bits 2 and above, so any value of 4 or more gives true: 4 ("100")
		// gives 1, 3 ("11") gives 0.
		int d = a/100;
		return d>0?true:false;
	}


	public ChristmasRecvContent ChristmasRecvData { get; private set; }

	public bool IsAutoOpen { get; set; }

	/// <summary>
	/// Without a network it shows the weak-signal tip and returns before sending, leaving
	/// IsAutoOpen unchanged. Otherwise it records the open mode and posts the user, client, channel
	/// and device details.
	/// </summary>
	public void GetChristmasActivityData(bool isAutoOpen = false)
	{
		if (!DeviceHelper.isNetworkReady()) {
			Debugger.Log("dev 当前没有网络，无法解锁皮肤");
			Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, ((float)Screen.height / 10f) * 2f, 0f), false);
			return;
		}
		
		IsAutoOpen = isAutoOpen;
		
		JsonObject json = new JsonObject();
		json.encode("userId", UserId);
		json.encode("clientVersion", Debugger.cv);
		json.encode("systemType", Debugger.systemType);
		json.encode("channelId", NetForNotice.Instance.GetChannel());
		json.encode("hardId", DeviceHelper.getDeviceId());
		
		string url = NetManager.Instance.call(NetConfig.HttpTaskType.HttpTaskType_ChristmasActivityData, json, string.Empty, new NetManager.EventHandler(RecvChristmasActivityData));
	}

	void RecvChristmasActivityData(NetData netData)
	{
		// Code 0 opens the panel, or only checks its data in auto mode. Code -101 turns the sale
		// flag off and shows the finished tip. The update event fires and IsAutoOpen resets on
		// every response, including failed ones.
		if (netData._isSuccess && (netData._data.Length > 0)) {
			ChristmasRecvData = JsonMapper.ToObject<ChristmasRecvContent>(netData._data);
			if (ChristmasRecvData.code == 0) {
				if (IsAutoOpen)
				{
					ChristmasPanel.CheckDataAndOpenUI();
				}
				else
				{
					UIManager.CreateUI(UIType.UI_ChristmasPanel);
				}
			} else if (ChristmasRecvData.code == -101) {
				Singleton<UserDataManager>.Instance.mSaleActiveOpen = false;
				Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("xmas_login_finish_tips"), new Vector3(0f, ((float)Screen.height / 10f) * 2f, 0f), false);
				Debug.LogError ("code : " + ChristmasRecvData.code + " message : " + ChristmasRecvData.message);
			} else {
				Debug.LogError ("code : " + ChristmasRecvData.code + " message : " + ChristmasRecvData.message);
			}
		}
		EventDispatcher.instance.InvokeEvent (EventNameList.eEventChristmasUpdate);
		IsAutoOpen = false;
	}

}
