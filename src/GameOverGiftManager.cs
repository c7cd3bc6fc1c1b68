/*
 * Decides after a match whether to offer the end-of-game gift box, asks the server whether today's
 * coin reward cap is reached, and requests the box contents. ifShowGiftBox reads local counters
 * and the current mode and may update the stored daily best score, so calling it twice in one
 * settlement can change its answer. requestIfOverLimit and loadGiftBox each store one pending
 * callback in a field and send an HTTP task through NetManager. The matching response method then
 * reports timing, parses the JSON and calls that callback. The 5v5 helpers build the mvp, win and
 * kill-rank values for the gift box request from the cached team rank lists and kill totals.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
/// <summary>
/// Response shape for the limit check: JsonMapper fills data from the JSON field of the same name,
/// and responseOverLimit checks code, which comes from ServerDataBaseContent, before using it.
/// </summary>
public class GameOverLimitData : ServerDataBaseContent
{
	public GameLimitData data;
}
/// <summary>
/// Coin cap state for today; responseOverLimit copies all three fields into BattleManager.
/// </summary>
public class GameLimitData
{
		// 上限奖励
		public int coinLimit;
		// 今日已获得奖励数量
		public int coinDayNum;	
		// 是否已经到了上限
		public bool upperLimit;
}
public class GameOverGiftManager : Singleton<GameOverGiftManager>
{
    /// <summary>
    /// Handler for the pending loadGiftBox request; responseGiftBox sets it to null after use, so a
    /// second loadGiftBox before the reply replaces the first caller's handler.
    /// </summary>
    private EventHandler mHandler;
    /// <summary>
    /// responseOverLimit sets this to null only when the request fails; after a successful reply it
    /// keeps the old callback until the next requestIfOverLimit replaces it.
    /// </summary>
    private OverLimitCallBack mCallBack;
    /// <summary>
    /// Contents of the last gift box the server returned with code 0; a failed reply leaves it
    /// unchanged.
    /// </summary>
    public GiftBoxData mGiftBoxData;
    /// <summary>
    /// Set to true when ifShowGiftBox lets the box through on the random roll rather than on a new
    /// daily best; this class never sets it back to false.
    /// </summary>
    public bool isRandomProbability = false;
    /// <summary>
    /// Returns false when no gift boxes are left for today or the network is not ready. Only the
    /// listed unlimited and battle royale modes, or any offline game, go through the level and
    /// score gates; any other online mode returns true right after the network check. The player's
    /// level, taken from LevelManager offline or from TempNetData online, must be strictly above
    /// the level stored by NativeDataManager.
    /// </summary>
    public bool ifShowGiftBox()
    {
        Debugger.Log("peldavik day counts: " + Singleton<NativeDataManager>.Instance.GetGiftBoxCountsDay());
        if ( Singleton<NativeDataManager>.Instance.GetGiftBoxCountsDay() <= 0 || !DeviceHelper.isNetworkReady())
        {
            return false;
        }
        if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimited || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale || !Singleton<GameValues>.Instance.OnNet)
        {
            if (!Singleton<GameValues>.Instance.OnNet)
            {
                Debugger.Log("ifShowGiftBox playerLevel: " + Singleton<LevelManager>.Instance.getLevel() + " net level: " + Singleton<NativeDataManager>.Instance.GetGiftBoxLevel());
                if (Singleton<LevelManager>.Instance.getLevel() <= Singleton<NativeDataManager>.Instance.GetGiftBoxLevel())
                {
                    return false;
                }
            }
            else
            {
                Debugger.Log("ifShowGiftBox playerLevel: " + TempNetData.Instance.playerLevel + " net level: " + Singleton<NativeDataManager>.Instance.GetGiftBoxLevel());
                if (TempNetData.Instance.playerLevel <= Singleton<NativeDataManager>.Instance.GetGiftBoxLevel())
                {
                    return false;
                }
            }
            //每天第一次结算触发概率且成绩可能为最高分，将当日第一次结算分数记录，其他场次结算后判断，高于第一次场次才有概率。
            if (int.Parse(System.DateTime.Now.ToString("yyyyMMdd")) - Singleton<NativeDataManager>.Instance.gettMaxScoreDate() >= 1)
            {
                Debugger.Log("ifShowGiftBox  " + System.DateTime.Now.ToString("yyyyMMdd"));
                int lastMaxScore = 0;
                if (!Singleton<GameValues>.Instance.OnNet)
                {
                    //当场记录展示概率
                    lastMaxScore = Singleton<LevelManager>.Instance.totalCount * Singleton<AgeManager>.Instance.getArenaTimes();
                    Singleton<NativeDataManager>.Instance.SetOffLineMaxScoreDay(lastMaxScore);

                }
                else
                {
                    //当场记录展示概率
                    lastMaxScore = TempNetData.Instance.score * Singleton<AgeManager>.Instance.getArenaTimes() * Singleton<AgeManager>.Instance.onNetTimes;
                    Singleton<NativeDataManager>.Instance.SetOnLineMaxScoreDay(lastMaxScore);
                }
                Singleton<NativeDataManager>.Instance.setMaxScoreDate(int.Parse(System.DateTime.Now.ToString("yyyyMMdd")));
            }
            else
            {
                // Random.Range with int bounds excludes the maximum, so randomIndex is 0 to 99 and
                // only 0 through 20 pass, 21 values out of 100.
                int randomIndex = UnityEngine.Random.Range(0, 100);
                if (!Singleton<GameValues>.Instance.OnNet)
                {
                    //当场分数 对比概率分数
                    int score = Singleton<LevelManager>.Instance.totalCount * Singleton<AgeManager>.Instance.getArenaTimes();
                        Debugger.Log("ifShowGiftBox111  sc:  " +score);
                        Debugger.Log("ifShowGiftBox   score" + score + "  lastOffLineScore: " + Singleton<NativeDataManager>.Instance.getOffLineMaxScoreDay());
                    // A score equal to the stored best counts as not higher and takes the random
                    // branch; a higher score becomes the new stored best and always shows the box.
                    if (score <= Singleton<NativeDataManager>.Instance.getOffLineMaxScoreDay())
                    {
                        //不是每天最高记录 21% 几率                    
                        if (randomIndex > 20)
                        {
                            return false;
                        }
                        isRandomProbability = true;
                    }
                    else
                    {
                        Singleton<NativeDataManager>.Instance.SetOffLineMaxScoreDay(score);
                    }
                   
                }
                else
                {
                    //当场分数 对比概率分数
                    int score = TempNetData.Instance.score * Singleton<AgeManager>.Instance.getArenaTimes() * Singleton<AgeManager>.Instance.onNetTimes;
                    Debugger.Log("ifShowGiftBox   score" + score + "  lastOnLineScore: " + Singleton<NativeDataManager>.Instance.getOnLineMaxScoreDay());
                    // Same rule as offline, against the separately stored online best.
                    if (score <= Singleton<NativeDataManager>.Instance.getOnLineMaxScoreDay())
                    {
                        //不是每天最高记录 21% 几率                    
                        if (randomIndex > 20)
                        {
                            return false;
                        }
                        isRandomProbability = true;
                    }
                    else
                    {
                        Singleton<NativeDataManager>.Instance.SetOnLineMaxScoreDay(score);
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Shows the loading indicator, which responseOverLimit hides; NetManager delivers the reply to
    /// responseOverLimit and the string it returns is only logged.
    /// </summary>
    public void requestIfOverLimit(OverLimitCallBack callback)
    {
        UIManager.showLoading(true);
        mCallBack = callback;
        JsonObject data = new JsonObject();
		data.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Limit_OVER, data, string.Empty, responseOverLimit);
        Debugger.Log("peldavik requestIfOverLimit: " + url + " userID: " + Singleton<UserDataManager>.Instance.UserId);
    }

    /// <summary>
    /// Reports the request's error code, start time and URL, looked up by netData._key in
    /// NetManager, before removing that key, so the report must come first. The loading indicator
    /// is hidden even when no callback is set. A failed request, or a reply whose code is not 0,
    /// passes false; otherwise the three limit values are written to BattleManager and the callback
    /// gets upperLimit.
    /// </summary>
    private void responseOverLimit(NetData netData)
    {		
		//上报HTTP请求返回数据
		Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_Limit_OVER, netData._errorCode,
			Singleton<NetManager>.Instance.httpRequestTime[netData._key],Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
		Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        UIManager.showLoading(false);
        Debugger.Log("peldavik responseOverLimit : " + netData._data.ToString());
		if (mCallBack != null ) {
			if (!netData._isSuccess) {
				mCallBack (false);
				mCallBack = null;
				return;
			}
			GameOverLimitData giftJson = JsonMapper.ToObject<GameOverLimitData> (netData._data);
			if (giftJson.code == 0) {
					GameLimitData gameLimitData = giftJson.data;
					Singleton<BattleManager>.Instance.RewardMax = gameLimitData.coinLimit;
					Singleton<BattleManager>.Instance.TodayTotalReward = gameLimitData.coinDayNum;
					Singleton<BattleManager>.Instance.OverLimit = gameLimitData.upperLimit;
					if (gameLimitData.upperLimit) 
					{
						mCallBack(true);
					}
					else 
					{
						mCallBack(false);
					}
			} else {
					mCallBack (false);
			}
		}
    }

    /// <summary>
    /// Builds the gift box request and sends it; the result arrives in responseGiftBox through
    /// mHandler. Yes/no values are encoded as 1 and 2, e.g. isVideo true sends video 1 and false
    /// sends 2.
    /// </summary>
    public void loadGiftBox(bool isVideo, EventHandler handler)
    {
        mHandler = handler;
        JsonObject data = new JsonObject();
        data.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        data.encode("video", isVideo ? 1 : 2);
        // Online games send the network level and a pairType for the unlimited modes, 5v5 limited
        // and battle royale; any other online mode sends no pairType. Only 5v5 adds mvp, win and
        // kills.
        if (Singleton<GameValues>.Instance.OnNet)
        {
            data.encode("level", Singleton<TempNetData>.Instance.playerLevel);
            if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimited || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew ||
                GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew)
            {
                data.encode("pairType", (int)PairType.Unlimited);
            }
            else if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
            {
                data.encode("pairType", (int)PairType.Limited55);
                data.encode("mvp", is5V5Mvp() ? 1 : 2);
                data.encode("win", isMyTeamWin() ? 1 : 2);
                // kills is the 1-based kill rank in the player's team, or 0 if the player is not
                // in the list.
                data.encode("kills", get5V5KilledRank());
                
            }else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                data.encode("pairType", (int)PairType.BattleRoyale);
            }
        }
        else
        {
            data.encode("level", Singleton<LevelManager>.Instance.getLevel());
            data.encode("pairType", (int)PairType.Standalone);
        }

        // Only battle royale sends BattleManager's reward session; every other mode sends "0".
        data.encode("session", GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale ? Singleton<BattleManager>.Instance.ServerRewardSession : "0");
        data.encode("deviceId", DeviceHelper.getDeviceId());
        
        //Whether the wallet is enough.
        if (Singleton<NativeDataManager>.Instance.GetPurchaseNotEnough())
        {
            // The enough field is sent, as "2", only when NativeDataManager reports the purchase
            // as not enough; otherwise it is left out.
            data.encode("enough", "2");
        }
        
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_OpenGiftBox, data, string.Empty, responseGiftBox);
        Debugger.Log("peldavik loadGiftBox url : " + url);
    }

    /// <summary>
    /// Reports timing for the request key and removes it first, as responseOverLimit does. The
    /// handler gets false and null on a failed request or a nonzero code, or true and the parsed
    /// data after mGiftBoxData is stored, and is then set to null.
    /// </summary>
    private void responseGiftBox(NetData netData)
    {
        //上报HTTP请求返回数据
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_OpenGiftBox, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        Debugger.Log("peldavik responseGiftBox : " + netData._data.ToString());
        if (mHandler != null)
        {
            if (!netData._isSuccess)
            {
                Debugger.Log("peldavik responseGiftBox fail");
                mHandler(false, null);
                mHandler = null;
                return;
            }
            GameOverGiftBoxData giftJson = JsonMapper.ToObject<GameOverGiftBoxData>(netData._data);
            if (giftJson.code == 0)
            {
                mGiftBoxData = giftJson.data;
                mHandler(true, giftJson);
            }
            else
            {
                mHandler(false, null);
            }
        }
        mHandler = null;
    }

    /// <summary>
    /// Whether current player is mvp of his team.
    /// </summary>
    public bool is5V5Mvp()
    {
        // Outside 5v5 limited this always returns false.
        if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
        {
            List<ScoreData> list;
            // The team list is chosen by the colour of the player's entity id.
            if (Utils.isBlue(TempNetData.Instance.entityId))
            {
                list = NetDataCache.Instance.getRank5V5BlueList();
            }
            else
            {
                list = NetDataCache.Instance.getRank5V5RedList();
            }
            // The search starts from a blank entry with 0 kills and replaces it only on a strictly
            // higher count, so ties keep the earlier entry: kills 3, 5, 5 pick the second entry,
            // and a player with 5 kills listed third is not MVP.
            ScoreData temp = new ScoreData();
            temp.killed = 0;
            for(int i = 0; i < list.Count; i++)
            {
                if (temp.killed < list[i].killed)
                {
                    temp = list[i];
                }
            }
            Debugger.Log("peldavik me eid: " + TempNetData.Instance.entityId + " best id: " + temp.eid);
            if(TempNetData.Instance.entityId == temp.eid)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Get current player's ranking in his team. Posible array is[0,1,2,3,4,5]. return value == 0 means the player is not in the list.
    /// </summary>
    private int get5V5KilledRank()
    {
        int myRank = 0;
        List<ScoreData> list;
        if (Utils.isBlue(TempNetData.Instance.entityId))
        {
            list = NetDataCache.Instance.getRank5V5BlueList();
        }
        else
        {
            list = NetDataCache.Instance.getRank5V5RedList();
        }
        // Sorts the returned list in place by kills, highest first; List.Sort is not stable, so
        // players with equal kills may come in either order and swap ranks.
        list.Sort((x, y) => y.killed.CompareTo(x.killed));
        for (int i = 0; i < list.Count; i++)
        {
            Debugger.Log("get5V5KilledRank -----------> i: " + i + " killed:  " + list[i].killed);
            if(TempNetData.Instance.entityId == list[i].eid)
            {
                // Rank is the position plus one, e.g. third after sorting gives 3.
                myRank = i+1;
            }
        }
        return myRank;
    }

    /// <summary>
    /// Compares team kill totals: a tie counts as a win for a player on either side, e.g. 10 to 10
    /// returns true for red and blue alike. A player whose id is neither red nor blue gets false.
    /// </summary>
    private bool isMyTeamWin()
    {
        bool isWin = false;
        if (TempNetData.Instance.redAllKills >= TempNetData.Instance.blueAllKills && Utils.isRed(TempNetData.Instance.entityId)){
            isWin = true;
        }else if (TempNetData.Instance.blueAllKills >= TempNetData.Instance.redAllKills && Utils.isBlue(TempNetData.Instance.entityId))
        {
            isWin = true;
        }
        return isWin;
    }

    /// <summary>
    /// Only creates the gift box UI and sends no request.
    /// </summary>
    public void showGiftBox()
    {
        UIManager.CreateUI(UIType.UI_GIFT_BOX);
    }

    /// <summary>
    /// Receives the success flag and the parsed response; the data is null whenever the flag is
    /// false.
    /// </summary>
    public delegate void EventHandler(bool isSuccess, GameOverGiftBoxData giftBoxData);

    /// <summary>
    /// Receives true only when the server reply has code 0 and upperLimit set.
    /// </summary>
    public delegate void OverLimitCallBack(bool isOverLimit);
}
