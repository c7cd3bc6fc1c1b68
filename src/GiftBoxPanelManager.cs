/*
 * Drives the end-of-match gift box panel. Start finds its child widgets by fixed paths and fills
 * the best-score or rank banner according to the game mode. Half a second later, showVideoButton
 * wires the box and video buttons. Opening the box, directly or after a rewarded video completes,
 * calls GameOverGiftManager.loadGiftBox; OnGiftBoxCallBack then plays the open animation, shows
 * the coin or diamond amount, lowers the daily counters and reports the reward. isRequestGift
 * blocks overlapping box requests and isVideoGift marks the in-flight request as the doubled one.
 * Leaving pops this UI and opens the over panel for the current mode.
 */
using UnityEngine;


/// <summary>
/// Must sit on the panel root: Start reaches every widget through fixed child names, so renaming or
/// moving a child in the prefab makes Start throw a null reference.
/// </summary>
public class GiftBoxPanelManager : MonoBehaviour 
{
	// transform
	private GameObject mCommonBox;
	/// <summary>
	/// Shown in place of the common box only when init5v5 finds the player was the 5v5 MVP;
	/// openGiftBox animates whichever of the two is in use.
	/// </summary>
	private GameObject mMvpBox;
	private GameObject mVedioBtn;
	/// <summary>
	/// coin1 and gem1 are the reward icons used with the common box, coin2 and gem2 those used with
	/// the MVP box; the one-player branch only ever uses the first pair.
	/// </summary>
	private GameObject coin1;
	private GameObject coin2;
	private GameObject gem1;
	private GameObject gem2;

	/// <summary>
	/// Open effect, switched on by openGiftBox together with the box animation.
	/// </summary>
	private GameObject fx_open;

	/// <summary>
	/// Each number container has a Number label child and an Animation that showCoinGiftNum or
	/// showDiamondGiftNum plays.
	/// </summary>
	private GameObject coin_num;
	private GameObject gem_num;
	private UILabel coinText;
	private UILabel diamondText;

    /// <summary>
    /// Shows the scaled best score or, in battle royale, the rank; it is hidden for a lucky
    /// random-probability chest.
    /// </summary>
    private UILabel labelMaxScore;
    private UILabel maxScoreTips1;
    private UILabel maxScoreTips2;

	/// <summary>
	/// Both banner halves are always recoloured together, for the lucky chest and for the
	/// battle-royale rank.
	/// </summary>
	private UISprite titlebgRight;
	private UISprite titlebgLeft;

	/// <summary>
	/// Hidden once a box opens successfully; reshown on no network, on the daily limit and on a
	/// failed request.
	/// </summary>
	private GameObject closeButton;

	private GameObject boxContainer;

	/// <summary>
	/// Hidden while a box request or video is in progress, and always hidden in 5v5.
	/// </summary>
	private GameObject bestScore;

	private UILabel PlayLabel;

	/// <summary>
	/// Assigned in the inspector rather than found in Start; showGetRewardBtn reveals it 2.2
	/// seconds after a successful open.
	/// </summary>
	public UIButton m_btnGetReward;
	public UILabel m_labelGetReward;

	// is mvp
	private bool mIsMvp = false;
	// video box
	private bool isVideoGift = false;
	/// <summary>
	/// Re-entry guard: set when a box request starts, so further clicks on the box are ignored
	/// until a failure releases it or the panel moves to the one-player or 5v5 over panel.
	/// </summary>
	private bool isRequestGift = false;
    /// <summary>
    /// Mode code sent with analytics events: 1 for the one-player unlimited modes, 2 for 5v5 and 9
    /// for battle royale. Start leaves it at 0 for any other mode.
    /// </summary>
    private int mGameType;
    private bool isVideoCurrent = false;

    void Start()
    {
		boxContainer = transform.FindChild ("boxContainer").gameObject;

		// Close is wired at once, unlike the box and video buttons, which get their handlers in
		// showVideoButton.
		closeButton = transform.FindChild ("returnContainer").FindChild("Return").gameObject;
		UIEventListener.Get(closeButton).onClick = OnCloseClick;

		mCommonBox = boxContainer.transform.FindChild("box").FindChild("box1").gameObject;
		mMvpBox = boxContainer.transform.FindChild("box").FindChild("box2").gameObject;

		mVedioBtn = boxContainer.transform.FindChild("scaleContainer").FindChild("Button_Play").gameObject;
        PlayLabel = mVedioBtn.transform.FindChild("PlayLabel").GetComponent<UILabel>();
        PlayLabel.text = LanguageManager.Instance.getLanguageByTID(("firstpay_dubble_reward"));
		coin1 = boxContainer.transform.FindChild ("coin1").gameObject;
		coin2 = boxContainer.transform.FindChild ("coin2").gameObject;
		gem1 = boxContainer.transform.FindChild ("gem1").gameObject;
		gem2 = boxContainer.transform.FindChild ("gem2").gameObject;
		fx_open = boxContainer.transform.FindChild ("fx_open").gameObject;



		coin_num = boxContainer.transform.FindChild ("coin_num").gameObject;
		coinText = coin_num.transform.FindChild ("Number").GetComponent<UILabel>();
		gem_num = boxContainer.transform.FindChild ("gem_num").gameObject;
		diamondText = gem_num.transform.FindChild ("Number").GetComponent<UILabel>();

		bestScore = boxContainer.transform.Find ("scaleContainer/BestScore").gameObject;
		labelMaxScore = boxContainer.transform.Find ("scaleContainer/BestScore/score_Label").GetComponent<UILabel> ();
        // The stored final score is divided by the arena multiplier, and first by the online
        // multiplier when online. For example, a stored 1200 with onNetTimes 2 and arena times 3
        // shows 1200/2/3 = 200; integer division drops remainders.
        int nowBestScore = Singleton<UserDataManager>.Instance.getFinalScore();
        if(Singleton<GameValues>.Instance.OnNet)
            nowBestScore /= Singleton<AgeManager>.Instance.onNetTimes;

        nowBestScore /= Singleton<AgeManager>.Instance.getArenaTimes();
        labelMaxScore.text = nowBestScore.ToString();

        maxScoreTips1 = boxContainer.transform.Find ("scaleContainer/BestScore/title_Label").GetComponent<UILabel> ();
		maxScoreTips2 = boxContainer.transform.Find ("scaleContainer/BestScore/info_Label").GetComponent<UILabel> ();
		titlebgRight = bestScore.transform.FindChild ("title_bg").GetComponent<UISprite>();
		titlebgLeft = bestScore.transform.FindChild ("title_bg (1)").GetComponent<UISprite>();

		// A lucky chest restyles the banner: both halves recoloured, larger super-luck text
		// shifted 67 units right and resized to 280 by 60, and the score number hidden.
		if(Singleton<GameOverGiftManager>.Instance.isRandomProbability)
        {
            if (bestScore)
            {
                if (titlebgRight)
                {
                    titlebgRight.color = new Color(97f / 255f, 169f / 255f, 81f / 255f, 1f);
                }
                if (titlebgLeft)
                {
                    titlebgLeft.color = new Color(97f / 255f, 169f / 255f, 81f / 255f, 1f);
                }
            }
            if (maxScoreTips1)
            {
                maxScoreTips1.fontSize = 40;
                maxScoreTips1.transform.localPosition = new Vector3(maxScoreTips1.transform.localPosition.x + 67f, maxScoreTips1.transform.localPosition.y, maxScoreTips1.transform.localPosition.z);
                maxScoreTips1.width = 280;
                maxScoreTips1.height = 60;
                string txt = LanguageManager.Instance.getLanguageByTID("open_chest_super_luck");
                Debugger.Log("---------------------------->txt:    "+txt);
                maxScoreTips1.text = txt;
            }
            if (labelMaxScore)
            {
                labelMaxScore.gameObject.SetActive(false);
            }

			// Cleared here, so the lucky styling applies to this one panel instance only.
			Singleton<GameOverGiftManager>.Instance.isRandomProbability = false;

			maxScoreTips2.text = LanguageManager.Instance.getLanguageByTID ("best_score_chest_desc");
        }
		else{
			maxScoreTips1.text = LanguageManager.Instance.getLanguageByTID ("best_score_today");
			maxScoreTips2.text = LanguageManager.Instance.getLanguageByTID ("best_score_chest_desc");
		}

		// Runs after the banner setup and before the mode overrides below; it only swaps in the
		// MVP box.
		init5v5 ();

		// Battle royale replaces the score text with the player's rank. Ranks 3 and better get the
		// first colour, so rank 3 uses the first and rank 4 the second; the second matches the
		// lucky-chest colour.
		if (GameLogic.ModeManager.getModeType () == EModeType.eBattleRoyale) {
			maxScoreTips1.text = LanguageManager.Instance.getLanguageByTID ("Top");
			labelMaxScore.text = Singleton<TempNetData>.Instance.EscapeRank.ToString();
			if(titlebgRight){
				titlebgRight.color = (Singleton<TempNetData>.Instance.EscapeRank <= 3) ? new Color(56f / 255f, 173f / 255f, 1f, 1f) : new Color(97f / 255f, 169f / 255f, 81f / 255f, 1f);
			}
			if(titlebgLeft){
				titlebgLeft.color = (Singleton<TempNetData>.Instance.EscapeRank <= 3) ? new Color(56f / 255f, 173f / 255f, 1f, 1f) : new Color(97f / 255f, 169f / 255f, 81f / 255f, 1f);
			}
		}

        // Sets the analytics mode code once; later events reuse it.
        if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimited || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew)
        {
            mGameType = 1;
        }
        else if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
        {
            mGameType = 2;
        }
        else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
        {
            mGameType = 9;
        }

        // Until showVideoButton runs half a second later, the box and video buttons have no
        // handler from this class.
        Invoke("showVideoButton", 0.5f);
    }

	/// <summary>
	/// mIsMvp is set only here, so outside 5v5 it stays false and the common box stays in use.
	/// </summary>
	private void init5v5()
	{
		if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
		{
			mIsMvp = Singleton<GameOverGiftManager>.Instance.is5V5Mvp();
			if(mIsMvp)
			{
				mCommonBox.SetActive(false);
				mMvpBox.SetActive(true);
			}
		}
	}

    /// <summary>
    /// On the CN channel the video button is hidden, and the method returns before any banner or ad
    /// report. Otherwise the button shows only while the daily video-box count is above zero, and
    /// that case reports code 4 for the current scene.
    /// </summary>
    void showVideoButton()
    {
        // listener
        UIEventListener.Get(boxContainer.transform.FindChild("button").gameObject).onClick = OnGiftBoxClick;
        UIEventListener.Get(mVedioBtn).onClick = OnVedioClick;
        if (UmengUtils.m_channel == ChannelType.CN)
        {
            mVedioBtn.SetActive(false);
            return;
        }
		// The banner is shown in both branches; only the video button depends on the count.
		if (Singleton<NativeDataManager>.Instance.GetGiftBoxCountsVideoDay () <= 0) 
		{
			mVedioBtn.SetActive (false);
			bestScore.SetActive(true);
        }  
		else
		{

            mVedioBtn.SetActive(true);
			bestScore.SetActive(true);
            // Each ad report here and below picks its scene the same way: online splits into 5v5,
            // battle royale and the rest, and offline uses a single scene.
            if (Singleton<GameValues>.Instance.OnNet)
            {
				if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
				{
					LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_5V5_VIDEO, 4);
				}
                else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ROYALE_RESULT_DOUBLE, 4);
                }
                else
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_ONLINE_VIDEO, 4);
                }
            }
            else
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_OFFLINE_VIDEO, 4);
            }
		}
		// 5v5 never shows the best-score banner, which overrides the activation just above.
		if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
		{
			bestScore.SetActive(false);
		}

		// Code 1 is reported only when AdsManager says a video can be shown now, whether or not
		// the button itself is visible.
		if (Singleton<AdsManager>.Instance.loginVideoIsCanShow())
        {
            if (Singleton<GameValues>.Instance.OnNet)
            {
				if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
				{
					LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_5V5_VIDEO, 1);
				}
                else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ROYALE_RESULT_DOUBLE, 1);
                }
                else
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_ONLINE_VIDEO, 1);
                }
            }
            else
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_OFFLINE_VIDEO, 1);
            }
        }
    }
		
	// 关闭
	private void OnCloseClick(GameObject obj)
	{
		// Drops the cached gift box data before leaving. For a mode outside the three handled, the
		// data is cleared but the panel stays open.
		Singleton<GameOverGiftManager>.Instance.mGiftBoxData = null;
		EModeType mode = GameLogic.ModeManager.getModeType ();
		if (mode == EModeType.eOneUnlimited || mode == EModeType.eOneUnlimitedNew || mode == EModeType.eOneUnlimitedRoomNew)
        {
			GoGameOverPanel();
        }
        else if (mode == EModeType.e5V5Limited)
        {
			GoTeam5v5OverPanel();
        }
        else if (mode == EModeType.eBattleRoyale)
        {
			GameConfigs.GoBattleRoyaleOverPanel();
        }
	}

	// 开宝箱
	private void OnGiftBoxClick(GameObject obj)
	{
        // Stops a second box request while one is pending.
        if (isRequestGift)
            return;

        isRequestGift = true;
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_CHEST_REWARD_SINGLE, mGameType.ToString());
		// With no network the guard is released so the player can retry, and the close button is
		// shown again.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
            Debugger.Log("alex  OnGiftBoxClick  NotReachable");
            isRequestGift = false;
			closeButton.SetActive(true);
			Singleton<TipsManager>.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("no_network_connection"), new Vector3(0f, GameConfigs.height / 10f * 2f, 0f), false);
			return;
		}
		// The daily box allowance; at zero or below the limit tip shows and no request is sent.
		if (Singleton<NativeDataManager>.Instance.GetGiftBoxCountsDay () <= 0) 
		{
			string tips = LanguageManager.Instance.getLanguageByTID("open_chest_limit_time");
			Singleton<TipsManager>.Instance.showTipOnce(tips,new Vector3(0f, GameConfigs.height / 10f * 2f, 0f),false);
			closeButton.SetActive(true);
			return;
		} 

		// Hides the video button and banner while the request runs; the failure path in
		// OnGiftBoxCallBack shows them again.
		mVedioBtn.SetActive (false);
		bestScore.SetActive(false);

		Singleton<NativeDataManager>.Instance.SetGiftBoxClick ();

		// The callback turns the loading indicator off before anything else.
		UIManager.showLoading (true);

		// false marks a plain, non-video request; the result arrives in OnGiftBoxCallBack.
		Singleton<GameOverGiftManager>.Instance.loadGiftBox(false, OnGiftBoxCallBack);
	}

	// 开箱子
	private void openGiftBox()
	{
		// Plays the open clip on the same box init5v5 chose.
		if (mIsMvp)
		{
			mMvpBox.GetComponent <Animation>().Play ("open");
		}
		else
		{
			mCommonBox.GetComponent <Animation>().Play ("open");
		}
		fx_open.SetActive (true);
	}

	/// <summary>
	/// Serves both plain and video requests. On success it shows the reward for the mode, then
	/// lowers the daily counters and reports the reward. On failure it restores the buttons.
	/// isVideoGift is cleared in both cases.
	/// </summary>
	private void OnGiftBoxCallBack(bool isSuccess, GameOverGiftBoxData giftBoxData)
	{
		UIManager.showLoading (false);
		if (isSuccess) 
		{
            UmengUtils.m_builder.SendMessageByID(GAEventType.GET_CHEST_REWARD_SUCCESS, mGameType.ToString());
			openGiftBox();

			// After a successful open, the player leaves through the get-reward button instead of
			// close.
			closeButton.SetActive (false);

			GiftBoxData data = giftBoxData.data;
			Singleton<BattleManager>.Instance.GetReward = true;
			if (GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimited || GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedRoomNew)
            {
				// reward 1 is coins and 2 diamonds, as the inline comments mark. Only coin rewards
				// record today's total and the cap in BattleManager.
				if (data.reward == 1)// 1金币 
				{
					coin1.SetActive (true);
					Singleton<BattleManager>.Instance.TodayTotalReward = data.coin;
				    Singleton<BattleManager>.Instance.RewardMax = data.coinLimit;

					//显示奖励金币数
					showCoinGiftNum(data.coinRewardNum);
				}
				else if(data.reward == 2)// 钻石
				{
					gem1.SetActive (true);
					
					//显示奖励钻石数
					showDiamondGiftNum(data.diamondRewardNum);
				}
				Invoke ("showGetRewardBtn", 2.2f);

			} 
			else if (GameLogic.ModeManager.getModeType () == EModeType.eBattleRoyale)
            {
				if (data.reward == 1)// 1金币 
				{
					Singleton<BattleManager>.Instance.TodayTotalReward = data.coin;
					Singleton<BattleManager>.Instance.RewardMax = data.coinLimit;
					if (mIsMvp)
					{
						coin2.SetActive (true);
					}
					else
					{
						coin1.SetActive (true);
					}
					showCoinGiftNum(data.coinRewardNum);
				}
				else if(data.reward == 2)// 钻石
				{
					if (mIsMvp)
					{
						gem2.SetActive (true);
					}
					else
					{
						gem1.SetActive (true);
					}
					showDiamondGiftNum(data.diamondRewardNum);
                }
                // Only the battle-royale branch credits the local balance here: diamonds go to
                // DiamondNum, and any other reward type goes through addCoin.
                if (data.reward == 2)
                {
                    Singleton<UserDataManager>.Instance.DiamondNum += data.diamondRewardNum;
                }
                else
                {
                    Singleton<UserDataManager>.Instance.addCoin(data.coinRewardNum);
                }
                // Passes the reward type cast from data.reward, with the amount that matches it:
                // the diamond count for 2, otherwise the coin count.
                Singleton<BattleManager>.Instance.SetServerReward ((RewardType)data.reward, data.reward == 2 ? data.diamondRewardNum : data.coinRewardNum);
                Invoke ("showGetRewardBtn", 2.2f);
            }
            else if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
            {
                if (data.reward == 1)// 1金币 
                {
                    Singleton<BattleManager>.Instance.TodayTotalReward = data.coin;
                    Singleton<BattleManager>.Instance.RewardMax = data.coinLimit;
                    if (mIsMvp)
                    {
                        coin2.SetActive(true);
                    }
                    else
                    {
                        coin1.SetActive(true);
                    }
                   
                    //显示奖励金币数
                    showCoinGiftNum(data.coinRewardNum);
                }
                else if (data.reward == 2)// 钻石
                {
                    if (mIsMvp)
                    {
                        gem2.SetActive(true);
                    }
                    else
                    {
                        gem1.SetActive(true);

                    }
                    //显示奖励钻石数
                    showDiamondGiftNum(data.diamondRewardNum);
                }
                Invoke("showGetRewardBtn", 2.2f);

            }
            else
            {
                // An unlisted mode shows no reward and releases the guard; the counters below are
                // still lowered.
                isRequestGift = false;
            }


			// Pre-decrement: a stored 3 is written back as 2, and the log prints the written value
			// next to a fresh read.
			int boxCount = Singleton<NativeDataManager>.Instance.GetGiftBoxCountsDay ();
			Singleton<NativeDataManager>.Instance.SetGiftBoxCountsDay (--boxCount);
			Debugger.Log ("alex boxCount :  " + boxCount + " now: " +Singleton<NativeDataManager>.Instance.GetGiftBoxCountsDay () );

			int rewardType = 1;
			// A video request also spends one daily video box and is reported with reward type 2
			// instead of 1.
			if (isVideoGift) 
			{
				int boxVideoCount = Singleton<NativeDataManager>.Instance.GetGiftBoxCountsVideoDay ();
				Singleton<NativeDataManager>.Instance.SetGiftBoxCountsVideoDay (--boxVideoCount);
				Debugger.Log ("alex videoCount :  " + boxVideoCount + " now: " +Singleton<NativeDataManager>.Instance.GetGiftBoxCountsVideoDay () );
				rewardType = 2;
			}

            int rewardItem = -1;
            // Read from the manager's cached mGiftBoxData, not from the giftBoxData argument; any
            // reward other than 1 is reported as item 2.
            if (Singleton<GameOverGiftManager>.Instance.mGiftBoxData.reward == 1)
            {
                rewardItem = 1;
            }
            else
            {
                rewardItem = 2;
            }

            int gameScore = 0;
			if (Singleton<GameValues>.Instance.OnNet) 
			{
                // Online, the reported score uses the same scaling as the Start banner, for
                // example 1200/2/3 = 200.
                gameScore = Singleton<UserDataManager>.Instance.getFinalScore()/Singleton<AgeManager>.Instance.onNetTimes/ Singleton<AgeManager>.Instance.getArenaTimes();
                LorvelixUtils.reportBattleReward(Singleton<TempNetData>.Instance.playerLevel, 1, rewardItem, rewardItem == 2 ? Singleton<GameOverGiftManager>.Instance.mGiftBoxData.diamondRewardNum : Singleton<GameOverGiftManager>.Instance.mGiftBoxData.coinRewardNum, rewardType, gameScore, 1);
			} 
			else 
			{
                // Offline, the reported score is the level manager's total count times the arena
                // multiplier, for example 40 * 3 = 120.
                gameScore = Singleton<LevelManager>.Instance.totalCount;
                gameScore *= Singleton<AgeManager>.Instance.getArenaTimes();
                LorvelixUtils.reportBattleReward(Singleton<LevelManager>.Instance.getLevel(), 1, rewardItem, rewardItem == 2 ? Singleton<GameOverGiftManager>.Instance.mGiftBoxData.diamondRewardNum : Singleton<GameOverGiftManager>.Instance.mGiftBoxData.coinRewardNum, rewardType, gameScore, 1);
			}

		}
        else
        {
            // Failure puts the panel back as it was before the request, so the box or video can be
            // tried again.
            isRequestGift = false;
            mVedioBtn.SetActive(true);
			bestScore.SetActive(true);
            closeButton.SetActive(true);
            string tips = LanguageManager.Instance.getLanguageByTID("get_reward_failed");
            Singleton<TipsManager>.Instance.showTipOnce(tips, new Vector3(0f, GameConfigs.height / 10f * 2f, 0f), false);
        }
        // Cleared last, so showCoinGiftNum and showDiamondGiftNum above still see the video flag
        // and pick the matching clip.
        isVideoGift = false;
    }

    /// <summary>
    /// The label is only touched when the button is assigned.
    /// </summary>
    void showGetRewardBtn()
    {
        if (m_btnGetReward != null)
        {
            m_labelGetReward.text = LanguageManager.Instance.getLanguageByTID(("firstpay_get_reward"));
            m_btnGetReward.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same routing as OnCloseClick, but mGiftBoxData is not cleared.
    /// </summary>
    public void onClickRecvReward()
    {
		EModeType mode = GameLogic.ModeManager.getModeType ();
		if (mode == EModeType.eOneUnlimited || mode == EModeType.eOneUnlimitedNew || mode == EModeType.eOneUnlimitedRoomNew)
		{
			GoGameOverPanel();

		} 
		else if(mode == EModeType.e5V5Limited)
		{
			GoTeam5v5OverPanel();
		
		}
		else if(mode == EModeType.eBattleRoyale)
		{
			GameConfigs.GoBattleRoyaleOverPanel();
		}
    }

	// coinCount
	private void showCoinGiftNum(int count)
	{
		
		// Plays jiangli1 for a plain box and jiangli2 for a video box; this relies on isVideoGift
		// still holding the current request's value.
		coin_num.SetActive (true);
		coinText.text = count + "";
		if (!isVideoGift) 
		{
			coin_num.GetComponent <Animation>().Play ("jiangli1");
		}
		else
		{
			coin_num.GetComponent <Animation>().Play ("jiangli2");
		}
	}

	// diamondCount
	private void showDiamondGiftNum(int count)
	{
		
		// Same as showCoinGiftNum, using the diamond container and label.
		gem_num.SetActive (true);
		diamondText.text = count +"";
		if (!isVideoGift) 
		{
			gem_num.GetComponent <Animation>().Play ("jiangli1");
		}
		else
		{
			gem_num.GetComponent <Animation>().Play ("jiangli2");
		}
	}

	// GoGameOverPanel
	private void GoGameOverPanel()
	{
		// Releases the guard, pops this panel and opens the game-over panel; switchType is called
		// only if that panel has its manager component.
		isRequestGift = false;
	    UIManager.PopUI();
	    UIClass ui = UIManager.CreateUI(UIType.UI_GameOver);
	    if (ui != null)
	    {
	        GameOverpanelManager emm = ui.obj.GetComponent<GameOverpanelManager>();
	        if (emm != null)
	        {
	            emm.switchType(GameConfigs.GameOverType.GameOver);
	        }
	    }
	
	}

	// GoTeam5v5OverPanel
	private void GoTeam5v5OverPanel()
	{
		// Also ends the UITimeController timer before the 5v5 over panel is created.
		isRequestGift = false;
		UIManager.PopUI();
		GameLogic.UITimeController.EndTime();
		UIManager.CreateUI(UIType.UI_Team5V5Over);
	}


	// 点击广告
	private void OnVedioClick(GameObject obj)
	{
        // Reports the double-reward click, then stops if there is no network. Code 7 is reported
        // when no video is ready, and code 2 after asking AdsManager to show one.
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_CHEST_REWARD_DOUBLE, mGameType.ToString());
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            closeButton.SetActive(true);
            Singleton<TipsManager>.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("no_network_connection"), new Vector3(0f, GameConfigs.height / 10f * 2f, 0f), false);
            return;
        }
		// Called here as in OnGiftBoxClick, before the ad availability check.
		Singleton<NativeDataManager>.Instance.SetGiftBoxClick ();
		
		Debugger.Log ("alex OnVedioClick");
        bool isCanShow = Singleton<AdsManager>.Instance.loginVideoIsCanShow();
		// With no ad ready, the player gets a tip and the buttons stay as they are.
		if (!isCanShow) 
		{
			Singleton<TipsManager>.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("ads_free_goldencoins_tips2"), new Vector3(0f, GameConfigs.height / 10f * 2f, 0f), false);
            if (Singleton<GameValues>.Instance.OnNet)
            {
                if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited)
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_5V5_VIDEO, 7);
                }
                else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ROYALE_RESULT_DOUBLE, 7);
                }
                else
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_ONLINE_VIDEO, 7);
                }
            }
            else
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_OFFLINE_VIDEO, 7);
            }
			return;
		}

		// The buttons are hidden only if the show call returned true, but code 2 is reported
		// either way.
		bool isCallSuccess = Singleton<AdsManager>.Instance.showLoginVideo(true);
		if (isCallSuccess) 
		{
			mVedioBtn.SetActive (false);
			bestScore.SetActive(false);
		}
		Debugger.Log ("alex showLoginVideo : " + isCallSuccess);
		if (Singleton<GameValues>.Instance.OnNet)
        {
			if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited)
			{
				LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_5V5_VIDEO, 2);
			}
            else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ROYALE_RESULT_DOUBLE, 2);
            }
            else
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_ONLINE_VIDEO, 2);
            }
        }
        else
        {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_OFFLINE_VIDEO, 2);
        }
		
	}

	/// <summary>
	/// Requests the doubled box: it sets isVideoGift so the callback spends a video box and plays
	/// jiangli2, and it sets isRequestGift before calling loadGiftBox(true, ...). With no network
	/// it only shows a tip.
	/// </summary>
	public void OnVideoAdComplete()
	{
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<TipsManager>.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("no_network_connection"), new Vector3(0f, GameConfigs.height / 10f * 2f, 0f), false);
            return;
        }
        Debugger.Log("alex gift box OnVideoAdComplete");
		isVideoGift = true;
		isRequestGift = true;
		UIManager.showLoading (true);
		// The same callback as the plain box request handles the result.
		Singleton<GameOverGiftManager>.Instance.loadGiftBox(true, OnGiftBoxCallBack);
		if (Singleton<GameValues>.Instance.OnNet)
        {
			if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited)
			{
				LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_5V5_VIDEO, 3);
			}
            else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ROYALE_RESULT_DOUBLE, 3);
            }
            else
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_ONLINE_VIDEO, 3);
            }
        }
        else
        {
            // Code 3 is reported right after the request is sent, before its result is known.
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_GIFTBOX_OFFLINE_VIDEO, 3);
        }
	}
}
