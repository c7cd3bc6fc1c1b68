/*
 * Drains the queue of receive tasks that the native u2 layer keeps for one named task loop and
 * turns each task into a call on that loop's SocketListener. For each task it reads a key, uses
 * that key to read the task's type string, dispatches on the type, and then pops the task.
 * Connection errors and other closes may restart the loop through runTaskLoop, counting attempts
 * in the inherited m_nWsReconnectCount, which a successful open resets to zero. Payload bytes land
 * in the shared m_Buffer, so every data task overwrites the previous one.
 */
using UnityEngine;
using System.Text;

public class GameNetSDKBridge : U2NetSDKBridge {
	/// <summary>
	/// Integer codes for the four HTTP methods, numbered 0 to 3.
	/// </summary>
	public const int HTTP_GET    = 0;
	public const int HTTP_POST   = 1;
	public const int HTTP_PUT    = 2;
	public const int HTTP_DELETE = 3;

	/// <summary>
	/// Byte count of the latest data payload that the default case copied into m_Buffer; it is
	/// rewritten for every data task, so it describes the buffer only until the next one.
	/// </summary>
	private int m_nContentLength;

	#region 重设基类相关方法
	//次方法重设为刷新ws可收发消息状态的逻辑
	protected override void _updateWs(string taskLoopName) {
		SocketListener socketListener = null;
		if(m_SocketListenerMap.ContainsKey(taskLoopName)) {
			socketListener = m_SocketListenerMap[taskLoopName];
		}
		//not any socket for current async socket
		if(socketListener == null && u2_isTaskLoopActive(taskLoopName)) {
			if(Debugger.ifLog) {
				Debugger.Log("[u2] no socket listener for '" + taskLoopName + "', and task loop is active.");
			}
			return;
		}
		//update ws status
		int task_count = u2_getRecvTaskCount(taskLoopName);
		for(int i = 0; i < task_count; ++i) {
			byte[] _buffer_key = new byte[STRINGBUILDER_MAX];
			// The native call fills a zeroed buffer of STRINGBUILDER_MAX bytes and returns the key
			// length. Substring trims the unused tail: a 5-byte key would otherwise decode with
			// STRINGBUILDER_MAX - 5 trailing '\0' characters.
			int rt = u2_frontWebSocketRecvTask(taskLoopName, _buffer_key, STRINGBUILDER_MAX); //获取任务key
			string expr = Encoding.ASCII.GetString(_buffer_key);
			expr = expr.Substring(0, rt);

			//by type do event
			byte[] _buffer_type = new byte[STRINGBUILDER_MAX];  //获取任务操作
			// The type is looked up by the key just read, so both calls refer to the same front
			// task.
			rt = u2_frontWebSocketRecvTask_type(taskLoopName, expr, _buffer_type, STRINGBUILDER_MAX);
			string expr_type = Encoding.ASCII.GetString(_buffer_type);
			expr_type = expr_type.Substring(0, rt);
			switch(expr_type) 
            {
                case "OT_WsOpenRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsOpenRST");
                        }
				        socketListener.onSocketOpend(taskLoopName, m_nWsReconnectCount);
				        // The listener first receives the attempt count that was in effect;
				        // resetting it afterwards gives the next failure a fresh series of
				        // reconnects.
				        m_nWsReconnectCount = 0;
                    }
			    }break;
                case "OT_WsConnectErrorRST": {
                    if(socketListener != null) {
                        // Reconnects happen only while the counter is below WS_RECONNECT_MAX, and
                        // the counter is incremented before the listener is asked, so it grows
                        // even if the listener declines. If the maximum were 3 and the count 2,
                        // this attempt would run as number 3; the next error would find 3 < 3
                        // false and report onSocketConnectError instead.
                        if(m_nWsReconnectCount < WS_RECONNECT_MAX) {
                            if(socketListener.preSocketTryReconnect(taskLoopName, "WsConnectError", ++m_nWsReconnectCount)) {
                                if(Debugger.ifLog) {
                                    Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount + ", reason = WsConnectError");
                                }
                                runTaskLoop(taskLoopName);
                                // This break leaves the switch and skips the error callback, but
                                // the task is still popped after the switch.
                                break ;
                            }
                        }
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsConnectErrorRST");
                        }
				        socketListener.onSocketConnectError(taskLoopName);
                    }
        	    }break;
                case "OT_WsConnectCancelRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsConnectCancelRST");
                        }
				        socketListener.onSocketConnectCancel(taskLoopName);	
                    }
			    }break;
                case "OT_WsOverstockMaxRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsOverstockMaxRST");
                        }
				        socketListener.onSocketOverstockMax(taskLoopName);
                    }
			    }break;
                case "OT_WsCloseSelfRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsCloseSelfRST");
                        }
				        socketListener.onSocketClosedBySelf(taskLoopName);
                    }
			    }break;
                case "OT_WsClosePauseRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsClosePauseRST");
                        }
				        socketListener.onSocketClosedByPause(taskLoopName);
				    }
			    }break;
                case "OT_WsCloseTimeoutRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsCloseTimeoutRST");
                        }
				        socketListener.onSocketClosedByTimeout(taskLoopName);	
                    }
			    }break;
                case "OT_WsCloseElseRST": {
                    if(socketListener != null) {
				        // The close reason is read as the task's content into the shared m_Buffer
				        // and decoded as ASCII over exactly contentLength bytes. The same string
				        // goes to the reconnect check and to onSocketClosedByElse.
				        int contentLength = u2_frontWebSocketRecvTask_content(taskLoopName, expr, m_Buffer, BUFFER_MAX);
				        string _expr = Encoding.ASCII.GetString(m_Buffer, 0, contentLength);
                        if(m_nWsReconnectCount < WS_RECONNECT_MAX) {
                            if(socketListener.preSocketTryReconnect(taskLoopName, _expr, ++m_nWsReconnectCount)) {
                                if(Debugger.ifLog) {
                                    Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount + ", reason = " + _expr);
                                }
                                runTaskLoop(taskLoopName);
                                break ;
                            }
                        }
                        if(Debugger.ifLog) {
				            Debugger.Log("[u2] OT_WsCloseElseRST, reason = " + _expr);
                        }
				        socketListener.onSocketClosedByElse(taskLoopName, _expr);
                    }
			    }break;
                case "OT_WsOverstockRiseRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsOverstockRiseRST");
                        }
				        socketListener.onSocketOverstockRise(taskLoopName);	
                    }
			    }break;
                case "OT_WsOverstockDropRST": {
                    if(socketListener != null) {
                        if(Debugger.ifLog) {
                            Debugger.Log("[u2] OT_WsOverstockDropRST");
                        }
				        socketListener.onSocketOverstockDrop(taskLoopName);	
                    }
			    }break;
                default: {
                    if(socketListener != null) {
				        // m_Buffer is reused by every data task, so onSocketRecieveData must
				        // consume or copy the first m_nContentLength bytes before returning.
				        m_nContentLength = u2_frontWebSocketRecvTask_content(taskLoopName, expr, m_Buffer, BUFFER_MAX);
				        long time = u2_frontWebSocketRecvTask_recvTime(taskLoopName, expr);
                        //数据已经被解析成byte[]
				        socketListener.onSocketRecieveData(taskLoopName, m_Buffer, m_nContentLength, time);
                    }
			    }break;
            }
			// Popping advances the queue; without it the next iteration would read the same front
			// task again.
			u2_popRecvTask(taskLoopName);
		}
	}
	#endregion
}
