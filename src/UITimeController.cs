/*
 * Drives the in-match HUD timers: a room countdown for online play and a short death countdown.
 * startTimeOnline works out the remaining room time from TempNetData's enter and create
 * timestamps. Both countdowns tick once per second through InvokeRepeating by method name, and
 * EndTime cancels both. When the room countdown runs out, or a death comes with under 10 seconds
 * left, endTimeButServerNoFlagdeal asks GameConfigs for the result screen. When the death
 * countdown ends, match data is cleared and isDeadTimeEnd is raised.
 */
using UnityEngine;

public class UITimeController : MonoBehaviour {
    #region 
    [SerializeField, Header("左上角 房间倒计时")]
    private UILabel Label_time;
    [SerializeField, Header("房间倒计时背景图")]
	private GameObject Time_BG; 
	[SerializeField, Header("死亡倒计时背景")]
	private GameObject DeadTime_BG;
	[SerializeField, Header("死亡倒计时")]
    private UILabel Label_DeadTime;
    [Header("重生倒计时")]
    public UILabel Label_revive;

    /// <summary>
    /// Room length in seconds; startTimeOnline subtracts the time already elapsed since the room
    /// was created.
    /// </summary>
    public static int TIME = 30;
    private static int DEADTIME = 5;
    #endregion

    private int time;
    private int deadtime=DEADTIME;
    public bool isDeadTimeEnd = false;
    public GameObject TimeBg10Node;
    public UILabel Time10NodeLabel;

    public UILabel Time10LabelContent;
	// Use this for initialization
	void Start () {
        GameLogic.SetUITimeController(this);
        
        float _widthRate = GameConfigs.width / 1280f;
        float _heightRate = GameConfigs.height / 720f;
        // The smaller of the two ratios against a 1280x720 layout is used. On 1920x1080 both
        // ratios are 1.5; on 2560x1080 the width gives 2.0 and the height 1.5, so 1.5 is used.
        float _scaleRate = Mathf.Min(_widthRate, _heightRate);

        // Anchors the room timer to the top-left corner, 135 scaled units in and 5 down.
        Time_BG.transform.localPosition = new Vector3(-GameConfigs.width / 2f + 135*_scaleRate, GameConfigs.height / 2f - 5*_scaleRate, 1);
        Time_BG.transform.localScale = Vector3.one *_scaleRate;

        DeadTime_BG.transform.localScale = Vector3.one * _scaleRate;

        TimeBg10Node.transform.localPosition = new Vector3(0, GameConfigs.height / 2f - 120*_scaleRate, 1);
        TimeBg10Node.transform.localScale = Vector3.one*_scaleRate;

        updateUILanguage();
	}
	

	#region start timer
	public void startTime()
	{
		if (Singleton<GameValues>.Instance.OnNet)
		{
		    // A provisional value; startTimeOnline overwrites time from the room timestamps before
		    // the colour check below.
		    time = TIME;
            Debugger.Log("&&RoomTest&& startTimeOnline");
            startTimeOnline();
            

            if (time < 60 && time >= 0)
            {
                if (Label_time != null)
                {
                    Label_time.color = new Color(1, 0, 0, 1);
                }
            }  
		}
		else
		{
		    Time_BG.SetActive(false);
		}
        
	}

    public void startTimeOffline()
    {
        Time_BG.SetActive(false);
    }

    public void startTimeOnline()
    {
        Time_BG.SetActive(true);
        // Timestamps are in milliseconds and are divided by 1000 below; a negative difference is
        // treated as zero.
        long _timeLastTime = Singleton<TempNetData>.Instance.roomEnterTime - Singleton<TempNetData>.Instance.roomCreateTime;
        Debugger.Log("enterTime = " + Singleton<TempNetData>.Instance.roomEnterTime + " createTime = " + Singleton<TempNetData>.Instance.roomCreateTime + "  time = " + _timeLastTime);
        if (_timeLastTime < 0)
        {
            _timeLastTime = 0;
        }

        float _time = _timeLastTime/1000f;

        // More than TIME seconds elapsed means the room is already closed, so the net data is
        // cleared and no countdown runs.
        if (_time > TIME)
        {
            Debugger.Log("&&RoomTest&&   房间已经关闭");
            Singleton<TempNetData>.Instance.clear();
            Time_BG.SetActive(false);
            return;
        }
        
        float _lastTime = (TIME - _time);
        int _lastTimeInt = (int)_lastTime;
        Debugger.Log("&&RoomTest&& roomEnterTime = " + Singleton<TempNetData>.Instance.roomEnterTime + "  roomTime = " + Singleton<TempNetData>.Instance.roomCreateTime);
        Debugger.Log("roomTime " + _time + "  lastTime " + _lastTime);
        // The fractional part delays the first tick so ticks land on whole seconds. For example,
        // 12.3 s elapsed leaves 17.7, so time is 17 and the first tick, after 0.7 s, shows 16.
        float f = _lastTime - _lastTimeInt;
        time = _lastTimeInt;
        Debugger.Log("time " + time + " lastTimeInt  " + _lastTimeInt);
        Label_time.text = getTimeString(time);
        // With no elapsed time f would be 0 and the first tick would fire at once, so it is pushed
        // to one second.
        if (_timeLastTime == 0)
        {
            f = 1;
        }
        
        // Cancelling first stops a repeated start from stacking a second repeat on top of the
        // first.
        CancelInvoke("updateTime");
        InvokeRepeating("updateTime", f, 1);
    }

    public void EndTime()
    {
		Debugger.Log ("EndTime");
        CancelInvoke("updateTime");
		CancelInvoke ("updateDeadTime");
        Time_BG.SetActive(false);
        DeadTime_BG.SetActive(false);

        if(TimeBg10Node)
        {
            TimeBg10Node.SetActive(false);
        }
        if (Label_time)
        {
            Label_time.color = new Color(1, 1, 1, 1);
        }
    }

    public void endTimeButServerNoFlagdeal()
    {
        // Cancels the delayed call scheduled by updateTime, so a direct call does not run a second
        // time.
        CancelInvoke("endTimeButServerNoFlagdeal");
        // Shows a result only when online, in a limited mode, in game, and when NetDataCache
        // reports 2; the single-limited mode gets its own result view.
        if (Singleton<GameValues>.Instance.OnNet && GameLogic.ModeManager.getModeLimited() && Singleton<TempNetData>.Instance.isInGame && Singleton<NetDataCache>.Instance.getTimeTriaEnd() == 2)
        {
            if (GameLogic.ModeManager.getModeType() == EModeType.eOneLimited)
            {
                GameConfigs.showSingleLimitedResultView(GameConfigs.GameOverType.GameOver);
            }
            else
            {
                GameConfigs.RoomNetTimeOver(GameConfigs.GameOverType.GameOver);
            }
        }
    }

    
    

    /// <summary>
    /// Same death countdown as startDeadTime, but without its under-10-seconds shortcut.
    /// </summary>
    public void start5V5DeadTime(){
		deadtime = DEADTIME;
		GameObject bgNode = Singleton<GuideManager>.Instance.removeChooseSkillLabel();
		Singleton<SkillManager>.Instance.SkillObject.SetActive (false);
        DeadTime_BG.SetActive(true);
        Label_DeadTime.text = deadtime.ToString();
        this.InvokeRepeating("updateDeadTime", 1, 1);
	}

    public void startDeadTime()
    {
        // With under 10 seconds of room time left, the timers end as in EndTime and the result
        // check runs now instead of a death countdown.
        if (time < 10)
        {
            CancelInvoke("updateTime");
			CancelInvoke ("updateDeadTime");
            Time_BG.SetActive(false);
            DeadTime_BG.SetActive(false);

            if (TimeBg10Node)
            {
                TimeBg10Node.SetActive(false);
            }

            if (Label_time)
            {
                Label_time.color = new Color(1, 1, 1, 1);
            }
            Debugger.Log("EndTime Invoke endTimeButServerNoFlagdeal");
            endTimeButServerNoFlagdeal();
            return;
        }

        deadtime = DEADTIME;

        Debugger.Log("&&RoomTest&& startDeadTime 1");

        Debugger.Log("&&RoomTest&& startDeadTime 2");
        GameObject bgNode = Singleton<GuideManager>.Instance.removeChooseSkillLabel();
        Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
        DeadTime_BG.SetActive(true);
        Label_DeadTime.text = deadtime.ToString();
        // The first tick comes after one second, so the label shows 5, 4, 3, 2, 1 and the fifth
        // tick ends the countdown.
        this.InvokeRepeating("updateDeadTime", 1, 1);
        Debugger.Log("&&RoomTest&& startDeadTime 3");
    }
	#endregion


	#region update timer
    private void updateTime()
    {
        time--;
        // time reaches -1 one tick after 00:00 is shown. Only then does the countdown end, and
        // under the same conditions the result check is scheduled three seconds later.
        if (time < 0)
        {
            Debugger.Log("&&RoomTest&& updateTime");
            EndTime();
            if (Singleton<GameValues>.Instance.OnNet && GameLogic.ModeManager.getModeLimited() && Singleton<TempNetData>.Instance.isInGame && Singleton<NetDataCache>.Instance.getTimeTriaEnd() == 2)
            {
                Debugger.Log("EndTime Invoke endTimeButServerNoFlagdeal");
                Invoke("endTimeButServerNoFlagdeal", 3f);
            }
        }
        else
        {
            if (time < 60 && time >= 0)
            {
                if (Label_time != null)
                {
                    Label_time.color = new Color(1, 0, 0, 1);
                }
            }

            // The centre banner appears on the first tick at 10 or below and keeps updating until
            // the end.
            if (time <= 10 && time >= 0)
            {
                if(Time10NodeLabel && TimeBg10Node)
                {
                    if (!TimeBg10Node.activeSelf)
                    {
                        TimeBg10Node.SetActive(true);
                        Time10NodeLabel.gameObject.SetActive(true);
                    }
                    if(Time10NodeLabel)
                    {
                        Time10NodeLabel.text = getTimeString(time);
                    }
                }
            }

            Label_time.text = getTimeString(time);
        }
    }
	
	
	void updateDeadTime()
	{
		deadtime--;
		// Clears the net cache, foods, enemies, AI children and babies, then raises isDeadTimeEnd;
		// nothing in this class sets it back to false.
		if (deadtime <= 0) {
			CancelInvoke("updateDeadTime");
			DeadTime_BG.SetActive(false);
			
			//Clear RoomsDataCache when ExitRoom
			Singleton<NetDataCache>.Instance.clearNetData();

			//清理上一把食物的遗留数据
			Singleton<FoodsManager>.Instance.reset ();
			//清理AI的资源
			Singleton<EnemyManager>.Instance.Clear ();
			//清理宝宝的资源
			NGUITools.DestroyChildren (Singleton<GameValues>.Instance.AIObjects.transform);
			Singleton<BabyManager>.Instance.clear();
			//释放SmallWar的界面(TAB key control)
			Singleton<EnemyManager>.Instance.isShowingMachine = false;

			isDeadTimeEnd = true;
			Debugger.Log ("updateDeadTime     "+isDeadTimeEnd);

		} else {
			Label_DeadTime.text = deadtime.ToString();
		}
	}
	#endregion


	#region update ui
	/// <summary>
	/// Minutes and seconds, each zero-padded to two digits: 75 gives "01:15" and 9 gives "00:09".
	/// </summary>
	private string getTimeString(int _time)
    {
        int time_m = _time / 60;
        int time_s = _time % 60;
        string times = time_s < 10 ? "0" + time_s.ToString() : time_s.ToString();
        string timem = time_m < 10 ? "0" + time_m.ToString() : time_m.ToString();
        string time_total = timem + ":" + times;
        return time_total;
    }
    #endregion

    public void updateUILanguage()
    {
        Time10LabelContent.text = Singleton<LanguageManager>.Instance.getLanguageByTID("willend_des");
        if (Label_revive != null)
        {
            Label_revive.text = Singleton<LanguageManager>.Instance.getLanguageByTID("reborn_countdown");
        }
    }
}
