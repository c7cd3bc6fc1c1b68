/*
 * Gathers network-quality samples and posts them in batches through NetManager.reportNetworkDelay.
 * While the socket is connected, Update calls ReportSocket every ONETIME seconds, and each call
 * records the network type, the local player's distance from its last server position, the current
 * fps and a status code. After about REPORTINTERVAL seconds' worth of such calls, the buffered
 * samples are encoded and sent. ReportHttp buffers one HttpDelayData per call and flushes once
 * REPORTINTERVAL seconds have passed since the previous send. Each buffer is cleared only when it
 * is sent, so samples pile up while the network is not ready.
 */
using UnityEngine;
using System.Collections.Generic;


public class ReportServer : Singleton<ReportServer>
{
    /// <summary>
    /// Seconds; ReportHttp multiplies it by 1000 before comparing it against timestamps.
    /// </summary>
    const float REPORTINTERVAL = 60.0f;
    const float ONETIME = 0.17f;
    private float fps;
    private float oneTime = ONETIME;//计时器
    private float m_fReportInterval = REPORTINTERVAL;//发送时间
    List<WebSocketDelayData> m_listWebSocketDatas = new List<WebSocketDelayData>();
    List<HttpDelayData> m_listHttpDelayDatas = new List<HttpDelayData>();
    private long m_lLastSendHttpDelayDataTime = 0;

    /// <summary>
    /// Write-only, and the value is copied into every socket sample.
    /// </summary>
    public float FPS { set { fps = value; } }
    public void OnStart()
    {
       
    }

    void Update()
    {
        if (Singleton<NetManager>.Instance.GetSocketState())
        {
            // At 60 fps deltaTime is about 0.0167, so ReportSocket runs on roughly every eleventh
            // frame.
            oneTime -= Time.deltaTime;
            if (oneTime <= 0)
            {
                oneTime = ONETIME;
                ReportSocket();
            }
        }
    }

    public void ReportHttp(ReportHttpTaskType reportType, long state, long startTime, string strUrl)
    {
        JsonObject data = new JsonObject();
        string sState = "";
        long currentTime = NetUtil.GetTimeStamp();
        switch (DeviceHelper.getNetWorkState())
        {
            case 1:
                sState = "2G";
                break;
            case 2:
                sState = "3G";
                break;
            case 5:
                sState = "4G";
                break;
            // Any state other than 1, 2 or 5 is labelled "WIFT".
            default:
                sState = "WIFT";
                break;
        }
        // 601 replaces the caller's state whenever the device reports no network.
        if (!DeviceHelper.isNetworkReady())
        {
            state = 601;
        }
        // Latency is currentTime minus startTime, so startTime must come from NetUtil.GetTimeStamp
        // as well.
        HttpDelayData httpData = new HttpDelayData(state, sState, (currentTime - startTime), currentTime);
        m_listHttpDelayDatas.Add(httpData);

        // The first call only stamps the clock, and its sample waits for a later flush.
        if (m_lLastSendHttpDelayDataTime == 0)
        {
            m_lLastSendHttpDelayDataTime = NetUtil.GetTimeStamp();
        }
        else if (currentTime - m_lLastSendHttpDelayDataTime >= REPORTINTERVAL * 1000 && DeviceHelper.isNetworkReady())
        {
            
            // A flush needs REPORTINTERVAL × 1000 timestamp units since the last send and a ready
            // network; otherwise the sample stays buffered.
            m_lLastSendHttpDelayDataTime = currentTime;
            //send date
            ReportHttpContent httpContent = new ReportHttpContent();
            httpContent.list = m_listHttpDelayDatas.ToArray();
            // The list is cleared right after it is copied, so each sample goes out in exactly one
            // batch.
            m_listHttpDelayDatas.Clear();
            string json = Singleton<NetManager>.Instance.reportNetworkDelay(NetConfig.HttpTaskType.HttpTaskType_Report_Http, (int)(reportType), httpContent.encode());
        }
        
    }

    //report webscoket
    public void ReportSocket()
    {
        // Without a player there is no position to compare, so no sample is recorded.
        if (Singleton<GameValues>.Instance.player == null)
            return;


        //datas
        string sNetType;
        long currentTime = NetUtil.GetTimeStamp();
        // Distance between the player's current position and the position BattleManager returns as
        // the last server position.
        float fDis = Vector3.Distance(Singleton<GameValues>.Instance.player.transform.position, Singleton<BattleManager>.Instance.GetLastPlayerServerPos());
        int state = 200;
        switch (DeviceHelper.getNetWorkState())
        {
            case 1:
                sNetType = "2G";
                break;
            case 2:
                sNetType = "3G";
                break;
            case 5:
                sNetType = "4G";
                break;
            // Only state 4 changes the code, to 602; default uses the same label but keeps 200.
            case 4://wifi
                state = 602;
                sNetType = "WIFT";
                break;
            default:
                sNetType = "WIFT";
                break;
        }
        WebSocketDelayData data = new WebSocketDelayData(sNetType,currentTime,fDis,fps, state);
        m_listWebSocketDatas.Add(data);

        //send to server
        m_fReportInterval -= ONETIME;
        // The interval counts down by ONETIME per call, not by real time: 60 / 0.17 means about
        // the 353rd call reaches zero. If the network is not ready at that point, the interval
        // stays at or below zero and the next ready call sends.
        if (m_fReportInterval <= 0 && DeviceHelper.isNetworkReady())
        {
            
            m_fReportInterval = REPORTINTERVAL;
            ReportWebSocketContent content = new ReportWebSocketContent();
            content.list = m_listWebSocketDatas.ToArray();
            m_listWebSocketDatas.Clear();
            string json = Singleton<NetManager>.Instance.reportNetworkDelay(NetConfig.HttpTaskType.HttpTaskType_Report_Websocket, 1000, content.encode());
        }
    }
    
}
