/*
 * Holds per-session client state shared through a singleton: ids, the pending one-shot battle
 * events that BattleNet sends and then resets, timing and traffic statistics, revive settings and
 * counters, battle-royale circle timing and kill tallies. Event fields use sentinels (-1 for skill
 * and eaten object, 0 for enemy) that BattleNet's checkMustSend treats as nothing pending. clear()
 * resets per-match values but keeps totals such as ReliveTimes and the relive price list. Update
 * counts down the battle-royale cooldown each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class TempNetData : Singleton<TempNetData>
{
	/// <summary>
	/// -1 and 0 both mean not loaded; the userId getter then fetches the id from UserDataManager.
	/// </summary>
	private int uid = -1;
	public HerosList herosList;
	public string nickName = string.Empty;
	public int roomId = -1;

	public long entityId;
	public float moveX;
	public float moveY;
	
	/// <summary>
	/// -1 means no skill learned since the last send. learnSkillType 1 or 2 marks a skin skill for
	/// BattleNet.
	/// </summary>
	public int learnSkillId = -1;
	public int learnSkillType = -1;

	public JsonData pairJsonData = (JsonData)(string.Empty);
	public int eatObjId = -1;
	public int eatObjType = -1;
	public float eatObjX = -1000;
	public float eatObjY = -1000;
	public int eatOldId = -1;

	public bool isInGame;
	public bool isStartGame;
	/***
	 * 传送的数据类，可以考虑初始化的时候创建，省得gc
	 * **/
	public NetData netData = new NetData();
	/***
	 * 自己的位置
	 * **/
	public float myX;
	public float myY;
	public float myHurt;
	/***
	 * 敌人的位置
	 * 
	 * **/
	public long enemyId;
	public float enemyX;
	public float enemyY;
	public float enemyHurt;
	/***
	 * 技能
	 * **/
	public long skillTime;
	/***
	 * 游戏、服务器  时间
	 * **/
	public long startTime;
	public long enterRoomTime;
	public long serverTime;
	public long jsonTime;
	public long uploadTime;
	
	/// <summary>
	/// Running character count of upstream messages, added to by BattleNet.requestUpMove.
	/// </summary>
	public long flow;
	
	public CloseType closeType = CloseType.E_Type_None;
	
	/// <summary>
	/// Taken from Screen when the object is created; clear() replaces them with GameConfigs values.
	/// </summary>
	public int width = Screen.width;
	public int height = Screen.height;
	public byte[] tempNameBuffer = new byte[101];
	/// <summary>
	/// BattleNet sends it only when positive and then resets it to -1.
	/// </summary>
	public int incExp = -1;

	public GameState gameState = GameState.E_Game_Node;
	public bool isCanSendTime = true;
	public bool isInitFood;
	public int currentSkillLevel;
	
	public int score = 0;
	public int playerLevel;
	//每次请求的时间
	public long sendTime;
	
	public long receiveTime;
	public long receiveNetDataTime;
	public bool isSendCheckProcess = true;
	public SocketHeroData myHero = null;
	public int fightStartNum = -1;
	public int fightNum = 0;

	public int topFightStartNum = -1;

	public int topFightNum = 0;

	public string loginLogStr = string.Empty;
	public long roomEnterTime = 0L;
	public long roomCreateTime = 0L;
	public bool bQuitByAverageQualityBad;
	#region 复活代码

	private int m_nOneUnlimitedMode = 2;
	// 一局比赛可复活次数
	private int m_nReliveLevel = 2;
	
	public int m_nFirstChargeRewardSkinId = 137;
	public int m_nFirstChargeRewardDiamond = 120;

	// 一局比赛可看广告次数
	private int m_nReliveTimesInOneRound = 1;

	// 观看广告复活时，广告点
	private int m_nReliveByAdVideoIndex = 3;
	// 复活价格列表
	private List<int> m_listRelivePrice = new List<int>();
	
	// 复活倒计时
	private int m_nReviveTimeout = 120;

	public List<int> m_listLearnedSkills = new List<int>();
	
	public float m_fPlayerScale = 1f;

	private int m_nReliveTimes;

	private int m_nShowRevivePanelTimes;

	private int m_nReviveTimesInARound;

	private bool m_bQuitByPlayer = false;
	private long m_nOnlineReliveSecTime = 0L;
	public int OneUnlimitedMode
	{
		get {
			return m_nOneUnlimitedMode;
		}

		set {
			m_nOneUnlimitedMode = value;
			// Values below 1 or above 3 become 1: 0 and 4 give 1, while 3 stays 3. The update
			// event fires on every set, even when the value is unchanged.
			m_nOneUnlimitedMode = m_nOneUnlimitedMode < 1 ? 1 : m_nOneUnlimitedMode > 3 ? 1 : m_nOneUnlimitedMode;
			EventDispatcher.instance.InvokeEvent(EventNameList.eEventUpdateOneUnlimitedMode, null);
		}
	}

	public int ReliveLevel
	{
		get {
			return m_nReliveLevel;
		}

		set {
			m_nReliveLevel = value;
		}
	}

	public int ReliveTimesInOneRound
	{
		get {
			return m_nReliveTimesInOneRound;
		}
		set {
            m_nReliveTimesInOneRound = value;
		}
	}

	public int ReliveByAdVideoIndex
	{
		get {
			return m_nReliveByAdVideoIndex;
		}
		set {
            m_nReliveByAdVideoIndex = value;
		}
	}

	public int ReliveTimes
	{
		get {
			return m_nReliveTimes;
		}
		set {
            m_nReliveTimes = value;
		}
	}

	public int ShowRevivePanelTimes
	{
		get {
			return m_nShowRevivePanelTimes;
		}
		set {
			m_nShowRevivePanelTimes = value;
		}
	}

	public int ReviveTimesInARound
	{
		get {
			return m_nReviveTimesInARound;
		}
		set {
			m_nReviveTimesInARound = value;
		}
	}
	
	public void addReviveTime()
	{
		m_nReliveTimes ++;
	}

	public void addShowRevivePanelTimes()
	{
		// clear() resets the per-round counter but not the total.
		m_nReviveTimesInARound ++;
		m_nShowRevivePanelTimes ++;
	}
	
	public string RelivePrice
	{
		set {
            string value_str = value;
            if(Debugger.ifLog)
            {
                Debugger.Log("devuser : 复活价格"+ value_str);
            }
			// Parses comma-separated integers such as "5,10,20" and appends them. Earlier entries
			// stay, and a non-numeric item makes int.Parse throw.
			string[] p_string = value_str.Split(new char[]{','});
			for (int i = 0; i < p_string.Length; i++) {
				m_listRelivePrice.Add (int.Parse (p_string [i]));
			} 
		}
	}
	
	public int getRelivePriceByIndex()
	{
		if (m_listRelivePrice == null || m_listRelivePrice.Count == 0) 
		{
			return 5;
		}
		// Uses ReliveTimes as the index, clamped to the list: with prices [5,10,20], ReliveTimes 1
		// gives 10 and 4 gives 20. An empty list returns 5.
		int ret_index = ReliveTimes;
		ret_index = ret_index < 0 ? 0 : 
								ret_index >= m_listRelivePrice.Count ? 
								m_listRelivePrice.Count - 1 : 
								ret_index;
		return m_listRelivePrice [ret_index];
	}
	
	public bool QuitByPlayer
	{
		set 
		{
			m_bQuitByPlayer = value;
		}
		get 
		{
			return m_bQuitByPlayer;
		}
	}

	public int ReviveTimeout
	{
		get 
		{
			return m_nReviveTimeout;
		}
		set 
		{
			m_nReviveTimeout = value;
		}
	}

	public long OnlineReliveSecTime
	{
		get 
		{
			return m_nOnlineReliveSecTime;
		}
		set 
		{
			m_nOnlineReliveSecTime = value;
		}
	}

	#endregion
	
	#region 大逃杀
	private long m_nBattleRoyaleStartTime = 0L;
	public long circleStartTime = 0L;
	public long circleEndTime = 0L;
	public long BattleRoyaleStartTime
	{
		get{
			return m_nBattleRoyaleStartTime;
		}
		set{
			
			m_nBattleRoyaleStartTime = value;
			circleStartTime = m_nBattleRoyaleStartTime;
			// Needs escapeTime to hold at least one entry; its last entry times 1000 is added, so
			// a start of 1000 with a last entry of 300 gives 301000.
			circleEndTime = circleStartTime + EscapeConfig.escapeTime[EscapeConfig.escapeTime.Length - 1] * 1000;
			long ticks = DateTime.Now.Ticks;
			// Ticks are 100 ns units, so this stores whole seconds of local time since DateTime's
			// zero point.
			BattleRoyaleStartLocalTime = ticks / 10000000;
		}
	}
	
	public long BattleRoyaleStartLocalTime
	{
		get;
		set;
	}
	
	public int m_nOffLineScore = 0;
	
	public int EscapeAlivePlayer = 0;
	public int EscapeRank = 0;
	
	public float circleRadius = 1;
	public float circleRadiusNext = 1;
	public float circleScaleTime = 0;
	
	private string m_strGameToken = string.Empty;
	public string GameToken
	{
		set {
			m_strGameToken = value;
		}
		get {
			return m_strGameToken;
		}
	}
	
	private float m_fBattleRoyaleCDTime = 0f;
	public float BattleRoyaleCDTime
	{
		set {
			m_fBattleRoyaleCDTime = value;
		}
		get {
			return m_fBattleRoyaleCDTime;
		}
	}
	#endregion
	
	public Vector3 m_offLinePlayerPos = new Vector3(0,0,0);
	
	#region killsPlayer
	public int redAllKills = 0;
	public int blueAllKills = 0;

	public int myAllKills = 0;
	public int enemyAllKills = 0;

	public int myKill = 0;
	#endregion

	#region scoreErrorCheck
	public List<ScoreData> myScoreData;
	#endregion
	#region 属性
	public int userId
	{
		set{ uid = value;}
		get{
			// Loads the id lazily; once a real id is stored, it is kept until set again.
			if(uid == 0 || uid == -1)
				uid = Singleton<UserDataManager>.Instance.UserId;
			return uid;}
	}
	#endregion 

	#region Public 方法
	/// <summary>
	/// Per-match reset. learnSkillId, ReliveTimes, ShowRevivePanelTimes, the relive prices,
	/// myAllKills, enemyAllKills, myKill, gameState and the battle-royale cooldown are left as they
	/// are.
	/// </summary>
	public void clear(){
		isSendCheckProcess = true;
		herosList = null;
		// Set to null here, not back to its initial value.
		pairJsonData = null;
		eatObjId = -1;
		eatObjType = -1;
		skillTime = 0;
		enemyHurt = 0;
		enemyId = 0;
		myHurt = 0;
		width = GameConfigs.width;
		height = GameConfigs.height;
		Singleton<TempNetData>.Instance.score = 0;
		netData._isSuccess = false;
		myHero = null;
		fightNum = 0;
		fightStartNum = -1;
		topFightNum = 0;
		topFightStartNum = -1;
		incExp = -1;
		learnSkillType = -1;
		roomId = -1;
		entityId = 0L;
		roomCreateTime = 0L;
		roomEnterTime = 0L;

		redAllKills = 0;
		blueAllKills = 0;
		m_bQuitByPlayer = false;
		m_listLearnedSkills.Clear ();
		m_nOffLineScore = 0;
		m_nOnlineReliveSecTime = 0L;
		m_fPlayerScale = 1f;
		m_nReviveTimesInARound = 0;
		
		m_nBattleRoyaleStartTime = 0L;
		circleStartTime = 0L;
		circleEndTime = 0L;
		EscapeAlivePlayer = 0;
		EscapeRank = 0;
		circleRadius = 1;
		circleRadiusNext = 1;
		circleScaleTime = 0;
		BattleRoyaleStartLocalTime = 0L;
	}
	#endregion Public 方法
	
	void Update () {
		// Counts down by frame time. The update event fires once, when the value drops below zero,
		// and the value is then clamped to 0. A step that lands exactly on 0 stops the countdown
		// without firing the event.
		if(m_fBattleRoyaleCDTime > 0)
		{
			m_fBattleRoyaleCDTime -= Time.deltaTime;
			if(m_fBattleRoyaleCDTime < 0)
			{
				m_fBattleRoyaleCDTime = 0;
				EventDispatcher.instance.InvokeEvent(EventNameList.eEventUpdateBattleRoyaleState, null);
			}
		}
	}
}
