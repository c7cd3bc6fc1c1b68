/*
 * Runs the game's networking through a native SDK bridge. It owns two HTTP task loops and one
 * websocket loop, a worker thread that pumps them, and an onUpdate pass that delivers results.
 * HTTP replies arrive in onHttpCallback and are queued under a lock, then handed to one-shot
 * handlers keyed by task id inside onUpdate. Websocket frames reach onSocketRecieveData, which
 * parses hero and rank data into NetDataCache and measures delay. Close callbacks set shared flags
 * that onUpdate turns into exits or reconnects. A diagnosis pass grades link quality from delay,
 * backlog, receive gaps and displacement, and onStart creates the loops and thread.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using System.Threading;
using Qualifying;




public class NetManager : Singleton<NetManager>,SocketListener
{
    #region 定义 变量

	private bool isStart = false;

	/// <summary>
	/// True while the websocket should be pumped. runNetSync skips sending and updating when it is
	/// false, and onConnectSocket uses it to detect an attempt already in progress. Most writes go
	/// through m_connectLock because the worker thread reads it.
	/// </summary>
	private bool m_bIsConnectSocekt = false;
	/// <summary>
	/// Holds m_bIsConnectSocekt across an application pause so OnApplicationPause can restore it on
	/// resume.
	/// </summary>
	private bool m_bSaveIsConnectSocekt = false;
    /// <summary>
    /// Set by the close and error callbacks or by a bad hero-frame header. checkOutPlayer in
    /// onUpdate reacts to it by leaving the match or by showing a rejoin dialog.
    /// </summary>
    private bool m_bOutPlayer = false;
	static private object m_connectLock = new object ();
    static private object m_outPlayerLock = new object();
	static private object m_openSocketLock = new object();
    /// <summary>
    /// Set by onSocketOpend and cleared on a self close and in outPlayer. Received frames and
    /// diagnostic reports are ignored while it is false.
    /// </summary>
    private bool m_bSocketOpenSuc = false;
	
    /// <summary>
    /// Stop request for runNetSync. The thread clears it again as it exits, so a new thread started
    /// later is not stopped at once.
    /// </summary>
    private bool m_bExitThread = false;
	private System.Threading.Thread m_thrWs;

    public NetState netState = NetState.E_Connent_None;

    /// <summary>
    /// Outgoing websocket messages and their binary flags, kept as parallel lists under
    /// m_wsSendContentLock. postWsTask appends to both, and sendWsTask on the worker thread drains
    /// both.
    /// </summary>
    private List<string> m_listWsSendContent = new List<string>();
    private List<bool> m_listIsBinary = new List<bool>();

    static private object m_wsSendContentLock = new object();
    static private object m_httpRecvDataLock = new object();
    static private object m_gameBrigeLock = new object();

    /// <summary>
    /// HTTP results produced by onHttpCallback, waiting for handleHttpRecvData on the update path.
    /// </summary>
    private List<NetData> m_listHttpRecvDatas = new List<NetData>();

    public delegate void EventHandler(NetData data);
    /// <summary>
    /// One-shot reply handlers keyed by the SDK task id that sendHttpTask returns.
    /// </summary>
    private Dictionary<string, EventHandler> m_mapCallbacks = new Dictionary<string, EventHandler>();
    /// <summary>
    /// Request type per task id. handleHttpRecvData uses it to decide which failures show the
    /// no-network tip.
    /// </summary>
    private Dictionary<string, NetConfig.HttpTaskType> m_mapTaskTypes = new Dictionary<string, NetConfig.HttpTaskType>();
    /// <summary>
    /// Requests not yet sent, keyed by full URL. m_mapHttpSendInfos holds the type and body for the
    /// same URL, and the two maps are always cleared together.
    /// </summary>
    private Dictionary<string, EventHandler> m_mapHttpSendDatas = new Dictionary<string, EventHandler>();
    private Dictionary<string, KeyValuePair<NetConfig.HttpTaskType, string>> m_mapHttpSendInfos = new Dictionary<string, KeyValuePair<NetConfig.HttpTaskType, string>>();
    /// <summary>
    /// Set when onConnectSocket is called while a session is still marked connected. onUpdate then
    /// waits in checkNewWs until the old session stops, and then reconnects.
    /// </summary>
    private bool m_bNewConnectSocket = false;


    private GameNetSDKBridge m_NetSdkBridge = null;


    /// <summary>
    /// Send time in milliseconds and URL per task id. RegisterHttpStartTime fills these and
    /// RemoveRegisterHttpTime empties them.
    /// </summary>
    public Dictionary<string, long> httpRequestTime = new Dictionary<string, long>();
	public Dictionary<string,string> m_dicHttpUrls = new Dictionary<string,string>();

    //*********************网络诊断*********************

    private const int MaxDownstreamShakeRecieveCount = 1; //规整后每 maxDownstreamShakeInterval 最多接收 MaxDownstreamShakeRecieveCount 次

    /// <summary>
    /// Master switch for diagnosis, read from the room's diagnoseOpen value in onConnectSocket.
    /// While it is false, every diagnostic query returns false.
    /// </summary>
    private bool m_bDiagnoseOpen = false;
    
    //发送线
    private int UpstreamRiseThreshold = 10;                                      //队列上升指数1
    private int UpstreamDropThreshold = 8;                                       //队列下降指数
    private int UpstreamMaxThreshold = 20;                                       //最大积压 2013026 UpstreamRiseThreshold * 2
    /// <summary>
    /// Overwritten by framePerMilliseconds from room data and exposed through getUpstreamInterval.
    /// </summary>
    private float UpstreamInterval = 45.0f;                                        //定频间隔

    /// <summary>
    /// Toggled by the SDK's overstock rise and drop callbacks.
    /// </summary>
    private bool m_bUpstreamOverstock = false;                                   //积压

    //接收线
    private float MaxDownstreamShakeInterval = 360;       //规整后最大接收间隔
    /// <summary>
    /// Computed on the worker thread in runNetSync. It is true when the average gap between
    /// received frames in the current window exceeds MaxDownstreamShakeInterval milliseconds.
    /// </summary>
    private bool m_bDownstreamShaked = false;             //抖动
    /// <summary>
    /// Window start, in milliseconds from GetTimeStamp.
    /// </summary>
    private long m_lStatStartTime = 0;                          //补偿开始时间
    /// <summary>
    /// Incremented for each frame accepted by onSocketRecieveData and reset when runNetSync
    /// restarts the window.
    /// </summary>
    private int m_nDownstreamRecieveCount = 0;                //接收次数

    //操作
    private long DelayTolerate = 350;              //延迟容忍值
    /// <summary>
    /// Half of the last measured hero-frame delta, in milliseconds.
    /// </summary>
    private long m_lDelay = 0;                                //当前时延
    /// <summary>
    /// Extremes of m_lDelay, kept under m_DiagnoseDelayLock and sent by _reportDiagnose.
    /// </summary>
    private long m_lMaxDelay = 0;                             //运行过程中的最大延迟值
    private long m_lMinDelay = 0;                             //运行过程中的最小延迟值
    /// <summary>
    /// True when m_lDelay exceeds DelayTolerate.
    /// </summary>
    private bool m_bNetSlow = false;                          //网络拥堵

    static private object m_UpstreamOverstockLock = new object();              
    static private object m_DownstreamShakedLock = new object();
    static private object m_DelayLock = new object();
    static private object m_DiagnoseDelayLock = new object();
    static private object m_NetSlowLock = new object();
    
    //禁止自己移动参数
    public enum NetworkState
    {
        NetworkState_Excellent = 0,                    //优秀
        NetworkState_Common = 1,                       //良好
        NetworkState_Bad = 2,                          //较差
        NetworkState_No_network = 3,                   //无网络
    };
    NetworkState m_emNetworkState = NetworkState.NetworkState_No_network;

    /// <summary>
    /// Replaced by the room's maxDisplacement value when present. getMaxDisplacement returns it.
    /// </summary>
    private float MaxDisplacement = PlayerEvent.BaseMoveSpeed / 30f * 8f;       //最大位移距离(人物的基础速度10.8 / 30 每帧移动距离 * 8帧)
    /// <summary>
    /// Set from outside through setDisplacementOverLarge.
    /// </summary>
    private bool m_bDisplacementOverLarge = false;                              //短时间内位移过大
    /// <summary>
    /// Extremes passed to setDisplacement, reported after truncation to one decimal.
    /// </summary>
    private float m_fMaxDisplacement = 0f;                                      //最大位移距离
    private float m_fMinDisplacement = 0f;                                      //最小位移距离
    
    //平均网络质量差标志
    private float AverageQualityRate = 0.9f;
    private float WarningAverageQualityRate = 0.5f;
    /// <summary>
    /// Quality window. Each update stores one isStrictNetBad sample, as a millisecond timestamp, in
    /// m_BadList or m_GoodList. Once the total passes MaxDiagnoseCapacity, the oldest sample is
    /// dropped and these flags follow the bad share.
    /// </summary>
    private bool m_bAverageQualityBad = false;
    private bool m_bWarningAverageQualityBad = false;
    int MaxDiagnoseCapacity = 300;
    List<long> m_BadList = new List<long>();
    List<long> m_GoodList = new List<long>();
    /// <summary>
    /// Number of consecutive updates with m_bAverageQualityBad set. Passing
    /// MaxAverageQualityBadCount ends the socket session.
    /// </summary>
    int MaxAverageQualityBadCount = 250;
    int m_nAverageQualityBadCount = 0;
    /// <summary>
    /// Latched once the quality check quits the socket, so sampling stops until clearDiagnoseFlags
    /// runs.
    /// </summary>
    bool m_bDiagnoseQuit = false;
    //*********************网络诊断*********************

    #endregion

	private NetManager()
	{
		// Creates the SDK bridge once. Every other method reaches the bridge under
		// m_gameBrigeLock.
		lock (m_gameBrigeLock) {
			if (m_NetSdkBridge == null) {
				m_NetSdkBridge = new GameNetSDKBridge ();
			}
		}
	}

	//收到sdk的打开回调后，设为true
	void SocketListener.onSocketOpend(string taskLoopName, int reconnectCount) {
		if (Debugger.ifLog) {
			Debugger.Log ("hack---------------------连接服务器成功---------------------");
		}
		// Marks the socket usable and cancels any pending exit. It then clears every diagnostic
		// flag, so a new session's quality is measured from scratch.
		lock (m_openSocketLock) {
			m_bSocketOpenSuc = true;
		}
        m_bOutPlayer = false;
		netState = NetState.E_Connent_Success;

        clearDiagnoseFlags();
	}

	void SocketListener.onSocketClosedBySelf(string taskLoopName) {
		if (Debugger.ifLog) {
			Debugger.Log ("hack---------------------连接服务器ClosedBySelf---------------------");
		}
		Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
		netState = NetState.E_Connent_Close;
		// A self close that follows the quality-check quit is reported as a timeout and forces the
		// player out. Any other self close only stops the session.
		if (Singleton<TempNetData>.Instance.bQuitByAverageQualityBad) {
			NetCloseType = NETClOSETYPE.NETClOSETYPE_Timeout;  //关闭原因 超时
			//断开连接时设置m_bOutPlayer = true 退出游戏
			lock (m_outPlayerLock) {
				m_bOutPlayer = true;
			}
		} 
		if (Debugger.ifLog) {
			Debugger.Log ("quitTaskLoop m_bIsConnectSocekt = false");
		}
		// Stopping the pump and dropping the open flag make runNetSync and onSocketRecieveData
		// ignore the closed loop. Queued socket tasks are then discarded.
		stopUpdateWs ();
		lock (m_openSocketLock) {
			m_bSocketOpenSuc = false;
		}
		clearTaskCache (NetConfig.SocketName);
	}

	void SocketListener.onSocketClosedByPause(string taskLoopName) {
		if (Debugger.ifLog) {
			Debugger.Log ("hack---------------------连接服务器ClosedByPause---------------------");
		}
		// Only re-enables BattleStartNet sending. The connection flags are left as they are here.
		Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
	}

	void SocketListener.onSocketClosedByTimeout(string taskLoopName) {
		if (Debugger.ifLog) {
			Debugger.Log ("hack---------------------连接服务器Timeout---------------------");
		}
		Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
		// Records the timeout for checkNetCloseReason, stops pumping, discards queued socket tasks
		// and asks onUpdate to take the player out.
		netState = NetState.E_Connent_Close;
		NetCloseType = NETClOSETYPE.NETClOSETYPE_Timeout;  //关闭原因 超时
		if (Debugger.ifLog) {
			Debugger.Log ("onSocketClosedByTimeout m_bIsConnectSocekt = false");
		}
		stopUpdateWs ();
		clearTaskCache (NetConfig.SocketName);
        //断开连接时设置m_bOutPlayer = true 退出游戏
        lock (m_outPlayerLock) {
            m_bOutPlayer = true;
        }
	}

	void SocketListener.onSocketClosedByElse(string taskLoopName, string reason) {
		if (Debugger.ifLog) {
			Debugger.Log ("hack---------------------连接服务器ClosedByElse---------------------");
		}
		Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
		netState = NetState.E_Connent_Close;
		// Runs the same sequence as the timeout callback, with the reason recorded as Else.
		NetCloseType = NETClOSETYPE.NETClOSETYPE_Else;  //关闭原因 其他
		if (Debugger.ifLog) {
			Debugger.Log ("onSocketClosedByElse m_bIsConnectSocekt = false");
		}
		stopUpdateWs ();
		clearTaskCache (NetConfig.SocketName);
        //断开连接时设置m_bOutPlayer = true 退出游戏
        lock (m_outPlayerLock) {
            m_bOutPlayer = true;
        }
	}
    
	void SocketListener.onSocketConnectError(string taskLoopName) {
		if (Debugger.ifLog) {
			Debugger.Log("-------OT_WsConnectErrorRST------连接服务器失败---------------------");
		}
		// Takes the same exit path as the other failures, except that BattleStartNet sending is
		// not re-enabled here.
		netState = NetState.E_Connent_Error;
		NetCloseType = NETClOSETYPE.NETClOSETYPE_Error;
		if (Debugger.ifLog) {
			Debugger.Log ("onSocketConnectError m_bIsConnectSocekt = false");
		}
		stopUpdateWs ();
		clearTaskCache (NetConfig.SocketName);
		//断开连接时设置m_bOutPlayer = true 退出游戏
		lock (m_outPlayerLock) {
			m_bOutPlayer = true;
		}
		if (Debugger.ifLog) {
			Debugger.Log( "-------OT_WsConnectErrorRST------连接服务器失败--------------------- end");
		}
	}

	void SocketListener.onSocketConnectCancel(string taskLoopName) {
	}

	void SocketListener.onSocketOverstockRise(string taskLoopName) {
		// Backlog levels come from the thresholds given to setWsThreshold in startConnectNet. Rise
		// sets the upstream overstock flag and drop clears it.
		lock (m_UpstreamOverstockLock) {
			m_bUpstreamOverstock = true;
		}
	}

	void SocketListener.onSocketOverstockDrop(string taskLoopName) {
		lock (m_UpstreamOverstockLock) {
			m_bUpstreamOverstock = false;
		}
	}

	void SocketListener.onSocketOverstockMax(string taskLoopName) {
	}

	bool SocketListener.preSocketTryReconnect(string taskLoopName, string reason, int reconnectCount) {
		// Always lets the SDK reconnect.
		return true;
	}

	void SocketListener.onSocketRecieveData(string taskLoopName, byte[] content, int contentLen, long recvTimestamp) {
		// Frames that arrive before onSocketOpend or after a close are dropped without being
		// counted.
		lock (m_openSocketLock) {
            if (!m_bSocketOpenSuc) {
				return;
			}
		}
		// Counted before the in-game check, so the receive-gap statistic in runNetSync still sees
		// frames after the player has left.
		m_nDownstreamRecieveCount++;
        if(!Singleton<TempNetData>.Instance.isInGame)
        {
            if (Debugger.ifLog) {
                Debugger.Log("已退出游戏，正在等待网络sdk关闭回调，不再处理数据");
            }
            return;
        }
		// Read position shared by every section below. Each parser advances it past what it
		// consumed, so the sections must be checked in this order.
		int contentOffsetIndex = 0;
		netState = NetState.E_Connent_Success;
        // A frame starting with 'D','a' carries hero data when its third byte is 0. Any other
        // third byte clears TempNetData and asks onUpdate to take the player out.
        if (hasBytes (content, contentLen, 0, 3) && content [0] == 'D' && content [1] == 'a') {
            
            if (content [2] == 0) {
                HerosList netData = NetByteClassData.getHerosListNew (content, contentLen, ref contentOffsetIndex);
				// The delta is receive time minus the uplink timestamp carried in the data, and
				// halving it gives the one-way delay. Example: recv 1200 and up 900 give delta 300
				// and delay 150, which is under the default tolerance of 350, so m_bNetSlow is
				// false.
				netData.timestampDelta = recvTimestamp - netData.upTimestamp;
				Singleton<NetDataCache>.Instance.InsertNetData (netData);
				// Locks are taken here in the order NetSlow, then Delay, then DiagnoseDelay. Every
				// other method takes at most one of these locks at a time.
				lock (m_NetSlowLock) {
					lock (m_DelayLock) {
						m_lDelay = netData.timestampDelta / 2;
						
						lock (m_DiagnoseDelayLock) {
							if (m_lDelay > m_lMaxDelay) {
								m_lMaxDelay = m_lDelay;
							}
							if (m_lDelay < m_lMinDelay) {
								m_lMinDelay = m_lDelay;
							}
						}
						
						m_bNetSlow = m_lDelay > DelayTolerate;
					}
				}
			} else {
				Singleton<TempNetData>.Instance.clear();
				lock (m_outPlayerLock) {
					m_bOutPlayer = true;
				}
			}
        }



        // 5V5 limited and qualifying modes use another layout. It has an optional rank section,
        // marked by two bytes and followed by a count byte, and then an optional time-trial
        // section, marked by two bytes and followed by a flag byte.
        if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying) {
			//解析5V5时间赛
			if (contentOffsetIndex < contentLen && contentOffsetIndex >= 0) {
				// hasBytes with 3 makes sure the two marker bytes and the count byte lie inside
				// contentLen before they are read.
				if (hasBytes (content, contentLen, contentOffsetIndex, 3) && content [contentOffsetIndex] == 0x83 && content [contentOffsetIndex + 1] == 0x8c) {
					contentOffsetIndex += 2;
					byte count = content [contentOffsetIndex++];
					Singleton<NetDataCache>.Instance.update5V5RankData (content, ref contentOffsetIndex, count);
				}
				//解析时间赛退出标志
				if (contentOffsetIndex < contentLen && contentOffsetIndex >= 0) {
					if (hasBytes (content, contentLen, contentOffsetIndex, 3) && content [contentOffsetIndex] == 0x84 && content [contentOffsetIndex + 1] == 0x8d) {
						contentOffsetIndex += 2;
						int timeBattleFlag = content [contentOffsetIndex++];
						// A flag of 2 is not logged, but every value is still passed to
						// setTimeTriaEnd.
						if (timeBattleFlag != 2 && Debugger.ifLog) {
							Debugger.Log ("timeBattleFlag:  " + timeBattleFlag);
						}
						Singleton<NetDataCache>.Instance.setTimeTriaEnd (timeBattleFlag);
					}
				}
			}
		} else {
			// Other modes mark the rank section with 's','l' and the time-trial section with
			// 't','m'. Each marker is followed by one byte.
			if (hasBytes (content, contentLen, contentOffsetIndex, 3) && content [contentOffsetIndex] == 's' && content [contentOffsetIndex + 1] == 'l') {
				//解析自定义的排名数据
				contentOffsetIndex += 2;
				byte count = content [contentOffsetIndex++];
				if (Debugger.ifLog) {
					Debugger.Log ("count ::::: " + count);
				}
				Singleton<NetDataCache>.Instance.updateRankData (content, ref contentOffsetIndex, count);
			}

			//解析时间赛
			if (hasBytes (content, contentLen, contentOffsetIndex, 3) && content [contentOffsetIndex] == 't' && content [contentOffsetIndex + 1] == 'm') {
				contentOffsetIndex += 2;
				int timeBattleFlag = content [contentOffsetIndex++];
				Singleton<NetDataCache>.Instance.setTimeTriaEnd (timeBattleFlag);
			}
		}
		
		if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale) {
			// Battle royale frames may carry 's','`' followed by one byte each for
			// EscapeAlivePlayer and EscapeRank, so hasBytes asks for four bytes.
			if (hasBytes (content, contentLen, contentOffsetIndex, 4) && content [contentOffsetIndex] == 's' && content [contentOffsetIndex + 1] == '`') {
				contentOffsetIndex += 2;
				Singleton<TempNetData>.Instance.EscapeAlivePlayer = content [contentOffsetIndex];
				contentOffsetIndex++;
				Singleton<TempNetData>.Instance.EscapeRank = content [contentOffsetIndex];
				contentOffsetIndex++;
			}
		}
    }
    
	/// <summary>
	/// True when count bytes starting at offset lie within both contentLen and the array. Example:
	/// contentLen 10, array length 12, offset 7 and count 3 give available 10, and 7 &lt;= 7, so
	/// bytes 7 to 9 are readable, while offset 8 fails. A null array, or a negative offset or
	/// count, fails.
	/// </summary>
	private static bool hasBytes(byte[] content, int contentLen, int offset, int count) {
		if (content == null || offset < 0 || count < 0) {
			return false;
		}
		int available = Math.Min (contentLen, content.Length);
		return offset <= available - count;
	}

	private enum NETClOSETYPE
	{
		NETClOSETYPE_None = 0,
		NETClOSETYPE_Error = 1,
		NETClOSETYPE_Timeout = 2,
		NETClOSETYPE_Else = 3,
	};
	static private object m_NetCloseTypeLock = new object();
	NETClOSETYPE m_emNetCloseType = NETClOSETYPE.NETClOSETYPE_None;
	/// <summary>
	/// Reading consumes the value: the getter returns the stored reason and resets it to None, so
	/// checkNetCloseReason reports each close once. Socket callbacks write it and onUpdate reads
	/// it, both under m_NetCloseTypeLock.
	/// </summary>
	private NETClOSETYPE NetCloseType {
		get {
			NETClOSETYPE retType = NETClOSETYPE.NETClOSETYPE_None;
			lock (m_NetCloseTypeLock) {
				retType = m_emNetCloseType;
				if (retType != NETClOSETYPE.NETClOSETYPE_None) {
					m_emNetCloseType = NETClOSETYPE.NETClOSETYPE_None;
				}
			}
			return retType;
		}
		
		set {
			lock (m_NetCloseTypeLock) {
				m_emNetCloseType = value;
			}
		}
	}

	~NetManager()
	{
		Debugger.Log("~NetManager");
		// Asks runNetSync to stop on its next pass.
		m_bExitThread = true;
	}

	private void OnApplicationQuit(){
		// Stops the 60-second diagnostic report, asks the worker thread to exit and lets the
		// bridge handle the quit.
		CancelInvoke ("_reportDiagnose");

		if (m_thrWs != null) {
			m_bExitThread = true;
		}

		lock (m_gameBrigeLock) {
			if (m_NetSdkBridge != null) {
				m_NetSdkBridge.onApplicationQuit ();
			}
		}
	}

	private void OnApplicationPause(bool isPause){
		lock (m_gameBrigeLock) {
			if (m_NetSdkBridge != null) {
				m_NetSdkBridge.onApplicationPause (isPause);
			}
		}
		Debugger.Log ("isPause is " + isPause);

		// On pause the socket pump stops, but its previous state is saved. On resume, cached frame
		// data is cleared before the saved state is restored, so frames cached before the pause
		// are dropped.
		lock (m_connectLock) {
			if (isPause) {
				Debugger.Log("OnApplicationPause m_bIsConnectSocekt = false");
				m_bSaveIsConnectSocekt = m_bIsConnectSocekt;
				m_bIsConnectSocekt = false;
			} else {
                Singleton<NetDataCache>.Instance.clearNetData();
				m_bIsConnectSocekt = m_bSaveIsConnectSocekt;
				m_bSaveIsConnectSocekt = false;
			}
		}
		
		onPause (isPause);
	}

	private void onPause(bool isPause) {
		if (isPause) {
			Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_Pause;
		} else {
			Singleton<TempNetData>.Instance.closeType = CloseType.E_Type_None;
		}
	}


	public void stopUpdateWs(){
		// Only halts pumping in runNetSync. It does not quit the SDK loop.
		lock (m_connectLock) {
			if (Debugger.ifLog) {
				Debugger.Log("stopUpdateWs m_bIsConnectSocekt = false");
			}
			m_bIsConnectSocekt = false;
		}
	}

    #region  sdk api

    private void initTaskLoop()
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.start("arrow.io");
				// Also schedules _reportDiagnose every 60 seconds, starting immediately.
				// OnApplicationQuit cancels it.
				InvokeRepeating ("_reportDiagnose", 0, 60.0f);
            }
        }
    }

    private bool isHttpActive(){
        lock (m_gameBrigeLock)
        {
            // Decides, in call, whether pending requests are sent now or held.
            return m_NetSdkBridge.taskloopIsActive(NetConfig.HttpName);
        }
    }

    private void setWsCallBackListener(string strTaskName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.setWsCallBackListener(strTaskName, this);
            }
        }
    }

    private void createTaskLoop(string taskLoopType, string taskLoopName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.createTaskLoop(taskLoopType, taskLoopName);
            }
        }
    }
    
    private void destroyTaskLoop(string taskLoopName){
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.destroyTaskLoop(taskLoopName);
            }
        }
    }
    
    private void runTaskLoop(string taskLoopName){
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.runTaskLoop(taskLoopName);
            }
        }
    }

	public void quitTaskLoop(string taskLoopName){
		// Used by outPlayer and by the quality check in onUpdate to end the socket session.
		Debugger.Log ("quitTaskLoop " + taskLoopName);
		isStart = false;
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.quitTaskLoop(taskLoopName);
            }
        }
    }
    
    private void pauseTaskLoop(string taskLoopName)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.pauseTaskLoop(taskLoopName);
            }
        }
    }

	public void resumeTaskLoop(string taskLoopName){
		lock (m_gameBrigeLock) {
			if (m_NetSdkBridge != null) {
				m_NetSdkBridge.resumeTaskLoop (taskLoopName);
			}
		}
    }

	private string sendHttpTask(int httpReqType, string url, string content, HttpCallback callback, string strTaskLoopName = "")
	{
		// Returns the SDK task id, which becomes the key for handlers, task types and timing. An
		// empty loop name selects the main HTTP loop. If the bridge is missing, an empty string is
		// returned.
		string paraTaskLoopName = strTaskLoopName == string.Empty ? NetConfig.HttpName : strTaskLoopName;

		lock (m_gameBrigeLock)
		{
			if (m_NetSdkBridge != null)
			{
				Debugger.Log("m_NetSdkBridge != null");
				return m_NetSdkBridge.postHttpTask(paraTaskLoopName, httpReqType, url, content, callback);
			}
		}

		Debugger.Log ("m_NetSdkBridge == null");
		return string.Empty;
	}

    private string postImmediateHttpTask(int httpReqType, string url, string content, HttpCallback callback)
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                return m_NetSdkBridge.postImmediateHttpTask(NetConfig.HttpName, httpReqType, url, content, callback);
            }
        }
        return string.Empty;
    }

	public void postWsTask(string content, bool isBinary) {
		// Only queues the message, and the worker thread sends it on its next pass while the
		// socket is connected. Both appends happen under one lock, so the two lists stay the same
		// length.
		lock (m_wsSendContentLock) {
			m_listWsSendContent.Add (content);
			m_listIsBinary.Add (isBinary);
		}
	}

	public void setWsTimeout(string taskLoopName, int connectTimeout, int respTimeout)
	{
		m_NetSdkBridge.setWsTimeout (taskLoopName, connectTimeout, respTimeout);
	}

	public void setWsThreshold(string taskLoopName, int rise, int drop, int max){
		m_NetSdkBridge.setWsThreshold(taskLoopName, rise, drop, max);
	}

	private void setWsUrl(string taskLoopName, string url){
		lock (m_gameBrigeLock) {
			if(m_NetSdkBridge != null)
			{
				m_NetSdkBridge.setWsUrl(taskLoopName, url);
			}
		}
	}

	private void setWsCallBackListener(string taskLoopName, SocketListener listener){
		lock (m_gameBrigeLock) {
			if (m_NetSdkBridge != null) {
				m_NetSdkBridge.setWsCallBackListener (taskLoopName, listener);
			}
		}
	}

    private void updateHttp()
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.updatehttp();
            }
        }
    }

    private void updateWebsocket()
    {
        lock (m_gameBrigeLock)
        {
            if (m_NetSdkBridge != null)
            {
                m_NetSdkBridge.updateweb();
            }
        }
    }

	public void clearTaskCache(string taskLoopName){
		// Drops tasks queued in the named loop. It is used on every socket failure or self close
		// and before each new socket URL is set.
		lock (m_gameBrigeLock) {
			if (m_NetSdkBridge != null) {
				m_NetSdkBridge.clearTaskQueueCache (taskLoopName);
			}
		}
	}

    #endregion

    #region outside api

	public void onStart() {
		// Order matters: the bridge is started before any loop is created, and the thread is
		// started last, so it pumps loops that already exist.
		initTaskLoop ();
		startConnectNet ();
		createWsThread ();
	}

	public void startConnectNet()
	{
		// Creates and runs the main HTTP loop and a second HTTP loop used by reportNetworkDelay.
		// The socket loop is created and given this listener here, but onConnectSocket runs it
		// later, once a URL is known.
		createTaskLoop(NetConfig.HttpTastType, NetConfig.HttpName);
		runTaskLoop(NetConfig.HttpName);

		createTaskLoop(NetConfig.SocketTastType, NetConfig.SocketName);
		setWsCallBackListener(NetConfig.SocketName, this);

		//诊断
		createTaskLoop(NetConfig.HttpTastType, NetConfig.HttpName_2);
		runTaskLoop(NetConfig.HttpName_2);
		// Passes the default rise, drop and max backlog thresholds for the socket loop.
		setWsThreshold(NetConfig.SocketName, UpstreamRiseThreshold, UpstreamDropThreshold, UpstreamMaxThreshold);
	}

	public void postHttpTask(string url, string content,EventHandler handler) {
		Debugger.Log("url is " + url);

		// Sends at once, bypassing the pending map and the task-type record that call uses, so a
		// failure of this request always shows the no-network tip.
		string strKey = sendHttpTask(1, url, content, onHttpCallback);
		RegisterNetCallBack(strKey, handler);
		RegisterHttpStartTime(strKey, url);
	}

	/// <summary>
	/// http回调
	/// </summary>
	/// <param name="resp"> resp.</param>
	private void onHttpCallback(HttpResponse resp)
    {
        // Converts an SDK response into NetData keyed by its task id. On success it decodes the
        // first nContentLen bytes as UTF-8, and on failure it stores the error string. It only
        // queues the result; handlers run later from handleHttpRecvData.
        NetData tempData = new NetData();
        tempData._key = resp.szReqTaskGuid;
		if (Debugger.ifLog) {
			Debugger.Log ("onHttpCallback key is " + tempData._key);
		}
        if (resp.bSuc)
        {
            tempData._isSuccess = true;
            tempData._errorCode = resp.lResultCode;
            string tempDataString = System.Text.Encoding.UTF8.GetString(resp.aContent, 0, resp.nContentLen);
            tempData._data = tempDataString;
        }
        else
        {
            tempData._isSuccess = false;
            tempData._errorCode = resp.lResultCode;
            tempData._data = resp.szErrorStr;
			if (Debugger.ifLog) {
				Debugger.Log ("http error key is " + tempData._key + ", szErrorStr = " + resp.szErrorStr);
			}
        }
		lock (m_httpRecvDataLock) {
			m_listHttpRecvDatas.Add (tempData);
		}
    }

    #endregion

    #region   thread method

	private void createWsThread() {

		Debugger.Log ("NetManager createWsThread");
		// The worker thread runs runNetSync until m_bExitThread is set.
		m_thrWs = new System.Threading.Thread(runNetSync);
		m_thrWs.Start();
	}

	public void onUpdate() {
        // Step order: deliver HTTP results, report a close reason, then finish a pending reconnect
        // and handle a requested exit. Battle updates and quality sampling run only when the
        // socket is open. Each early return skips everything below it for this call.
        if (m_thrWs == null)
        {
            createWsThread();
        }

		handleHttpRecvData ();

		checkNetCloseReason ();
        
		if (m_bNewConnectSocket) {
			checkNewWs ();
			return;
		}
        if (checkOutPlayer())
        {
            return;
        }
        if (!checkWsOpen())
        {
			return;
		}
		if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
			Singleton<BattleManager>.Instance.onUpdate();
            Singleton<BattleManager>.Instance.onEnemysMove();
            Singleton<BattleManager>.Instance.checkLimitedNetOver();
            Singleton<BattleManager>.Instance.updateBattleRankingList(); //游戏内容数据排序
        }

        // Quality sampling adds one timestamp per call to either the bad list or the good list.
        if (!m_bDiagnoseQuit && m_bDiagnoseOpen)
        {
            bool bNetBad = isStrictNetBad();
            if (bNetBad)
            {
                m_BadList.Add(GetTimeStamp());
            }
            else
            {
                m_GoodList.Add(GetTimeStamp());
            }

            // Until the window holds more than MaxDiagnoseCapacity samples, the average is not
            // judged, and the warning flag keeps its last value.
            if (m_BadList.Count + m_GoodList.Count <= MaxDiagnoseCapacity)
            {
                m_bAverageQualityBad = false;
            }
            else
            {
                // Drops one oldest sample. The list whose first timestamp is smaller loses its
                // head, so after removal the window holds exactly MaxDiagnoseCapacity samples.
                if (m_GoodList.Count == 0 && m_BadList.Count != 0)
                {
                    m_BadList.RemoveAt(0);
                }
                else if (m_GoodList.Count != 0 && m_BadList.Count == 0)
                {
                    m_GoodList.RemoveAt(0);
                }
                else if (m_GoodList.Count == 0 && m_BadList.Count == 0)
                {
                    Debugger.Assert(false);
                }
                else if (m_BadList[0] < m_GoodList[0])
                {
                    m_BadList.RemoveAt(0);
                }
                else if (m_BadList[0] > m_GoodList[0])
                {
                    m_GoodList.RemoveAt(0);
                }
                else
                {
                    Debugger.Assert(false);
                }

                if (m_BadList.Count == 0)
                {
                    m_bAverageQualityBad = false;
                }
                else if (m_GoodList.Count == 0)
                {
                    m_bAverageQualityBad = true;
                }
                else
                {
                    // Example with capacity 300: 280 bad and 20 good give 0.933, above both 0.9
                    // and 0.5, so both flags are set. 200 bad give 0.667, which sets only the
                    // warning.
                    float rate = ((float)m_BadList.Count) / ((float)(m_GoodList.Count + m_BadList.Count));
                    m_bAverageQualityBad = rate > AverageQualityRate;
                    m_bWarningAverageQualityBad = rate > WarningAverageQualityRate;
                }
            }

            if (m_bAverageQualityBad)
            {
                // Uses post-increment, so with the default 250 the quit happens on the 252nd
                // consecutive bad update, when 251 > 250. Quitting latches m_bDiagnoseQuit.
                // bQuitByAverageQualityBad makes onSocketClosedBySelf record a timeout and remove
                // the player.
                if ((m_nAverageQualityBadCount++) > MaxAverageQualityBadCount)
                {
                    if (!m_bDiagnoseQuit)
                    {
                        Singleton<TempNetData>.Instance.bQuitByAverageQualityBad = true;
                    }
                    m_bDiagnoseQuit = true;
                    quitTaskLoop(NetConfig.SocketName);
                }
            }
            else
            {
                m_nAverageQualityBadCount = 0;
            }
        }
    }

	private void _reportDiagnose()
	{
		// Runs every 60 seconds from InvokeRepeating and sends nothing unless the socket is open
		// and diagnosis is on. Displacements are truncated to one decimal: 3.47 becomes 34, then
		// 3.4.
		if (Debugger.ifLog) {
			Debugger.Log ("************************** _reportDiagnose");
		}

		lock (m_openSocketLock)
		{
			if (!m_bSocketOpenSuc)
			{
				return;
			}
		}
		
		if (m_bDiagnoseOpen)
		{
			if (Debugger.ifLog) {
				Debugger.Log ("************************** _reportDiagnose    true");
			}
			lock (m_DiagnoseDelayLock) {
				UmengUtils.m_builder.SendMessageByID ("Diagnose_MaxDelay", m_lMaxDelay.ToString ());
				UmengUtils.m_builder.SendMessageByID ("Diagnose_MinDelay", m_lMinDelay.ToString ());
			}
			UmengUtils.m_builder.SendMessageByID ("Diagnose_MaxDis", ((int)(m_fMaxDisplacement * 10.0f) / 10.0f).ToString ());
			UmengUtils.m_builder.SendMessageByID ("Diagnose_MinDis", ((int)(m_fMinDisplacement * 10.0f) / 10.0f).ToString ());
		}
	}

	private void checkNetCloseReason(){
        // Reading NetCloseType clears it, so each recorded close produces one ERROENET event.
        NETClOSETYPE type = NetCloseType;
        if(type != NETClOSETYPE.NETClOSETYPE_None)
        {
            string closeReason = string.Empty;
            switch (type)
            {
            case NETClOSETYPE.NETClOSETYPE_Else:
                closeReason = "Error_Socket_SocketClosedByElse";
                break;
            case NETClOSETYPE.NETClOSETYPE_Error:
                closeReason = "Error_Socket_SocketConnectError";
                break;
            case NETClOSETYPE.NETClOSETYPE_Timeout:
                closeReason = "Error_Socket_SocketClosedByTimeout";
                break;
            default:
                break;
            }
            if(closeReason != string.Empty)
            {
                if (Debugger.ifLog)
                {
                    Debugger.Log("*************" + closeReason);
                }
                UmengUtils.m_builder.SendMessageByID(GAEventType.ERROENET, closeReason);
            }
        }
    }

    private void checkNewWs()
    {
		// Called on each update while a reconnect is pending. It waits until a close or
		// stopUpdateWs has cleared m_bIsConnectSocekt, then starts the new connection and clears
		// the pending flag.
		if (Debugger.ifLog) {
			Debugger.Log ("###***&&&checkNewWs m_bNewConnectSocket == true");
		}

		bool bIsConnectSocekt = true;
		lock (m_connectLock) {
			bIsConnectSocekt = m_bIsConnectSocekt;
		}
		if (!bIsConnectSocekt) {
			onConnectSocket ();
			m_bNewConnectSocket = false;
		}
    }

    private bool checkWsOpen()
    {
        // Returns whether the socket is open. While the game is still pairing, it creates the
        // heroes and reports a successful connection. In a team battle with no UI on the stack, it
        // shows both joysticks.
        bool bSocketOpenSuc = false;
		lock (m_openSocketLock) {
			bSocketOpenSuc = m_bSocketOpenSuc;
		}
		if (bSocketOpenSuc) {
			if (Singleton<TempNetData> .Instance.gameState == GameState.E_Game_Paring) {
                QualifyingNetManager.Instance.DebugLog("onConnectSocket", "checkWsOpen");
				Singleton<BattleManager>.Instance.onCreateHeros ();
				UpCheckProcess(true);
			} else if (Singleton<GameValues>.Instance.TeamBattle && UIManager.GetStackTopUIType() == UIType.UI_Null) {
				Singleton<GameValues>.Instance.showArrowJoy (true);
				Singleton<GameValues>.Instance.showMoveJoy(true);
			}
		}
        return bSocketOpenSuc;
    }

    private bool checkOutPlayer()
    {
        // Returns true while an exit is pending, which stops onUpdate for that call. Team battles
        // and 5V5 or qualifying matches get a dialog, and other modes leave at once through
        // outPlayer.
        bool bRet = false;
        lock (m_outPlayerLock)
        {
            bRet = m_bOutPlayer;
        }
        if (bRet)
        {
			if (Singleton<GameValues>.Instance.TeamBattle) {
				outPlayerByTeamBattle ();
			} else if (Singleton<GameValues>.Instance.Team5V5Battle || GameLogic.ModeManager.getModeType() == EModeType.eQualifying) {
				outPlayerBy5V5Battle ();
            } else 
            {
				UpCheckProcess(false);
                outPlayer();
            }
        }
        return bRet;
    }
    private void outPlayerByTeamBattle()
    {
		// Only one dialog is shown: while any UI is on the stack nothing is created, and
		// m_bOutPlayer stays set until a button is pressed.
		if (UIManager.GetStackTopUIType() != UIType.UI_Null)
		{
			return;
		}
        
        UIClass teamTips = UIManager.CreateUI (UIType.UI_TeamSelectTips);
		if (teamTips != null) {
			TeamTipsSelected teamTipsSelected = teamTips.obj.GetComponent<TeamTipsSelected> ();
			if (teamTipsSelected) {
				teamTipsSelected.setTips (4); //房间已关闭
				teamTipsSelected.setButtonCallback (delegate(int mode, int button) {
					// Continue pops the dialog, reruns the socket loop and marks it connected so
					// runNetSync pumps it again. Exit hides the joysticks and leaves through
					// outPlayer.
					m_bOutPlayer = false;
					if (button == 1) { //继续访问
						UIManager.PopUI ();
						runTaskLoop (NetConfig.SocketName);
						Debugger.Log ("m_bOutPlayer   runTaskLoop   12333  ");
						m_bIsConnectSocekt = true;
					} else if (button == 0){ //退出
						Singleton<GameValues>.Instance.showArrowJoy (false);
                        Singleton<GameValues>.Instance.showMoveJoy(false);
						UIManager.PopUI ();
						UpCheckProcess(false);
						outPlayer ();
						Singleton<GameValues>.Instance.TeamBattle = false;
					}
				});
			}
		}
    }
        
	private void outPlayerBy5V5Battle(){
		// Shows the 5V5 return dialog and clears the exit flag at once. returnGameMethon and
		// returnLoginMethon provide the same continue and exit paths as the team-battle buttons.
		if (UIManager.GetStackTopUIType() != UIType.UI_Null) {
			return;
		}
		UIManager.CreateUI (UIType.UI_Team5V5Return);
		m_bOutPlayer = false;
	}

	/// <summary>
	/// 处理http异步收到的数据，逐个模拟websocket异步回调
	/// </summary>
    private void handleHttpRecvData()
    {
        // Copies and clears the shared list under the lock, then runs the handlers outside it, so
        // onHttpCallback is blocked only during the copy.
        List<NetData> tempHttpRecvDatas = new List<NetData>();
		lock (m_httpRecvDataLock) {
			foreach (NetData data in m_listHttpRecvDatas) {
				tempHttpRecvDatas.Add (data);
			}
			m_listHttpRecvDatas.Clear ();
		}

		foreach (NetData data in tempHttpRecvDatas) {

			#region 当http回调错误时有...的字符后会卡死

			// Non-JSON bodies are replaced by an empty object and treated as failures, so handlers
			// always receive a JSON string.
			bool _isJson = JsonCheck.IsJson (data._data);
			
			if (!_isJson) {
				if (Debugger.ifLog) {
					Debug.Log ("************返回数据不是json + " + data._data);
				}
				data._data = "{}";
				data._isSuccess = false;
			}

			#endregion


			// Failures of the listed background request types go to their handler with no tip, and
			// their type entry is removed. Other failures show the no-network tip unless the
			// request was UpdateTips2, and their handler still runs.
			if (!data._isSuccess) {
				if (m_mapTaskTypes != null && m_mapTaskTypes.ContainsKey (data._key)) {
					if (m_mapTaskTypes [data._key] == NetConfig.HttpTaskType.HttpTaskType_SENDUSER_ALIVE || 
						m_mapTaskTypes [data._key] == NetConfig.HttpTaskType.HttpTaskType_MESSAGE_LIST ||
						m_mapTaskTypes [data._key] == NetConfig.HttpTaskType.HttpTaskType_Marquee ||
						m_mapTaskTypes [data._key] == NetConfig.HttpTaskType.HttpTaskType_Report_Http ||
						m_mapTaskTypes [data._key] == NetConfig.HttpTaskType.HttpTaskType_Report_Websocket) {
						InvokeNetMsg (data);
						m_mapTaskTypes.Remove (data._key);
						continue;
					}
				}
				
				if (!m_mapTaskTypes.ContainsKey (data._key) || m_mapTaskTypes [data._key] != NetConfig.HttpTaskType.HttpTaskType_UpdateTips2) {
					TipsManager.Instance.showTipOnce (LanguageManager.Instance.getLanguageByTID ("no_network_connection"), 
					                                  new Vector3 (0, GameConfigs.height / 10 * 2), false);
				}
			}

			if (Debugger.ifLog) {
				Debug.Log ("netlog : http recv data is " + data._data + " recv key is " + data._key + " isSuccess is " + data._isSuccess);
			}
			InvokeNetMsg (data);
		}
    }

	/// <summary>
	/// 线程
	/// </summary>
    private void runNetSync()
    {
        // Loops with a 1 ms sleep. HTTP is pumped on every pass, while websocket sending, updating
        // and the receive-gap check run only while m_bIsConnectSocekt is true.
        while (true)
		{
			if (m_bExitThread) {
				m_bExitThread = false;
				return;
			}

			System.Threading.Thread.Sleep(1);

			updateHttp();

			if (!m_bIsConnectSocekt) {
				continue;
			}
			sendWsTask ();
			updateWebsocket();

			// Receive-gap check: the average milliseconds per received frame since the window
			// start is compared with MaxDownstreamShakeInterval, and with no frames the whole
			// elapsed time is used. Example: 400 ms with no frames is a shake, while 500 ms with
			// two frames gives 250, which is not.
			lock (m_DownstreamShakedLock) {
				long iCurTimeStamp = GetTimeStamp();
				long iInterval = iCurTimeStamp - m_lStatStartTime;
				bool bDownstreamShake = false;
				if (m_nDownstreamRecieveCount == 0)
				{
					bDownstreamShake = iInterval > MaxDownstreamShakeInterval;
				}
				else
				{
					bDownstreamShake = ((float)iInterval / (float)m_nDownstreamRecieveCount) > MaxDownstreamShakeInterval;
				}
				
				// With MaxDownstreamShakeRecieveCount at 1, any received frame restarts the
				// window, and so does a change of state. Each verdict therefore covers only the
				// time since the last frame or change.
				if (m_bDownstreamShaked != bDownstreamShake || m_nDownstreamRecieveCount >= MaxDownstreamShakeRecieveCount)
				{
					m_lStatStartTime = GetTimeStamp();
					m_nDownstreamRecieveCount = 0;
					m_bDownstreamShaked = bDownstreamShake;
				}
			}
		}
    }

	public bool isAverageQualityBad()
	{
		// Every diagnostic getter reports false while diagnosis is off, whatever the stored flags
		// hold.
		if (m_bDiagnoseOpen)
		{
			return m_bAverageQualityBad;
		}
		return false;
	}

	public bool isWarningAverageQualityBad()
	{
		if (m_bDiagnoseOpen)
		{
			return m_bWarningAverageQualityBad;
		}
		return false;
	}

	private void _clearAverageQualityFlags()
	{
        m_bAverageQualityBad = false;
        m_bWarningAverageQualityBad = false;
        m_BadList.Clear();
        m_GoodList.Clear();
        m_nAverageQualityBadCount = 0;
        // Clearing this lets onUpdate sample again after a quality quit.
        m_bDiagnoseQuit = false;
	}

	public bool isNetSlow()
	{
		lock (m_NetSlowLock) {
			if (m_bDiagnoseOpen) {
				return m_bNetSlow;
			}
			return false;
		}
	}

	public long getDelay()
	{
		lock(m_DelayLock)
		{
			return m_lDelay;
		}
	}

	//设置最大最小位移
	public void setDisplacement(float displacement)
	{
		// Keeps running extremes. Both start at zero, so the minimum moves only for negative
		// values and the maximum only for positive ones.
		if (displacement > m_fMaxDisplacement)
		{
			m_fMaxDisplacement = displacement;
		}
		if (displacement < m_fMinDisplacement)
		{
			m_fMinDisplacement = displacement;
		}
	}

	//设置短时间内位移过大标志为true
	public void setDisplacementOverLarge(bool bOver)
	{
		m_bDisplacementOverLarge = bOver;
	}

	public bool isDisplacementOverLarge()
	{
		if (m_bDiagnoseOpen)
		{
			return m_bDisplacementOverLarge;
		}
		return false;
	}

	public float getMaxDisplacement()
	{
		return MaxDisplacement;
	}

	public bool isUpstreamOverstock()
	{
		lock (m_UpstreamOverstockLock) {
			if (m_bDiagnoseOpen) {
				return m_bUpstreamOverstock;
			}
			return false;
		}
	}

	public float getUpstreamInterval()
	{
		return UpstreamInterval;
	}

	public bool isDownstreamShake()
	{
		lock (m_DownstreamShakedLock) {
			if (m_bDiagnoseOpen) {
				return m_bDownstreamShaked;
			}
			return false;
		}
	}

	private void _clearDownstreamShakeFlags()
	{
		lock (m_DownstreamShakedLock) {
			m_bDownstreamShaked = false;
		}
		// Restarts the receive window at the current time with no frames counted.
		m_lStatStartTime = GetTimeStamp();
		m_nDownstreamRecieveCount = 0;
	}

	private void _clearUpstreamOverstockFlags()
	{
		lock (m_UpstreamOverstockLock) {
			m_bUpstreamOverstock = false;
		}
	}

	private void _clearNetSlowFlags()
	{
		lock (m_NetSlowLock) {
			m_bNetSlow = false;
		}
	}

	private void _clearDisplacementOverLargeFlags()
	{
		m_bDisplacementOverLarge = false;
	}

	public void clearDiagnoseFlags()
	{
		// Called from onSocketOpend. It resets every diagnostic measure and the TempNetData quit
		// marker, so a new session starts unmarked.
		_clearDownstreamShakeFlags();
		_clearUpstreamOverstockFlags();
		_clearNetSlowFlags();
		_clearDisplacementOverLargeFlags();
		_clearAverageQualityFlags ();
        Singleton<TempNetData>.Instance.bQuitByAverageQualityBad = false;
	}

	public bool isStrictNetBad()
	{
		if (m_bDiagnoseOpen)
		{
			// The strict test counts delay, upstream backlog, receive gaps and displacement, while
			// isLessStrictNetBad counts only delay and displacement. onUpdate samples the strict
			// test.
			return isNetSlow() || isUpstreamOverstock() || isDownstreamShake() || isDisplacementOverLarge();
		}
		return false;
	}

	public bool isLessStrictNetBad()
	{
		if (m_bDiagnoseOpen)
		{
			return isNetSlow() || isDisplacementOverLarge();
		}
		return false;
	}

	public bool isDiagnoseOpen()
	{
		return m_bDiagnoseOpen;
	}

	public int getMaxDiagnoseCapacity()
	{
		return MaxDiagnoseCapacity;
	}

    public long GetTimeStamp()
    {
        // Milliseconds since the Unix epoch in UTC. All diagnosis windows use it.
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds);
    }

	void sendWsTask()
	{
		// Drains both queues under one lock, then posts each message under the bridge lock in
		// queue order. A missing binary flag defaults to text.
		List<string> tempWsSendContents = new List<string>();
		List<bool> tempIsBinarys = new List<bool>();
		lock (m_wsSendContentLock) {
			foreach (string content in m_listWsSendContent) {
				tempWsSendContents.Add(content);
			}
			m_listWsSendContent.Clear();
			foreach (bool isBinary in m_listIsBinary) {
				tempIsBinarys.Add(isBinary);
			}
			m_listIsBinary.Clear();
		}
		
		for (int i = 0; i < tempWsSendContents.Count; i++) {
			lock (m_gameBrigeLock) {
				if (m_NetSdkBridge != null) {
					string content = tempWsSendContents[i];
					bool isBinary = i >= tempIsBinarys.Count ? false : tempIsBinarys [i];
					m_NetSdkBridge.postWsTask (NetConfig.SocketName, content, isBinary);
				}
			}
		}
    }

	private void UpCheckProcess(bool isSuccess)
	{
		// Reports connect success or failure only while the game is pairing; other states are
		// ignored.
		if (Singleton<TempNetData> .Instance.gameState != GameState.E_Game_Paring) {
			return;
		}
		string connectSocketSuccess = "connect_socket__";
		if (isSuccess) {
			connectSocketSuccess += "success";
		} else {
			connectSocketSuccess += "fail";
		}
		if (Debugger.ifLog) {
			Debugger.Log ("ChHECKPROCESS----------  " + connectSocketSuccess);
		}
		UmengUtils.m_builder.SendMessageByID (GAEventType.ChHECKPROCESS, connectSocketSuccess);
	}
#endregion

    #region recv data handle

    public void RegisterNetCallBack(string keyName, EventHandler handler)
    {
        // The first handler registered for a key wins, and later ones are ignored.
        if (!m_mapCallbacks.ContainsKey(keyName))
        {
            m_mapCallbacks.Add(keyName, handler);
        }
    }
    public void RemoveRegisterNet(string keyName)
    {
        if (m_mapCallbacks != null && m_mapCallbacks.ContainsKey(keyName))
        {
            m_mapCallbacks.Remove(keyName);
        }
    }
	
	public void RegisterHttpStartTime(string keyName, string url)
	{

		// Start time and URL are recorded once per key. RemoveRegisterHttpTime drops both.
		if (!httpRequestTime.ContainsKey(keyName))
		{
			httpRequestTime.Add(keyName, NetUtil.GetTimeStamp());
		}
		if (!m_dicHttpUrls.ContainsKey(keyName))
		{
			m_dicHttpUrls.Add(keyName, url);
		}
	}

	public void RemoveRegisterHttpTime(string keyName){
		if (httpRequestTime.ContainsKey (keyName)) {
			httpRequestTime.Remove(keyName);
		}
		if (m_dicHttpUrls.ContainsKey(keyName))
		{
			m_dicHttpUrls.Remove(keyName);
		}
	}

    private bool InvokeNetMsg(NetData netData)
    {
		if (Debugger.ifLog){
			Debug.Log("m_mapCallbacks != null is " + (m_mapCallbacks != null));
			Debug.Log ("m_mapCallbacks.ContainsKey(netData._key) is " + (m_mapCallbacks.ContainsKey(netData._key)) + " key is " + netData._key +
			           " data is " + netData._data);
		}

        // Runs the handler for the response's task id once and then removes it, so a repeat result
        // with the same id finds nothing. A null handler is removed without being called. The
        // return value is always false.
        if (m_mapCallbacks != null && m_mapCallbacks.ContainsKey(netData._key)) {
            if (m_mapCallbacks[netData._key] != null) {
                m_mapCallbacks[netData._key](netData);
            }
            RemoveRegisterNet(netData._key);
        }
        return false;
	}
    #endregion
        
    public void onConnectSocket()
	{
        // Starts a socket session from the pairing data. It reads the room's URL and tuning
        // values, resets battle state, then sets the socket URL and runs the loop. A call made
        // while a session is still marked connected only sets m_bNewConnectSocket, so onUpdate
        // retries after the old session stops.
        Singleton<NetDataCache>.Instance.clearNetData();
		GameLogic.UIRootController.checkWifiNodePos();
        QualifyingNetManager.Instance.DebugLog("m_bIsConnectSocekt", m_bIsConnectSocekt.ToString());
        QualifyingNetManager.Instance.DebugLog("m_bNewConnectSocket", m_bNewConnectSocket.ToString());

		lock(m_connectLock)
		{
			if (m_bIsConnectSocekt) {
				m_bNewConnectSocket = true;
				return;
			} else {
				m_bIsConnectSocekt = true;
			}
		}

        if (GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
        {
            Singleton<QualifyingDataManager>.Instance.CurClientStatus = QualifyingClientStatus.LOADING;
            Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
            QualifyingNetManager.Instance.DebugLog("onConnectSocket", "QualifyingClientStatus.LOADING");
        }

		LitJson.JsonData pairData = Singleton<TempNetData>.Instance.pairJsonData;
		LitJson.JsonData roomData = null;
		// Without pairing data the attempt is abandoned: a tip is shown, the start UI is opened if
		// the stack is empty, and the connect flag is cleared.
		if (pairData != null && ((IDictionary)pairData).Contains ("data")) {
			roomData = pairData ["data"];
			
			if (roomData != null) {
				if (((IDictionary)roomData).Contains ("roomOpenTime")) {
					string TimeStr = roomData ["roomOpenTime"].ToString ();
					if (TimeStr != string.Empty) {
						UITimeController.TIME = int.Parse (TimeStr);
						if (Debugger.ifLog){
							Debugger.Log ("UITimeController.TIME" + UITimeController.TIME);
						}
					}
				}
				
				if (((IDictionary)roomData).Contains ("gameStartTime")) {
					string TimeStr = roomData ["gameStartTime"].ToString ();
					Singleton<TempNetData>.Instance.BattleRoyaleStartTime = long.Parse (TimeStr);
				}
			}
				
		} else {
            if (Debugger.ifLog)
            {
                Debugger.Log("data url is null");
            }
			TipsManager.Instance.showTipOnce (LanguageManager.Instance.getLanguageByTID ("no_network_connection"),
													  new Vector3 (0, GameConfigs.height / 10 * 2), true);
			if (UIManager.GetStackTopUIType () == UIType.UI_Null) {
				UIManager.CreateUI (UIType.UI_Start);
			}
			UIManager.showLoading (false);
			lock (m_connectLock) {
				m_bIsConnectSocekt = false;
			}
			return;
		}
        QualifyingNetManager.Instance.DebugLog("onConnectSocket", "11111111111");
        
		if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying) {

			// Seconds since the epoch, measured in local time. Ticks are units of 1e-7 s, so
			// dropping the last seven digits gives seconds. Example: 12345670000000 ticks become
			// 1234567.
			DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1));
			DateTime time = System.DateTime.Parse (System.DateTime.Now.ToString ());
			TimeSpan et = time.Subtract (startTime);
			string lt = et.Ticks.ToString ();
			lt = lt.Substring (0, lt.Length - 7);
            
			Singleton<NativeDataManager>.Instance.set5V5StartGameTime (long.Parse (lt));
			Singleton<TempNetData>.Instance.blueAllKills = 0;
			Singleton<TempNetData>.Instance.redAllKills = 0;
		}

        //5v5的时候一进来现将时间赛置为初始状态
        Singleton<NetDataCache>.Instance.setTimeTriaEnd(-1);
        QualifyingNetManager.Instance.DebugLog("onConnectSocket", "22222222222222");
		// If BattleManager cannot initialise, game values are cleared and the connect flag is
		// released, so a later call can start again.
		if (!Singleton<BattleManager>.Instance.initData())
        {
			UIManager.showLoading (false);
			TipsManager.Instance.showTipOnce (LanguageManager.Instance.getLanguageByTID ("no_network_connection"),
			                                  new Vector3 (0, GameConfigs.height / 10 * 2), true);
			if (Debugger.ifLog) {
				Debugger.Log("BattleManager.Instance.initData fail");
			}
			Singleton<GameValues>.Instance.clear(true);
			lock (m_connectLock) {
				m_bIsConnectSocekt = false;
            }
			return;
		}
        QualifyingNetManager.Instance.DebugLog("onConnectSocket", "3333333333333");
		
		string socketUrl = string.Empty;
		string checkSocketUrl = string.Empty;
		// Room data may replace the socket base URL. The final URL is the base, the room id and
		// the entity id joined by slashes.
		if (roomData != null && ((IDictionary)roomData).Contains ("websocketUrl")) {
			if (GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
			{
				UIManager.showLoading(false);
			}
			NetConfig.SocketUrl = roomData ["websocketUrl"].ToString ();
			socketUrl = NetConfig.SocketUrl + "/" + Singleton<TempNetData>.Instance.roomId + "/" + Singleton<TempNetData>.Instance.entityId;
		}
		else {
			socketUrl = NetConfig.SocketUrl + "/" + Singleton<TempNetData>.Instance.roomId + "/" + Singleton<TempNetData>.Instance.entityId;
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("networkCheckUrl")) {
			
			checkSocketUrl = roomData ["networkCheckUrl"].ToString ();
		}
		
		// Each tuning value overrides its field only when its key is present. A value that does
		// not parse throws out of onConnectSocket.
		if (roomData != null && ((IDictionary)roomData).Contains ("framePerMilliseconds")) {
			UpstreamInterval = float.Parse (roomData ["framePerMilliseconds"].ToString ());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("upstreamRiseThreshold")) {
			UpstreamRiseThreshold = int.Parse (roomData ["upstreamRiseThreshold"].ToString ());
			// The backlog maximum follows the rise value: rise 12 sets max 24.
			UpstreamMaxThreshold = UpstreamRiseThreshold * 2;
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("upstreamDropThreshold")) {
			UpstreamDropThreshold = int.Parse (roomData ["upstreamDropThreshold"].ToString ());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("maxDownstreamShakeInterval")) {
			MaxDownstreamShakeInterval = float.Parse (roomData ["maxDownstreamShakeInterval"].ToString ());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("delayTolerate")) {
            DelayTolerate = long.Parse(roomData["delayTolerate"].ToString());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("maxDisplacement")) {
			MaxDisplacement = float.Parse (roomData ["maxDisplacement"].ToString ());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("warningAverageQualityRate")) {
			WarningAverageQualityRate = float.Parse(roomData["warningAverageQualityRate"].ToString());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("averageQualityRate")) {
			AverageQualityRate = float.Parse(roomData["averageQualityRate"].ToString());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("maxDiagnoseCapacity")) {
			MaxDiagnoseCapacity = int.Parse(roomData["maxDiagnoseCapacity"].ToString());
		}
		
		if (roomData != null && ((IDictionary)roomData).Contains ("diagnoseOpen")) {
			// Diagnosis is on only for a positive diagnoseOpen. Without that key it is turned off
			// for this session.
			m_bDiagnoseOpen = int.Parse (roomData ["diagnoseOpen"].ToString ()) > 0;
		} else {
			m_bDiagnoseOpen = false;
		}
        QualifyingNetManager.Instance.DebugLog("onConnectSocket", "44444444444444");
		
		if (socketUrl != string.Empty) {
			// Queued socket tasks from an earlier session are dropped before the new URL is set
			// and the loop is run. checkNetState then starts its 3-second refresh.
			clearTaskCache (NetConfig.SocketName);
			setWsUrl (NetConfig.SocketName, socketUrl);
			runTaskLoop (NetConfig.SocketName);
            
			checkNetState();
		} else {
			lock(m_connectLock)
			{
				m_bIsConnectSocekt = false;
			}
		}
        QualifyingNetManager.Instance.DebugLog("onConnectSocket", "55555555555555555555");

		GameLogic.UIRootController.startCommonBattleOnline();
        
		if (Debugger.ifLog) {
			Debug.Log ("Socket URL===================" + socketUrl);
		}
	}
    
	public void checkNetState(){

		// Reschedules itself every 3 seconds with Invoke until cancelCheckNetState is called. Each
		// call passes the current one-way delay to updateWifiNetState.
		long timeOffset = getDelay();
		GameLogic.UIRootController.updateWifiNetState (timeOffset);
        
		if (Debugger.ifLog) {
			Debugger.Log ("offsetTime: " + timeOffset);
		}

		Invoke ("checkNetState", 3);
	}

	public void cancelCheckNetState(){
		CancelInvoke("checkNetState");
	}

	public void getHttpSize()
	{
		int httpQueueSize = 0;
		lock (m_gameBrigeLock) {
			if (m_NetSdkBridge != null) {
				m_NetSdkBridge.getTaskLoopQueueSize (NetConfig.HttpName, out httpQueueSize);
			}
		}
		// Logs the main HTTP queue length only when more than 3 tasks are waiting.
		if (httpQueueSize > 3) {
			TestManager.Instance.showLog ("queueSize :" + httpQueueSize);
		}


	}

    public void outPlayer()
	{
		// Leaves the match: shows the no-network tip, resets and pauses game values, returns to
		// the start UI, quits the socket loop and clears the open and exit flags. Clearing
		// m_bOutPlayer last stops checkOutPlayer from repeating the exit.
		TipsManager.Instance.showTipOnce (LanguageManager.Instance.getLanguageByTID ("no_network_connection"), 
		                                  new Vector3 (0, GameConfigs.height / 10 * 2), true);
		if (Debugger.ifLog){
			Debugger.Log("netmanager quit player dead outPlayer");
		}
		Singleton<GameValues>.Instance.resetAndPause (true, true);
		UIManager.PopAll();
		UIManager.CreateUI(UIType.UI_Start);
		UIManager.showLoading(false);
		Singleton<BattleStartNet>.Instance.isCanSendMsg = true;
		Singleton<TempNetData>.Instance.receiveNetDataTime = 0;
		isStart = false;
		quitTaskLoop (NetConfig.SocketName);

		//玩家退出游戏时关闭UIbutton
		Singleton<GameValues>.Instance.showArrowJoy (false);
        Singleton<GameValues>.Instance.showMoveJoy(false);

		lock (m_openSocketLock) {
			m_bSocketOpenSuc = false;
		}

        lock (m_outPlayerLock)
        {
            m_bOutPlayer = false;
        }
    }

	/// <summary>
	/// http请求
	/// </summary>
	/// <returns>The http request.</returns>
	/// <param name="param">Parameter.</param>
    public string call(NetConfig.HttpTaskType type,JsonObject param,string content, EventHandler handler)
    {
		if (Debugger.ifLog) {
			Debugger.Log ("http type is " + type.ToString ());
		}
    	string url = string.Empty;
    	StringBuilder urlStringBuilder = null;
        // The base URL depends on the type: message-server paths for message list, alive, invite
        // and marquee, and the main server otherwise. The JSON and getHttpTail are then appended.
        // With a null param nothing is queued and an empty URL is returned.
        if (param != null)
        {
            switch (type)
            {
            case NetConfig.HttpTaskType.HttpTaskType_MESSAGE_LIST:        //获取消息列表
                urlStringBuilder = new StringBuilder(NetConfig.messageServerHttpUrl).Append("/msg-down/operation?content=");
                break;
            case NetConfig.HttpTaskType.HttpTaskType_SENDUSER_ALIVE:        //发送玩家存活通知
            case NetConfig.HttpTaskType.HttpTaskType_SENDINVITEMATE:        //邀请好友(不管是否超时，都要告诉服务器)
                urlStringBuilder = new StringBuilder(NetConfig.messageServerHttpUrl).Append("/msg-up/operation?content=");
                break;
            case NetConfig.HttpTaskType.HttpTaskType_Marquee:        //走马灯
                urlStringBuilder = new StringBuilder(NetConfig.messageServerHttpUrl).Append("/gamep?content=");
                break;
            default:
                urlStringBuilder = new StringBuilder(NetConfig.HttpUrl).Append("/arrow/operation?content=");
                break;
            }

            urlStringBuilder.Append(param.getJsonString());
            urlStringBuilder.Append(getHttpTail(type));
            url = urlStringBuilder.ToString();

            // Pending requests are keyed by URL. While the HTTP loop is inactive they wait here,
            // and the next call made while it is active flushes all of them. The same URL made
            // again while pending replaces the pending entry.
            m_mapHttpSendDatas[url] = handler;
            m_mapHttpSendInfos[url] = new KeyValuePair<NetConfig.HttpTaskType, string>(type, content);

            if (isHttpActive())
            {
                foreach (KeyValuePair<string, EventHandler> pair in m_mapHttpSendDatas)
                {
                    KeyValuePair<NetConfig.HttpTaskType, string> info = m_mapHttpSendInfos[pair.Key];
					string key =  sendHttpTask(1, pair.Key, info.Value, onHttpCallback);
                    m_mapTaskTypes.Add(key, info.Key);
                    RegisterNetCallBack(key, pair.Value);
					// Report requests are not timed.
					if (info.Key != NetConfig.HttpTaskType.HttpTaskType_Report_Http && info.Key != NetConfig.HttpTaskType.HttpTaskType_Report_Websocket) {
						RegisterHttpStartTime(key, pair.Key);
					}
                }
                m_mapHttpSendDatas.Clear();
                m_mapHttpSendInfos.Clear();
            }
        }
		if (Debugger.ifLog) {
			Debug.Log ("netlog : http url is " + url );
		}

		return url;
    }

    /// <summary>
    /// http请求
    /// </summary>
    /// <returns>The http request.</returns>
    /// <param name="param">Parameter.</param>
    public string call(NetConfig.HttpTaskType type, Serialize param, EventHandler handler)
    {
		if (Debugger.ifLog) {
			Debugger.Log ("http type is " + type.ToString ());
		}

        string url = string.Empty;
        if (param != null)
        {
            // Always uses the main server path. Unlike the JSON overload, a URL that is already
            // pending keeps its first handler, and the call returns without sending anything.
            url = (new StringBuilder(NetConfig.HttpUrl).Append("/arrow/operation?content=")).Append(param.encode()).Append(getHttpTail(type)).ToString();
            if (!m_mapHttpSendDatas.ContainsKey(url))
            {
                m_mapHttpSendDatas.Add(url, handler);
                m_mapHttpSendInfos[url] = new KeyValuePair<NetConfig.HttpTaskType, string>(type, string.Empty);
            }
            else
            {
                return url;
            }

            if (isHttpActive()) {
                foreach (KeyValuePair<string, EventHandler> pair in m_mapHttpSendDatas)
                {
                    KeyValuePair<NetConfig.HttpTaskType, string> info = m_mapHttpSendInfos[pair.Key];
                    string key = sendHttpTask(1, pair.Key, info.Value, onHttpCallback);
                    if (Debugger.ifLog) {
						Debug.Log("netlog : send http key is " + key);
					}
                    m_mapTaskTypes.Add(key, info.Key);
                    RegisterNetCallBack(key, pair.Value);
					RegisterHttpStartTime(key, pair.Key);
                }
                m_mapHttpSendDatas.Clear();
                m_mapHttpSendInfos.Clear();
            }
        }
		if (Debugger.ifLog) {
			Debugger.Log ("netlog : http url is " + url);
		}
        return url;
    }

	#region MD5加密

	private string key = "REPLACE_WITH_SIGN_KEY";
	/// <summary>
	/// MD5的32位加密 大写
	/// </summary>
	public static String MD5Encrypt32(String password) { 
		String rtStr = password; 
		String s = String.Empty; 
		// Hashes the UTF-8 bytes of the input and appends each hash byte in uppercase hex through
		// ToString with the X format.
		System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create(); 
		
		Byte[] b = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(rtStr)); 
		for (int i = 0; i < b.Length; i++) { 
			s += b[i].ToString("X"); 
		} 
		return s; 
	} 
	#endregion

	public string reportNetworkDelay(NetConfig.HttpTaskType type, int reportType, string param)
	{
		// Signs with the MD5 of the key field and builds a report URL with the device id and a
		// fixed version. It posts the param in the body on the second HTTP loop rather than the
		// main one. Registering a null handler means the result is consumed without a call.
		string sign = MD5Encrypt32 (key);
		string url = new StringBuilder (NetConfig.ReportUrl).Append ("/arrowAgent/report?appId=arrow&protocolVer=").Append (reportType)
			.Append ("&hardid=").Append (DeviceHelper.getDeviceId ()).Append ("&version=").Append (1.0).Append ("&sign=").Append (sign).ToString ();
		string content = new StringBuilder ("content=").Append (param).Append (getHttpTail (type)).ToString ();

		string taskKey = sendHttpTask (1, url, content, onHttpCallback, NetConfig.HttpName_2);

		if (Debugger.ifLog) {
			Debug.Log ("netlog : url : " + url);
			Debug.Log ("netlog : content : " + content);
			Debug.Log ("netlog : send http key is " + taskKey);
		}

		m_mapTaskTypes.Add(taskKey, type);
		RegisterNetCallBack(taskKey, null);
        RegisterHttpStartTime(taskKey, url);

		return url;
	}

	private string getHttpTail(NetConfig.HttpTaskType type)
	{
		string strHttpTail = string.Empty;
		// Adds the numeric request type, protocol version, user id and checkout value to every
		// request.
		strHttpTail = string.Format("&key={0}&protocolVer={1}&user={2}&checkout={3}", (int)type, NetConfig.httpProtocolVer, Singleton<UserDataManager>.Instance.UserId, NetConfig.checkout);
		return strHttpTail;
	}
	
	public void networkChect(string delayServerUrl, string reportServerUrl, string reportToken)
	{
		m_NetSdkBridge.networkChect (delayServerUrl, reportServerUrl, reportToken);
	}
	
	public string getVersionName()
	{
		return m_NetSdkBridge.getVersionName();
	}
	
	public string getVersionCode()
	{
		return m_NetSdkBridge.getVersionCode();
	}

	// 5V5断开连接之后的回调继续游戏
	public void returnGameMethon(){
		// Rejoin path after a 5V5 disconnect: pops the dialog, reruns the socket loop and marks it
		// connected.
		if (Debugger.ifLog) {
			Debugger.Log ("returnGameMethon---returnGameMethon---returnGameMethon");
		}
		UIManager.PopUI();
		runTaskLoop (NetConfig.SocketName);
		m_bIsConnectSocekt = true;
	}

	// 5V5断开连接之后的回调退出
	public void returnLoginMethon(){
		// Exit path after a 5V5 disconnect: clears the saved 5V5 pairing data, hides the
		// joysticks, reports failure while pairing and leaves through outPlayer.
		if (Debugger.ifLog) {
			Debugger.Log ("returnLoginMethon---returnLoginMethon---returnLoginMethon");
		}
		Singleton<NativeDataManager>.Instance.set5V5PairData (string.Empty);
		Singleton<GameValues>.Instance.showArrowJoy (false);
        Singleton<GameValues>.Instance.showMoveJoy(false);
		UIManager.PopUI();
		UpCheckProcess(false);
		outPlayer ();
		Singleton<GameValues>.Instance.Team5V5Battle = false;
	}

	public bool GetSocketState(){
		// Reports whether runNetSync is currently allowed to pump the socket.
		return m_bIsConnectSocekt;
	}
}
