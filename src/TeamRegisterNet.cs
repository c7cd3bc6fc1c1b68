/*
 * Registers the player over HTTP for team play and reports back through a caller-supplied
 * callback. requestRegister stores the callback, builds the request argument arrays on first use,
 * then sends the device ids and URL-encoded nickname through NetManager.call. It refuses new calls
 * while one is pending. responseRegister reports timing, then parses the reply. When the JSON has
 * a data key, it stores the user id, re-enables sending, invokes the callback and raises a
 * name-changed event. Any other outcome only re-enables sending and hides the loading UI, without
 * restoring the start screen as BattleStartNet does.
 */
using UnityEngine;
using LitJson;
using System.Text;
using System;
using System.Web;

public class TeamRegisterNet  : Singleton<TeamRegisterNet>
{
	/// <summary>
	/// Set after register() builds the arrays, so a failed int.Parse leaves it false and the next
	/// request rebuilds them.
	/// </summary>
	private bool isRegister = false;
	private object[] registerObj;
	private object[] pairObj;
    private object[] checkTimeObj;
	private StringBuilder _netDataBuilder;
	
	private long delayTime;
    private long checkTimeDelayTime;

	public bool isCanSendMsg = true;
	
	/// <summary>
	/// 请求url
	/// </summary>
	private string _RegisterUrl;
	private string _PairUrl;
	/// <summary>
	/// This field's type is the nested parameterless EventHandler declared at the end of the class,
	/// which takes precedence over System.EventHandler inside the class body.
	/// </summary>
	private EventHandler  registerCallBack;


	private string nullStr = string.Empty;
	private string getUrl ()
	{
		return NetConfig.HttpUrl + "/watch.jsp";
	}
	
	private string getRegisterUrl()
	{
        return NetConfig.HttpUrl + "/arrow/operation?content=%7Bhardid:%22{0}%22,nickName:%22{1}%22,icon:{2}%7D&key={3}&protocolVer={4}&checkout=%22{5}%22";
	}
	private string getPairUrk()
	{
        return NetConfig.HttpUrl + "/arrow/operation?content=%7BuserId:{0},w:{1},h:{2},roomType:{7},skinId:{8}%7d&key={3}&protocolVer={4}&user={5}&checkout={6}&lang={9}&token={10}";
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
        registerObj = new object[] { DeviceHelper.getDeviceId(), string.Empty, 1, int.Parse(NetConfig.RegisterKey), NetConfig.httpProtocolVer, NetConfig.checkout};
        pairObj = new object[] { string.Empty, TempNetData.Instance.width, TempNetData.Instance.height, int.Parse(NetConfig.PairKey), NetConfig.httpProtocolVer, string.Empty, NetConfig.checkout, 0, 0, string.Empty };
        checkTimeObj = new object[] { NetConfig.CheckTimeKey, NetConfig.httpProtocolVer, NetConfig.checkout};
		isRegister = true;
		//here set test
		if (GameValues.Instance.isTestPlayer)
		{
			long timestamp = NetUtil.GetTimeStamp();
			registerObj[0] = timestamp.ToString();
		}	
	}
	/// <summary>
	/// 请求http登陆
	/// </summary>
	public void requestRegister(string nickName,EventHandler handler)
	{    
         // The handler is stored before the isCanSendMsg check, so a call rejected below still
         // replaces the handler that a pending reply will invoke.
         registerCallBack = handler;
		//设备号 ，昵称 ，icon，_key ，protocalver , _checkout
	    Debugger.Log("requestRegister === isCanSendMsg=="  +isCanSendMsg);

	    // Only one register request may be pending; later calls return here until a reply resets
	    // the flag.
	    if (!isCanSendMsg)
	    {
	        return;
	    }

	    UIManager.showLoading(true);
	    checkRegister();
	    isCanSendMsg = false;
		int currId = UserDataManager.Instance.UserId;
		UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "开始注册");
		Debugger.Log("ChHECKPROCESS----------  开始注册");
		registerObj[1]= System.Web.HttpUtility.UrlEncode(nickName);
		if (GameValues.Instance.isTestPlayer)
		{
			registerObj[2] = -1;
		}
		// The formatted URL is only logged; the request itself goes through NetManager.call with
		// the JSON object.
		_RegisterUrl = String.Format(getRegisterUrl(), registerObj);
        Debugger.Log("requestRegister --url==" + _RegisterUrl);
		JsonObject ac = new JsonObject();
		ac.encode("hardid", DeviceHelper.getDeviceId());
		ac.encode("oldHardid",SystemInfo.deviceUniqueIdentifier);
	    nickName = System.Web.HttpUtility.UrlEncode(nickName);
        ac.encode("nickName",nickName); // 将UTF-8转URL
		ac.encode("icon",1);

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
		ReportServer.Instance.ReportHttp(currType, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key],NetManager.Instance.m_dicHttpUrls[netData._key]);
		NetManager.Instance.RemoveRegisterHttpTime(netData._key);
		UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "注册回调");
		Debugger.Log("ChHECKPROCESS----------  注册回调");
		// Unlike BattleStartNet, an empty body is not treated as failure here, and the start
		// screen is not restored.
		if (!netData._isSuccess)
		{
		    connectionFailed();
			Debugger.Log("responseRegister 连接失败 1");
			if (netData._errorCode == 0)
			{
				_PairUrl = string.Empty;
			}
			UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 101.ToString() + "errorcode= " + netData._errorCode.ToString());

             UIManager.setLoadingResquestResult("teamregister  _isSuccess false ");
			return;
		}
		Debugger.Log("== register json ===" + netData._data.ToString());
		//注册成功回调
		JsonData data = JsonMapper.ToObject(netData._data);
		Debugger.Log("responseRegister 连接失败 2 code==" + netData._data);
         UIManager.setLoadingResquestResult("teamregister " + netData._data.ToString());
		//成功
		if(data.Contains("data"))
		{
			int userId = -1;
			// LitJson's int conversion requires a value parsed as an int; other types throw
			// InvalidCastException.
			userId = (int)data["data"];
			TempNetData.Instance.userId = userId;
            Debugger.Log("444TempNetData.Instance.userId = " + TempNetData.Instance.userId);
			UserDataManager.Instance.UserId = userId;
			Debugger.Log("注册回调数据 ===" + netData._data.ToString());

            // Sending is re-enabled before the callback runs, so the callback can start another
            // request at once.
            isCanSendMsg = true;

            // A null handler throws NullReferenceException here, after the user id is stored but
            // before the nickname update and the name-changed event.
            registerCallBack();

            // The nickname comes from NativeDataManager's temporary name rather than TempNetData;
            // listeners are then notified through eEventNameChanged.
            UserDataManager.Instance.NickName = NativeDataManager.Instance.GetTempNickName();
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventNameChanged, null);
		}
		else
		{
			Debugger.Log("responseRegister 连接失败 2 code=="+netData._data);
			UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, "http_" + 102.ToString() + " msg:" + data.ToJson() + "errorcode= " + netData._errorCode.ToString());
			//连接失败
			connectionFailed();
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
	private void checkRegister ()
	{
		if (!isRegister) {
			register ();
		}
	}
	
	/// <summary>
	/// 发送延时
	/// </summary>
	/// <param name="dealyTime"></param>
	private void sendDelay(string key,long dealyTime)
	{
		// Same bucketing as BattleStartNet.sendDelay: the elapsed-time bucket plus the network
		// type, sent under the given key.
		_netDataBuilder = new StringBuilder();
		long currDelayTime = NetUtil.GetTimeStamp() - dealyTime;
		if (currDelayTime < 100) {
			_netDataBuilder.Append("小于100 ");
		} else if (currDelayTime < 150) {
			_netDataBuilder.Append("100 - 150 ");
		} else if (currDelayTime < 200) {
			_netDataBuilder.Append("150 - 200 ");
		} else if (currDelayTime < 250) {
			_netDataBuilder.Append("200 - 250 ");
		} else if (currDelayTime < 300) {
			_netDataBuilder.Append("250 - 300 ");
		} else if (currDelayTime < 350) {
			_netDataBuilder.Append("300 - 350 ");
		} else if (currDelayTime < 400) {
			_netDataBuilder.Append("300 - 400 ");
		} else if (currDelayTime < 600) {
			_netDataBuilder.Append("400 - 600 ");
		} else if (currDelayTime < 1000) {
			_netDataBuilder.Append("600 - 1000 ");
		} else {
			_netDataBuilder.Append("大于1000 ");
		}
		NetworkReachability currNetwordType = Application.internetReachability;
		if (currNetwordType == NetworkReachability.NotReachable) {
			_netDataBuilder.Append("没有网络");
		} else if (currNetwordType == NetworkReachability.ReachableViaCarrierDataNetwork) {
			_netDataBuilder.Append("数据网络");
		} else if (currNetwordType == NetworkReachability.ReachableViaLocalAreaNetwork) {
			_netDataBuilder.Append ("Wifi");
		}
		Debugger.Log(_netDataBuilder.ToString());

		UmengUtils.m_builder.SendMessageByID (key, _netDataBuilder.ToString ());
	}

	
    private void sendCheckTime()
    {
        checkTimeDelayTime = NetUtil.GetTimeStamp();
        string url = String.Format(getCheckTimeUrl(), checkTimeObj);
        NetManager.Instance.postHttpTask(url, nullStr, responseCheckTime);
    }

    /// <summary>
    /// Failed replies are ignored; a parsed reply with a data key reports the CHECKTIME delay
    /// bucket.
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
	public delegate void EventHandler();
}
