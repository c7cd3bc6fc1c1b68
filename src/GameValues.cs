/*
 * Holds the scene objects, joystick state and mode flags the game shares, and runs the start and
 * end of each round. onStart hides the sky plane, copies the name pool and adds four values to
 * m_playerRandom; playAgain and playAgainByRevive then enable input, reset managers and start the
 * round, or start the guide on a first game. createPlayer and createPlayerFromNet take the player
 * and its skin from ObjectPool and place them, offline at a random point and online at the
 * server's point. resetAndPause and goGiftBox5v5Pause end a round through clear, the second
 * keeping TempNetData. OnNet picks the offline or online path throughout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class GameValues : Singleton<GameValues>
{

    public bool isUpdateNetNail = false;

    /// <summary>
    /// When OnNet is true and this is true, playAgain and playAgainByRevive skip
    /// FoodsManager.initFoods; offline games always init food.
    /// </summary>
    public bool isUpdateNetFood = true;
    public int Lv1Exp = 10;
    /// <summary>
    /// With this set, createPlayer attaches an AIController to the local player;
    /// createPlayerFromNet also needs Debugger.ifStartUIShowTesting.
    /// </summary>
    public bool isTestPlayer = false;

    public bool isTesting = false;

    public ChannelType channel;
    /// <summary>
    /// Chooses the online or offline path in reset, the round start methods and the end-of-round
    /// methods; ifShowGiftBox also reads it.
    /// </summary>
    public bool OnNet = false;
    /// <summary>
    /// m_nameList is the full pool from LoadSkill; m_currentNameList holds the names getRandomName
    /// has not handed out since the last refill.
    /// </summary>
    public List<string> m_nameList = new List<string>();
    public List<string> m_currentNameList = new List<string>();
    public GameObject player;
    public GameObject ArrowObjects;
    public GameObject Background;
    public GameObject ObstacleObjects;
    public GameObject ExpObjects;
    public GameObject HPObjects;
    public GameObject SkillObjectParent;
    public GameObject AIObjects;
    public GameObject ExpObj;
    public GameObject HPObj;
    public GameObject Exp2Obj;
    public GameObject ChestObjs;
    public GameObject ChestObj;
    public GameObject HP2Obj;
    public GameObject SkillObj;
    public GameObject ExpArticle;
    public GameObject moveJoy;
    public GameObject arrowJoy;
    // Offset of the joysticks' touch areas from the screen edge.
    public float padWidth;
    public float padHeight;
    // Latest stick offsets, and whether each stick is held; set by KeyboardController.
    public Vector2 currentJoyMovingOffset;
    public bool currentJoyMovingStarted;
    public Vector2 currentArrowJoyMovingOffset;
    public bool currentArrowJoyMovingStarted;
    // True only on frames the move stick is held; autoArrowDir is cleared when the player moves.
    public bool moveOffsetDir;
    public bool autoArrowDir;
    public GameObject GuideUI;
    public GameObject GameUI;
    public GameObject StartUI;
    public GameObject UIRoot;
    public GameObject camera;
    public GameObject rankObject;
    public GameObject rank5V5Object;
    public GameObject teamkilling5V5;
    public GameObject BabyObjects;
    public GameObject UITipsPanel;
    public Animation cameraShakeAni;
    public GameObject wall;
    public GameObject BG;
    public GameObject quitGameBtn;
    public UILabel quitBtnLabel;
    /// <summary>
    /// Colours scaled from 0-255 to Unity's 0-1 range; the first is 248, 240, 33.
    /// </summary>
    private Color myColor = new Color(248f / 255f, 240f / 255f, 33f / 255f);
    private Color otherColor = new Color(1f,1f,1f);
    public Transform screenshadow1;
    public string nickname;
    public int currentExp;
    public bool canChooseSkill;
    public SkillController m_skillController;
    public PlayerEvent m_playerEvent;
    public DeviceListener deviceListener;
    public int skillRandomMix;
    public GameObject skyPanel;
    /// <summary>
    /// Level counter sent to the end-level analytics call on each resetAndPause, then incremented;
    /// goGiftBox5v5Pause leaves it alone.
    /// </summary>
    private int levelNum = 1;
    public GameObject maskPanel;
    public GameObject guideTransfer;
    public GameObject guidWall;
    public GameObject joyparent;
    /// <summary>
    /// onStart appends four values here without clearing, so each call adds four more.
    /// </summary>
    private List<Vector4> m_playerRandom = new List<Vector4>();
    /// <summary>
    /// Time.time at the start of the latest round, set by both round start methods.
    /// </summary>
    public float enterGameTime;
    public int skinID;
    public float coinRatio = 1;
    public List<BeatData> m_beatList = new List<BeatData>();


        /// <summary>
        /// TeamBattle is set back to false by both end-of-round methods; Team5V5Battle is not reset
        /// here.
        /// </summary>
        public bool TeamBattle
        {
            get { return m_bIsTeamBattle; }
            set { m_bIsTeamBattle = value; }
        }

        public bool Team5V5Battle
        {
            get { return m_bIsTeam55Battle; }
            set { m_bIsTeam55Battle = value; }
        }

        private bool m_bIsTeamBattle = false;
        private bool m_bIsTeam55Battle = false;
    private int rankCount = 5;

    public static float g_FindTime = 2;

    /// <summary>
    /// Finds the sky plane by its scene path and hides it; GameObject.Find returns null when the
    /// path is missing, so the next line would throw. The name list is copied into
    /// m_currentNameList so getRandomName can remove names without touching the full pool.
    /// </summary>
    public void onStart()
    {
        skyPanel = GameObject.Find("cameraobj/Main Camera/sky_plane");
        skyPanel.SetActive(false);
        ExpArticle.GetComponent<UISlider>().value = 0;
        m_nameList.Clear();
        m_currentNameList.Clear();
        m_nameList= LoadSkill.getNameList();
        for (int i = 0;i < m_nameList.Count; i++)
        {
            m_currentNameList.Add(m_nameList[i]);
        }

        m_playerRandom.Add(new Vector4(-29,-29,-13,-7));
        m_playerRandom.Add(new Vector4(13,-29,29,-7));
        m_playerRandom.Add(new Vector4(-29,7,-13,29));
        m_playerRandom.Add(new Vector4(13,7,29,29));
    }
    /// <summary>
    /// Only offline games spawn a player here, and only they reset SkillManager. The speed of 5 on
    /// both axes is set on the move stick only.
    /// </summary>
    public void reset()
    {
        if(!OnNet)
            createPlayer();
        moveJoy.GetComponent<EasyJoystick>().enabled = true;
        arrowJoy.GetComponent<EasyJoystick>().enabled = true;
        moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one* 5;
        Singleton<AIManager>.Instance.reset();
        if (!OnNet)
            Singleton<SkillManager>.Instance.reset();
        Singleton<LevelManager>.Instance.reset();
    }

    /// <summary>
    /// Destroys any existing player, then takes a new one and its skin from ObjectPool; Unity's
    /// Destroy takes effect at the end of the frame, so the old object still exists until then. The
    /// skin path is "player/skin/pp" plus the skin id, e.g. id 3 gives "player/skin/pp3"; the child
    /// is renamed "pp", the name GuideController's Start looks up.
    /// </summary>
    public GameObject createPlayer(bool bReliveFlag = false)
    {
        if (player)
            UnityEngine.Object.Destroy(player);
        player = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
        int skinId = Singleton<UserDataManager>.Instance.getSkinId();
        string path = new StringBuilder("player/skin/pp").Append(skinId).ToString();
        GameObject m_skin = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        m_skin.transform.parent = player.transform;
        m_skin.transform.localPosition = new Vector3(0, -0.49f, 0);
        m_skin.transform.name = "pp";
        m_playerEvent = player.GetComponent<PlayerEvent>();
        m_playerEvent.skinId = skinId;
        m_playerEvent.ReliveFlag = bReliveFlag;
        player.GetComponent<CheckController>().check();
        // Parented under GameUI, which both end-of-round methods hide.
        player.transform.parent = GameUI.transform;
        float mapHalfSize = Singleton<MapRandomer>.Instance.mapSize / 2 - 1;
        // randomPosition runs after player was replaced, so its distance check uses the new
        // object's position as it came from the pool.
        Vector2 randomPos = randomPosition();
        player.transform.position = new Vector3(randomPos.x, 1f, randomPos.y);
        m_skillController = player.GetComponent<SkillController>();
        m_playerEvent.setName(Singleton<UserDataManager>.Instance.NickName);
        m_playerEvent.initBody();
        if (Singleton<GameValues>.Instance.isTestPlayer)
            player.AddComponent<AIController>();
        return player;
    }

    /// <summary>
    /// Picks x and z inside the map with a one-unit margin: mapSize 60 gives half 30, so each is
    /// drawn from -29 to 29, as float Random.Range includes both ends. With a player present it
    /// redraws both until the point, at height 1, is at least 5 units from the player.
    /// </summary>
    public Vector2 randomPosition()
    {
        float mapHalfSize = Singleton<MapRandomer>.Instance.mapSize / 2;
        float x = UnityEngine.Random.Range(-mapHalfSize + 1, mapHalfSize - 1);
        float y = UnityEngine.Random.Range(-mapHalfSize + 1, mapHalfSize - 1);
        Vector3 randomPos = new Vector3(x, 1, y);
        if (Singleton<GameValues>.Instance.player == null)
        {
            return new Vector2(x, y);
        }
        while (Vector3.Distance(randomPos, Singleton<GameValues>.Instance.player.transform.position) < 5)//防止初始化的时候出来就被吃
        {
            x = UnityEngine.Random.Range(-mapHalfSize + 1, mapHalfSize - 1);
            y = UnityEngine.Random.Range(-mapHalfSize + 1, mapHalfSize - 1);
            randomPos = new Vector3(x, 1, y);
        }
        return new Vector2(x, y);
    }
    /// <summary>
    /// Same setup as createPlayer, but the skin id and name come from the arguments and the
    /// position from posNet's x and z with y forced to 1; the nickname and skin in UserDataManager
    /// are not used.
    /// </summary>
    public GameObject createPlayerFromNet(Vector3 posNet, string name, int skinId, float nHpMax, bool bReliveFlag = false)
    {
        if (player)
            UnityEngine.Object.Destroy(player);
        player = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
        string path = new StringBuilder("player/skin/pp").Append(skinId).ToString();
        GameObject m_skin = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        m_skin.transform.parent = player.transform;
        m_skin.transform.localPosition = new Vector3(0, -0.49f, 0);
        m_skin.transform.name = "pp";
        PlayerEvent playerEvent = player.GetComponent<PlayerEvent>();
        playerEvent.skinId = skinId;
        playerEvent.ReliveFlag = bReliveFlag;
        player.GetComponent<CheckController>().check();
        player.transform.parent = GameUI.transform;
        playerEvent.setName(name);
        playerEvent.initBody();
        Vector3 temp = player.transform.position;
        temp.x = posNet.x;
        temp.z = posNet.z;
        temp.y = 1;
        player.transform.position = temp;
        m_skillController = player.GetComponent<SkillController>();
        m_playerEvent = player.GetComponent<PlayerEvent>();
        // Needs both the test player flag and the Debugger testing flag, unlike createPlayer.
        if (Singleton<GameValues>.Instance.isTestPlayer && Debugger.ifStartUIShowTesting)
            player.AddComponent<AIController>();

        return player;
    }

    /// <summary>
    /// Ends a round: hides both sticks, clears the world unless bClearData is false, marks not in
    /// game, and sends the end-level analytics for levelNum before advancing it.
    /// FoodsManager.onStart runs after clear's FoodsManager.reset. Online, bQuitWs false keeps the
    /// socket task loop running while the net state check is still cancelled.
    /// </summary>
    public void resetAndPause(bool bClearData = true, bool bQuitWs = true)
    {
        if (moveJoy)
            moveJoy.SetActive(false);
        if (arrowJoy)
            arrowJoy.SetActive(false);
        if (bClearData)
            clear();
        setIsInGame(false);
        UmengUtils.m_builder.SendEndLevel(levelNum);
        levelNum++;
		if (player){
            UnityEngine.Object.Destroy(player);
        }
        Singleton<FoodsManager>.Instance.onStart();
        GameUI.SetActive(false);
        Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_Exit_Game;
        if (quitGameBtn != null)
        {
            if (quitGameBtn.gameObject.activeSelf)
            {
                quitGameBtn.SetActive(false);
            }
        }
        Singleton<BattleManager>.Instance.removeCountDwon();
        // 重置游戏计时器
        GameLogic.UITimeController.EndTime();
        if (OnNet)
        {
            Debugger.Log("gamevalue.resetandpause");
            if (bQuitWs)
            {
                Singleton<NetManager>.Instance.quitTaskLoop(NetConfig.SocketName);
                QualifyingNetManager.Instance.DebugLog("resetAndPause", $"quitTaskLoop = {NetConfig.SocketName}");
            }
            Singleton<NetManager>.Instance.cancelCheckNetState();
		}
        TeamBattle = false;
    }

    //一场战斗结束后去礼盒界面，等待成功后会重置
    public void goGiftBox5v5Pause() {
        if (moveJoy)
            moveJoy.SetActive(false);
        if (arrowJoy)
            arrowJoy.SetActive(false);
        setIsInGame(false);
        clear(false);
        if (player)
        {
            UnityEngine.Object.Destroy(player);
        }
        GameUI.SetActive(false);
        Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_Exit_Game;
        if (quitGameBtn != null)
        {
            if (quitGameBtn.gameObject.activeSelf)
            {
                quitGameBtn.SetActive(false);
            }
        }
        Singleton<BattleManager>.Instance.removeCountDwon();
        // 重置游戏计时器
        GameLogic.UITimeController.EndTime();
        if (OnNet)
        {
            Debugger.Log("gamevalue.resetandpause");
            Singleton<NetManager>.Instance.quitTaskLoop(NetConfig.SocketName);
            Singleton<NetManager>.Instance.cancelCheckNetState();
        }
        TeamBattle = false;

    }


    /// <summary>
    /// Starts a round like playAgain but repeats reset's steps without createPlayer and
    /// LevelManager.reset, so the player object and level state are left as they are. Returns false
    /// and starts the guide on a first game; otherwise shows GameUI, marks in game and returns
    /// true.
    /// </summary>
    public bool playAgainByRevive()
    {
        Singleton<AdsManager>.Instance.gameStart();
        Singleton<ConditionManager>.Instance.clearBeatNum();
        enterGameTime = Time.time;
        updateByArena();
        if (moveJoy)
            moveJoy.SetActive(true);
        if (arrowJoy)
            arrowJoy.SetActive(true);
        Singleton<UmengDataManager>.Instance.startNewGame();
        Singleton<SkillManager>.Instance.isFirstChoose = true;
        moveJoy.GetComponent<EasyJoystick>().enabled = true;
        arrowJoy.GetComponent<EasyJoystick>().enabled = true;
        moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * 5;
        Singleton<AIManager>.Instance.reset();
        if (!OnNet)
            Singleton<SkillManager>.Instance.reset();
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            Singleton<GuideManager>.Instance.beginGuide();
            return false;
        }
        else
        {
            GameUI.SetActive(true);
            setIsInGame(true);
            if (!OnNet)
            {
                Singleton<FoodsManager>.Instance.initFoods();
            }
            else if(!isUpdateNetFood)
            {
                Singleton<FoodsManager>.Instance.initFoods();
            }
            return true;
        }
    }

    /// <summary>
    /// Returns false when the guide starts for a first game, after reset has already spawned the
    /// player offline; otherwise true.
    /// </summary>
    public bool playAgain()
    {
        Singleton<AdsManager>.Instance.gameStart();
        Singleton<ConditionManager>.Instance.clearBeatNum();

        enterGameTime = Time.time;
        updateByArena();

        if (moveJoy)
            moveJoy.SetActive(true);
        if (arrowJoy)
            arrowJoy.SetActive(true);
        Singleton<UmengDataManager>.Instance.startNewGame();
        Singleton<SkillManager>.Instance.isFirstChoose = true;

        reset();
		if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            Singleton<GuideManager>.Instance.beginGuide();
            return false;
        }else
        {
            GameUI.SetActive(true);
            setIsInGame(true);
            if (!OnNet)
            {
                Singleton<FoodsManager>.Instance.initFoods();
            }
           else if(!isUpdateNetFood)
            {
                Singleton<FoodsManager>.Instance.initFoods();
            }
        }
        return true;
    }
    /// <summary>
    /// Sorts by score, highest first: x 10 and y 20 gives 1, so x goes after y. A null x sorts
    /// after a non-null y and two nulls compare equal.
    /// </summary>
    public static int CompareScoreData(ScoreData x, ScoreData y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return 1;
        }
        int compare = y.score.CompareTo(x.score);
        return compare;
    }

    /// <summary>
    /// Same ordering as CompareScoreData, for ScoreClass.
    /// </summary>
    public static int CompareScoreClass(ScoreClass x, ScoreClass y)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }
            return 1;
        }
        int compare = y.score.CompareTo(x.score);
        return compare;
    }
    /// <summary>
    /// Refills m_currentNameList from the full pool once fewer than 10 names remain, so no name
    /// repeats until then. Int Random.Range excludes the maximum, so the index already lies below
    /// Count. Remove drops only the first equal string, so a name listed twice in the pool can be
    /// drawn again.
    /// </summary>
    public string getRandomName()
    {
        if (m_currentNameList.Count < 10)
        {
            m_currentNameList.Clear();
            for (int i = 0; i < m_nameList.Count; i++)
            {
                m_currentNameList.Add(m_nameList[i]);
            }
        }
        int index = UnityEngine.Random.Range(0,m_currentNameList.Count) % m_currentNameList.Count;
        string name = m_currentNameList[index];
        m_currentNameList.Remove(name);
        return name;
    }

    /// <summary>
    /// The in-game flag lives on TempNetData.
    /// </summary>
    public void setIsInGame(bool _isInGame)
    {
        Singleton<TempNetData>.Instance.isInGame = _isInGame;
    }
    /// <summary>
    /// Exp and HP return the shared objects ExpObj and HPObj; every other type is fetched from
    /// ObjectPool.
    /// </summary>
    public UnityEngine.Object getObjByType(ESkillType type)
    {

        if(type == ESkillType.Exp)
        {
            return ExpObj;
        }
        else if(type == ESkillType.HP)
        {
            return HPObj;
        }
        return Singleton<ObjectPool>.Instance.GetObjectByType(type);
       
    }
    /// <summary>
    /// Destroys the player and the children of ArrowObjects and BabyObjects, clears the managers,
    /// destroys GameLogic.Escape and cancels the ranking list; bClearData false keeps TempNetData.
    /// The camera reset goes through the CameraManager on the camera's parent, so that parent must
    /// carry one.
    /// </summary>
    public void clear(bool bClearData=true)
    {
        if(player)
        {
            UnityEngine.Object.Destroy(player);
        }
        Singleton<BabyManager>.Instance.clear();
        Singleton<AIManager>.Instance.clear();
        Singleton<FoodsManager>.Instance.reset();
        Singleton<EnemyManager>.Instance.Clear();
        NGUITools.DestroyChildren(ArrowObjects.transform);
        NGUITools.DestroyChildren(BabyObjects.transform);
        Singleton<SkillManager>.Instance.clear();
        UnityEngine.Object.Destroy(GameLogic.Escape);

        Singleton<BattleNet>.Instance.cancleRankingList();
        if (bClearData)
            Singleton<TempNetData>.Instance.clear();
        camera.transform.parent.GetComponent<CameraManager>().resetCamera();

    }

    /// <summary>
    /// Shows the screen shadow only in the dark arena and hides it otherwise; both round start
    /// methods call it.
    /// </summary>
    private void updateByArena()
    {
        screenshadow1.gameObject.SetActive(Singleton<AgeManager>.Instance.arenaType == EArenaType.eDark);
    }

    /// <summary>
    /// Both show methods do nothing when the joystick object is missing.
    /// </summary>
    public void showArrowJoy(bool bShow)
    {
        if (arrowJoy != null)
        {
            arrowJoy.SetActive(bShow);
        }
    }

    public void showMoveJoy(bool bShow)
    {
        if (moveJoy != null)
        {
            moveJoy.SetActive(bShow);
        }
    }

}
