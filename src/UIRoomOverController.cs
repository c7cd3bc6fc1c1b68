/*
 * Builds and runs the end-of-match results screen. Awake reads the final score, counts the game
 * for the current arena, fills the MVP and own-result panels from the cached rank list, sets up
 * the gold-reward block, unlocks newly earned arenas and sends analytics events; initUI must run
 * before initGoldUI because the view builders set isMvp, which initGoldUI reads. Limited mode
 * ranks players by kills; the other modes rank by score and also store a per-arena best score.
 * switchType, called after Awake, either shows the normal exit button or a 5v5 layout with a
 * countdown that returns to the start screen and joins a team. A promotion card can also be shown,
 * where two labels take turns scrolling through three positions, driven by tween-finished
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIRoomOverController : MonoBehaviour
{
	public UISprite mvp_icon;
	public UILabel Label_MVP_killNum;
	public UILabel Label_MVP_name;
	public UILabel Label_MVP_score;
	public UISprite god_icon;
	public UILabel Label_god_killNum;
	public UILabel Label_god_name;
	public UILabel Label_god_rank;
	public UILabel Label_god_score;
	public UILabel Label_my_killNum;
	public UILabel Label_my_rank;
	public UILabel Label_my_score;

	public UILabel Label_coin_gold;
	public UILabel Label_coin_Finish;
	public UILabel Label_coin_mvp;
	public UILabel Label_coin_good;
	
	public UILabel title;
	public UIButton button_return;
	public UIButton button_again;
	public UIButton button_match;
	public UIButton button_skin;
	public UILabel Label_return;
	public UILabel Label_again;
	public UILabel Label_my_battleTile;
	public UILabel label_coundown;//<! 倒计时
	public UILabel label_time; //<! 倒计时时间
	public UILabel label_godFlag;		//星神label

	public GameObject gold_node;
	public GameObject complete_node;
	public GameObject mvp_node;
	public GameObject god_node;
	public GameObject btn_pos_node;
	public GameObject obj_moreGame;

	/// <summary>
	/// Filled by initData; getSkinCfgByID scans it linearly, so lookups are only valid after Awake
	/// has called initData.
	/// </summary>
	private List<SkinItemConfig> skinConfigList = new List<SkinItemConfig>();
	/// <summary>
	/// Set only when initMoreGameUI gets far enough to show the card; innerPushGameClick reads it,
	/// and that click listener is attached only after this field has been set.
	/// </summary>
	private innerPushGameData _innerPushData;

	/// <summary>
	/// The label's layout position is the visible slot, the start position is 55 units above it and
	/// the end position is 55 units below it; e.g. a visible y of 10 gives 65 and -45.
	/// </summary>
	private Vector3 showAnimationPos;
	private Vector3 startAnimationPos;
	private Vector3 endAnimationPos;

	/// <summary>
	/// The two scrolling promotion labels; their GameObject names "1" and "2" serve as each label's
	/// animation state.
	/// </summary>
	private UILabel animationLabel1;
	private UILabel animationLabel2;

	public UILabel m_labelRewardTips;
	public UIButton m_btnInfo;
	public UIButton m_btnMaxInfo;
	public UILabel m_labelInfoGather;
	public UILabel m_labelMaxNum;
	public UILabel m_labelMax;
	public UILabel m_labelInfo;
	public UILabel m_labelOverLimit;

	/// <summary>
	/// Set when the local entity id matches the chosen MVP's eid; initGoldUI hides mvp_node when it
	/// is false.
	/// </summary>
	private bool isMvp;
	private bool isGod;
	
	/// <summary>
	/// Final score divided by onNetTimes when online, then by the arena multiplier, using integer
	/// division; e.g. 1000 online with onNetTimes 10 and an arena multiplier of 2 gives 50.
	/// </summary>
	private int initscore;		//初始分数
	private int nowscore;		//当前分数
	/// <summary>
	/// Seconds left in the 5v5 countdown; invokeCountDown decrements it before displaying, so the
	/// first value shown is 4.
	/// </summary>
	private int time = 5;		//倒计时时间


	// debug for local
	ScoreData debugData;
	ScoreData debugMVPData;
	ScoreData debugGODData;
	void debug()
	{
		Singleton<UserDataManager>.Instance.setFinalScore (1000);
		Singleton<GameValues>.Instance.OnNet = true;
		Singleton<AgeManager>.Instance.onNetTimes = 1000;
		Singleton<TempNetData>.Instance.fightNum = 1;
		Singleton<TempNetData>.Instance.topFightNum = 1;
		Singleton<TempNetData>.Instance.entityId = 1;
	}


	void initData()
	{
		// Replaces the field's empty list with the loaded skin configs; it must run before the
		// view builders, which resolve MVP icons through getSkinCfgByID.
		skinConfigList = LoadSkill.getSkinConfigList ();
	}

	/// <summary>
	/// Returns the first config whose id matches, or null; callers check for null before setting a
	/// sprite.
	/// </summary>
	SkinItemConfig getSkinCfgByID(int skinID)
	{
		foreach(SkinItemConfig cfg in skinConfigList)
		{
			if(cfg.id == skinID)
			{
				return cfg;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Order matters: configs load first, the game counter is saved, the views set isMvp before
	/// initGoldUI reads it, and the unlock checks run before the skin check and the report events.
	/// </summary>
	void Awake()
	{
		initData ();

		// nowscore stays the raw final score and is what the player sees and what the best-score
		// update compares against.
		nowscore = Singleton<UserDataManager>.Instance.getFinalScore ();
		initscore = nowscore;		//初始分数
		if (Singleton<GameValues>.Instance.OnNet) {
			initscore = initscore / Singleton<AgeManager>.Instance.onNetTimes;
		}
		initscore = initscore / Singleton<AgeManager>.Instance.getArenaTimes (); 

		// Counts this finished game for the currently selected arena and persists it immediately,
		// so it is counted once for each time this screen is created.
		Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)Singleton<AgeManager>.Instance.arenaType].gameNumber++;
		Singleton<UserDataManager>.Instance.SaveArenaData ();

		initUI ();
		initGoldUI ();

		// conditionArena
		Singleton<ConditionManager>.Instance.onLineBeatNum = Singleton<TempNetData>.Instance.fightNum;
		Singleton<ConditionManager>.Instance.onLineAboveMeBeatNum = Singleton<TempNetData>.Instance.topFightNum;
		
		// The fight counts copied into ConditionManager just above must be set before these checks
		// so arena unlock conditions include this match; skins are checked only after all three
		// arenas.
		checkArena (EArenaType.eHeigh);
		checkArena (EArenaType.eHot);
		checkArena (EArenaType.eDark);
		Singleton<ConditionManager>.Instance.checkSkinIsUnlock();
		
		report (EArenaType.eHeigh);
		report (EArenaType.eHot);
		report (EArenaType.eDark);

		Singleton<AdsManager>.Instance.endGameAndCheckInsert ();
		
		//set language
		setLanguage ();

		// The skin button is optional in the prefab, so its click handler is wired only when it is
		// assigned.
		if(null != button_skin)
		{
			UIEventListener.Get (button_skin.gameObject).onClick = OnSkinButton;
		}

		UmengUtils.m_builder.SendMessageByID (GAEventType.SHOW_BILL_INTERFACE);
	}
	
	/// <summary>
	/// Localizes static headings by walking children by name under "bg" (mvp, me, coin/Gold_node,
	/// coin/Complete_node); each parent node that is missing is skipped.
	/// </summary>
	void setLanguage()
	{
		if (Label_my_battleTile) 
		{
			Label_my_battleTile.text = Singleton<LanguageManager>.Instance.getLanguageByTID("My_Score");
		}
		
		if(label_godFlag)
		{
			label_godFlag.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Mars");
		}
		
		Transform bgNode = gameObject.transform.FindChild("bg");
		if(bgNode)
		{
			//mvp
			Transform mvpNode = bgNode.FindChild("mvp");
			if(mvpNode)
			{
				setMvpGodMeItemLanguage(mvpNode.gameObject);
			}
			
			//me
			Transform meNode = bgNode.FindChild("me");
			if(meNode)
			{
				setMvpGodMeItemLanguage(meNode.gameObject);
			}
			
			
			//coin
			Transform coinNode = bgNode.FindChild("coin");
			if(coinNode)
			{
				Transform gold_node = coinNode.FindChild("Gold_node");
				Transform complete_node = coinNode.FindChild("Complete_node");
				Transform god_node = coinNode.FindChild("God_node");
				
				if(gold_node)
				{
					UILabel labelReward1 = gold_node.FindChild("Label_reward1").GetComponent<UILabel>();
					if(labelReward1)
					{
						labelReward1.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Golden");
					}
				}
				
				if(complete_node)
				{
					UILabel labelReward2 = complete_node.FindChild("Label_complete").GetComponent<UILabel>();
					if(labelReward2)
					{
						labelReward2.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Complete_Game");
					}
				}
			}
		}
	}

	/// <summary>
	/// Expects children named Label_rank, Label_kill and Label_score1; the score heading switches
	/// to the defeat-count text in limited mode because that mode ranks by kills.
	/// </summary>
	void setMvpGodMeItemLanguage(GameObject item)
	{
		UILabel rankLabel = item.transform.FindChild ("Label_rank").GetComponent<UILabel> ();
		if(rankLabel)
		{
			rankLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Top");
		}
		
		UILabel killLabel = item.transform.FindChild ("Label_kill").GetComponent<UILabel> ();
		if(killLabel)
		{
			killLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHotArenaCondition");
		}
		
		UILabel scoreLabel = item.transform.FindChild ("Label_score1").GetComponent<UILabel> ();
		if(scoreLabel)
		{
			if(GameLogic.ModeManager.getModeType() == EModeType.eOneLimited)
			{
				scoreLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("defeat_enemy_amount");
			}
			else
			{
				scoreLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("finalscore");	
			}
		}
	}
	
	/// <summary>
	/// Sends at most one analytics event per arena: only when it has not been reported before and
	/// the arena is unlocked, after which the stored flag blocks later reports.
	/// </summary>
	void report(EArenaType type)
	{
		if (!Singleton<NativeDataManager>.Instance.getArena20161115Report(type) && Singleton<UserDataManager>.Instance.getArenaUnlock(type) )
		{
			// Key is the stored value, an underscore, then the arena's enum number; e.g. a stored
			// 3 for the arena numbered 1 gives "3_1".
			string key = (Singleton<NativeDataManager>.Instance.getArena20161115()).ToString() + "_" + ((int)type).ToString();
			UmengUtils.m_builder.SendMessageByID (GAEventType.ARENANEWGAMER,key);
			Singleton<NativeDataManager>.Instance.setArena20161115Report(type);
		}

	}
	
	//unlockArena
	void checkArena(EArenaType type)
	{
		// Runs only for arenas still locked; when ConditionManager reports the condition met, it
		// sends the matching unlock event, then sets and saves the unlock flag.
		if (!Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)type].unlock) 
		{
			bool ret = Singleton<ConditionManager>.Instance.checkUnlockTheArena(type);
			if(ret)
			{
				if(type == EArenaType.eHeigh)
				{
					UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_high_arena);
				}
				else if(type == EArenaType.eHot)
				{
					UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_hot_arena);
				}
				else if(type == EArenaType.eDark)
				{
					UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_dark_arena);
				}

				Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)type].unlock = true;
				Singleton<UserDataManager>.Instance.SaveArenaData ();
			}
		}
	}

	/// <summary>
	/// The again button is shown only in limited mode; the view builder is chosen by mode, and the
	/// promotion card is set up last.
	/// </summary>
	void initUI()
	{
		if(GameLogic.ModeManager.getModeType() == EModeType.eOneLimited)
		{
			button_again.gameObject.SetActive(true);
		}

		title.text 					= Singleton<LanguageManager>.Instance.getLanguageByTID("game_over");
		Label_return.text 			= Singleton<LanguageManager>.Instance.getLanguageByTID("home");
		Label_again.text 			= Singleton<LanguageManager>.Instance.getLanguageByTID("restart");
				
		if (GameLogic.ModeManager.getModeType() == EModeType.eOneLimited) {
			initLimitedView ();
		} else {
			initView ();
		}

		initMoreGameUI ();
	}

	/// <summary>
	/// Limited-mode results: MVP is the entry with the most kills, and because the comparison is
	/// strict, the earliest entry wins ties; e.g. kills 3, 5, 5 pick the second entry.
	/// </summary>
	void initLimitedView()
	{
		List<ScoreData> list = Singleton<NetDataCache>.Instance.getRankList ();
		if (list != null && list.Count >= 1) {
			ScoreData highestData = new ScoreData();
			for(int i = 0 ; i < list.Count; i++){
				if(highestData.killed < list[i].killed){
					highestData = list[i];
				}
			}

			// When nobody scored a kill, the MVP falls back to the entry with the largest eid.
			if(highestData.killed == 0)
			{
				int maxeid = 0;
				for(int i = 0 ; i < list.Count; i++)
				{
					if(maxeid < list[i].eid)
					{
						highestData = list[i];	
						maxeid = (int)list[i].eid;
					}
				}
			}
			
			//me
			ScoreData meData = new ScoreData ();
			// If several entries share the local entity id, the last one wins; with no match
			// meData stays a fresh ScoreData.
			for (int i = 0; i < list.Count; i++) {
				if (Singleton<TempNetData>.Instance.entityId == list [i].eid) {
					meData = list [i];
				}
			}
			
			// A local player tied on a non-zero kill count takes the MVP slot over the entry found
			// first.
			if(meData.killed == highestData.killed && meData.killed != 0 )
			{
				highestData = meData;
			}
			
			// The shown rank follows the kill-based MVP: the MVP gets rank 1, and a local player
			// listed as rank 1 who is not MVP takes the MVP's listed rank instead; e.g. rank 1
			// with 4 kills against an MVP at rank 3 with 6 kills shows 3.
			if(highestData.eid == meData.eid)
			{
				meData.rank = 1;
			}
			else
			{
				if(meData.rank == 1)
				{
					meData.rank = highestData.rank;
				}
			}
			
			if (highestData != null) {
				Label_MVP_name.text = highestData.name;
				Label_MVP_score.text = highestData.killed.ToString ();
				SkinItemConfig c = getSkinCfgByID (highestData.icon);
				if (c != null) {
					mvp_icon.spriteName = "char_" + c.skinId;
				}

				if (Singleton<TempNetData>.Instance.entityId == highestData.eid) {
					isMvp = true;
				}
			}
			
			if (meData != null) {
				Label_my_score.text = meData.killed.ToString ();
				Label_my_rank.text = meData.rank.ToString ();

				// Sends the player's kill count and level as analytics events.
				UmengUtils.m_builder.SendMessageByID(GAEventType.Time_limitKill_the_number,meData.killed.ToString());
				UmengUtils.m_builder.SendMessageByID(GAEventType.Time_limit_level,Singleton<TempNetData>.Instance.playerLevel.ToString());
			}
		}
	}
	
	/// <summary>
	/// Score-based results: MVP is the entry with the highest score, with the earliest entry
	/// winning ties.
	/// </summary>
	void initView()
	{
		List<ScoreData> list = Singleton<NetDataCache>.Instance.getRankList ();
		if (list != null && list.Count >= 1) {
			
			//mvp
			ScoreData highestData = new ScoreData();
			for(int i = 0 ; i < list.Count; i++){
				if(highestData.score < list[i].score){
					highestData = list[i];
				}
			}
			
			// When the starting placeholder was never replaced, the first list entry is used as
			// MVP.
			if(highestData.score == 0 && highestData.eid == 0)
			{
				highestData = list[0];
			}
			
			//me
			ScoreData meData = new ScoreData ();
			for (int i = 0; i < list.Count; i++) {
				if (Singleton<TempNetData>.Instance.entityId == list [i].eid) {
					meData = list [i];
				}
			}
			
			if (highestData != null) {
				Label_MVP_name.text = highestData.name;
				Label_MVP_score.text = highestData.score.ToString ();
				Label_MVP_killNum.text = highestData.killed.ToString ();
				SkinItemConfig c = getSkinCfgByID (highestData.icon);
				if (c != null) {
					mvp_icon.spriteName = "char_" + c.skinId;
				}
				
				if (Singleton<TempNetData>.Instance.entityId == highestData.eid) {
					isMvp = true;
				}
			}
			
			if (meData != null) {
				// The own score label shows nowscore from UserDataManager rather than the list
				// entry's score; kills and rank come from the list.
				Label_my_score.text = nowscore.ToString ();
				Label_my_killNum.text = meData.killed.ToString ();
				Label_my_rank.text = meData.rank.ToString ();
			}
		}

		// Online and offline best scores are kept separately per arena and saved only when beaten;
		// this runs even when the rank list is empty.
		if (Singleton<GameValues>.Instance.OnNet) {
			if (nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore) {
				Singleton<UserDataManager>.Instance.arenaData.arenaList [(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = nowscore;
				Singleton<UserDataManager>.Instance.SaveArenaData ();
			}
		} else {
			if(nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore)
			{
				Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore = nowscore;
				Singleton<UserDataManager>.Instance.SaveArenaData ();
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{}



	/// <summary>
	/// Clears the pending reward before tearing down all UI, then opens the start screen and asks
	/// the ads manager for its open-screen ad.
	/// </summary>
	public void OnButtonReturn()
	{
		//<! 先退出
		Singleton<BattleManager>.Instance.resetReward ();

        Singleton<AudioManager>.Instance.playButton();
		
		UIManager.PopAll ();

		UIManager.CreateUI (UIType.UI_Start);

        Singleton<AdsManager>.Instance.showOpenScreenAds(2);
	}

	public void OnSkinButton(GameObject obj)
	{
		UmengUtils.m_builder.SendMessageByID( GAEventType.CLICK_BILL_HERO_BUTTON );
		Singleton<AudioManager>.Instance.playButton();

		UIClass ui = UIManager.CreateUI (UIType.UI_ChooseSkinPanel);
		if(null != ui)
		{
			ChooseSkinPanelManager skinPanelMng = ui.obj.GetComponent<ChooseSkinPanelManager>();
			// Opens the panel with no new-hero info and false for its flag.
			skinPanelMng.setNewHeroInfo(null, false);
		}
	}
	
	//再战一次
	public void OnButtonAgain()
	{
		// Always clears the reward and plays the click sound, but restarts only for online,
		// non-team, limited-mode games; in any other case the button does nothing further.
		Singleton<BattleManager>.Instance.resetReward ();
		
		Singleton<AudioManager>.Instance.playButton();
		
		//在线无限，在线限时
		if(Singleton<GameValues>.Instance.OnNet && !Singleton<GameValues>.Instance.TeamBattle && GameLogic.ModeManager.getModeType() == EModeType.eOneLimited) //<! 6v6不支持再来一局
		{
			GameConfigs.StartGame(Singleton<GameValues>.Instance.OnNet, Singleton<TempNetData>.Instance.nickName);
		}
	}
	
	/// <summary>
	/// GetReward picks one of two layouts: a gold block with daily-total and cap details, or a
	/// no-reward tip with both info buttons hidden.
	/// </summary>
	public void initGoldUI()
	{
		Vector3[] orginalNodePos = new Vector3[4];
		
		orginalNodePos[0] = mvp_node.transform.localPosition;
		orginalNodePos[1] = complete_node.transform.localPosition;
		orginalNodePos[2] = gold_node.transform.localPosition;
		
		// isMvp was already set by initView or initLimitedView during initUI.
		if(!isMvp)
		{
			mvp_node	.SetActive(false);
		}
				
		if(Singleton<BattleManager>.Instance.GetReward)
		{
			if(null != gold_node)
			{
				gold_node.SetActive(true);
				
				GameObject normalGoldGameObj = gold_node.transform.FindChild("sprite").gameObject;
				GameObject increaseGoldGameObj = gold_node.transform.FindChild("sprite_up").gameObject;
				
				// The boosted gold sprite and the normal sprite are mutually exclusive, chosen by
				// whether the player holds the gold-increase card.
				bool haveIncreaseGold = Singleton<UserDataManager>.Instance.haveIncreaseGoldencoinsCard();
				normalGoldGameObj.SetActive(!haveIncreaseGold);
				increaseGoldGameObj.SetActive(haveIncreaseGold);
			}

			//信息
			if(null != m_btnInfo)
			{
				m_btnInfo.gameObject.SetActive(!Singleton<BattleManager>.Instance.OverLimit);
			}

			if(null != m_btnMaxInfo)
			{
				m_btnMaxInfo.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
			}

			//达到最大值提示
			if(null != m_labelOverLimit)
			{
				m_labelOverLimit.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
				m_labelOverLimit.text = Singleton<LanguageManager>.Instance.getLanguageByTID("goldcoins_reach_daily_max");
			}

			//今日已获得
			if(null != m_labelInfoGather)
			{
				m_labelInfoGather.text = Singleton<BattleManager>.Instance.TodayTotalReward.ToString();
			}

			//上限
			if(null != m_labelMaxNum)
			{
				// With the cap-raising card the cap number is wrapped in NGUI colour markup; e.g.
				// a cap of 500 shows "/ [6FD240]500[-]", otherwise "/ 500".
				string sTextStart = "";
				string sTextEnd = "";
				if(Singleton<UserDataManager>.Instance.haveBreakThroughCard())
				{
					sTextStart = "[6FD240]";
					sTextEnd = "[-]";
				}

				m_labelMaxNum.text = "/ " + sTextStart + Singleton<BattleManager>.Instance.RewardMax.ToString() + sTextEnd;
			}

			//每日
			if(null != m_labelMax)
			{
				m_labelMax.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_meiri_2_bs");
			}

			//主界面显示数值
			if(null != Label_coin_gold)
			{
				Label_coin_gold.text = Singleton<BattleManager>.Instance.RewardCoin.ToString();
			}
		}
		else
		{
			if(null != gold_node)
			{	
				gold_node.SetActive(false);
			}

			//达到最大值提示 没有获得奖励
			if(null != m_labelRewardTips )
			{
				m_labelRewardTips.gameObject.SetActive (true);
				m_labelRewardTips.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_noreward");
			}

			//信息
			if(null != m_btnInfo)
			{
				m_btnInfo.gameObject.SetActive (false);
			}

			if(null != m_btnMaxInfo)
			{
				m_btnMaxInfo.gameObject.SetActive (false);
			}
		}

		if(m_labelInfo)
		{
			Debugger.Log("video_refresh_time----------------------- " + Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time"));
			m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time");
		}

		// The completion node is only meaningful in limited mode, so it is hidden in every other
		// mode.
		if(GameLogic.ModeManager.getModeType() != EModeType.eOneLimited)
		{
			complete_node.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles visibility of today's collected-gold label each time the info button is pressed.
	/// </summary>
	public void onClickLimitInfoBtn()
	{
		if(null != m_labelInfoGather)
		{
			m_labelInfoGather.gameObject.SetActive(!m_labelInfoGather.gameObject.activeSelf);
		}
	}
	
	/// <summary>
	/// Called from outside after the screen is built; enum values other than the two handled ones
	/// leave the layout unchanged.
	/// </summary>
	public void switchType(GameConfigs.GameOverType type)
	{
		switch(type)
		{
		case GameConfigs.GameOverType.GameOver:
			button_return.gameObject.SetActive(true);
			button_match.gameObject.SetActive(false);
			label_coundown.gameObject.SetActive(false);
			label_time.gameObject.SetActive(false);
			break;
			
		// The 5v5 variant hides every reward and result node and the other buttons, leaving only
		// the match button and the countdown.
		case GameConfigs.GameOverType.GameOver_5v5Match:
			button_return.gameObject.SetActive(false);
			button_again.gameObject.SetActive(false);
			if(null != button_skin)
			{
				button_skin.gameObject.SetActive(false);
			}
			
			button_match.gameObject.SetActive(true);
			UIEventListener.Get(button_match.gameObject).onClick = ButtonMatch;
			button_match.transform.FindChild("Label").GetComponent<UILabel>().text =  Singleton<LanguageManager>.Instance.getLanguageByTID("enter_invitation_tips");
			label_coundown.gameObject.SetActive(true);
			label_coundown.GetComponent<UILabel>().text =  Singleton<LanguageManager>.Instance.getLanguageByTID("team_5v5_quit_countdown");
			label_time.gameObject.SetActive(true);
			gold_node.SetActive(false);
			complete_node.SetActive(false);
			mvp_node.SetActive(false);
			god_node.SetActive(false);
			btn_pos_node.SetActive(false);
			// First tick fires immediately and then every second, so with time at 5 the label
			// shows 4, 3, 2, 1 and the team join happens about four seconds in.
			InvokeRepeating("invokeCountDown",0f,1);

			if(null != m_labelRewardTips )
			{
				m_labelRewardTips.gameObject.SetActive (false);
			}
			break;
		}
	}
	
	/// <summary>
	/// Decrements first, then either updates the label or, on reaching zero, joins the team, which
	/// also cancels this repeat.
	/// </summary>
	void invokeCountDown()
	{
		time--;
		if(time == 0)
		{
			Join5v5Team();
		}
		else
		{
			label_time.text = time.ToString();
		}
	}
	
	void ButtonMatch(GameObject obj)
	{
		Join5v5Team();
	}

	/// <summary>
	/// Shared by the countdown and the match button; cancelling the repeating invoke first keeps a
	/// button press from being followed by another countdown join.
	/// </summary>
	void Join5v5Team()
	{
		CancelInvoke ("invokeCountDown");

		Singleton<BattleManager>.Instance.resetReward ();
		
		UIManager.PopAll ();

		UIManager.CreateUI (UIType.UI_Start);
		// Joins using the team and user ids stored in Team5v5Manager; on failure, known error
		// codes show a one-time tip and every failure is logged, while success needs no handling
		// here.
		Singleton<Team5v5Manager>.Instance.joinTeam (Singleton<Team5v5Manager>.Instance.m_strFromTeamId, Singleton<Team5v5Manager>.Instance.m_strFromUserId, delegate(bool bSuccess, Team5v5Manager.ERROR_CODE code) {
			if (!bSuccess){
				switch (code) {
				case Team5v5Manager.ERROR_CODE.ERROR_CODE_TeamID_error:
				case Team5v5Manager.ERROR_CODE.ERROR_CODE_USER_ERROR:
					// Tip y offset is two tenths of the screen height; e.g. a height of 720 gives
					// 144.
					Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_error"), new Vector3(0, GameConfigs.height/10f*2f, 0),false);
					break;
				case Team5v5Manager.ERROR_CODE.ERROR_CODE_Team_full: //<! team is full
					Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_full"), new Vector3(0, GameConfigs.height/10f*2f, 0),false);
					break;
				case Team5v5Manager.ERROR_CODE.ERROR_CODE_IN_GAME: // <! in game
					Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_start_game_tips"), new Vector3(0, GameConfigs.height/10f*2f, 0),false);
					break;
				case Team5v5Manager.ERROR_CODE.ERROR_CODE_TEAM_PAIRING:
					Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_matching_tips"), new Vector3(0, GameConfigs.height/10f*2f, 0),false);
					break;
				default:
					break;
				}
				Debugger.Log ("jointeam fail, code is " + code);
			}
		});
	}

	void initMoreGameUI()
	{
		// Channel CN always hides the card and skips every other check.
		if(UmengUtils.m_channel == ChannelType.CN)
		{
			obj_moreGame.SetActive(false);
			return;
		}

		// The card is shown only when the device helper and InnerPushManager both allow it and the
		// object is assigned.
		if (!DeviceHelper.canShowResultInnerCard() || obj_moreGame == null || !Singleton<InnerPushManager>.Instance.isCanShowResultInnerPush())
		{
			return;
		}
		
		// Data arrives as JSON from the device helper and is mapped to innerPushGameData with
		// LitJson; a null result leaves the card hidden.
		string json = DeviceHelper.getResultInnerCardData();
		_innerPushData = LitJson.JsonMapper.ToObject<innerPushGameData>(json);

		if(_innerPushData == null)
		{
			return;
		}

		// 已有此app，不再提示
		if (DeviceHelper.isAppExsit(_innerPushData.pkg_name) || DeviceHelper.isApplicationExsit(_innerPushData.getJsonString()))
		{
			// The card is skipped when the promoted app is already installed, checked by package
			// name and again with the serialized data.
			return;
		}

		obj_moreGame.SetActive(true);
		UITexture ui_texture = null;
		UIScrollView ui_scrollView = null;
		UIButton btn_background = null;
		if (obj_moreGame.transform.FindChild("icon")) {			
			ui_texture = obj_moreGame.transform.FindChild("icon").GetComponent<UITexture>();
		}
		if (obj_moreGame.transform.FindChild("bg")) {
			btn_background = obj_moreGame.transform.FindChild("bg").GetComponent<UIButton>();
		}
		if (obj_moreGame.transform.FindChild("Scroll View")) {
			ui_scrollView = obj_moreGame.transform.FindChild("Scroll View").GetComponent<UIScrollView>();
		}
		if (ui_scrollView) {
			if (ui_scrollView.transform.FindChild("Label_info")) {
				animationLabel1 = ui_scrollView.transform.FindChild("Label_info").GetComponent<UILabel>();
			}
			if (ui_scrollView.transform.FindChild("Label_info2")) {
				animationLabel2 = ui_scrollView.transform.FindChild("Label_info2").GetComponent<UILabel>();
			}
		}

		if(ui_texture)
		{
			StartCoroutine(loadImage(ui_texture,_innerPushData.icon_image_path));
		}

		if(btn_background)
		{
			UIEventListener listener = UIEventListener.Get(btn_background.gameObject);
			listener.onClick = innerPushGameClick;
			btn_background.isEnabled = true;
		}

		if(animationLabel1)
		{
			animationLabel1.text = _innerPushData.title;
		}
		if(animationLabel2)
		{
			animationLabel2.text = _innerPushData.subtitle;
		}

		// The scroll needs both labels: label 1 starts in the visible slot and tweens up to the
		// start position, while label 2 tweens from the end position up into view.
		if (animationLabel1 && animationLabel2) {
			animationLabel1.gameObject.name = "1";
			animationLabel2.gameObject.name = "2";
			showAnimationPos = animationLabel1.transform.localPosition;
			startAnimationPos = new Vector3(showAnimationPos.x, showAnimationPos.y + 55f, showAnimationPos.z);
			endAnimationPos = new Vector3(showAnimationPos.x, showAnimationPos.y - 55f, showAnimationPos.z);
			animationLabel1.transform.localPosition = showAnimationPos;
			animationLabel2.transform.localPosition = startAnimationPos;
			resetLabelAnimation(animationLabel1,showAnimationPos,startAnimationPos);
			resetLabelAnimation(animationLabel2,endAnimationPos,showAnimationPos);
		}
	}

	/// <summary>
	/// A label named "1" has just left upward, so it is renamed "2" and tweened from the end
	/// position up into view; one named "2" has just arrived, so it is renamed "1" and tweened out
	/// upward.
	/// </summary>
	private void onAnimationFinish1(){
		Vector3 endPos = Vector3.zero;
		Vector3 beginPos = Vector3.zero;
		switch(animationLabel1.gameObject.name)
		{
		case "1":
			animationLabel1.gameObject.name = "2";
			endPos = endAnimationPos;
			beginPos = showAnimationPos;
			break;
		case "2":
			animationLabel1.gameObject.name = "1";
			endPos = showAnimationPos;
			beginPos = startAnimationPos;
			break;
		}
		resetLabelAnimation(animationLabel1,endPos,beginPos);
	}

	/// <summary>
	/// Same state switch as onAnimationFinish1, applied to the second label so both labels keep
	/// alternating.
	/// </summary>
	private void onAnimationFinish2(){
		Vector3 endPos = Vector3.zero;
		Vector3 beginPos = Vector3.zero;
		switch(animationLabel2.gameObject.name)
		{
		case "1":
			animationLabel2.gameObject.name = "2";
			endPos = endAnimationPos;
			beginPos = showAnimationPos;
			break;
		case "2":
			animationLabel2.gameObject.name = "1";
			endPos = showAnimationPos;
			beginPos = startAnimationPos;
			break;
		}
		resetLabelAnimation(animationLabel2,endPos,beginPos);
	}

	/// <summary>
	/// Replaces any existing tween with a new one so that each cycle has exactly one finished
	/// callback; the label decides which finish handler is attached.
	/// </summary>
	private void resetLabelAnimation(UILabel aniLabel,Vector3 begainPos, Vector3 endPos){
		TweenPosition tp = aniLabel.GetComponent<TweenPosition>();
		if(tp){
			Destroy(tp);
		}

		tp = aniLabel.gameObject.AddComponent<TweenPosition>();
		tp.from = begainPos;
		tp.to = endPos;
		tp.duration = 0.5f;
		// Each swap waits 2 seconds and then moves over 0.5 seconds, so the text changes every 2.5
		// seconds.
		tp.delay = 2f;
		if(aniLabel == animationLabel1){
			EventDelegate.Add(tp.onFinished,onAnimationFinish1);
		}else{
			EventDelegate.Add(tp.onFinished,onAnimationFinish2);
		}
		// A one-shot tween fires onFinished once, and the handler starts the next tween, which
		// keeps the loop running.
		tp.style = UITweener.Style.Once;
		tp.PlayForward();
	}

	private IEnumerator loadImage(UITexture ui_texture, string imagePath )
	{
		WWW www = new WWW("file://"+ imagePath);
		yield return www;
		if (www != null && string.IsNullOrEmpty(www.error))
		{
			ui_texture.mainTexture = www.texture;
		}
	}

	/// <summary>
	/// Forwards the serialized promotion data to the device helper when the card background is
	/// clicked.
	/// </summary>
	private void innerPushGameClick(GameObject obj)
	{
		DeviceHelper.clickResultInnerCard(_innerPushData.getJsonString());
	}
}
