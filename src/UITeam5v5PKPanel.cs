/*
 * Drives the 5v5 team lobby. It shows a captain slot and four member slots, mirrors the team
 * manager's member list and state, and handles starting or cancelling pairing with a ten-second
 * countdown, kicking, quitting, a periodically fetched list of recent teammates, and share-based
 * invites. Start calls initData before initUI so the five cached member models and skin configs
 * exist before the first draw. Update then polls checkTeamState and updateTeamData every 0.1
 * seconds. The poll is paused through m_bStopUpdate while a start, cancel or quit request waits
 * for its result callback. Slot index 0 is the captain and 1 to 4 are members, and that index is
 * shared by playerUIList and localTeamData.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITeam5v5PKPanel : MonoBehaviour
{
    /// <summary>
    /// The countdown length in seconds. updateTime subtracts one per second, so starting from 10
    /// the tenth tick, about ten seconds after the first call, reaches zero and ends the countdown.
    /// </summary>
    private const int COUNT_DOWN_TIME = 10;
    /// <summary>
    /// The sprite shown for an empty slot or a skin id with no config entry; other avatars are
    /// built as "char_" plus a skin id in the same naming pattern.
    /// </summary>
    private const string defaultHeadIcon = "char_0";
    public UILabel m_labelInfo;
    public UIButton m_btnStart;
    public UIButton m_btnCancle;
    public UILabel m_labelStart;
    public UILabel m_labelCancle;
    public UIButton m_btnBack;
    /// <summary>
    /// Holds one child per recent teammate, built from the mate prefab; each child is renamed to
    /// the mate's uid, which notifyMateUpdate reads back to match team members.
    /// </summary>
    public UIGrid m_uigridRecentList;
    public UILabel m_labelWaitBegin;

    public UIScrollView m_uiscrollviewRecentList;

    public UILabel m_labelTitle;
    public UILabel m_labelRecentMate;
    //user info
    public UILabel m_labelCaptainName;
    public UISprite m_sprCaptainAvator;
    /// <summary>
    /// Passed as the captain's sprSearch in initPlayerUI, so the captain slot has no separate
    /// search sprite.
    /// </summary>
    public UISprite m_sprCaptainBg;
    public UISprite m_sprCaptainMe;

    /// <summary>
    /// Each numbered group of widgets is bundled into one playerUI by initPlayerUI; the kickoff
    /// button's parent object, not the button, is what gets shown or hidden.
    /// </summary>
    public UIButton m_btnKickOff_1;
    public UIButton m_btnInvite_1;
    public UILabel m_labelMemberName_1;
    public UISprite m_sprMemberAvator_1;
    public UISprite m_sprMemberSearch_1;
    public UISprite m_sprMemberMe_1;
    public UILabel m_labelTime_1;

    public UIButton m_btnKickOff_2;
    public UIButton m_btnInvite_2;
    public UILabel m_labelMemberName_2;
    public UISprite m_sprMemberAvator_2;
    public UISprite m_sprMemberSearch_2;
    public UISprite m_sprMemberMe_2;
    public UILabel m_labelTime_2;

    public UIButton m_btnKickOff_3;
    public UIButton m_btnInvite_3;
    public UILabel m_labelMemberName_3;
    public UISprite m_sprMemberAvator_3;
    public UISprite m_sprMemberSearch_3;
    public UISprite m_sprMemberMe_3;
    public UILabel m_labelTime_3;

    public UIButton m_btnKickOff_4;
    public UIButton m_btnInvite_4;
    public UILabel m_labelMemberName_4;
    public UISprite m_sprMemberAvator_4;
    public UISprite m_sprMemberSearch_4;
    public UISprite m_sprMemberMe_4;
    public UILabel m_labelTime_4;

    /// <summary>
    /// Bundles the widgets of one slot so loops can address every slot by index; for the captain,
    /// kickoff, invite and time are null. Copies taken from the list still point to the same
    /// widgets, so changing a widget through a copy changes the screen.
    /// </summary>
    public struct playerUI
    {
        public UIButton btnKickoff;
        public UIButton btnInvite;
        public UILabel labelName;
        public UISprite sprAvator;
        public UISprite sprSearch;
        public UISprite sprMe;
        public UILabel labelTime;
        public playerUI(UIButton kickoff, UIButton invite, UILabel name, UISprite avator, UISprite search, UISprite me, UILabel time)
        {
            btnKickoff = kickoff;
            btnInvite = invite;
            labelName = name;
            sprAvator = avator;
            sprSearch = search;
            sprMe = me;
            labelTime = time;
        }
    }

    //bool variates
    private float m_nTotalTime = COUNT_DOWN_TIME;
    /// <summary>
    /// Guards startCountDown so the repeated calls made while polling in Pairing_Mate don't stack
    /// more updateTime invokes; m_nTotalTime above holds the seconds left and is reset to
    /// COUNT_DOWN_TIME by removeCountDwon.
    /// </summary>
    private bool m_bCountDown = false;
    /// <summary>
    /// Index 0 is the captain and 1 to 4 the members, the same indices used for localTeamData.
    /// </summary>
    private List<playerUI> playerUIList = new List<playerUI>();
    /// <summary>
    /// Accumulates frame time so Update polls the team state at most once per 0.1 seconds.
    /// </summary>
    private float passingTime;
    /// <summary>
    /// Cached copy of the five slots, compared with the manager's member list by userId to decide
    /// which slot to redraw; a userId of zero or less is treated as an empty slot.
    /// </summary>
    private List<TeamMemModel> localTeamData = new List<TeamMemModel>();
    private int curPlayerNum;
    /// <summary>
    /// Set when a start, cancel or quit request is sent and cleared in its result callback. While
    /// it is set, Update still checks for being kicked but skips polling, the manager's update and
    /// the Escape key.
    /// </summary>
    private bool m_bStopUpdate = false;
    /// <summary>
    /// Set when Start is pressed and read once the state moves past mate pairing, to report the
    /// matching time; zero means there is nothing to report.
    /// </summary>
    private long m_nStartPairTime = 0;

    #region [MonoBehaviour]

    /// <summary>
    /// Seconds since the last recent-mate request or response, counted only while Update is not
    /// paused; over 60 lets sychRecentMate send again even with no response yet.
    /// </summary>
    private float recentMateTime = 0;
    /// <summary>
    /// Loaded once in initData and searched linearly by getSkinCfgByID.
    /// </summary>
    private List<SkinItemConfig> skinConfigList = new List<SkinItemConfig>();
    /// <summary>
    /// True while no recent-mate request is outstanding; cleared when one is sent and set again by
    /// reponseRecentMate.
    /// </summary>
    private bool isReponseRecentMate = true;

    /// <summary>
    /// initData must run before initUI, because initUI ends in updateTeamData, which indexes
    /// localTeamData and looks up skin configs.
    /// </summary>
    void Start()
    {
        initData();
        initUI();
        // The first recent-mate sync runs after one second and then every ten seconds; OnDestroy
        // cancels it.
        InvokeRepeating("sychRecentMate", 1, 10.0f);//second
        // Removed again in OnDestroy so a destroyed panel no longer gets team-change events.
        EventDispatcher.instance.AddEventListener(EventNameList.eEvent5v5DataChanged, notifyMateUpdate);
        SetMainDiamodCoinVisible(true);
    }
    /// <summary>
    /// Shows or hides the gold and diamond display owned by the start UI; if that UI or its
    /// LoginPanelManager can't be found, nothing happens.
    /// </summary>
    private void SetMainDiamodCoinVisible(bool isShow)
    {
        GameObject startGo = UIManager.GetUI(UIType.UI_Start);
        if (startGo)
        {
            LoginPanelManager login = startGo.GetComponent<LoginPanelManager>();
            if (login)
            {
                if (isShow)
                {
                    login.showGoldAndDiamondUI();
                }
                else
                {
                    login.hideGoldAndDiamondUI();
                }
            }
        }
    }
    /// <summary>
    /// Creates exactly five models, one per slot, so updateTeamData can index localTeamData by the
    /// position of each member in the manager's list.
    /// </summary>
    private void initData()
    {
        skinConfigList =  LoadSkill.getSkinConfigList();
        //prepare local data
        for (int i = 0; i < 5; ++i)
        {
            localTeamData.Add(new TeamMemModel());
        }
    }

    /// <summary>
    /// initPlayerUI runs first so playerUIList is filled before checkTeamState or showPairUI loop
    /// over it. updateTeamData(false) then ignores the DataChanged flag and compares every slot,
    /// drawing any slot whose server userId differs from the freshly made local model.
    /// </summary>
    private void initUI()
    {
        initPlayerUI();
        initLanguage();
        checkTeamState();
        updateTeamData(false);
    }

    private void initLanguage()
    {
        m_labelTitle.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_play");
        m_labelInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_under_tips");
        m_labelStart.text = Singleton<LanguageManager>.Instance.getLanguageByTID("began_fight_btn");
        m_labelCancle.text = Singleton<LanguageManager>.Instance.getLanguageByTID("cancel_match_btn");
        m_labelRecentMate.text = Singleton<LanguageManager>.Instance.getLanguageByTID("recently_teammates");
        m_labelWaitBegin.text = Singleton<LanguageManager>.Instance.getLanguageByTID("team_panel_wait");
    }

    /// <summary>
    /// The captain slot is filled from the local user only when this client is captain; otherwise
    /// refreshUIAtIndex(0) fills it from team data. Member slots start fully hidden, and Start and
    /// Cancel stay hidden until showPairUI decides.
    /// </summary>
    private void initPlayerUI()
    {
        //player 2 - 5 ui, +kickoff button
        playerUI captain = new playerUI(null, null, m_labelCaptainName, m_sprCaptainAvator, m_sprCaptainBg, m_sprCaptainMe, null);
        playerUI player_1 = new playerUI(m_btnKickOff_1, m_btnInvite_1, m_labelMemberName_1, m_sprMemberAvator_1, m_sprMemberSearch_1, m_sprMemberMe_1, m_labelTime_1);
        playerUI player_2 = new playerUI(m_btnKickOff_2, m_btnInvite_2, m_labelMemberName_2, m_sprMemberAvator_2, m_sprMemberSearch_2, m_sprMemberMe_2, m_labelTime_2);
        playerUI player_3 = new playerUI(m_btnKickOff_3, m_btnInvite_3, m_labelMemberName_3, m_sprMemberAvator_3, m_sprMemberSearch_3, m_sprMemberMe_3, m_labelTime_3);
        playerUI player_4 = new playerUI(m_btnKickOff_4, m_btnInvite_4, m_labelMemberName_4, m_sprMemberAvator_4, m_sprMemberSearch_4, m_sprMemberMe_4, m_labelTime_4);
        playerUIList.Add(captain);
        playerUIList.Add(player_1);
        playerUIList.Add(player_2);
        playerUIList.Add(player_3);
        playerUIList.Add(player_4);

        if(Singleton<Team5v5Manager>.Instance.IsCaptain)
        {
            string name = Singleton<UserDataManager>.Instance.NickName;
            m_labelCaptainName.text = name;
            //有可能是网络蓝通的头像
            int icon = Singleton<UserDataManager>.Instance.GetSkinResID();
            // Builds the sprite name from the local user's skin resource id, e.g. an id of 7 gives
            // "char_7".
            m_sprCaptainAvator.spriteName = "char_" + icon;

            m_labelWaitBegin.gameObject.SetActive(false);
        }
        else
        {
            m_labelWaitBegin.gameObject.SetActive(true);
        }
        m_btnStart.gameObject.SetActive(false);
        m_btnCancle.gameObject.SetActive(false);
        // 1 - 4 kickoff and search label is shown on pair mode
        for( int i = 1; i<playerUIList.Count; ++i )
        {
            playerUI player = playerUIList[i];
            player.labelName.gameObject.SetActive(false);
            player.btnKickoff.transform.parent.gameObject.SetActive(false);

            // All four kickoff buttons share OnClickButton, which finds the slot by comparing the
            // clicked GameObject.
            UIEventListener.Get(player.btnKickoff.gameObject).onClick = this.OnClickButton;
            UIEventListener.Get(player.btnInvite.gameObject).onClick = this.onClickInvitateBtn;
            player.sprSearch.gameObject.SetActive(false);
            player.sprAvator.gameObject.SetActive(false);
            player.labelTime.gameObject.SetActive(false);
        }
        setInviteMode();
}
    /// <summary>
    /// On the CN channel, if the cloud setting doesn't enable invites, the method returns before
    /// any share button is looked up, so those buttons keep the prefab's state and get no click
    /// handlers. Otherwise every named child under "scaleContainer" must exist, since .gameObject
    /// is read from each FindChild result.
    /// </summary>
    private void setInviteMode() {
        //for wpios shenhe review
        if (UmengUtils.m_channel == ChannelType.CN) {
            if (!isShowInvite()) {
                return;
            }
        }
        GameObject wechatObj = transform.FindChild("scaleContainer").FindChild("weixin").gameObject;
        GameObject qqObj = transform.FindChild("scaleContainer").FindChild("qq").gameObject;
        GameObject qqObjTop = transform.FindChild("scaleContainer").FindChild("qqtop").gameObject;
        GameObject messagerObj = transform.FindChild("scaleContainer").FindChild("facebook").gameObject;
        GameObject systemObj = transform.FindChild("scaleContainer").FindChild("share").gameObject;
        UIEventListener.Get(wechatObj).onClick = this.onClickWechatBtn;
        UIEventListener.Get(qqObj).onClick = this.onClickQQBtn;
        UIEventListener.Get(qqObjTop).onClick = this.onClickQQBtn;
        // All three direct share buttons start hidden and are shown below only if their share type
        // is supported.
        wechatObj.SetActive(false);
        qqObj.SetActive(false);
        qqObjTop.SetActive(false);

        UIEventListener.Get(systemObj).onClick = this.onClickSystemShareBtn;
        systemObj.SetActive(true);
        systemObj.transform.FindChild("info").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("invite_mate");

        // In Simplified Chinese the direct buttons depend on support. With both WeChat and QQ
        // share types supported, weixin and qq show and system share hides. With only the QQ type,
        // qqtop shows instead of qq and system share stays. With neither, only system share shows.
        if (Singleton<LanguageManager>.Instance.getLanguageType() == UnityEngine.SystemLanguage.ChineseSimplified) {
            Debugger.Log("kick id mideno:UNITY_IPHONE");
            bool hasWechat = false;
            bool hasQQ = false;
            if (ShareHelper.isSupportShareType(ShareType.SHARE_WECHAT)) {
                hasWechat =true;
                wechatObj.SetActive(true);
            }
            if (ShareHelper.isSupportShareType(ShareType.SHARE_QQ)) {
                hasQQ = true;
                if (hasWechat) {
                    qqObj.SetActive(true);
                }else {
                    qqObjTop.SetActive(true);
                }
            }
            //如果安装了微信qq，则不显示分享调出系统面板分享
            if (hasWechat&&hasQQ) {
                systemObj.SetActive(false);
            }
        }else {
            wechatObj.SetActive(false);
            qqObj.SetActive(false);

            messagerObj.SetActive(true);
            messagerObj.transform.FindChild("info").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("invite_facebook_friend");
            systemObj.SetActive(true);
            if (ShareHelper.isSupportShareType(ShareType.SHARE_MESSAGER))
            {
                UIEventListener.Get(messagerObj).onClick = this.onClickMessagerBtn;
            }
            else
            {
                messagerObj.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                messagerObj.GetComponent<BoxCollider>().enabled = false;
            }
            UIEventListener.Get(systemObj).onClick = this.onClickSystemShareBtn;
        }
    }

    //倒计时
    private void startCountDown()
    {
        // Shows the seconds left on slots 1 to 4 and schedules updateTime every second, starting
        // one second from now. Repeated calls do nothing until removeCountDwon clears
        // m_bCountDown.
        if (!m_bCountDown)
        {
            for (int i = 1; i < playerUIList.Count; ++i)
            {
                playerUI player = playerUIList[i];
                if (player.labelTime != null)
                {
                    player.labelTime.gameObject.SetActive(true);
                    player.labelTime.text = m_nTotalTime.ToString();
                }
            }
            Debugger.Log("startCountDown");
            InvokeRepeating("updateTime", 1.0f, 1.0f);
            m_bCountDown = true;
        }
    }

    private void updateTime()
    {
        // From 10, the ticks show 9, 8 and so on down to 0. On the tick that reaches 0, only the
        // captain cancels the pairing and logs the automatic cancel, and every client then stops
        // and resets the countdown.
        m_nTotalTime--;
        for (int i = 1; i < playerUIList.Count; ++i)
        {
            playerUI player = playerUIList[i];
            if (player.labelTime != null)
            {
                player.labelTime.text = m_nTotalTime.ToString();
            }
        }
        if (m_nTotalTime <= 0)
        {
            if (Singleton<Team5v5Manager>.Instance.IsCaptain)
            {
                onClickCancelBtn();
                UmengUtils.m_builder.SendMessageByID(GAEventType.AUTO_CANCEL_MATCH_IN_5v5);
            }
            removeCountDwon();
        }
    }

    /// <summary>
    /// Hides the time labels and resets the time on every call, but cancels the invoke only if a
    /// countdown runs. This lets checkTeamState call it on each poll without harm.
    /// </summary>
    public void removeCountDwon()
    {
        for (int i = 1; i < playerUIList.Count; ++i)
        {
            playerUI player = playerUIList[i];
            if (player.labelTime != null)
            {
                player.labelTime.gameObject.SetActive(false);
            }
        }

        m_nTotalTime = COUNT_DOWN_TIME;
        if (m_bCountDown)
        {
            Debugger.Log("removeCountDwon");
            CancelInvoke("updateTime");
            m_bCountDown = false;
            for (int i = 1; i < playerUIList.Count; ++i)
            {
                playerUI player = playerUIList[i];
                if (player.labelTime != null)
                {
                    // Puts the reset value back on the hidden labels so the next startCountDown
                    // doesn't briefly show the old number.
                    player.labelTime.text = m_nTotalTime.ToString();
                }
            }
        }
    }

    //检查网络
    private bool checkNetwork()
    {
        // Counts the state codes 1, 2, 3 and 5 from DeviceHelper.getNetWorkState as online and any
        // other code as offline.
        int netState = DeviceHelper.getNetWorkState();
        return netState == 1 || netState == 2 ||
            netState == 3 || 5 == netState;
    }
    /// <summary>
    /// Ignores kicks while pairing for mates or enemies, and when offline shows a tip and sends
    /// nothing. Otherwise it finds the slot whose kickoff button was clicked and asks the manager
    /// to kick that slot's cached userId.
    /// </summary>
    private void OnClickButton(GameObject button)
    {
        if(Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Mate ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Enemy)
        {
            return;
        }

        Singleton<AudioManager>.Instance.playButton();
        if(!checkNetwork())
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), 
        new UnityEngine.Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            return;
        }
        for (int i = 1; i < playerUIList.Count; ++i)
        {
            playerUI player = playerUIList[i];
            if (player.btnKickoff.gameObject == button)
            {
                int kick_id = localTeamData[i].userId;
                Singleton<Team5v5Manager>.Instance.kickOffMember(kick_id);
                Debugger.Log("kick id :" + kick_id);
                break;
            }
        }
    }

    /// <summary>
    /// Starts the countdown at once, before the server answers, and pauses polling until
    /// startPairResult runs. The timestamp taken here is what checkTeamState later subtracts to
    /// report the matching time.
    /// </summary>
    public void onClickStartBtn()
    {
        Singleton<AudioManager>.Instance.playButton();
        Singleton<Team5v5Manager>.Instance.startPair(startPairResult);
        UIManager.showLoading(true);
        m_bStopUpdate = true;
        startCountDown();
        UmengUtils.m_builder.SendMessageByID(GAEventType.BEGIN_PLAY_5V5);
        m_nStartPairTime = NetUtil.GetTimeStamp();
    }

    /// <summary>
    /// On success, marks the manager as pairing and switches the empty slots to search mode. On
    /// failure, only ERROR_CODE_START_PAIR_ERROR shows a tip and other codes are only logged.
    /// </summary>
    private void startPairResult(bool bSuccess, Team5v5Manager.ERROR_CODE code)
    {
        m_bStopUpdate = false;
        UIManager.showLoading(false);
        if (bSuccess)
        {
            Singleton<Team5v5Manager>.Instance.StartPair = true;
            showPairUI(true);            
        }
        else
        {
            Debugger.Log("start pair failed code is " + code);
            if (code == Team5v5Manager.ERROR_CODE.ERROR_CODE_START_PAIR_ERROR)
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("start_pair_fail"),
                new UnityEngine.Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            }
        }
    }

    /// <summary>
    /// Public so both the Cancel button and updateTime's automatic cancel can call it; polling
    /// stays paused until cancelPairResult runs.
    /// </summary>
    public void onClickCancelBtn()
    {
        Singleton<AudioManager>.Instance.playButton();
        Singleton<Team5v5Manager>.Instance.cancelPair(cancelPairResult);
        UIManager.showLoading(true);
        m_bStopUpdate = true;
        UmengUtils.m_builder.SendMessageByID(GAEventType.MANUAL_CANCEL_MATCH_IN_5V5);
    }

    /// <summary>
    /// Only a successful cancel stops the countdown and returns the slots to invite mode; a failure
    /// is only logged.
    /// </summary>
    private void cancelPairResult(bool bSuccess, Team5v5Manager.ERROR_CODE code)
    {
        m_bStopUpdate = false;
        UIManager.showLoading(false);
        if(bSuccess)
        {
            removeCountDwon();
            showPairUI(false); 
        }
        else
        {
            Debugger.Log("cancel pair fail code is " + code);
        }
    }

    //bShow-是否显示
    private void showPairUI(bool bShow)
    {
        // For each member slot, an empty one (userId 0 or less) shows the search sprite and
        // countdown when bShow is true and the invite button otherwise. A filled slot hides
        // search, invite and time, and shows kickoff only outside pairing and only to the captain.
        // Example: a captain with slot 2 filled and bShow false sees kickoff on slot 2 and invite
        // on slots 1, 3 and 4.
        for(int i = 1; i<playerUIList.Count; ++i )
        {
            playerUI player = playerUIList[i];
            if(localTeamData[i].userId <=0)
            {
                player.sprAvator.spriteName = defaultHeadIcon;
                player.sprSearch.gameObject.SetActive(bShow);
                player.btnInvite.gameObject.SetActive(!bShow);
                player.btnKickoff.gameObject.transform.parent.gameObject.SetActive(false);
                player.labelTime.gameObject.SetActive(bShow);
            }
            else
            {
                player.sprSearch.gameObject.SetActive(false);
                player.btnInvite.gameObject.SetActive(false);
                player.btnKickoff.gameObject.transform.parent.gameObject.SetActive(!bShow && Singleton<Team5v5Manager>.Instance.IsCaptain);
                player.labelTime.gameObject.SetActive(false);
            }
        }
        // Only the captain ever sees Start or Cancel, and never both together.
        if (Singleton<Team5v5Manager>.Instance.IsCaptain)
        {
            m_btnStart.gameObject.SetActive(!bShow);
            m_btnCancle.gameObject.SetActive(bShow);
        }
        else
        {
            m_btnStart.gameObject.SetActive(false);
            m_btnCancle.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Leaving is refused in every pairing, countdown, to-GC or in-game state. Otherwise a
    /// confirmation tip is opened with setTips(2), and quitCallBack receives the choice.
    /// </summary>
    public void onClickBackBtn()
    {
        Singleton<AudioManager>.Instance.playButton();
        if (Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Mate ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_CountDown ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Enemy ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_TO_GC ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_InGame)
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("can_not_quit_pair"),
                new UnityEngine.Vector3(0,GameConfigs.height/10 * 2, 0),false);
            return;
        }
        UIManager.CreateUI(UIType.UI_TeamSelectTips);
        TeamTipsSelected script = UIManager.GetUI(UIType.UI_TeamSelectTips).GetComponent<TeamTipsSelected>();
        script.setButtonCallback(quitCallBack);
        script.setTips(2);
    }

    //解散房间回调
    private void dissolveCallBack(int mode, int button)
    {//取消
        // Any button value other than 0 quits the team straight away; unlike quitCallBack, it
        // neither pauses polling nor shows loading.
        if (button == 0)
        {
            return;
        }

        Singleton<Team5v5Manager>.Instance.quitTeam(quitTeamResult);
    }

    //退出回调
    private void quitCallBack(int mode, int button)
    {//取消
        // The state is checked again because it may have moved into pairing or a game while the
        // dialog was open.
        if (button == 0)
        {
            return;
        }
        if (Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Mate ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_CountDown ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Enemy ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_TO_GC ||
            Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_InGame)
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("can_not_quit_pair"),
                new UnityEngine.Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            return;
        }

        UmengUtils.m_builder.SendMessageByID(GAEventType.QUIT_IN_5V5_PANEL);
        UIManager.showLoading(true);
        m_bStopUpdate = true;
        Singleton<Team5v5Manager>.Instance.quitTeam(quitTeamResult);
    }

    /// <summary>
    /// A success, or any error other than ERROR_CODE_TEAM_PAIRING, leaves the panel the same way:
    /// pop it, open the start UI and reset the manager. Only the pairing error keeps the panel and
    /// shows a tip.
    /// </summary>
    private void quitTeamResult(bool bSuccess, Team5v5Manager.ERROR_CODE code)
    {
        m_bStopUpdate = false;
        UIManager.showLoading(false);
        if (bSuccess)
        {
            UIManager.PopUI();
            UIManager.CreateUI(UIType.UI_Start);
            Singleton<Team5v5Manager>.Instance.reset();
        }
        else
        {
            switch(code)
            {
                case Team5v5Manager.ERROR_CODE.ERROR_CODE_TEAM_PAIRING:
                    {
                        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("can_not_quit_pair"),
                new UnityEngine.Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                    }
                    break;
                default:
                    {
                        UIManager.PopUI();
                        UIManager.CreateUI(UIType.UI_Start);
                        Singleton<Team5v5Manager>.Instance.reset();
                    }
                    break;
            }
        }
    }

    void Update()
    {
        // Checked before m_bStopUpdate, so a kick is handled even while a request waits for its
        // result; PopAll clears every open UI before the start UI is made again.
        if(Singleton<Team5v5Manager>.Instance.BeKickOffed)
        {
            Singleton<Team5v5Manager>.Instance.reset();
            Singleton<TipsManager>.Instance.showTeamTips(4);
            UIManager.PopAll();
            UIManager.CreateUI(UIType.UI_Start);
            return;
        }
        if(m_bStopUpdate)
        {
            return;
        }
        // Both timers grow only while polling is not paused, so recentMateTime also stands still
        // during a pending start, cancel or quit.
        passingTime+=Time.deltaTime;
        recentMateTime += Time.deltaTime;
        // At 60 frames per second this polls about every sixth frame; setting passingTime to 0
        // drops any overshoot past 0.1 seconds.
        if (passingTime >= 0.1f)
        {
            passingTime = 0;
            checkTeamState();
            updateTeamData();
        }
        Singleton<Team5v5Manager>.Instance.update();
        // Escape follows the same checks as the back button.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            onClickBackBtn();
        }

    }

    //检查状态
    private void checkTeamState()
    {
        // Maps the manager's state to panel actions on every poll, so each branch repeats until
        // the state changes. End makes a non-captain leave. Pairing_Enemy or CountDown swaps this
        // panel for the pre-game panel. The concentrate and cancel states return to idle slots,
        // and Pairing_Mate shows search mode and the countdown.
        switch(Singleton<Team5v5Manager>.Instance.Team_State)
        {
            case Team5v5Manager.TEAM_STATE.TEAM_STATE_End :
                {
                    if(!Singleton<Team5v5Manager>.Instance.IsCaptain)
                    {
                        Singleton<Team5v5Manager>.Instance.reset();
                        Singleton<TipsManager>.Instance.showTeamTips(5);
                        UIManager.PopUI();
                        removeCountDwon();
                    }
                }
                break;
            case Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Enemy:
            case Team5v5Manager.TEAM_STATE.TEAM_STATE_CountDown:
                {
                    long endTime = NetUtil.GetTimeStamp();
                    if(m_nStartPairTime != 0)
                    {
                        // The stamp difference is divided by 1000 with integer division, so a
                        // difference of 23500 gives 23.
                        endTime = (endTime - m_nStartPairTime) / 1000;
                        UmengUtils.m_builder.SendMessageByID(GAEventType.MATCH_MATES_IN_5V5, endTime.ToString());
                        // Cleared so the matching time is sent only once, even though this branch
                        // runs on every poll until the panel is popped.
                        m_nStartPairTime = 0;
                    }
                    UIManager.PopUI(UIType.UI_Team5V5Panel);
                    UIManager.CreateUI(UIType.UI_Team5V5Pre);
                    removeCountDwon();
                }
                break;
            case Team5v5Manager.TEAM_STATE.TEAM_STATE_Concentrate:
            case Team5v5Manager.TEAM_STATE.TEAM_STARE_RETURN_Concentrate:
            case Team5v5Manager.TEAM_STATE.TEAM_STARE_CancelPair:
                {
                    removeCountDwon();
                    showPairUI(false);
                }
                break;
            case Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Mate:
                {
                    showPairUI(true);
                    startCountDown();
                }
                break;
            default:
                break;
        }
    }

    //检查队伍数据是否发生改变
    private void updateTeamData(bool bCheckDataChanged=true)
    {
        // Unless forced by false, it does nothing until the manager sets DataChanged. A slot is
        // redrawn only when its userId changes, so a new nick or skin under the same userId isn't
        // shown. Example: a server list of A, B, 0, 0, 0 against a cache of A, 0, 0, 0, 0 redraws
        // only slot 1.
        if (bCheckDataChanged && !Singleton<Team5v5Manager>.Instance.DataChanged)
        {
            return;
        }
        Debugger.Log("Data Change");
        List<TeamMemModel> net_team = Singleton<Team5v5Manager>.Instance.getTeamMembers();
        // Walks the manager's list by position, so its index i is the slot index into
        // localTeamData and playerUIList.
        for ( int i =0; i<net_team.Count; ++i )
        {
            Debugger.Log("net uid :" + net_team[i].userId + ", local uid:" + localTeamData[i].userId);
            if(net_team[i].userId != localTeamData[i].userId)
            {
                localTeamData[i].userId = net_team[i].userId;
                localTeamData[i].eid = net_team[i].eid;
                localTeamData[i].nick = net_team[i].nick;
                localTeamData[i].leader = net_team[i].leader;
                localTeamData[i].skinId = net_team[i].skinId;
                localTeamData[i].index = net_team[i].index;

                refreshUIAtIndex(i);
            }
        }
        // Runs after every detected change so a client that is not captain never shows Start or
        // Cancel and always sees the waiting label.
        if(!Singleton<Team5v5Manager>.Instance.IsCaptain)
        {
            m_btnStart.gameObject.SetActive(false);
            m_btnCancle.gameObject.SetActive(false);
            m_labelWaitBegin.gameObject.SetActive(true);
        }
        else
        {
            m_labelWaitBegin.gameObject.SetActive(false);
        }
    }

    //被动更新UI
    private void refreshUIAtIndex(int refreshIndex)
    {
        // An empty slot hides its name, search sprite, kickoff and avatar. A filled slot shows the
        // avatar with the member's skin, the nick, and the "me" marker only when the userId is the
        // local user's. The null checks matter for slot 0, whose kickoff is null.
        Debugger.Log("refreshUIAtIndex：" + refreshIndex);
        playerUI player = playerUIList[refreshIndex];
        TeamMemModel data = localTeamData[refreshIndex];

        Debugger.Log("data index: " + data.index +", eid: " + data.eid +", userId: " + data.userId + ", nick: "+ data.nick + ", skinId: "+ data.skinId); 

        if (data.userId <= 0)
        {
            player.labelName.gameObject.SetActive(false);
            player.sprSearch.gameObject.SetActive(false);
            player.sprAvator.spriteName = defaultHeadIcon;

            if(player.btnKickoff!=null)
                player.btnKickoff.gameObject.transform.parent.gameObject.SetActive(false);

            if(player.sprAvator!= null)
                player.sprAvator.gameObject.SetActive(false);

            curPlayerNum--;
        }
        else
        {
            if (player.sprAvator != null)
                player.sprAvator.gameObject.SetActive(true);

            player.labelName.text = data.nick;
            player.labelName.gameObject.SetActive(true);
            //头像由默认资源决定，姓名从网络读取
            SkinItemConfig skinConfig = getSkinCfgByID(data.skinId);
            if(skinConfig != null)
            {
                player.sprAvator.spriteName = "char_" + skinConfig.skinId;
            }
            else
            {
                player.sprAvator.spriteName = defaultHeadIcon;
            }

            if (data.userId == Singleton<UserDataManager>.Instance.UserId)
            {
                if (player.sprMe != null)
                    player.sprMe.gameObject.SetActive(true);
            }
            else if (player.sprMe != null)
            {
                player.sprMe.gameObject.SetActive(false);
            }
            curPlayerNum++;
        }
    }

    //根据皮肤类型，从数据表里查找
    private SkinItemConfig getSkinCfgByID(int skinID)
    {
        // Returns the first config whose id matches, or null; every caller falls back to
        // defaultHeadIcon on null.
        foreach (SkinItemConfig config in skinConfigList)
        {
            if (config.id == skinID)
            {
                return config;
            }
        }
        return null;
    }

    /// <summary>
    /// Opens the easy tips UI and shows team tip 7 on top of it.
    /// </summary>
    public void onClickStartGrayBtn()
    {
        Singleton<AudioManager>.Instance.playButton();
        UIManager.CreateUI(UIType.UI_TeamEasyTips);
        Singleton<TipsManager>.Instance.showTeamTips(7);
    }

    private void sychRecentMate()
    {
        // Runs every ten seconds and skips while offline. It sends when no request is outstanding,
        // or when one has waited over 60 seconds. Example: a request with no reply blocks the next
        // five ticks, and the first tick after 60 counted seconds sends again, about 70 seconds
        // later.
        if (!checkNetwork())
        {
            return;
        }
        if ((isReponseRecentMate ||(!isReponseRecentMate&&recentMateTime>60)) )
        {
            isReponseRecentMate = false;
            recentMateTime = 0;
            // The request carries the local user id and an idType of 0; the reply goes to
            // reponseRecentMate.
            JsonObject obj = new JsonObject();
            obj.encode("userid", Singleton<UserDataManager>.Instance.UserId);
            obj.encode("idType",0);
            string element = Singleton<NetManager>.Instance.call(
             NetConfig.HttpTaskType.HttpTaskType_RECENTMATE,
            obj , string.Empty, reponseRecentMate);
            Debugger.Log("update url is " + element);
        }
    }

    private void sychInviteMate(string touserid)
    {
        // The invite analytics event is sent even when the target id is empty and no request goes
        // out.
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_SEND_MESSAGE);
        if (!string.IsNullOrEmpty(touserid))
        {
            JsonObject obj = new JsonObject();
            // Sends the target user, the sender's id and nick, and the current team id so the
            // receiver can join this team.
            obj.encode("toUser", touserid);
            obj.encode("fromUser", Singleton<UserDataManager>.Instance.UserId);
            obj.encode("fromUserName", Singleton<UserDataManager>.Instance.NickName);
            obj.encode("fromTeamId", Singleton<Team5v5Manager>.Instance.TeamId); 
            string element = Singleton<NetManager>.Instance.call(
             NetConfig.HttpTaskType.HttpTaskType_SENDINVITEMATE,
            obj, string.Empty, responseInviteMate);
            
            Debugger.Log("update url is ==================================" + element);
        }
    }
    private void responseInviteMate(NetData netData)
    {
        // Reports the request's timing and URL before removing its registered entry; the two
        // dictionaries are read by netData._key, so the report has to come first.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_SENDINVITEMATE, netData._errorCode,
          Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
    }

    private void reponseRecentMate(NetData netData)
    {
        // Same report-then-remove order as responseInviteMate.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_RECENTMATE, netData._errorCode,
          Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        // Cleared on any response, success or not, so the next ten-second tick may request again.
        isReponseRecentMate = true;
        recentMateTime = 0;
        List<RecentMateModel> mates = null;
        if (netData != null && netData._isSuccess)
        {
            if (!string.IsNullOrEmpty(netData._data))
            {
                if (m_uigridRecentList != null)
                {
                    Debugger.Log("reponseRecentMate------" + netData._data);
                    SyncRecentMateList list = LitJson.JsonMapper.ToObject<SyncRecentMateList>(netData._data);
                    if (list == null || list.data == null || list.data.m_mapMembers == null)
                    {
                        return;
                    }
                    // Only code 0 gives a member list; any other code leaves mates null and the
                    // grid as it is.
                    if (list.code == 0)
                    {
                        RecentMateListData data = list.data;
                        mates = data.m_mapMembers;
                    }
                   
                    if (mates != null && mates.Count > 0)
                    {

                        // With the same count, the existing children are reused in place;
                        // otherwise all are rebuilt. Example: 3 children and 5 mates destroys the
                        // 3 and adds 5.
                        if (mates.Count == m_uigridRecentList.transform.childCount)
                        {
                            for (int i = 0; i < mates.Count; i++)
                            {
                                GameObject mate = null;
                                mate = m_uigridRecentList.transform.GetChild(i).gameObject;
                                setGridItemData(mate, mates[i]);
                            }
                        }
                        else
                        {
                            while (m_uigridRecentList.transform.childCount > 0)
                            {
                                // DestroyImmediate lowers childCount at once, which is what lets
                                // this while loop end; a deferred destroy would leave the count
                                // unchanged.
                                DestroyImmediate(m_uigridRecentList.transform.GetChild(0).gameObject);
                            }
                            for (int i = 0; i < mates.Count; i++)
                            {
                                GameObject mate = null;
                                mate = NGUITools.AddChild(m_uigridRecentList.gameObject, Resources.Load("prefab/UI/mate") as GameObject);
                                setGridItemData(mate, mates[i]);
                            }
                            // New children are added at the grid's origin, so the grid has to lay
                            // them out again.
                            m_uigridRecentList.repositionNow = true;
                            m_uigridRecentList.Reposition();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 数据更新
    /// </summary>
    /// <param name="data"></param>
    public void notifyMateUpdate(object data)
    {
        // Handles the team data change event by walking each grid child, whose name is a uid set
        // in setGridItemData, and marking those now in the team as in game.
        if (m_uigridRecentList != null)
        {
            if (m_uigridRecentList.transform.childCount > 0)
            {
                for (int i = 0; i < m_uigridRecentList.transform.childCount; i++)
                {
                    if (m_uigridRecentList != null)
                    {
                        GameObject mate = null;
                        mate = m_uigridRecentList.transform.GetChild(i).gameObject;
                        if (mate != null)
                        {
                            string uid = mate.name;
                            if (!string.IsNullOrEmpty(uid))
                            {
                                resetMateState(mate, uid);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Compares each team member's userId as text with uid. On a match, the item shows the in-game
    /// background and label. Items that match no member are left as they are, so this only ever
    /// switches items to in game.
    /// </summary>
    private void resetMateState(GameObject gbMate, string uid) {
        lock (this)
        {
            List<TeamMemModel> mates = Singleton<Team5v5Manager>.Instance.getTeamMembers();
            if (mates != null && mates.Count > 0)
            {
                for (int i = 0; i < mates.Count; i++)
                {
                TeamMemModel mate = mates[i];
                if (mate != null)
                {
                    if (mate.userId.ToString().Equals(uid))
                    {
                        UISprite plus_bg = gbMate.transform.FindChild("plus_bg").gameObject.GetComponent<UISprite>();
                        UISprite fight_bg = gbMate.transform.FindChild("fight_bg").gameObject.GetComponent<UISprite>();
                        UISprite offline_bg = gbMate.transform.FindChild("offline_bg").gameObject.GetComponent<UISprite>();

                        plus_bg.gameObject.SetActive(false);
                        fight_bg.gameObject.SetActive(true);
                        fight_bg.transform.FindChild("duizhan").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("mate_ingame");;
                        offline_bg.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
 

    /// <summary>
    /// Returns early on a null item or model. It then fills the name and skin avatar and picks one
    /// of three backgrounds from model.state, where any state outside 0, 1 and 2 falls to offline.
    /// </summary>
    private void setGridItemData(GameObject gbMate, RecentMateModel model)
    { 
         if (gbMate == null || model==null)
        {
            return;
        }
        UILabel name = gbMate.transform.FindChild("Label_name").gameObject.GetComponent<UILabel>();
        name .text = model.uname;

        UISprite icon = gbMate.transform.FindChild("head").gameObject.GetComponent<UISprite>();
        if (icon)
        {
            SkinItemConfig skinConfig = getSkinCfgByID(model.icon);
            if (skinConfig != null)
            {
                icon.spriteName = "char_" + skinConfig.skinId;
            }
            else
            {
                icon.spriteName = defaultHeadIcon;
            }
        }

        UISprite plus_bg = gbMate.transform.FindChild("plus_bg").gameObject.GetComponent<UISprite>();
        UISprite fight_bg = gbMate.transform.FindChild("fight_bg").gameObject.GetComponent<UISprite>();
        UISprite offline_bg = gbMate.transform.FindChild("offline_bg").gameObject.GetComponent<UISprite>();
        //0 ：不在线 1：对战中 2：房间中
        switch (model.state)
        {
            case 0:
            case 2:
                plus_bg.gameObject.SetActive(true);
                fight_bg.gameObject.SetActive(false);
                offline_bg.gameObject.SetActive(false);
                break;
            case 1:
                plus_bg.gameObject.SetActive(false);
                fight_bg.gameObject.SetActive(true);
                fight_bg.transform.FindChild("duizhan").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("mate_ingame");
                offline_bg.gameObject.SetActive(false);
                break;
            case -1:
            default:
                plus_bg.gameObject.SetActive(false);
                fight_bg.gameObject.SetActive(false);
                offline_bg.gameObject.SetActive(true);
                offline_bg.transform.FindChild("duizhan").gameObject.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("mate_off");
                break;
        }
        // Applied after the state switch so a mate already in this team shows as in game whatever
        // state the server sent.
        resetMateState(gbMate, model.uid.ToString());
        UIEventListener.Get(gbMate).onClick = this.selectMateItemCallback;
        // Renamed last to the uid, which is what notifyMateUpdate and selectMateItemCallback read
        // from the item.
        gbMate.name = model.uid.ToString();
    }

    /// <summary>
    /// Replays the selection animation by replacing any UISpriteAnimation with a fresh one. It then
    /// sends an invite to the uid stored in the item's name, but only when the item's MateItemUI
    /// allows a click and the device is online.
    /// </summary>
    public void selectMateItemCallback(GameObject obj)
    {
        if (obj != null)
        {
          GameObject select = obj.transform.FindChild("select").gameObject;

          UISpriteAnimation animation = select.GetComponent<UISpriteAnimation>();
          if (animation)
          {
              Destroy(animation);
          }
         animation = select.AddComponent<UISpriteAnimation>();
         // Plays the "xuanzhong" frames once at 12 frames per second.
         animation.namePrefix = "xuanzhong";
         animation.loop = false;
         animation.snap = false;
         animation.framesPerSecond = 12;
         Debugger.Log(obj.name);
         MateItemUI MateItemUI = obj.GetComponent<MateItemUI>();
         if (MateItemUI != null && MateItemUI.IsCanClick()) {
            if (checkNetwork()){
                sychInviteMate(obj.name);
                }
            }
           
        }
    }

    /// <summary>
    /// Stops the recent-mate timer and unhooks the team-change listener registered in Start.
    /// </summary>
    private void OnDestroy()
    {
        CancelInvoke("sychRecentMate");
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEvent5v5DataChanged, notifyMateUpdate);
    }
    /// <summary>
    /// Slot invite buttons always use the system share, and unlike the other share buttons they
    /// play no button sound.
    /// </summary>
    public void onClickInvitateBtn(GameObject button)
    {
        ShareHelper.inviteFriends5v5(ShareType.SHARE_SYSTEM);
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_SYSTEM);
    }
    /// <summary>
    /// Shares with the WeChat share type and logs the matching analytics event.
    /// </summary>
    public void onClickWechatBtn(GameObject obj) {
        Singleton<AudioManager>.Instance.playButton();
        ShareHelper.inviteFriends5v5(ShareType.SHARE_WECHAT);
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_WECHAT);
    }


    /// <summary>
    /// Shared by the qq and qqtop buttons, whichever of the two setInviteMode shows.
    /// </summary>
    public void onClickQQBtn(GameObject obj)
    {
        Singleton<AudioManager>.Instance.playButton();
        Debugger.Log("onClickQQBtn");
        ShareHelper.inviteFriends5v5(ShareType.SHARE_QQ);
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_QQ);
    }
    /// <summary>
    /// Only hooked up by setInviteMode when the messager share type is supported.
    /// </summary>
    public void onClickMessagerBtn(GameObject obj) {
        Singleton<AudioManager>.Instance.playButton();
        ShareHelper.inviteFriends5v5(ShareType.SHARE_MESSAGER);
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_MESSAGER);
    }


    /// <summary>
    /// Used by the system share button in both language branches of setInviteMode.
    /// </summary>
    public void onClickSystemShareBtn(GameObject obj)
    {
        Singleton<AudioManager>.Instance.playButton();
        Debugger.Log("onClickSystemShareBtn");
        ShareHelper.inviteFriends5v5(ShareType.SHARE_SYSTEM);
        UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_SYSTEM);
    }
    #region showMate
    /*
 重构根据审核配置显示
 */
    private bool isShowInvite() {
        // Reads the "section_show_invite" cloud value with getCloudData(2, ...); an empty value or
        // a missing "is_show_invite" key leaves the result false. Otherwise the value is parsed as
        // JSON and the key is read as a bool.
        bool isShow = false;
        string cloudkey = "section_show_invite";
        string cloudvalue = DeviceHelper.getCloudData(2, cloudkey);
       Debugger.Log("show invite: " + cloudvalue);
        if (cloudvalue != string.Empty) {
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(cloudvalue);
            // JsonData is cast to IDictionary so Contains can test for the key before the value is
            // indexed.
            if (((System.Collections.IDictionary)jsonData).Contains("is_show_invite")) {
                isShow = (bool)jsonData["is_show_invite"];
                Debugger.Log("show invite isShow:  "+ isShow);
            }
        }
        print("----------------------*6" + isShow);
        return isShow;
    }
    #endregion
    #endregion

}
