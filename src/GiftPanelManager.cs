/*
 * Shows a reward panel whose confirm button stays disabled through a five-second countdown and
 * then claims a reward from the server. Start disables the button and has updateTime run once a
 * second; when the count reaches zero, updateTime enables the button and binds okButtonCallBack. A
 * click branches on account sync state: unsynced starts checkAccountSync, whose callback requests
 * the award; mid-sync sets isSyncSwitch, which Update polls until local sync ends; finished
 * requests at once. giftResponseCallBack applies diamonds and skin unlocks, marks the award
 * accepted and pops the UI stack back past the money screen.
 */
using UnityEngine;
using LitJson;

public class GiftPanelManager : MonoBehaviour
{
	public UIButton okButton;
	public UILabel desInfo;
	public UILabel timeCountlabel;   //倒计时时间

	public UILabel OKlabel;
	public UILabel titlelabel;

	public UILabel desInfo1; //解放前面两个文字
	/// <summary>
	/// Seconds left before the button unlocks; updateTime puts it back to 5 once it reaches zero.
	/// </summary>
	int countDownTime = 5;

	/// <summary>
	/// Set when a click arrives while account sync is still running, so Update can send the request
	/// once sync ends.
	/// </summary>
	bool isSyncSwitch = false;


	// Use this for initialization
	void Start ()
	{
		if (okButton != null) {
			okButton.enabled = false;
			okButton.state = UIButtonColor.State.Disabled;
		}
	
		if (timeCountlabel != null) {
			timeCountlabel.text = countDownTime.ToString ();
			// The repeating call is only scheduled when the label exists, which is why updateTime
			// can write to it without a null check.
			InvokeRepeating ("updateTime", 1f, 1f);
		}
		if (OKlabel) {
			OKlabel.gameObject.SetActive (false);
		}
		updateLangage ();
	}

	public void updateTime ()
	{
		countDownTime--;
		// With a start of 5 and a one-second interval, the fifth call, about five seconds after
		// Start, drops it to 0 and unlocks the button.
		if (countDownTime <= 0) {
			CancelInvoke ("updateTime");
			countDownTime = 5;
			if (timeCountlabel) {
				timeCountlabel.gameObject.SetActive (false);
			}
		
			if (okButton != null) {
				okButton.enabled = true;
				// The click handler is attached only here, so clicks during the countdown do
				// nothing; assigning onClick replaces any earlier delegate.
				UIEventListener.Get (okButton.gameObject).onClick = okButtonCallBack;
			}
			if (OKlabel) {
				OKlabel.gameObject.SetActive (true);
			}

			// Runs again because OKlabel has just become visible and needs its text.
			updateLangage ();

		} else {
			timeCountlabel.text = countDownTime.ToString ();
		}
	}

	private void okButtonCallBack (GameObject obj)
	{
			if (DeviceHelper.isNetworkReady ()) {
				UIManager.showLoading (true);
			// The loading indicator is already shown; each sync state either finishes the claim
			// now or defers it to a callback or to Update.
			UserSynchroizedType accountSyncState = Singleton<UserDataManager>.Instance.getUserSynchroizedType ();
			if (accountSyncState == UserSynchroizedType.NoSynchronized) {
					Singleton<UserDataManager>.Instance.checkAccountSync (checkAccountSyncCallBack);
			} else if (accountSyncState == UserSynchroizedType.SynchronizedIng) {
				isSyncSwitch = true;
			} else if (accountSyncState == UserSynchroizedType.SynchronizedFinish) {
					requestAward ();
				}
			} else {
				// Offline: if the money system screen is on the stack, pop screens until it has
				// been popped, or until UI_Start is on top.
				if (UIManager.GetUI (UIType.UI_newMoneySystem) != null) {
				while (UIManager.GetStackTopUIType () != UIType.UI_Start) {
						if (UIManager.GetStackTopUIType () == UIType.UI_newMoneySystem) {
							UIManager.PopUI ();
						break;
						} else {
							UIManager.PopUI ();
						}
					}
				}
			}
	}

	private void requestAward () {
		JsonObject data = new JsonObject ();
		//发送请求	
		data.encode ("userId", Singleton<TempNetData>.Instance.userId);
		data.encode ("idType", NetConfig.platform);
		Singleton<NetManager>.Instance.call (NetConfig.HttpTaskType.HttpTaskType_ACCEPT_AWARD, data, string.Empty, giftResponseCallBack);
	}

	/// <summary>
	/// State 1 continues to the award request; -1 and -2 both close the top UI, hide loading and
	/// restart the update tips; any other value does nothing and leaves loading shown.
	/// </summary>
	private void checkAccountSyncCallBack (int state) {
		if (state == 1) {
			requestAward ();
		} else if (state == -1) {
			//无网络
			UIManager.PopUI ();
			UIManager.showLoading (false);
			Singleton<UpdateTipsManager>.Instance.OnStart ();
		} else if (state == -2) {
			UIManager.PopUI ();
			UIManager.showLoading (false);
			Singleton<UpdateTipsManager>.Instance.OnStart ();
		}
	}


	private void giftResponseCallBack (NetData netdata)
	{
		// Timing and URL are read by key before RemoveRegisterHttpTime deletes that key's entry,
		// so these two lines must stay in this order.
		Singleton<ReportServer>.Instance.ReportHttp (ReportHttpTaskType.HttpTaskType_ACCEPT_AWARD, netdata._errorCode, Singleton<NetManager>.Instance.httpRequestTime [netdata._key], Singleton<NetManager>.Instance.m_dicHttpUrls [netdata._key]);
		Singleton<NetManager>.Instance.RemoveRegisterHttpTime (netdata._key);

		if (netdata._isSuccess == false) {
			Debugger.Log ("giftResponseCallBack 连接失败 1");
			// The loading spinner is hidden on this path so the button can be clicked again.
			UIManager.showLoading (false);
			return;
		}

		Debugger.Log ("== giftResponseCallBack json ===" + netdata._data);
		JsonData jd = null;
		// The body is parsed only when it starts with "{"; otherwise jd stays null and the failure
		// branch below logs the raw data.
		if (netdata._data != null && netdata._data.Length > 0 && netdata._data.Substring(0, 1) == "{")
			jd = JsonMapper.ToObject (netdata._data);

		//json  判断
		if (jd != null && jd.Contains ("data")) {
			JsonData jdData = jd ["data"];
			if (jdData != null && jdData.Contains ("diamond")) {
				Singleton<UserDataManager>.Instance.DiamondNum = int.Parse (jdData ["diamond"].ToString ());
				Debugger.Log (" diamond :   " + Singleton<UserDataManager>.Instance.DiamondNum);
			}

			if (jdData != null && jdData.Contains ("skinList")) {
				// A value such as "3,7" unlocks skins 3 and 7; each piece goes through int.Parse.
				string[] splitid = jdData ["skinList"].ToString ().Split (new char[]{ ',' });
				for (int i = 0; i < splitid.Length; i++) {
					//传过文来的是装备ID
					Singleton<UserDataManager>.Instance.setUnlockSkinId (int.Parse (splitid [i]), true);
				}
			}
			// The flag is set to 1 whenever "data" exists, even if it holds neither diamond nor
			// skinList.
			Singleton<NativeDataManager>.Instance.setAcceptAward (1);// 1  已领取     0 未领取

			//需要刷新钻石数量
			if (UIManager.GetUI (UIType.UI_newMoneySystem) != null) {
				while (UIManager.GetStackTopUIType () != UIType.UI_Start) {
					if (UIManager.GetStackTopUIType () == UIType.UI_newMoneySystem) {
						UIManager.PopUI ();
						Singleton<UpdateTipsManager>.Instance.OnStart ();
						break;
					} else {
						UIManager.PopUI ();
					}
				}
			}

			Debugger.Log ("领取奖励回调数据 ===" + netdata._data.ToString ());
		}  else {
			Debugger.Log ("giftResponseCallBack 连接失败 2 code==" + netdata._data);
		}
		
		UIManager.showLoading (false);
	}


	public void updateLangage ()
	{

		if (OKlabel != null) {
			OKlabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("button_confirm");
		}
		if (desInfo != null) {
			// The text template gets 200 as its single format argument.
			desInfo.text = string.Format (Singleton<LanguageManager>.Instance.getLanguageByTID ("shengjitishi_1_bs"), 200);
		}
		if (desInfo1 != null) {
			desInfo1.text = string.Format (Singleton<LanguageManager>.Instance.getLanguageByTID ("sjinbishuzitishi_1_bs"));
		}
		if (titlelabel) {
			titlelabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID ("gengxinjiangli_bs");
		}

	}


	void Update ()
	{
		if (isSyncSwitch && !Singleton<UserDataManager>.Instance.localSyncDataIng) {//同步完成
			isSyncSwitch = false;

			// Sync ended without a usable account or with result -1 or 2, so loading is hidden and
			// no request is sent.
			if (Singleton<TempNetData>.Instance.userId == -1 || Singleton<NativeDataManager>.Instance.getSyncDataSucceed () == -1 || Singleton<NativeDataManager>.Instance.getSyncDataSucceed () == 2) {
				UIManager.showLoading (false);
			} else {
					requestAward ();
			}
		}
	}
}
