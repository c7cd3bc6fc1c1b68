//http登陆获取配桌信息
using UnityEngine;
using LitJson;
using System.Text;
using System;

/// <summary>
/// Singleton that runs the login-then-pair flow. requestRegister sends the register call, and
/// responseRegister stores the returned user id and calls startPair. startPair posts the pairing
/// URL plus a separate time-check request. responsePair then connects the socket, restarts
/// registration, or returns the player to the start screen with a tip.
/// </summary>
public class BattleStartNet : Singleton<BattleStartNet>
{
    /// <summary>
    /// Set once register() has built the three argument arrays, and read by checkRegister so they
    /// are built only on the first request. It is set after the arrays are built, so an int.Parse
    /// failure in register() leaves it false and the next request tries again.
    /// </summary>
    private bool isRegister = false;
    /// <summary>
    /// String.Format arguments for the register template, by index: device id, URL-encoded
    /// nickname, icon, key, protocol version, checkout.
    /// </summary>
    private object[] registerObj;
    /// <summary>
    /// String.Format arguments for the pair template. Each index matches a placeholder number in
    /// getPairUrk, and those numbers are not in order: slots 7, 8 and 12 land inside the content
    /// object, while slots 5, 9, 10 and 11 land in the query string.
    /// </summary>
    private object[] pairObj;
    private object[] checkTimeObj;
    private StringBuilder _netDataBuilder;
    /// <summary>
    /// Timestamp taken right after the pair request is posted; responsePair measures its delay
    /// bucket from it.
    /// </summary>
    private long delayTime;
    /// <summary>
    /// Timestamp taken just before the time-check request is posted; responseCheckTime measures its
    /// delay bucket from it.
    /// </summary>
    private long checkTimeDelayTime;
    /// <summary>
    /// 请求url
    /// </summary>
    private string _RegisterUrl;
    /// <summary>
    /// Last formatted pair URL; both response handlers clear it when a failed reply carries error
    /// code 0.
    /// </summary>
    private string _PairUrl;

    private bool canConnectSocket;
    /// <summary>
    /// Cleared whenever a register request starts. connectionFailed and pair codes -1, -503, -999
    /// and 5000 set it back to true. Code 0 and code -3 leave it false.
    /// </summary>
    public bool isCanSendMsg = true;

    private string nullStr = string.Empty;
    private string getUrl()
    {
        return NetConfig.HttpUrl + "/watch.jsp";
    }

    private string getRegisterUrl()
    {
        // The content parameter is a JSON-like object written with percent-encoded braces (%7B,
        // %7D) and quotes (%22), which also keeps literal braces out of the String.Format
        // template. For example, device abc, nickname Tom and icon 1 give
        // content=%7Bhardid:%22abc%22,nickName:%22Tom%22,icon:1%7D.
        return NetConfig.HttpUrl + "/arrow/operation?content=%7Bhardid:%22{0}%22,nickName:%22{1}%22,icon:{2}%7D&key={3}&protocolVer={4}&checkout=%22{5}%22";
    }
    private string getPairUrk()
    {
        string currUrl = string.Empty;
        // Placeholder numbers follow pairObj indices rather than their position in the string.
        // userId {0} and user {5} both receive the user id, and pairType {12} is the mode type as
        // a string.
        currUrl = NetConfig.HttpUrl + "/arrow/operation?content=%7BuserId:{0},w:{1},h:{2},roomType:{7},skinId:{8},pairType:{12}%7d&key={3}&protocolVer={4}&user={5}&checkout={6}&lang={9}&cv={10}&os={11}";
        return currUrl;
    }
    /// <summary>
    /// 获取对时URL
    /// </summary>
    /// <returns></returns>
    private string getCheckTimeUrl()
    {
        return NetConfig.HttpUrl + "/arrow/operation?key={0}&protocolVer={1}&checkout={2}";
    }
    /// <summary>
    /// 预置http请求url
    /// </summary>
    private void register()
    {
        // int.Parse throws FormatException when RegisterKey or PairKey is not numeric. Width and
        // height are copied here, but startPair overwrites them on every pairing.
        registerObj = new object[] { DeviceHelper.getDeviceId(), string.Empty, 1, int.Parse(NetConfig.RegisterKey), NetConfig.httpProtocolVer, NetConfig.checkout };
        pairObj = new object[] { string.Empty, TempNetData.Instance.width, TempNetData.Instance.height, int.Parse(NetConfig.PairKey), NetConfig.httpProtocolVer, string.Empty, NetConfig.checkout, 0, 0, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        checkTimeObj = new object[] { NetConfig.CheckTimeKey, NetConfig.httpProtocolVer, NetConfig.checkout };
        isRegister = true;
        //here set test
        if (GameValues.Instance.isTestPlayer)
        {
            // For test players the device-id slot becomes the current timestamp, fixed for the
            // singleton's life because register() runs once. Only the logged register URL uses it;
            // the JSON payload takes DeviceHelper.getDeviceId() directly.
            long timestamp = NetUtil.GetTimeStamp();
            registerObj[0] = timestamp.ToString();
        }
    }
    /// <summary>
    /// 请求http登陆
    /// </summary>
    public void requestRegister(string nickName)
    {
        //设备号 ，昵称 ，icon，_key ，protocalver , _checkout
        Debugger.Log("requestRegister === isCanSendMsg==" + isCanSendMsg);

        // Loading is shown and the request type tagged before anything else; the failure paths
        // hide it again.
        UIManager.showLoading(true);
        UIManager.setLoadingResquestType("21");

        // Builds the argument arrays on first use; it must run before registerObj is indexed
        // below.
        checkRegister();
        // The flag is cleared here without being checked first, so every call to this method sends
        // a new request.
        isCanSendMsg = false;
        int currId = UserDataManager.Instance.UserId;
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "开始注册");
        Debugger.Log("ChHECKPROCESS----------  开始注册");
        registerObj[1] = System.Web.HttpUtility.UrlEncode(nickName);
        if (GameValues.Instance.isTestPlayer)
        {
            // Test players get icon -1 in the register URL, while the JSON payload below still
            // sends icon 1.
            registerObj[2] = -1;
        }
        // The formatted URL is only logged; the request itself goes out through NetManager.call
        // with the JSON object built below.
        _RegisterUrl = String.Format(getRegisterUrl(), registerObj);
        Debugger.Log("requestRegister --url==" + _RegisterUrl);
        JsonObject ac = new JsonObject();
        ac.encode("hardid", DeviceHelper.getDeviceId());
        ac.encode("oldHardid", UnityEngine.SystemInfo.deviceUniqueIdentifier);
        // The JSON carries the URL-encoded form of the nickname, e.g. "Tom Lee" becomes "Tom+Lee".
        nickName = System.Web.HttpUtility.UrlEncode(nickName);
        ac.encode("nickName", nickName); // 将UTF-8转URL
        ac.encode("icon", 1);
        NetConfig.HttpTaskType type = NetConfig.HttpTaskType.HttpTaskType_REGISTER;
        NetManager.Instance.call(type, ac, string.Empty, responseRegister);
    }
    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="netData"></param>
    private void responseRegister(NetData netData)
    {
        ReportHttpTaskType currType = ReportHttpTaskType.HttpTaskType_REGISTER;
        // This request's timing and URL entries are read by key before RemoveRegisterHttpTime is
        // called with the same key.
        ReportServer.Instance.ReportHttp(currType, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key], NetManager.Instance.m_dicHttpUrls[netData._key]);
        NetManager.Instance.RemoveRegisterHttpTime(netData._key);
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "注册回调");
        Debugger.Log("ChHECKPROCESS----------  注册回调");
        if (!netData._isSuccess || netData._data.Length <= 0)
        {
            //失败重试
            connectionFailed();
            Debugger.Log("responseRegister 连接失败 1");
            // Error code 0 on a failed reply also clears the stored pair URL.
            if (netData._errorCode == 0)
            {
                _PairUrl = string.Empty;
            }
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 101.ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " +netData._data.ToString());

            // Pops a result panel if one is on top, then recreates the start screen when it is
            // missing.
            checkGameOverPanel();
            GameObject _startGameObject = UIManager.GetUI(UIType.UI_Start);
            if (_startGameObject == null)
            {
                UIManager.CreateUI(UIType.UI_Start);
            }

            UIManager.setLoadingResquestResult("responseRegister netData._isSuccess");

            return;
        }
        Debugger.Log("== register json ===" + netData._data.ToString());
        
        //成功
        JsonData data = null;
        // Only a body starting with '{' is parsed. Anything else leaves data null and falls to the
        // error branch, which reports "_jsonData  is null" as its message.
        if (netData._data[0] == '{')
            data = JsonMapper.ToObject(netData._data);
        else
            data = null;

        if (data != null && data.Contains("data"))
        {
            int userId = -1;
            // LitJson's explicit int conversion succeeds only when the value was parsed as an int;
            // a string or long here throws InvalidCastException.
            userId = (int)data["data"];
            TempNetData.Instance.userId = userId;
            UserDataManager.Instance.UserId = userId;
            Debugger.Log("注册回调数据 ===" + netData._data.ToString());
            //再配桌
            startPair(userId);

            UserDataManager.Instance.NickName = TempNetData.Instance.nickName;
        }
        else
        {
            Debugger.Log("responseRegister 连接失败 2 code==" + netData._data);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 102.ToString() + " msg:" + ( data != null ? data.ToJson() : "_jsonData  is null") + "errorcode= " + netData._errorCode.ToString());
            connectionFailed();
            checkGameOverPanel();
            GameObject _startGameObject = UIManager.GetUI(UIType.UI_Start);
            if (_startGameObject == null)
            {
                UIManager.CreateUI(UIType.UI_Start);
            }
            // The loading error code is "1-" plus the transport error code, e.g. "1-0" for a
            // non-JSON body with code 0.
            UIManager.setLoadingResquestErrorCode("1-" + netData._errorCode.ToString());
        }

    }

    /// <summary>
    /// Pops at most one UI, and only when a game-over, team 5v5 or room result panel exists and is
    /// also the top of the UI stack. Unity's GameObject bool conversion treats null and destroyed
    /// objects as false.
    /// </summary>
    private void checkGameOverPanel()
    {
        GameObject _gameOverPanel = UIManager.GetUI(UIType.UI_GameOver);
        GameObject _team5v5Over = UIManager.GetUI(UIType.UI_Team5V5Over);
        GameObject _RoomOverPanel = UIManager.GetUI(UIType.UI_RoomOver);

        if ((_gameOverPanel && ((int)UIManager.GetStackTopUIType() == (int)UIType.UI_GameOver))
            || (_team5v5Over && ((int)UIManager.GetStackTopUIType() == (int)UIType.UI_Team5V5Over))
            || (_RoomOverPanel && ((int)UIManager.GetStackTopUIType() == (int)UIType.UI_RoomOver)))
        {
            UIManager.PopUI();
        }
    }

    /// <summary>
    /// 开始配桌
    /// </summary>
    public void startPair(int userId)
    {
        //userId ,w , h, _key, protocalver,token , _checkout
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "开始配桌");
        Debugger.Log("ChHECKPROCESS----------  开始配桌");
        pairObj[0] = userId;
        pairObj[5] = userId;
        pairObj[1] = TempNetData.Instance.width;
        pairObj[2] = TempNetData.Instance.height;

        // Limited mode sends roomType 2 and loading type "12". Other modes send the arena type and
        // loading type "111"; e.g. arena type 3 gives roomType:3.
        if (GameLogic.ModeManager.getModeType() == EModeType.eOneLimited)
        {
            UIManager.setLoadingResquestType("12");
            pairObj[7] = 2; //roomType
        }
        else
        {
            UIManager.setLoadingResquestType("111");
            pairObj[7] = (int)AgeManager.Instance.arenaType; //roomType
        }
        pairObj[8] = UserDataManager.Instance.getSkinId();
        pairObj[9] = NativeDataManager.Instance.GetLanguage();
        pairObj[10] = Debugger.cv;
        pairObj[11] = Debugger.os;
        pairObj[12] = ((int)GameLogic.ModeManager.getModeType()).ToString();

        _PairUrl = String.Format(getPairUrk(), pairObj);
        Debugger.Log("开始匹配  url ==" + _PairUrl);
        NetManager.Instance.postHttpTask(_PairUrl, nullStr, responsePair);
        delayTime = NetUtil.GetTimeStamp();
        // The time-check request runs alongside the pair request; its reply only reports a delay
        // bucket and does not affect pairing.
        sendCheckTime();
    }
    /// <summary>
    /// 配桌回调
    /// </summary>
    /// <param name="netData"></param>
    private void responsePair(NetData netData)
    {
        ReportServer.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_PAIR, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key],NetManager.Instance.m_dicHttpUrls[netData._key]);
        NetManager.Instance.RemoveRegisterHttpTime(netData._key);
        UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "配桌回调");
        Debugger.Log("ChHECKPROCESS----------  配桌回调");
        sendDelay(GAEventType.NETDELAY, delayTime);
        TempNetData.Instance.gameState = GameState.E_Game_Paring; 
        if (!netData._isSuccess)
        {
            Debugger.Log("responsePair 连接失败 1");
            connectionFailed();
            if (netData._errorCode == 0)
            {
                _PairUrl = string.Empty;
            }
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 103.ToString() + "errorcode= " + netData._errorCode.ToString() + "msg: " + netData._data.ToString());
            //这里应该不需要重头注册，只要接着配桌
            TestManager.Instance.showNetLog(LanguageManager.Instance.getLanguageByTID("server_tips_signal_weak"));

            checkGameOverPanel();

            GameObject _startGameObject = UIManager.GetUI(UIType.UI_Start);
            if (_startGameObject == null)
            {
                // The game is reset and paused only when the start screen has to be recreated.
                GameValues.Instance.resetAndPause(true, true);
                UIManager.CreateUI(UIType.UI_Start);
            }
            UIManager.setLoadingResquestErrorCode("10");
            UIManager.setLoadingResquestResult("Pair netData._isSuccess");

            //这里不走下面了
            return;
        }
        Debugger.Log("匹配回调数据 ==  " + netData._data);
        // Unlike responseRegister, the body is parsed after NetUtil.replaceString with no
        // leading-brace check, so a body LitJson cannot parse makes ToObject throw here.
        TempNetData.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netData._data));

        JsonData data = TempNetData.Instance.pairJsonData;
        if (data.Contains("code"))
        {
            //匹配成功
            int code = (int)data["code"];
            // Every reply that has a code records "2-" plus the code, e.g. "2-0", before the
            // branches below run.
            UIManager.setLoadingResquestErrorCode("2-" + code);
            UIManager.setLoadingResquestResult("Pair " + netData._data);
            // -22 discards the user id and reruns the whole register flow with the stored
            // nickname. The flag is reset first, though requestRegister clears it again.
            if (code == -22)
            {
                isCanSendMsg = true;
                UserDataManager.Instance.UserId = -1;
                requestRegister(UserDataManager.Instance.NickName);
                return;
            }
            // -1 and -503 take the same steps: hide loading, re-enable sending, pop a result
            // panel, possibly create the start screen, and show the crowded tip.
            if(code == -1)
            {
                UIManager.showLoading(false);
                isCanSendMsg = true;
                checkGameOverPanel();
                // Unlike the transport-failure path, which checks GetUI(UI_Start), these branches
                // create the start screen only when the top UI type's integer value is 0.
                if((int)UIManager.GetStackTopUIType() == 0)
                    UIManager.CreateUI(UIType.UI_Start);
                // The tip's y offset is one fifth of the screen height, e.g. 1280 gives 256.
                TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("room_crowded"), new Vector3(0, GameConfigs.height/10*2, 0), false);
                return;
            }
            // -3 only hides loading. The crowded tip appears only in limited modes, and
            // isCanSendMsg stays false.
            if (code == -3)
            {
                UIManager.showLoading(false);
                if (GameLogic.ModeManager.getModeLimited())
                {
                    TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("room_crowded"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                }
                return;
            }

            if (code == -503)
            {
                UIManager.showLoading(false);
                isCanSendMsg = true;
                checkGameOverPanel();
                if ((int)UIManager.GetStackTopUIType() == 0)
                    UIManager.CreateUI(UIType.UI_Start);

                TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("room_crowded"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                return;
            }
            // 5000 with a message shows that message and stops. Without one, it returns to the
            // start screen after hiding the loading UI and resetting isCanSendMsg.
            if (code == 5000)
            {
                if (data.Contains("message"))
                {
                    string dataMsg = data["message"].ToString();
                    if (dataMsg != null)
                    {
                        TestManager.Instance.showNetLog(dataMsg);
                        UIManager.showLoading(false);
                        isCanSendMsg = true;
                        return;
                    }
                }
                connectionFailed();
                checkGameOverPanel();

                if ((int)UIManager.GetStackTopUIType() == 0)
                    UIManager.CreateUI(UIType.UI_Start);

                TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("off_server_again"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                return;
            }
            // -999 takes the same steps as -1 but shows the update_content tip instead.
            if (code == -999)
            {
                UIManager.showLoading(false);
                isCanSendMsg = true;
                checkGameOverPanel();

                if ((int)UIManager.GetStackTopUIType() == 0)
                    UIManager.CreateUI(UIType.UI_Start);

                TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("update_content"), new Vector3(0,GameConfigs.height / 10 * 2, 0), false);
                return;
            }
            // Code 0 with a data key clears all UI and hands off to the socket connection. Code 0
            // without one does nothing, leaving loading shown and isCanSendMsg false.
            if (code == 0)
            {
                if (data.Contains("data"))
                {
                    Debugger.Log("start socket");
                    UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "开始socket服务器");
                    Debugger.Log("ChHECKPROCESS----------  start_socket");
                    UIManager.PopAll();
                    UIManager.showLoading(false);
                    NetManager.Instance.onConnectSocket();
                }
            }
            else
            {
                // Any other code is reported as event 104 together with the whole parsed reply.
                Debugger.Log("responsePair 连接失败 2 data==" + netData._data);
                connectionFailed();
                UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 104.ToString() + " msg:" + TempNetData.Instance.pairJsonData.ToJson() + "errorcode= " + netData._errorCode.ToString());

                checkGameOverPanel();

                if ((int)UIManager.GetStackTopUIType() == 0)
                    UIManager.CreateUI(UIType.UI_Start);
            }
        }
        else
        {
            // A parsed reply with no code key gets the crowded tip and loading error code "3".
            connectionFailed();
            TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("room_crowded"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);

            checkGameOverPanel();

            if ((int)UIManager.GetStackTopUIType() == 0)
                UIManager.CreateUI(UIType.UI_Start);
            UIManager.setLoadingResquestErrorCode("3");
            UIManager.setLoadingResquestResult("Pair " + netData._data);
        }
    }
    /// <summary>
    /// 处理连接失败
    /// </summary>
    private void connectionFailed()
    {
        isCanSendMsg = true;
        UIManager.showLoading(false);
    }

    /// <summary>
    /// 检查是否预置
    /// </summary>
    /// <returns></returns>
    private void checkRegister()
    {
        if (!isRegister)
        {
            register();
        }
    }

    /// <summary>
    /// 发送延时
    /// </summary>
    /// <param name="dealyTime"></param>
    private void sendDelay(string key,long dealyTime)
    {
        _netDataBuilder = new StringBuilder();
        long currDelayTime = NetUtil.GetTimeStamp() - dealyTime;
        if (currDelayTime < 100)
        {
            _netDataBuilder.Append("小于100 ");
        }
        else if (currDelayTime < 150)
        {
            _netDataBuilder.Append("100 - 150 ");
        }
        else if (currDelayTime < 200)
        {
            _netDataBuilder.Append("150 - 200 ");
        }
        else if (currDelayTime < 250)
        {
            _netDataBuilder.Append("200 - 250 ");
        }
        else if (currDelayTime < 300)
        {
            _netDataBuilder.Append("250 - 300 ");
        }
        else if (currDelayTime < 350)
        {
            _netDataBuilder.Append("300 - 350 ");
        }
        else if (currDelayTime < 400)
        {
            _netDataBuilder.Append("300 - 400 ");
        }
        else if (currDelayTime < 600)
        {
            _netDataBuilder.Append("400 - 600 ");
        }
        else if (currDelayTime < 1000)
        {
            _netDataBuilder.Append("600 - 1000 ");
        }
        else
        {
            _netDataBuilder.Append("大于1000 ");
        }
        // Unity reports NotReachable, ReachableViaCarrierDataNetwork or
        // ReachableViaLocalAreaNetwork.
        NetworkReachability currNetwordType = Application.internetReachability;
        if (currNetwordType == NetworkReachability.NotReachable)
        {
            _netDataBuilder.Append("没有网络");
        }
        else if (currNetwordType == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            _netDataBuilder.Append("数据网络");
        }
        else if (currNetwordType == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            _netDataBuilder.Append("Wifi");
        }
        Debugger.Log(_netDataBuilder.ToString());

        UmengUtils.m_builder.SendMessageByID(key, _netDataBuilder.ToString());
    }


    /// <summary>
    /// Records the start time, then posts the check-time URL with an empty body.
    /// </summary>
    private void sendCheckTime()
    {
        checkTimeDelayTime = NetUtil.GetTimeStamp();
        string url = String.Format(getCheckTimeUrl(), checkTimeObj);
        Debugger.Log("sendCheckTime");
        NetManager.Instance.postHttpTask(url, nullStr, responseCheckTime);
    }

    /// <summary>
    /// Failed replies are dropped silently. A successful one must parse as JSON, and only a reply
    /// with a data key is reported, under the CHECKTIME event.
    /// </summary>
    private void responseCheckTime(NetData netData)
    {
        if (!netData._isSuccess)
        {
            return;
        }
        JsonData result = JsonMapper.ToObject(netData._data);
        if (result.Contains("data"))
        {
            Debugger.Log("对时任务回调===" + netData._data);
            sendDelay(GAEventType.CHECKTIME, checkTimeDelayTime);
        }
    }
}
