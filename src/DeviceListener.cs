/*
 * Unity component that receives ad, purchase, notification and feedback callbacks and routes them
 * to game managers. Rewarded-video events come from IronSourceEvents once registerIronCallBack
 * subscribes the handlers. The public single-string methods are entry points for the native
 * plugin: video-complete states lead to AdsManager, push-update notices refresh the start panel,
 * and purchase strings go to GamePurchaseManager. Feedback JSON is turned into a form, optionally
 * with the zipped log, and posted by a coroutine that shows a success tip.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// device listener.
/// </summary>
public class DeviceListener : MonoBehaviour
{
    /// <summary>
    /// internal ad resister callback
    /// </summary>
    public void registerIronCallBack()
    {
        // Each += adds another handler, so calling this method twice makes every event fire its
        // handler twice; register once.
        IronSourceEvents.onRewardedVideoAdOpenedEvent += ironRewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += ironRewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += ironVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += ironRewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += ironRewardedVideoShowFailEvent;
        Debugger.Log("registerIronCallBack end");
    }

    /// <summary>
    ///  RewardedVideoInitSuccessEvent
    /// </summary>
    void ironRewardedVideoInitSuccessEvent() {
        Debugger.Log("ironRewardedVideoInitSuccessEvent");
        AdsUtils.prepareComplete(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO);
    }

    void ironVideoAvailabilityChangedEvent(bool canShow) {
        if (canShow) {
            Debugger.Log("VideoAvailabilityChanged true");
            // Only a change to available marks the login-video scene prepared; a change to
            // unavailable is only logged.
            AdsUtils.prepareComplete(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO);
        } else {
            Debugger.Log("VideoAvailabilityChanged false");
        }
    }

    void ironRewardedVideoAdOpenedEvent() {
        Debugger.Log("RewardedVideoAdOpenedEvent");
    }

    void ironRewardedVideoAdClosedEvent() {
        Debugger.Log("RewardedVideoAdClosed");
    }

    void ironRewardedVideoAdRewardedEvent(IronSourcePlacement ssp) {
        // The reward is granted before logging, so the grant still happens even if reading the
        // placement's name or amount throws.
        Singleton<AdsManager>.Instance.showLoginVideoComplete();
        Debugger.Log("RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
    }

    void ironRewardedVideoShowFailEvent(IronSourceError error) {
        // Only error code 520 shows the weak-signal tip; every failure is logged. The tip's y is
        // two tenths of screen height, for example 384 on a 1920-pixel-high screen.
        if (error.getCode() == 520) {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"),
                                                    new Vector3(0, Screen.height / 10f * 2f), false);
        }
        Debugger.Log("RewardedVideoShowFailEvent code :  " + error.getCode() + ", description : " + error.getDescription());
    }

    /// <summary>
    /// Innerpushs the video complete.
    /// </summary>
    /// <param name="state">State.</param>
    public void innerVideoComplete(string state) {
		// bool.Parse accepts only "true" or "false" (any case) and throws on anything else. Only
		// true grants the login-video reward.
		bool isComplete = bool.Parse (state);
		if (isComplete) {
            Singleton<AdsManager>.Instance.showLoginVideoComplete();
		}
    }
        
    /// <summary>
    /// Evrozos the video complete 激励视频回调通知
    /// </summary>
    /// <param name="state">State.</param>
    public void evrozoVideoComplete (string state) {
        Debugger.Log("dev evrozoVideoComplete : " + state);
		// "fail" is checked before bool.Parse, which would throw on it. A failure reports code 5
		// and an incomplete view reports code 6.
		if ("fail".Equals(state)) {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, 5);
        } else {
			bool isComplete = bool.Parse (state);
			if (isComplete) {
                Singleton<AdsManager>.Instance.showLoginVideoComplete();
			} else {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, 6);
			}
		}
    }

    /// <summary>
    /// 内推家庭游戏卡片刷新通知。
    /// </summary>
    /// <param name="state">State.</param>
    public void onFamilyGamesPushUpdate(string state)
    {
        GameObject startUI = UIManager.GetUI(UIType.UI_Start);
        // The refresh runs only if the start UI exists and carries a LoginPanelManager; the state
        // string itself is ignored.
        if (startUI)
        {
            LoginPanelManager loginPan = startUI.GetComponent<LoginPanelManager>();
            if (loginPan)
            {
                loginPan.refreshInnerPushUI();
            }
        }
    }

    /// <summary>
    /// 内推设置卡片刷新通知。
    /// </summary>
    /// <param name="state">State.</param>
    public void onSettingsPushUpdate(string state)
    {
        GameObject startUI = UIManager.GetUI(UIType.UI_Start);
        // Same refresh as onFamilyGamesPushUpdate, so either notice redraws the start panel's
        // inner-push UI.
        if (startUI)
        {
            LoginPanelManager loginPan = startUI.GetComponent<LoginPanelManager>();
            if (loginPan)
            {
                loginPan.refreshInnerPushUI();
            }
        }
    }

	/// <summary>
	/// Opens the invite.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void openInvite(string msg) {
        ShareHelper.openInvite (msg);
	}

    /// <summary>
    /// clickedNotify
    /// 
    /// </summary>
    public void clickedNotify(string state) {
        Debugger.Log("notify -- Notify touch! id:" + state);
		// The notification id string is sent as an analytics event, then NativeDataManager records
		// the bar-touch upload.
		UmengUtils.m_builder.SendMessageByID (GAEventType.LIMITTIMEBARTOUCH, state);
		Singleton<NativeDataManager>.Instance.setUmengBarTouchUpload ();
    }

    /// <summary>
    /// Sends the purchase info.
    /// </summary>
    /// <param name="purchaseInfo">Purchase info.</param>
    public void sendPurchaseInfo(string purchaseInfo)
    {
        GamePurchaseManager.sendPurchaseInfo(purchaseInfo);
    }

    /// <summary>
    /// Pays the call back. 回调通知Unity端
    /// </summary>
    /// <param name="arg">Argument.</param>
    public void payCallBack(string arg)
    {
        GamePurchaseManager.payCallback(arg);
    }

    /// <summary>
    /// 上报反馈信息
    /// </summary>
    /// <param name="json">Json.</param>
    public void SendFeedbackMessage(string json)
    {
        Debugger.Log("feedback json: " + json);
		// An empty payload sends nothing.
		if (json.Equals (string.Empty)) {
			return;
		}
        WWWForm wForm = new WWWForm();
        try
        {
            JsonData jsonData = JsonMapper.ToObject(json);
            // The cast to IDictionary allows key checks, so each optional field is added only when
            // the JSON holds it.
            IDictionary jsonDict = (IDictionary)jsonData;

            int appid = 42;
            string tuUrl = NetConfig.FeedbackUrl;
            Debugger.Log("feedback appid: " + appid + "..." + tuUrl);
            wForm.AddField("app_id", appid);
            wForm.AddField("chanel", "0");
            wForm.AddField("type", "feedback");

            if (jsonDict.Contains("model"))
            {
                wForm.AddField("model", jsonData["model"].ToString());
            } 
            if(jsonDict.Contains("sysversion"))
            {
                wForm.AddField("sysversion", jsonData["sysversion"].ToString());
            }
            if (jsonDict.Contains("uuid"))
            {
                wForm.AddField("uuid", jsonData["uuid"].ToString());
            }
            if (jsonDict.Contains("version"))
            {
                wForm.AddField("version", jsonData["version"].ToString());
            }
            if (jsonDict.Contains("contact"))
            {
                wForm.AddField("contact", jsonData["contact"].ToString());
            }

            // syslang reflects the game's chosen language, not the device's, and is empty for
            // unmapped languages.
            string sysLang = DeviceHelper.getLanguageStr(Singleton<LanguageManager>.Instance.getLanguageType());
            wForm.AddField("syslang", sysLang);
            
			if (jsonDict.Contains("feedback_msg"))
			{
				// User id and channel are appended after a blank line. Message "hi", user 7 and
				// channel GP give "hi\n\nUserID: 7\nChannel: GP".
				string content = jsonData["feedback_msg"].ToString();
				content += "\n\n";
				content = content + "UserID: " + Singleton<UserDataManager>.Instance.UserId;
				content += "\n";
                content = content + "Channel: " + UmengUtils.m_channel.ToString();
                Debugger.Log("feedback msg: " + content);
				wForm.AddField("content", content);
			} 

			string logFilePath = Utils.getLogFilePath();
			if (File.Exists (logFilePath)) {
				// The zip path is the log path with ".txt" replaced by ".zip". The log is attached
				// only when both files exist, and the whole zip is read into memory.
				string zipPath = logFilePath.Replace (".txt", ".zip");
				if (File.Exists (zipPath)) {
					FileStream fs = File.OpenRead (zipPath);
					byte[] logData = new byte[fs.Length];
					fs.Read (logData, 0, logData.Length);
					fs.Close ();
					fs.Dispose ();
					wForm.AddField ("havelog", "yes");
					wForm.AddBinaryData ("log", logData, "log.zip", "application/zip");
				}
			}

            // Posting runs as a coroutine; any exception while building the form is logged and
            // nothing is sent.
            CoroutineManager.CreateCoroutine(CoroutineManagerType.FEEDBACK, SendPost(tuUrl, wForm));
        }
        catch (Exception e) {
            Debugger.Log("feedback error: " + e.Message);
        }
    }

		/// <summary>
		/// 发送反馈邮件
		/// </summary>
		/// <returns>The post.</returns>
		/// <param name="_url">URL.</param>
		/// <param name="_wForm">WWW Form.</param>
    IEnumerator SendPost(string _url, WWWForm _wForm)
    {
        WWW postData = new WWW(_url, _wForm);
        yield return postData;
        Debugger.Log("feedback net data: " + postData.text);
        // The success tip appears only when the request reports no error; otherwise only the
        // response text is logged.
        if (postData.error == null)
        {
            string text = Singleton<LanguageManager>.Instance.getLanguageByTID("feedback_succeed");
            Singleton<TipsManager>.Instance.showTipOnce(text, new Vector3(0, GameConfigs.height / 10f * 2f), false);
            postData.Dispose();
        }
    }

    public void showFeedbackSuccess(string str)
    {
        // This shows the same localized tip as SendPost's success path.
        string text = Singleton<LanguageManager>.Instance.getLanguageByTID("feedback_succeed");
        Singleton<TipsManager>.Instance.showTipOnce(text, new Vector3(0, GameConfigs.height / 10f * 2f), false);
    }
}
