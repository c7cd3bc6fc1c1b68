/*
 * Bootstraps the game when its scene object starts. It copies the Inspector-assigned scene
 * references into the shared GameValues instance, starts the singleton managers in a fixed order
 * and opens the start UI. It also records launch and arena-unlock analytics events, and keeps its
 * own object plus the UI, camera rig, joystick and event-system objects alive across scene loads.
 * Each frame it measures frames per second for ReportServer, handles the Android back key as a
 * two-press exit and, in offline matches, drives RankManager. With the debug GUI flag on, OnGUI
 * draws a column of network and timing readouts.
 */
using System.Text;
using LitJson;
using UnityEngine;


public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Start overwrites this with the stored online flag from NativeDataManager and copies it to
    /// GameValues, so the Inspector value does not survive Start.
    /// </summary>
    public bool OnNet = false;

    /// <summary>
    /// World size handed to FoodsManager (as bgSize) and to MapRandomer before either start call
    /// runs, so one value governs both the food area and the random map area.
    /// </summary>
    public float mapSize = 40;
    public GameObject ArrowObjects;
    public GameObject Background;
    public GameObject ObstacleObjects;
    public GameObject ExpObjects;
    public GameObject HPObjects;
    public GameObject SkillObjectParent;
    public GameObject AIObjects;
    public GameObject BabyObjects;
    public GameObject ExpObj;
    public GameObject HPObj;
    public GameObject Exp2Obj;
    public GameObject ChestObjs;
    public GameObject ChestObj;
    public GameObject HP2Obj;
    public GameObject SkillObj;
    public GameObject ExpArticle;
    public GameObject SkillObject;
    public GameObject moveJoy;
    public GameObject arrowJoy;
    public GameObject GuideUI;
    public GameObject GameUI;
    public GameObject StartUI;
    public GameObject UIRoot;
    public GameObject camera;
    public GameObject rankObject;
    public GameObject rank5V5Object;
    public GameObject teamkilling5V5;
    public GameObject UITipsPanel;
    public Animation cameraShakeAni;
    public GameObject wall;
    public GameObject BG;
    public GameObject quitGameBtn;
    public UILabel quitBtnLabel;
    public Transform screenshadow1;

    public GameObject maskPanel;
    public GameObject guideTransfer;
    public GameObject guideWall;

    public UILabel level;

    public GameObject joyparent;
    public GameObject eventSystem;
    /// <summary>
    /// Private but serialized, so it is assigned only in the Inspector; Start shows or hides it
    /// according to Debugger.ifShowSkill, and skips it when it is unassigned.
    /// </summary>
    [SerializeField]
    [HeaderAttribute("游戏内学技能相关")]
    private GameObject input;
    public GameObject learnBtn;
    public GameObject deviceObj;

    /// <summary>
    /// Time.time of the last back-key press that showed the exit tip; zero means no press has been
    /// recorded yet.
    /// </summary>
    private float touchTime = 0;
    /// <summary>
    /// Window in seconds after a recorded press within which a second back-key press exits.
    /// </summary>
    private float quitTime = 2;
    /// <summary>
    /// Created in Start only when Debugger.ifShowGUI is set; OnGUI checks the same flag before
    /// touching it.
    /// </summary>
    private GUIStyle _style;
    /// <summary>
    /// Delay row of the debug GUI: it starts as the bare prefix and gains a number only after
    /// onUpdateDelayTime sees a positive delay.
    /// </summary>
    private string deltaTimeStr = "延迟：";

    /// <summary>
    /// Runs before Start: turns off the default logger output and stops the screen from sleeping
    /// while the game runs.
    /// </summary>
    void Awake()
    {
        Debug.logger.logEnabled = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Use this for initialization
    void Start()
    {
        if (Debugger.ifShowGUI)
        {
            _style = new GUIStyle();
            _style.normal.background = null;
            _style.normal.textColor = new Color(0, 0, 0);
        }

        // The A/B test date and group are set first; the upload block at the end of Start reads
        // the group back through getABTest.
        NativeDataManager.Instance.setABTestDate();
        NativeDataManager.Instance.setABTest();

        GameValues.Instance.m_beatList = LoadSkill.getBeatDictionary();

        OnNet = NativeDataManager.Instance.getOnline();

        // Every scene reference is copied into GameValues before any manager start call below
        // runs.
        GameValues.Instance.OnNet = OnNet;
        GameValues.Instance.ArrowObjects = ArrowObjects;
        GameValues.Instance.Background = Background;
        GameValues.Instance.ObstacleObjects = ObstacleObjects;
        GameValues.Instance.ExpObjects = ExpObjects;
        GameValues.Instance.HPObjects = HPObjects;
        GameValues.Instance.SkillObjectParent = SkillObjectParent;
        GameValues.Instance.AIObjects = AIObjects;
        GameValues.Instance.ExpObj = ExpObj;
        GameValues.Instance.HPObj = HPObj;
        GameValues.Instance.Exp2Obj = Exp2Obj;
        GameValues.Instance.ChestObj = ChestObj;
        GameValues.Instance.ChestObjs = ChestObjs;
        GameValues.Instance.HP2Obj = HP2Obj;
        GameValues.Instance.SkillObj = SkillObj;
        GameValues.Instance.ExpArticle = ExpArticle;
        GameValues.Instance.moveJoy = moveJoy;
        GameValues.Instance.arrowJoy = arrowJoy;
        GameValues.Instance.GuideUI = GuideUI;
        GameValues.Instance.GameUI = GameUI;
        GameValues.Instance.StartUI = StartUI;
        GameValues.Instance.UIRoot = UIRoot;
        GameValues.Instance.camera = camera;
        GameValues.Instance.rankObject = rankObject;
        GameValues.Instance.BabyObjects = BabyObjects;
		GameValues.Instance.UITipsPanel = UITipsPanel;
        GameValues.Instance.cameraShakeAni = cameraShakeAni;
        GameValues.Instance.rankObject = rankObject;
        GameValues.Instance.rank5V5Object = rank5V5Object;
        GameValues.Instance.teamkilling5V5 = teamkilling5V5;
        GameValues.Instance.wall = wall;
        GameValues.Instance.BG = BG;
        GameValues.Instance.screenshadow1 = screenshadow1;
        GameValues.Instance.quitGameBtn = quitGameBtn;
        GameValues.Instance.quitBtnLabel = quitBtnLabel;
        GameValues.Instance.joyparent = joyparent;

        // deviceObj must carry a DeviceListener component; its callback is registered at once and
        // the listener is kept in GameValues.
        GameValues.Instance.deviceListener = deviceObj.GetComponent<DeviceListener>();
        GameValues.Instance.deviceListener.registerIronCallBack();

        GameValues.Instance.maskPanel = maskPanel;
        GameValues.Instance.guideTransfer = guideTransfer;
        GameValues.Instance.guidWall = guideWall;

        AgeManager.Instance.OnStart();
        LanguageManager.Instance.OnStart();
        LanguageManager.Instance.updateUILanguage();
        UserDataManager.Instance.OnStart();

        // The tip anchor sits below the UI root's "exp" child by an offset scaled from a 640-high
        // reference: at height 1280 the offset is 50 * 1280 / 640 = 100 units.
        Vector3 v3 = new Vector3(0, 50 * GameConfigs.height / 640, 0);
        TipsManager.Instance.tipPosition = UIRoot.transform.Find("exp").localPosition - v3;
        TipsManager.Instance.OnStart();

        GameValues.Instance.onStart();
        SkillManager.Instance.SkillObject = SkillObject;
        LevelManager.Instance.ExpBar = ExpArticle.GetComponent<UISlider>();
        LevelManager.Instance.LabelLevel = level;

        // The map size reaches food and map generation before their onStart calls, and AI starts
        // after both.
        FoodsManager.Instance.bgSize = mapSize;
        MapRandomer.Instance.mapSize = mapSize;
        FoodsManager.Instance.onStart();
        MapRandomer.Instance.onStart();
        AIManager.Instance.onStart();


        SkillManager.Instance.onStart();
        // Skill CSV data is loaded only after SkillManager.onStart has run.
        SkillManager.Instance.initCSV();

        LevelManager.Instance.onStart();

        InvitationNoticeManager.Instance.onStart();
        SoundManager.Instance.OnStart();
        ConditionManager.Instance.init();

        PushManager.Instance.onStart();

        ReportServer.Instance.OnStart();

        UIManager.CreateUI(UIType.UI_Start);

        // Paired with the removal in OnDestroy, so a destroyed instance stops receiving delay
        // updates.
        EventDispatcher.instance.AddEventListener(EventNameList.eEventUpdateDelayTime, this.onUpdateDelayTime);

        fistActiveGame();

        // These objects survive scene changes. The camera's parent is kept rather than the camera
        // itself, so the camera needs a parent transform.
        DontDestroyOnLoad(this.gameObject);
        DontDestroyOnLoad(GameValues.Instance.ArrowObjects);
        DontDestroyOnLoad(GameValues.Instance.GameUI);
        DontDestroyOnLoad(GameValues.Instance.UIRoot);
        DontDestroyOnLoad(GameValues.Instance.camera.transform.parent.gameObject);
        DontDestroyOnLoad(joyparent);
        DontDestroyOnLoad(eventSystem);

        if (input != null)
        {
            input.SetActive(Debugger.ifShowSkill);
        }
        if (learnBtn != null)
        {
            learnBtn.SetActive(Debugger.ifShowSkill);
        }
        // Arena list indices 1 to 4 are read directly, so the list needs at least five entries.
        // One event is sent for each unlocked arena on every launch.
        if (UserDataManager.Instance.arenaData.arenaList[1].unlock)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_low_arena);
        }
        if (UserDataManager.Instance.arenaData.arenaList[2].unlock)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_high_arena);
        }
        if (UserDataManager.Instance.arenaData.arenaList[3].unlock)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_hot_arena);
        }
        if (UserDataManager.Instance.arenaData.arenaList[4].unlock)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.Unlock_dark_arena);
        }
        // Crash reporting is set to non-debug mode, initialised with the app id, then attached to
        // unhandled exceptions.
        BuglyAgent.ConfigDebugMode(false);
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        BuglyAgent.EnableExceptionHandler();

        // Starts the first FPS window at the end of startup, so Start's own duration is not
        // counted.
        m_LastUpdateShowTime = Time.realtimeSinceStartup;

        // The stored one-day max level is sent only when uploading is allowed and the string is
        // non-empty. Group 1 sends event A, group 2 sends event B, and any other group sends
        // nothing.
        bool ifCanupload = NativeDataManager.Instance.getCanUploadABTest();
        if (ifCanupload)
        {
            string sMaxLv = NativeDataManager.Instance.getABTestOneDayMaxLevel();
            if (sMaxLv != string.Empty)
            {
                if (NativeDataManager.Instance.getABTest() == 1)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.ABTest_a, sMaxLv);
                    if (Debugger.ifLog)
                    {
                        Debugger.Log(new StringBuilder("----------------> canupload ABTest_a = ").Append(sMaxLv).ToString());
                    }
                }
                else if (NativeDataManager.Instance.getABTest() == 2)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.ABTest_b, sMaxLv);
                    if (Debugger.ifLog)
                    {
                        Debugger.Log(new StringBuilder("---------------->  canupload ABTest_b = ").Append(sMaxLv).ToString());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Dates are stored as yyyyMMdd integers, and any later day gives a difference of at least 1,
    /// e.g. 20170201 - 20170131 = 70. So each &gt;= 1 test means a later calendar day. isNewPlayer
    /// is read before the first-launch date is written, so it is true only when no date was stored.
    /// </summary>
    public void fistActiveGame()
    {
        int nowDate = int.Parse(System.DateTime.Now.ToString("yyyyMMdd"));
        NativeDataManager.Instance.setArena20161115(nowDate);
        AdsManager.Instance.isNewPlayer = NativeDataManager.Instance.getFistActivateDate() == 0 ? true : false;
        AdsManager.Instance.showOpenScreenAds(1);
        // On a first launch the date becomes today, so the later difference is 0 and the launch
        // counter is not increased on that launch.
        if (NativeDataManager.Instance.getFistActivateDate() == 0)
        {
            NativeDataManager.Instance.setFistActivateDate(int.Parse(System.DateTime.Now.ToString("yyyyMMdd")));
        }
        else
        {
            // On a later day with the one-time flag still set, both best scores are rounded down
            // to hundreds and sent, then the flag is cleared so they are sent only once.
            if ((int.Parse(System.DateTime.Now.ToString("yyyyMMdd")) - NativeDataManager.Instance.getFistActivateDate()) >= 1
                && NativeDataManager.Instance.getIsUploadingFistDayBestScore())
            {
                int scoreTemp = UserDataManager.Instance.getAIBestScore();
                // Integer division truncates: 1234 / 100 * 100 = 1200.
                scoreTemp = (scoreTemp / 100) * 100;
                UmengUtils.m_builder.SendMessageByID(GAEventType.FRISTDAYAITOPSCORE, scoreTemp.ToString());
                scoreTemp = UserDataManager.Instance.getBattleBestScore();
                scoreTemp = (scoreTemp / 100) * 100;
                UmengUtils.m_builder.SendMessageByID(GAEventType.FRISTDAYBATTLETOPSCORE, scoreTemp.ToString());

                NativeDataManager.Instance.setIsUploadingFistDayBestScore(false);
            }
        }
        AdsManager.Instance.initData();
        // Each later calendar day adds one launch and moves the stored date to today, so the
        // counter grows at most once per day.
        if ((int.Parse(System.DateTime.Now.ToString("yyyyMMdd")) - NativeDataManager.Instance.getFistActivateDate()) >= 1)
        {
            NativeDataManager.Instance.settotalStartUpGame(NativeDataManager.Instance.getTotalStartUpGame() + 1);
            NativeDataManager.Instance.setFistActivateDate(int.Parse(System.DateTime.Now.ToString("yyyyMMdd")));
        }
        // Coins are reported at most once per calendar day, rounded down to thousands (12345
        // becomes 12000). A zero balance is skipped, but the hero coroutine still starts.
        if (nowDate != NativeDataManager.Instance.getUmengPlayerGoldTime())
        {
            NativeDataManager.Instance.setUmengPlayerGoldTime(nowDate);

            int goldTemp = UserDataManager.Instance.CoinNum;
            if (goldTemp != 0)
            {
                goldTemp = goldTemp / 1000;
                goldTemp = goldTemp * 1000;
                UmengUtils.m_builder.SendMessageByID(GAEventType.Player_Gold, goldTemp.ToString());
            }

            StartCoroutine(LorvelixUtils.ReportHaveHero(1));
        }
    }

    public void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUpdateDelayTime, this.onUpdateDelayTime);
    }

    /// <summary>
    /// Frame count and window start that Update uses to measure FPS over windows of at least
    /// m_UpdateShowDeltaTime seconds.
    /// </summary>
    private int m_FrameUpdate = 0;
    private float m_LastUpdateShowTime = 0f;
    private float m_UpdateShowDeltaTime = 1f;
    private float m_FPS = 0f;
    // Update is called once per frame
    void Update()
    {
        ++m_FrameUpdate;

        // Uses real time, so timeScale changes do not distort the rate: 58 frames over 1.02 s
        // gives about 56.9 fps, which goes to ReportServer before the window restarts.
        if (Time.realtimeSinceStartup - m_LastUpdateShowTime >= m_UpdateShowDeltaTime)
        {
            m_FPS = (float)m_FrameUpdate / (Time.realtimeSinceStartup - m_LastUpdateShowTime);
            ReportServer.Instance.FPS = m_FPS;
            m_FrameUpdate = 0;
            m_LastUpdateShowTime = Time.realtimeSinceStartup;
        }

        // A first press, or one more than quitTime seconds after the recorded press, shows the
        // exit tip and records the time; a press inside the window exits.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (touchTime == 0 || Time.time - touchTime > quitTime)
            {
                touchTime = Time.time;
                TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("quit"), new Vector3(0, -GameConfigs.height / 10 * 4, 0), false);
            }
            else
            if (Time.time - touchTime < quitTime)
            {
                Debugger.Log("robin datamanager exit");
                // The CN channel hands exiting to the native Android side through onGameExit;
                // other channels quit directly.
                if (UmengUtils.m_channel == ChannelType.CN)
                {
                    Debugger.Log("robin datamanager exit1");
                    AndroidNativeUtils.Instance.Call("onGameExit");
                }
                else
                {
                    Debugger.Log("robin datamanager exit2");
                    Application.Quit();
                }
            }
        }

        // The back-key handling above runs before this check, so it works outside matches too.
        if (!TempNetData.Instance.isInGame)
        {
            return;
        }

        if (!GameValues.Instance.OnNet)
        {
            RankManager.Instance.onUpdate();
        }
    }

    /// <summary>
    /// Each label is placed one row lower by post-incrementing id, so rows fall at y = 10, 50, 90
    /// and so on, 40 pixels apart.
    /// </summary>
    private void OnGUI()
    {
        if (!Debugger.ifShowGUI)
        {
            return;
        }

        int topPos = 10;
        int gapY = 40;
        int id = 0;
        _style.fontSize = 30;

        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), "fps : " + m_FPS.ToString(), _style);
        string labelStr = "解析时间：" + TempNetData.Instance.jsonTime + "ms";
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), labelStr, _style);
        labelStr = "上传时间：" + TempNetData.Instance.uploadTime + "ms";
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), labelStr, _style);
        string flowStr = "流量：";
        // Traffic is shown in the largest unit that keeps the value under 1024, truncated rather
        // than rounded to two decimals: 1536 bytes shows 1.5KB, 2,000,000 bytes shows 1.9MB.
        long flowLong = TempNetData.Instance.flow;
        if (flowLong < 1024)
        {
            flowStr = flowStr + flowLong.ToString() + "B";
        }
        else if (flowLong < (1024 * 1024))
        {
            float kb = (float)flowLong / (1024L);
            kb = ((int)(kb * 100)) / 100f;
            flowStr = flowStr + kb.ToString() + "KB";
        }
        else if (flowLong < (1024 * 1024 * 1024))
        {
            float mb = (float)flowLong / (1024L * 1024);
            mb = ((int)(mb * 100)) / 100f;
            flowStr = flowStr + mb.ToString() + "MB";
        }
        else
        {
            float gb = (float)flowLong / (1024L * 1024 * 1024);
            gb = ((int)(gb * 100)) / 100f;
            flowStr = flowStr + gb.ToString() + "GB";
        }
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), flowStr, _style);
        labelStr = "房间号：" + TempNetData.Instance.roomId;
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), labelStr, _style);
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), deltaTimeStr, _style);
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), "id: " + TempNetData.Instance.entityId, _style);
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), "ip: " + NetConfig.HttpUrl, _style);
        // Hero and player-position rows are drawn only when those objects exist, so the rows after
        // them move up when they are absent.
        if (TempNetData.Instance.myHero != null)
        {
            GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), "fight: " + TempNetData.Instance.myHero.fightNum, _style);
            GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), "skinId: " + TempNetData.Instance.myHero.skinId, _style);
        }
        string netShakeStr = "up shake: " + NetManager.Instance.isUpstreamOverstock();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        netShakeStr = "down shake: " + NetManager.Instance.isDownstreamShake();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        netShakeStr = "net slow: " + NetManager.Instance.isNetSlow() + ", delay = " + NetManager.Instance.getDelay();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        netShakeStr = "net displacement: " + NetManager.Instance.isDisplacementOverLarge();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        netShakeStr = "net average: " + NetManager.Instance.isWarningAverageQualityBad();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        netShakeStr = "up interval: " + NetManager.Instance.getUpstreamInterval();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        netShakeStr = "diagnose open: " + NetManager.Instance.isDiagnoseOpen();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        netShakeStr = "max diagnose capacity: " + NetManager.Instance.getMaxDiagnoseCapacity();
        GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);

        if (BattleManager.Instance.getMainPlay() != null)
        {
            netShakeStr = "player cur pos " + BattleManager.Instance.getMainPlay().transform.position;
            GUI.Label(new Rect(10, topPos + gapY * id++, 100, 200), netShakeStr, _style);
        }
    }

    /// <summary>
    /// The delay is TempNetData receive time minus send time, e.g. 1080 - 1000 = 80. A zero or
    /// negative result leaves the previous text unchanged.
    /// </summary>
    void onUpdateDelayTime (object data)
    {
        long delay = TempNetData.Instance.receiveTime - TempNetData.Instance.sendTime;
        if (delay > 0)
        {
            deltaTimeStr = "延迟：" + delay;
        }
    }
}
