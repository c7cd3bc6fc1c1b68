/*
 * Shows the end-of-match screen for a 5V5 team battle. Start launches a coroutine that polls the
 * network cache each frame for this player's team ranking, on the blue or red side, and then calls
 * showUI once data arrives. showUI closes out the match: it updates arena play counts and unlocks,
 * records analytics, fills the ranking slots, title, kill counts and reward panels, and then
 * resets the battle state. Update reconnects the socket while a team is forming, and the buttons
 * return to the start screen or begin another match. An optional promotion card cycles two text
 * labels in a looping tween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class UITeam5V5OverController : MonoBehaviour {
	
	public UILabel title;/// 标题 胜利 挑战
	public UILabel Label_kill;/// 玩家击杀玩家数
	public UILabel Label_kill_number;
	public UILabel Label_allkills;/// 全体 总击杀数
	public UILabel Label_allkills_number;
	public UILabel Label_coin;/// 获得金币
	public UILabel Label_coin_number;
	
	/// <summary>
	/// Ranking slots, in list order. Each sprite needs the children "mvp_bg", "Label_kill",
	/// "Label_name" and "me".
	/// </summary>
	public List<UISprite> iconList = new List<UISprite>();
	
	
	/// <summary>
	/// Stays -1 until showUI copies the entity id, so initUI must run after that assignment.
	/// </summary>
	private long myEntityId = -1;
	
	
	public UIButton button_return; /// 返回按钮
	public UIButton button_again;/// 再来一局
	
	public UILabel Label_return;
	public UILabel Label_again;
	
	/// <summary>
	/// Filled in showUI before initUI, because getSkinItemOne searches this list.
	/// </summary>
	List<SkinItemConfig> skinConfigList = new List<SkinItemConfig>();
	
	//皮肤
	SkinItemConfig getSkinItemOne(int id){
		for(int mm=0; mm<skinConfigList.Count; mm++){
			SkinItemConfig item = skinConfigList[mm];
			if(id == item.id){
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Ranking rows for the local player's team only. Update treats an empty list as "no result
	/// yet".
	/// </summary>
	List<ScoreData> mList5V5Data = new List<ScoreData>();

	void Start () { 
		mList5V5Data.Clear();
		StartCoroutine(showResult5V5());
	}
	IEnumerator showResult5V5()
    {
		int count = 0;
		while(count <= 60){
            if (Utils.isBlue(Singleton<TempNetData>.Instance.entityId))
            {
                mList5V5Data = Singleton<NetDataCache>.Instance.getRank5V5BlueList();
            }
            else {
                mList5V5Data = Singleton<NetDataCache>.Instance.getRank5V5RedList();
            }
			count++;
			
			if(Debugger.ifLog){
				Debug.Log("QQQ=================================================");
				Debug.Log("QQQ=========================================" + count);
				Debug.Log("QQQ=================================================");
			}
			
			if(mList5V5Data.Count == 0){
				yield return 0;
			}
			else{break;}
		}
		StopCoroutine("showResult5V5");
		showUI();
    }
	
	void showUI(){
		//滤掉不是5V5数据
		Singleton<NativeDataManager>.Instance.set5V5PairData(string.Empty);
		//结束比赛，恢复5V5 为false
		Singleton<GameValues>.Instance.Team5V5Battle = false;
		skinConfigList = LoadSkill.getSkinConfigList();
		myEntityId = Singleton<TempNetData>.Instance.entityId;
		
		//计算分数
		//最终得分
		nowscore = Singleton<UserDataManager>.Instance.getFinalScore();
		// initscore starts from the final score and is then divided by the online count (only when
		// online) and by the arena count.
		initscore = nowscore;
		
		
		//除以联网次数
		if(Singleton<GameValues>.Instance.OnNet){
			initscore = initscore / Singleton<AgeManager>.Instance.onNetTimes;
		}
		//除以竞技场次数
		initscore = initscore / Singleton<AgeManager>.Instance.getArenaTimes();
		
		
		// Counts one more game for the current arena type and saves it at once.
		Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].gameNumber ++;
		Singleton<UserDataManager>.Instance.SaveArenaData();
		
		initMoreGameUI();
		
		initUI();
		
		// The fight counts are copied to ConditionManager before the arena unlock checks run.
		Singleton<ConditionManager>.Instance.onLineBeatNum = Singleton<TempNetData>.Instance.fightNum;
		Singleton<ConditionManager>.Instance.onLineAboveMeBeatNum = Singleton<TempNetData>.Instance.topFightNum;
		
		// checkArena runs before report, so an arena unlocked by this match is already unlocked
		// when report checks it in the same pass.
		checkArena(EArenaType.eHeigh);
		checkArena(EArenaType.eHot);
		checkArena(EArenaType.eDark);
		Singleton<ConditionManager>.Instance.checkSkinIsUnlock();
		
		report(EArenaType.eHeigh);
		report(EArenaType.eHot);
		report(EArenaType.eDark);
		
		
		Singleton<AdsManager>.Instance.endGameAndCheckInsert();
		
		// Game state is reset and the net cache cleared only after initUI has read the ranking and
		// kill totals.
		Singleton<GameValues>.Instance.resetAndPause(true, true);
		
		Singleton<NetDataCache>.Instance.clearNetData();
		
		if(Singleton<NativeDataManager>.Instance.get5V5StartGameTime() != 0){
			
			// Seconds since the Unix epoch, taken from local time. A tick is 100 ns, so dropping
			// the last 7 digits of the tick count gives whole seconds. For example,
			// 17000000005000000 ticks becomes 1700000000.
			System.DateTime startTime = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
			System.DateTime endTime = System.DateTime.Parse(System.DateTime.Now.ToString());
			System.TimeSpan span = endTime.Subtract(startTime);  
			string startTick = span.Ticks.ToString();
			startTick = startTick.Substring(0,startTick.Length -7);
			Debugger.Log("当前局时间： " + startTick);
			
			long sTime = long.Parse(startTick) - Singleton<NativeDataManager>.Instance.get5V5StartGameTime();
			// Formats the elapsed seconds as h:m:s with no zero padding. For example, 3725 seconds
			// gives "1:2:5".
			string sTimeTemp = (sTime / 3600) + ":" + (sTime % 3600)/60 + ":" + (sTime % 60);
			UmengUtils.m_builder.SendMessageByID(GAEventType.game_time_5v5, sTimeTemp);
		}
	}
	
	/// <summary>
	/// Sends the new-player arena event once per arena: only when it hasn't been reported yet and
	/// the arena is unlocked. The payload is "&lt;stored value&gt;_&lt;arena number&gt;". Setting
	/// the report flag stops it from being sent again.
	/// </summary>
	void report(EArenaType type) {
		
		if(!Singleton<NativeDataManager>.Instance.getArena20161115Report(type)){
			if(Singleton<UserDataManager>.Instance.getArenaUnlock(type)){
				string channelData = Singleton<NativeDataManager>.Instance.getArena20161115().ToString() + "_" + ((int)type).ToString();
				UmengUtils.m_builder.SendMessageByID(GAEventType.ARENANEWGAMER, channelData);
				Singleton<NativeDataManager>.Instance.setArena20161115Report(type);
			}
		}
	}
	
	//高、火、暗三个竞技场
	void checkArena(EArenaType type) {
		if(Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)type].unlock == false){
			
			bool checkResult = Singleton<ConditionManager>.Instance.checkUnlockTheArena(type);
			
			if(checkResult){
				
				//解锁竞技场
				if(type == EArenaType.eHeigh){
					UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_high_arena);
				} else if(type == EArenaType.eHot){
					UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_hot_arena);
				} else if(type == EArenaType.eDark){
					UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_dark_arena);
				}
				
				//解锁后数据保存
				
				Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)type].unlock = true;
				Singleton<UserDataManager>.Instance.SaveArenaData();
			}
		}
	}
	
	
    void initUI()
    {
        //刷新界面 得分排行显示
		List<ScoreData> smallRankList = mList5V5Data;
		ScoreData maxKillData = new ScoreData();
		
		//自己击杀数
		int myKills = 0;
		maxKillData.killed = 0;
		for(int mm=0; mm<smallRankList.Count; mm++){
			if(Singleton<TempNetData>.Instance.entityId == smallRankList[mm].eid){
				myKills = smallRankList[mm].killed;
			}
			if(maxKillData.killed < smallRankList[mm].killed){
				maxKillData = smallRankList[mm];
			}
		}
		
		//判断自己赢没赢
		bool isWin = false;
		
		// Only the limited-time mode sets isWin. A kill tie counts as a win for whichever side the
		// player is on, because both comparisons use >=. In other modes isWin stays false, so the
		// title shows LOSE.
		if(GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)	//限时赛特殊处理下
		{
			if(Singleton<TempNetData>.Instance.redAllKills >= Singleton<TempNetData>.Instance.blueAllKills && Utils.isRed(myEntityId))
			{
				isWin = true;
			}else if(Singleton<TempNetData>.Instance.blueAllKills >= Singleton<TempNetData>.Instance.redAllKills && Utils.isBlue(myEntityId))
			{
				isWin = true;
			}
		}
		
		
		// Slots beyond the ranking count are hidden. With 3 rows and 5 sprites, slots 3 and 4 are
		// turned off.
		for(int i=0; i<iconList.Count; i++){
			if(i >= smallRankList.Count){
				iconList[i].gameObject.SetActive(false);
			}else{
				UISprite script = iconList[i];
				if(script != null){
					SkinItemConfig data = getSkinItemOne(smallRankList[i].icon);
					script.spriteName = "char_" + data.skinId;
					
					Transform mvpBG = script.transform.Find("mvp_bg");
					mvpBG.gameObject.SetActive(false);
					// Every row that ties the top kill count shows the MVP background, and none
					// does when the top count is 0.
					if(smallRankList[i].killed == maxKillData.killed && maxKillData.killed != 0){
						mvpBG.gameObject.SetActive(true);
					}
					
					UILabel mKills = script.transform.Find("Label_kill").GetComponent<UILabel>();
					mKills.text = smallRankList[i].killed.ToString();
					
					UILabel mName = script.transform.Find("Label_name").GetComponent<UILabel>();
					mName.text = smallRankList[i].name;
					
					GameObject iconMe = script.transform.Find("me").gameObject;
					iconMe.SetActive(false);
					// Marks the local player's row with the "me" icon and a red name.
					if(smallRankList[i].eid == myEntityId){
						iconMe.SetActive(true);
						script.transform.Find("Label_name").GetComponent<UILabel>().color = Color.red;
					}
				}
			}
		}
		
		title.text = isWin ? 
			"WIN" : "LOSE";
		
		
		// Team total is taken from the player's own side: red uses redAllKills, and anything not
		// red uses blueAllKills.
		Label_allkills_number.text = "" + (Utils.isRed(myEntityId) 
		                                   ? Singleton<TempNetData>.Instance.redAllKills 
		                                   : Singleton<TempNetData>.Instance.blueAllKills);
		
		Label_allkills.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_score_tips");
		
		Label_kill_number.text = myKills.ToString();
		
		
		Label_kill.text = Singleton<LanguageManager>.Instance.getLanguageByTID("myslfy_score_tips");
		
		
		Label_coin.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Golden");
		
		Label_return.text = Singleton<LanguageManager>.Instance.getLanguageByTID("home");
		
		
		//记录5V5击杀数
		UmengUtils.m_builder.SendMessageByID(GAEventType.KILL_THE_NUMBER_5V5, myKills.ToString());
		
		// Keeps separate online and offline best scores per arena and saves only when this match
		// beats the stored value.
		if(Singleton<GameValues>.Instance.OnNet){
			if(nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore){
				Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = nowscore;
				Singleton<UserDataManager>.Instance.SaveArenaData();
			}
		}else{
			if(nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore){
				Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore = nowscore;
				Singleton<UserDataManager>.Instance.SaveArenaData();
			}
		}
		
		
		// With a reward, OverLimit decides which of the two info buttons shows and whether the
		// daily-limit notice appears.
		if(Singleton<BattleManager>.Instance.GetReward){
			//刷新界面上的金币显示
			if(m_btnInfo != null)
			{
				m_btnInfo.gameObject.SetActive(!Singleton<BattleManager>.Instance.OverLimit);
			}
			
			if(m_btnMaxInfo != null)
			{
				m_btnMaxInfo.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
			}
			
			if(m_labelOverLimit != null)
			{
				m_labelOverLimit.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
				m_labelOverLimit.text = Singleton<LanguageManager>.Instance.getLanguageByTID("goldcoins_reach_daily_max");
			}
			
			//刷新界面上的金币显示			
			if(m_labelInfoGather != null)
			{
				m_labelInfoGather.text = Singleton<BattleManager>.Instance.TodayTotalReward.ToString();
			}
			
			//刷新界面上的金币上限
			if(m_labelMaxNum != null)
			{
				string startColor = "";
				string endColor = "";
				// Wraps the cap in an NGUI color tag when the player has a breakthrough card. For
				// example, a cap of 500 becomes "/ [6FD240]500[-]".
				if (Singleton<UserDataManager>.Instance.haveBreakThroughCard())
				{
					startColor = "[6FD240]";
					endColor = "[-]";
				}
				m_labelMaxNum.text = "/ " + startColor + Singleton<BattleManager>.Instance.RewardMax.ToString() + endColor;
			}
			
			if(m_labelMax != null)
			{
				m_labelMax.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_meiri_2_bs");
			}
			// When gift box data is present it overrides the normal coin display. Reward 1 shows
			// coins and sets the coin total, and reward 2 swaps in the diamond panel and sets the
			// diamond total. Clearing mGiftBoxData afterward means it is used only once.
			if(Singleton<GameOverGiftManager>.Instance.mGiftBoxData != null)
			{
				string giftReward = string.Empty;
				if(Singleton<GameOverGiftManager>.Instance.mGiftBoxData.reward == 1)
				{
					if(Label_coin_number != null)
					{
						giftReward = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.coinRewardNum.ToString();
						Label_coin_number.text = giftReward;
						Singleton<UserDataManager>.Instance.CoinNum = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.coinTotal;
						
						GameObject coinImageNormal = gold_node.transform.FindChild("sprite").gameObject;
						GameObject coinImageAniamtion = gold_node.transform.FindChild("sprite_up").gameObject;
						// The animated coin sprite replaces the plain one while the player holds a
						// coin-increase card.
						bool haveIncreaseGoldencoinsCard = Singleton<UserDataManager>.Instance.haveIncreaseGoldencoinsCard();
						coinImageNormal.SetActive(!haveIncreaseGoldencoinsCard);
						coinImageAniamtion.SetActive(haveIncreaseGoldencoinsCard);
					}
					
					
				}
				else if(Singleton<GameOverGiftManager>.Instance.mGiftBoxData.reward == 2)
				{
					gold_node.SetActive(false);
					diamond_node.SetActive(true);
					
					//如果是钻石的话直接隐藏文字信息
					if(m_btnInfo != null)
					{
						m_btnInfo.gameObject.SetActive(false);
					}
					
					UILabel labelDiamondTips = diamond_node.transform.FindChild("Label_reward1").GetComponent<UILabel>();
					labelDiamondTips.text = string.Format(Singleton<LanguageManager>.Instance.getLanguageByTID("result_reward_diamond"));
					UILabel labelDiamond = diamond_node.transform.FindChild("Label_reward").GetComponent<UILabel>();
					giftReward = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.diamondRewardNum.ToString();
					labelDiamond.text = giftReward;
					Singleton<UserDataManager>.Instance.DiamondNum = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.diamondTotal;
					Singleton<NativeDataManager>.Instance.SetPurchaseNotEnough(false);
				}
				Debugger.Log("jordan 5v5 giftReward: " + giftReward + " reward: " + Singleton<GameOverGiftManager>.Instance.mGiftBoxData.reward);
				Singleton<GameOverGiftManager>.Instance.mGiftBoxData = null;
			}
			else
			{
				if(Label_coin_number != null)
				{
					GameObject coinImageNormal = gold_node.transform.FindChild("sprite").gameObject;
					GameObject coinImageAniamtion = gold_node.transform.FindChild("sprite_up").gameObject;
					bool haveIncreaseGoldencoinsCard = Singleton<UserDataManager>.Instance.haveIncreaseGoldencoinsCard();
					coinImageNormal.SetActive(!haveIncreaseGoldencoinsCard);
					coinImageAniamtion.SetActive(haveIncreaseGoldencoinsCard);
					
					// Without gift data the label shows the battle's RewardCoin.
					Label_coin_number.text = Singleton<BattleManager>.Instance.RewardCoin.ToString();
				}
			}
		}
		else//没有奖励隐藏掉相关的信息
		{
			// No reward: hides the gold panel and both info buttons, and shows the no-reward tip.
			if(gold_node != null)
			{
				gold_node.SetActive(false);
			}
			if(m_labelRewardTips != null)
			{
				m_labelRewardTips.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_noreward");
			}
			if(m_btnInfo != null)
			{
				m_btnInfo.gameObject.SetActive(false);
			}
			if(m_btnMaxInfo != null)
			{
				m_btnMaxInfo.gameObject.SetActive(false);
			}
		}
		
		if(m_labelInfo)
		{
			Debugger.Log("video_refresh_time----------------------- " + Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time"));
			m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time");
		}
    }

    void Update()
    {
        // Does nothing until the ranking data has loaded. After that it calls onConnectSocket
        // every frame while the team state is HasBegin.
        if (mList5V5Data.Count == 0)
        {
            return;
        }
		
		if(Singleton<TeamManager>.Instance.Team_State==TeamManager.TEAM_STATE.TEAM_STATE_HasBegin){
			Singleton<NetManager>.Instance.onConnectSocket();
		}
    }

    /// <summary>
    /// Clears reward and ranking-difference state before closing all UI and opening the start
    /// screen.
    /// </summary>
    public void OnButtonReturn()
    {
		Singleton<BattleManager>.Instance.resetReward();
		
		Rank5V5Manager _rank5v5Manager = Singleton<RankManager>.Instance.getRank5V5Manager();
		if(_rank5v5Manager!=null){
			_rank5v5Manager.clearLabelDifValue();
		}
		
        Singleton<AudioManager>.Instance.playButton();
        UIManager.PopAll();
        UIManager.CreateUI(UIType.UI_Start);
		
        Singleton<AdsManager>.Instance.showOpenScreenAds(2);
    }

    public void OnButtonAgain()
    {
		Singleton<BattleManager>.Instance.resetReward();
		
        Singleton<AudioManager>.Instance.playButton();
        // Starts a new game with the same online flag and nickname.
        GameConfigs.StartGame(Singleton<GameValues>.Instance.OnNet, Singleton<TempNetData>.Instance.nickName);
    }

    public void OnButtonChest() {

		Singleton<AudioManager>.Instance.playButton();
    }
	
	
	public GameObject obj_moreGame;
	private innerPushGameData _innerPushData;
	
	/// <summary>
	/// Sets up the promotion card. It is hidden on the CN channel. It stays unchanged if the device
	/// or manager refuses, if the JSON doesn't parse, or if the promoted app is already installed.
	/// Each child is looked up by name, and any that is missing is skipped.
	/// </summary>
	private void initMoreGameUI()
	{
		if(UmengUtils.m_channel == ChannelType.CN){
			obj_moreGame.SetActive(false);
			return;
		}
		if(!DeviceHelper.canShowResultInnerCard() || obj_moreGame == null|| !Singleton<InnerPushManager>.Instance.isCanShowResultInnerPush()){
			return;
		}
		
		string data = DeviceHelper.getResultInnerCardData();
		_innerPushData = JsonMapper.ToObject<innerPushGameData>(data);
		
		if(_innerPushData == null){
			return;
		}
		
		if(DeviceHelper.isAppExsit(_innerPushData.pkg_name) || DeviceHelper.isApplicationExsit(_innerPushData.getJsonString())){
			return;
		}
		
		obj_moreGame.SetActive(true);
		
		UITexture ui_icon = null;
		UIScrollView ui_scroll = null;
		UIButton bg_button = null;
		if(obj_moreGame.transform.FindChild("icon")){
			ui_icon = obj_moreGame.transform.FindChild("icon").GetComponent<UITexture>();
		}
		
		if(obj_moreGame.transform.FindChild("bg")){
			bg_button = obj_moreGame.transform.FindChild("bg").GetComponent<UIButton>();
		}
		
		if(obj_moreGame.transform.FindChild("Scroll View")){
			ui_scroll = obj_moreGame.transform.FindChild("Scroll View").GetComponent<UIScrollView>();
		}
		
		if(ui_scroll){
			if(ui_scroll.transform.FindChild("Label_info")){
				animationLabel1 = ui_scroll.transform.FindChild("Label_info").GetComponent<UILabel>();
			}
			if(ui_scroll.transform.FindChild("Label_info2")){
				animationLabel2 = ui_scroll.transform.FindChild("Label_info2").GetComponent<UILabel>();
			}
		}
		
		if(ui_icon){
			StartCoroutine(loadImage(ui_icon, _innerPushData.icon_image_path));
		}
		
		if(bg_button){
			UIEventListener.Get(bg_button.gameObject).onClick = innerPushGameClick;
			bg_button.isEnabled = true;
		}
		
		if(animationLabel1){
			animationLabel1.text = _innerPushData.title;
		}
		if(animationLabel2){
			animationLabel2.text = _innerPushData.subtitle;
		}
		
		// Both labels are needed for the ticker. The GameObject names "1" and "2" act as state
		// markers. Label 1 starts in view and moves up 55 units to startAnimationPos. Label 2
		// starts 55 units below and rises into view, so the two texts take turns.
		if(animationLabel1 && animationLabel2){
			animationLabel1.gameObject.name = "1";
			animationLabel2.gameObject.name = "2";
			showAnimationPos = animationLabel1.transform.localPosition;
			startAnimationPos = new Vector3(showAnimationPos.x, showAnimationPos.y + 55, showAnimationPos.z);
			endAnimationPos = new Vector3(showAnimationPos.x, showAnimationPos.y - 55, showAnimationPos.z);
			
			animationLabel1.transform.localPosition = showAnimationPos;
			animationLabel2.transform.localPosition = startAnimationPos;
			resetLabelAnimation(animationLabel1, showAnimationPos, startAnimationPos);
			resetLabelAnimation(animationLabel2, endAnimationPos, showAnimationPos);
		}
	}
	
	/// <summary>
	/// On finish, a label named "1" (just left upward) is renamed "2" and rises from below into
	/// view. A label named "2" (just arrived) is renamed "1" and leaves upward. This repeats
	/// without end.
	/// </summary>
	private void onAnimationFinish1(){
		Vector3 beginPos = Vector3.zero;
		Vector3 endPos = Vector3.zero;
		switch (animationLabel1.gameObject.name ) {
		case "1":
			animationLabel1.gameObject.name = "2";
			beginPos = endAnimationPos;
			endPos = showAnimationPos;
			break;
		case "2":
			animationLabel1.gameObject.name = "1";
			beginPos = showAnimationPos;
			endPos = startAnimationPos;
			break;
		}
		
		resetLabelAnimation(animationLabel1, beginPos, endPos);
	}
	
	private void onAnimationFinish2(){
		Vector3 beginPos = Vector3.zero;
		Vector3 endPos = Vector3.zero;
		switch (animationLabel2.gameObject.name ) {
		case "1":
			animationLabel2.gameObject.name = "2";
			beginPos = endAnimationPos;
			endPos = showAnimationPos;
			break;
		case "2":
			animationLabel2.gameObject.name = "1";
			beginPos = showAnimationPos;
			endPos = startAnimationPos;
			break;
		}
		
		resetLabelAnimation(animationLabel2, beginPos, endPos);
	}
	
	/// <summary>
	/// Destroys any existing TweenPosition before adding a new one, so only one tween and one
	/// finish callback are active per label. Each step waits 2 s and then moves for 0.5 s. Its
	/// onFinished starts the next step through the matching onAnimationFinish method.
	/// </summary>
	private void resetLabelAnimation(UILabel aniLabel, Vector3 begainPos, Vector3 endPos)
	{
		
		TweenPosition tween = aniLabel.GetComponent<TweenPosition> ();
		if (tween) {
			Destroy (tween);
		}
		
		tween = aniLabel.gameObject.AddComponent<TweenPosition> ();
		tween.from = begainPos;
		tween.to = endPos;
		tween.duration = 0.5f;
		tween.delay = 2.0f;
		if (aniLabel == animationLabel1) {
			EventDelegate.Add (tween.onFinished, onAnimationFinish1);
		} else {
			EventDelegate.Add (tween.onFinished, onAnimationFinish2);
		}
		tween.style = UITweener.Style.Once;
		tween.PlayForward ();
	}
	
	private IEnumerator loadImage(UITexture ui_texture, string imagePath){
		WWW www = new WWW ("file://" + imagePath);
		
		yield return www;
		
		if (www != null && string.IsNullOrEmpty (www.error)) {
			ui_texture.mainTexture = www.texture;
		}
	}
	
	private void innerPushGameClick(GameObject obj)
	{
		DeviceHelper.clickResultInnerCard (_innerPushData.getJsonString ());
	}

    /// <summary>
    /// Toggles whether the daily-total label is visible.
    /// </summary>
    public void onClickLimitInfoBtn()
    {
		if(m_labelInfoGather != null)
		{
			m_labelInfoGather.gameObject.SetActive(!m_labelInfoGather.gameObject.activeSelf);
		}
    }

	/// <summary>
	/// Ticker positions. The start position is 55 units above the shown position and the end
	/// position is 55 units below it. They are set in initMoreGameUI.
	/// </summary>
	private Vector3 showAnimationPos;
	private Vector3 startAnimationPos;
	private Vector3 endAnimationPos;
	private UILabel animationLabel1;
	private UILabel animationLabel2;	
	
	public GameObject gold_node;
	public GameObject diamond_node;
	/// <summary>
	/// Both are set in showUI. nowscore is the final score used for the best-score records.
	/// </summary>
	private int initscore;
	private int nowscore;
	
	public UILabel m_labelRewardTips;/// 船体瓜分到金币描述相关
	
	public UIButton m_btnInfo;
	public UIButton m_btnMaxInfo;
	public UILabel m_labelInfoGather;


	public UILabel m_labelMaxNum;
	public UILabel m_labelMax;
	
	public UILabel m_labelInfo;
	public UILabel m_labelOverLimit;
	
	
	
	private static Dictionary<string, int> hy = null;
	private static Dictionary<string, int> hz = null;
	 
}
