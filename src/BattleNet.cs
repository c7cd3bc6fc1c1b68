/*
 * Builds this client's periodic position-and-event message, sends it through the WebSocket task
 * queue, and polls a ranking endpoint over HTTP. requestUpMove sends only while in game and no
 * more often than the upstream interval allows. getUpDdata fills one reused JSON object from the
 * shared TempNetData singleton, then clearData resets the one-shot event fields so checkMustSend
 * stops forcing sends. For ranking, setRoomId must run first to build RankingUrl; startRankingList
 * then polls every half second, one request at a time.
 */
using System;
using System.Net; //HttpWebRequest
using System.IO; //  //StreamWriter   //StreamReader
using LitJson;
using UnityEngine;

public class BattleNet : Singleton< BattleNet> {
	private string RankingUrl;
	private bool isRegister;
	/// <summary>
	/// Reused message object, created once by checkDataJD and overwritten key by key on every send;
	/// its args child is replaced each time.
	/// </summary>
	private JsonData dataJD;
	private JsonData argsJD;

	/// <summary>
	/// Format arguments for the ranking URL placeholders {0} to {5}: slots 0 to 3 are filled by
	/// setRoomId, slots 4 and 5 are fixed when this object is created.
	/// </summary>
	private object[] rankingObj = new object[]{0,0,0,string.Empty, NetConfig.httpProtocolVer, NetConfig.checkout};

	private int _roomId;
	/// <summary>
	/// True while no ranking request is in flight: cleared on send and set again when the response
	/// arrives, success or not.
	/// </summary>
	private bool isCanSendRanding = true;
	private string nullStr = string.Empty;
	private long tempTemp = 0;
	private int tempIndex = 0;
	private long lastSendTime = 0L;
	public BattleNet ()
	{
	}

	///请求的统一URL
	private string getRankingBaseUrl(){
		// %22 is an encoded double quote, so the checkout value is sent wrapped in quotes.
		return NetConfig.HttpUrl+"/arrow/rank?roomId={0}&uid={1}&eid={2}&nick={3}&protocolVer={4}&checkout=%22{5}%22";
	}

	#region socket请求
	private void register(){
		isRegister = true;
		checkDataJD(2);
	}

	private void checkDataJD(int type = 1){
		
		// The template is built only once; later calls keep the existing object, so any key
		// written to it stays until overwritten.
		if(dataJD == null){
			dataJD = new JsonData();
			dataJD["roomId"] = 1;
			dataJD["entityId"] = 1;
			dataJD["protocl"] = NetConfig.httpProtocolVer;
			dataJD["x"] = 1;
			dataJD["y"] = 1;
			dataJD["w"] = 1;
			dataJD["h"] = 1;
			dataJD["timestamp"] = 1;
			dataJD["version"] = "1.0";
			dataJD["taskId"] = "arrow";

		}
	}

	/// <summary>
	/// 请求上行移动方向
	/// </summary>
	public void requestUpMove(long entityId,float x,float y) {

		long nowTime = NetUtil.GetTimeStamp();

		if(Singleton<TempNetData>.Instance.gameState != GameState.E_Game_In_Game){
			return;
		}

		// Pending one-shot events (skill learned, hit, damage taken, object eaten) bypass the
		// interval so throttling does not hold them back.
		bool isMustSend = checkMustSend();

		// Example: with an interval of 100 ms, a last send at 1000 and now at 1050, nothing is
		// sent unless an event is pending; at 1100 it sends.
		if(nowTime - lastSendTime < Singleton<NetManager>.Instance.getUpstreamInterval() && !isMustSend){
			return;
		}
		GameLogic.UIRootController.UpdateNetDelay();
		lastSendTime = nowTime;
		
		string data = getUpDdata(entityId,x,y);
		// Adds the character count of the JSON string, not its encoded byte count.
		Singleton<TempNetData>.Instance.flow += data.Length;

		Singleton<NetManager>.Instance.postWsTask(data, false);

		if(Debugger.ifShowGUI)
		{
			// sendTime is captured once and not again until isCanSendTime is set back to true
			// elsewhere.
			if(Singleton<TempNetData>.Instance.isCanSendTime){
				Singleton<TempNetData>.Instance.sendTime = nowTime;
				Singleton<TempNetData>.Instance.isCanSendTime = false;
			}
			Singleton<TempNetData>.Instance.uploadTime = NetUtil.GetTimeStamp() - nowTime;
			
			tempIndex++;


			if(nowTime - tempTemp > 1000)
			{
				tempIndex = 0;
				tempTemp = nowTime;
			}
		}

	}

	/// <summary>
	/// Milliseconds since the Unix epoch from UTC, used for the payload timestamp; throttling uses
	/// NetUtil.GetTimeStamp instead.
	/// </summary>
	public long GetTimeStamp()
	{
		return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970,1,1,0,0,0,0)).TotalMilliseconds);
	}

	private string getUpDdata(long entityId,float x,float y){
		checkRegister();
		checkDataJD(2);
		dataJD["timestamp"] = GetTimeStamp();
		dataJD["roomId"] = _roomId;
		dataJD["entityId"] = entityId;
		// Coordinates go out as integers scaled by 100 and truncated: x = 1.237 becomes 123.
		dataJD["x"] = (int)(x * 100);
		dataJD["y"] = (int)(y * 100);
		dataJD["w"] = Singleton<TempNetData>.Instance.width;
		dataJD["h"] = Singleton<TempNetData>.Instance.height;

		//无限赛积分清零
		if(GameLogic.ModeManager.getModeType() == EModeType.eOneLimited ||
			GameLogic.ModeManager.getModeType() == EModeType.eTeamLimited ||
			GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew ||
			GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew ||

			GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited ||
			GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale ||
			GameLogic.ModeManager.getModeType() == EModeType.eQualifying
			)
		{
			// isRestart is 1 only in the modes listed above, when no player object exists and the
			// death timer has ended; every other case sends 0, and pairType is always the current
			// mode.
			if(Singleton<GameValues>.Instance.player == null && GameLogic.UITimeController.isDeadTimeEnd)
			{
				dataJD["pairType"] = (int)GameLogic.ModeManager.getModeType();
				dataJD["isRestart"] = 1;
				
				Debugger.Log("if pairType:  " +  (int)GameLogic.ModeManager.getModeType());
			}
			else
			{
				dataJD["pairType"] = (int)GameLogic.ModeManager.getModeType();
				dataJD["isRestart"] = 0;
			}
		}
		else
		{
			dataJD["pairType"] = (int)GameLogic.ModeManager.getModeType();
			dataJD["isRestart"] = 0;
		}

		argsJD = new JsonData();
		// Truncates to two decimals toward zero: 0.456 becomes 45 and then 0.45, and -0.456
		// becomes -0.45.
		argsJD["skillMoveX"] = (double)((int)(Singleton<TempNetData>.Instance.moveX*100) / 100f);
		argsJD["skillMoveY"] = (double)((int)(Singleton<TempNetData>.Instance.moveY*100) / 100f);
		argsJD["skillTime"] = Singleton<TempNetData>.Instance.skillTime;
		argsJD["hpMax"] =  (double)Singleton<EnemyManager>.Instance.getPlayerMaxHP();
		argsJD["moving"] = Singleton<EnemyManager>.Instance.getIsMoving() ? 1 : 0;

		argsJD["skillId"] = Singleton<TempNetData>.Instance.learnSkillId;
		if(Singleton<TempNetData>.Instance.learnSkillId != -1)
		{
			// 解析皮肤的技能类型,0:一般技能 1:普通皮肤 2:高级皮肤
			if(Singleton<TempNetData>.Instance.learnSkillType == 1 || Singleton<TempNetData>.Instance.learnSkillType == 2)
			{
				// skillType is added only for a learned skin skill and then reset to -1, so it
				// goes out in a single message.
				argsJD["skillType"] = Singleton<TempNetData>.Instance.learnSkillType;
				Singleton<TempNetData>.Instance.learnSkillType = -1;
			}
		}

		if(Singleton<TempNetData>.Instance.incExp > 0)
		{
			// Sent only when positive, then reset to -1 so the same experience gain is reported
			// once.
			argsJD["incExp"] = Singleton<TempNetData>.Instance.incExp;
			Singleton<TempNetData>.Instance.incExp = -1;
		}
		argsJD["attEntityId"] = Singleton<TempNetData>.Instance.enemyId;
		argsJD["attEntityX"] = (int)(Singleton<TempNetData>.Instance.enemyX*100);
		argsJD["attEntityY"] = (int)(Singleton<TempNetData>.Instance.enemyY*100);
		argsJD["skillErp"] = (double)((int)(Singleton<TempNetData>.Instance.enemyHurt*100) / 100f);
		argsJD["skillRefHp"] = (double)((int)(Singleton<TempNetData>.Instance.myHurt*100) / 100f);
		argsJD["eatObjId"] = Singleton<TempNetData>.Instance.eatObjId;
		argsJD["eatObjType"] = Singleton<TempNetData>.Instance.eatObjType;

		#region 体验赛
		argsJD["roomType"] = (int)Singleton<AgeManager>.Instance.arenaType;
		#endregion

		JsonData babiesJsonData = Singleton<BabyManager>.Instance.getMyBabiesJsonData();
		if (babiesJsonData != null) {
			argsJD["babies"] = babiesJsonData;
		}

		// Must come after every event field has been copied into argsJD; it resets exactly the
		// fields that checkMustSend tests.
		clearData();
		dataJD["args"] = argsJD;

		return dataJD.ToJson();
	}

	private void clearData(){
		Singleton<TempNetData>.Instance.learnSkillId = -1;
		Singleton<TempNetData>.Instance.enemyId = 0;
		Singleton<TempNetData>.Instance.enemyHurt = 0;
		Singleton<TempNetData>.Instance.myHurt = 0;
		Singleton<TempNetData>.Instance.eatObjType = -1;
		Singleton<TempNetData>.Instance.eatObjId = -1;
	}

	private bool checkMustSend(){
		if(Singleton<TempNetData>.Instance.learnSkillId != -1 
			||Singleton<TempNetData>.Instance.enemyId != 0 
			||Singleton<TempNetData>.Instance.enemyHurt != 0 
			||Singleton<TempNetData>.Instance.myHurt != 0
			||Singleton<TempNetData>.Instance.eatObjType != -1 
			||Singleton<TempNetData>.Instance.eatObjId != -1 
			){
			return true;
		}

		return false;
	}

	/// <summary>
	/// 响应socket收到的返回数据
	/// </summary>
	/// <param name="_netData">网络数据</param>
	private void responseUpMove(NetData netData)
	{
		Singleton<TempNetData>.Instance.netData = netData;
	}

	private void checkRegister(){
		if(!isRegister)
			register();
	}
	#endregion

	/// <summary>
	/// http请求
	/// </summary>
	public void startRankingList(){
		// Cancelling first keeps repeated starts from scheduling a second polling loop.
		cancleRankingList();
		Debugger.Log("startRankingList");
		base.InvokeRepeating("onpullRankingList",0,0.5f);
	}

	public void cancleRankingList(){
		Debugger.Log("cancleRankingList");
		base.CancelInvoke("onpullRankingList");
	}

	private void onpullRankingList(){
		// Skips the tick while a previous request still awaits its response or while the battle
		// manager disallows sending.
		if(Singleton<BattleManager>.Instance.canSendSocketData()&& isCanSendRanding){
			isCanSendRanding = false;
			Debugger.Log("onpullRankingList");
			Singleton<NetManager>.Instance.postHttpTask(RankingUrl,nullStr,responseRanking);
		}
	}

	/// <summary>
	/// Must run before startRankingList. It captures the user id, entity id and URL-encoded
	/// nickname as they are now, so later changes to them need another call; roomId 7 gives
	/// roomId=7 in the query.
	/// </summary>
	public void setRoomId(int roomId){
		_roomId = roomId;

		rankingObj[0] = roomId;
		rankingObj[1] = Singleton<TempNetData>.Instance.userId;
		rankingObj[2] = Singleton<TempNetData>.Instance.entityId;
		rankingObj[3] = System.Web.HttpUtility.UrlEncode(Singleton<TempNetData>.Instance.nickName); 
		RankingUrl = string.Format(getRankingBaseUrl(),rankingObj);
	}

	private void responseRanking(NetData netData)
	{
		isCanSendRanding = true;
		// On failure, reports an error event tagged http_105 with the response text and returns.
		if(!netData._isSuccess){
			UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET,"http_"+ 105 + " msg:"+netData._data.ToString());
			return;
		}

		// Unescapes JSON that arrives nested inside strings before parsing; see
		// NetUtil.replaceString.
		JsonData resJson = LitJson.JsonMapper.ToObject(NetUtil.replaceString(netData._data));
	}
}
