/*
 * Bridges a Unity game to the native "u2netsdk" library for HTTP and WebSocket traffic run on
 * named native task loops. A single instance registers itself in a static slot. start initialises
 * the library, and createTaskLoop registers loops in m_TaskLoopMap by kind. Requests are posted by
 * name, and the caller polls updatehttp and updateweb to drain each loop's native receive queue.
 * Each queued HTTP result goes to the callback stored under its task guid; each WebSocket event
 * goes to the SocketListener set for that loop, which may trigger one automatic reconnect. Shared
 * byte buffers carry response bodies to callbacks.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.Text;
using System;
using System.Collections.Generic;

public class U2NetSDKBridge
{
    // Http类型
    public const int HTTP_GET = 0;
    public const int HTTP_POST = 1;
    public const int HTTP_PUT = 2;
    public const int HTTP_DELETE = 3;

    /// <summary>
    /// Kind of a registered loop, which decides whether updatehttp or updateweb polls it.
    /// _checkTaskLoopType only ever yields Http, WebSocket or Unknown, so Socket loops are never
    /// registered here.
    /// </summary>
    public enum eTaskLoopType
    {
        TaskLoopType_Unknown = 0,
        TaskLoopType_Http,
        TaskLoopType_WebSocket,
        TaskLoopType_Socket,
    };

    /// <summary>
    /// Native library name resolved by every DllImport below, with the platform's own prefix and
    /// extension added by the loader.
    /// </summary>
    private const string dllFileName = "u2netsdk";

    // 激活连接任务循环--相当与主任务循环
    public static string ActiveHttpTaskLoop = "OT_ActiveHttpTaskLoop";
    // 桥接端连接任务循环，一般用于需要调试的ws循环
    public static string BridgeWsTaskLoop = "OT_BridgeWsTaskLoop";


#region native function
    #region C接口
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_init(string gameName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_destroy();
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_pause();
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_resume();

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_createTaskLoop(string type, string taskLoopName);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_runTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_quitTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_destroyTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_pauseTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_resumeTaskLoop(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_getTaskLoopQueueSize(string taskLoopName, out int queueSize);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_clearTaskLoopQueue(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern bool u2_isTaskLoopActive(string taskLoopName);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_postHttpTask(string taskLoopName,
        int httpType, string url, string content,
        StringBuilder outbuffer, int len);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_postImmediateHttpTask(string taskLoopName,
        int httpType, string url, string content,
        StringBuilder outbuffer, int len);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontHttpRecvTask(string taskLoopName,
        byte[] outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern bool u2_frontHttpRecvTask_success(string taskLoopName,
        string taskGuid);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern long u2_frontHttpRecvTask_resultCode(string taskLoopName,
        string taskGuid);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontHttpRecvTask_error(string taskLoopName,
        string taskGuid, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontHttpRecvTask_content(string taskLoopName,
        string taskGuid, byte[] outbuffer, int len);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_setWebSocketTimeout(string taskLoopName, int connectTimeout, int respTimeout);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_setWebSocketThreshold(string taskLoopName,
        int rise, int drop, int max);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_setWebSocketUrl(string taskLoopName, string url);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_postWebSocketTask(string taskLoopName,
        string content, bool isBinary);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontWebSocketRecvTask(string taskLoopName,
        byte[] outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontWebSocketRecvTask_type(string taskLoopName,
        string taskGuid, byte[] outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_frontWebSocketRecvTask_content(string taskLoopName,
        string taskGuid, byte[] outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern long u2_frontWebSocketRecvTask_recvTime(string taskLoopName,
        string taskGuid);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_popRecvTask(string taskLoopName);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_getRecvTaskCount(string taskLoopName);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_networkCheck(string delayServerUrl, string reportServerUrl, string reportToken);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_versionName(StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_versionCode(StringBuilder outbuffer, int len);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_createStatPrototype(string type, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_addStatPrototypeItem(string guid, string key);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_createStat(string type, StringBuilder outbuffer, int len);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_addStatItem(string guid, string key, string value);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_reportStat(string guid);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    protected static extern int u2_reportDirectly(string table, string data);

    //清空taskloop中的recvtask队列缓存
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_clearRecvTasks(string taskLoopName);

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_addHttpHeader(string taskLoopName, int httpType, string header);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_clearHttpHeader(string taskLoopName, int httpType);
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_setHttpTimeout(string taskLoopName, int timeout4Connect, int timeout4Read);
    #endregion

#endregion

    protected enum eManagerState
    {
        MgrState_Uninited = 0,
        MgrState_Inited,
        MgrState_WillDestroy,
    };

    /// <summary>
    /// Lifecycle gate. Only Inited lets polling and pause/resume reach the native library, and
    /// start/onApplicationQuit move between Uninited and Inited.
    /// </summary>
    protected eManagerState m_eMgrState = eManagerState.MgrState_Uninited;

    /// <summary>
    /// Capacity, in bytes, of the two shared body buffers, and the length passed to native calls
    /// that fill them.
    /// </summary>
    protected static int BUFFER_MAX = 65536;
    /// <summary>
    /// Capacity used for every short native string: task guids, WebSocket event types, HTTP error
    /// text and version strings.
    /// </summary>
    protected static int STRINGBUILDER_MAX = 4096;

    /// <summary>
    /// Registered loops by name. Most loop operations ignore names not in this map, and the update
    /// methods poll only what is here.
    /// </summary>
    protected Dictionary<string, eTaskLoopType> m_TaskLoopMap = new Dictionary<string, eTaskLoopType>();
    /// <summary>
    /// HTTP callbacks keyed by the task guid the native post returned; a response is routed to the
    /// callback whose key equals its guid.
    /// </summary>
    protected Dictionary<string, HttpCallback> m_CallbackMap = new Dictionary<string,HttpCallback>();
    /// <summary>
    /// Reused for every HTTP response body, so HttpResponse.aContent points at this same array each
    /// time. A callback must copy the first nContentLen bytes before returning, because the next
    /// response in the same poll overwrites them.
    /// </summary>
    protected byte[] m_httpBuffer = new byte[BUFFER_MAX];
    /// <summary>
    /// Reused for WebSocket payloads and close reasons, so data handed to onSocketRecieveData is
    /// only valid during that call.
    /// </summary>
    protected byte[] m_Buffer = new byte[BUFFER_MAX];

    /// <summary>
    /// At most one listener per WebSocket loop name; setWsCallBackListener keeps the first and
    /// refuses later ones.
    /// </summary>
    protected Dictionary<string, SocketListener> m_SocketListenerMap = new Dictionary<string,SocketListener>();
    
    /// <summary>
    /// Reconnect attempts since the last successful open. It is shared by all WebSocket loops and
    /// reset to 0 only on OT_WsOpenRST.
    /// </summary>
    protected int m_nWsReconnectCount = 0;
    /// <summary>
    /// With 1, a drop or connect error gets at most one automatic retry before the listener is told
    /// of the failure.
    /// </summary>
    protected int WS_RECONNECT_MAX = 1;
    
    public bool isInWebScoket = false; //用来displayNoNetworkTip函数判断，判断是否连上网关
    
    private static U2NetSDKBridge s_NetSdkBridge = null;

    /// <summary>
    /// The first instance becomes the static bridge. A later one hits the assertion and calls
    /// onApplicationQuit on itself; since a new object is still Uninited, that call changes nothing
    /// and the first instance keeps the slot.
    /// </summary>
    public U2NetSDKBridge()
    {
        if( s_NetSdkBridge == null )
        {
            s_NetSdkBridge = this;
        }
        else
        {
            Debugger.Assert(false);
            onApplicationQuit();
        }
    }
    
#region system
    /// <summary>
    /// Initialises the native library once. Calls made while already Inited are ignored, and after
    /// onApplicationQuit the state is Uninited again, so start can re-initialise.
    /// </summary>
    public void start(string gameName)
       {
           if (m_eMgrState == eManagerState.MgrState_Uninited)
           {
               u2_init(gameName);
            m_eMgrState = eManagerState.MgrState_Inited;    
           }
       }
    
        /// <summary>
        /// Drains received HTTP results for every registered Http loop. It must be called
        /// regularly, because callbacks run only from here. Callbacks run during the dictionary
        /// enumeration, so creating or destroying a loop inside one makes the next MoveNext throw
        /// InvalidOperationException.
        /// </summary>
        public void updatehttp()
        {
            if( m_eMgrState != eManagerState.MgrState_Inited )
                return;

            //poll every task-loops
            Dictionary<string, eTaskLoopType>.Enumerator iter = m_TaskLoopMap.GetEnumerator();
            // The struct enumerator is used directly and disposed afterwards.
            while (iter.MoveNext())
            {
                if( iter.Current.Value == eTaskLoopType.TaskLoopType_Http )
                {
                    _updateHttp(iter.Current.Key);
                }
            }
            iter.Dispose();
        }
        /// <summary>
        /// Same polling as updatehttp, but for WebSocket loops, dispatching to their listeners
        /// through _updateWs. The same no-create/destroy rule applies to listener code.
        /// </summary>
        public void updateweb()
        {
            if (m_eMgrState != eManagerState.MgrState_Inited)
                return;

            //poll every task-loops
            Dictionary<string, eTaskLoopType>.Enumerator iter = m_TaskLoopMap.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.Value == eTaskLoopType.TaskLoopType_WebSocket)
                {
                    _updateWs(iter.Current.Key);
                }
            }
            iter.Dispose();
        }

        /// <summary>
        /// Tears down the native library and frees the static slot, but only from Inited. A bridge
        /// that was never started keeps its slot.
        /// </summary>
        public void onApplicationQuit()
        {
            if (m_eMgrState == eManagerState.MgrState_Inited)
            {
                u2_destroy();
                m_eMgrState = eManagerState.MgrState_Uninited;
            s_NetSdkBridge = null;
        }
        }

        /// <summary>
        /// Forwards app pause and resume to the native library as a whole. Individual loops are
        /// paused separately through pauseTaskLoop.
        /// </summary>
        public void onApplicationPause(bool isPause)
        {
            if( m_eMgrState != eManagerState.MgrState_Inited )
                return;

            if (isPause)
            {
                u2_pause();
            }
            else
            {
                u2_resume();
            }
        }

        public void onApplicationFocus(bool isPause)
        {
            if (m_eMgrState != eManagerState.MgrState_Inited)
                return;
        }
#endregion

#region TaskLoop
    /// <summary>
    /// Maps the type string to a loop kind by exact, case-sensitive match against the two public
    /// names. For example "OT_ActiveHttpTaskLoop" gives Http; any other string gives Unknown.
    /// </summary>
    protected eTaskLoopType _checkTaskLoopType(string taskLoopType)
    {
        if ( taskLoopType.Equals(ActiveHttpTaskLoop) )
        {
            return eTaskLoopType.TaskLoopType_Http;
        }
        else if ( taskLoopType.Equals(BridgeWsTaskLoop) )
        {
            return eTaskLoopType.TaskLoopType_WebSocket;
        }
        return eTaskLoopType.TaskLoopType_Unknown;
    }
    /// <summary>
    /// Registers a loop once per name. A repeated name is ignored even if the type differs, and an
    /// unrecognised type is logged and never reaches the native side. The same type string is
    /// handed to the native create call.
    /// </summary>
    public void createTaskLoop(string taskLoopType, string taskLoopName)
    {
        if (false == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            eTaskLoopType tltype = _checkTaskLoopType(taskLoopType);
            if (tltype == eTaskLoopType.TaskLoopType_Unknown)
            {
                Debugger.Log("[u2] unknown task loop type.");
                return;
            }
            u2_createTaskLoop(taskLoopType, taskLoopName);
                    m_TaskLoopMap.Add(taskLoopName, tltype);
                }
            }
    /// <summary>
    /// Destroys the native loop and forgets it, so later polls and name-checked calls skip it.
    /// Unknown names are ignored.
    /// </summary>
    public void destroyTaskLoop(string taskLoopName)
    {
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_destroyTaskLoop(taskLoopName);
            m_TaskLoopMap.Remove(taskLoopName);
        }
    }
        /// <summary>
        /// Starts, or restarts, a registered loop. _updateWs also calls this to reconnect a
        /// WebSocket loop.
        /// </summary>
        public void runTaskLoop(string taskLoopName)
        {
        QualifyingNetManager.Instance.DebugLog(@"runTaskLoop @@@@ ", taskLoopName);
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
            {
                u2_runTaskLoop(taskLoopName);
                }
            }
        public void quitTaskLoop(string taskLoopName)
        {
        Debugger.Log("u2 quit");
        QualifyingNetManager.Instance.DebugLog(@"quitTaskLoop @@@@ ", taskLoopName);
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_quitTaskLoop(taskLoopName);
                }
            }
    public void pauseTaskLoop(string taskLoopName)
    {
        Debugger.Log("u2 post");
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_pauseTaskLoop(taskLoopName);
                }
            }
    public void resumeTaskLoop(string taskLoopName)
    {
        Debugger.Log("u2 resume");
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_resumeTaskLoop(taskLoopName);
                }
            }
    /// <summary>
    /// queueSize is 0 when the loop is not registered; otherwise the native call writes it.
    /// </summary>
    public void getTaskLoopQueueSize(string taskLoopName, out int queueSize)
    {
        queueSize = 0;
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_getTaskLoopQueueSize(taskLoopName, out queueSize);
                }
            }

    /// <summary>
    /// Asks the native side directly and does not consult m_TaskLoopMap, so it can answer for
    /// unregistered names.
    /// </summary>
    public bool taskloopIsActive(string taskLoopName)
    {
        return u2_isTaskLoopActive(taskLoopName);
    }
    #endregion

#region Http
    /// <summary>
    /// Posts a queued HTTP request and returns the native task guid, which also keys the callback.
    /// It checks native activity, not registration. When the loop is inactive it returns an empty
    /// string and registers no callback, so the callback will never run.
    /// </summary>
    public string postHttpTask(string taskLoopName,
        int httpReqType,
        string url, string content,
                    HttpCallback callback)
    {
        if (u2_isTaskLoopActive(taskLoopName)) {
            Debugger.Log("postHttpTask u2_isTaskLoopActive return true");
        StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
        // The native call writes the new task guid into sb, up to STRINGBUILDER_MAX characters.
        u2_postHttpTask(taskLoopName, httpReqType,
            url, content, sb, STRINGBUILDER_MAX);
        string taskGuid = sb.ToString();
        _registerHttpCallback(taskGuid, callback);

        return taskGuid;
        } else {
            Debugger.Log("postHttpTask u2_isTaskLoopActive return false");
            return string.Empty;
        }
        }

    /// <summary>
    /// Same contract as postHttpTask, through the native immediate-post call, and without logging.
    /// </summary>
    public string postImmediateHttpTask(string taskLoopName,
        int httpReqType,
        string url, string content,
                    HttpCallback callback)
    {
        if (u2_isTaskLoopActive(taskLoopName)) {
        StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
            u2_postImmediateHttpTask(taskLoopName, httpReqType,
            url, content, sb, STRINGBUILDER_MAX);
        string taskGuid = sb.ToString();
        _registerHttpCallback(taskGuid, callback);

        return taskGuid;
        }
        return string.Empty;
        }

    /// <summary>
    /// Processes the number of results queued at the start of the poll. Each one's guid, status,
    /// code and body or error text are read from the front of the native queue, the entry is
    /// popped, and then its callback is invoked.
    /// </summary>
    protected virtual void _updateHttp(string taskLoopName)
        {
        int cnt = u2_getRecvTaskCount(taskLoopName);
        for (int i = 0; i < cnt; i++)
            {
            HttpResponse resp = new HttpResponse();
            byte[] guid = new byte[STRINGBUILDER_MAX];
            int guidSize = u2_frontHttpRecvTask(taskLoopName, guid, STRINGBUILDER_MAX);
            // The whole 4096-byte buffer is decoded and then cut to the length the native call
            // reported. For example, a 36-byte guid keeps characters 0–35 and drops the trailing
            // zero bytes.
            string szTaskGuid = System.Text.Encoding.ASCII.GetString(guid);
            szTaskGuid = szTaskGuid.Substring(0, guidSize);

            if (u2_frontHttpRecvTask_success(taskLoopName, szTaskGuid))
                {
                resp.bSuc = true;
                resp.szReqTaskGuid = szTaskGuid;

                // The body goes into the shared m_httpBuffer, and nContentLen, not the array
                // length, marks the valid bytes.
                int contentLen = u2_frontHttpRecvTask_content(taskLoopName, szTaskGuid, m_httpBuffer, BUFFER_MAX);
                resp.aContent = m_httpBuffer;
                resp.nContentLen = contentLen;

                long code = u2_frontHttpRecvTask_resultCode(taskLoopName, szTaskGuid);
                resp.lResultCode = code;
                }
            else
                {
                resp.bSuc = false;
                resp.szReqTaskGuid = szTaskGuid;
                long code = u2_frontHttpRecvTask_resultCode(taskLoopName, szTaskGuid);
                resp.lResultCode = code;
                
                StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
                int errLen = u2_frontHttpRecvTask_error(taskLoopName, szTaskGuid, sb, STRINGBUILDER_MAX);
                resp.szErrorStr = sb.ToString();
                    }

            //remove the recv task from queue, anyway.
            u2_popRecvTask(taskLoopName);

            Debugger.Log("u2sdk _updateHttp guid is " + szTaskGuid);
            _invokeHttpCallback(resp);
            }
        }

    /// <summary>
    /// The first registration for a guid wins; a duplicate is logged and its callback discarded.
    /// </summary>
    protected void _registerHttpCallback(string reqTaskGuid, HttpCallback callback)
        {
        if (true == m_CallbackMap.ContainsKey(reqTaskGuid))
            {
            Debugger.Log("[u2] duplication http task id = " + reqTaskGuid);
            return;
            }

                m_CallbackMap.Add(reqTaskGuid, callback);
            }

    protected void _removeHttpCallback(string reqTaskGuid)
    {
        if (true == m_CallbackMap.ContainsKey(reqTaskGuid))
        {
                m_CallbackMap.Remove(reqTaskGuid);
            }
            }

    /// <summary>
    /// Responses whose guid has no entry are dropped silently; an entry holding a null callback is
    /// logged and skipped.
    /// </summary>
    protected void _invokeHttpCallback(HttpResponse resp)
    {
        if (true == m_CallbackMap.ContainsKey(resp.szReqTaskGuid))
        {
            HttpCallback cb = m_CallbackMap[resp.szReqTaskGuid];
            if (cb == null)
            {
                Debugger.Log("[u2] no http callback, req task guid = " +
                    resp.szReqTaskGuid);
                return;
            }

            cb(resp);   
        }
    }
    #endregion

#region WebSocket
    /// <summary>
    /// Sends a text or binary frame only when the native loop is active; otherwise the content is
    /// discarded without notice.
    /// </summary>
    public void postWsTask(string taskLoopName,
        string content, bool isBinary)
        {
        if (u2_isTaskLoopActive(taskLoopName))
            {
            u2_postWebSocketTask(taskLoopName, content, isBinary);
            }
        }
    /// <summary>
    /// The next three calls forward to the native loop without checking m_TaskLoopMap.
    /// </summary>
    public void setWsTimeout(string taskLoopName,
        int connectTimeout, int respTimeout)
        {
        u2_setWebSocketTimeout(taskLoopName, connectTimeout, respTimeout);
        }
    public void setWsThreshold(string taskLoopName,
        int rise, int drop, int max)
        {
        u2_setWebSocketThreshold(taskLoopName, rise, drop, max);
        }
    public void setWsUrl(string taskLoopName, string url)
        {
        u2_setWebSocketUrl(taskLoopName, url);
        }
    /// <summary>
    /// Listeners cannot be replaced here: a second call for the same loop only logs.
    /// </summary>
    public void setWsCallBackListener(string taskLoopName, SocketListener listener)
    {
        if (true == m_SocketListenerMap.ContainsKey(taskLoopName))
        {
            Debugger.Log("[u2] Socket listener of '" + taskLoopName +
                "' already exists.");
            return;
        }
        m_SocketListenerMap.Add(taskLoopName, listener);
    }

    /// <summary>
    /// Reads every queued WebSocket event from the front of the native queue, decodes its guid and
    /// type string, dispatches by type to the listener, and pops it. If there is no listener and
    /// the loop is active, nothing is read, so events wait for a later poll. If there is no
    /// listener and the loop is inactive, events are still popped but reach no one.
    /// </summary>
    protected virtual void _updateWs(string taskLoopName)
    {
        SocketListener listener = null;
        if ( m_SocketListenerMap.ContainsKey(taskLoopName) )
        {
            listener = m_SocketListenerMap[taskLoopName];
        }
        if( listener == null && u2_isTaskLoopActive(taskLoopName) )
        {
            Debugger.Log("[u2] no socket listener for '" + taskLoopName +
                "', and task loop is active.");
            return ;
        }
        int n = u2_getRecvTaskCount(taskLoopName);
        for (int i = 0; i < n; i++)
        {
            byte[] sa = new byte[STRINGBUILDER_MAX];
            int guidSize = u2_frontWebSocketRecvTask(taskLoopName, sa, STRINGBUILDER_MAX);
            string guid = System.Text.Encoding.ASCII.GetString(sa);
            // Guid and type strings are cut to their reported lengths the same way as in
            // _updateHttp.
            guid = guid.Substring(0, guidSize);

            byte[] sa1 = new byte[STRINGBUILDER_MAX];
            int typeSize = u2_frontWebSocketRecvTask_type(taskLoopName, guid, sa1, STRINGBUILDER_MAX);
            string type = System.Text.Encoding.ASCII.GetString(sa1);
            type = type.Substring(0, typeSize);

            // On a successful open the listener learns how many retries it took, and the shared
            // counter is then reset. Example: one retry earlier gives onSocketOpend(name, 1), then
            // 0.
            if (type == ("OT_WsOpenRST"))  
            {
                        if (listener != null)
                        {
                        Debugger.Log("[u2] OT_WsOpenRST");
                        listener.onSocketOpend(taskLoopName, m_nWsReconnectCount);
                        m_nWsReconnectCount = 0;
                        }
            }
            else if (type.Equals("OT_WsConnectErrorRST")) 
                {
                    if (listener != null)
                {
                    bool reconnecting = false;
                    if (m_nWsReconnectCount < WS_RECONNECT_MAX)
                    {
                        if (listener.preSocketTryReconnect(taskLoopName, "WsConnectError", ++m_nWsReconnectCount))
                        {
                            Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount +
                                ", reason = WsConnectError");
                            runTaskLoop(taskLoopName);
                            reconnecting = true;
                        }
                    }

                    if (!reconnecting)
                    {
                        Debugger.Log("[u2] OT_WsConnectErrorRST");
                        listener.onSocketConnectError(taskLoopName);
                    }
                    }
                }
            else if (type == ("OT_WsConnectCancelRST")) 
                {
                    if (listener != null)
                        {
                        Debugger.Log("[u2] OT_WsConnectCancelRST");
                        listener.onSocketConnectCancel(taskLoopName);
                }
            }
            else if (type == ("OT_WsCloseSelfRST"))  
            {
                if (listener != null)
                {
                    Debugger.Log("[u2] OT_WsCloseSelfRST");
                    listener.onSocketClosedBySelf(taskLoopName);
                    }
                } 
            else if (type == ("OT_WsClosePauseRST"))
                {
                    if (listener != null)
                    {
                    Debugger.Log("[u2] OT_WsClosePauseRST");
                    listener.onSocketClosedByPause(taskLoopName);
                }
            } 
            else if (type == ("OT_WsCloseTimeoutRST"))
                {
                    if (listener != null)
                    {
                        Debugger.Log("[u2] OT_WsCloseTimeoutRST");
                        listener.onSocketClosedByTimeout(taskLoopName);
                    }
            } 
            else if (type == ("OT_WsCloseElseRST"))
                    {
                        if (listener != null)
                        {
                int n3 = u2_frontWebSocketRecvTask_content(taskLoopName, guid, m_Buffer, BUFFER_MAX);
                            string reason = System.Text.Encoding.ASCII.GetString(m_Buffer, 0, n3);
                            
                            bool reconnecting = false;
                            if(m_nWsReconnectCount < WS_RECONNECT_MAX)
                            {
                                if(listener.preSocketTryReconnect(taskLoopName, reason, ++m_nWsReconnectCount))
                                {
                                    Debugger.Log("[u2] ws reconnect, times = " + m_nWsReconnectCount +
                                        ", reason = " + reason);
                                    runTaskLoop(taskLoopName);
                                    reconnecting = true;
                                }
                            }
                            
                            if (!reconnecting)
                            {
                            Debugger.Log("[u2] OT_WsCloseElseRST, reason = " + reason);
                        listener.onSocketClosedByElse(taskLoopName, reason);
                            }
                }
            }
            else if (type == ("OT_WsOverstockRiseRST"))
            {
                if (listener != null)
                {
                    Debugger.Log("[u2] OT_WsOverstockRiseRST");
                    listener.onSocketOverstockRise(taskLoopName);
                }
            }
            else if (type == ("OT_WsOverstockDropRST"))
            {
                if (listener != null)
                {
                    Debugger.Log("[u2] OT_WsOverstockDropRST");
                    listener.onSocketOverstockDrop(taskLoopName);
                }
            }
            else if (type == ("OT_WsOverstockMaxRST"))
            {
                if (listener != null)
                {
                    Debugger.Log("[u2] OT_WsOverstockMaxRST");
                    listener.onSocketOverstockMax(taskLoopName);
                }
            }
            else
            {
                if (listener != null)
                {
                int n3 = u2_frontWebSocketRecvTask_content(taskLoopName, guid, m_Buffer, BUFFER_MAX);
                    long recvTime = u2_frontWebSocketRecvTask_recvTime(taskLoopName,
                        guid);
                    listener.onSocketRecieveData(taskLoopName, m_Buffer, n3, recvTime);
                }
            }

            // Every event is popped, whether or not it was dispatched.
            u2_popRecvTask(taskLoopName);
        }
    }
    #endregion

    /// <summary>
    /// Hands the three strings to the native network check and returns without waiting for or
    /// reporting a result.
    /// </summary>
    public void networkChect(string delayServerUrl, string reportServerUrl, string reportToken)
    {
        u2_networkCheck(delayServerUrl, reportServerUrl, reportToken);
    }

    /// <summary>
    /// Empties the native receive queue of a registered loop, so pending responses and events are
    /// lost and their callbacks or listener methods are never called.
    /// </summary>
    public void clearTaskQueueCache(string taskLoopName)
    {
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_clearRecvTasks(taskLoopName);
        }
    }

    /// <summary>
    /// Returns whatever the native library wrote into the buffer, cut at 4096 characters.
    /// </summary>
    public string getVersionName()
    {
        StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
        u2_versionName(sb, STRINGBUILDER_MAX);
        return sb.ToString();
    }

    public string getVersionCode()
    {
        StringBuilder sb = new StringBuilder(STRINGBUILDER_MAX);
        u2_versionCode(sb, STRINGBUILDER_MAX);
        return sb.ToString();
    }

    /// <summary>
    /// Header and timeout settings apply per registered loop, and headers also per request type.
    /// Unregistered names are ignored.
    /// </summary>
    public void AddHttpHeader(string taskLoopName, int httpReqType, string header)
    {
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_addHttpHeader(taskLoopName, httpReqType, header);
        }
    }

    public void ClearHttpHeader(string taskLoopName, int httpReqType)
    {
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_clearHttpHeader(taskLoopName, httpReqType);
        }
    }

    public void SetHttpTimeout(string taskLoopName, int timeout4Connect, int timeout4Read)
    {
        if (true == m_TaskLoopMap.ContainsKey(taskLoopName))
        {
            u2_setHttpTimeout(taskLoopName, timeout4Connect, timeout4Read);
        }
    }
}
