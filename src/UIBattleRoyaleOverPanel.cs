/*
 * Shows the results of a finished battle royale match and offers the next step. Awake reads the
 * local player's kill count from the cached rank list and the final rank from shared temp data.
 * Start then writes them to labels, localizes the fixed texts and fills the reward area from the
 * battle manager's reward state. The button handlers can leave for home (clearing the reward
 * first), open the share or skin panels, or ask the server to enter a new match. When the server
 * reports a finished pairing, the restart handler stores the pairing data and opens the socket.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Fight out UI manager.
/// </summary>
public class UIBattleRoyaleOverPanel : MonoBehaviour
{
    #region Public Attri

    // Title.
    public UILabel m_labelTitle;

    // Rank.
    public UILabel m_labelRankPrefix;
    /// <summary>
    /// Filled with m_nRank and m_nKills by initUI; the matching prefix labels get localized texts
    /// in initMultilingual.
    /// </summary>
    public UILabel m_labelRank;
    public UILabel m_labelKillPrefix;
    public UILabel m_labelKill;

    // Reward
    public UILabel m_labelRewardPrefix;
    /// <summary>
    /// Shows the reward amount with a leading plus sign when a reward was earned, and is hidden
    /// otherwise.
    /// </summary>
    public UILabel m_labelReward;

    public UILabel m_labelHome;
    public UILabel m_labelRestart; 
    /// <summary>
    /// May be left unassigned; initUI checks it before toggling its visibility.
    /// </summary>
    public UIButton m_btnShare;

    /// <summary>
    /// Visible only when a reward was earned, it is under the daily limit and it is not paid in
    /// diamonds.
    /// </summary>
    public UIButton m_btnInfo;
    /// <summary>
    /// Visible only when a reward was earned and the battle manager reports the daily limit as
    /// exceeded.
    /// </summary>
    public UIButton m_btnMaxInfo;
    #region Reward Panel
    /// <summary>
    /// Optional widgets; initRewardUI checks each of them before use, so a prefab may leave any of
    /// them out.
    /// </summary>
    public UILabel m_labelInfoGather;
    public UILabel m_labelMaxNum;
    public UILabel m_labelMax;
    public UILabel m_labelInfo;
    public UILabel m_labelOverLimit;

    public UILabel m_labelRewardTips;
    public UISprite m_sprGoldIcon;
    public UISprite m_sprDiamondIcon;
    #endregion
    #endregion

    #region private Value

    /// <summary>
    /// Set in Awake by initData, then read by initUI for the labels and by onClickShareBtn for the
    /// share panel.
    /// </summary>
    private int m_nRank;
    private int m_nKills;

    #endregion

    // Use this for initialization
    void Start()
    {
        // Relies on m_nRank and m_nKills, which Awake set earlier because Unity runs Awake before
        // Start on the same component.
        initUI();
        // Called after the labels are filled, so the results are already shown when the ads
        // manager handles the end of the game.
        Singleton<AdsManager>.Instance.endGameAndCheckInsert();
    }

    void Awake()
    {
        initData();
    }

    // Initializing data.
    void initData()
    {
        // Looks up the local entity's row by comparing eid. If no row matches, dataSelf stays a
        // freshly constructed ScoreData and the kill count comes from it.
        List<ScoreData> listScore = Singleton<NetDataCache>.Instance.getRankList();

        ScoreData dataSelf = new ScoreData();

        // The loop has no break, so if the same eid appears twice, the later row wins.
        for(int i = 0; i < listScore.Count; i++)
        {
            if (Singleton<TempNetData>.Instance.entityId == listScore[i].eid)
            {
                dataSelf = listScore[i];
            }
        }

        m_nKills = dataSelf.killed;
        // The rank is taken from TempNetData, not from the position in the rank list.
        m_nRank = Singleton<TempNetData>.Instance.EscapeRank;
    }

    void initUI()
    {
        // Rank.
        m_labelRank.text = m_nRank.ToString();
        m_labelKill.text = m_nKills.ToString();
        // The share button is shown only for two channel types and hidden for every other channel.
        if (m_btnShare != null)
            m_btnShare.gameObject.SetActive(UmengUtils.m_channel == ChannelType.TapTap || UmengUtils.m_channel == ChannelType.Ios);
        initMultilingual();
    }

    // Initial language.
    void initMultilingual()
    {
        // Title.
        m_labelTitle.text = Singleton<LanguageManager>.Instance.getLanguageByTID("game_over");

        m_labelRankPrefix.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Top");
        m_labelKillPrefix.text = Singleton<LanguageManager>.Instance.getLanguageByTID("battle_royale_kill_count");

        // Home && Restart.
        m_labelHome.text = Singleton<LanguageManager>.Instance.getLanguageByTID("home");
        m_labelRestart.text = Singleton<LanguageManager>.Instance.getLanguageByTID("restart");

        // Default prefix. When a reward was earned, initRewardUI rewrites it to the diamond or
        // gold text to match the server's reward type.
        m_labelRewardPrefix.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Golden");
        initRewardUI();
    }

    void initRewardUI()
    {
        // Two layouts: with a reward, the amount, icon and limit widgets are shown; without one,
        // they are hidden and a no-reward tip is shown.
        if (Singleton<BattleManager>.Instance.GetReward)
        {
            if (m_labelReward != null)
            {
                m_labelReward.gameObject.SetActive(true);
                m_labelReward.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Golden");
            }
            if (m_btnInfo != null)
            {
                // Hidden when the daily limit was exceeded, because m_btnMaxInfo takes its place,
                // and also hidden for diamond rewards.
                m_btnInfo.gameObject.SetActive(!Singleton<BattleManager>.Instance.OverLimit && (Singleton<BattleManager>.Instance.ServerRewardType != RewardType.Diamond));
            }
            if (null != m_sprDiamondIcon)
            {
                // The diamond and gold icons use opposite conditions, so exactly one of them is
                // active when both are assigned.
                m_sprDiamondIcon.gameObject.SetActive(Singleton<BattleManager>.Instance.ServerRewardType == RewardType.Diamond);
            }
            if (null != m_sprGoldIcon)
            {
                m_sprGoldIcon.gameObject.SetActive(!(Singleton<BattleManager>.Instance.ServerRewardType == RewardType.Diamond));
            }
            if (m_labelRewardPrefix)
            {
                m_labelRewardPrefix.text = (Singleton<BattleManager>.Instance.ServerRewardType == RewardType.Diamond) ?
                    Singleton<LanguageManager>.Instance.getLanguageByTID("result_reward_diamond") :
                    Singleton<LanguageManager>.Instance.getLanguageByTID("Golden");
            }
            if (m_labelReward != null)
            {
                m_labelReward.gameObject.SetActive(true);
                // For example, a ServerRewardNum of 50 shows "+50".
                m_labelReward.text = "+" + Singleton<BattleManager>.Instance.ServerRewardNum.ToString();
            }
            if (m_btnMaxInfo != null)
            {
                m_btnMaxInfo.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
            }
            if (m_labelOverLimit != null)
            {
                // The over-limit text and m_btnMaxInfo share the OverLimit flag, so they appear
                // and disappear together.
                m_labelOverLimit.gameObject.SetActive(Singleton<BattleManager>.Instance.OverLimit);
                m_labelOverLimit.text = Singleton<LanguageManager>.Instance.getLanguageByTID("goldcoins_reach_daily_max");
            }
            if (m_labelInfoGather != null)
            {
                
                // Today's running total. It is shown next to m_labelMaxNum and can be toggled with
                // onClickRewardInfoBtn.
                m_labelInfoGather.text = Singleton<BattleManager>.Instance.TodayTotalReward.ToString();
            }
            if (m_labelMaxNum != null)
            {
                string strStart = string.Empty;
                string strEnd = string.Empty;
                // With a break-through card, the limit is wrapped in an NGUI color tag. A
                // RewardMax of 300 gives "/ [6FD240]300[-]"; without the card it gives "/ 300".
                if (Singleton<UserDataManager>.Instance.haveBreakThroughCard())
                {
                    strStart = "[6FD240]";
                    strEnd = "[-]";
                }
                m_labelMaxNum.text = "/ " + strStart + Singleton<BattleManager>.Instance.RewardMax.ToString() + strEnd;
            }
            if (m_labelMax != null)
            {
                m_labelMax.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_meiri_2_bs");
            }
            if (m_labelInfo)
            {
                Debugger.Log("video_refresh_time----------------------- "+Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time"));
                m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time");
            }
        }
        else
        {
            if (null != m_sprGoldIcon)
            {
                // No reward: the gold icon, amount, prefix and both info buttons are hidden, and
                // only the no-reward tip is shown.
                m_sprGoldIcon.gameObject.SetActive(false);
            }
            if (m_labelReward != null)
            {
                m_labelReward.gameObject.SetActive(false);
            }
            if (m_labelRewardPrefix != null)
            {
                m_labelRewardPrefix.gameObject.SetActive(false);
            }
            if (m_btnInfo != null)
            {
                m_btnInfo.gameObject.SetActive(false);
            }
            if (m_btnMaxInfo != null)
                m_btnMaxInfo.gameObject.SetActive(false);
            if (m_labelRewardTips != null)
            {
                m_labelRewardTips.gameObject.SetActive(true);
                m_labelRewardTips.text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_noreward");
            }
        }
        // Runs after both branches, so the info label is localized even when no reward was earned.
        if (m_labelInfo)
        {
            Debugger.Log("video_refresh_time----------------------- " + Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time"));
            m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("video_refresh_time");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Passes the rank and kill count to a new share panel. If CreateUI returns null or the panel
    /// has no UISharePanel, nothing is passed.
    /// </summary>
    public void onClickShareBtn()
    {
        UIClass uiShare = UIManager.CreateUI(UIType.UI_SharePanel);
        if (uiShare != null)
        {
            UISharePanel shareManager = uiShare.obj.GetComponent<UISharePanel>();

            if (shareManager)
            {
                shareManager.ShareContentType = SHARE_CONTENT_TYPE.SHARE_CONTENT_TYPE_RANK;
                shareManager.setRankAndKill(m_nRank, m_nKills);
            }
        }
    }

    public void onClickSkinBtn()
    {
        // Sends an analytics event and plays the click sound before opening the skin chooser.
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_BILL_HERO_BUTTON);
        Singleton<AudioManager>.Instance.playButton();
        UIClass uiClass = UIManager.CreateUI(UIType.UI_ChooseSkinPanel);
        if (uiClass != null)
        {
            ChooseSkinPanelManager chooseSkinPanelManager = uiClass.obj.GetComponent<ChooseSkinPanelManager>();
            chooseSkinPanelManager.setNewHeroInfo(null, false);
        }
    }

    public void onClickHomeBtn()
    {
        // Clears the battle manager's reward state first, so the next results screen does not show
        // this match's reward.
        Singleton<BattleManager>.Instance.resetReward();
        Singleton<AudioManager>.Instance.playButton();
        // Closes every open UI before creating the start screen, so the start screen is the only
        // panel left.
        UIManager.PopAll();
        UIManager.CreateUI(UIType.UI_Start);
        Singleton<AdsManager>.Instance.showOpenScreenAds(2);
    }

    public void onClickRestartBtn()
    {
        // The enter click is reported before the network check, so it is counted even when there
        // is no connection.
        LorvelixUtils.reportBattleRoyaleEnter(LorvelixUtils.BattleRoyaleEnterClickType.BattleRoyaleEnterClickType_Enter);

        // Network check.
        if (!DeviceHelper.isNetworkReady())
        {
            // The tip is placed at y = GameConfigs.height / 10 * 2, a fifth of the configured
            // height; a height of 1280 gives 256.
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2, 0), false);
            return;
        }

        BattleRoyaleSendContent content = new BattleRoyaleSendContent();

        // Asks the server for the player's battle royale state. The callback reports the request's
        // error code, timing and URL to the report server before doing anything else.
        Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_BattleRoyale, content, (NetData netdata) =>
           {
               Singleton<ReportServer>.Instance.ReportHttp(
                       ReportHttpTaskType.HttpTaskType_BattleRoyale,
                       netdata._errorCode,
                       
                       Singleton<NetManager>.Instance.httpRequestTime[netdata._key],
                       Singleton<NetManager>.Instance.m_dicHttpUrls[netdata._key]
                       );

               if (!netdata._isSuccess)
               {
                   if (Debugger.ifLog)
                       Debug.Log("jdoe : net error");
                   return;
               }

               // Casting the parsed object to IDictionary lets Contains test whether the "code"
               // key exists, instead of failing on a missing key.
               JsonData data = JsonMapper.ToObject(netdata._data);

               if (((IDictionary)data).Contains("code"))
               {
                   int ct = (int)data["code"];

                   if (ct == 0)
                   {
                       JsonData jdata = data["data"];

                       // State 0 or 1 opens the matching panel, which keeps polling. State 3 means
                       // a match is already paired, so the game is entered directly. Any other
                       // state does nothing.
                       int status = (int)jdata["state"];

                       // State is matching, jump to matching panel.
                       if (status == 0 || status == 1)
                       {
                           UIManager.CreateUI(UIType.UI_BattleRoyalePanel);
                       }
                       else if (status == 3)
                       {
                           UIManager.showLoading(true);

                           // The raw response passes through NetUtil.replaceString before parsing,
                           // and the result is kept in TempNetData as pairJsonData for the game to
                           // read.
                           Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netdata._data));
                           Debugger.Log(Singleton<TempNetData>.Instance.pairJsonData.ToJson());

                           Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
                           GameLogic.ModeManager.setModeType(EModeType.eBattleRoyale);

                           // The mode, arena type and pairing state are set before the socket
                           // connection starts.
                           Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;
                           Singleton<NetManager>.Instance.onConnectSocket();
                       }
                   }
                   else
                   {
                       if (Debugger.ifLog)
                           Debug.Log("jdoe : code is " + ct);
                       // A non-zero code shows the same no-network tip as a failed connection
                       // check.
                       Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2, 0), false);
                   }
               }
               else
               {
                   // A response without a "code" field is treated like a failed request and shows
                   // the no-network tip.
                   Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2, 0), false);
                   if (Debugger.ifLog)
                       Debug.Log("jdoe : code is missing");
               }
           });
    }

    /// <summary>
    /// Toggles the label with today's reward total on each press; it does nothing if the label is
    /// not assigned.
    /// </summary>
    public void onClickRewardInfoBtn()
    {
        if (m_labelInfoGather != null)
            m_labelInfoGather.gameObject.SetActive(!m_labelInfoGather.gameObject.activeSelf);
    }
}
