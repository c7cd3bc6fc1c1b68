/*
 * Drives a message pop-up that has two layouts: a plain tips layout and a team invite with ignore
 * and agree buttons. switchUIType picks the layout and stores the inviter's team and user ids, and
 * Start wires the buttons and schedules closeUI to run after ten seconds. Either button cancels
 * that timer, plays a reverse position tween and pops the message UI when the tween ends. Agree
 * then leaves the current context before joining the team: outside a match it unwinds the UI
 * stack, and inside one it ends the match.
 */
using UnityEngine;
public class MessageTipsUIManager : MonoBehaviour
{
	public UILabel labelMessage01;
	public UILabel labelMessage02;
	public UIButton btnCancle;
	public UIButton btnAgree;
    /// <summary>
    /// Filled only by the invite case of switchUIType; until then they stay empty, and
    /// ButtonAccount copies them to Team5v5Manager.
    /// </summary>
    private string m_teamid = string.Empty;
    private string m_userid = string.Empty;

	// Use this for initialization
	void Start ()
	{
        // Each analytics event carries the context string from getCurrentUserModle.
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_MESSAGETIPS_SHOW, getCurrentUserModle());
		UIEventListener.Get (btnCancle.gameObject).onClick = ButtonClose;
		UIEventListener.Get (btnAgree.gameObject).onClick = ButtonAccount;

		// Auto-dismiss: the pop-up closes itself after ten seconds unless a button press cancels
		// this pending call first.
		Invoke ("closeUI", 10.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    // 点击取消按钮
	void ButtonClose (GameObject obj)
	{
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_MESSAGETIPS_CANCLE, getCurrentUserModle());

        // Stops the pending auto-close so closeUI does not start the same tween a second time.
        CancelInvoke("closeUI");

		Singleton<AudioManager>.Instance.playButton ();

		// The pop-up is removed only by the tween's finish callback, so this path relies on
		// moveContainer2 carrying a TweenPosition.
		TweenPosition tweenPos = transform.FindChild ("moveContainer2").GetComponent<TweenPosition> ();
		if (tweenPos) {
			tweenPos.duration = 0.5f;
			tweenPos.delay = 0f;
			// Playing in reverse slides the container back to its tween start over half a second,
			// with no delay.
			tweenPos.PlayReverse ();
			tweenPos.style = UITweener.Style.Once;
			EventDelegate.Callback onFinishCallback = delegate() {
				UIManager.PopMessageUI ();
			};
			EventDelegate.Add (tweenPos.onFinished, onFinishCallback);
		}
	}

    // 点击接受按钮
	void ButtonAccount (GameObject obj)
	{
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_MESSAGETIPS_AGREE, getCurrentUserModle());

        CancelInvoke("closeUI");
              
		// The ids are copied to the manager before the tween starts, and the finish callback reads
		// them back from the manager when it joins.
		Singleton<Team5v5Manager>.Instance.m_strFromTeamId = m_teamid;
		Singleton<Team5v5Manager>.Instance.m_strFromUserId = m_userid;

		Singleton<AudioManager>.Instance.playButton ();	
				
		TweenPosition tweenPos = transform.FindChild ("moveContainer2").GetComponent<TweenPosition> ();
		if (tweenPos) {
			tweenPos.duration = 0.5f;
			tweenPos.delay = 0f;
			tweenPos.PlayReverse ();
			tweenPos.style = UITweener.Style.Once;
			EventDelegate.Callback onFinishCallback = delegate() {
				// All the work of accepting runs only after the slide-out finishes and the message
				// UI has been popped.
				UIManager.PopMessageUI ();
		
				// 不在游戏中
					if (!Singleton<TempNetData>.Instance.isInGame) {
						// 逐层关闭UI界面并释放队伍内存数据
						while (true) {
						// The unwinding stops at the start screen or at an empty stack, so the
						// start screen is never popped here.
						if (UIManager.GetStackTopUIType () == UIType.UI_Start || UIManager.GetStackTopUIType () == UIType.UI_Null) {
						// 找到主界面或者空界面就停止关闭UI界面
							break;
						}
					
						// Before the team screen is popped, the captain dissolves the team and any
						// other member quits it, so no old team is left when joining the new one.
						if (UIManager.GetStackTopUIType () == UIType.UI_Team) {
							GameObject objTeamUI = UIManager.GetUI (UIType.UI_Team);
							if (objTeamUI) {
								TeamPanelManager teamUIManager = objTeamUI.GetComponent<TeamPanelManager> ();
								if (teamUIManager) {
									// 界面是队伍界面
									if (Singleton<TeamManager>.Instance.IsCaptain) {
										// 是队长就解散队伍
										Singleton<TeamManager>.Instance.dissolveTeam ();
									} else {
										// 不是队长就离开队伍
										Singleton<TeamManager>.Instance.quitTeam ();
									}
								}
							}
						}
						// One screen is popped per pass, and the next pass reads the new top of
						// the stack.
						UIManager.PopUI ();
					}
									
					// UI栈为空，即UI界面关闭完毕，则创建主界面
					if (UIManager.GetStackTopUIType () == UIType.UI_Null) {
						// The start screen is created only when unwinding emptied the stack, not
						// when it stopped on the start screen.
						UIManager.CreateUI (UIType.UI_Start);
					}
					// 关闭必要的Loading
					UIManager.showLoading (false);
					// 加入队伍
					Singleton<Team5v5Manager>.Instance.joinTeam (Singleton<Team5v5Manager>.Instance.m_strFromTeamId, Singleton<Team5v5Manager>.Instance.m_strFromUserId, delegate(bool bSuccess, Team5v5Manager.ERROR_CODE code){
						// 加入队伍失败，则回到主界面
						if (!bSuccess) {
							// ID and user errors share one tip, full, in-game and matching each
							// have their own, and any other failure code shows no tip but is still
							// logged.
							switch (code) {
							case Team5v5Manager.ERROR_CODE.ERROR_CODE_TeamID_error: // 队伍ID不正确
							case Team5v5Manager.ERROR_CODE.ERROR_CODE_USER_ERROR:
								// 显示提示弹窗	
								Singleton<TipsManager>.Instance.showTipOnce (Singleton<LanguageManager>.Instance.getLanguageByTID ("join_team_error"), new Vector3 (0, GameConfigs.height / 10 * 2, 0), false);
								break;
							case Team5v5Manager.ERROR_CODE.ERROR_CODE_Team_full: // 队伍满员
								// 显示提示弹窗	
								Singleton<TipsManager>.Instance.showTipOnce (Singleton<LanguageManager>.Instance.getLanguageByTID ("join_team_full"), new Vector3 (0, GameConfigs.height / 10 * 2, 0), false);
								break;
							case Team5v5Manager.ERROR_CODE.ERROR_CODE_IN_GAME: // 对方在游戏中
								// 显示提示弹窗	
								Singleton<TipsManager>.Instance.showTipOnce (Singleton<LanguageManager>.Instance.getLanguageByTID ("join_team_start_game_tips"), new Vector3 (0, GameConfigs.height / 10 * 2, 0), false); 
								break; 
							case Team5v5Manager.ERROR_CODE.ERROR_CODE_TEAM_PAIRING: // 队伍匹配中
								// 显示提示弹窗	
								Singleton<TipsManager>.Instance.showTipOnce (Singleton<LanguageManager>.Instance.getLanguageByTID ("join_team_matching_tips"), new Vector3 (0, GameConfigs.height / 10 * 2, 0), false);
								break;
							}
							Debugger.Log ("jointeam fail, code is " + code);
						}

					});
				

					} else if (Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame) {//在游戏中点击取消
						// Online match: the current match is ended before the join, along a
						// limited-mode or a normal path.
						Debugger.Log("退出当前游戏场景并结算----2");
						// In limited modes the result handling depends on
						// GameLogic.UITimeController; when it is null, nothing in this branch
						// runs.
						if(GameLogic.ModeManager.getModeLimited()){
							Debugger.Log("退出当前游戏场景并结算----3");
							//只有逃脱赛才弹出对应试炼场界面
							if(GameLogic.UITimeController != null)
							{
								// Drops the controller's pending timed end so it does not run
								// after this result screen has been shown.
								GameLogic.UITimeController.CancelInvoke("endTimeButServerNoFlagdeal");
							
								// The one-player limited mode shows its own result view, and every
								// other limited mode goes through RoomNetTimeOver.
								if(GameLogic.ModeManager.getModeType() == EModeType.eOneLimited){
									GameConfigs.showSingleLimitedResultView(GameConfigs.GameOverType.GameOver_5v5Match);
								}else{
									GameConfigs.RoomNetTimeOver(GameConfigs.GameOverType.GameOver_5v5Match);
								}
															
								Singleton<NetDataCache>.Instance.setTimeTriaEnd(2);
							}
						}else{
							// The raw score is multiplied by both factors, so a score of 50 with
							// factors 2 and 3 is recorded as 300.
							int currentScore = Singleton<TempNetData>.Instance.score;
							currentScore *= Singleton<AgeManager>.Instance.onNetTimes;
							currentScore *= Singleton<AgeManager>.Instance.getArenaTimes ();
							Singleton<UserDataManager>.Instance.setFinalScore (currentScore);
							Singleton<UserDataManager>.Instance.setBestScore(currentScore);
							Singleton<UserDataManager>.Instance.setBattleBestScore(currentScore);
							// The best online score is kept per arena, indexed by the arena type
							// cast to int, and is saved only when the new score is higher.
							if (Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore < currentScore) {
								Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = currentScore;
								Singleton<UserDataManager>.Instance.SaveArenaData ();
							}
							
							// Integer division rounds the reported score down to a multiple of
							// 100, so 1234 is sent as 1200.
							currentScore = currentScore / 100 * 100;
							
							UmengUtils.m_builder.SendMessageByID (GAEventType.NETSCORE, currentScore.ToString() );
							
							int time;
							time = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
							// The game time is likewise rounded down to a multiple of 10, so 47 is
							// sent as 40.
							time = time / 10 * 10;
							UmengUtils.m_builder.SendMessageByID (GAEventType.NETEACHTIME, time.ToString());
							
							Debugger.Log("quit player dead quit");	
							
							// The game ends with the same 5v5 match game-over type as the limited
							// path.
							GameConfigs.GameOver(GameConfigs.GameOverType.GameOver_5v5Match);
						}
				} else if (!Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame) {//单机在游戏中点击
					// Offline match: the match is ended through the player's PlayerEvent instead
					// of GameConfigs.
					Debugger.Log("退出当前游戏场景并结算----5");
					PlayerEvent playerEvent = Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>();
					if(playerEvent){
						// The game-over type is set before the fall starts, so the fall ends the
						// game as a 5v5 match.
						playerEvent.setGameOverType(GameConfigs.GameOverType.GameOver_5v5Match);
						playerEvent.playFellGround();
					}
				}
            };
			// The callback is added to the tween's finish list, and each button press adds one
			// more entry.
			EventDelegate.Add (tweenPos.onFinished, onFinishCallback);
		}
	}

    // 切换游戏类型
	public void switchUIType (UIMessageType type, string username, int userid, string teamid)
	{
		// Types other than these two leave both containers and all labels unchanged.
		switch (type) {
		case UIMessageType.UI_INVITE_MESSAGE:
			transform.FindChild ("moveContainer1").gameObject.SetActive (false);
			transform.FindChild ("moveContainer2").gameObject.SetActive (true);
			// The localized invite text is used as a format string with the inviter's name as its
			// first argument.
			labelMessage02.text = string.Format(Singleton<LanguageManager>.Instance.getLanguageByTID ("invite_tips"), username);
			m_teamid = teamid;
			// The numeric user id is kept as a string because the join call reads it from a string
			// field.
			m_userid = userid.ToString ();
			btnCancle.transform.FindChild ("Label_Cancel").gameObject.GetComponent<UILabel> ().text = Singleton<LanguageManager>.Instance.getLanguageByTID ("neglect");
			btnAgree.transform.FindChild ("Label_Confirm").gameObject.GetComponent<UILabel> ().text = Singleton<LanguageManager>.Instance.getLanguageByTID ("agree");
			break;
		// The tips layout leaves the stored ids and button labels unchanged.
		case UIMessageType.UI_MESSAGE_TIPS:
			transform.FindChild ("moveContainer1").gameObject.SetActive (true);
			transform.FindChild ("moveContainer2").gameObject.SetActive (false);
			break;
		}
	}

    // 关闭界面
	public void closeUI ()
	{
			// Animates moveContainer2; when the tips layout is showing, the pop-up is removed at once.
			if (!transform.FindChild ("moveContainer2").gameObject.activeSelf) {
				// Returning here skips the tween, so the pop-up closes at once instead of sliding
				// out.
				UIManager.PopMessageUI ();
				return;
			}
			// Uses the same half-second reverse slide as the buttons, followed by the same pop.
			TweenPosition tweenPos = transform.FindChild ("moveContainer2").GetComponent<TweenPosition> ();
			if (tweenPos) {
				tweenPos.duration = 0.5f;
				tweenPos.delay = 0f;
				tweenPos.PlayReverse ();
				tweenPos.style = UITweener.Style.Once;
				EventDelegate.Callback onFinishCallback = delegate() {
					UIManager.PopMessageUI ();
				};
				EventDelegate.Add (tweenPos.onFinished, onFinishCallback);
			}
	}

    // 获取当前场景对应的值
    string getCurrentUserModle()
    {
        // The context is the top UI type name outside a match, the mode type name in an online
        // match, and "0" in an offline one.
        if (!Singleton<TempNetData>.Instance.isInGame) // 不在游戏中
        {
            return UIManager.GetStackTopUIType().ToString();
        }else{ // 场景
            if(Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame){ // 联网
                return GameLogic.ModeManager.getModeType().ToString();
            }else if(!Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame){// 单击
                return "0";
            }
        }

        return "-1";
    }
}
