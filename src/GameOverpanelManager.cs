/*
 * Builds and runs the end-of-game results screen. Start reads the final score and derives a
 * per-round base score from the online and arena multipliers. It then updates per-arena game
 * counts, best scores and unlock flags in UserDataManager, and fills the labels through initUI,
 * initRewardUI and initMoreGameUI. The button handlers leave the screen for the start UI, begin
 * another round, open the skin or share panels, or join a 5v5 team. switchType picks between the
 * normal layout and a 5v5 layout, where a one-second repeating countdown joins the team
 * automatically. A cross-promotion card, when shown, loops its two text labels with chained
 * position tweens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// NGUI panel behaviour; the public widgets are wired in the scene, and most optional ones are
/// null-checked before use.
/// </summary>
public class GameOverpanelManager : MonoBehaviour
{
    public UILabel title;
    public UILabel Label_score;
    public UILabel score;

    public UILabel onlineLabel;
    public UILabel online;
    public UILabel Label_finalscore;
    public UILabel finalscore;
    public UILabel tips;
    public UIButton button_return;
    public UIButton button_again;
    public UIButton button_skin;
    public UIButton button_match;

    public UILabel Label_return;
    public UILabel Label_again;

    public UILabel rewardLabel;
    public UILabel reward;

    public UILabel label_coundown;
    public UILabel label_time;

    public UISprite rewardBG;
    public UISprite rewardSprite;

    /// <summary>
    /// Parsed cross-promotion data, filled by initMoreGameUI and read again when the card is
    /// clicked.
    /// </summary>
    private innerPushGameData _innerPushData;

    /// <summary>
    /// Resting position of the scrolling labels; the start and end positions sit 55 units above and
    /// below it.
    /// </summary>
    private Vector3 showAnimationPos;
    private Vector3 startAnimationPos;
    private Vector3 endAnimationPos;
    /// <summary>
    /// The two labels that take turns scrolling on the cross-promotion card; each one's GameObject
    /// name ("1" or "2") records its next tween leg.
    /// </summary>
    private UILabel animationLabel1;
    private UILabel animationLabel2;

    //是否能领取金币奖励要提示玩家（1： 金币领取达上限，但开启主线任务可领取更多。2：开启主线任务可领取更多）
    public UILabel m_labelRewardTips;
    //有奖励时的文字信息
    public UIButton m_btnInfo;
    //领取达上限时的文字信息
    public UIButton m_btnMaxInfo;
    //今日获得
    public UILabel m_labelInfoGather;
    //今日累计金币
    public UILabel m_labelMaxNum;
    //1800 累计金币达到1800后停止获得（文字）
    public UILabel m_labelMax;
    //点击 i 之后的消息
    public UILabel m_labelInfo;
    //获得的金币数数字换成的插图
    public UISprite m_sprGoldIcon;
    public UISprite m_sprDiamondIcon;
    public UISprite m_sprGoldUpIcon;
    public UILabel m_labelOverLimit;

    /// <summary>
    /// Score shown as "score": the final score divided by the online and arena multipliers in
    /// Start, with integer division.
    /// </summary>
    private int initscore = 0;

    /// <summary>
    /// Final score as stored in UserDataManager; shown as the final score and compared with the
    /// per-arena best scores.
    /// </summary>
    private int nowscore = 0;
    private int rewardMaxNum = 3000;

    public GameObject lihua;

    /// <summary>
    /// Seconds left on the 5v5 auto-join countdown, decremented once per invokeCountDown tick.
    /// </summary>
    private int time = 5;

    public UIButton m_btnShare;
    /// <summary>
    /// Opens the share panel and tags it to share the score; nothing happens if the panel or its
    /// component cannot be created.
    /// </summary>
    public void onClickShare() {
        UIClass ui = UIManager.CreateUI(UIType.UI_SharePanel);
        if (ui != null) {
            UISharePanel panel = ui.obj.GetComponent<UISharePanel>();
            if (panel) {
                panel.ShareContentType = SHARE_CONTENT_TYPE.SHARE_CONTENT_TYPE_SCORE;
            }
        }
    }

    /// <summary>
    /// Entry point: everything the result screen shows and records is done here, once, when the
    /// panel starts.
    /// </summary>
    void Start()
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.SHOW_BILL_INTERFACE);

        if (Singleton<GameValues>.Instance.OnNet == false)
        {
            // Offline rounds record the current level through setABTestOneDayMaxLevel; online
            // rounds skip this.
            Singleton<NativeDataManager>.Instance.setABTestOneDayMaxLevel(Singleton<LevelManager>.Instance.getLevel());
        }

        // Worked example: final score 1200 online with onNetTimes 2 and arena times 3 gives 1200 /
        // 2 = 600, then 600 / 3 = 200 as the base score; any remainder is dropped at each step.
        nowscore = Singleton<UserDataManager>.Instance.getFinalScore();
        initscore = nowscore;
        if (Singleton<GameValues>.Instance.OnNet)
        {
            initscore /= Singleton<AgeManager>.Instance.onNetTimes;
        }
        initscore /= Singleton<AgeManager>.Instance.getArenaTimes();

        // Counts the game against the current arena and saves at once, before initUI writes any
        // new best score.
        Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].gameNumber++;
        Singleton<UserDataManager>.Instance.SaveArenaData();

        initUI();
        // The beat counts from the round go into ConditionManager before the arena unlock and skin
        // checks below, which also run through ConditionManager.
        Singleton<ConditionManager>.Instance.onLineBeatNum = Singleton<TempNetData>.Instance.fightNum;
        Singleton<ConditionManager>.Instance.onLineAboveMeBeatNum = Singleton<TempNetData>.Instance.topFightNum;

        // eLow is not checked here; only the three higher arenas can be unlocked from this screen.
        checkArena(EArenaType.eHeigh);
        checkArena(EArenaType.eHot);
        checkArena(EArenaType.eDark);
        Singleton<ConditionManager>.Instance.checkSkinIsUnlock();

        // Reporting runs after the unlock checks, and report only fires for arenas that
        // getArenaUnlock treats as unlocked.
        report(EArenaType.eHeigh);
        report(EArenaType.eHot);
        report(EArenaType.eDark);
        // Marks the network game state as finished, so it no longer reads as an active match.
        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Node;

        // The match and skin buttons are bound in code, while the other buttons call their public
        // handlers directly.
        UIEventListener.Get(button_match.gameObject).onClick = ButtonMatch;
        UIEventListener.Get(button_skin.gameObject).onClick = OnSkinButton;

        // During guide step four the screen is cut down to the return button alone, and the guide
        // step is reported. The end-of-game ad check only runs outside that step.
        if (Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth)
        {
            button_again.gameObject.SetActive(false);
            button_skin.gameObject.SetActive(false);
            button_return.transform.localPosition = new Vector3(340, -160, 0);
            LorvelixUtils.reportNewUserGuide(6,(byte)Singleton<LevelManager>.Instance.getLevel());
        }
        else
        {
            Singleton<AdsManager>.Instance.endGameAndCheckInsert();
        }
    }

    /// <summary>
    /// Sends a one-time analytics event per arena. It needs the arena to be unlocked and its report
    /// flag still unset, and it sets the flag right after sending so later games skip it.
    /// </summary>
    private void report(EArenaType type)
    {
        if (Singleton<NativeDataManager>.Instance.getArena20161115Report(type) == false && Singleton<UserDataManager>.Instance.getArenaUnlock(type))
        {
            // The event label joins a stored value with the arena index, e.g. value "A" and arena
            // index 2 give "A_2".
            string flag = Singleton<NativeDataManager>.Instance.getArena20161115() + "_" + (int)type;

            UmengUtils.m_builder.SendMessageByID(GAEventType.ARENANEWGAMER, flag);
            Singleton<NativeDataManager>.Instance.setArena20161115Report(type);
        }
    }
    /// <summary>
    /// For a still-locked arena, asks ConditionManager whether its unlock condition is now met. If
    /// so, sends the matching unlock analytics event, then sets and saves the unlock flag, so the
    /// event fires once per arena.
    /// </summary>
    private void checkArena(EArenaType type)
    {
        if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)type].unlock == false)
        {
            bool state = Singleton<ConditionManager>.Instance.checkUnlockTheArena(type);
            if (state)
            {
                if (type == EArenaType.eHeigh)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_high_arena);
                }
                else if (type == EArenaType.eHot)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_hot_arena);
                }
                else if (type == EArenaType.eDark)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_dark_arena);
                }
                // Any arena type without its own branch above is still unlocked and saved; it just
                // sends no event.
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)type].unlock = true;
                Singleton<UserDataManager>.Instance.SaveArenaData();
            }
        }
    }

    //----------------------initUI-------------------//

    void initUI()
    {
        // The share button is shown only on the two channels listed; on any other channel it is
        // hidden.
        if (m_btnShare != null) {
            m_btnShare.gameObject.SetActive(UmengUtils.m_channel == ChannelType.TapTap || UmengUtils.m_channel == ChannelType.Ios);
        }

		title.text = Singleton<LanguageManager>.Instance.getLanguageByTID("game_over");
		Label_score.text = Singleton<LanguageManager>.Instance.getLanguageByTID("score");
		Label_finalscore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("finalscore");

        // The base score and the final score are shown side by side; the online label shows the
        // multiplier, e.g. "X2", or "X1" offline.
        score.text = initscore.ToString();
        finalscore.text = nowscore.ToString();

        onlineLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<GameValues>.Instance.OnNet ? "online" : "offline");
        online.text = Singleton<GameValues>.Instance.OnNet ? "X" + Singleton<AgeManager>.Instance.onNetTimes.ToString() : "X1";

		// Reward UI is built before the best scores are saved and before the promotion card is set
		// up.
		initRewardUI();
        // Multiplying and then dividing by 100 leaves the final score unchanged; it is used as is
        // for the percentile lookup.
        int beatscore =  nowscore*100/100;
        Debugger.Log("beatscore="+beatscore);
		// Default ratio for when no band matches: an empty list, or a score below the first
		// threshold.
		string beatstr = "1%";
        List<BeatData> beatlist = Singleton<GameValues>.Instance.m_beatList;
        // The beat list is read as ascending score thresholds. An entry matches when the score is
        // between its threshold and the next one, both ends included, and the last entry matches
        // any score at or above it. Example with thresholds 0, 500 and 1000: 700 picks the 500
        // entry, exactly 1000 also picks the 500 entry because the earlier band wins, and 1500
        // picks the 1000 entry.
        for(int i=0;i<beatlist.Count;i++){
            if (i == beatlist.Count - 1){
                if (beatscore >= beatlist[i].score){
					beatstr = beatlist[i].ratio;
                    break;
                }

            }else if (beatscore >= beatlist[i].score && beatscore <= beatlist[i + 1].score){
				beatstr = beatlist[i].ratio;
                break;
            }
        }

		string tipsstr = Singleton<LanguageManager>.Instance.getLanguageByTID("beat_global");
        // The localized "beat_global" text holds a format slot that receives the chosen ratio
        // string.
        tipsstr = string.Format(tipsstr,beatstr);
		tips.text = tipsstr;

		Label_return.text = Singleton<LanguageManager>.Instance.getLanguageByTID("home");
		Label_again.text = Singleton<LanguageManager>.Instance.getLanguageByTID("restart");

        // Keeps separate best scores for online and offline play per arena, and saves only when
        // the new score is strictly higher.
        if(Singleton<GameValues>.Instance.OnNet){
            if(nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore){
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = nowscore;
                Singleton<UserDataManager>.Instance.SaveArenaData();
            }
        }else{
            if (nowscore > Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore)
            {
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore = nowscore;
                Singleton<UserDataManager>.Instance.SaveArenaData();
            }
        }

        initMoreGameUI();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Return-to-home handler. It ends guide step four if active and clears the pending battle
    /// reward.
    /// </summary>
    public void OnButtonReturn()
    {
        if(Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth){
            Singleton<GuideManager>.Instance.guideStep = eGuideStep.None;
            LorvelixUtils.reportNewUserGuide(7, 0);
        }
        Singleton<BattleManager>.Instance.resetReward();
        Singleton<AudioManager>.Instance.playButton();
        // An online team battle outside limited mode first asks for confirmation. Only button 1 in
        // the tips panel leaves: it clears team state and goes to the start UI, and any other
        // button keeps the player on this screen.
        if (Singleton<GameValues>.Instance.OnNet && Singleton<GameValues>.Instance.TeamBattle && !GameLogic.ModeManager.getModeLimited())
        {
            UIClass ui = UIManager.CreateUI(UIType.UI_TeamSelectTips);
            if (ui != null)
            {
                TeamTipsSelected panel = ui.obj.GetComponent<TeamTipsSelected>();
                if (panel)
                {
                    panel.setTips(3);
                    panel.setButtonCallback((mode, button) =>
                    {
                        if (button == 1)
                        { //确认离开
                            UIManager.PopAll();
                            UIManager.CreateUI(UIType.UI_Start);
                            Singleton<GameValues>.Instance.TeamBattle = false;
                            Singleton<TeamManager>.Instance.reset();
                            Singleton<GameValues>.Instance.TeamBattle = false;
                            Singleton<AdsManager>.Instance.showOpenScreenAds(2);
                        }
                    });
                }
            }
        }
        else
        {
            // Plain path: clears the weak-network flag, closes every UI, opens the start UI and
            // asks for the open-screen ad with argument 2.
            Singleton<CommonHttpManager>.Instance.isShowWeakNet = false;
            UIManager.PopAll();
            UIManager.CreateUI(UIType.UI_Start);
            Singleton<AdsManager>.Instance.showOpenScreenAds(2);
        }
    }

    //皮肤按钮
    public void OnSkinButton(GameObject obj)
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_BILL_HERO_BUTTON);
        Singleton<AudioManager>.Instance.playButton();
        UIClass ui = UIManager.CreateUI(UIType.UI_ChooseSkinPanel);
        
        if (ui != null) {
            ChooseSkinPanelManager panel = ui.obj.GetComponent<ChooseSkinPanelManager>();
            panel.setNewHeroInfo(null);
        }
    }

    /// <summary>
    /// Play-again handler. It clears the pending reward and logs an analytics event keyed by
    /// online/offline and arena.
    /// </summary>
    public void OnButtonAgain()
    {
        Singleton<BattleManager>.Instance.resetReward();
        Singleton<AudioManager>.Instance.playButton();
        if (Singleton<GameValues>.Instance.OnNet)
        {
            if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eLow)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Online_low_arena_count_key);
            }
            else if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHeigh)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Online_high_arena_count_key);
            }
            else if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Online_hot_arena_count_key);
            }
            else if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eDark)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Online_dark_arena_count_key);
            }

            // Online: a solo player registers again with the stored nickname, and a team battle
            // restarts through TeamManager with true.
            if (!Singleton<GameValues>.Instance.TeamBattle)
            {
                Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);
            }
            else
            {
                Singleton<TeamManager>.Instance.startTeamBattle(true);
            }
        }
        else
        {
            if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eLow)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_low_arena_count_key);
            }
            else if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHeigh)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_high_arena_count_key);
            }
            else if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_hot_arena_count_key);
            }
            else if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eDark)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_dark_arena_count_key);
            }
            // Offline: the round is rebuilt locally. The UI is closed, a map id is picked, game
            // values and monsters are reset, and the map is built last before the quit button
            // comes back.
            UIManager.PopAll();
            Singleton<MapRandomer>.Instance.randomMapId();
            Singleton<GameValues>.Instance.playAgain();
            Singleton<MonsterManager>.Instance.MonsterInit();
            UmengUtils.m_builder.SendMessageByID(GAEventType.GAMENUMBER);
            Singleton<MapRandomer>.Instance.randomMap();
            if (Singleton<GameValues>.Instance.quitGameBtn != null)
            {
                Singleton<GameValues>.Instance.quitGameBtn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Toggles the "today gathered" label on each press of the info button.
    /// </summary>
    public void onClickLimitInfoBtn()
    {
        if (m_labelInfoGather != null)
        {
            m_labelInfoGather.gameObject.SetActive(!m_labelInfoGather.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Fills the reward area from BattleManager. With a reward it shows either a gift-box result or
    /// the plain battle coin reward, plus the daily total, the cap and over-limit notices. Without
    /// one it hides the reward widgets and shows the no-reward tip.
    /// </summary>
    private void initRewardUI()
    {
        if (Singleton<BattleManager>.Instance.GetReward)
        {
            if (rewardLabel != null)
            {
                rewardLabel.gameObject.SetActive(true);
                rewardLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Golden");
            }

            if (m_btnInfo != null)
            {
                // The info button shows only while the daily limit is not reached; m_btnMaxInfo
                // below is its opposite.
                m_btnInfo.gameObject.SetActive(!Singleton<BattleManager>.Instance.OverLimit);
            }
            if (reward != null)
            {
                reward.gameObject.SetActive(true);
                // A pending gift box replaces the plain coin reward. Type 1 pays coins and type 2
                // pays diamonds. Either way the wallet is set to the gift data's total, not
                // increased by the reward amount.
                if (Singleton<GameOverGiftManager>.Instance.mGiftBoxData != null)
                {
                    string giftReward = string.Empty;
                    if (Singleton<GameOverGiftManager>.Instance.mGiftBoxData.reward == 1)
                    {
                        // With an increase-coins card the boosted gold icon replaces the normal
                        // one.
                        bool isIncrease = Singleton<UserDataManager>.Instance.haveIncreaseGoldencoinsCard();
                        m_sprGoldUpIcon.gameObject.SetActive(isIncrease);
                        m_sprGoldIcon.gameObject.SetActive(!isIncrease);
                        giftReward = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.coinRewardNum.ToString();
                        Singleton<UserDataManager>.Instance.CoinNum = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.coinTotal;
                    }
                    else if (Singleton<GameOverGiftManager>.Instance.mGiftBoxData.reward == 2)
                    {
                        m_sprGoldIcon.gameObject.SetActive(false);
                        m_sprDiamondIcon.gameObject.SetActive(true);
                        if (m_btnInfo != null)
                        {
                            m_btnInfo.gameObject.SetActive(false);
                        }
                        // The diamond case swaps the coin label and icon for diamond ones and
                        // hides the coin info button.
                        rewardLabel.text = string.Format(Singleton<LanguageManager>.Instance.getLanguageByTID("result_reward_diamond"));
                        giftReward = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.diamondRewardNum.ToString();
                        Singleton<UserDataManager>.Instance.DiamondNum = Singleton<GameOverGiftManager>.Instance.mGiftBoxData.diamondTotal;
                        Singleton<NativeDataManager>.Instance.SetPurchaseNotEnough(false);
                    }
                    reward.text = "+" + giftReward;
                    Debugger.Log("cheng giftReward: " + giftReward + " reward: " + Singleton<GameOverGiftManager>.Instance.mGiftBoxData.reward);
                }
                else
                {
                    bool isIncrease = Singleton<UserDataManager>.Instance.haveIncreaseGoldencoinsCard();
                    m_sprGoldUpIcon.gameObject.SetActive(isIncrease);
                    m_sprGoldIcon.gameObject.SetActive(!isIncrease);
                    reward.text = "+" + Singleton<BattleManager>.Instance.RewardCoin.ToString();
                }
                // Clears the gift data after display so the next result screen falls back to the
                // plain coin reward; this happens only when the reward label exists.
                Singleton<GameOverGiftManager>.Instance.mGiftBoxData = null;
            }
			if (m_btnMaxInfo != null)
			{
                m_btnMaxInfo.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
            }

            if (m_labelOverLimit != null)
            {
                m_labelOverLimit.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
                m_labelOverLimit.text = Singleton<LanguageManager>.Instance.getLanguageByTID("goldcoins_reach_daily_max");
            }
            
            if (m_labelInfoGather != null)
            {
                m_labelInfoGather.text = Singleton<BattleManager>.Instance.TodayTotalReward.ToString();
            }
            if (m_labelMaxNum != null)
            {
                string colorHead = string.Empty;
                string colorFoot = string.Empty;
                // Owners of the break-through card see the cap wrapped in an NGUI color tag; "[-]"
                // closes the tag. Example: a cap of 3000 shows "/ [tag]3000[-]" instead of "/
                // 3000".
                if (Singleton<UserDataManager>.Instance.haveBreakThroughCard())
                {
                    colorHead = "[6FD240]";
                    colorFoot = "[-]";
                }
                m_labelMaxNum.text = "/ " + colorHead + Singleton<BattleManager>.Instance.RewardMax.ToString() + colorFoot;
            }
            if (m_labelMax != null)
            {
                m_labelMax.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_meiri_2_bs");
            }

			if (m_labelInfo)
			{
                Debugger.Log("video_refresh_time----------------------- " + Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time"));
                m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time");
            }
        }
        else
        {
            if (m_sprGoldIcon != null)
            {
                m_sprGoldIcon.gameObject.SetActive(false);
            }
            if (reward != null)
            {
                reward.gameObject.SetActive(false);
            }
            if (rewardLabel != null)
            {
                rewardLabel.gameObject.SetActive(false);
            }
            if (m_btnInfo != null)
            {
                m_btnInfo.gameObject.SetActive(false);
            }
            if (m_btnMaxInfo != null)
            {
                m_btnMaxInfo.gameObject.SetActive(false);
            }
            if (m_labelRewardTips != null)
            {
                m_labelRewardTips.gameObject.SetActive(true);
                m_labelRewardTips.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_noreward");
            }
        }
        if (m_labelInfo)
        {
            Debugger.Log("video_refresh_time----------------------- " + Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time"));
            m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time");
        }
        // When the battle data marks the last game, the flag is cleared here so it applies to this
        // one result screen.
        if (Singleton<DataPool>.Instance.battleData != null && Singleton<DataPool>.Instance.battleData.theLastOne)
        {
            if (lihua != null)
            {
            }
            Singleton<DataPool>.Instance.battleData.theLastOne = false;
            Debugger.Log("======================REM 500 REM==========================");
        }
    }

    /// <summary>
    /// Turns the again and return buttons back on and cancels any other pending call to this
    /// method.
    /// </summary>
    void reopenButton()
    {
        CancelInvoke("reopenButton");
        button_again.enabled = true;
        button_return.enabled = true;
    }

    /**
     * 切换界面类型
     */
    public void switchType(GameConfigs.GameOverType type) {
        switch (type) {
            case GameConfigs.GameOverType.GameOver:
                button_return.gameObject.SetActive(true);
                button_again.gameObject.SetActive(true);
                button_match.gameObject.SetActive(false);
                label_coundown.gameObject.SetActive(false);
                label_time.gameObject.SetActive(false);
                break;
            case GameConfigs.GameOverType.GameOver_5v5Match:
                button_return.gameObject.SetActive(false);
                button_again.gameObject.SetActive(false);
                button_skin.gameObject.SetActive(false);
                button_match.gameObject.SetActive(true);
                button_match.transform.FindChild("Label").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("enter_invitation_tips");
                label_coundown.gameObject.SetActive(true);
                label_coundown.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_5v5_quit_countdown");
                label_time.gameObject.SetActive(true);
                // Ticks every second, starting at once, until Join5v5Team cancels it.
                InvokeRepeating("invokeCountDown", 0, 1);
                break;
        }
    }

    /// <summary>
    /// Starting from 5, the first tick (at once) shows 4, and the fifth tick reaches 0 and joins
    /// instead of updating the label. The auto-join therefore lands about four seconds after the
    /// switch.
    /// </summary>
    void invokeCountDown()
    {
        time -= 1;
        if (time == 0)
        {
            Join5v5Team();
            return;
        }
        label_time.text = time.ToString();
    }

    /// <summary>
    /// Manual join from the match button; it takes the same path as the countdown ending.
    /// </summary>
    void ButtonMatch(GameObject obj)
    {
        Join5v5Team();
    }

    /// <summary>
    /// Stops the countdown first so a later tick cannot join twice. It then clears the reward,
    /// returns to the start UI and asks Team5v5Manager to join the stored team and user ids.
    /// </summary>
    void Join5v5Team()
    {
        CancelInvoke("invokeCountDown");
        Singleton<BattleManager>.Instance.resetReward();
        UIManager.PopAll();
        UIManager.CreateUI(UIType.UI_Start);
        // On failure, known error codes show a one-time localized tip, and any other code is only
        // logged. The tip sits 2/10 of the screen height above centre, e.g. a height of 1280 gives
        // 256.
        Singleton<Team5v5Manager>.Instance.joinTeam(Singleton<Team5v5Manager>.Instance.m_strFromTeamId, Singleton<Team5v5Manager>.Instance.m_strFromUserId, (bSuccess, code) => {
            if (!bSuccess) {
                switch (code) {
                    case Team5v5Manager.ERROR_CODE.ERROR_CODE_TeamID_error:
                    case Team5v5Manager.ERROR_CODE.ERROR_CODE_USER_ERROR:
                        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_error"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                        break;
                    case Team5v5Manager.ERROR_CODE.ERROR_CODE_Team_full:
                        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_full"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                        break;
                    case Team5v5Manager.ERROR_CODE.ERROR_CODE_IN_GAME:
                        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_start_game_tips"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                        break;
                    case Team5v5Manager.ERROR_CODE.ERROR_CODE_TEAM_PAIRING:
                        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_matching_tips"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                        break;
                    default:
                        break;
                }
                Debugger.Log("jointeam fail, code is " + code);
            }
        });
    }

    public GameObject obj_moreGame;

    /// <summary>
    /// Sets up the optional cross-promotion card. The CN channel hides it at once. Otherwise it
    /// stops quietly when the device or InnerPushManager disallows it, the data fails to parse, or
    /// the promoted app is already installed. Missing child widgets are skipped one by one.
    /// </summary>
    void initMoreGameUI() {

        #region 渠道区分
        if (UmengUtils.m_channel == ChannelType.CN){
            obj_moreGame.SetActive(false);
            return;
        }
        #endregion

        if (!DeviceHelper.canShowResultInnerCard() || obj_moreGame == null || !Singleton<InnerPushManager>.Instance.isCanShowResultInnerPush())
        {
            return;
        }

        string result = DeviceHelper.getResultInnerCardData();
        // The card data comes from DeviceHelper as a JSON string and is mapped into
        // innerPushGameData with LitJson.
        _innerPushData = LitJson.JsonMapper.ToObject<innerPushGameData>(result);
        if (_innerPushData == null)
        {
            return;
        }

        if (DeviceHelper.isAppExsit(_innerPushData.pkg_name) || DeviceHelper.isApplicationExsit(_innerPushData.getJsonString()))
        {
            return;
        }

        obj_moreGame.SetActive(true);

        UITexture ui_icon = null;
        UIScrollView scrollView = null; ;
        UIButton btn_bg = null;

        // Child widgets are found by name under the card; any that are missing stay null and their
        // setup is skipped below.
        if (obj_moreGame.transform.FindChild("icon"))
        {
            ui_icon = obj_moreGame.transform.FindChild("icon").GetComponent<UITexture>();
        }
        if (obj_moreGame.transform.FindChild("bg"))
        {
            btn_bg = obj_moreGame.transform.FindChild("bg").GetComponent<UIButton>();
        }
        if (obj_moreGame.transform.FindChild("Scroll View"))
        {
            scrollView = obj_moreGame.transform.FindChild("Scroll View").GetComponent<UIScrollView>();
        }
        if (scrollView)
        {
            if (scrollView.transform.FindChild("Label_info"))
            {
                animationLabel1 = scrollView.transform.FindChild("Label_info").GetComponent<UILabel>();
            }
            if (scrollView.transform.FindChild("Label_info2"))
            {
                animationLabel2 = scrollView.transform.FindChild("Label_info2").GetComponent<UILabel>();
            }
        }
        if (ui_icon)
        {
            StartCoroutine(loadImage(ui_icon, _innerPushData.icon_image_path));
        }
        if (btn_bg)
        {
            UIEventListener.Get(btn_bg.gameObject).onClick = innerPushGameClick;
            btn_bg.isEnabled = true;
        }
        if (animationLabel1)
        {
            animationLabel1.text = _innerPushData.title;
        }
        if (animationLabel2)
        {
            animationLabel2.text = _innerPushData.subtitle;
        }
        // The loop only starts when both labels exist. Label 1 starts on show, tweening up to
        // start, while label 2 tweens from end up to show, so one label leaves as the other
        // enters.
        if (animationLabel1 && animationLabel2)
        {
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
    /// Runs when label 1 finishes a leg. Its name swaps between "1" and "2": "1" means it just left
    /// upward, so it next rises from below into view, and "2" means it just arrived, so it next
    /// leaves upward.
    /// </summary>
    void onAnimationFinish1()
    {
        Vector3 beginPos = Vector3.zero;
        Vector3 endPos = Vector3.zero;
        switch (animationLabel1.gameObject.name)
        {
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
    /// <summary>
    /// Same state machine as onAnimationFinish1, applied to label 2, so the two labels stay in
    /// opposite phases.
    /// </summary>
    void onAnimationFinish2()
    {
        Vector3 beginPos = Vector3.zero;
        Vector3 endPos = Vector3.zero;
        switch (animationLabel2.gameObject.name)
        {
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
    /// Replaces the label's TweenPosition with a fresh one, so each leg has one finish callback
    /// that leads to the next leg. Each leg waits 2 seconds, moves for 0.5 seconds and plays once.
    /// </summary>
    void resetLabelAnimation(UILabel aniLabel, Vector3 begainPos, Vector3 endPos)
    {
        TweenPosition posAni = aniLabel.GetComponent<TweenPosition>();
        if (posAni)
        {
            Destroy(posAni);
        }
        posAni = aniLabel.gameObject.AddComponent<TweenPosition>();
        posAni.from = begainPos;
        posAni.to = endPos;
        posAni.duration = 0.5f;
        posAni.delay = 2;
        // The finish handler is chosen by label, so each label only ever drives its own next leg.
        if (aniLabel == animationLabel1)
        {
            EventDelegate.Add(posAni.onFinished, onAnimationFinish1);
        }
        else
        {
            EventDelegate.Add(posAni.onFinished, onAnimationFinish2);
        }
        posAni.style = UITweener.Style.Once;
        posAni.PlayForward();
    }

    /// <summary>
    /// Loads the promotion icon from a local file path; the texture is assigned only when the load
    /// reports no error.
    /// </summary>
    IEnumerator loadImage(UITexture ui_texture, string imagePath)
    {
        WWW www = new WWW("file://" + imagePath);
        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            ui_texture.mainTexture = www.texture;
        }
    }

    /// <summary>
    /// Passes the parsed promotion data, serialized back to JSON, to DeviceHelper when the card
    /// background is clicked.
    /// </summary>
    void innerPushGameClick(GameObject obj)
    {
        DeviceHelper.clickResultInnerCard(_innerPushData.getJsonString());
    }
}
