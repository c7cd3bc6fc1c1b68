/*
 * Drives the panel where a player creates a team or joins one by code. Each button first registers
 * the player through TeamRegisterNet with the stored temporary nickname. The registration callback
 * then asks TeamManager to create or join. The result callback either swaps this panel for the
 * team UI or shows an error tip. The buttons stay disabled until startAnimationCallBack runs.
 */
using System;
using UnityEngine;

public class CreateTeamPanelManager:MonoBehaviour {

	public UILabel teamIDLabel;
	public UIInput teamIDInput;
	public UIButton createBtn;
	public UIButton joinBtn;

	public UILabel panelTitleLabel;
	public UILabel createTitleLabel;
	public UILabel createInfoLabel;
	public UILabel createBtnLabel;
	public UILabel joinTitleLabel;
	public UILabel joinInfoLabel;
	public UILabel joinBtnLabel;
	public UIButton closeBtn;
	private static EventDelegate.Callback fx;

	void Start(){
		initUI ();
	}

	void initUI(){
		// Nothing can be pressed until startAnimationCallBack enables these.
		createBtn.isEnabled = false;
		joinBtn.isEnabled = false;
		closeBtn.isEnabled = false;
		// Each label reference is optional and skipped when unset; texts come from LanguageManager
		// by key.
		if(panelTitleLabel){
			panelTitleLabel.GetComponent<UILabel>().text = LanguageManager.Instance.getLanguageByTID("team");
		}
		if(createTitleLabel){
			createTitleLabel.GetComponent<UILabel>().text = LanguageManager.Instance.getLanguageByTID("team_create");
		}
		if(createInfoLabel){
			createInfoLabel.GetComponent<UILabel>().text = LanguageManager.Instance.getLanguageByTID("team_create_info");
		}
		if(joinTitleLabel){
			joinTitleLabel.GetComponent<UILabel>().text = LanguageManager.Instance.getLanguageByTID("team_join");
		}
		if(joinInfoLabel){
			joinInfoLabel.GetComponent<UILabel>().text = LanguageManager.Instance.getLanguageByTID("team_join_info");
		}
		if(createBtnLabel){
			createBtnLabel.GetComponent<UILabel>().text = LanguageManager.Instance.getLanguageByTID("team_create_btn");
		}
		if(joinBtnLabel){
			joinBtnLabel.GetComponent<UILabel>().text = LanguageManager.Instance.getLanguageByTID("team_join_btn");
		}
		
	}

	public void OnCreateTeamButton() {
		AudioManager.Instance.playButton ();
		GameValues.Instance.OnNet = true;
		TeamRegisterNet.Instance.requestRegister(NativeDataManager.Instance.GetTempNickName(), teamCreateEvent);
	}

	public void OnjoinButton() {
		AudioManager.Instance.playButton ();
		GameValues.Instance.OnNet = true;
		// Only an empty field is rejected here; spaces pass and are stripped later in
		// teamJoinEvent.
		if (teamIDInput.value == string.Empty) {
			TipsManager.Instance.showTeamTips(TeamManager.ERROR_CODE.ERROR_CODE_INPUT_ERROR);
		}else{
			UIManager.setLoadingResquestType("11");
			TeamRegisterNet.Instance.requestRegister( NativeDataManager.Instance.GetTempNickName(), teamJoinEvent);
		}
	}

	public void OnCloseButton() {
		AudioManager.Instance.playButton ();
		// Hiding the close button stops a second close while the containers tween back.
		closeBtn.gameObject.SetActive (false);
		TweenPosition tp1 = this.gameObject.transform.FindChild("moveContainer1").GetComponent<TweenPosition>();
		TweenPosition tp2 = this.gameObject.transform.FindChild("moveContainer2").GetComponent<TweenPosition>();
		if (tp1) {
			tp1.delay = 0.1f;
			tp1.PlayReverse();
			// Popping is tied to the first container's tween, which reverses after a 0.1 s delay;
			// the second plays at once with no callback.
			EventDelegate.Callback fx = delegate()
			{
				UIManager.PopUI ();
			};
			EventDelegate.Add(tp1.onFinished, fx);
		}
		if (tp2) {
			tp2.delay = 0.0f;
			tp2.PlayReverse();
		}
	}

	void teamJoinEvent(){

		Debugger.Log("-------------");
		Debugger.Log("teamJoinEvent");
		Debugger.Log("-------------");
		// Checked again because this runs later, as the registration callback. The code is
		// upper-cased and stripped of spaces, so "ab 12c" becomes "AB12C".
		if (teamIDInput.value != string.Empty) {
			string teamCode = teamIDInput.value.ToUpper();
			teamCode = teamCode.Replace(" ", string.Empty);
			TeamManager.Instance.joinTeam(teamCode, onJoinTeamCallback);
			UIManager.showLoading(true);
		}
	}

	void teamCreateEvent(){
		
		Debugger.Log("---------------");
		Debugger.Log("teamCreateEvent");
		Debugger.Log("---------------");
		TeamManager.Instance.createTeam(onCreateTeamCallback);
		UIManager.showLoading(true);
	}

	/// <summary>
	/// A user error resets UserId to -1 and registers again, with teamCreateEvent as callback, so
	/// creation is retried after fresh registration; other errors only hide the loading indicator.
	/// </summary>
	protected void onCreateTeamCallback(bool bSuccess, TeamManager.ERROR_CODE errorCode) {
		UIManager.showLoading (false);
		if (bSuccess){
			UIManager.PopUI ();
			UIManager.CreateUI (UIType.UI_Team);
		}else if (errorCode == TeamManager.ERROR_CODE.ERROR_CODE_USER_ERROR){
			UserDataManager.Instance.UserId = -1;
			TeamRegisterNet.Instance.requestRegister( NativeDataManager.Instance.GetTempNickName(), teamCreateEvent);
		}
	}

	protected void onJoinTeamCallback(bool bSuccess, TeamManager.ERROR_CODE errorCode) {
		UIManager.showLoading (false);
		if (bSuccess){
			UIManager.PopUI ();
			UIManager.CreateUI (UIType.UI_Team);
		}else{
			// A user error repeats registration and re-runs teamJoinEvent, which reads the current
			// input again; any code not listed shows the network tip.
			switch(errorCode){
			case TeamManager.ERROR_CODE.ERROR_CODE_USER_ERROR:
				UserDataManager.Instance.UserId = -1;
				TeamRegisterNet.Instance.requestRegister ( NativeDataManager.Instance.GetTempNickName (), teamJoinEvent);
				break;
			case TeamManager.ERROR_CODE.ERROR_CODE_TeamID_error:
				TipsManager.Instance.showTeamTips(TeamManager.ERROR_CODE.ERROR_CODE_TeamID_error);
				break;
			case TeamManager.ERROR_CODE.ERROR_CODE_Team_full:
				TipsManager.Instance.showTeamTips(TeamManager.ERROR_CODE.ERROR_CODE_Team_full);
				break;
			case TeamManager.ERROR_CODE.ERROR_CODE_Net_Error:
				TipsManager.Instance.showTeamTips(TeamManager.ERROR_CODE.ERROR_CODE_Net_Error);
				break;
			default:
				TipsManager.Instance.showTeamTips(TeamManager.ERROR_CODE.ERROR_CODE_Net_Error);
				break;
			}
		}
	}

	/// <summary>
	/// Nothing in this class calls this; it must be invoked from outside.
	/// </summary>
	public void startAnimationCallBack(){
		createBtn.isEnabled = true;
		joinBtn.isEnabled = true;
		closeBtn.isEnabled = true;
	}
}
