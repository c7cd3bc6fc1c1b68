/*
 * Runs the client side of a networked battle. initData parses the room JSON into shared singletons
 * (TempNetData, GameValues and the rest), and onCreateHeros reads that data to spawn the local
 * player, enemies and food. onUpdate then reports the player's position to the server, and
 * onEnemysMove applies each cached socket frame to spikes, saws and heroes, respawning the player
 * when allowed. checkLimitedNetOver reacts to the server's end flag; for ranked (qualifying)
 * matches it polls the settlement up to three times. BattleEnd works out a coin amount for the
 * mode, uploads it once and reconciles coins from the reply before calling the caller's callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Qualifying;

/// <summary>
/// Uses Invoke, InvokeRepeating, CancelInvoke and StartCoroutine with method names as strings, so
/// renaming Team5V5Over, updateTime or QualifyingSettlementPolling breaks those calls silently.
/// </summary>
public class BattleManager : Singleton<BattleManager>
{
    #region~~~~~变量~~~~~
    /// <summary>
    /// Null while the local hero is dead or not yet spawned. canSendSocketData, onUpdate and
    /// handleSocketData use this null to choose the dead path, which is what triggers revival.
    /// </summary>
    private GameObject _player = null;//创建的玩家
    private Vector3 tempVector = new Vector3(0f, 0f, 0f);
    /// <summary>
    /// Last server position of the local entity, with y fixed at 1. Vector3.zero means nothing has
    /// been received yet, and onUpdate skips the displacement check in that case.
    /// </summary>
    private Vector3 m_vLastPlayerServerPos = Vector3.zero;
    private System.Collections.Generic.List<SocketHeroData> lastHerosList = new System.Collections.Generic.List<global::SocketHeroData>();
    private System.Collections.Generic.List<SocketHeroData> nowHerosList = new System.Collections.Generic.List<global::SocketHeroData>();

    /// <summary>
    /// Decremented once per second by updateTime. Every reset in this class sets it to 0, including
    /// onCreateHeros, createPlayerByData and removeCountDwon.
    /// </summary>
    private float m_nTotalTime = 0f;

    private const int COUNT_DOWN_TIME = 0;
    /// <summary>
    /// True while updateTime is scheduled with InvokeRepeating. It stops startCountDown from
    /// scheduling a second repeating call and lets removeCountDwon cancel only when something is
    /// running.
    /// </summary>
    private bool m_bCountDown;

    /// <summary>
    /// Set only by responseBattleResult (true on server code 0) and cleared on failure or by
    /// resetReward.
    /// </summary>
    private bool m_bGetReward;
    private int m_nRewardCoin;
    private bool m_bOverLimit;
    private int m_nRewardMax;
    private int m_nTodayTotalReward;
    /// <summary>
    /// Room captured in initData and sent with the battle result. resetReward sets it to -1.
    /// </summary>
    private int m_nRoomId;
    /// <summary>
    /// Makes sure the battle result is uploaded at most once per battle. uploadBattleResult sets it
    /// just before the HTTP call; initData and resetReward clear it.
    /// </summary>
    private bool m_bUploadBattleResult;
    /// <summary>
    /// Becomes true when the third and last settlement request is sent. From then on
    /// SettlementHandle accepts a reply whose score has not changed.
    /// </summary>
    private bool _isQualifyingSettlementPollingOver;
    /// <summary>
    /// Set once a settlement reply is accepted, so later replies to the other polls are ignored.
    /// </summary>
    private bool _isQualifyingSettlementSuccess;
    /// <summary>
    /// Stored by BattleEnd and run at most once by invokeCallback.
    /// </summary>
    private BattleResultCallback m_callback;

    public RewardType ServerRewardType { get; private set; }
    public int ServerRewardNum { get; private set; }
    public string ServerRewardSession { get; set; }

    /// <summary>
    /// Throttles the slot-machine check in onUpdateHerosNew. currentReduce starts at 100, so the
    /// first check comes after 100 frames without the machine showing; after that it is reset to
    /// reduce, giving a check every 10 frames.
    /// </summary>
    private int reduce = 10;
    private int currentReduce = 100;


    /// <summary>
    /// Reusable buffer that onEnemysMove clears and refills from NetDataCache.
    /// updateBattleRankingList checks its count from the last fill.
    /// </summary>
    System.Collections.Generic.List<HerosList> netCacheData = new System.Collections.Generic.List<global::HerosList>();

    /// <summary>
    /// Maps a saw or spike idx to its scene object so GameObject.Find runs only until the object is
    /// found. onCreateHeros clears both maps so objects from an earlier map are not reused.
    /// </summary>
    Dictionary<int, GameObject> circularSawList = new Dictionary<int, GameObject>();
    Dictionary<int, GameObject> spikeList = new Dictionary<int, GameObject>();
    /// <summary>
    /// Holds the state of the last spike handled in the most recent frame: 1 when that spike's
    /// state is 1, otherwise 2.
    /// </summary>
    public int spikeState = 1;
    /// <summary>
    /// Last reported position, with x taken from world x and y taken from world z. Only the
    /// unlimited and battle royale modes fill it, and onUpdate keeps sending it while the player is
    /// dead.
    /// </summary>
    private Vector2 m_oldPosition;
    #endregion

    #region~~~~~生成hero~~~~~

    public delegate void BattleResultCallback();
    /// <summary>
    /// Only stores the values. Nothing in this class reads them back except through the public
    /// getters.
    /// </summary>
    public void SetServerReward(RewardType type, int num)
    {
        ServerRewardType = type;
        ServerRewardNum = num;
    }
    /// <summary>
    /// True only after the server accepted the battle result with code 0.
    /// </summary>
    public bool GetReward
    {
        get
        {
            return m_bGetReward;
        }
        set
        {
            m_bGetReward = value;
        }
    }
    /// <summary>
    /// Coins gained according to the last successful result. It is clamped to zero or more before
    /// being stored.
    /// </summary>
    public int RewardCoin
    {
        get
        {
            return m_nRewardCoin;
        }
    }
    public bool OverLimit
    {
        get
        {
            return m_bOverLimit;
        }
        set
        {
            m_bOverLimit = value;
        }
    }
    /// <summary>
    /// Returns null while the local player is dead or not spawned.
    /// </summary>
    public GameObject getMainPlay()
    {
        return _player;
    }
    public int RewardMax
    {
        get
        {
            return m_nRewardMax;
        }
        set
        {
            m_nRewardMax = value;
        }
    }
    public int TodayTotalReward
    {
        get
        {
            return m_nTodayTotalReward;
        }
        set
        {
            m_nTodayTotalReward = value;
        }
    }
    /// <summary>
    /// Spawns the battle from the heros list that initData stored. It runs once per match: the game
    /// state is switched to in-game before spawning, so a repeat call returns early.
    /// </summary>
    public void onCreateHeros()
    {
        // The caches and the countdown counter are cleared before the re-entry guard, so even a
        // call that returns early drops stale spike and saw objects.
        circularSawList.Clear();
        spikeList.Clear();
        m_nTotalTime = 0f;
        if (Debugger.ifLog)
        {
            Debugger.Log("onCreateHeros");
        }

        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {

            if (Debugger.ifLog)
            {
                Debugger.Log("isalready in");
            }

            return;
        }

        UIManager.showLoading(false);

        // Set before any spawning so a nested or repeated call hits the early return above.
        Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Game;
        Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_None;

        if (GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
        {
            // Marks the ranked client as gaming. StartQualifyingSettlementPolling later moves it
            // to SETTLEMENT.
            Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.GAMING;
        }

        Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
        UIManager.PopAll();

        Singleton<GameValues>.Instance.reset();
        LitJson.JsonData jsonData = Singleton<TempNetData>.Instance.pairJsonData;
        // When initData found no data it sets herosList to null, so no hero, enemy or food is
        // created here.
        if (Singleton<TempNetData>.Instance.herosList != null)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("gggggggggggggggggggggg :  " + Singleton<TempNetData>.Instance.userId + "  userDataUid:  " + Singleton<UserDataManager>.Instance.UserId);
            }

            global::HerosList herosList = Singleton<TempNetData>.Instance.herosList;
            Singleton<TempNetData>.Instance.enterRoomTime = NetUtil.GetTimeStamp();


            // Looks for the local user's entry. A live entry spawns the player and ends the loop;
            // a dead entry in 5v5 or ranked mode starts the revive timer and the loop carries on.
            foreach (KeyValuePair<long, SocketHeroData> kv in herosList.heros)
            {
                if (Debugger.ifLog)
                {
                    Debugger.Log("kv.value userid:   " + kv.Value.userId + " hp " + kv.Value.hp);
                }

                if (Singleton<TempNetData>.Instance.userId == kv.Value.userId)
                {
                    // entityId is stored even when the hero is dead, because later socket frames
                    // are looked up by this id in onUpdateHerosNew.
                    Singleton<TempNetData>.Instance.entityId = kv.Value.entityId;

                    if (kv.Value.hp > 0)
                    {
                        if (Debugger.ifLog)
                        {
                            Debugger.Log("TempNetData.Instance.userId    " + Singleton<TempNetData>.Instance.userId);

                        }
                        QualifyingNetManager.Instance.DebugLog("onCreateHeros skinId = ", kv.Value.skinId.ToString());
                        _player = Singleton<EnemyManager>.Instance.createPlayer(kv.Value);


                        // The minimap appears only for online room-unlimited and battle royale
                        // matches and is hidden in every other case, including when the player is
                        // dead at spawn time.
                        if ((Singleton<GameValues>.Instance.OnNet) && (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale))
                        {
                            Singleton<MiniMapManager>.Instance.ShowMap();
                            Singleton<MiniMapManager>.Instance.UpdateMePositon(this._player.transform);
                        }
                        else
                        {
                            Singleton<MiniMapManager>.Instance.HideMap();
                        }
                        // In online battle royale the escape UI prefab is added under the UI root
                        // and the fog is started.
                        if ((Singleton<GameValues>.Instance.OnNet) && (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale))
                        {
                            NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("prefab/Escape/EscapeManager") as GameObject);
                            GameLogic.Escape.StartFog();
                        }

                        break;
                    }
                    else
                    {
                        //如果死了就开启复活时间
                        if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || EModeType.eQualifying == GameLogic.ModeManager.getModeType())
                        {
                            GameLogic.UITimeController.start5V5DeadTime();
                        }
                    }
                }
            }


            // Enemies, food and the room id are set up whether or not the local player spawned.
            Singleton<EnemyManager>.Instance.createHttpEnemys(herosList.heros);
            Singleton<FoodsManager>.Instance.createObjects(herosList.objs);
            Singleton<BattleNet>.Instance.setRoomId(herosList.room.roomId);
            Singleton<GameValues>.Instance.playAgain();


            if (Singleton<EnemyManager>.Instance.getIsShowSlotMachine())
            {
                Singleton<SkillManager>.Instance.showSkill();
            }

        }

    }

    /// <summary>
    /// Revives the local player from a socket frame. It spawns only when the user's entry has hp
    /// above 0, and only then resets the timer, UI and game values.
    /// </summary>
    public void createPlayerByData(global::HerosList heroList)
    {
        if (heroList != null)
        {
            bool isBorn = false;

            foreach (KeyValuePair<long, SocketHeroData> kv in heroList.heros)
            {
                SocketHeroData playerData = kv.Value;

                if (Singleton<TempNetData>.Instance.userId == playerData.userId)
                {
                    if (playerData.hp > 0)
                    {
                        Singleton<TempNetData>.Instance.entityId = playerData.entityId;
                        _player = Singleton<EnemyManager>.Instance.createPlayer(playerData);
                        isBorn = true;

                        break;
                    }

                }
            }

            if (isBorn)
            {
                m_nTotalTime = 0f;

                UIManager.showLoading(false);

                // A full GameValues reset happens only when the game was not already in-game. A
                // normal revive keeps the running values and calls playAgainByRevive instead.
                if (Singleton<TempNetData>.Instance.gameState != GameState.E_Game_In_Game)
                {
                    Singleton<GameValues>.Instance.reset();
                }
                Singleton<TempNetData>.Instance.gameState = GameState.E_Game_In_Game;
                Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
                UIManager.PopAll();

                Singleton<GameValues>.Instance.playAgainByRevive();

                if (Singleton<EnemyManager>.Instance.getIsShowSlotMachine())
                {
                    Singleton<SkillManager>.Instance.showSkill();
                }

            }
        }
    }
    #endregion


    /// <summary>
    /// Parses the matchmaking JSON and returns true only when it contains a "data" key. It stores
    /// the heros list, room id and entityId for onCreateHeros, and clears the upload guard for the
    /// new battle.
    /// </summary>
    public bool initData()
    {
        m_bUploadBattleResult = false;

        bool initHeroSucess = false;
        LitJson.JsonData jsonData = Singleton<TempNetData>.Instance.pairJsonData;
        // LitJson's JsonData is cast to IDictionary so the presence of the key can be tested
        // without reading it.
        if (jsonData != null && ((IDictionary)jsonData).Contains("data"))
        {
            initHeroSucess = true;
            LitJson.JsonData content = jsonData["data"];
            global::HerosList herosList = NetClassData.getHerosList(content);

            Singleton<TempNetData>.Instance.herosList = herosList;
            Singleton<TempNetData>.Instance.roomId = herosList.room.roomId;
            if (GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
            {
                Singleton<QualifyingDataManager>.Instance.RoomId = herosList.room.roomId;
            }
            m_nRoomId = Singleton<TempNetData>.Instance.roomId;
            // Unlike onCreateHeros, entityId is taken here only for a live entry. A dead player
            // keeps whatever entityId was set before.
            foreach (KeyValuePair<long, SocketHeroData> kv in herosList.heros)
            {
                if (Singleton<TempNetData>.Instance.userId == kv.Value.userId)
                {
                    if (kv.Value.hp > 0)
                    {
                        Singleton<TempNetData>.Instance.entityId = kv.Value.entityId;
                        break;
                    }
                }
            }


            //毒圈数据    复活数据
            EscapeConfig.toxicSmogInfos = NetClassData.getToxicSmogInfos(content);

            Singleton<MapRandomer>.Instance.initMap(herosList.room.roomMap);
            Singleton<MonsterManager>.Instance.MonsterInit();

            if (Singleton<GameValues>.Instance.TeamBattle)
            {
                Singleton<UserDataManager>.Instance.setIsFirstGame();
            }

        }
        else
        {
            // A null list tells onCreateHeros that there is nothing to spawn.
            Singleton<TempNetData>.Instance.herosList = null;
        }
        // Resets the server position so the displacement check in onUpdate waits for a fresh
        // server frame.
        m_vLastPlayerServerPos = Vector3.zero;
        if (Singleton<GameValues>.Instance.screenshadow1 != null)
        {
            // The first screen shadow is hidden only in the limited and ranked modes listed here.
            if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eOneLimited || GameLogic.ModeManager.getModeType() == EModeType.eTeamLimited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
                Singleton<GameValues>.Instance.screenshadow1.gameObject.SetActive(false);
        }
        return initHeroSucess;
    }
    /// <summary>
    /// Decides whether onUpdate may send movement. For the listed modes it needs to be online,
    /// in-game and connected. Every other mode also needs a spawned player who is not dead, so only
    /// the listed modes keep sending while dead.
    /// </summary>
    public bool canSendSocketData()
    {
        // Returns false before any mode is set, which keeps the calls to getModeType below from
        // running on null.
        if (GameLogic.ModeManager == null)
        {
            return false;
        }
        if (GameLogic.ModeManager.getModeType() == EModeType.eOneLimited || GameLogic.ModeManager.getModeType() == EModeType.eTeamLimited || GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew ||
            GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
        {
            return Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game
                && Singleton<NetManager>.Instance.netState == NetState.E_Connent_Success;
        }
        else
        {
            return Singleton<GameValues>.Instance.OnNet && _player != null && Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game && !Singleton<EnemyManager>.Instance.getPlayerIsDead()
                && Singleton<NetManager>.Instance.netState == NetState.E_Connent_Success;
        }

    }
    /// <summary>
    /// Sends the player's x and z to the server, then measures how far the rendered player has
    /// drifted from the last server position.
    /// </summary>
    public void onUpdate()
    {
        if (canSendSocketData())
        {
            if (_player != null)
            {
                // Only these three modes remember the position, so only they can resend it after
                // death.
                if(GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale )
                {
                    m_oldPosition.x = _player.transform.position.x;
                    m_oldPosition.y = _player.transform.position.z;
                }
                // The server works on a plane, so world z is sent as the second coordinate.
                Singleton<BattleNet>.Instance.requestUpMove(Singleton<TempNetData>.Instance.entityId, _player.transform.position.x ,_player.transform.position.z);

            }
            else
            {
                // Dead-player branch: the last remembered position is sent in the three modes
                // above, and (0, 0) in the other modes that still allow sending.
                var xx = 0.0f;
                var yy = 0.0f;
                if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
                {
                    xx = m_oldPosition.x;
                    yy = m_oldPosition.y;
                }

                Singleton<BattleNet>.Instance.requestUpMove(Singleton<TempNetData>.Instance.entityId, xx, yy);
            }
        }

        // Uses GameValues.player rather than _player as the rendered position.
        if (Singleton<GameValues>.Instance.player != null)
        {
            // Skipped when either position is exactly zero, meaning not spawned or no server frame
            // yet. Example: rendered (3,1,4) against server (0,1,0) gives a distance of 5; with a
            // maximum of 4, overLarge is true.
            if (Singleton<GameValues>.Instance.player.transform.position != Vector3.zero && m_vLastPlayerServerPos != Vector3.zero)
            {
                float distance = Vector3.Distance(Singleton<GameValues>.Instance.player.transform.position, m_vLastPlayerServerPos);
                Singleton<NetManager>.Instance.setDisplacement(distance);
                bool overLarge = distance > Singleton<NetManager>.Instance.getMaxDisplacement();
                Singleton<NetManager>.Instance.setDisplacementOverLarge(overLarge);
            }
        }
    }



    /// <summary>
    /// Takes every socket frame queued in NetDataCache and applies them in order. In online
    /// non-limited modes it then starts or cancels the last-survivor countdown.
    /// </summary>
    public void onEnemysMove()
    {
        // Cleared first so frames already handled are not applied again.
        netCacheData.Clear();
        Singleton<NetDataCache>.Instance.GetNetData(netCacheData);

        for (int i = 0; i < netCacheData.Count; i++)
        {
            handleSocketData(netCacheData[i]);

            // Battle royale smog circles and kill broadcasts are taken from each frame here rather
            // than in handleSocketData.
            if (Singleton<GameValues>.Instance.OnNet && GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                foreach (ToxicSmog item in netCacheData[i].toxicSmogs)//刷新毒圈数据
                {
                    GameLogic.Escape.circleController.refreshSmogByData(item);
                }
                GameLogic.Escape.killBoradController.addKillData(netCacheData[i].killBroadCasts);//增加击杀信息
            }
        }


        //eOneLimited 联机   eTeamLimited 组队   e5V5Limited 5v5    

        if (Singleton<GameValues>.Instance.OnNet)
        {


            // In online non-limited modes other than battle royale, a rank list with exactly one
            // entry starts the countdown, but only while the quit button is hidden. Any other
            // count cancels it.
            if (!GameLogic.ModeManager.getModeLimited() && GameLogic.ModeManager.getModeType() != EModeType.eBattleRoyale)
            {
                if (Singleton<NetDataCache>.Instance.getRankList().Count == 1)
                {
                    if (!Singleton<GameValues>.Instance.quitGameBtn.gameObject.activeSelf)
                    {
                        startCountDown();
                    }
                }
                else
                {
                    removeCountDwon();
                }
            }
        }


    }
    /// <summary>
    /// Ends an online limited, 5v5 or ranked match once NetDataCache's end flag is 1, the game is
    /// running and no UI is on the stack. Afterwards the flag is set to 2, so the switch runs at
    /// most once per end signal.
    /// </summary>
    public void checkLimitedNetOver()
    {
        if (Singleton<GameValues>.Instance.OnNet)
        {
            if (GameLogic.ModeManager.getModeLimited() || GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || EModeType.eQualifying == GameLogic.ModeManager.getModeType())
            {
                if (Singleton<TempNetData>.Instance.isInGame && UIManager.GetStackTopUIType() == UIType.UI_Null && Singleton<NetDataCache>.Instance.getTimeTriaEnd() == 1
                    && GameLogic.UITimeController != null)
                {
                    switch (GameLogic.ModeManager.getModeType())
                    {
                        case EModeType.eOneUnlimited:
                            {


                            }
                            break;
                        case EModeType.eTeamUnlimited:
                            {

                                // Cancels the timer's own fallback end handling before running the
                                // room end-of-game flow.
                                GameLogic.UITimeController.CancelInvoke("endTimeButServerNoFlagdeal");

                                GameConfigs.RoomNetTimeOver(GameConfigs.GameOverType.GameOver);

                            }
                            break;
                        case EModeType.eOneLimited:
                            {
                                GameConfigs.showSingleLimitedResultView(GameConfigs.GameOverType.GameOver);
                            }
                            break;
                        case EModeType.eTeamLimited:
                            {

                            }
                            break;
                        case EModeType.e5V5Limited:
                            {
                                // The 5v5 result is shown after half a second through Team5V5Over.
                                Invoke("Team5V5Over", 0.5f);
                            }
                            break;
                        case EModeType.eOneUnlimitedNew:
                            {

                            }
                            break;
                        case EModeType.eOneUnlimitedRoomNew:
                            {

                            }
                            break;
                        case EModeType.eBattleRoyale:
                            {

                            }
                            break;
                        case EModeType.eQualifying:
                            {
                                QualifyingNetManager.Instance.DebugLog("checkLimitedNetOver", "QualifyingSettlement");
                                // Ranked results come from the server by polling rather than from
                                // local data.
                                this.StartQualifyingSettlementPolling();
                            }
                            break;
                        default:
                            break;


                    }
                    Singleton<NetDataCache>.Instance.setTimeTriaEnd(2);
                }

            }
        }
    }

    /// <summary>
    /// Starts ranked settlement at most once: the client status moves to SETTLEMENT here, and the
    /// guard returns on any later call.
    /// </summary>
    private void StartQualifyingSettlementPolling()
    {
        if (Singleton<QualifyingDataManager>.Instance.CurClientStatus == QualifyingClientStatus.SETTLEMENT)
        {
            return;
        }
        QualifyingNetManager.Instance.DebugLog("StartQualifyingSettlementPolling", "QualifyingClientStatus.SETTLEMENT");
        Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.SETTLEMENT;

        // Cleared before polling so SettlementHandle will accept the first suitable reply.
        _isQualifyingSettlementSuccess = false;

        // Stopping by name first makes sure only one polling coroutine runs.
        this.StopCoroutine("QualifyingSettlementPolling");
        this.StartCoroutine("QualifyingSettlementPolling");
    }

    /// <summary>
    /// Subscribes SettlementHandle, then sends up to three settlement requests one second apart, at
    /// about 1, 2 and 3 seconds. The over flag is raised just before the third request so its reply
    /// can be accepted even if the score did not change.
    /// </summary>
    private IEnumerator QualifyingSettlementPolling()
    {
        this._isQualifyingSettlementPollingOver = false;
        // The handler is removed only in SettlementHandle when a reply is accepted.
        QualifyingNetManager.Instance.SettlementHandle += this.SettlementHandle;
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(1f);
            QualifyingNetManager.Instance.DebugLog("QualifyingPollingTime", i.ToString());
            if (i == (3 - 1))
            {
                this._isQualifyingSettlementPollingOver = true;
            }
            QualifyingNetManager.Instance.C2S_Settlement();
        }
        yield return null;
    }
    /// <summary>
    /// Accepts one settlement reply and shows the ranked result panel. It then ends the match,
    /// clears battle data, reports, and stores the server score and coins.
    /// </summary>
    private void SettlementHandle(QualifyingNetConfig.QualifyingSettlementBase netData)
    {
        QualifyingNetConfig.QualifyingSettlement settlement = netData.data;
        if (_isQualifyingSettlementSuccess)
        {
            return;
        }

        if (Singleton<QualifyingDataManager>.Instance.CurClientStatus != QualifyingClientStatus.SETTLEMENT)
        {
            return;
        }

        bool isOver = true;
        // A tie in kills counts as a loss.
        bool isWin = Singleton<TempNetData>.Instance.myAllKills > Singleton<TempNetData>.Instance.enemyAllKills;


        // Accepts at once in three cases: a loss while the stored score is 1, or any reply whose
        // score differs from the stored one. A reply with the same score is accepted only after
        // the last poll was sent. Example: stored 12, reply 12 on the first poll is ignored and
        // taken later; reply 13 is accepted immediately.
        if (!isWin && Singleton<UserDataManager>.Instance.QualifyingScore == 1)
        {
            isOver = false;
        }
        else if (Singleton<UserDataManager>.Instance.QualifyingScore == settlement.score)
        {
            if (_isQualifyingSettlementPollingOver)
            {

            }
            else
            {
                return;
            }
        }
        else
        {
            isOver = false;
        }
        QualifyingNetManager.Instance.DebugLog("isQualifyingSettlementPollingOver = ", _isQualifyingSettlementPollingOver.ToString());
        // Polling and the subscription stop before the panel is built. If the UI cannot be
        // created, no further replies are processed.
        this.StopCoroutine("QualifyingSettlementPolling");
        QualifyingNetManager.Instance.SettlementHandle -= this.SettlementHandle;
        _isQualifyingSettlementSuccess = true;
        var ui = UIManager.CreateUI(UIType.UI_QualifyingSettlement);
        if (ui == null)
        {
            return;
        }
        QualifyingNetManager.Instance.DebugLog("QualifyingSettlement score1", settlement.score.ToString());
        QualifyingNetManager.Instance.DebugLog("QualifyingSettlement score2", Singleton<UserDataManager>.Instance.QualifyingScore.ToString());
        QualifyingOverPanelComponent comp = ui.obj.GetComponent<QualifyingOverPanelComponent>();
        comp.RefreshMoreGame();
        comp.RefreshSegment(settlement.score);
        // The score and coin deltas use the stored values, so they must be computed before
        // QualifyingScore and CoinNum are overwritten below. Example: stored coins 500 and server
        // coins 560 show +60.
        comp.RefreshPanel(false, isWin, Singleton<TempNetData>.Instance.myAllKills, Singleton<TempNetData>.Instance.myKill, settlement.score - Singleton<UserDataManager>.Instance.QualifyingScore,
            settlement.coin - Singleton<UserDataManager>.Instance.CoinNum);
        comp.RefreshGlodLimit();
        comp.RefreshPlayerIcon(Singleton<TempNetData>.Instance.myScoreData);
        Singleton<UserDataManager>.Instance.QualifyingScore = settlement.score;
        GameLogic.UITimeController.EndTime();
        Singleton<GameValues>.Instance.clear(true);
        Singleton<AdsManager>.Instance.endGameAndCheckInsert();
        Singleton<GameValues>.Instance.resetAndPause(true, true);
        Singleton<NetDataCache>.Instance.clearNetData();
        LorvelixUtils.ReportQualifyingScore(Singleton<QualifyingDataManager>.Instance.RoomId);
        LorvelixUtils.reportBattleReward(Singleton<TempNetData>.Instance.playerLevel, 2, 1, settlement.coin, 1, 0, 0);
        // The room id is cleared only after it has been reported.
        Singleton<QualifyingDataManager>.Instance.RoomId = 0;
        Singleton<UserDataManager>.Instance.CoinNum = settlement.coin;
    }


    /// <summary>
    /// The rank update is skipped when the last onEnemysMove pulled no frames.
    /// </summary>
    public void updateBattleRankingList()
    {
        if (netCacheData.Count <= 0)
        {
            return;
        }
        Singleton<RankManager>.Instance.onUpdate();
    }

    /// <summary>
    /// CancelInvoke also removes any other pending Team5V5Over call, so the 5v5 end runs once even
    /// if it was scheduled twice.
    /// </summary>
    private void Team5V5Over()
    {
        CancelInvoke("Team5V5Over");
        if (Debugger.ifLog)
        {
            Debugger.Log("battleManager  Team5V5Over");
        }
        GameConfigs.Team5V5TimeOver();


    }


    /// <summary>
    /// The first updateTime runs one second after the call and then every second; the flag keeps it
    /// from being scheduled twice.
    /// </summary>
    private void startCountDown()
    {
        if (!m_bCountDown)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("startCountDown");
            }
            InvokeRepeating("updateTime", 1f, 1f);
            m_bCountDown = true;
        }
    }
    /// <summary>
    /// Cancels the repeating updateTime and resets the counter. It does nothing when no countdown
    /// is running.
    /// </summary>
    public void removeCountDwon()
    {
        if (m_bCountDown)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("removeCountDwon");
            }
            CancelInvoke("updateTime");
            m_bCountDown = false;
            m_nTotalTime = 0f;
        }

    }

    /// <summary>
    /// Because m_nTotalTime is 0 when counting starts, the first tick takes it to -1. That stops
    /// the countdown and shows the quit button if it is hidden.
    /// </summary>
    private void updateTime()
    {
        m_nTotalTime = m_nTotalTime - 1;
        if (m_nTotalTime <= 0)
        {
            removeCountDwon();
            //显示退出游戏
            if (Singleton<GameValues>.Instance.quitGameBtn != null)
            {
                if (!Singleton<GameValues>.Instance.quitGameBtn.gameObject.activeSelf)
                {
                    Singleton<GameValues>.Instance.quitGameBtn.SetActive(true);
                }
            }
        }
    }


    /// <summary>
    /// Applies one socket frame, but only while in-game. Code 0 updates traps, heroes and food;
    /// code 11 plays the local death; any other code is reported and the player is sent out. In the
    /// listed modes it then tries to revive a dead player.
    /// </summary>
    private void handleSocketData(HerosList herosList)
    {
        if (!Singleton<TempNetData>.Instance.isInGame)
        {
            return;
        }

        // The first received frame is reported once, after which the flag is cleared.
        if (Singleton<TempNetData>.Instance.isSendCheckProcess)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.ChHECKPROCESS, "收到socket数据");

            if (Debugger.ifLog)
            {
                Debugger.Log("ChHECKPROCESS----------  收到socket数据");
            }

            Singleton<TempNetData>.Instance.isSendCheckProcess = false;
        }

        int code = herosList.codeData.code;

        if (code == 0)
        {
            // These calls go through the singleton instance, which is this same object.
            Singleton<BattleManager>.Instance.onUpdateSpikes(herosList.spikes);
            Singleton<BattleManager>.Instance.onUpdateCircularSaw(herosList.circularSaws);
            Singleton<BattleManager>.Instance.onUpdateToxicSmog(herosList.toxicSmogs);
            Singleton<BattleManager>.Instance.onUpdateKillBroadCast(herosList.killBroadCasts);

            Singleton<BattleManager>.Instance.onUpdateHerosNew(herosList.heros);

            // Food updates can be turned off with GameValues.isUpdateNetFood while heroes keep
            // updating.
            if (Singleton<GameValues>.Instance.isUpdateNetFood)
            {
                Singleton<FoodsManager>.Instance.onUpdateObjs(herosList.objs);
            }
        }
        else if (code == 11)
        {
            Singleton<EnemyManager>.Instance.playPlayerDead();
        }
        else
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("Error_Socket_");
            builder.Append(code.ToString());
            builder.Append("     content == ");
            builder.Append(herosList.codeData.content);
            UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, builder.ToString());
            string log = builder.ToString();
            if (Debugger.ifLog)
            {
                Debugger.Log(log);
            }
            Singleton<TestManager>.Instance.showLog(log);
            Singleton<NetManager>.Instance.outPlayer();
        }

        if (GameLogic.ModeManager.getModeType() == EModeType.eOneLimited || GameLogic.ModeManager.getModeType() == EModeType.eTeamLimited || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew
            || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale || EModeType.eQualifying == GameLogic.ModeManager.getModeType())
        {
            // Revival needs three things: no live player, the dead timer finished, and at least
            // one hero in the frame. Once a player spawns, isDeadTimeEnd is cleared so the next
            // frame does not spawn again.
            if (Singleton<BattleManager>.Instance._player == null && GameLogic.UITimeController.isDeadTimeEnd && herosList.heros.Count > 0)
            {
                Singleton<BattleManager>.Instance.createPlayerByData(herosList);

                if (Singleton<BattleManager>.Instance._player != null)
                {
                    GameLogic.UITimeController.isDeadTimeEnd = false;
                }
                else
                {
                    // Only the two unlimited modes give up on revival.
                    if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew)
                    {
                        Debugger.Log("等待复活");

                        long dateTime = System.DateTime.Now.Ticks; //获取当前时间
                        // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole
                        // seconds. Example: a stored time of 1000 and a current value of 1005
                        // reaches the 5-second limit and the player is sent out.
                        long dateTimeSec = dateTime / 10000000;
                        if (dateTimeSec - Singleton<TempNetData>.Instance.OnlineReliveSecTime >= 5)//有5秒还是死，只能退出了
                        {
                            Debugger.Log("telnorel : 复活超过5秒，复活失败");
                            if (Debugger.ifLog)
                            {
                                Debugger.Log("telnorel : 复活超过5秒，复活失败");
                            }
                            Singleton<NetManager>.Instance.outPlayer();
                        }
                    }
                }


            }
        }


    }

    /// <summary>
    /// Moves each spike's local z by 0.2 per frame, toward 0 for state 1 and toward 0.85 for any
    /// other state, clamped at the end. Example: rising from 0.75 gives 0.95, clamped to 0.85;
    /// lowering from 0.1 gives -0.1, clamped to 0.
    /// </summary>
    private void onUpdateSpikes(System.Collections.Generic.List<global::Spike> spikes)
    {
        for (int i = 0; i < spikes.Count; i++)
        {
            GameObject spikeObj = null;
            if (spikeList.ContainsKey(spikes[i].idx))
            {
                spikeObj = spikeList[spikes[i].idx];
            }

            // Unity's == treats a destroyed object as null, so a cached spike that was destroyed
            // is looked up again. A spike that cannot be found is searched for on every frame.
            if (spikeObj == null)
            {
                spikeObj = GameObject.Find("spikes" + spikes[i].idx + "/map");
                if (spikeObj != null)
                {
                    spikeList[spikes[i].idx] = spikeObj;
                }
            }

            if (spikeObj != null)
            {
                if (spikes[i].state == 1)
                {
                    spikeState = 1;
                    Vector3 vector = spikeObj.transform.localPosition;
                    if (vector.z > 0)
                    {
                        vector.z -= 0.2f;
                    }
                    if (vector.z < 0)
                    {
                        vector.z = 0;
                    }
                    spikeObj.transform.localPosition = vector;
                }
                else
                {
                    spikeState = 2;
                    Vector3 vector = spikeObj.transform.localPosition;
                    if (vector.z < 0.85f)
                    {
                        vector.z += 0.2f;
                    }
                    if (vector.z > 0.85f)
                    {
                        vector.z = 0.85f;
                    }
                    spikeObj.transform.localPosition = vector;
                }
            }
        }
    }
    private void onUpdateToxicSmog(System.Collections.Generic.List<global::ToxicSmog> toxicSmogs)
    {
        foreach (ToxicSmog item in toxicSmogs)
        {
        }
    }
    private void onUpdateKillBroadCast(System.Collections.Generic.List<global::KillBroadCast> toxicSmogs)
    {
        foreach (KillBroadCast item in toxicSmogs)
        {
        }
    }
    /// <summary>
    /// Places each saw at the server x and y, mapped to world x and z while keeping its own height,
    /// and turns it to face its movement vector.
    /// </summary>
    private void onUpdateCircularSaw(System.Collections.Generic.List<global::CircularSaw> circularSaws)
    {
        for (int i = 0; i < circularSaws.Count; i++)
        {
            GameObject circularSawObj = null;

            if (circularSawList.ContainsKey(circularSaws[i].idx))
            {
                circularSawObj = circularSawList[circularSaws[i].idx];
            }


            if (circularSawObj == null)
            {
                circularSawObj = GameObject.Find("circularSaw" + circularSaws[i].idx);
                if (circularSawObj != null)
                {
                    circularSawList[circularSaws[i].idx] = circularSawObj;
                }
            }

            if (circularSawObj != null)
            {
                Vector3 vector = circularSawObj.transform.position;
                vector.x = circularSaws[i].x;
                vector.z = circularSaws[i].y;
                circularSawObj.transform.position = vector;

                // Saws with idx 0 and 1 get an extra 180 degrees. Example: an angle of 30 gives a
                // yaw of 150 for idx 1 and -30 for idx 2.
                if (circularSaws[i].idx < 2)
                {
                    float angle = Utils.getAngle(circularSaws[i].mx, circularSaws[i].my);
                    circularSawObj.transform.rotation = Quaternion.Euler(0, -angle + 180, 0);
                }
                else
                {
                    float angle = Utils.getAngle(circularSaws[i].mx, circularSaws[i].my);
                    circularSawObj.transform.rotation = Quaternion.Euler(0, -angle, 0);
                }
            }
        }
    }

    /// <summary>
    /// Syncs the local hero from its entry keyed by entityId; a missing entry plays the local
    /// death. It also adds kill-count increases to the saved arena stats, checks the slot machine
    /// on a throttle, and passes every hero to EnemyManager.
    /// </summary>
    private void onUpdateHerosNew(Dictionary<long, SocketHeroData> nowHerosList)
    {

        if (nowHerosList.ContainsKey(Singleton<TempNetData>.Instance.entityId))
        {
            #region 更新数据  玩家死亡才发送杀人数据
            SocketHeroData data = nowHerosList[Singleton<TempNetData>.Instance.entityId];
            // The server's 2D point y becomes world z, with height 1. onUpdate compares against
            // this value.
            m_vLastPlayerServerPos = new Vector3(data.point.x, 1f, data.point.y);
            Singleton<EnemyManager>.Instance.onPlayerUpdate(data);

            // -1 means no baseline yet, so the first frame only records the count. Later increases
            // add the difference and move the baseline. Example: baseline 3 and a frame with 5
            // adds 2, then the baseline becomes 5.
            if (Singleton<TempNetData>.Instance.topFightStartNum == -1)
            {
                if (Debugger.ifLog)
                {
                    Debugger.Log("&&&&test%%%%   online kill top init ~~~ ");
                }
                Singleton<TempNetData>.Instance.topFightStartNum = data.topFightNum;
                Singleton<TempNetData>.Instance.topFightNum = data.topFightNum;
            }
            else if (data.topFightNum > Singleton<TempNetData>.Instance.topFightStartNum)
            {
                int addNum = data.topFightNum - Singleton<TempNetData>.Instance.topFightStartNum;
                if (Debugger.ifLog)
                {
                    Debugger.Log("&&&&test%%%%   online kill top add kill add ~~~ " + data.topFightNum + " - " + Singleton<TempNetData>.Instance.topFightStartNum + " = " + addNum);
                }

                // topFightNum increases go into both killonlineover and killonline, while fightNum
                // increases below go only into killonline. Each increase is saved straight away.
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonlineover += addNum;
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonline += addNum;
                Singleton<UserDataManager>.Instance.SaveArenaData();

                Singleton<TempNetData>.Instance.topFightStartNum = data.topFightNum;
            }


            if (Singleton<TempNetData>.Instance.fightStartNum == -1)
            {
                if (Debugger.ifLog)
                {
                    Debugger.Log("&&&&test%%%%   online kill init ~~~ " + data.fightNum);
                }
                Singleton<TempNetData>.Instance.fightStartNum = data.fightNum;
                Singleton<TempNetData>.Instance.fightNum = data.fightNum;
            }
            else if (data.fightNum > Singleton<TempNetData>.Instance.fightStartNum)
            {
                if (Debugger.ifLog)
                {
                    Debugger.Log("&&&&test%%%%   online kill add ~~~ " + data.fightNum + " - " + Singleton<TempNetData>.Instance.fightStartNum + " = " + (data.fightNum - Singleton<TempNetData>.Instance.fightStartNum));
                }

                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killonline += data.fightNum - Singleton<TempNetData>.Instance.fightStartNum;
                Singleton<UserDataManager>.Instance.SaveArenaData();
                Singleton<TempNetData>.Instance.fightStartNum = data.fightNum;
            }
            #endregion
        }
        else
        {
            //死亡
            Singleton<EnemyManager>.Instance.playPlayerDead();
        }

        // The countdown pauses while the slot machine is showing and resumes afterwards.
        if (!Singleton<EnemyManager>.Instance.isShowingMachine)
        {

            currentReduce--;
            if (currentReduce == 0)
            {
                currentReduce = reduce;
                if (Singleton<EnemyManager>.Instance.getIsShowSlotMachine())
                {
                    Singleton<SkillManager>.Instance.showSkill();
                }
            }

        }

        // Receives the full dictionary, including the local player's entry.
        Singleton<EnemyManager>.Instance.onEnemyUpdate(nowHerosList);
    }

    /// <summary>
    /// Clears every reward field, the callback, the room id and the upload guard before a new
    /// battle.
    /// </summary>
    public void resetReward()
    {
        m_bGetReward = false;
        m_bOverLimit = false;
        m_nRewardCoin = 0;
        m_nRewardMax = 0;
        m_nTodayTotalReward = 0;
        m_callback = null;
        m_nRoomId = -1;
        m_bUploadBattleResult = false;
    }

    /// <summary>
    /// Builds the battle result with a coin amount chosen by mode and sends it once, with
    /// responseBattleResult as the handler. Modes not listed, such as ranked, keep coinNum at its
    /// default value.
    /// </summary>
    private void uploadBattleResult()
    {
        BattleResultUploadData rewardUploadData = new BattleResultUploadData();
        rewardUploadData.userId = Singleton<UserDataManager>.Instance.UserId;
        rewardUploadData.roomId = m_nRoomId;
        if (Singleton<GameValues>.Instance.OnNet)
        {
            rewardUploadData.online = 2;
            EModeType type = GameLogic.ModeManager.getModeType();
            switch (type)
            {
                case EModeType.eOneUnlimited:
                    rewardUploadData.coinNum = getPublicLevelReward(Singleton<LevelManager>.Instance.getLevel(), type);
                    break;
                case EModeType.eOneLimited:
                    rewardUploadData.coinNum = getLimitReward(type);
                    break;
                case EModeType.eTeamLimited:
                    rewardUploadData.coinNum = getPublicLevelReward(Singleton<LevelManager>.Instance.getLevel(), type);
                    break;
                case EModeType.e5V5Limited:
                    rewardUploadData.coinNum = get5v5Reward();
                    break;
                case EModeType.eOneUnlimitedNew:
                    rewardUploadData.coinNum = getPublicLevelReward(Singleton<LevelManager>.Instance.getLevel(), type);
                    break;
                case EModeType.eOneUnlimitedRoomNew:
                    rewardUploadData.coinNum = getPublicLevelReward(Singleton<LevelManager>.Instance.getLevel(), type);
                    break;
                case EModeType.eBattleRoyale:
                    rewardUploadData.coinNum = 0;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // At the fourth guide step a fixed 20 coins is sent. Otherwise offline play uses the
            // level table as for one-unlimited.
            if (Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth)
            {
                rewardUploadData.coinNum = 20;
            }
            else
            {
                rewardUploadData.coinNum = getPublicLevelReward(Singleton<LevelManager>.Instance.getLevel(), EModeType.eOneUnlimited);
            }

            rewardUploadData.online = 2;
        }
        // The guard is checked after the amount is computed, so a repeat call works out a reward
        // but sends nothing.
        if (m_bUploadBattleResult)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("$$$$$$$$$$$$$$$$$$$$$$m_bUploadBattleResult == true");
            }
            return;
        }
        // The login log is attached once and then emptied, so the next upload starts with a fresh
        // log.
        rewardUploadData.log = Singleton<TempNetData>.Instance.loginLogStr;
        Singleton<TempNetData>.Instance.loginLogStr = string.Empty;
        UIManager.showLoading(true);
        // Set before the call so a second BattleEnd arriving before the reply cannot upload again.
        m_bUploadBattleResult = true;
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_BattleResult, rewardUploadData, responseBattleResult);
        if (Debugger.ifLog)
        {
            Debugger.Log(new System.Text.StringBuilder("离线战斗结算url + ").Append(url).ToString());
        }
    }


    /// <summary>
    /// Works out the 5v5 reward. The base is 25, or 75 on a win. Rank within your own team by kills
    /// adds 100, 90, 85, 80 or 75 on a win, or 45 minus 5 per place on a loss. The team's top
    /// killer gets 10 more.
    /// </summary>
    private int get5v5Reward()
    {
        int nBaseReward = 25;

        // 胜利状态        失败状态
        bool iswin = false;

        // 队伍
        if (Singleton<TempNetData>.Instance.redAllKills >= Singleton<TempNetData>.Instance.blueAllKills && Utils.isRed(Singleton<TempNetData>.Instance.entityId))
        {
            iswin = true;
        }
        else if (Singleton<TempNetData>.Instance.blueAllKills >= Singleton<TempNetData>.Instance.redAllKills && Utils.isBlue(Singleton<TempNetData>.Instance.entityId))
        {
            iswin = true;
        }

        if (iswin)
        {
            nBaseReward = 75;
        }

        System.Collections.Generic.List<ScoreData> temp = null;
        if (Utils.isBlue(Singleton<TempNetData>.Instance.entityId))
        {
            temp = Singleton<NetDataCache>.Instance.getRank5V5BlueList();
        }
        else
        {
            temp = Singleton<NetDataCache>.Instance.getRank5V5RedList();
        }

        // 个人在队伍里排行
        // 队伍里最高
        ScoreData maxKillData = new ScoreData();
        maxKillData.killed = 0;
        // Sorted by kills, highest first, so i + 1 is the player's 1-based place. If the player's
        // eid is not found, the place stays 0: a win then adds nothing, and a loss adds 50.
        temp.Sort((ScoreData x, ScoreData y) =>
        {
            return y.killed.CompareTo(x.killed);
        });
        int nBattlePower = 0;
        for (int i = 0; i < temp.Count; ++i)
        {
            Debugger.Log("5v5  杀人数：    --------》" + temp[i].killed);
            // Only a strictly higher count replaces the current top, so on equal kills the earlier
            // entry after sorting is the top killer. The bonus also needs more than 0 kills.
            if (maxKillData.killed < temp[i].killed)
            {
                maxKillData = temp[i];
            }
            if (Singleton<TempNetData>.Instance.entityId == temp[i].eid)
            {
                nBattlePower = i + 1;
            }
        }

        // 队伍输赢奖励
        if (iswin)
        {
            switch (nBattlePower)
            {
                case 1:
                    nBaseReward += 100;
                    break;
                case 2:
                    nBaseReward += 90;
                    break;
                case 3:
                    nBaseReward += 85;
                    break;
                case 4:
                    nBaseReward += 80;
                    break;
                case 5:
                    nBaseReward += 75;
                    break;

            }
        }
        else
        {
            // Example: a loss at place 1 adds 45 and at place 5 adds 25. A losing top killer with
            // 4 kills gets 25 + 45 + 10 = 80.
            nBaseReward += 45 - ((nBattlePower - 1) * 5);
        }

        // 击杀大将
        if (maxKillData.killed > 0 && Singleton<TempNetData>.Instance.entityId == maxKillData.eid)
        {
            nBaseReward += 10;
        }

        return nBaseReward;
    }

    /// <summary>
    /// Piecewise coin table by level, with online paying more. Examples for online/offline: level 6
    /// gives 50/30, level 7 gives 55/33, level 13 gives 82/50, level 20 gives 95/63, level 25 gives
    /// 100/68. Level 0 gives -10/-6, and levels outside 0 to 25 give 0. The type argument is not
    /// read.
    /// </summary>
    private int getPublicLevelReward(int level, EModeType type)
    {
        if (level >= 0 && level <= 6)
        {
            return Singleton<GameValues>.Instance.OnNet ? level * 10 - 10 : level * 6 - 6;
        }
        else if (level >= 7 && level <= 12)
        {
            return Singleton<GameValues>.Instance.OnNet ? level * 5 + 20 : level * 3 + 12;
        }
        else if (level >= 13 && level <= 19)
        {
            return Singleton<GameValues>.Instance.OnNet ? level * 2 + 56 : level * 2 + 24;
        }
        else if (level >= 20 && level <= 25)
        {
            return Singleton<GameValues>.Instance.OnNet ? level + 75 : level + 43;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Maps the 1-based escape rank to 12 reward steps. Ranks 0 or below are clamped to 80 coins,
    /// and 12 or above to 10.
    /// </summary>
    private int getBattleRoyaleReward()
    {
        int[] rewardIndexs = new int[12] { 80, 70, 60, 50, 45, 40, 35, 30, 25, 20, 15, 10 };

        int index = Singleton<TempNetData>.Instance.EscapeRank;
        index--;//排名0-11
        index = index < 0 ? 0 : (index > 11 ? 11 : index);
        return rewardIndexs[index];
    }

    /// <summary>
    /// The default is 50 coins. Only one-limited mode reads the player's rank: ranks 1 to 4 give
    /// 80, 70, 60 or 55, and rank 5 or any other rank keeps 50. When the eid appears more than
    /// once, the last match is used.
    /// </summary>
    private int getLimitReward(EModeType type)
    {
        int reward = 50;
        System.Collections.Generic.List<ScoreData> list = Singleton<NetDataCache>.Instance.getRankList();
        if (type == EModeType.eOneLimited)
        {
            if (list != null && list.Count >= 1)
            {
                ScoreData data = new ScoreData();
                for (int i = 0; i < list.Count; ++i)
                {
                    if (Singleton<TempNetData>.Instance.entityId == list[i].eid)
                    {
                        data = list[i];
                    }
                }
                switch (data.rank)
                {
                    case 1:
                        reward = 80;
                        break;
                    case 2:
                        reward = 70;
                        break;
                    case 3:
                        reward = 60;
                        break;
                    case 4:
                        reward = 55;
                        break;
                    case 5:
                        reward = 50;
                        break;
                    default:
                        break;
                }
            }
        }
        return reward;
    }

    /// <summary>
    /// Handles the upload reply. It reports the request timing and removes its registration, then
    /// sets the reward fields from the response code. Every path ends in invokeCallback.
    /// </summary>
    private void responseBattleResult(NetData netData)
    {
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_BattleResult, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key],
                                                            Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        UIManager.showLoading(false);
        if (Debugger.ifLog)
        {
            Debugger.Log(new System.Text.StringBuilder("responseBattleResult + ").Append(netData._data).ToString());
        }
        if (netData == null || !netData._isSuccess)
        {
            m_bGetReward = false;
            invokeCallback();
            return;
        }
        BattleResultContent battleResult = LitJson.JsonMapper.ToObject<BattleResultContent>(netData._data);
        EModeType type = GameLogic.ModeManager.getModeType();
        System.Text.StringBuilder builder = new System.Text.StringBuilder("battle_log").Append(type).Append(" code is ").Append(battleResult.code);
        if (battleResult.code == 0)
        {
            builder.Append(", user coin is ").Append(Singleton<UserDataManager>.Instance.CoinNum);
            m_bGetReward = true;
            // The reward is the server coin total minus local coins. Example: 300 local and 380
            // server gives 80, which is added and then overwritten by CoinNum = 380. A server
            // value of 250 gives -50: nothing is added, 0 is reported, and CoinNum becomes 250.
            m_nRewardCoin = (int)battleResult.data.coin - Singleton<UserDataManager>.Instance.CoinNum;
            if (m_nRewardCoin > 0)
            {
                Singleton<UserDataManager>.Instance.addCoin(m_nRewardCoin);
            }
            builder.Append(", reward coin is ").Append(m_nRewardCoin);
            m_nRewardCoin = m_nRewardCoin < 0 ? 0 : m_nRewardCoin;
            builder.Append(", new user coin is ").Append((int)battleResult.data.coin);
            uploadToUmeng(m_nRewardCoin);
            Singleton<UserDataManager>.Instance.CoinNum = (int)battleResult.data.coin;
            m_nTodayTotalReward = battleResult.data.dayNum;
            m_nRewardMax = battleResult.data.dayLimit;
            builder.Append(", today total reward is ").Append(m_nTodayTotalReward).Append(", daylimit is ").Append(battleResult.data.dayLimit);
            // Reaching the daily limit sets OverLimit. Nothing here clears it except resetReward.
            if (battleResult.data.dayNum >= battleResult.data.dayLimit)
            {
                m_bOverLimit = true;
            }
        }
        else if (battleResult.code == 203)
        {
            m_bGetReward = false;
            bool isNetReady = DeviceHelper.isNetworkReady();
            builder.Append(", net ready is ").Append(isNetReady);
            if (isNetReady)
            {
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                builder.Append(", userSyncType is ").Append(userSyncType);
                // For code 203 with a forced sync, UserId is set to -1 first so the account check
                // runs as a first connection. Code 201 runs the same check without that reset.
                if (userSyncType == UserSynchroizedType.TYPE_FORCE_SYNC)
                {
                    Singleton<UserDataManager>.Instance.UserId = -1;//重置UID变为第一次连接,强制换绑
                    UIManager.showLoading(true);
                    Singleton<UserDataManager>.Instance.checkAccountSync(delegate (int state)
                    {
                        UIManager.showLoading(false);
                    });
                }
            }
        }
        else if (battleResult.code == 201)
        {
            m_bGetReward = false;
            bool isNetReady = DeviceHelper.isNetworkReady();
            builder.Append(", net ready is ").Append(isNetReady);
            if (isNetReady)
            {
                UserSynchroizedType userSyncType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
                builder.Append(", userSyncType is ").Append(userSyncType);
                if (userSyncType == UserSynchroizedType.TYPE_FORCE_SYNC)
                {
                    UIManager.showLoading(true);
                    Singleton<UserDataManager>.Instance.checkAccountSync(delegate (int state)
                     {
                         UIManager.showLoading(false);
                     });
                }
            }
        }
        else
        {
            m_bGetReward = false;
        }

        string log = builder.ToString();
        Utils.saveLog(log);
        invokeCallback();
    }

    /// <summary>
    /// Sends the reward under an event per mode. Online modes not listed leave the event empty, so
    /// nothing is sent for them.
    /// </summary>
    private void uploadToUmeng(int nReward)
    {
        string eventType = string.Empty;
        if (Singleton<GameValues>.Instance.OnNet)
        {
            EModeType type = GameLogic.ModeManager.getModeType();
            switch (type)
            {
                case EModeType.eOneUnlimited:
                    {
                        eventType = GAEventType.BATTLE_ONE_UNLIMIT_ONNET_REWARD;
                    }
                    break;
                case EModeType.eOneLimited:
                    {
                        eventType = GAEventType.BATTLE_LIMIT_REWARD;
                    }
                    break;
                case EModeType.eTeamLimited:
                    {
                        eventType = GAEventType.BATTLE_TEAM_REWARD;
                    }
                    break;
                case EModeType.e5V5Limited:
                    {
                        eventType = GAEventType.BATTLE_5V5_REWARD;
                    }
                    break;
            }
        }
        else
        {
            eventType = GAEventType.BATTLE_OFF_LINE_REWARD;
        }

        if (eventType != string.Empty)
        {
            UmengUtils.m_builder.SendMessageByID(eventType, nReward.ToString());
        }

    }

    /// <summary>
    /// Ends a battle and uploads its result, later calling callback. With no network the callback
    /// runs at once with GetReward false, and the code then goes on to the sync check and upload.
    /// </summary>
    public void BattleEnd(BattleResultCallback callback)
    {
        UmengUtils.m_builder.SendMessageByID(GAEventType.BATTLE_USE_HERO, Singleton<UserDataManager>.Instance.getSkinId().ToString());
        m_callback = callback;
        if (!DeviceHelper.isNetworkReady())
        {
            m_bGetReward = false;
            invokeCallback();
        }
        UserSynchroizedType userSynchroizedType = Singleton<UserDataManager>.Instance.getUserSynchroizedType();
        // With a forced sync the upload waits for the account check. A marker is added to the
        // login log string that goes with the upload.
        if (userSynchroizedType == UserSynchroizedType.TYPE_FORCE_SYNC)
        {
            Singleton<TempNetData>.Instance.loginLogStr = Singleton<TempNetData>.Instance.loginLogStr + "0btend";
            Singleton<UserDataManager>.Instance.checkAccountSync(delegate (int state)
            {
                uploadBattleResult();
            });
        }
        else
        {
            uploadBattleResult();
        }
    }

    /// <summary>
    /// The callback is cleared after running, so a later reply or second path cannot call it twice.
    /// </summary>
    private void invokeCallback()
    {
        if (m_callback != null)
        {
            m_callback();
            m_callback = null;
        }
    }

    /// <summary>
    /// Returns Vector3.zero until a server frame containing the local entity has arrived, and again
    /// after initData.
    /// </summary>
    public Vector3 GetLastPlayerServerPos()
    {
        return m_vLastPlayerServerPos;
    }
}
