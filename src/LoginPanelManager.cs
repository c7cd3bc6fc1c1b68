/*
 * Drives the home screen: Start fills labels, arena backgrounds and the skin icon and registers
 * event listeners, while Update keeps currency labels, activity countdowns and any pending account
 * sync in step each frame. Mode, store, skin and notice buttons test, where they apply, the cloud
 * update url, the network and the account sync state. An unsynchronized account makes the button
 * store its target in enterNetType and start checkAccountSync, and the sync callback or the
 * polling in Update later replays that target through intoNetEntranceByEntrance. The arrows move
 * arenaIndex between minArenaIndex and arenaMaxIndex, and server calls fill the marquee, the
 * diamond counter and the battle royale entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public partial class LoginPanelManager : MonoBehaviour 
{
    /// <summary>
    /// Inspector references. Start, initUI and the refresh methods dereference many of them with no
    /// null test, so the prefab must assign those. Only some, such as titleBG, nexttipbgObj, the
    /// m_spr tags and the battle royale buttons, are tested for null before use.
    /// </summary>
    public GameObject logo;
    public UIPanel loginPanel;
    public UILabel currentScore;
    public UILabel bestScore;
    public UIInput inputItem;
    public UILabel inputLabel;
	
    public UIButton startButton;
    public UIButton offlineButton;
    public UIButton activityButton;
    public UIButton settingButton;
	public UIButton noticeButton;
    public UIButton testButton;
    public UIButton chooseSkinButton;
    public UIButton SkinButton;

    public UIPlayTween panelInAnim;

    public UILabel collectPercent;

    public GameObject testObj;

    public GameObject unlockobj;
    public GameObject lockobj;

    public UILabel howtoUnlockLabel;
    public UILabel nextArenaUnlockSkillLabel;

    public UIButton buttonLeft;
    public UIButton buttonRight;
    public UIButton moreButton;

    /// <summary>
    /// Hint next to the right arrow. It is shown when the arena after the current one carries the
    /// new-unlock flag. initUI, OnButtonLeft and OnButtonRight toggle it.
    /// </summary>
    [Header("右箭头动画节点")]
    [SerializeField]
    private GameObject rightAction;

    public UILabel teamBtnLabel;
    public UIButton teamBtn;
    public UILabel goldLabel;
    public GameObject titleBG;

    public UILabel diamondLabel;
    public UIButton adsBtn;
    public UILabel timeActivityInfo;
    public UILabel timeActivityInfo2;
    public UILabel timeActivityTitle;
    public UISprite timeActivityLock;
    public UISprite timeActivityTime;
    public UIButton timeActivityBtn;
    public UISprite timeBg;
    //限时限免
    public UISprite m_sprOneUnlimitedBetaTag;
    public UISprite m_sprOneUnlimitedIOSBetaTag;
    public UISprite m_sprOneUnlimitedNewTag;
    public UISprite m_sprShopRedDot;

    /// <summary>
    /// Filled in Start from four named children and kept parallel to arenaList. Position idx in one
    /// list matches idx in the other, and showBgByIndex indexes both with the same value.
    /// </summary>
    private List<GameObject> bgList = new List<GameObject>();
    /// <summary>
    /// Background currently shown. showBgByIndex hides it before activating the next one, so that
    /// path leaves a single entry of bgList active.
    /// </summary>
    private GameObject curBg = null;

    /// <summary>
    /// Stays null until the first onNameChange call, which loads the list once and reuses it
    /// afterwards.
    /// </summary>
    private List<string> sensitiveWord = null;
    //竞技场
    private List<GameObject> arenaList = new List<GameObject>();
    /// <summary>
    /// Arena icon currently shown. It is swapped together with curBg in showBgByIndex.
    /// </summary>
    private GameObject curArena = null;
    /// <summary>
    /// Container/arena node found in Start; its arena_icon1 to arena_icon4 children fill arenaList.
    /// </summary>
    private GameObject arenaicon = null;



    /// <summary>
    /// Marquee container. Its child nexttip carries a UILabel and a TweenPosition, which
    /// refreshMarqueeInfo and responseMarquee stretch for long text.
    /// </summary>
    public GameObject nexttipbgObj;

    /// <summary>
    /// Cached in Start from lockobj's lock_con child. updateUILockState writes the unlock progress
    /// text into it.
    /// </summary>
    private UILabel lock_con;
    /// <summary>
    /// Counter under home_diamond/times. Start hides it, and it becomes visible only when
    /// setVedioAdCount or onSyncWeekCardStateFinish computes a total above zero.
    /// </summary>
    private Transform videoDiamondCounts;
    private UILabel rewardLabel;
    private Transform startlabel;
    private Transform offlinelabel;
    /// <summary>
    /// Rest height of the start and offline labels. The press handlers move a label to labely - m_y
    /// while it is held and back to labely on release.
    /// </summary>
    private float labely;
    private bool startPress;
    private bool offlinePress;
    /// <summary>
    /// Press offset. For example, with labely at 0 a held button puts its label at y = -13.
    /// </summary>
    private float m_y = 13f;
    /// <summary>
    /// Skin resource id behind the chooseSkinButton sprites. skinIconUpdate compares it with
    /// UserDataManager to decide whether the sprites need rewriting.
    /// </summary>
    private int curSkinID = 1;
    /// <summary>
    /// Selected arena. It starts at eLow, but Start overwrites it with the saved arena type. The
    /// arrow handlers keep it between minArenaIndex and arenaMaxIndex by returning at either bound.
    /// </summary>
    private int arenaIndex = (int)EArenaType.eLow;
    private int arenaMaxIndex = (int)EArenaType.eDark;
    private int minArenaIndex = (int)EArenaType.eLow;
    /// <summary>
    /// Seconds spent waiting for a sync that a button found already running. 0 means no timer is
    /// running; Update and timeCountSynchDataIng advance it, and it is reset on finish or timeout.
    /// </summary>
    private float loadingCoutTime = 0;
    /// <summary>
    /// Arena name label. The arrow handlers, updateChangeAreanLeftRightButton and updateLanguage
    /// rewrite it from AgeManager's text id for arenaIndex.
    /// </summary>
    public UILabel label_arenaname;


    private void Awake()
    {
    }

    /// <summary>
    /// Shows the shop red dot if at least one skin config matches all three tests: skinNew equal to
    /// 1, the skin not yet unlocked, and isShowNewSkinTab true for its type. The loop stops at the
    /// first match. An empty config list, or no match, hides the dot. The object argument is
    /// ignored, so the same method serves as an event listener and as a direct call with null.
    /// </summary>
    void RefreshShopRedDot(object obj)
    {
        bool bShowRedDot = false;
        List<SkinItemConfig> skinConfigs = LoadSkill.getSkinConfigList();
        foreach(var skinconfig in skinConfigs)
        {
            //还没有解锁该皮肤，是发现皮肤，发现tab尚未打开过，则设置红点为true
            if(skinconfig.skinNew == 1 &&
                !Singleton<UserDataManager>.Instance.getIsUnlockSkinId(skinconfig.id) &&
                Singleton<NativeDataManager>.Instance.isShowNewSkinTab(skinconfig.skinType))
            {
                bShowRedDot = true;
                break;
            }
        }
        // The sprite is optional, and the computed state is simply dropped when it is not
        // assigned.
        if(m_sprShopRedDot != null)
        {
            m_sprShopRedDot.enabled = bShowRedDot;
        }
    }

    /// <summary>
    /// Start runs once and its order matters. arenaIndex is read from the saved arena type, and
    /// bgList and arenaList are filled, before initUI. initUI calls updateUILockState, which needs
    /// all three to pick the visible background. Listeners added here have matching removals in
    /// OnDestroy.
    /// </summary>
    void Start()
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.SHOW_HOME_INTERFACE);
        loginPanel.depth = 101;
		
		// Container/arena must exist. Transform.Find returns null for a missing child, and reading
		// gameObject from null throws before the if (arenaicon) test below is reached.
		arenaicon = transform.Find ("Container").Find ("arena").gameObject;
		arenaIndex = (int)Singleton<UserDataManager>.Instance.getArenaType();

        // Placeholder text shown while the input is empty, in the current language.
        inputItem.defaultText = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
        Debugger.Log("UserDataManager.Instance.NickName:   " + Singleton<UserDataManager>.Instance.NickName);
        // An empty stored nickname falls back to the name kept by NativeDataManager, itself
        // defaulting to an empty string. A non-empty stored nickname wins.
        if (Singleton<UserDataManager>.Instance.NickName == string.Empty)
        {
            inputItem.value = Singleton<NativeDataManager>.Instance.getNickName(string.Empty);
        }
        else
        {
            inputItem.value = Singleton<UserDataManager>.Instance.NickName;
        }

        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Start;

        startlabel = startButton.transform.Find("StartLabel");
        offlinelabel = offlineButton.transform.Find("StartLabel");

        startlabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("battle_online_daluandou");
        offlinelabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("offline_game");
        // The label is cached once here because updateUILockState writes to it every time the
        // arena changes.
        lock_con = lockobj.transform.Find("lock_con").GetComponent<UILabel>();
        activityButton.transform.FindChild("TeamBtnLabel").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("championship_mode");
        howtoUnlockLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_howtounlock");
        teamBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("createroom_teamplay");
        // Skin sprites are named char_ plus the resource id, so id 7 gives char_7. All three
        // button states get the same sprite, so the icon does not change when hovered or pressed.
        curSkinID = Singleton<UserDataManager>.Instance.GetSkinResID();
        string curSkinName = "char_" + curSkinID.ToString();
        chooseSkinButton.normalSprite = curSkinName;
        chooseSkinButton.hoverSprite = curSkinName;
        chooseSkinButton.pressedSprite = curSkinName;

        if (titleBG)
        {
            // Expects children title_bg1 to title_bg4. List position 0 holds title_bg1, which
            // matches the index - 1 used by showBgByIndex. Without titleBG the list stays empty
            // and showBgByIndex changes nothing.
            for (int i = 0;i < 4;i++)
            {
                string name = "title_bg" + (i + 1).ToString();
                bgList.Add(titleBG.transform.FindChild(name).gameObject);

            }
        }
		if (arenaicon)
		{
			// Same naming scheme for arena_icon1 to arena_icon4, giving arenaList the same order
			// as bgList.
			for (int i = 0; i < 4; i++)
			{
				string name = "arena_icon" + (i + 1).ToString();
				arenaList.Add (arenaicon.transform.FindChild(name).gameObject);

			}
		}

        videoDiamondCounts = transform.FindChild("home_diamond").FindChild("times");
        videoDiamondCounts.gameObject.SetActive(false);
        // The test widgets are visible only when the debugger flag for testing UI is on.
        testObj.SetActive(Debugger.ifStartUIShowTesting);

        initUI();

        // The persisted testing flag that OnTestButton toggles is copied into isTestPlayer here,
        // so the choice survives restarts.
        Singleton<GameValues>.Instance.isTestPlayer = Singleton<NativeDataManager>.Instance.getTesting();

        // With GameValues.isTesting set, OnStartButtonClick is invoked every second, beginning one
        // second after Start, with no user input.
        if (Singleton<GameValues>.Instance.isTesting)
        {
            InvokeRepeating("OnStartButtonClick", 1, 1);
        }

        // The small skin icon and the larger skin button both open the skin panel through the same
        // callback.
        if (chooseSkinButton != null)
        {
            UIEventListener.Get(chooseSkinButton.gameObject).onClick = ChooseSkinButtonCallBack;
        }

        if(SkinButton != null)
        { 
            UIEventListener.Get(SkinButton.gameObject).onClick = ChooseSkinButtonCallBack;
        }

        // These refreshes bring red dots, battle royale, inner-push entries, time battle, 5v5
        // state and the marquee up to date before any event arrives.
        RefreshShopRedDot(null);

        onUpdateBattleRoyaleUI(null);

        refreshInnerPushUI();

        checkTimeBattle();

        Singleton<Team5v5Manager>.Instance.check5V5Game();

        refreshMarqueeInfo();
        // Each listener added here has a matching RemoveEventListener in OnDestroy. A new listener
        // needs the same pairing so it is not left registered after the panel is gone.
        EventDispatcher.instance.AddEventListener(EventNameList.eEventNameChanged, onNameChanged);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventUpdateIdUI, onUpdateUI);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventUpdateBattleRoyaleState, onUpdateBattleRoyaleUI);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventRefreshSkinShopRedDot, RefreshShopRedDot);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventStartGuide, onStartGuide);
        EventDispatcher.instance.AddEventListener(EventNameList.eEventRefreshHomeGlodAndDiamond, OnRefreshHomeGlodAndDiamond);

        // If the accept-award flag is -1 and the old-user award flag is 1, the new money system UI
        // opens; otherwise UpdateTipsManager starts instead. The two never run together here.
        if (Singleton<NativeDataManager>.Instance.getAcceptAward() == -1 && Singleton<NativeDataManager>.Instance.getOldUserAcceptAward() == 1)
        {
            UIManager.CreateUI(UIType.UI_newMoneySystem);
        }
        else
        {
            Singleton<UpdateTipsManager>.Instance.OnStart();
        }

		syncWeekCardState ();

        Debugger.Log("loginpanel start end");
        // With no internet at start, NetForNotice.isStart is cleared. OnNoticeButton then sends
        // its notice-panel report on the next click.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (NetForNotice.Instance.isStart)
            {
                NetForNotice.Instance.isStart = false;
            }
        }
    }

    /// <summary>
    /// Undoes the registrations made in Start, one removal per listener. It also asks Unity to stop
    /// the enableRoyaleBtn coroutine.
    /// </summary>
    private void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventNameChanged, onNameChanged);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUpdateIdUI, onUpdateUI);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUpdateBattleRoyaleState, onUpdateBattleRoyaleUI); 
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventRefreshSkinShopRedDot, RefreshShopRedDot);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventStartGuide, onStartGuide);
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventRefreshHomeGlodAndDiamond, OnRefreshHomeGlodAndDiamond);
        StopCoroutine(enableRoyaleBtn());
    }

    /// <summary>
    /// Event handler for the gold and diamond refresh event. It reuses goldUpdate, which only
    /// rewrites labels whose text changed.
    /// </summary>
    private void OnRefreshHomeGlodAndDiamond(object obj)
    {
        this.goldUpdate();
    }

    /// <summary>
    /// Shows the beta tag only for OneUnlimitedMode 2 and the new tag only for 3; any other value
    /// hides both. Each sprite is optional, and the iOS beta tag is not touched here.
    /// </summary>
    private void onUpdateOneUnLimitedMode(object obj)
    {
        if (m_sprOneUnlimitedBetaTag != null)
        {
            m_sprOneUnlimitedBetaTag.gameObject.SetActive(Singleton<TempNetData>.Instance.OneUnlimitedMode == 2);
        }

        if(m_sprOneUnlimitedNewTag != null)
        {
            m_sprOneUnlimitedNewTag.gameObject.SetActive(Singleton<TempNetData>.Instance.OneUnlimitedMode == 3);
        }
    }

    /// <summary>
    /// Rebuilds score and arena widgets after user data changes. Clearing isLoadVideo lets Update
    /// request the video diamond count again the next time the sync state reads SynchronizedFinish.
    /// </summary>
    private void onUpdateUI(object obj)
    {
        isLoadVideo = false;

        int bestScore = Singleton<UserDataManager>.Instance.getBestScore();
        this.bestScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("bestscore") + bestScore.ToString();
        // The saved arena can differ from the one shown, so arenaIndex is reloaded before the
        // arrows and lock state are redrawn.
        arenaIndex = (int)Singleton<UserDataManager>.Instance.getArenaType();
        
        updateChangeAreanLeftRightButton();
        updateUILockState();

        // Both arrows are shown, then hidden at the matching bound. At minArenaIndex only the
        // right arrow stays, and at arenaMaxIndex only the left one.
        buttonLeft.gameObject.SetActive(true);
        buttonRight.gameObject.SetActive(true);
        if (arenaIndex == minArenaIndex)
        {
            buttonLeft.gameObject.SetActive(false);
        }
        if (arenaIndex == arenaMaxIndex)
        {
            buttonRight.gameObject.SetActive(false);
        }

    }

    private void onUpdateFirstChargeUI(object data)
    {
    }

    /// <summary>
    /// Event handler for nickname changes. The stored nickname passes through
    /// NetUtil.replaceSpecialString before it reaches the input box.
    /// </summary>
    private void onNameChanged(object data)
    {
        if (inputItem != null)
        {
            inputItem.value = NetUtil.replaceSpecialString(Singleton<UserDataManager>.Instance.NickName);
        }
    }

    //推送配置刷入口显示
    public void refreshInnerPushUI()
    {
        // The CN channel hides the more button and returns at once, so the setting card checks
        // below are skipped for it as well.
        if (UmengUtils.m_channel == ChannelType.CN)
        {
            moreButton.gameObject.SetActive(false);
            return;
        }
        // The family games entry and its red dot follow DeviceHelper. A tab-show report is sent
        // with value 1 whenever the entry is shown; OnMoreButton sends value 2 on click.
        if (DeviceHelper.canShowFamilyGames())
        {
            LorvelixUtils.reportTabShow(TAB_SENCE.SENCE_FAMILY, 1);
            Debugger.Log("innerPush canShowFamilyGames");
            moreButton.gameObject.SetActive(true);
            UISprite moreRedDot = moreButton.transform.FindChild("redot").GetComponent<UISprite>();
            if (DeviceHelper.canShowFamilyGamesRedDot())
            {
                Debugger.Log("innerPush canShowFamilyGamesRedDot");
                moreRedDot.gameObject.SetActive(true);
            }
            else
            {
                Debugger.Log("innerPush can not ShowFamilyGamesRedDot");
                moreRedDot.gameObject.SetActive(false);
            }
        }
        else
        {
            moreButton.gameObject.SetActive(false);
            Debugger.Log("innerPush can not ShowFamilyGames");
        }

        if (DeviceHelper.canShowSettingInnerCard())
        {
            LorvelixUtils.reportTabShow(TAB_SENCE.SENCE_SETTING, 1);
            Debugger.Log("innerPush canShowSettingInnerCard");
            // The setting red dot is only ever hidden here. When DeviceHelper allows it, its
            // current active state is left unchanged.
            UISprite settingRedDot = settingButton.transform.FindChild("redot").GetComponent<UISprite>();
            if (DeviceHelper.canShowSettingInnerCardRedDot())
            {
                Debugger.Log("innerPush canShowSettingInnerCardRedDot");
            }
            else
            {
                Debugger.Log("innerPush can not ShowSettingInnerCardRedDot");
                settingRedDot.gameObject.SetActive(false);
            }
        }
        else
        {
            Debugger.Log("innerPush can not ShowSettingInnerCard");
        }


    }

    //限时限免界面 国际化
    void resetTimeActivityLanguage()
    {
        // Without cloud activity data, the first info label shows the waiting text and the second
        // is hidden. Each child lookup is tested for null first, so every activity widget is
        // optional.
        if (timeActivityInfo)
        {
            if (_hasCloudData)
            {
                timeActivityInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_5v5_info");
                timeActivityInfo2.text = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_5v5_info2");
            }
            else
            {
                timeActivityInfo.text = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_wait");
                timeActivityInfo2.gameObject.SetActive(false);
            }
        }
        if (timeActivityTitle)
        {
            timeActivityTitle.text = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_5v5_title");
        }
        if (timeActivityLock && timeActivityLock.transform.FindChild("WaitLabel"))
        {
            timeActivityLock.transform.FindChild("WaitLabel").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_wait");
        }
        if (timeActivityTime && timeActivityTime.transform.FindChild("TimeLabel"))
        {
            timeActivityTime.transform.FindChild("TimeLabel").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_time");
        }
        if (timeActivityBtn && timeActivityBtn.transform.FindChild("WaitLabel"))
        {
            timeActivityBtn.transform.FindChild("WaitLabel").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_start_game");
        }
    }

    /// <summary>
    /// Runs each frame. It reports a changed nickname while the input has focus, refreshes currency
    /// labels and the activity countdown, and updates the battle royale countdown while it is above
    /// zero. It then fetches the video diamond count once per finished sync and polls a sync that a
    /// button found already running.
    /// </summary>
    void Update()
    {
        if (inputItem.isSelected)
        {
            ReportedNickName();
        }
        goldUpdate();
        activityUpdate();
        if (Singleton<TempNetData>.Instance.BattleRoyaleCDTime > 0f)
        {
            updateBattleRoyaleCD();
        }
        // isLoadVideo makes the video count request fire once after the account reaches
        // SynchronizedFinish, not every frame. The CN channel skips the request but still sets the
        // flag.
        if (!isLoadVideo && Singleton<UserDataManager>.Instance.getUserSynchroizedType() ==
             UserSynchroizedType.SynchronizedFinish)
        {
            isLoadVideo = true;
            if (UmengUtils.m_channel != ChannelType.CN)
            {
                sychVedioCountDown();
            }
        }
        // isSyncSwitch is set by buttons that found the sync in progress. The loading view stays
        // up until localSyncDataIng turns false or the wait times out.
        if (isSyncSwitch == true)
        {
            if (Singleton<UserDataManager>.Instance.localSyncDataIng == false)
            {
                isSyncSwitch = false;
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                // A sync that ended NoSynchronized shows the no-network tip. A finished one
                // replays the stored enterNetType through intoNetEntranceByEntrance; enterNetType
                // itself is not reset on this path.
                if (userSyncType == UserSynchroizedType.NoSynchronized)
                {
                    UIManager.showLoading(false);
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                }
                else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
                {
                    UIManager.showLoading(false);
                    Debugger.Log("UserDataManager.Instance.localSyncDataIng:  true    ");
                    intoNetEntranceByEntrance();
                }

                // The counter is reset and the repeating timer cancelled on either outcome, so a
                // later wait starts again from zero.
                loadingCoutTime = 0.0f;
                CancelInvoke("timeCountSynchDataIng");
            }
            else
            {
                Debugger.Log("UserDataManager.Instance.localSyncDataIng:    " + (Singleton<UserDataManager>.Instance.localSyncDataIng) + " loadingCoutTime:  " + loadingCoutTime);
                // loadingCoutTime starts at 1 and gains 1 per second, so it passes 15 on the
                // fifteenth tick, about 15 seconds into the wait. The sync is then abandoned and
                // marked NoSynchronized, so the next click starts a fresh checkAccountSync.
                if (Singleton<UserDataManager>.Instance.localSyncDataIng == true && loadingCoutTime > 15.0f)
                {
                    CancelInvoke("timeCountSynchDataIng");
                    loadingCoutTime = 0.0f;
                    UIManager.showLoading(false);
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                    isSyncSwitch = false;
                    Singleton<UserDataManager>.Instance.localSyncDataIng = false;
                    Singleton<UserDataManager>.Instance.UserSynchroizedType = UserSynchroizedType.NoSynchronized;
                }
                else if (loadingCoutTime == 0.0f)
                {
                    loadingCoutTime = 1.0f;
                    InvokeRepeating("timeCountSynchDataIng", 1.0f, 1.0f);
                }
            }
        }
	}

    /// <summary>
    /// Called each second by the InvokeRepeating scheduled in Update. Each call adds one second to
    /// the wait.
    /// </summary>
    public void timeCountSynchDataIng()
    {
        loadingCoutTime = loadingCoutTime + 1.0f;
    }

    /// <summary>
    /// Logs every stored counter for arena indices 1 to 4 of arenaData.arenaList, so that list
    /// needs at least five entries.
    /// </summary>
    void DebugArenaData()
    {
        for (int i = 1; i < 5; i++)
        {
            Debugger.Log("====================" + ((EArenaType)i) + "====================");
            Debugger.Log(((EArenaType)i) + " unlock " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].unlock);
            Debugger.Log(((EArenaType)i) + " gameNumber " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].gameNumber);
            Debugger.Log(((EArenaType)i) + " killoffline " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killoffline);
            Debugger.Log(((EArenaType)i) + " killonline " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killonline);
            Debugger.Log(((EArenaType)i) + " killofflineover " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killofflineover);
            Debugger.Log(((EArenaType)i) + " killonlineover " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killonlineover);
            Debugger.Log(((EArenaType)i) + " maxHPoffline " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxHPoffline);
            Debugger.Log(((EArenaType)i) + " maxHPonline " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxHPonline);
            Debugger.Log(((EArenaType)i) + " maxofflineScore " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxofflineScore);
            Debugger.Log(((EArenaType)i) + " maxonlineScore " + Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxonlineScore);
        }
        Debugger.Log("====================" + EArenaType.eALL + "====================");
    }

    /// <summary>
    /// Shows the background for arenaIndex, then either the unlocked or the locked panel. eLow is
    /// always treated as unlocked, and other arenas ask AgeManager. A locked arena gets a hint
    /// whose progress is written with NGUI color tags, where each [-] closes the color opened
    /// before it.
    /// </summary>
    public void updateUILockState()
    {
        showBgByIndex(arenaIndex);
        if (arenaIndex == (int)EArenaType.eLow)
        {
            unlockobj.SetActive(true);
            lockobj.SetActive(false);
        }
        else
        {
            if (Singleton<AgeManager>.Instance.getArenaUnlock((EArenaType)arenaIndex))
            {
                unlockobj.SetActive(true);
                lockobj.SetActive(false);
            }
            else
            {
                unlockobj.SetActive(false);
                lockobj.SetActive(true);
                if (nextArenaUnlockSkillLabel)
                {
                    if (arenaIndex == (int)EArenaType.eHeigh)
                    {
                        nextArenaUnlockSkillLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHeighArenaDes");
                        string conditionStr = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHeighArenaCondition");
                        // Progress for eHeigh is the best score against
                        // GameConfigs.ArenaHeighScore. For example, a best of 850 shows 850/
                        // followed by that configured target.
                        float conditionCounts = Singleton<UserDataManager>.Instance.getBestScore();
                        lock_con.text = "[575454]" + conditionStr + "   [-][35BF15]" + conditionCounts + "[-][575454]/" + GameConfigs.ArenaHeighScore + "[-]";
                    }
                    else if (arenaIndex == (int)EArenaType.eHot)
                    {
                        //需要击败 高级竞技场100个子弹
                        nextArenaUnlockSkillLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHotArenaDes");
                        string arenaStr = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType((int)EArenaType.eHeigh));
                        UserArenaData AD = Singleton<UserDataManager>.Instance.GetArenaData();
                        string conditionStr = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHotArenaCondition");
                        // Progress for eHot is the kill count in eHeigh, offline plus online,
                        // against a fixed 200. For example, 120 offline and 45 online show
                        // 165/200.
                        float conditionCounts = AD.arenaList[(int)EArenaType.eHeigh].killoffline + AD.arenaList[(int)EArenaType.eHeigh].killonline;
                        lock_con.text = "[575454]" + arenaStr + " " + conditionStr + "   [-][35BF15]" + conditionCounts + "[-][575454]/200[-]";
                    }
                    else if (arenaIndex == (int)EArenaType.eDark)
                    {
                        nextArenaUnlockSkillLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockDarkArenaDes");
                        string arenaStr = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType((int)EArenaType.eHot));
                        UserArenaData AD2 = Singleton<UserDataManager>.Instance.GetArenaData();
                        string conditionStr = Singleton<LanguageManager>.Instance.getLanguageByTID("login_unlockHotArenaCondition");
                        // Progress for eDark counts offline plus online kills in eHot against 300,
                        // and reuses the condition text id that the eHot case uses.
                        float conditionCounts = AD2.arenaList[(int)EArenaType.eHot].killoffline + AD2.arenaList[(int)EArenaType.eHot].killonline;
                        lock_con.text = "[575454]" + arenaStr + " " + conditionStr + "[-]   [35BF15]" + conditionCounts + "[-][575454]/300[-]";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the sensitive word list on first use and keeps it. List.Contains compares the whole
    /// input, so only a value equal to a listed entry is replaced by the fixed replacement string.
    /// Every other value goes through NetUtil.replaceSpecialString.
    /// </summary>
    public void onNameChange()
    {
        if (sensitiveWord == null)
        {
            sensitiveWord = LoadSkill.GetSensitiveWord();
        }
        if (sensitiveWord.Contains(inputItem.value))
        {
            inputItem.value = "敏感词";
        }
        else
        {
            inputItem.value = NetUtil.replaceSpecialString(inputItem.value);
        }
    }

    /// <summary>
    /// Online free-for-all entry. It checks for a pending update, then the network, then the sync
    /// state. A finished sync starts the game at once, and an unsynchronized account first runs
    /// checkAccountSync with target publicPorted.
    /// </summary>
    public void OnStartButtonClick()
    {
        Singleton<GameValues>.Instance.skyPanel.SetActive(true);

        // A non-empty update url means the cloud lists a newer version. The update prompt then
        // opens instead of a game.
        string updateUrl = _getUpdateUrl();
        if (updateUrl == string.Empty)
        {
            if (DeviceHelper.isNetworkReady())
            {
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                Debugger.Log("login: userSyncType   " + (int)userSyncType);
                Singleton<AudioManager>.Instance.playButton();
                if (userSyncType == UserSynchroizedType.SynchronizedFinish)
                {
                    // OneUnlimitedMode 1 selects eOneLimited. Any other value, including 2 and 3
                    // used for the tags, selects eOneUnlimited.
                    EModeType modeType = Singleton<TempNetData>.Instance.OneUnlimitedMode == 1 ? EModeType.eOneLimited : EModeType.eOneUnlimited;
                    GameLogic.ModeManager.setModeType(modeType);
                    Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;

					startOnlineGame();
				}
                else if (userSyncType == UserSynchroizedType.NoSynchronized)
                {
                    // The SynchronizedIng state has no branch here, so a click during a running
                    // sync does nothing beyond the steps after this block.
                    UIManager.showLoading(true);
                    UIManager.setLoadingResquestType("601");

                    enterNetType = IntoNetEntranceType.publicPorted;
                    Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
                }
            }
            else
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            }
        }
        else
        {
            GameLogic.SetUpdateUrl(updateUrl);
            UIManager.CreateUI(UIType.UI_UpdateTips);
        }

        // The team-battle flag is cleared and the analytics event sent on every path, including
        // the update prompt and the no-network tip.
        if (Singleton<GameValues>.Instance.TeamBattle == true)
        {
            Singleton<GameValues>.Instance.TeamBattle = false;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.ONLINE_PORTED_MODE);
    }
    
    /// <summary>
    /// Starts an online match using the mode and arena that callers have already set. It is used by
    /// OnStartButtonClick, OnTimeBattleButton and the replay after sync.
    /// </summary>
    public void startOnlineGame()
    {
        Singleton<AudioManager>.Instance.playButton();
        string input = inputItem.value;
        // An empty name shows a rising tip and aborts. For a height of 720 the tip appears at y =
        // 144 and, after a one-second delay, moves to 216 over 0.3 seconds.
        if (input.Length == 0)
        {
            GameObject timeCountGO = Instantiate(Resources.Load("prefab/Tips/tips1")) as GameObject;
            timeCountGO.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
            timeCountGO.transform.localScale = Vector3.one * 1;
            timeCountGO.transform.localPosition = new Vector3(0, GameConfigs.height / 10 * 2, 0);
            UILabel timeCountss = timeCountGO.GetComponent<UILabel>();
            timeCountss.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
            UISprite bg = timeCountGO.transform.Find("bg").GetComponent<UISprite>();
            // The background is kept 500 units wider than the label, so a wider translated text
            // widens the background with it.
            bg.width = timeCountss.width + 500;
            TweenPosition tween = timeCountGO.AddComponent<TweenPosition>();
            tween.from = timeCountGO.transform.localPosition;
            tween.to = timeCountGO.transform.localPosition + new Vector3(0, GameConfigs.height / 10 * 1, 0);
            tween.duration = 0.3f;
            tween.delay = 1.0f;
            tween.PlayForward();
            // Loading is hidden because this method can run after a sync that showed the loading
            // view.
            UIManager.showLoading(false);
            return;
        }

        // Online flags and skill weights are set before registration, so the match sees the online
        // configuration.
        Singleton<GameValues>.Instance.OnNet = true;
        Singleton<NativeDataManager>.Instance.setOnline(true);
        Singleton<SkillManager>.Instance.updateWeightCSV();

        // Test players get a random, trimmed name instead of the typed one.
        if (Singleton<GameValues>.Instance.isTestPlayer)
        {
            Singleton<TempNetData>.Instance.nickName =
                Singleton<GameValues>.Instance.getRandomName().Trim();
        }
        else
        {
            Singleton<TempNetData>.Instance.nickName = input;
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.NETGAMENUMBER);
       
        Singleton<GameValues>.Instance.clear(true);

        // On a first game no registration request is sent. The panels are popped and playAgain is
        // called instead.
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            onHideLoginView(null);
        }
        else
        {
            if (Singleton<GameValues>.Instance.isTestPlayer)
            {
                Singleton<GameValues>.Instance.isTesting = true;
            }
            Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);
        }

        // One analytics event per arena type. An arena type outside these four sends none.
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
    }

    /// <summary>
    /// Press handler for the start button. It records the state and shifts the label down by m_y
    /// while held.
    /// </summary>
    private void OnStartButtonPress(GameObject go, bool state)
    {
        startPress = state;
        if (state)
        {
            startlabel.localPosition = new Vector3(0, labely - m_y, 0);
        }
        else
        {
            startlabel.localPosition = new Vector3(0, labely, 0);
        }
    }

    void OnStartButtonHover(GameObject go, bool state)
    {
        Debugger.Log("OnStartButtonHover " + state);
    }

    /// <summary>
    /// Press handler for the offline button, with the same label offset as the start button.
    /// </summary>
    private void OnOfflineButtonPress(GameObject go, bool state)
    {
        offlinePress = state;
        if (state)
        {
            offlinelabel.localPosition = new Vector3(0, labely - m_y, 0);
        }
        else
        {
            offlinelabel.localPosition = new Vector3(0, labely, 0);
        }
    }
    /// <summary>
    /// Closes every open UI and starts a round through GameValues.playAgain.
    /// </summary>
    private void onHideLoginView(object data)
    {
        UIManager.PopAll();
        Singleton<GameValues>.Instance.playAgain();
    }
    /// <summary>
    /// After the guide report, OnOfflineButton runs 0.5 seconds later through Invoke.
    /// </summary>
    public void onStartGuide(object data)
    {
        LorvelixUtils.reportNewUserGuide(0, 0);
        Invoke("OnOfflineButton", 0.5f);
    }

    /// <summary>
    /// Starts an offline eOneUnlimited round in the selected arena. The order matters: mode,
    /// rewards, arena and online flags are set, then names, map id and monsters, then the UI is
    /// popped before the map is randomized and playAgain starts the round.
    /// </summary>
    public void OnOfflineButton()
    {
        Singleton<MiniMapManager>.Instance.HideMap();
        EModeType modeType = EModeType.eOneUnlimited;

        GameLogic.ModeManager.setModeType(modeType);

        Singleton<BattleManager>.Instance.resetReward();
        Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
        Singleton<AudioManager>.Instance.playButton();
        // Disabling the offline button blocks a second click while the round is being prepared.
        offlineButton.enabled = false;
        Singleton<GameValues>.Instance.OnNet = false;
        Singleton<NativeDataManager>.Instance.setOnline(false);
        Singleton<SkillManager>.Instance.updateWeightCSV();

        // The typed name is stored both as the match nickname and as the user's nickname.
        Singleton<TempNetData>.Instance.nickName = inputItem.value;
        Singleton<UserDataManager>.Instance.NickName = inputItem.value;

        Singleton<MapRandomer>.Instance.randomMapId();
        Singleton<MonsterManager>.Instance.MonsterInit();

        UIManager.PopAll();
        
        UmengUtils.m_builder.SendMessageByID(GAEventType.GAMENUMBER);
        // randomMap runs only when this is not the first game, so a first game keeps whatever map
        // setup already exists.
        if (!Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            Singleton<MapRandomer>.Instance.randomMap();
        }
        // Network quality icons are hidden because an offline round has no connection to report.
        // Each icon is tested for null.
        if (GameLogic.UIRootController != null)
        {
            if (GameLogic.UIRootController.wifiGood != null)
            {
                GameLogic.UIRootController.wifiGood.SetActive(false);
            }
            if (GameLogic.UIRootController.wifibed != null)
            {
                GameLogic.UIRootController.wifibed.SetActive(false);
            }
            if (GameLogic.UIRootController.wifioff != null)
            {
                GameLogic.UIRootController.wifioff.SetActive(false);
            }
        }

        Singleton<GameValues>.Instance.playAgain();
        if (Singleton<GameValues>.Instance.quitGameBtn != null)
        {
            Singleton<GameValues>.Instance.quitGameBtn.SetActive(true);
        }

        // One analytics event per arena type, the offline counterpart of the events in
        // startOnlineGame.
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


        // The regular rank widget is shown and the 5v5 rank and team-kill widgets are hidden, so
        // the offline round uses the single-player display.
        if (Singleton<GameValues>.Instance.rankObject)
        {
            Singleton<GameValues>.Instance.rankObject.SetActive(true);
        }

        if (Singleton<GameValues>.Instance.rank5V5Object)
        {
            Singleton<GameValues>.Instance.rank5V5Object.SetActive(false);
            Singleton<GameValues>.Instance.teamkilling5V5.SetActive(false);
        }

    }

    /// <summary>
    /// Reports a setting-tab click with value 2 only when the inner card is shown, then opens the
    /// settings panel.
    /// </summary>
    public void OnSettingButton()
    {
        if (DeviceHelper.canShowSettingInnerCard())
        {
            LorvelixUtils.reportTabShow(TAB_SENCE.SENCE_SETTING, 2);
        }        
        Singleton<AudioManager>.Instance.playButton();
        UIManager.CreateUI(UIType.UI_SettingPanel);
    }

	/// <summary>
	/// Opens the notice panel once the account is synchronized. If a sync is running, it waits
	/// through isSyncSwitch and Update. If none has run, it starts checkAccountSync with target
	/// Notice.
	/// </summary>
	public void OnNoticeButton()
    {
        // The notice panel report is sent only while NetForNotice.isStart is false, such as after
        // Start found no internet.
        if(NetForNotice.Instance.isStart == false)
        {
            LorvelixUtils.ReportNoticePanel(0, 0, 1);
        }

        if (DeviceHelper.isNetworkReady())
        {
            UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
            Debugger.Log("login: userSyncType   " + (int)userSyncType);
            if (userSyncType == UserSynchroizedType.NoSynchronized)
            {
                UIManager.showLoading(true);
                enterNetType = IntoNetEntranceType.Notice;
                Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
            }
            else if (userSyncType == UserSynchroizedType.SynchronizedIng)
            {
                enterNetType = IntoNetEntranceType.Notice;
                UIManager.showLoading(true);
                isSyncSwitch = true;
            }
            else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
            {
                PrepareShowNocicePanel();
            }
                   
        }
        else
         {
		    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);	
         }
	}

    /// <summary>
    /// The notice data is loaded through NetForNotice; this method only starts that load.
    /// </summary>
    public void PrepareShowNocicePanel()
    {
        NetForNotice.Instance.LoadNoticeData();
    }

	public void OnFreeAdButton()
	{
		Singleton<AudioManager>.Instance.playButton ();
		UIManager.CreateUI(UIType.UI_FreeAd);
	}

    /// <summary>
    /// Opens the diamond store once the account is synchronized. It handles all three sync states:
    /// it starts a sync, waits for a running one through isSyncSwitch, or opens the store at once.
    /// Each waiting path passes its own code to setLoadingResquestType.
    /// </summary>
    private void OnDiamondButton(GameObject obj)
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_DIAMONDS_ICON);

        if (DeviceHelper.isNetworkReady())
        {
            UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
            Debugger.Log("onDiamondButton: userSyncType   " + (int)userSyncType);
            Singleton<AudioManager>.Instance.playButton();
            if (userSyncType == UserSynchroizedType.NoSynchronized)
            {
                UIManager.showLoading(true);
                enterNetType = IntoNetEntranceType.diamond;
                UIManager.setLoadingResquestType("501");
                Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
            }
            else if (userSyncType == UserSynchroizedType.SynchronizedIng)
            {
                enterNetType = IntoNetEntranceType.diamond;
                UIManager.showLoading(true);
                UIManager.setLoadingResquestType("502");
                isSyncSwitch = true;
            }
            else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
            {
                Singleton<AudioManager>.Instance.playButton();
                // The store is told it was opened from the start screen. The replay in
                // intoNetEntranceByEntrance opens the store without this call.
                UIClass ui1 = UIManager.CreateUI(UIType.UI_DiamondStore);
                StorePanelManager manager = ui1.obj.GetComponent<StorePanelManager>();
                manager.SetFromType(UIType.UI_Start);
            }
        }
        else
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
        }
    }
    /// <summary>
    /// Follows the same pattern as OnDiamondButton but has no SynchronizedIng branch. A click
    /// during a running sync only sends the analytics event and plays the sound.
    /// </summary>
    private void OnGlodButton(GameObject obj)
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_COINS_ICON);

        if (DeviceHelper.isNetworkReady())
        {
            UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
            Debugger.Log("onGoldButton: userSyncType   " + (int)userSyncType);
            Singleton<AudioManager>.Instance.playButton();
            if (userSyncType == UserSynchroizedType.NoSynchronized)
            {
                UIManager.showLoading(true);
                enterNetType = IntoNetEntranceType.Gold;
                UIManager.setLoadingResquestType("401");
                Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
            }
            else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
            {
                Singleton<AudioManager>.Instance.playButton();
                UIManager.CreateUI(UIType.UI_GlodCoinStore);
            }
        }
        else
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
        }
    }

    /// <summary>
    /// Time-limited match. It always uses eOneLimited in the eHeigh arena and clears the
    /// team-battle flag before startOnlineGame. An unsynchronized account replays this through
    /// target TimeLimited.
    /// </summary>
    public void OnTimeBattleButton()
    {
        Singleton<AudioManager>.Instance.playButton();
        string updateUrl = _getUpdateUrl();
        if (updateUrl == string.Empty)
        {
            if (DeviceHelper.isNetworkReady())
            {
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                Debugger.Log("onTimeBattleButton: userSyncType   " + (int)userSyncType);
                Singleton<AudioManager>.Instance.playButton();
                if (userSyncType == UserSynchroizedType.NoSynchronized)
                {
                    UIManager.showLoading(true);
                    UIManager.setLoadingResquestType("301");
                    enterNetType = IntoNetEntranceType.TimeLimited;
                    Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
                }
                else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
                {
                    GameLogic.ModeManager.setModeType(EModeType.eOneLimited);
                    Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;

                    if (Singleton<GameValues>.Instance.TeamBattle == true)
                    {
                        Singleton<GameValues>.Instance.TeamBattle = false;
                    }
                    startOnlineGame();
                }
            }
            else
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            }
        }
        else
        {
            GameLogic.SetUpdateUrl(updateUrl);
            UIManager.CreateUI(UIType.UI_UpdateTips);
        }
        UmengUtils.m_builder.SendMessageByID(GAEventType.FLASH_GAME_MODE);
    }

    /// <summary>
    /// The name is checked before the update url. An empty name therefore shows the tip even when
    /// an update is pending.
    /// </summary>
    public void OnTeam5V5Button()
    {
        Singleton<AudioManager>.Instance.playButton();
        //检查输入的昵称合法性
        string nickName = inputItem.value;//在login页的昵称
        if (nickName.Length == 0)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("prefab/Tips/tips1"));
            go.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
            go.transform.localScale = Vector3.one * 1;
            go.transform.localPosition = new Vector3(0, GameConfigs.height / 10 * 2, 0);
            UILabel label = go.GetComponent<UILabel>();
            label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
            UISprite bg = go.transform.Find("bg").GetComponent<UISprite>();
            bg.width = label.width + 500;
            TweenPosition tween = go.AddComponent<TweenPosition>();
            tween.from = go.transform.localPosition;
            tween.to = go.transform.localPosition + new Vector3(0, GameConfigs.height / 10 * 1, 0);
            tween.duration = 0.3f;
            tween.delay = 1.0f;
            tween.PlayForward();
            return;
        }

        //检查更新
        string updateUrl = _getUpdateUrl();
        if (updateUrl == string.Empty)
        {
            //启动网络
            if (DeviceHelper.isNetworkReady())
            {
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                Debugger.Log("on5v5Button: userSyncType   " + (int)userSyncType);
                Singleton<AudioManager>.Instance.playButton();
                if (userSyncType == UserSynchroizedType.NoSynchronized)
                {
                    enterNetType = IntoNetEntranceType.Team5v5;

                    UIManager.showLoading(true);
                    UIManager.setLoadingResquestType("201");
                    Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
                }
                else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
                {
                    // The typed name is saved as the temporary nickname before the team request,
                    // and createTeamCallback handles the result.
                    Singleton<NativeDataManager>.Instance.SetTempNickName(nickName);
                    Singleton<Team5v5Manager>.Instance.createTeam(createTeamCallback);//创建5v5队伍
                    UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_5V5_ENTRANCE);
                }
            }
            else
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            }
        }
        else
        {
            GameLogic.SetUpdateUrl(updateUrl);
            UIManager.CreateUI(UIType.UI_UpdateTips);
        }
    }
    /// <summary>
    /// The loading view is hidden on both outcomes. A failure only logs the error code and opens no
    /// panel.
    /// </summary>
    private void createTeamCallback(bool bSuccess, Team5v5Manager.ERROR_CODE code)
    {
        if (bSuccess)
        {
            UIManager.CreateUI(UIType.UI_Team5V5Panel);
        }else
        {
            Debugger.Log("create team fail error code is " + code);
        }
        UIManager.showLoading(false);
        
    }

    /// <summary>
    /// Same checks as OnTeam5V5Button. Once synchronized, it opens the create-team UI instead of
    /// calling Team5v5Manager.
    /// </summary>
    public void OnTeamButton()
    {
        //检查输入的昵称合法性
        string nickName = inputItem.value;//在login页的昵称
        if (nickName.Length == 0)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("prefab/Tips/tips1"));
            go.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
            go.transform.localScale = Vector3.one * 1;
            go.transform.localPosition = new Vector3(0, GameConfigs.height / 10 * 2, 0);
            UILabel label = go.GetComponent<UILabel>();
            label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
            UISprite bg = go.transform.Find("bg").GetComponent<UISprite>();
            bg.width = label.width + 500;
            TweenPosition tween = go.AddComponent<TweenPosition>();
            tween.from = go.transform.localPosition;
            tween.to = go.transform.localPosition + new Vector3(0, GameConfigs.height / 10 * 1, 0);
            tween.duration = 0.3f;
            tween.delay = 1.0f;
            tween.PlayForward();
            return;
        }

        //检查更新
        string updateUrl = _getUpdateUrl();
        if (updateUrl == string.Empty)
        {
            //启动网络
            if (DeviceHelper.isNetworkReady())
            {
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                Debugger.Log("onTeamButton: userSyncType   " + (int)userSyncType);
                Singleton<AudioManager>.Instance.playButton();
                if (userSyncType == UserSynchroizedType.NoSynchronized)
                {
                    enterNetType = IntoNetEntranceType.TeamBattle;

                    UIManager.showLoading(true);
                    UIManager.setLoadingResquestType("101");
                    Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
                }
                else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
                {
                    Singleton<NativeDataManager>.Instance.SetTempNickName(nickName);
                    UIManager.CreateUI(UIType.UI_CreateTeam);
                }
            }
            else
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            }
        }
        else
        {
            GameLogic.SetUpdateUrl(updateUrl);
            UIManager.CreateUI(UIType.UI_UpdateTips);
        }
    }

    public void OnRateButton()
    {
        Singleton<AudioManager>.Instance.playButton();
        RateManager.OpenUrl();
    }

    public void OnMoreButton()
    {
        LorvelixUtils.reportTabShow(TAB_SENCE.SENCE_FAMILY, 2);
        Singleton<AudioManager>.Instance.playButton();
        UIManager.CreateUI(UIType.UI_MoreGames);
    }

    /// <summary>
    /// Flips the test-player flag, persists it, and relabels the test button to match.
    /// </summary>
    public void OnTestButton()
    {
        Singleton<GameValues>.Instance.isTestPlayer = !Singleton<GameValues>.Instance.isTestPlayer;
        Singleton<NativeDataManager>.Instance.setTesting(Singleton<GameValues>.Instance.isTestPlayer);
        updateTest();
    }

    /// <summary>
    /// Replaces the input with a random name, stores it as the temporary nickname and reports it at
    /// once through ReportedNickName. It does not wait for Update to notice the change.
    /// </summary>
    public void OnChangeNameButton()
    {
        Singleton<AudioManager>.Instance.playButton();
        string name = Singleton<GameValues>.Instance.getRandomName();
        inputItem.value = name;
        Singleton<NativeDataManager>.Instance.SetTempNickName(name);
        ReportedNickName();
    }

    /// <summary>
    /// Reads the persisted testing flag rather than GameValues.isTestPlayer. Both label and shadow
    /// get the same text, and the sprite switches between voice and mute.
    /// </summary>
    private void updateTest()
    {
        if (Singleton<NativeDataManager>.Instance.getTesting())
        {
            testButton.transform.Find("SkillLabel").GetComponent<UILabel>().text = "testing";
            testButton.transform.Find("SkillLabel_shadow").GetComponent<UILabel>().text = "testing";
            testButton.normalSprite = "voice";
        }
        else
        {
            testButton.transform.Find("SkillLabel").GetComponent<UILabel>().text = "dont test";
            testButton.transform.Find("SkillLabel_shadow").GetComponent<UILabel>().text = "dont test";
            testButton.normalSprite = "mute";
        }
    }

    /// <summary>
    /// Moves one arena down; it does nothing at minArenaIndex. The right-arrow hint is hidden
    /// because the arena to the right is now the one just left.
    /// </summary>
    public void OnButtonLeft()
    {
        Singleton<AudioManager>.Instance.playButton();
        if (arenaIndex == minArenaIndex)
        {
            return;
        }
        rightAction.SetActive(false);
        arenaIndex--;
        if (arenaIndex == minArenaIndex)
        {
            buttonLeft.gameObject.SetActive(false);
        }
        // Stepping down from arenaMaxIndex lands on arenaMaxIndex - 1, so the hidden right arrow
        // comes back. From any lower index it is already visible.
        if (arenaIndex == (arenaMaxIndex - 1))
        {
            buttonRight.gameObject.SetActive(true);
        }
        //弹价に表示：战场名
        label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));

        // The choice is written to both AgeManager and the saved user data, so Start and
        // onUpdateUI restore it later.
        Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
        Singleton<UserDataManager>.Instance.setArenaType(Singleton<AgeManager>.Instance.arenaType); //改变竞技场首先要设置过去记录
        updateUILockState();
    }

    /// <summary>
    /// Moves one arena up; it does nothing at arenaMaxIndex. Entering an arena that carries the
    /// new-unlock flag clears that flag and hides the hint.
    /// </summary>
    public void OnButtonRight()
    {
        Singleton<AudioManager>.Instance.playButton();
        if (arenaIndex == arenaMaxIndex)
        {
            return;
        }

        //点击右箭头切换到新的竞技场的话，解除那个竞技场的新竞技场标记
        if(Singleton<NativeDataManager>.Instance.getArenaUnlockRight(arenaIndex+1))
        {
            // The flag is cleared for arenaIndex + 1, the arena about to be shown, before
            // arenaIndex is incremented.
            Singleton<NativeDataManager>.Instance.setNewArenaUnlock(arenaIndex + 1);
            rightAction.SetActive(false);
        }

        arenaIndex++;

        // After moving, the hint reappears if the following arena is also flagged. The
        // arenaMaxIndex bound keeps the lookup from asking past the last arena.
        if((arenaIndex < arenaMaxIndex) && Singleton<NativeDataManager>.Instance.getArenaUnlockRight(arenaIndex+1))
        {
            rightAction.SetActive(true);
        }

        if (arenaIndex == arenaMaxIndex)
        {
            buttonRight.gameObject.SetActive(false);
        }
        // Leaving minArenaIndex brings back the left arrow that the lower bound had hidden.
        if (arenaIndex == (minArenaIndex + 1))
        {
            buttonLeft.gameObject.SetActive(true);
        }
        //弹价に表示：战场名
        label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));

        Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
        Singleton<UserDataManager>.Instance.setArenaType(Singleton<AgeManager>.Instance.arenaType); //改变竞技场首先要设置过去记录

        updateUILockState();

        // The first-unlock flag for the high arena is cleared on any right step while it is still
        // set.
        if (Singleton<UserDataManager>.Instance.getArenaHeighFirstUnlock())
        {
            Singleton<UserDataManager>.Instance.setArenaHeighFirstUnlock();
        }
    }


    /// <summary>
    /// Called every frame from Update. Each label is rewritten only when its text differs from the
    /// current coin or diamond count, so an unchanged value costs one string comparison.
    /// </summary>
    private void goldUpdate()
    {
        if (goldLabel.text != Singleton<UserDataManager>.Instance.CoinNum.ToString())
        {
            goldLabel.text = Singleton<UserDataManager>.Instance.CoinNum.ToString();
        }
        if (diamondLabel.text != Singleton<NativeDataManager>.Instance.getDiamondNum(0).ToString())
        {
            diamondLabel.text = Singleton<NativeDataManager>.Instance.getDiamondNum(0).ToString();
        }
    }

    /// <summary>
    /// Rewrites the three skin sprites only when the saved skin id differs from curSkinID, using
    /// the same char_ naming as Start.
    /// </summary>
    private void skinIconUpdate()
    {
        if (curSkinID != Singleton<UserDataManager>.Instance.GetSkinResID())
        {
            curSkinID = Singleton<UserDataManager>.Instance.GetSkinResID();
            string curSkinName = "char_" + curSkinID.ToString();
            chooseSkinButton.normalSprite = curSkinName;
            chooseSkinButton.hoverSprite = curSkinName;
            chooseSkinButton.pressedSprite = curSkinName;
        }
    }

    /// <summary>
    /// Shows the background and arena icon for a one-based arena index. For example, index 3 gives
    /// idx 2, the third entries, title_bg3 and arena_icon3. An idx outside bgList leaves the
    /// display unchanged. arenaList needs at least as many entries as bgList.
    /// </summary>
    private void showBgByIndex(int index)
    {
        int idx = index - 1;
        if (idx >= 0 && idx < bgList.Count)
        {
            if (curBg)
            {
                curBg.SetActive(false);
            }
            curBg = bgList[idx];
            curBg.SetActive(true);

			//arenaIndex 下面的竞技场 部分
			if (curArena)
			{
				curArena.SetActive(false);
			}
			curArena = arenaList[idx];
			curArena.SetActive(true);
        }
    }
    #region delayCheck
    /// <summary>
    /// Static, so it is shared by every instance of this panel. Once set, later calls skip the
    /// delay check for the rest of the process.
    /// </summary>
    static bool ms_bHasDelayChecked = false;
    /// <summary>
    /// Reads section_global_delay from cloud data. When global_delay_open is above zero, it starts
    /// NetManager's delay check with the urls and token from that section. A missing section or a
    /// closed switch returns without setting the flag, so a later call tries again.
    /// </summary>
    protected void networkDelayCheck()
    {
        Debugger.Log("[delay] ready check.");

        if (ms_bHasDelayChecked)
        {
            return;
        }

        Debugger.Log("[delay] start check.");

        string sectionName = "section_global_delay";
        string data = DeviceHelper.getCloudData(2, sectionName);
        if (data == string.Empty)
        {
            Debugger.Log("[delay] no cloud section '" + sectionName + "'.");
            return;
        }

        Debugger.Log("[delay] cloud data = " + data);
        JsonData delayJson = JsonMapper.ToObject(data);
        // LitJson casts each key to its expected type, so the section must contain these keys with
        // int and string values.
        int open = (int)delayJson["global_delay_open"];
        if (open > 0)
        {
            string delayServerUrl = (string)delayJson["delayServerUrl"];
            string reportServerUrl = (string)delayJson["reportServerUrl"];
            string reportToken = (string)delayJson["reportToken"];
            Singleton<NetManager>.Instance.networkChect(delayServerUrl, reportServerUrl, reportToken);

            ms_bHasDelayChecked = true;
        }
    }
    #endregion


    /// <summary>
    /// Returns the update url from the section_update cloud section, or an empty string. An empty
    /// result means the caller continues normally. The CN channel, a missing section, a missing
    /// version or url, or a cloud version that is not newer all give the empty string.
    /// </summary>
    protected string _getUpdateUrl()
    {
        //CN渠道屏蔽这个功能
        if (UmengUtils.m_channel == ChannelType.CN)
        {
            return string.Empty;
        }

        string sectionName = "section_update";
        string data = DeviceHelper.getCloudData(2, sectionName);
        if (data == string.Empty)
        {
            Debugger.Log("[update] no cloud section '" + sectionName + "'.");
            return string.Empty;
        }

        Debugger.Log("[update] cloud data = " + data);
        JsonData updateJson = JsonMapper.ToObject(data);
        // The JsonData object is cast to IDictionary so missing keys can be tested before they are
        // read.
        if (((IDictionary)updateJson).Contains("version"))
        {
            // System.Version compares component by component as numbers. For example, local 1.2.0
            // against cloud 1.10.0 compares 2 with 10 and returns the url. A string that does not
            // parse as a version makes the constructor throw.
            Version localVer = new Version(DeviceHelper.getVersionCode());
            Version cloudVer = new Version((string)updateJson["version"]);
            // An update prompt is returned only when the cloud version is newer than the local
            // one. For example, a local version of 1.2.0 against a cloud version of 1.2.0 returns
            // no url.
            if (localVer < cloudVer)
            {
                if (((IDictionary)updateJson).Contains("url"))
                {
                    string url = (string)updateJson["url"];
                    Debugger.Log("[update] url = " + url);
                    return url;
                }
                else
                {
                    Debugger.Log("[update] no url in json.");
                    return string.Empty;
                }
            }
            else
            {
                Debugger.Log("[update] localVer >= cloudVer (" + localVer + " >= " + cloudVer + ").");
                return string.Empty;
            }
        }
        else
        {
            Debugger.Log("[update] no version in json.");
            return string.Empty;
        }
    }

    /// <summary>
    /// Chooses between two marquee texts. While the old-user award is 1 and the gold marquee count
    /// is at most 10, it shows the fixed temporary-coin text. Otherwise it optionally hides the
    /// marquee and requests server text. updateLanguage passes bIsHide false so the current text
    /// stays up until the reply arrives.
    /// </summary>
    private void refreshMarqueeInfo(bool bIsHide = true, bool bIsSendMsg = true)
    {
        if (nexttipbgObj)
        {
            //需要展示临时废土币
            if (Singleton<NativeDataManager>.Instance.getOldUserAcceptAward() == 1 && Singleton<NativeDataManager>.Instance.getGoldMarqueeCount() <= 10)
            {
                // The label resizes freely so that its width follows the text, which the scroll
                // length below is based on.
                nexttipbgObj.SetActive(true);
                nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("shengjitishi_2_bs");
                // Length is estimated at 30 units per character. Text over 1400 units scrolls
                // further and slower. For example, 50 characters give 1500, so the tween ends at x
                // = -1900 and lasts (800 + 1500) / 80 = 28.75 seconds. At 40 characters, 1200, the
                // prefab values stay.
                int length = (nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>().text.Length) * 30;
                if(length > 1400)
                {
                    nexttipbgObj.transform.Find("nexttip").GetComponent<TweenPosition>().to.x = -400 - length;
                    nexttipbgObj.transform.Find("nexttip").GetComponent<UITweener>().duration = (800 + length) / 80.0f;
                }
            }
            //不需要临时废土币，展示大废土滚动信息
            else
            {
                // With bIsHide set, the text is cleared as well as hidden, so an old message
                // cannot reappear when the container is shown again.
                if (bIsHide)
                {
                    nexttipbgObj.SetActive(false);
                    nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>().text = string.Empty;
                }
                nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ResizeFreely;
                // The responses pass bIsSendMsg false, so a failed or empty reply hides the
                // marquee without sending another request.
                if (bIsSendMsg)
                {
                    sendMarqueeRequest();
                }
            }
        }
    }

    /// <summary>
    /// Builds the marquee request with a language code and the key pmd. Languages not listed keep
    /// the initial CN code.
    /// </summary>
    private void sendMarqueeRequest()
    {
        JsonObject send = new JsonObject();
        string lan = "CN";
        switch (Singleton<LanguageManager>.Instance.getLanguageType())
        {
            case SystemLanguage.ChineseSimplified: lan = "CN"; break;
            case SystemLanguage.English: lan = "EN"; break;
            case SystemLanguage.Portuguese: lan = "BX"; break;
            case SystemLanguage.Spanish: lan = "ES"; break;
            case SystemLanguage.Russian: lan = "RU"; break;
            case SystemLanguage.ChineseTraditional: lan = "CNTR"; break;
            case SystemLanguage.Japanese: lan = "JP"; break;
            case SystemLanguage.Korean: lan = "KR"; break;
            default: break;
        }
        send.encode("lan", lan);
        send.encode("key", "pmd");

        // The reply arrives in responseMarquee.
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_Marquee, send, string.Empty, responseMarquee);
    }

    /// <summary>
    /// Reports the request timing and clears its registered time before any check. Each failure
    /// case (no success, empty body, unparsed data, empty value) hides the marquee through
    /// refreshMarqueeInfo(true, false).
    /// </summary>
    private void responseMarquee(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_Marquee, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);

        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

        if (netData == null || netData._isSuccess == false)
        {
            refreshMarqueeInfo(true, false);
            Debugger.Log("robin netData == null||netData._isSuccess==false");
            return;
        }
        if (string.IsNullOrEmpty(netData._data))
        {
            refreshMarqueeInfo(true, false);
            Debugger.Log("robin netData._data is true");
            return;
        }
        MarqueeServerInfo data = JsonMapper.ToObject<MarqueeServerInfo>(netData._data);
        if (data == null)
        {
            refreshMarqueeInfo(true,false);
            Debugger.Log("robin data == null || string.IsNullOrEmpty(data.data)");
            return;
        }
        // Only code 0 with a non-empty value shows text. Any other code leaves the marquee as it
        // was.
        if (data.code == 0)
        {
            if(string.IsNullOrEmpty(data.data.value))
            {
                refreshMarqueeInfo(true,false);
                return;
            }
            if (nexttipbgObj)
            {
                nexttipbgObj.SetActive(true);
                nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>().text = data.data.value;
                // Same length rule as refreshMarqueeInfo: 30 units per character, and longer
                // scrolling above 1400 units.
                int length = (nexttipbgObj.transform.Find("nexttip").GetComponent<UILabel>().text.Length) * 30;
                if(length > 1400)
                {
                    nexttipbgObj.transform.Find("nexttip").GetComponent<TweenPosition>().to.x = -400 - length;
                    nexttipbgObj.transform.Find("nexttip").GetComponent<UITweener>().duration = (800 + length)/80.0f;
                }
                
            }
        }
       
    }
    //隐藏首页上钻石和金币按钮
    public void hideGoldAndDiamondUI()
    {
        // Both lookups are tested for null, so a prefab without either node is left alone.
        // showGoldAndDiamondUI reverses this.
        Transform goldObj = transform.FindChild("home_gold");
        Transform diamondObj = transform.FindChild("home_diamond");
        if (goldObj)
        {
            goldObj.gameObject.SetActive(false);
        }
        if(diamondObj)
        {
            diamondObj.gameObject.SetActive(false);
        }
    }

    public void showGoldAndDiamondUI()
    {
        Transform goldObj = transform.FindChild("home_gold");
        Transform diamondObj = transform.FindChild("home_diamond");
        if(goldObj)
        {
            goldObj.gameObject.SetActive(true);
        }
        if(diamondObj)
        {
            diamondObj.gameObject.SetActive(true);
        }
    }
    
    private void checkOldUserGoldLabelShow()
    {
    }

    /// <summary>
    /// Requests the number of video diamond rewards left for this user and device. Update calls it
    /// once per finished sync outside the CN channel, and the reply goes to
    /// onResponseVedioCountDown.
    /// </summary>
    private void sychVedioCountDown()
    {

        Debugger.Log("morgan sychVedioCountDown");
       
        {
            JsonObject send = new JsonObject();
            send.encode("userId", Singleton<UserDataManager>.Instance.UserId);
            send.encode("deviceId", DeviceHelper.getDeviceId());
            send.encode("oldHardid", SystemInfo.deviceUniqueIdentifier);
            send.encode("idType", 0);
            string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_GetVedioCountDown, send, string.Empty, onResponseVedioCountDown);
            Debugger.Log("sychVedioCountDown url: " + url);
        }
        
    }
	
	/// <summary>
	/// Reports timing and clears the registered time, then drops failed replies. For code 0 it
	/// caches a_times in adCount so the week card refresh can reuse it, and it updates the counter.
	/// </summary>
	private void onResponseVedioCountDown(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_GetVedioCountDown, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);

        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

        Debugger.Log("morgan onResponseVedioCountDown: " + netData._data.ToString());
        if (!netData._isSuccess)
        {
            return;
        }

        VedioAdCountDown serverInfo = JsonMapper.ToObject<VedioAdCountDown>(netData._data);
        if (serverInfo.code == 0)
        {

            int adCount = serverInfo.data.a_times;
            this.adCount = adCount;
            setVedioAdCount(adCount);
            
        }

    }
    /// <summary>
    /// Last video count from the server, 0 until a reply with code 0 arrives. It is shared by
    /// setVedioAdCount and onSyncWeekCardStateFinish so both show the same combined total.
    /// </summary>
    private int adCount;//钻石次数

    /// <summary>
    /// Shows the diamond counter as the video count plus one for each active week card, common and
    /// advance. For example, a common card, no advance card and 2 videos show 3. A total of 0 hides
    /// the counter.
    /// </summary>
    public void setVedioAdCount(int count)
    {
        if (videoDiamondCounts == null)
        {
            return;
        }
        //显示视频，周卡，月卡的精灵提示
        int weekCommon_times = Singleton<NativeDataManager>.Instance.getWeekCardCommon() > 0 ? 1 : 0;
        int weekAdvance_times = Singleton<NativeDataManager>.Instance.getWeekCardAdvance() > 0 ? 1 : 0;

        int last_times = weekCommon_times + weekAdvance_times + count;
        if (last_times > 0)
        {
            videoDiamondCounts.gameObject.SetActive(true);
            videoDiamondCounts.GetComponent<UILabel>().text = last_times.ToString();
        }
        else
        {
            videoDiamondCounts.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 玩家点击首充按钮，发送拉取首充数据协议
    /// </summary>
    public void onClickFirstChargeBtn()
    {
        // Without network it shows the weak-signal tip and sends no request. Otherwise the loading
        // view stays up until the reply.
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_FIRSTPAY_ICON);

        if (!DeviceHelper.isNetworkReady())
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0, Screen.height / 10f * 2, 0), false);    //没网
            return;
        }

        // Loading is hidden first in the reply, so every outcome clears it.
        UIManager.showLoading(true);
        FirstChargeRewardUpLoadData upLoadData = new FirstChargeRewardUpLoadData();
        upLoadData.userId = Singleton<UserDataManager>.Instance.UserId;

        Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_FirstCharge, upLoadData, (netData) =>
        {
            Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_FirstCharge, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);

            Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

            UIManager.showLoading(false);

            if (netData._isSuccess)
            {
                FirstChargeRewardRecvContent resultData = JsonMapper.ToObject<FirstChargeRewardRecvContent>(netData._data);
                // Only a successful reply with code 0 opens the first-charge panel and fills it.
                // Other replies close the loading view and nothing more.
                if (resultData.code == 0)
                {
                    UIClass firstChargeUIClass = UIManager.CreateUI(UIType.UI_FirstCharge);
                    if (firstChargeUIClass != null && firstChargeUIClass.obj != null)
                    {
                        UIFirstChargePanel firstChargePanel = firstChargeUIClass.obj.GetComponent<UIFirstChargePanel>();
                        if (firstChargePanel != null)
                        {
                            firstChargePanel.setDataToPanel(resultData.data);
                        }
                    }
                    return;
                }
            }

        });
    }

	/// <summary>
	/// Asks CommonHttpManager to refresh the week card state. The result lands in
	/// onSyncWeekCardStateFinish.
	/// </summary>
	void syncWeekCardState(){
		Debugger.Log ("syncWeekCardState");
        Singleton<CommonHttpManager>.Instance.refreshWeekCardStateRequest(onSyncWeekCardStateFinish);

	}
	/// <summary>
	/// On success it recomputes the counter with the cached adCount, so the total stays right
	/// whichever reply arrives first. If this runs before the video reply, adCount is still 0 and
	/// only the cards are counted.
	/// </summary>
	void onSyncWeekCardStateFinish(bool bSuccess, int errorCode){
        
		if (bSuccess ) {
            int weekCommon_times = Singleton<NativeDataManager>.Instance.getWeekCardCommon() > 0 ? 1 : 0;
            int weekAdvance_times = Singleton<NativeDataManager>.Instance.getWeekCardAdvance() > 0 ? 1 : 0;
			
			int last_times = adCount + weekCommon_times + weekAdvance_times;		// 刷新下钻石次数提示
			if (last_times > 0) {
				videoDiamondCounts.gameObject.SetActive (true);
				videoDiamondCounts.GetComponent<UILabel> ().text = last_times.ToString ();
			} else {
				videoDiamondCounts.gameObject.SetActive (false);
			}

        } else if (errorCode == -1) {
            // The known failure codes only write a log line. Any other failing code is ignored,
            // and the counter keeps its previous state.
            Debugger.Log("参数为空");

        } else if (errorCode == -2) {
            Debugger.Log("玩家的userId为空");
            
        } else if (errorCode == -4) {
            Debugger.Log("玩家尚未购买任何卡片");
        }
	}

    /// <summary>
    /// Battle royale entry. It checks network, sync state, update url and name, renaming on the
    /// server when the typed name differs, then calls gotoBattleRoyale. A click during a running
    /// sync returns at once.
    /// </summary>
    public void onClickBattleRoyaleBtn()
    {
        if (!DeviceHelper.isNetworkReady())
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), true);
            return;
        }
        UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
        if (userSyncType == UserSynchroizedType.SynchronizedIng)
        {
            return;
        }
        // Both start buttons are disabled to block repeated clicks. The early exits below and the
        // replies in gotoBattleRoyale re-enable them.
        if (m_btnBattleRoyaleStart != null)
        {
            m_btnBattleRoyaleStart.enabled = false;
        }
        if (m_btnBigBattleRoyaleStart != null)
        {
            m_btnBigBattleRoyaleStart.enabled = false;
        }

        Singleton<AudioManager>.Instance.playButton();
        Singleton<GameValues>.Instance.skyPanel.SetActive(true);
        string updateUrl = _getUpdateUrl();
        if (updateUrl == string.Empty)
        {
            string name = inputItem.value;
            if (name.Length == 0)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("prefab/Tips/tips1"));
                go.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
                go.transform.localScale = Vector3.one * 1;
                go.transform.localPosition = new Vector3(0, GameConfigs.height / 10 * 2, 0);
                UILabel label = go.GetComponent<UILabel>();
                label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
                UISprite bg = go.transform.Find("bg").GetComponent<UISprite>();
                bg.width = label.width + 500;
                TweenPosition tween = go.AddComponent<TweenPosition>();
                tween.from = go.transform.localPosition;
                tween.to = go.transform.localPosition + new Vector3(0, GameConfigs.height / 10 * 1, 0);
                tween.duration = 0.3f;
                tween.delay = 1.0f;
                tween.PlayForward();
                // An empty name re-enables the buttons and hides loading, because the tip ends the
                // attempt.
                UIManager.showLoading(false);
                if (m_btnBattleRoyaleStart != null)
                {
                    m_btnBattleRoyaleStart.enabled = true;
                }
                if(m_btnBigBattleRoyaleStart != null)
                {
                    m_btnBigBattleRoyaleStart.enabled = true;
                }
                return;
            }
            if (Debugger.ifLog)
            {
                Debugger.Log("login: userSyncType   " + (int)userSyncType);
            }
            if (userSyncType == UserSynchroizedType.SynchronizedFinish)
            {
                // A typed name that differs from the stored nickname is registered first. The
                // stored nickname is only updated once the reply contains a data key.
                if (name.CompareTo(Singleton<UserDataManager>.Instance.NickName) != 0)
                {
					JsonObject send = new JsonObject();
					send.encode("userId", Singleton<UserDataManager>.Instance.UserId);
					string hardid = DeviceHelper.getDeviceId();
					send.encode("hardid", hardid);
					send.encode("oldHardid", SystemInfo.deviceUniqueIdentifier);
					send.encode("nickName", name);
					// A failed request, or a reply without a data key, re-enables the buttons and
					// shows the no-network tip without entering the battle.
					string url = Singleton<NetManager>.Instance.call(
						             NetConfig.HttpTaskType.HttpTaskType_REGISTER, send, string.Empty, (netData) =>
						{
                            Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_REGISTER, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);

                            Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);

                            if (netData._isSuccess == false)
							{
                                if(m_btnBattleRoyaleStart != null)
                                {
                                    m_btnBattleRoyaleStart.enabled = true;
                                }
                                if (m_btnBigBattleRoyaleStart != null)
                                {
                                    m_btnBigBattleRoyaleStart.enabled = true;
                                }

                                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), true);
                                return;
							}
							JsonData data = JsonMapper.ToObject(netData._data);
							if (data != null && ((IDictionary)data).Contains("data"))
							{
								Singleton<UserDataManager>.Instance.NickName = name;
								gotoBattleRoyale();
							}
							else
							{
                                if (m_btnBattleRoyaleStart != null)
                                {
                                    m_btnBattleRoyaleStart.enabled = true;
                                }
                                if (m_btnBigBattleRoyaleStart != null)
                                {
                                    m_btnBigBattleRoyaleStart.enabled = true;
                                }
                                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), true);
								return;
							}
						});
                }
                else
                {
                    gotoBattleRoyale();
                }
            }
            else if (userSyncType == UserSynchroizedType.NoSynchronized)
            {
                // The target is stored as BattleRoyale and a sync is started, and the buttons come
                // back at once. checkAccountUserdataSyncCallBack later runs gotoBattleRoyale.
                UIManager.showLoading(true);
                enterNetType = IntoNetEntranceType.BattleRoyale;
                Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
                if (m_btnBattleRoyaleStart != null)
                {
                    m_btnBattleRoyaleStart.enabled = true;
                }
                if (m_btnBigBattleRoyaleStart != null)
                {
                    m_btnBigBattleRoyaleStart.enabled = true;
                }
                return;
            }
        }
        else
        {
            // With an update pending, the prompt opens and the buttons are re-enabled, since no
            // battle starts.
            GameLogic.SetUpdateUrl(updateUrl);
            UIManager.CreateUI(UIType.UI_UpdateTips);
            if (m_btnBattleRoyaleStart != null)
            {
                m_btnBattleRoyaleStart.enabled = true;
            }
            if (m_btnBigBattleRoyaleStart != null)
            {
                m_btnBigBattleRoyaleStart.enabled = true;
            }
        }
    }

    /// <summary>
    /// Marks the first game as done, then asks the server for the battle royale state. Code 0 with
    /// state 0 or 1 opens the battle royale panel. State 3 joins a running match. A failed request,
    /// a missing code, another code or another state re-enables the buttons and shows the network
    /// error tip.
    /// </summary>
    private void gotoBattleRoyale()
    {
        LorvelixUtils.reportBattleRoyaleEnter(LorvelixUtils.BattleRoyaleEnterClickType.BattleRoyaleEnterClickType_Enter);
        BattleRoyaleSendContent sendBot = new BattleRoyaleSendContent();
        Singleton<UserDataManager>.Instance.setIsFirstGame();
        string battleRoyalUrl = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_BattleRoyale, sendBot, (netdata) =>
        {
            Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_BattleRoyale, netdata._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netdata._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netdata._key]);
            if (netdata._isSuccess == false)
            {
                if (Debugger.ifLog)
                {
                    Debug.Log("casey : net error");
                }
                if (m_btnBattleRoyaleStart != null)
                {
                    m_btnBattleRoyaleStart.enabled = true;
                }
                if (m_btnBigBattleRoyaleStart != null)
                {
                    m_btnBigBattleRoyaleStart.enabled = true;
                }
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("net_error_check_your_net"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                return;
            }
            JsonData data = JsonMapper.ToObject(netdata._data);
            if (((IDictionary)data).Contains("code"))
            {
                int code = (int)data["code"];
                if (code == 0)
                {
                    JsonData dataDict = data["data"];
                    int state = (int)dataDict["state"];
                    if (state == 0 || state == 1)
                    {
                        UIManager.CreateUI(UIType.UI_BattleRoyalePanel);
                        if (m_btnBattleRoyaleStart != null)
                        {
                            m_btnBattleRoyaleStart.enabled = true;
                        }
                        if (m_btnBigBattleRoyaleStart != null)
                        {
                            m_btnBigBattleRoyaleStart.enabled = true;
                        }
                    }
                    else if (state == 3)
                    {
                        // State 3 stores the pairing data cleaned by NetUtil.replaceString, then
                        // fixes the eHeigh arena and battle royale mode. It sets the pairing game
                        // state and online flag before the socket connects, so the connection
                        // starts with those values in place.
                        LorvelixUtils.reportBattleRoyaleEnter(LorvelixUtils.BattleRoyaleEnterClickType.BattleRoyaleEnterClickType_InBattle);
                        UIManager.showLoading(true);
                        Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netdata._data));
                        Debugger.Log(Singleton<TempNetData>.Instance.pairJsonData.ToJson());
                        Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
                        GameLogic.ModeManager.setModeType(EModeType.eBattleRoyale);
                        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring; //通知服务器可以进行比赛
                        Singleton<GameValues>.Instance.OnNet = true;
                        Singleton<NetManager>.Instance.onConnectSocket();
                        // Here the buttons come back one second later through enableRoyaleBtn
                        // rather than at once.
                        StartCoroutine(enableRoyaleBtn());
                    }
                    else
                    {
                        if (Debugger.ifLog)
                        {
                            Debug.Log("casey : code is " + code);
                        }
                        if (m_btnBattleRoyaleStart != null)
                        {
                            m_btnBattleRoyaleStart.enabled = true;
                        }
                        if (m_btnBigBattleRoyaleStart != null)
                        {
                            m_btnBigBattleRoyaleStart.enabled = true;
                        }
                        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("net_error_check_your_net"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                    }
                }
                else
                {
                    if (Debugger.ifLog)
                    {
                        Debug.Log("casey : code is " + code);
                    }
                    if (m_btnBattleRoyaleStart != null)
                    {
                        m_btnBattleRoyaleStart.enabled = true;
                    }
                    if (m_btnBigBattleRoyaleStart != null)
                    {
                        m_btnBigBattleRoyaleStart.enabled = true;
                    }
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("net_error_check_your_net"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                }
            }
            else
            {
                if (m_btnBattleRoyaleStart != null)
                {
                    m_btnBattleRoyaleStart.enabled = true;
                }
                if (m_btnBigBattleRoyaleStart != null)
                {
                    m_btnBigBattleRoyaleStart.enabled = true;
                }
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("net_error_check_your_net"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
                if (Debugger.ifLog)
                {
                    Debug.Log("casey : code is missing");
                }
            }
        });
        if (Debugger.ifLog)
        {
            Debug.Log("casey : 大逃杀url is " + battleRoyalUrl);
        }
    }

    /// <summary>
    /// Waits one second, then re-enables whichever start buttons are assigned.
    /// </summary>
    private IEnumerator enableRoyaleBtn()
    {
        yield return new WaitForSeconds(1);
        if (m_btnBattleRoyaleStart != null)
        {
            m_btnBattleRoyaleStart.enabled = true;
        }
        if (m_btnBigBattleRoyaleStart != null)
        {
            m_btnBigBattleRoyaleStart.enabled = true;
        }
    }


    /// <summary>
    /// Check the input name.
    /// </summary>
    public bool CheckInputname()
    {
        // An empty input shows the same rising tip as the mode buttons and returns false. Any
        // non-empty value returns true, whitespace included.
        if (inputItem.value.Length == 0)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("prefab/Tips/tips1"));
            go.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
            go.transform.localScale = Vector3.one * 1;
            go.transform.localPosition = new Vector3(0, GameConfigs.height / 10 * 2, 0);
            UILabel label = go.GetComponent<UILabel>();
            label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
            UISprite bg = go.transform.Find("bg").GetComponent<UISprite>();
            bg.width = label.width + 500;
            TweenPosition tween = go.AddComponent<TweenPosition>();
            tween.from = go.transform.localPosition;
            tween.to = go.transform.localPosition + new Vector3(0, GameConfigs.height / 10 * 1, 0);
            tween.duration = 0.3f;
            tween.delay = 1.0f;
            tween.PlayForward();
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Last label text sent by ReportedNickName, kept so an unchanged name is not sent again.
    /// </summary>
    private string _lastReportedNickName;
    /// <summary>
    /// Runs every frame while the input has focus. When the label text differs from the last one
    /// sent, it stores it as the user's nickname and sends a register request, ignoring the reply.
    /// It reads the label, not inputItem.value.
    /// </summary>
    private void ReportedNickName()
    {
        if (_lastReportedNickName != inputLabel.text)
        {
            Singleton<UserDataManager>.Instance.NickName = inputLabel.text;
			JsonObject send = new JsonObject();
			send.encode("userId", Singleton<UserDataManager>.Instance.UserId);
			string hardid = DeviceHelper.getDeviceId();
			send.encode("hardid", hardid);
			send.encode("oldHardid", SystemInfo.deviceUniqueIdentifier);
			send.encode("nickName", inputLabel.text);
			string url = Singleton<NetManager>.Instance.call(
				NetConfig.HttpTaskType.HttpTaskType_REGISTER, send, string.Empty, (netData) => {});
        }
        _lastReportedNickName = inputLabel.text;
    }

    #region 组队
    /// <summary>
    /// Target chosen by the last button that needed a sync. intoNetEntranceByEntrance replays it
    /// after the sync, and checkAccountUserdataSyncCallBack resets it to None.
    /// </summary>
    private IntoNetEntranceType enterNetType;

    static NetManager.EventHandler gm;
    static NetManager.EventHandler gn;
    #endregion

	/// <summary>
	/// Hides loading, then performs the action stored in enterNetType, mirroring what each button
	/// does once synchronized. None, or any value without a branch, does nothing beyond hiding the
	/// loading view.
	/// </summary>
	void intoNetEntranceByEntrance(){

        UIManager.showLoading(false);
		if (enterNetType == IntoNetEntranceType.ChooseHero) {
			UIClass ui0 = UIManager.CreateUI(UIType.UI_ChooseSkinPanel);

			if (ui0 != null) {
				ChooseSkinPanelManager manager = ui0.obj.GetComponent<ChooseSkinPanelManager> ();
				manager.setNewHeroInfo (null, false);
			}
		} else if (enterNetType == IntoNetEntranceType.publicPorted) {
			// Same mode rule as OnStartButtonClick: OneUnlimitedMode 1 gives eOneLimited and any
			// other value gives eOneUnlimited. The selected arenaIndex is used.
			EModeType modeType = Singleton<TempNetData>.Instance.OneUnlimitedMode == 1 ? EModeType.eOneLimited : EModeType.eOneUnlimited;
            GameLogic.ModeManager.setModeType(modeType);
            Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;
			startOnlineGame ();
		} else if (enterNetType == IntoNetEntranceType.TeamBattle) {
            Singleton<NativeDataManager>.Instance.SetTempNickName(inputItem.value);
            UIManager.CreateUI(UIType.UI_CreateTeam);
		} else if (enterNetType == IntoNetEntranceType.TimeLimited) {
			GameLogic.ModeManager.setModeType (EModeType.eOneLimited);
			Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
			if (Singleton<GameValues>.Instance.TeamBattle) {
				Singleton<GameValues>.Instance.TeamBattle = false;
			}
			startOnlineGame ();
		} else if (enterNetType == IntoNetEntranceType.Team5v5) {
			Singleton<NativeDataManager>.Instance.SetTempNickName(inputItem.value);
			Singleton<Team5v5Manager>.Instance.createTeam(createTeamCallback);
			UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_5V5_ENTRANCE);
		} else if (enterNetType == IntoNetEntranceType.diamond) {
			Singleton<AudioManager>.Instance.playButton ();
			UIManager.CreateUI(UIType.UI_DiamondStore);
		} else if (enterNetType == IntoNetEntranceType.Gold) {
			Singleton<AudioManager>.Instance.playButton ();
			UIManager.CreateUI(UIType.UI_GlodCoinStore);
		}
		else if (enterNetType == IntoNetEntranceType.Notice )
		{
			PrepareShowNocicePanel();
		}
        else if (enterNetType == IntoNetEntranceType.BattleRoyale)
        {
            gotoBattleRoyale();
        }
    }

    /// <summary>
    /// State 1 replays the stored target, then clears it, so a later sync with no button pressed
    /// replays nothing. States -1 and -2 only hide loading. Any other state leaves loading and the
    /// target as they are.
    /// </summary>
    void checkAccountUserdataSyncCallBack(int state)
    {
        if (state == 1)
        {
            intoNetEntranceByEntrance();
            enterNetType = IntoNetEntranceType.None;
        }
        else if (state == -1 || state == -2)
        {
            UIManager.showLoading(false);
        }
    }

    /// <summary>
    /// Rewrites every translated text on the panel after a language change. Scores are rewritten
    /// only when a best score exists. The lock hint is rebuilt only while the locked panel is
    /// visible, and the marquee refresh keeps the current text visible while the new one is
    /// requested.
    /// </summary>
    public void updateLanguage ()
    {
        resetTimeActivityLanguage();
        inputItem.defaultText = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");

        startlabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("battle_online_daluandou");
        offlinelabel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("offline_game");
        teamBtnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("createroom_teamplay");
        activityButton.transform.FindChild("TeamBtnLabel").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("championship_mode");

        int score = Singleton<UserDataManager>.Instance.getFinalScore();
        int best = Singleton<UserDataManager>.Instance.getBestScore();
        if (best != 0)
        {
            currentScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("currentscore") + score.ToString();
            bestScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("bestscore") + best.ToString();
        }

        if(Singleton<AgeManager>.Instance.getArenaUnlock(EArenaType.eHeigh))
        {
            label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
        }
        else
        {
            label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));
        }
        howtoUnlockLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_howtounlock");
        if (lockobj.activeSelf)
        {
            updateUILockState();
        }

        refreshMarqueeInfo(false);

		m_labelBattleRoyaleTitle.text = Singleton<LanguageManager>.Instance.getLanguageByTID("battle_royale_button_1");
    }

    /// <summary>
    /// One-time setup called from Start. It hooks the currency buttons, shows scores, applies
    /// arenaIndex to AgeManager, draws the arrows, lock state, test button and notice position, and
    /// shows the right-arrow hint if the next arena is flagged new.
    /// </summary>
    void initUI()
    {
        UIEventListener.Get(transform.FindChild("home_diamond").FindChild("diamondButton").gameObject).onClick = OnDiamondButton;
        UIEventListener.Get(transform.FindChild("home_gold").FindChild("goldButton").gameObject).onClick = OnGlodButton;

        int score = Singleton<UserDataManager>.Instance.getFinalScore();
        int best = Singleton<UserDataManager>.Instance.getBestScore();
        // A best score of 0 is taken as no games played, so both score labels are hidden.
        if (best == 0)
        {

            currentScore.gameObject.SetActive(false);
            bestScore.gameObject.SetActive(false);
        }
        else
        {
            currentScore.gameObject.SetActive(true);
            bestScore.gameObject.SetActive(true);

            currentScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("currentscore") + score.ToString();
            bestScore.text = Singleton<LanguageManager>.Instance.getLanguageByTID("bestscore") + best.ToString();
        }
        Singleton<AgeManager>.Instance.arenaType = (EArenaType)arenaIndex;

        updateChangeAreanLeftRightButton();
       
        updateUILockState();

        if (Singleton<UserDataManager>.Instance.getShowHeighGuide())
        {
            Debugger.Log("==========显示第一次新手引导==========");
        }

        updateTest();
        // The notice button is placed 90 units right of the settings button, scaled by the smaller
        // of width/1280 and height/720. For example, 1920x1080 gives 1.5 for both and an offset of
        // 135; 2340x1080 gives 1.83 and 1.5, so 1.5 and 135 again.
        Vector3 lastSettingPos = settingButton.transform.parent.localPosition;
        Vector3 lastNoticePos = noticeButton.transform.parent.localPosition;
        float scaleX = GameConfigs.width/1280f;
        float scaleY = GameConfigs.height/720f;
        float scale = Mathf.Min(scaleX,scaleY);
        noticeButton.transform.parent.localPosition = new Vector3(lastSettingPos.x + scale*90,lastSettingPos.y,lastSettingPos.z);

        if(Singleton<NativeDataManager>.Instance.getArenaUnlockRight(arenaIndex+1))
        {
            rightAction.SetActive(true);
        }

        if(diamondLabel)
        {
            diamondLabel.text = Singleton<NativeDataManager>.Instance.getDiamondNum(0).ToString();
        }
    }

    /// <summary>
    /// Shows both arrows, hides the one at a bound, and sets the arena name for arenaIndex.
    /// </summary>
    public void updateChangeAreanLeftRightButton()
    {
        if (buttonLeft)
        {
            buttonLeft.gameObject.SetActive(true);
        }
        if (buttonRight)
        {
            buttonRight.gameObject.SetActive(true);
        }

        Debugger.Log("(((((((((((((((((())))))))))))UserDataManager.Instance.arenaData.arenaList[(int)EArenaType.eLow].gameNumber = " + Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)EArenaType.eLow].gameNumber);
        Debugger.Log("(((((((((((((())))))))))))))))GameConfigs.ArenaShowNumber is " + GameConfigs.ArenaShowNumber);

        if (arenaIndex == minArenaIndex)
        {
            buttonLeft.gameObject.SetActive(false);
        }
        if (arenaIndex == arenaMaxIndex)
        {
            buttonRight.gameObject.SetActive(false);
        }
        //弹价に表示:战场名
        label_arenaname.text = Singleton<LanguageManager>.Instance.getLanguageByTID(Singleton<AgeManager>.Instance.getArenaTidByType(arenaIndex));

    }

    /// <summary>
    /// Formats BattleRoyaleCDTime as hours, minutes and seconds after cutting it to whole seconds.
    /// For example, 3725.6 gives 3725, which is 01:02:05. Hours come from TotalHours, so 90000
    /// seconds show 25:00:00 instead of wrapping at a day.
    /// </summary>
    private void updateBattleRoyaleCD()
    {
        TimeSpan tsCD = new TimeSpan(0, 0, (int)Singleton<TempNetData>.Instance.BattleRoyaleCDTime);
        string hourStr = string.Format("{0:D2}", (int)tsCD.TotalHours);
        string minuteStr = string.Format("{0:D2}", tsCD.Minutes);
        string secondStr = string.Format("{0:D2}", tsCD.Seconds);
        string timeStr = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_time") + hourStr + ":" + minuteStr + ":" + secondStr;
        m_labelBattleRoyaleTimeBtnLabel.text = timeStr;
    }

	/// <summary>
	/// Window and flag for the time-limited activity, read by activityUpdate and
	/// resetTimeActivityLanguage.
	/// </summary>
	private System.DateTime _startDateTime;
	private System.DateTime _endDateTime;
	private int _activityBattleTime;
	private bool _hasCloudData;

    /// <summary>
    /// Only runs while _activityIsOpen is set. Before the start time it shows a countdown. Between
    /// start and end it swaps the lock and timer for the play button once. After the end it shows
    /// the lock once. The activeSelf tests stop the swaps from repeating every frame.
    /// </summary>
    private void activityUpdate()
    {
        if (_activityIsOpen)
        {
            // Formatting the current time with the default format and parsing it back leaves it in
            // whole seconds.
            DateTime now = System.DateTime.Parse(System.DateTime.Now.ToString());
            if(now.Ticks <= _startDateTime.Ticks)
            {
                TimeSpan diff = DateDiff(now, _startDateTime);
                string titleStr = Singleton<LanguageManager>.Instance.getLanguageByTID("activity_time");
                // Hours include whole days. For example, 1 day and 3 hours until the start shows
                // 27, and the fields are padded to two digits, as in 27:05:09.
                int hours = diff.Days*24+diff.Hours;
                int minute = diff.Minutes;
                int second = diff.Seconds;
                timeActivityTime.transform.FindChild("TimeLabel").GetComponent<UILabel>().text = titleStr+" "+hours.ToString().PadLeft(2,'0')+":"+minute.ToString().PadLeft(2,'0')+":"+second.ToString().PadLeft(2,'0');
            }
            else if(now.Ticks > _startDateTime.Ticks && now.Ticks < _endDateTime.Ticks && !timeActivityBtn.gameObject.activeSelf)
            {
                timeActivityLock.gameObject.SetActive(false);
                timeActivityTime.gameObject.SetActive(false);
                timeActivityBtn.gameObject.SetActive(true);
                if (timeBg)
                {
                    timeBg.GetComponent<UIButton>().enabled = true;
                }
            }
            else if (now.Ticks > _endDateTime.Ticks && !timeActivityLock.gameObject.activeSelf)
            {
                timeActivityLock.gameObject.SetActive(true);
                timeActivityTime.gameObject.SetActive(false);
                timeActivityBtn.gameObject.SetActive(false);
                if (timeBg)
                {
                    timeBg.GetComponent<UIButton>().enabled = false;
                }
            }
        }
    }

	/// <summary>
	/// Returns the absolute difference between the two times. Duration makes the argument order
	/// irrelevant, so swapping them gives the same span.
	/// </summary>
	public static TimeSpan DateDiff(DateTime DateTime1, DateTime DateTime2)
	{
		string dateDiff = null;
		
		TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
		TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
		TimeSpan ts = ts1.Subtract(ts2).Duration();
		dateDiff = ts.Days.ToString() + "天"
			+ ts.Hours.ToString() + "小时"
				+ ts.Minutes.ToString() + "分钟"
				+ ts.Seconds.ToString() + "秒";
		return ts;
	}

	/// <summary>
	/// Gate for activityUpdate; while false the activity widgets keep their current state.
	/// </summary>
	private bool _activityIsOpen = false;
    /// <summary>
    /// Time-limited 5v5 entry. The update check comes first, then the name, then the network and
    /// sync state. Once synchronized it creates a team with onCreate5v5Team as the callback and
    /// shows loading.
    /// </summary>
    public void OnTimeActivityBtn()
    {
        Singleton<AudioManager>.Instance.playButton();
        //检查更新
        string updateUrl = _getUpdateUrl();
        if (updateUrl != string.Empty)
        {
            GameLogic.SetUpdateUrl(updateUrl);
            UIManager.CreateUI(UIType.UI_UpdateTips);
        }
        else
        {
            string nickName = inputItem.value;//在login页的昵称
            if (nickName.Length == 0)
            {
                GameObject go = (GameObject)Instantiate(Resources.Load("prefab/Tips/tips1"));
                go.transform.parent = Singleton<GameValues>.Instance.UITipsPanel.transform;
                go.transform.localScale = Vector3.one * 1;
                go.transform.localPosition = new Vector3(0, GameConfigs.height / 10 * 2, 0);
                UILabel label = go.GetComponent<UILabel>();
                label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("inputname");
                UISprite bg = go.transform.Find("bg").GetComponent<UISprite>();
                bg.width = label.width + 500;
                TweenPosition tween = go.AddComponent<TweenPosition>();
                tween.from = go.transform.localPosition;
                tween.to = go.transform.localPosition + new Vector3(0, GameConfigs.height / 10 * 1, 0);
                tween.duration = 0.3f;
                tween.delay = 1.0f;
                tween.PlayForward();
                return;
            }


            //启动网络
            if (DeviceHelper.isNetworkReady())
            {
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                Debugger.Log("onTimeActivityButton: userSyncType   " + (int)userSyncType);
                Singleton<AudioManager>.Instance.playButton();
                if (userSyncType == UserSynchroizedType.NoSynchronized)
                {
                    UIManager.showLoading(true);
                    UIManager.setLoadingResquestType("801");
                    // The replay target after sync is Team5v5, so the sync path creates the team
                    // through createTeamCallback rather than onCreate5v5Team.
                    enterNetType = IntoNetEntranceType.Team5v5;
                    Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
                }
                else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
                {
                    Singleton<NativeDataManager>.Instance.SetTempNickName(nickName);
                    Singleton<Team5v5Manager>.Instance.createTeam(onCreate5v5Team);//创建5v5队伍
                    UIManager.showLoading(true);
                    UIManager.setLoadingResquestType("41");
                }
            }
            else
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new UnityEngine.Vector3(0, GameConfigs.height / 10 * 2, 0), false);
            }
        }
    }
    /// <summary>
    /// Hides the loading view that OnTimeActivityBtn showed. It opens the 5v5 panel on success and
    /// only logs the error code on failure.
    /// </summary>
    private void onCreate5v5Team(bool bSuccess, Team5v5Manager.ERROR_CODE code)
    {
        UIManager.showLoading(false);
        if (bSuccess)
        {
            BuyHeroActivitiesDataManager.DebugLog("UI_Team5V5Panel", "33333333333");
            UIManager.CreateUI(UIType.UI_Team5V5Panel);
        }else
        {
            Debugger.Log("创建5v5组队失败，错误码是 + " + code);
        }
        
    }

    /// <summary>
    /// Opens the skin panel once the account is synchronized, starting a sync with target
    /// ChooseHero otherwise. A click during a running sync, with no branch for it, only sends the
    /// event and plays the sound.
    /// </summary>
    private void ChooseSkinButtonCallBack(GameObject obj)
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_HOME_HERO_BUTTON);
        Singleton<AudioManager>.Instance.playButton();
        if (DeviceHelper.isNetworkReady())
        {
            UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
            Debugger.Log("onChooseSkinButton: userSyncType   " + (int)userSyncType);
            if (userSyncType == UserSynchroizedType.NoSynchronized)
            {
                enterNetType = IntoNetEntranceType.ChooseHero;
                UIManager.showLoading(true);
                UIManager.setLoadingResquestType("701");
                Singleton<UserDataManager>.Instance.checkAccountSync(checkAccountUserdataSyncCallBack);
            }
            else if (userSyncType == UserSynchroizedType.SynchronizedFinish)
            {
                UIClass skinUI = UIManager.CreateUI(UIType.UI_ChooseSkinPanel);
                if (skinUI != null)
                {
                    ChooseSkinPanelManager manager = skinUI.obj.GetComponent<ChooseSkinPanelManager>();
                    manager.setNewHeroInfo(null, false);
                }
                // The currency buttons are hidden while the skin panel is open, but only on this
                // direct path and not after the sync replay.
                hideGoldAndDiamondUI();
            }
        }
        else
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10 * 2, 0), false);
        }
    }

    #region 协议
    /// <summary>
    /// Set once the video diamond count has been requested for the current sync. onUpdateUI clears
    /// it so the count is requested again.
    /// </summary>
    private bool isLoadVideo = false;
    #endregion

    #region 同步账户
    /// <summary>
    /// True while a button waits for a sync already in progress. Update polls it and clears it on
    /// finish or after the 15-second timeout.
    /// </summary>
    private bool isSyncSwitch = false;
    #endregion

	/// <summary>
	/// Battle royale widgets. The two start buttons are disabled while a request runs and
	/// re-enabled by its outcome. The countdown label is written by updateBattleRoyaleCD and the
	/// title by updateLanguage.
	/// </summary>
	[Header("大逃杀相关")]
	[SerializeField]
	public UIButton m_btnBattleRoyaleStart;
	public UIButton m_btnBigBattleRoyaleStart;
	public UISprite m_btnBattleRoyaleWait;
	public UISprite m_btnBattleRoyaleTime;
	public UILabel m_labelBattleRoyaleTitle;
	public UILabel m_labelBattleRoyaleInfo;
	public UILabel m_labelBattleRoyaleBtnLabel;
	public UILabel m_labelBattleRoyaleWaitBtnLabel;
	public UILabel m_labelBattleRoyaleTimeBtnLabel;

    #region Christmas活动
    /// <summary>
    /// Does nothing unless the buy-hero activity is open. It marks the opening as user-initiated
    /// before creating the UI, then reports the click.
    /// </summary>
    public void OnClickLimitBuyHero()
    {
        if (!Singleton<BuyHeroActivitiesDataManager>.Instance.IsOpen)
            return;
        //主动显示点击事件
        Singleton<BuyHeroActivitiesDataManager>.Instance.IsInitiative = true;
        UIManager.CreateUI(UIType.UI_BuyHeroActivities);
        LorvelixUtils.ReportBuyHeroActivities(LorvelixUtils.BuyHeroActivitiesAction.ClickShowButton);
    }
    /// <summary>
    /// Only asks UserDataManager for the Christmas activity data; this method opens no UI itself.
    /// </summary>
    public void OpenChristmasUI()
    { 
        Singleton<UserDataManager>.Instance.GetChristmasActivityData();
    }
    #endregion
}
