/*
 * Drives the in-game HUD root. It fixes the NGUI root height at the configured screen height,
 * shows one of four network icons with a ping label, and in online eOneUnlimited mode shows the
 * remaining player count once a second. Start registers the instance with GameLogic, and this
 * class never calls UpdateNetDelay, updateWifiNetState or checkWifiNodePos itself. Quitting online
 * sends a quit request, and its reply ends the game through outPlayer whether or not the request
 * succeeded; quitting offline only plays the player's fall. showBattlePeople can start that same
 * quit when only one player remains.
 */
using UnityEngine;
using System.Collections;

using System.Text;
using LitJson;

public class UIRootController : MonoBehaviour {
    public GameObject   wifiGood;       //网络信号标志_好
    public GameObject   wifiusual;      //网络信号标志_一般
    public GameObject   wifibed;        //网络信号标志_卡
    public GameObject   wifioff;        //网络信号标志_断线
    public UIAnchor     wifiAnchor;     //网路信号锚点位置

    public GameObject   havePeople;     //剩余人数
    private GameObject  peopleNum;      //剩余人数

    private Vector2 oldAnchor;          //旧的锚点位置
    private bool isEscapeWifiPos = false;//逃跑是wifi信号的位置

    /// <summary>
    /// Interval in seconds between ping label refreshes. m_fUpdateFpsTime counts down from it and
    /// starts full, so the first refresh also waits the whole interval.
    /// </summary>
    private const float m_fUpdateFps = 2.0f;
    private float m_fUpdateFpsTime = m_fUpdateFps;

    void Awake()
    {
        // Giving the minimum and maximum height the same value pins the UI's virtual height to
        // GameConfigs.height whatever the device screen is.
        UIRoot uiRoot = GetComponent<UIRoot>(); 
        uiRoot.minimumHeight = GameConfigs.height;
        uiRoot.maximumHeight = GameConfigs.height;

        // Records the anchor's pixel offset as set in the scene before checkWifiNodePos may
        // overwrite it.
        oldAnchor = wifiAnchor.pixelOffset;
    }

    // Use this for initialization
    void Start()
    {
        GameLogic.SetUIRootController(this);
        havePeople.SetActive(false);
        // peopleNum is looked up only here, so havePeople must have a child named Label_info
        // before Start runs; showBattlePeople writes the count through it.
        peopleNum = havePeople.transform.Find("Label_info").gameObject;
    }

    //根据不同模式调整wifi信号的位置
    public void checkWifiNodePos()
    {
        // The two named modes set only relativeOffset and leave pixelOffset as it was. In the
        // default branch pixelOffset changes only on devices that AndroidNativeUtils reports as
        // heteromorphic, and then it becomes (40, 0).
        switch(GameLogic.ModeManager.getModeType())
        {
            case EModeType.eBattleRoyale:
                {
                    wifiAnchor.relativeOffset = new Vector2(0.7f, 0.0f);
                }
            break;

            case EModeType.eQualifying:
            {
                wifiAnchor.relativeOffset = new Vector2(0.69f, 0.0f);
 
            }
            break;

            default:
            {
                //早恋的的因为wifi不是锚点中间,有点偏位置,需要改下
                wifiAnchor.relativeOffset = Vector2.zero;
                
                //如果是异性全面屏的手机,距离顶部有距离了,需要上移
                if(Singleton<AndroidNativeUtils>.Instance.isHeteromorphism())
                {
                    wifiAnchor.pixelOffset = new Vector2(40, 0f);                    
                }
            }
            break;
        }



        // The anchor is switched on only after this mode's offsets have been written.
        wifiAnchor.enabled = true;
    }

    

    //更新显示wifi网络信号延迟时间
    public void UpdateNetDelay()
    {
        // Subtracts frame time on each call, so the labels refresh about every 2 s however often
        // this is called; with 0.02 s frames that is once per 100 calls. Resetting to the full
        // interval discards any overshoot below zero.
        m_fUpdateFpsTime -= Time.deltaTime;
        if(m_fUpdateFpsTime <= 0)
        {
            m_fUpdateFpsTime = m_fUpdateFps;
            // Every assigned icon gets the same text: NetManager's current delay followed by "ms",
            // so a delay of 85 shows "85ms". The wifioff icon's label is not updated.
            if (wifiGood != null)
            {
                wifiGood.transform.FindChild("num").gameObject.GetComponent<UILabel>().text =  new StringBuilder(Singleton<NetManager>.Instance.getDelay().ToString()).Append("ms").ToString();
            }
            if (wifiusual != null)
            {
                wifiusual.transform.FindChild("num").gameObject.GetComponent<UILabel>().text = new StringBuilder(Singleton<NetManager>.Instance.getDelay().ToString()).Append("ms").ToString();
            }
            if (wifibed != null)
            {
                wifibed.transform.FindChild("num").gameObject.GetComponent<UILabel>().text = new StringBuilder(Singleton<NetManager>.Instance.getDelay().ToString()).Append("ms").ToString();
            }
        }
    }

    public void OnQuitGameBtnClick()
    {
        //结束游戏，退出游戏
        Singleton<TempNetData>.Instance.QuitByPlayer = true;        
        // QuitByPlayer has already been set by this point, even when the player is not in a game
        // and neither branch runs.
        if (!Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame)    //单机退出
        {
            PlayerEvent playerEvent = Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>();
            if (playerEvent)
                playerEvent.playFellGround();
        }
        else if (Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame)     //联网退出
        {
            // The stored score is multiplied by two AgeManager factors, for example 50 × 2 × 3 =
            // 300. That product goes to the final, best and battle-best setters. The arena record
            // for the current arenaType is raised and saved only when the product strictly beats
            // it.
            int score = Singleton<TempNetData>.Instance.score;
            score = score * Singleton<AgeManager>.Instance.onNetTimes;
            score = score * Singleton<AgeManager>.Instance.getArenaTimes();
            Singleton<UserDataManager>.Instance.setFinalScore(score);
            Singleton<UserDataManager>.Instance.setBestScore(score);
            Singleton<UserDataManager>.Instance.setBattleBestScore(score);
            if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore < score)
            {
                Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = score;
                Singleton<UserDataManager>.Instance.SaveArenaData();
            }

            // Integer division floors these values for statistics: a score of 1234 is sent as 1200
            // and a game time of 57 as 50. The score saved above keeps its full value.
            score = (score / 100) * 100;//begin for umeng statistics
            UmengUtils.m_builder.SendMessageByID(GAEventType.NETSCORE, score.ToString());
            int time = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
            time = (time / 10) * 10;
            UmengUtils.m_builder.SendMessageByID(GAEventType.NETEACHTIME, time.ToString());//end
            JsonObject jd = new JsonObject();
            jd.encode("roomId", Singleton<TempNetData>.Instance.roomId);
            jd.encode("eid", Singleton<TempNetData>.Instance.entityId);
            jd.encode("uid", Singleton<UserDataManager>.Instance.UserId);
            // Game data is reset before the quit request goes out. The loading indicator shown
            // next stays up until responseQuit reaches outPlayer.
            Singleton<GameValues>.Instance.resetAndPause(false, true);          //强制离开时，先清掉游戏数据
            Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_QUIT, jd, string.Empty, responseQuit);
            UIManager.showLoading(true);
        }
    }

    /// <summary>
    /// The report reads the request time and URL stored under the reply's key, so it runs before
    /// RemoveRegisterHttpTime is called for that key. outPlayer runs before the success check, so a
    /// failed request still hides the quit button, closes loading and ends the game. The JSON
    /// checks after it only write to the log.
    /// </summary>
    void responseQuit(NetData netData)
    {
		Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_QUIT, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);

		
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);        
        outPlayer();


        Debugger.Log("responseQuit + " + netData._data);
        if (netData._isSuccess == false)
        {
            Debugger.Log("退出房间，http连接失败");
            return;
        }

        JsonData json = JsonMapper.ToObject(netData._data);
        //解析正确
        if (((IDictionary)json).Contains("data"))
        {
            Debugger.Log("对时任务回调==="+netData._data);
            if (((IDictionary)json).Contains("code"))
            {
                // The cast expects "code" to hold an integer; only 0 is logged as success.
                int v = (int)json["code"];
                if (v == 0)
                    Debugger.Log("退出房间成功");
                else
                    Debugger.Log("退出房间，code != 0");
            }
        }
        else//解析失败
        {
            Debugger.Log("退出房间，返回数据没有data字段");
        }
    }

    private void outPlayer()
    {
		Debugger.Log ("outPlayer");
        // The quit button may be unassigned, in which case only loading and game over are handled.
        if (Singleton<GameValues>.Instance.quitGameBtn != null)
        {
            Singleton<GameValues>.Instance.quitGameBtn.SetActive(false);            
        }
		UIManager.showLoading(false);
        GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
    }

//更新wifi网络信号

    public void updateWifiNetState(long time)
    {
        // Icons change only while online and only when all four are assigned. The thresholds are
        // inclusive: up to 100 shows good, 101–500 usual, 501–1400 bad, and anything higher
        // offline. For example, 450 shows wifiusual and hides the other three.
        if (Singleton<GameValues>.Instance.OnNet)
        {
            if (wifiGood != null && wifibed != null && wifiusual != null && wifioff != null)
            {
                if (time <= 100)
                {
                    wifiGood.SetActive(true);
                    wifiusual.SetActive(false);
                    wifibed.SetActive(false);
                    wifioff.SetActive(false);
                }
                else if (time <= 500)
                {
                    wifiGood.SetActive(false);
                    wifiusual.SetActive(true);
                    wifibed.SetActive(false);
                    wifioff.SetActive(false);
                }
                else if (time <= 1400)
                {
                    wifiGood.SetActive(false);
                    wifiusual.SetActive(false);
                    wifibed.SetActive(true);
                    wifioff.SetActive(false);
                }
                else
                {
                    wifiGood.SetActive(false);
                    wifiusual.SetActive(false);
                    wifibed.SetActive(false);
                    wifioff.SetActive(true);
                }
            }
        }
    }

    public void onClickWifiBtn(GameObject obj)
    {
        // Tapping an icon toggles its "num" delay label on or off; a null sender does nothing.
        if(null != obj)
        {
            GameObject delayObj = obj.transform.FindChild("num").gameObject;
            delayObj.SetActive(!delayObj.activeSelf);
        }
    }

//普通对战模式UI
    //开始普通对战UI状态
    public void startCommonBattleOnline()
    {
        // Outside online eOneUnlimited mode the counter stays hidden and no timer starts.
        // Otherwise a fresh BattleData clears runTime and the last-one flag. The repeat first
        // fires after 1 s and then every 1 s until endCommonBattleOnline cancels it, so a round
        // must be ended before this is called again.
        if (!Singleton<GameValues>.Instance.OnNet || GameLogic.ModeManager.getModeType() != EModeType.eOneUnlimited)
        {
            havePeople.SetActive(false);
            return;
        }

        havePeople.SetActive(true);
        Singleton<DataPool>.Instance.battleData = new BattleData();

        InvokeRepeating("showBattlePeople", 1.0f, 1.0f);
    }

    //显示普通对战部分数据
    private void showBattlePeople()
    {
        // The player count is the size of the cached rank list, read again on every tick.
        Singleton<DataPool>.Instance.battleData.peopleNum = Singleton<NetDataCache>.Instance.getRankList().Count;
        peopleNum.GetComponent<UILabel>().text = Singleton<DataPool>.Instance.battleData.peopleNum.ToString();

        // runTime counts ticks, which is about the seconds since the start. The player count is
        // sent to statistics once, on the 30th tick.
        Singleton<DataPool>.Instance.battleData.runTime++;
        if(Singleton<DataPool>.Instance.battleData.runTime == 30)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.ROOM_NUMBER_OF_PLAYERS, Singleton<DataPool>.Instance.battleData.peopleNum.ToString());
        }

        // From tick 34 on, a lone entry in the rank list marks this player as the last one and
        // quits through the same path as the quit button. The check repeats on every tick while
        // the timer runs.
        if (Singleton<DataPool>.Instance.battleData.runTime > 33 && Singleton<DataPool>.Instance.battleData.peopleNum == 1)
        {
            Singleton<DataPool>.Instance.battleData.theLastOne = true;
            OnQuitGameBtnClick();
        }

        // The timer stops itself once TempNetData reports that the game is over.
        if(false == Singleton<TempNetData>.Instance.isInGame)
        {
            endCommonBattleOnline();
        }
    }

    //结束本局
    public void endCommonBattleOnline()
    {
        havePeople.SetActive(false);
        CancelInvoke("showBattlePeople");
    }
}
