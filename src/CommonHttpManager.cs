/*
 * Sends the player's coin, diamond and week-card requests to the server through NetManager and
 * applies the JSON replies to the local user data. Each public request method checks the network,
 * fills a request object with the user id, the numeric platform id and the device id, and
 * registers a private response method or a lambda as the callback. The caller's handler waits in a
 * per-request field until the response method invokes it once and then sets the field to null.
 * Every response first reports its timing to ReportServer and unregisters the request key. On a
 * successful transport it then reads a top-level "code", where 0 means success, and reads the
 * fields under "data".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Shared through Singleton&lt;CommonHttpManager&gt;. Each handler field below holds one pending
/// callback per request kind. If a second request of the same kind carries a handler and is sent
/// before the first reply arrives, it replaces the stored handler, and the first reply invokes that
/// newer handler.
/// </summary>
public class CommonHttpManager : Singleton<CommonHttpManager>
{
	//
	public delegate void EventHandler(bool bSuccess, int errorCode);
	/// <summary>
	/// Most handlers get true and 0 on success and the server's op_code or code on failure, while
	/// reliveByDiamond's handler always gets -1 as the code. The reward variant also carries the
	/// reward type taken from the reply.
	/// </summary>
	public delegate void EventHandlerReward(bool bSuccess, int getType, int errorCode);
	//
    private enum COIN_CHANGE_TYPE
    {
        /// <summary>
        /// Sent as CoinChangeData.type. COIN_COST marks spending in the unlock and revive requests,
        /// and syncCoinData picks COIN_ADD or COIN_SYNC from its addNum.
        /// </summary>
        COIN_COST           = 0,
        COIN_ADD            = 1,
        COIN_SYNC           = 2,
    }

    /// <summary>
    /// Values sent in CoinChangeData.operateType to tell the server why a coin amount changes.
    /// </summary>
    private enum COIN_OPERATE
    {
        COIN_COST_UNLOCK_SKIN       = 2001,
        COIN_ADD_NOTICE_ACTIVITY    = 2004,
    }

    /// <summary>
    /// Diamond counterparts of COIN_OPERATE, sent with the OperateDiamond task for skin unlocks and
    /// revives.
    /// </summary>
    private enum DIAMOND_OPERATE
    {
        DIAMOND_COST_UNLOCK_SKIN    = 2002,
        DIAMOND_COST_RELIVE         = 2003,
        DIAMOND_ADD_NOTICE_ACTIVITY = 2005,
    }

    /// <summary>
    /// Matched against the op_code in unlock replies. A "bought over" reply has its code rewritten
    /// to ERROR_CODE_None before the handler sees it.
    /// </summary>
    public enum ERROR_CODE
    {
        ERROR_GOLD_NOT_ENOUGH   = -1,
        ERROR_GOLD_BOUGHT_OVER  = -2,
        ERROR_CODE_None         = 0
    }
	/// <summary>
	/// Handler for syncCoinData. It is stored only when a non-null handler is passed, and cleared
	/// only after a successful reply invokes it, so a failed sync leaves it in place for a later
	/// reply.
	/// </summary>
	private EventHandler _syncCointHandler = null;

	/// <summary>
	/// Handler for the gold-skin unlock, invoked only when the reply has code 0 and carries an
	/// op_code field.
	/// </summary>
	private EventHandler _unlockSkinHandler = null;

	/// <summary>
	/// Handler for the diamond-skin unlock, under the same code and op_code rules as the gold-skin
	/// handler.
	/// </summary>
	private EventHandler _unlockDiamondSkinHandler = null;

	/// <summary>
	/// Invoked on any reply that has a code field, whether that code is success or failure. A
	/// transport failure leaves it set.
	/// </summary>
	private EventHandler _refreshWeekCardStateHandler = null;

	/// <summary>
	/// Invoked with the reward type on success and with the server code on failure. A transport
	/// failure or a missing code leaves it set.
	/// </summary>
	private EventHandlerReward _rewardWeekCardHandler = null;

    /// <summary>
    /// When this is false, the next offline refreshWeekCardStateRequest skips its weak-signal tip
    /// and sets it back to true, so each time it is set to false only one tip is suppressed.
    /// </summary>
    public bool isShowWeakNet = true;

    // With addNum the server adds that many coins (COIN_ADD); either way its reply's total is taken.
    public void syncCoinData(EventHandler handler = null, int addNum = 0)
	{
        // Offline, nothing is sent and no handler is invoked or stored. Only a log line is
        // written.
        if (DeviceHelper.isNetworkReady())
        {
            if (handler != null)
            {
                _syncCointHandler = handler; 
            }

            CoinChangeData data = new CoinChangeData();
            data.userId = Singleton<UserDataManager>.Instance.UserId;
            // NetConfig.platform must hold a numeric string, or int.Parse throws before the
            // request is sent.
            data.idType = int.Parse(NetConfig.platform);
            data.deviceId = DeviceHelper.getDeviceId();
            // oldHardid carries Unity's SystemInfo.deviceUniqueIdentifier alongside the id from
            // DeviceHelper.
            data.oldHardid = SystemInfo.deviceUniqueIdentifier;
            // Worked case: an addNum of 50 sends type 1 with num 50, while an addNum of 0 or below
            // sends type 2 with num set to that same value.
            data.type = (int)(addNum > 0 ? COIN_CHANGE_TYPE.COIN_ADD : COIN_CHANGE_TYPE.COIN_SYNC);
            data.num = addNum;

            // The returned URL is only logged, and the reply arrives later in
            // responseSyncOfflineCoinData.
            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CoinChange, data, responseSyncOfflineCoinData);
            Debugger.Log("wwss syncCoiinData url :" + url);
        }
        else
        {
            Debugger.Log("wwss 当前没有网络，无法同步战斗获得金币");
        }
	}

	/// <summary>
	/// Applies a coin sync reply by taking the server's total from data.coin, then calling and
	/// clearing the stored handler.
	/// </summary>
	private void responseSyncOfflineCoinData(NetData netData)
	{
        // The timing and URL stored under netData._key are read for the report first, and only
        // then is the key unregistered.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CoinChange, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

		UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "同步战斗获得金币回调");
		Debugger.Log ("ChHECKPROCESS----------  同步战斗获得金币回调");
		bool sucess = false;
		// _isSuccess is the transport result, so a reply can still fail on its JSON code or on a
		// missing field.
		if (netData._isSuccess)
		{
            JsonData response = LitJson.JsonMapper.ToObject(netData._data);
            if (((IDictionary)response).Contains("code"))
            {
                // LitJson's explicit int cast needs the "code" value to be an integer in the JSON.
                int errorCode = (int)response["code"];

                if (errorCode == 0)
                {
                    JsonData jsonData = response["data"];
                    if (((IDictionary)jsonData).Contains("coin"))
                    {
                        string jsonCoin = jsonData["coin"].ToString();
                        // The server's total replaces the local coin count instead of being added
                        // to it.
                        Singleton<UserDataManager>.Instance.CoinNum = int.Parse(jsonCoin);

                        if (_syncCointHandler != null)
                        {
                            _syncCointHandler (true, 0);
                            _syncCointHandler = null;
                        }
                        sucess = true;
                    }
                }
            }
		}
        // Any path that did not reach the coin field ends here, including a nonzero code, a
        // missing code and a missing coin. The handler is not called and stays stored.
        if (!sucess)
		{
			Debugger.Log ("responseSyncCoinData 同步金币失败");
			UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)NetConfig.HttpTaskType.HttpTaskType_CoinChange).ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString());
		}
	}


    /// <summary>
    /// 解锁金币皮肤
    /// </summary>
    /// <param name="skinId">Skin identifier.</param>
    public void unlockGoldSkinRequest(int skinId, int coinNum, EventHandler handler = null)
    {
        // Offline, the weak-signal tip is shown and the handler is not stored.
        if (DeviceHelper.isNetworkReady())
        {
            if (handler != null)
            {
                _unlockSkinHandler = handler;
            }

            // The loading overlay shown here is hidden at the start of responseUnlockSkin,
            // whatever the reply holds.
            UIManager.showLoading(true);

            CoinChangeData data = new CoinChangeData();
            data.userId = Singleton<UserDataManager>.Instance.UserId;
            data.idType = int.Parse(NetConfig.platform);
            data.deviceId = DeviceHelper.getDeviceId();
            data.oldHardid = SystemInfo.deviceUniqueIdentifier;
            data.type = (int)COIN_CHANGE_TYPE.COIN_COST;
            // type says coins are spent, operateType says why, and num says how many. The reply
            // carries the new total.
            data.operateType = (int)COIN_OPERATE.COIN_COST_UNLOCK_SKIN;
            data.num = coinNum;

            UnlockSkinData unlockSkinData = new UnlockSkinData();
            unlockSkinData.skinId = skinId;

            // The skin id travels encoded in the business field rather than as a field of its own.
            data.business = unlockSkinData.encode();

            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CoinChange, data, responseUnlockSkin);
            Debugger.Log("unlockGoldSkinRequest url :" + url);
        }
        else
        {
            Debugger.Log("wwss 当前没有网络，无法解锁皮肤");
            // The tip sits at a fifth of the screen height, so a 1920-pixel-high screen places it
            // at y = 384.
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false);  
        }
    }

    /// <summary>
    /// Applies a coin-skin purchase reply. It updates coins from "coin", then branches on "op_code"
    /// to unlock the skin and notify the handler. log collects one summary line that is saved at
    /// the end.
    /// </summary>
    private void responseUnlockSkin(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_CoinChange, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        string log = string.Empty;
        UIManager.showLoading(false);

		UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "解锁皮肤回调");
		Debugger.Log ("ChHECKPROCESS----------  解锁皮肤回调");

        Debugger.Log("responseUnlockSkin :" + netData._data.ToString());
        if (netData._isSuccess)
        {
            JsonData response = LitJson.JsonMapper.ToObject(netData._data);
            if (((IDictionary)response).Contains("code"))
            {
                int errorCode = (int)response["code"];
                if(errorCode == 0)
                {
                    JsonData jsonData = response["data"];
                    if (((IDictionary)jsonData).Contains("coin"))
                    {
                        string jsonCoin = jsonData["coin"].ToString();
                        // The log records the old and new totals before CoinNum is overwritten.
                        log = "buyCoinSkin:  oldGold:" + Singleton<UserDataManager>.Instance.CoinNum + " curGold:" + jsonCoin;
                        Singleton<UserDataManager>.Instance.CoinNum = int.Parse(jsonCoin);
                    }
                    else
                    {
                        log = "buyCoinSkin coinData error";
                    }
                    // Without op_code the handler is never invoked and stays stored, even though
                    // coins were already updated.
                    if(((IDictionary)jsonData).Contains("op_code"))
                    {
                        int jsonOpCode = (int)jsonData["op_code"];
                        if (jsonOpCode == 0)
                        {
                            // The unlock uses the skinId the server echoes, not the id sent in the
                            // request, and it is also reported to both analytics calls.
                            if (((IDictionary)jsonData).Contains("skinId"))//如果皮肤商城服务后端已解锁，自己解锁其他未解锁皮肤同理
                            {
                                int skinId = (int)jsonData["skinId"];
                                Singleton<UserDataManager>.Instance.setUnlockSkinId(skinId, true);
								UmengUtils.m_builder.SendMessageByID(GAEventType.BUY_HERO, skinId.ToString());
                                LorvelixUtils.ReportHaveHeroNew(skinId);
                            }

                            if (_unlockSkinHandler != null)
                            {
                                _unlockSkinHandler(true, 0);
                                _unlockSkinHandler = null;
                            }
                        }
                        else
                        {
                            // Any op_code other than -1 and -2 leaves needRefreshUI false and is
                            // passed to the handler unchanged.
                            bool needRefreshUI = false;
                            switch (jsonOpCode)
                            {
                                // -1 reaches the handler as (false, -1).
                                case (int)ERROR_CODE.ERROR_GOLD_NOT_ENOUGH:
                                    needRefreshUI = false;
                                    break;

                                // -2 is treated as a skin the server already unlocked. With
                                // op_code -2 and skinId 7, skin 7 is marked unlocked locally and
                                // the handler gets (true, 0).
                                case (int)ERROR_CODE.ERROR_GOLD_BOUGHT_OVER:
                                    needRefreshUI = true;
                                    jsonOpCode = (int)ERROR_CODE.ERROR_CODE_None;
                                    break;
                            }
                            // The skin is unlocked here only in the -2 case, and only when the
                            // reply includes skinId.
                            if (needRefreshUI && ((IDictionary)jsonData).Contains("skinId"))//如果皮肤商城服务后端已解锁
                            {
                                int skinId = (int)jsonData["skinId"];
                                Singleton<UserDataManager>.Instance.setUnlockSkinId(skinId, true);
                            }

                            if (_unlockSkinHandler != null)
                            {
                                _unlockSkinHandler(needRefreshUI, jsonOpCode);
                                _unlockSkinHandler = null;
                            }
                        }
                    }
                }
                else
                {
                    // A nonzero top-level code shows the weak-signal tip and does not call the
                    // handler.
                    log = "buyCoinSkin: faild! errorCode:" + errorCode;
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false); 
                }
            }
            else
            {
                log = "buyCoinSkin: not found code!";
            }
        }
        else
        {
            log = "buyCoinSkin: net error :" + netData._errorCode;
            Debugger.Log("responseSyncCoinData 连接失败");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)NetConfig.HttpTaskType.HttpTaskType_CoinChange).ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString());
			Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false); 
        }
        // Every branch above assigns log, so one line is saved per reply.
        Utils.saveLog(log);
    }

    /// <summary>
    /// Same flow as unlockGoldSkinRequest, but sent as an OperateDiamond task with
    /// DIAMOND_COST_UNLOCK_SKIN. The reply is handled by responseUnlockDiamondSkin.
    /// </summary>
    public void unlockDiamondSkinRequest(int skinId, int diamondNum, EventHandler handler = null)
    {
        if (DeviceHelper.isNetworkReady())
        {
            if (handler != null)
            {
                _unlockDiamondSkinHandler = handler;
            }

            UIManager.showLoading(true);

            CoinChangeData data = new CoinChangeData();
            data.userId = Singleton<UserDataManager>.Instance.UserId;
            data.idType = int.Parse(NetConfig.platform);
            data.deviceId = DeviceHelper.getDeviceId();
            data.oldHardid = SystemInfo.deviceUniqueIdentifier;
            data.type = (int)COIN_CHANGE_TYPE.COIN_COST;
            data.operateType = (int)DIAMOND_OPERATE.DIAMOND_COST_UNLOCK_SKIN;
            data.num = diamondNum;

            UnlockSkinData unlockSkinData = new UnlockSkinData();
            unlockSkinData.skinId = skinId;

            data.business = unlockSkinData.encode();

            // The reply goes to responseUnlockDiamondSkin, which clears the loading overlay shown
            // above.
            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_OperateDiamond, data, responseUnlockDiamondSkin);
            Debugger.Log("unlockGoldSkinRequest url :" + url);
        }
        else
        {
            Debugger.Log("wwss 当前没有网络，无法解锁皮肤");
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false);  
        }
    }

    /// <summary>
    /// Works like responseUnlockSkin but reads the "diamond" field, and it also reports to
    /// LorvelixUtils how many diamonds were spent.
    /// </summary>
    private void responseUnlockDiamondSkin(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_OperateDiamond, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        string log = string.Empty;
        // The overlay is hidden before the reply is parsed, so a reply that fails to parse still
        // removes it.
        UIManager.showLoading(false);

		UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "解锁钻石皮肤回调");
		Debugger.Log ("ChHECKPROCESS----------  解锁钻石皮肤回调");

        Debugger.Log("responseUnlockDiamondSkin :" + netData._data.ToString());
        if (netData._isSuccess)
        {
            JsonData response = LitJson.JsonMapper.ToObject(netData._data);
            if (((IDictionary)response).Contains("code"))
            {
                int errorCode = (int)response["code"];
                if (errorCode == 0)
                {
                    JsonData jsonData = response["data"];
                    // Without a diamond field the local count is left unchanged and nothing is
                    // reported as spent.
                    if (((IDictionary)jsonData).Contains("diamond"))
                    {
                        string jsonDiamond = jsonData["diamond"].ToString();
                        log = "buyDiamondSkin:  oldDiamond:" + Singleton<UserDataManager>.Instance.DiamondNum + " curDiamond:" + jsonDiamond;
                        int diamond = int.Parse(jsonDiamond);
                        // Spending is the old local count minus the server's new count, taken
                        // before the overwrite. A count of 500 before and 300 returned reports
                        // 200.
                        LorvelixUtils.ReportDiamondUse(LorvelixUtils.DIAMOND_USE_TYPE.DIAMOND_USE_TYPE_BUY_HERO, (Singleton<UserDataManager>.Instance.DiamondNum - diamond));
                        Singleton<UserDataManager>.Instance.DiamondNum = diamond;
                    }
                    else
                    {
                        log = "buyDiamondSkin diamondData error";
                    }
                    // As with coins, a missing op_code leaves _unlockDiamondSkinHandler stored and
                    // uncalled.
                    if (((IDictionary)jsonData).Contains("op_code"))
                    {
                        int jsonOpCode = (int)jsonData["op_code"];
                        if (jsonOpCode == 0)
                        {
                            if (((IDictionary)jsonData).Contains("skinId"))//如果皮肤商城服务后端已解锁，自己解锁其他未解锁皮肤同理
                            {
                                int skinId = (int)jsonData["skinId"];
                                Singleton<UserDataManager>.Instance.setUnlockSkinId(skinId, true);
								UmengUtils.m_builder.SendMessageByID(GAEventType.BUY_HERO, skinId.ToString());
                                LorvelixUtils.ReportHaveHeroNew(skinId);
                            }

                            if (_unlockDiamondSkinHandler != null)
                            {
                                _unlockDiamondSkinHandler(true, 0);
                                _unlockDiamondSkinHandler = null;
                            }
                        }
                        else
                        {
                            // Same op_code rules as the coin unlock: -1 gives (false, -1), -2
                            // unlocks the echoed skin and gives (true, 0), and other codes pass
                            // through.
                            bool needRefreshUI = false;
                            switch (jsonOpCode)
                            {
                                case (int)ERROR_CODE.ERROR_GOLD_NOT_ENOUGH:
                                    needRefreshUI = false;
                                    break;

                                case (int)ERROR_CODE.ERROR_GOLD_BOUGHT_OVER:
                                    needRefreshUI = true;
                                    jsonOpCode = (int)ERROR_CODE.ERROR_CODE_None;
                                    break;
                            }
                            if (needRefreshUI && ((IDictionary)jsonData).Contains("skinId"))//如果皮肤商城服务后端已解锁
                            {
                                int skinId = (int)jsonData["skinId"];
                                Singleton<UserDataManager>.Instance.setUnlockSkinId(skinId, true);
                            }

                            if (_unlockDiamondSkinHandler != null)
                            {
                                _unlockDiamondSkinHandler(needRefreshUI, jsonOpCode);
                                _unlockDiamondSkinHandler = null;
                            }
                        }
                    }
                }
                else
                {
                    // A nonzero code shows the weak-signal tip and leaves the diamond handler
                    // stored.
                    log = "buyDiamondSkin: faild! errorCode:" + errorCode;
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false); 
                }
            }
            else
            {
                log = "buyDiamondSkin: not found code!";
            }
        }
        else
        {
            log = "buyDiamondSkin: net error :" + netData._errorCode;
            Debugger.Log("responseSyncCoinData 连接失败");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)NetConfig.HttpTaskType.HttpTaskType_CoinChange).ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString());
			Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false); 
        }
        Utils.saveLog(log);
    }


    /// <summary>
    /// Pays for a revive with diamonds. Unlike the other requests, the handler is captured by the
    /// lambda instead of a field, and offline the method does nothing at all.
    /// </summary>
    public void reliveByDiamond(int price, EventHandler handler)
    {
        if (DeviceHelper.isNetworkReady())
        {
            UIManager.showLoading(true);

            CoinChangeData data = new CoinChangeData();
            data.userId = Singleton<UserDataManager>.Instance.UserId;
            data.idType = int.Parse(NetConfig.platform);
            data.deviceId = DeviceHelper.getDeviceId();
            data.oldHardid = SystemInfo.deviceUniqueIdentifier;
            data.type = (int)COIN_CHANGE_TYPE.COIN_COST;
            data.operateType = (int)DIAMOND_OPERATE.DIAMOND_COST_RELIVE;
            data.num = Singleton<TempNetData>.Instance.getRelivePriceByIndex();

            // Because the callback captures handler per call, overlapping revive requests each
            // reach their own handler.
            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_OperateDiamond, data,
                delegate(NetData netData)
            {
                // Same reporting and unregistering order as the other responses, done before the
                // reply is parsed.
                Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_OperateDiamond, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
                Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
                
                // ret becomes true only when the reply has code 0 and a diamond field.
                bool ret = false;
                string log = string.Empty;

                if (netData._isSuccess)
                {
                    JsonData response = LitJson.JsonMapper.ToObject(netData._data);
                    if (((IDictionary)response).Contains("code"))
                    {
                        int errorCode = (int)response["code"];
                        if (errorCode == 0)
                        {
                            JsonData jsonData = response["data"];
                            if (((IDictionary)jsonData).Contains("diamond"))
                            {
                                string jsonDiamond = jsonData["diamond"].ToString();
                                log = "relive:  oldDiamond:" + Singleton<UserDataManager>.Instance.DiamondNum + " curDiamond:" + jsonDiamond;
                                // The server's diamond total replaces the local count, and no
                                // spending is reported on this path.
                                Singleton<UserDataManager>.Instance.DiamondNum = int.Parse(jsonDiamond);
                                ret = true;
                            }
                            else
                            {
                                log = "relive diamondData error";
                            }
                        }
                        else
                        {
                            log = "relive: faild! errorCode:" + errorCode;
                            // A rejected revive shows the overtime tip, while a transport failure
                            // below shows the revive-failed tip instead.
                            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_watch_video_overtime"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false);
                        }
                    }
                    else
                    {
                        log = "relive: not found code!";
                    }
                }
                else
                {
                    log = "relive: net error :" + netData._errorCode;
                    Debugger.Log("relive 连接失败");
                    UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)NetConfig.HttpTaskType.HttpTaskType_CoinChange).ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString());
					Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_revive_failed"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false);
                }
                Utils.saveLog(log);

                // Unlike the field-based handlers, this one is called on every reply, with -1 as
                // its code even when ret is true.
                if (handler != null)
                {
                    handler(ret, -1);
                }
            });
            
        }
    }

    /// <summary>
    /// refreshWeekCardStateRequest
    /// </summary>
    /// <param name="handler"></param>
    public void refreshWeekCardStateRequest(EventHandler handler = null)
    {
        // A UserId of -1 skips the request entirely, with no tip and no handler call.
        if (Singleton<UserDataManager>.Instance.UserId == -1)
        {
            return;
        }

        if (DeviceHelper.isNetworkReady())
        {
            if (handler != null)
            {
                _refreshWeekCardStateHandler = handler;
            }

            // Only the user id, platform and device id are sent, and the card state comes back in
            // the reply.
            SendUserDeviceData userDevice = new SendUserDeviceData();
            userDevice.userId = Singleton<UserDataManager>.Instance.UserId;
            userDevice.idType = int.Parse(NetConfig.platform);
            userDevice.deviceId = DeviceHelper.getDeviceId();
            
            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_WeekCardStateRefresh, userDevice, responseRefreshWeekCardState);
            Debugger.Log("refreshWeekCardStateRequest url :"+ url);
        }
        else
        {
            Debugger.Log("wwss 当前没有网络，无法查询周卡状态");
            // Offline, the handler stays stored from the line above if one was passed, and only
            // the tip depends on isShowWeakNet.
            if (!isShowWeakNet)
            {
                isShowWeakNet = true;
                return;
            }
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false);  
        }
    }

    /// <summary>
    /// Copies each week-card field present under data into NativeDataManager, then notifies the
    /// handler. Fields missing from the reply keep their previous local values.
    /// </summary>
    private void responseRefreshWeekCardState(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_WeekCardStateRefresh, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "查询周卡状态回调");
        Debugger.Log("ChHECKPROCESS----------  查询周卡状态回调");
		
        if (netData._isSuccess)
        {
            JsonData response = LitJson.JsonMapper.ToObject(netData._data);
            if (((IDictionary)response).Contains("code"))
            {
                int errorCode = (int)response["code"];
                if (errorCode == 0)
                {
                    JsonData jsonData = response["data"];
                    Debugger.Log("weekcard responseRefreshWeekCardState :" + jsonData);
                    // Each of the five fields is checked on its own, so a partial reply still
                    // updates the fields it contains.
                    if (((IDictionary)jsonData).Contains("perpetual"))
                    {
                        Singleton<NativeDataManager>.Instance.setWeekCardPerpetual((int)jsonData["perpetual"]);
                    }
                    if (((IDictionary)jsonData).Contains("common"))
                    {
                        Singleton<NativeDataManager>.Instance.setWeekCardCommon((int)jsonData["common"]);
                    }
                    if (((IDictionary)jsonData).Contains("commonRemain"))
                    {
                        Singleton<NativeDataManager>.Instance.setWeekCardCommonRemain((int)jsonData["commonRemain"]);
                    }
                    if (((IDictionary)jsonData).Contains("advance"))
                    {
                        Singleton<NativeDataManager>.Instance.setWeekCardAdvance((int)jsonData["advance"]);
                    }
                    if (((IDictionary)jsonData).Contains("advanceRemain"))
                    {
                        Singleton<NativeDataManager>.Instance.setWeekCardAdvanceRemain((int)jsonData["advanceRemain"]);
                    }

                    // Success is reported after all present fields are stored, so the handler sees
                    // the refreshed state.
                    if (_refreshWeekCardStateHandler != null)
                    {
                        _refreshWeekCardStateHandler(true, 0);
                        _refreshWeekCardStateHandler = null;
                    }

                }
                else
                {
                    // A nonzero code reaches the handler as (false, code), and no local state
                    // changes.
                    if (_refreshWeekCardStateHandler != null)
                    {
                        _refreshWeekCardStateHandler(false, errorCode);
                        _refreshWeekCardStateHandler = null;
                    }
                }
            }
        }

        // A transport failure only logs and reports to analytics, and the handler stays stored.
        if (!netData._isSuccess)
        {
            Debugger.Log("responseRefreshWeekCardState 同步周卡状态失败");

            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)NetConfig.HttpTaskType.HttpTaskType_CoinChange).ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString());
        }
    }

    /// <summary>
    /// 领取周卡奖励
    /// </summary>
    /// <param name="handler"></param>
    public void weekCardRewardRequest(int getType, EventHandlerReward handler = null)
    {
        // Offline, the weak-signal tip is shown and no handler is stored or called.
        if (DeviceHelper.isNetworkReady())
        {
            if (handler != null)
            {
                _rewardWeekCardHandler = handler;
            }

            UIManager.showLoading(true);
            // getType is sent as type, and the reply may carry its own type back.
            SendRewardCardData userDevice = new SendRewardCardData();
            userDevice.userId = Singleton<UserDataManager>.Instance.UserId;
            userDevice.idType = int.Parse(NetConfig.platform);
            userDevice.deviceId = DeviceHelper.getDeviceId();
            userDevice.type = getType;
            
            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_WeekCardReward, userDevice, responseRewardWeekCard);
            Debugger.Log("weekCardRewardRequest url :"+ url);
        }
        else
        {
            Debugger.Log("wwss 当前没有网络，无法领取周卡奖励");
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0f, Screen.height / 10.0f * 2f, 0f), false);  
        }
    }

    /// <summary>
    /// Claims a week-card reward and hands the reward type to the handler. Only when no handler is
    /// waiting does it write the returned diamond count itself.
    /// </summary>
    private void responseRewardWeekCard(NetData netData)
    {
        // Unlike the other responses, the report gets an empty string where they pass the request
        // URL.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_WeekCardReward, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], string.Empty);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

        // The loading overlay from weekCardRewardRequest is hidden before any parsing.
        UIManager.showLoading(false);

        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "领取周卡奖励回调");
        Debugger.Log("ChHECKPROCESS----------  领取周卡奖励回调");
		
        if (netData._isSuccess)
        {
            Debugger.Log("weekCard reward success");
            JsonData response = LitJson.JsonMapper.ToObject(netData._data);
            if (((IDictionary)response).Contains("code"))
            {
                int errorCode = (int)response["code"];
                if (errorCode == 0)
                {
                    JsonData jsonData = response["data"];
                    
                    // These defaults apply when data lacks the fields: a type of 1 and 0 diamonds.
                    int getType = 1;
                    int diamondNum = 0;
                    if (((IDictionary)jsonData).Contains("diamond"))
                    {
                        string jsonDiamond = jsonData["diamond"].ToString();
                        diamondNum = int.Parse(jsonDiamond);
                    }
                    if (((IDictionary)jsonData).Contains("type"))
                    {
                        getType = (int)jsonData["type"];
                    }

                    // With a handler waiting, the reply's diamond count is not applied here, and
                    // the handler gets only the type. For example, a reply with type 2 gives the
                    // handler (true, 2, 0).
                    if (_rewardWeekCardHandler != null)
                    {
                        _rewardWeekCardHandler(true, getType, 0);
                        _rewardWeekCardHandler = null;
                    }
                    else
                    {
                        // Without a handler, the local diamond count is replaced by the parsed
                        // value.
                        Singleton<UserDataManager>.Instance.DiamondNum = diamondNum;
                    }
                }
                else
                {
                    // A nonzero code reaches the handler as (false, 0, code).
                    if (_rewardWeekCardHandler != null)
                    {
                        _rewardWeekCardHandler(false, 0, errorCode);
                        _rewardWeekCardHandler = null;
                    }
                }
            }
        }

        // A transport failure only logs and reports to analytics, and _rewardWeekCardHandler stays
        // stored.
        if (!netData._isSuccess)
        {
            Debugger.Log("weekCard reward responseRefreshWeekCardState 领取周卡奖励失败");
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + ((int)NetConfig.HttpTaskType.HttpTaskType_CoinChange).ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString());
        }
    }

}
