/*
 * Runs the revive panel shown after the player dies, offering a choice to give up, revive with
 * diamonds or revive by watching a video ad. Start records the wall-clock second the panel opened,
 * fills the tip and price labels, and decides which buttons to show from the channel, network and
 * video readiness and a panel-show counter. Start then runs countDown every 0.1 s for 90 ticks,
 * and reaching zero ends the game. Each exit path calls getFinalScore to store the scores before
 * popping the UI. Online paths compare elapsed seconds against ReviveTimeout before allowing a
 * revive. gotoRelive restores play.
 */
using UnityEngine;

//复活面板
public class UIRelivePanel : MonoBehaviour
{
    public UILabel m_labelReliveTips;
	public UILabel m_labelCountDown;//倒计时
    public UILabel m_labelCountDownShadow;//倒计时的阴影
    public UILabel m_labelReliveCost;
    public UILabel m_labelReliveCost2;
    public UILabel m_labelRelive;
    public UILabel m_labelRelive2;
    public UILabel m_labelFreeRelive;
    public UISprite m_spr360;
    /// <summary>
    /// m_btnRelive and m_btnFreeRelive are hidden together, and m_btnRelive2 is shown alone,
    /// whenever Start decides only the diamond revive is offered. Otherwise their active state is
    /// left as the scene set it.
    /// </summary>
    public UIButton m_btnRelive;
    public UIButton m_btnRelive2;
    public UIButton m_btnFreeRelive;

    public UILabel m_labelDiamondNum;

    /// <summary>
    /// Remaining countdown in 0.1 s ticks, so 90 is 9 seconds. setCountDownTime can overwrite it,
    /// and the offline diamond shortage path passes it to the diamond store.
    /// </summary>
    private int m_nCountDownTime = 90;
    /// <summary>
    /// Whole seconds since the DateTime epoch at Start. The pause, button and revive paths subtract
    /// it from the current second to measure how long the panel has been up.
    /// </summary>
    private long m_nShowRevivePanelTime;
    /// <summary>
    /// Remembers whether countDown was scheduled when the app paused, so resume restarts it only in
    /// that case.
    /// </summary>
    private bool m_bCountDownRunning;

    // Use this for initialization
    void Start()
    {
        // DateTime ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds. The same
        // conversion is repeated wherever elapsed time is checked.
        long ticks = System.DateTime.Now.Ticks;
        m_nShowRevivePanelTime = ticks / 10000000;

        int nLevel = Singleton<LevelManager>.Instance.getLevel();
        // At max level, or when more than 5 exp short of the next level, the generic tip is shown.
        // Within 5 exp of the threshold, the tip states how much is missing.
        if (nLevel >= Singleton<LevelManager>.Instance.MaxLevel)
        {
            if (m_labelReliveTips != null)
            {
                m_labelReliveTips.text = Singleton<LanguageManager>.Instance.getLanguageByTID("revive_desc_2");
            }
        }
        else if (Singleton<LevelManager>.Instance.CurrentExp + 5f >= Singleton<LevelManager>.Instance.m_expList[nLevel])
        {
            string strTips = Singleton<LanguageManager>.Instance.getLanguageByTID("revive_desc_1");
            if (m_labelReliveTips != null)
            {
                // Example: threshold 100 and CurrentExp 97 give (100 - 97) * 10 = 30 for the first
                // placeholder. At level 3 the second placeholder becomes "Lv4".
                m_labelReliveTips.text = string.Format(strTips, (Singleton<LevelManager>.Instance.m_expList[nLevel] - (float)Singleton<LevelManager>.Instance.CurrentExp)*10, "Lv" + (nLevel + 1));
            }
        }
        else
        {
            if (m_labelReliveTips != null)
            {
                m_labelReliveTips.text = Singleton<LanguageManager>.Instance.getLanguageByTID("revive_desc_2");
            }
        }

        // Unlike the tips label, these labels are used without null checks, so they must be
        // assigned in the scene.
        m_labelRelive.text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_revive");
        m_labelRelive2.text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_revive");
        m_labelFreeRelive.text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_revive_free_watch_video");
        m_labelDiamondNum.text = Singleton<UserDataManager>.Instance.DiamondNum.ToString();
        // Both cost labels show the price from getRelivePriceByIndex, which onClickReliveBtn reads
        // again as the actual charge.
        m_labelReliveCost.text = Singleton<TempNetData>.Instance.getRelivePriceByIndex().ToString();
        m_labelReliveCost2.text = Singleton<TempNetData>.Instance.getRelivePriceByIndex().ToString();

        // Zero delay makes the first tick run at once. It drops 90 to 89, so the label first shows
        // ceil(8.9) = 9.
        InvokeRepeating("countDown", 0, 0.1f);
        // The CN channel offers only the diamond revive and sends no ad reports.
        if (UmengUtils.m_channel == ChannelType.CN)
        {
            //只有钻石复活
            if (m_btnRelive != null)
            {
                m_btnRelive.gameObject.SetActive(false);
            }
            if (m_btnFreeRelive != null)
            {
                m_btnFreeRelive.gameObject.SetActive(false);
            }
            if (m_btnRelive2 != null)
            {
                m_btnRelive2.gameObject.SetActive(true);
            }
        }
        else
        {
            int bFirstReliveByAd = Singleton<NativeDataManager>.Instance.getFirstReliveByAd();
            
            Debugger.Log("revive : bFirstReliveByAd : " + bFirstReliveByAd);
            // When this flag is 1, ad availability depends only on video readiness, with no
            // show-count check. Report code 4 is always sent first, followed by 7 when the video
            // cannot show or 1 when it can.
            if (1 == bFirstReliveByAd)
            {
                if (!Singleton<AdsManager>.Instance.loginVideoIsCanShow())
                {
                    Debugger.Log("revive : 广告未准备好");
                    if (m_btnRelive != null)
                    {
                        m_btnRelive.gameObject.SetActive(false);
                    }
                    if (m_btnFreeRelive != null)
                    {
                        m_btnFreeRelive.gameObject.SetActive(false);
                    }
                    if (m_btnRelive2 != null)
                    {
                        m_btnRelive2.gameObject.SetActive(true);
                    }
                    //看广告上报
                    if (Singleton<GameValues>.Instance.OnNet)
                    {
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 4);
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 7);
                    }
                    else
                    {
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 4);
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 7);
                    }
                }
                else
                {
                    //看广告上报
                    if (Singleton<GameValues>.Instance.OnNet)
                    {
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 4);
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 1);
                    }
                    else
                    {
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 4);
                        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 1);
                    }
                }
            }
            else
            {
                bool bNetReady = DeviceHelper.isNetworkReady();
                bool bVideoReady = Singleton<AdsManager>.Instance.loginVideoIsCanShow();
                Debugger.Log("revive : " +  "net is " + bNetReady + " video is " + bVideoReady + " revive times is " + Singleton<TempNetData>.Instance.ReliveTimes + " video index is " + Singleton<TempNetData>.Instance.ReliveByAdVideoIndex);
                // Falls back to diamond-only when there is no network, no video, or the show count
                // is not a multiple of ReliveByAdVideoIndex. Example: with index 3, show counts 1
                // and 2 are diamond-only and count 3 can offer the ad.
                if (!bNetReady || !bVideoReady || Singleton<TempNetData>.Instance.ShowRevivePanelTimes % Singleton<TempNetData>.Instance.ReliveByAdVideoIndex != 0)
                {
                    //只有钻石复活
                    if (m_btnRelive != null)
                    {
                        m_btnRelive.gameObject.SetActive(false);
                    }
                    if (m_btnFreeRelive != null)
                    {
                        m_btnFreeRelive.gameObject.SetActive(false);
                    }
                    if (m_btnRelive2 != null)
                    {
                        m_btnRelive2.gameObject.SetActive(true);
                    }
                }

                //如果符合广告条件,则显示看广告按钮
                if (Singleton<TempNetData>.Instance.ShowRevivePanelTimes % Singleton<TempNetData>.Instance.ReliveByAdVideoIndex == 0)
                {
                    if (!DeviceHelper.isNetworkReady() || !Singleton<AdsManager>.Instance.loginVideoIsCanShow())
                    {
                        //看广告上报
                        if (Singleton<GameValues>.Instance.OnNet)
                        {
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 4);
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 7);
                        }
                        else
                        {
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 4);
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 7);
                        }
                    }
                    else
                    {
                        //看广告上报
                        if (Singleton<GameValues>.Instance.OnNet)
                        {
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 4);
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 1);
                        }
                        else
                        {
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 4);
                            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 1);
                        }
                    }
                }
            }
        }

        
    }

    void OnApplicationPause(bool isPause)
    {
        // On resume, a gap of more than ReviveTimeout - 30 seconds since Start ends the game, in
        // both online and offline play. With ReviveTimeout 60, resuming 31 s after the panel
        // opened triggers game over and skips restarting the countdown.
        if (!isPause)
        {
            long ticks = System.DateTime.Now.Ticks;
            long nCurTime = ticks / 10000000;
            if (nCurTime - m_nShowRevivePanelTime > Singleton<TempNetData>.Instance.ReviveTimeout - 30)
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_watch_video_overtime"), new Vector3(0, Screen.height / 10.0f * 2, 0), false);
                getFinalScore();
                UIManager.PopUI();
                GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
                return;
            }
            if (m_bCountDownRunning)
            {
                // Restarts from the saved tick count rather than resetting it. The zero delay
                // makes a tick run right away.
                InvokeRepeating("countDown", 0, 0.1f);
            }
        }
        else
        {
            // IsInvoking must be read before CancelInvoke, or it would always report false.
            m_bCountDownRunning = IsInvoking("countDown");
            CancelInvoke("countDown");
        }
    }

    void countDown()
    {
        m_nCountDownTime--;
        if (m_spr360 != null)
        {
            //这里做了一些修改，因为总共90次，9秒，所以每10次转一圈
            int nMod = m_nCountDownTime % 10;
            // Example: 87 gives 7, so the fill is 0.7. 80 gives 0, so the fill is 1. The ring
            // drains from 0.9 to 0.1 once per second, then refills.
            m_spr360.fillAmount = nMod == 0 ? 1 : nMod*1.0f / (10.0f);
        }
        // At zero the repeat is cancelled before the game-over steps, so they run only once. The
        // method does not return, so the labels below still update to 0.
        if (m_nCountDownTime <= 0)
        {
            CancelInvoke("countDown");
            int nScore = getFinalScore();
            UmengUtils.m_builder.SendMessageByID(GAEventType.SCORE, nScore.ToString());

            int nTime = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
            // Integer division rounds game time down to tens for the analytics event, for example
            // 127 becomes 120.
            nTime = (nTime/10) * 10;
            UmengUtils.m_builder.SendMessageByID(GAEventType.EACHTIME, nTime.ToString());
            UIManager.PopUI();
            LorvelixUtils.ReportRelive(LorvelixUtils.RELIVE_TYPE.RELIVE_TYPE_GIVE_UP);
            GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
        }
        // Ceiling of ticks / 10 gives whole seconds. 89 to 81 show 9, and 80 shows 8. The shadow
        // label mirrors it.
        m_labelCountDown.text = Mathf.Ceil(m_nCountDownTime * 1.0f / (10f)).ToString();
        m_labelCountDownShadow.text = Mathf.Ceil(m_nCountDownTime * 1.0f / (10f)).ToString();
    }

    int getFinalScore()
    {
        // Stores final, best and mode-specific best scores and raises the arena record when
        // beaten. Online, the returned value is rounded down to hundreds, but the stored values
        // are not. Offline, it is returned unrounded. Most callers use only the side effects, and
        // countDown sends the return value as the SCORE event.
        int nScore = 0;
        if (Singleton<GameValues>.Instance.OnNet)
        {
            nScore = Singleton<TempNetData>.Instance.score;
            nScore *= Singleton<AgeManager>.Instance.onNetTimes;
            nScore *= Singleton<AgeManager>.Instance.getArenaTimes();
            Singleton<UserDataManager>.Instance.setFinalScore(nScore);
            Singleton<UserDataManager>.Instance.setBestScore(nScore);
            Singleton<UserDataManager>.Instance.setBattleBestScore(nScore);
            // arenaList is indexed by the current arenaType cast to int. Only a higher score
            // replaces the record and triggers SaveArenaData.
            if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore < nScore)
            {
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = nScore;
                Singleton<UserDataManager>.Instance.SaveArenaData();
            }
            // Example: 1234 becomes 1200 for the NETSCORE event and for the return value.
            nScore = (nScore / 100) * 100;
            UmengUtils.m_builder.SendMessageByID(GAEventType.NETSCORE, nScore.ToString());

            int nTime = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
            nTime = (nTime / 10) * 10;
            UmengUtils.m_builder.SendMessageByID(GAEventType.NETEACHTIME, nTime.ToString());
        }
        else
        {
            // totalCount is truncated to int before the arena multiplier is applied.
            nScore = (int)Singleton<LevelManager>.Instance.totalCount;
            nScore *= Singleton<AgeManager>.Instance.getArenaTimes();
            if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore < nScore)
            {
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore = nScore;
                Singleton<UserDataManager>.Instance.SaveArenaData();
            }
            Singleton<UserDataManager>.Instance.setFinalScore(nScore);
            Singleton<UserDataManager>.Instance.setBestScore(nScore);
            Singleton<UserDataManager>.Instance.setAIBestScore(nScore);
        }
        return nScore;
    }

	//关闭按钮点击事件
	public void onClickCloseBtn()
	{
        LorvelixUtils.ReportRelive(LorvelixUtils.RELIVE_TYPE.RELIVE_TYPE_GIVE_UP);
		// Stops further ticks so the countdown cannot reach its own game-over path after this one.
		CancelInvoke("countDown"); //取消重复调用
        getFinalScore();
		UIManager.PopUI();

        GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
	}


	//鑽石复活的点击事件
	public void onClickReliveBtn()
	{
        // The price is fetched again at click time. The same value is sent to the server and
        // reported as diamonds used.
        int nCostDiamond = Singleton<TempNetData>.Instance.getRelivePriceByIndex();
		if (Singleton<UserDataManager>.Instance.DiamondNum < nCostDiamond) 
		{
            // Online, a shortage ends the game immediately with a tip. Offline, the panel is
            // replaced by a two-button prompt.
            if (Singleton<GameValues>.Instance.OnNet)
            {

                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_revive_diamond_notenough"), new Vector3(0, Screen.height / 10.0f * 2, 0), false);
                getFinalScore();
                UIManager.PopUI();

                GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
            }
            else
            {
                CancelInvoke("countDown"); //取消重复调用
                UIManager.PopUI();
                UIClass obj = UIManager.CreateUI(UIType.UI_CommonTips);

                CommonTips commonTipsPanel = obj.obj.GetComponent<CommonTips>();
                string strTip = Singleton<LanguageManager>.Instance.getLanguageByTID("gems_not_enough_desc");
                // Right button: pops the prompt, also pops a gold-coin store if one is on top,
                // then opens the diamond store with this panel type and the remaining ticks. Left
                // button: pops the prompt, stores the score, pops again and ends the game.
                commonTipsPanel.SetTips(TipsType.DOUBLE_BUTTON, strTip, delegate(TpisClickType clickType)
                {
                    if (clickType == TpisClickType.RIGHT_BUTTON)
                    {
                        Singleton<AudioManager>.Instance.playButton();
                        UIManager.PopUI();

                        if (UIManager.GetStackTopUIType() == UIType.UI_GlodCoinStore)
                        {
                            UIManager.PopUI();
                        }

                        UIClass error = UIManager.CreateUI(UIType.UI_DiamondStore);
                        StorePanelManager managerPanel = error.obj.GetComponent<StorePanelManager>();
                        managerPanel.SetFromType(UIType.UI_RelivePanel, m_nCountDownTime);
                    }
                    else if (clickType == TpisClickType.LEFT_BUTTON)
                    {
                        UIManager.PopUI();
                        getFinalScore();
                        UIManager.PopUI();

                        GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
                    }
                });
                string strRight = Singleton<LanguageManager>.Instance.getLanguageByTID("not_enough_button_buy");
                string strLeft = Singleton<LanguageManager>.Instance.getLanguageByTID("button_cancel");
                // The right button gets the "buy" text, and its RIGHT_BUTTON callback opens the store.
                commonTipsPanel.SetDoubleButtonText(strLeft, strRight);

                // These Unity object checks skip joysticks that are missing or destroyed.
                // gotoRelive is where they are enabled again.
                if (Singleton<GameValues>.Instance.moveJoy)
                {
                    Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = false;
                }
                if (Singleton<GameValues>.Instance.arrowJoy)
                {
                    Singleton<GameValues>.Instance.arrowJoy.GetComponent<EasyJoystick>().enabled = false;
                }
            }
        }
		else
		{
			// With enough diamonds, the countdown stops before any check or server call, so it
			// cannot expire while the request is pending.
			CancelInvoke("countDown"); //取消重复调用

            if (Singleton<GameValues>.Instance.OnNet)
            {
                long ticks = System.DateTime.Now.Ticks;
                long nCurTime = ticks / 10000000;
                // Uses a 30 s margin before ReviveTimeout, while gotoRelive checks the full
                // timeout. With ReviveTimeout 60, a click after 30 s ends the game here.
                if (nCurTime - m_nShowRevivePanelTime > Singleton<TempNetData>.Instance.ReviveTimeout - 30)
                {
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_watch_video_overtime"), new Vector3(0, Screen.height / 10.0f * 2, 0), false);
                    getFinalScore();
                    UIManager.PopUI();

                    GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
                    return;
                }
            }
            
			// Success reports the revive, refreshes the diamond label from UserDataManager, bumps
			// the revive count, revives and then pops every UI. Failure stores the score and ends
			// the game.
			Singleton<CommonHttpManager>.Instance.reliveByDiamond(nCostDiamond, delegate(bool bSuccess, int errorCode){
				UIManager.showLoading(false);
				if(bSuccess)
				{
                    LorvelixUtils.ReportRelive(LorvelixUtils.RELIVE_TYPE.RELIVE_TYPE_DIAMOND);
                    LorvelixUtils.ReportDiamondUse(LorvelixUtils.DIAMOND_USE_TYPE.DIAMOND_USE_TYPE_RELIVE, nCostDiamond);

					m_labelDiamondNum.text = Singleton<UserDataManager>.Instance.DiamondNum.ToString();

                    Singleton<TempNetData>.Instance.addReviveTime();

					gotoRelive();
                    UIManager.PopAll();
				}
				else
				{
                    getFinalScore();
					UIManager.PopUI();

						GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
				}
			});
		}
	}

	//观看视频
	public void onClickAdVideBtn()
	{
		// The countdown stops before anything else, including the paths that return early below.
		CancelInvoke("countDown"); //取消重复调用

        if (Singleton<GameValues>.Instance.OnNet)
        {
            long ticks = System.DateTime.Now.Ticks;
            long nCurTime = ticks / 10000000;
            if (nCurTime - m_nShowRevivePanelTime > Singleton<TempNetData>.Instance.ReviveTimeout - 30)
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_watch_video_overtime"), new Vector3(0, Screen.height / 10.0f * 2, 0), false);
                getFinalScore();
                UIManager.PopUI();

                GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
                return;
            }
        }

		// If the video cannot show, the player gets a tip and report code 7, and the method
		// returns without playing.
		bool bPlayVedio = Singleton<AdsManager>.Instance.loginVideoIsCanShow();
		if (!bPlayVedio) 
		{
			Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("ads_free_goldencoins_tips2"), new Vector3(0, GameConfigs.height/10.0f * 2, 0), false);
            //看广告上报
            if (Singleton<GameValues>.Instance.OnNet)
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 7);
            }
            else
            {
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 7);
            }
			return;
		}
		//这里用来判断是否正在看视频
        bool bShow = Singleton<AdsManager>.Instance.showLoginVideo(true);

        Debugger.Log("revive : showLoginVideo : " + bShow);

        //看广告上报
        if (Singleton<GameValues>.Instance.OnNet)
        {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 2);
        }
        else
        {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 2);
        }
	}

	/// <summary>
	/// Reports code 3, clears all UI and then revives. This is the reverse of the diamond path,
	/// which revives before PopAll.
	/// </summary>
	public void OnVideoAdComplete()
	{
        //看广告上报
        if (Singleton<GameValues>.Instance.OnNet)
        {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_ONLINE_RELIVE, 3);
        }
        else
        {
            LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_OFFLINE_RELIVE, 3);
        }
        
        Debugger.Log("revive : relive OnVideoAdComplete");
		UIManager.PopAll();
        LorvelixUtils.ReportRelive(LorvelixUtils.RELIVE_TYPE.RELIVE_TYPE_VIDEO);
		gotoRelive();
	}

	void gotoRelive()
	{
        // Online revives need the full ReviveTimeout not to have passed and the network to be
        // ready. Otherwise the score is stored and the game ends.
        if (Singleton<GameValues>.Instance.OnNet)
        {
            long ticks = System.DateTime.Now.Ticks;
            long nCurTime = ticks / 10000000;
            if (nCurTime - m_nShowRevivePanelTime > Singleton<TempNetData>.Instance.ReviveTimeout)
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_watch_video_overtime"), new Vector3(0, Screen.height / 10.0f * 2, 0), false);
                getFinalScore();
                UIManager.PopUI();

                GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
                return;
            }

            if (!DeviceHelper.isNetworkReady())
            {
                getFinalScore();
                UIManager.PopUI();
                GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
                return;
            }
        }

        // Re-enables the joysticks that the diamond-shortage prompt may have disabled.
        if (Singleton<GameValues>.Instance.moveJoy)
        {
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = true;
        }
        if (Singleton<GameValues>.Instance.arrowJoy)
        {
            Singleton<GameValues>.Instance.arrowJoy.GetComponent<EasyJoystick>().enabled = true;
        }

		//在线复活做的特殊处理
        
        if (Singleton<GameValues>.Instance.OnNet)
        {
            // Online, the revive second is saved to OnlineReliveSecTime, and the BabyManager,
            // machine flag and death timer are reset.
            long ticks = System.DateTime.Now.Ticks;
            long nCurTime = ticks / 10000000;
            Singleton<TempNetData>.Instance.OnlineReliveSecTime = nCurTime;
            Singleton<BabyManager>.Instance.clear();
            Singleton<EnemyManager>.Instance.isShowingMachine = false;
            GameLogic.UITimeController.isDeadTimeEnd = true;
        }
        else
        {
            // Offline, the player is recreated at the saved x and z with y fixed at 1. Learned
            // skills are re-applied in list order, and the skill controller count is restored from
            // the saved offline score.
            GameObject playerObj = Singleton<GameValues>.Instance.createPlayer(true);
            if (null != playerObj)
            {
                playerObj.transform.position = new Vector3(Singleton<TempNetData>.Instance.m_offLinePlayerPos.x, 1, Singleton<TempNetData>.Instance.m_offLinePlayerPos.z);
            }
            Singleton<GameValues>.Instance.m_playerEvent.isRelieve = true;
            for (int i = 0; i < Singleton<TempNetData>.Instance.m_listLearnedSkills.Count; ++i)
            {
                Singleton<GameValues>.Instance.m_skillController.switchSkillType(Singleton<TempNetData>.Instance.m_listLearnedSkills[i], ELearnSkillType.eLevel, false);
            }
            Singleton<GameValues>.Instance.m_skillController.totalCount = Singleton<TempNetData>.Instance.m_nOffLineScore;
            // Shows the skill choice when the level exceeds the learned skill count, for example
            // level 5 with 4 skills learned.
            if (Singleton<LevelManager>.Instance.getLevel() > Singleton<GameValues>.Instance.m_skillController.m_learnSkillList.Count)
            {
                Singleton<SkillManager>.Instance.showSkill();
            }

            Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(Singleton<TempNetData>.Instance.m_fPlayerScale);
        }
	}

    /// <summary>
    /// Takes a boxed int and unboxes it, so any other boxed type throws InvalidCastException.
    /// Example: 45 means 4.5 s, shown as 5. It does not start or stop the countdown.
    /// </summary>
    public void setCountDownTime(object param)
    {
        m_nCountDownTime = (int)param;
    }
}
