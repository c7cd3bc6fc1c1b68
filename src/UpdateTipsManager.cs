/*
 * Decides at startup whether to show the update notice. OnStart checks the network, channel and
 * language, then LoadUpdateTips asks the server for tips, with ResponseUpdateTips handling the
 * reply. A successful reply with code 0 is kept in ReturnData and passed to OnUpdateTipsCallBack.
 * That callback compares version numbers and either creates the update panel, whose controller
 * reads ReturnData, or falls back to PopNewHeroPanel. The early exits in OnStart and the
 * failed-reply paths also end in PopNewHeroPanel, so the start screen's notice is still offered
 * when no panel appears.
 */
using System;
using LitJson;
using UnityEngine;
public class UpdateTipsManager : Singleton<UpdateTipsManager>
{
    public delegate void EventHanlder(UpdateTipsData updateTipsData);

    /// <summary>
    /// Set by each reply: the parsed data on success, null on failure.
    /// </summary>
    private UpdateTipsData returnData;
    /// <summary>
    /// Handler for the pending request; each LoadUpdateTips call replaces it.
    /// </summary>
    private EventHanlder mHandler;
    /// <summary>
    /// Installed version as an integer with the dots removed; OnStart fills it before the request.
    /// </summary>
    private int curVersion;
    /// <summary>
    /// Last notice version saved on the device; 0 is treated as nothing seen yet.
    /// </summary>
    private int latestVisitVersion;

    public UpdateTipsData ReturnData
    {
        get
        {
            return returnData;
        }
    }

    public void OnStart()
    {
        if (!DeviceHelper.isNetworkReady())
        {
            PopNewHeroPanel();
            Debugger.Log("lee ming net notreachable");
            return;
        }


        // If either check fails, the fallback is shown instead of requesting tips.
        if (GetChannel() == -1 || GetLanguageAbbr() == string.Empty)
        {
            PopNewHeroPanel();
            Debugger.Log("lee ming incorrect data");
            return;
        }
        // Both versions are read before the request, because OnUpdateTipsCallBack compares against
        // them.
        latestVisitVersion = Singleton<NativeDataManager>.Instance.GetLatestUpdateTipVersion();
        // Dots are stripped, so 1.2.3 compares as 123.
        curVersion = int.Parse(Application.version.Replace(".", string.Empty));
        LoadUpdateTips(OnUpdateTipsCallBack);


    }

    /// <summary>
    /// Reads the version name from DeviceHelper rather than Application.version and strips the
    /// dots, so 2.0.5 gives 205.
    /// </summary>
    public int GetCurVersion()
    {
        int version = 41;
        version = int.Parse(DeviceHelper.getVersionName().Replace(".", string.Empty));

        return version;
    }

    // 获取渠道编号
    public int GetChannel()
    {
        string channel = string.Empty;

        channel = DeviceHelper.getChannel();

       

        // Any channel string not listed keeps this default, the same number as gp; for example,
        // ios gives 16.
        int channelNum = 17;

        switch (channel)
        {
            case "baidu_duoku":
                channelNum = 1;
                break;
            case "baidu_zhushou":
                channelNum = 2;
                break;
            case "baidu_91":
                channelNum = 3;
                break;
            case "baidu_tieba":
                channelNum = 4;
                break;
            case "xiaomi":
                channelNum = 5;
                break;
            case "jiuyou":
                channelNum = 6;
                break;
            case "wdj":
                channelNum = 7;
                break;
            case "huawei":
                channelNum = 8;
                break;
            case "oppo":
                channelNum = 9;
                break;
            case "vivo":
                channelNum = 10;
                break;
            case "gionee":
                channelNum = 11;
                break;
            case "lenovo":
                channelNum = 12;
                break;
            case "coolpad":
                channelNum = 13;
                break;
            case "meizu":
                channelNum = 14;
                break;
            case "sisanjj":
                channelNum = 15;
                break;
            case "ios":
                channelNum = 16;
                break;
            case "gp":
                channelNum = 17;
                break;
            case "taptap":
                channelNum = 18;
                break;
            case "youku":
                channelNum = 63;
                break;
                
            case "yingyongbao":
                channelNum = 64;
                break;

            case "txphone":
                channelNum = 65;
                break;
            case "qqbrowser":
                channelNum = 66;
                break;
            case "yyh":
                channelNum = 67;
            break;


            default:
                break;


        }
        return channelNum;
    }

    public string GetLanguageAbbr()
    {
        SystemLanguage language = Singleton<LanguageManager>.Instance.getLanguageType();
        // Languages outside these cases keep the empty string, which makes OnStart skip the
        // request.
        string abbr = string.Empty;
        switch (language)
        {
            case SystemLanguage.ChineseSimplified:
                abbr = "CN";
                break;
            case SystemLanguage.English:
                abbr = "EN";
                break;
            case SystemLanguage.Portuguese:
                abbr = "BAXI";
                break;
            case SystemLanguage.Spanish:
                abbr = "ES";
                break;
            case SystemLanguage.Russian:
                abbr = "RU";
                break;
            case SystemLanguage.ChineseTraditional:
                abbr = "CNTR";
                break;
            case SystemLanguage.Japanese:
                abbr = "JP";
                break;
            case SystemLanguage.Korean:
                abbr = "KR";
                break;
            default:
                break;

        }

        return abbr;
    }


    public void LoadUpdateTips(EventHanlder handler)
    {
        mHandler = handler;
        JsonObject mapParams = new JsonObject();
        // A user id of -1 is sent as 1.
        mapParams.encode("userId", ((Singleton<UserDataManager>.Instance.UserId == -1) ? 1 :Singleton<UserDataManager>.Instance.UserId ));
        mapParams.encode("channelId", GetChannel());
        mapParams.encode("language", GetLanguageAbbr());
        // The call returns the request URL, which is logged below; the reply is handled by
        // ResponseUpdateTips.
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_UpdateTips2, mapParams, string.Empty, ResponseUpdateTips);

        Debugger.Log("leeming updatetips url : " + url);
    }

    public void ResponseUpdateTips(NetData netData)
    {
        // The timing and URL are looked up by the reply's key before RemoveRegisterHttpTime drops
        // that key, so this report has to come first.
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_UpdateTips2, netData._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
        if (Debugger.ifLog)
        {
            Debugger.Log("leeming:" + netData._data);
        }
        // Parses the reply only when the request succeeded.
        returnData = netData._isSuccess ? JsonMapper.ToObject<UpdateTipsData>(netData._data) : null;

        Debugger.Log("kaiwen : 1");
        if (netData._isSuccess)
        {
            Debugger.Log("kaiwen : 2");
            // A parsed reply with a nonzero code counts as a failure and gets the fallback.
            if (returnData != null && returnData.code == 0)
            {
                Debugger.Log("kaiwen : 3");
                mHandler(returnData);
 
            }
            else
            {
                Debugger.Log("kaiwen : 4");
                {
                    PopNewHeroPanel();
                }
            }
        }
        else
        {

            Debugger.Log("kaiwen : 6");
            PopNewHeroPanel();
        }
    }


    /// <summary>
    /// Reached only for a successful reply with code 0; it returns with no fallback when the start
    /// screen UI is gone.
    /// </summary>
    public void OnUpdateTipsCallBack(UpdateTipsData updateTipsData)
    {
        if (UIManager.GetUI(UIType.UI_Start) == null)
        {
            return;
        }

        

        // A reply without content, or with quantum 1 on channel 17, shows no update panel.
        if (updateTipsData.data == null || (GetChannel() == 17 && updateTipsData.data.quantum == 1))
        {
            PopNewHeroPanel();
            return;
        }

        
        // A server version of 1.3.0 becomes 130 for comparison with the saved and installed
        // numbers.
        int newVersion = int.Parse(updateTipsData.data.clientVersion.Replace(".", string.Empty));
       
        // On the first visit, the server version is compared with the installed one: installed 120
        // and server 130 shows the panel. The server version is saved either way, so the same
        // version is not offered again.
        if (latestVisitVersion == 0)
        {
            if (newVersion > curVersion)
            {
                ShowUpdateTipsPanel(updateTipsData.data);
                LorvelixUtils.ReportAnnouncementPanel(1, 0);
            }
            else
            {
                PopNewHeroPanel();
            }
         
            Singleton<NativeDataManager>.Instance.SaveLatestUpdateTipVersion(newVersion);
        }
        else if (newVersion > latestVisitVersion)
        {
            // Later runs compare with the last saved version instead of the installed one, so
            // saved 130 and server 140 shows the panel once and then saves 140.
            ShowUpdateTipsPanel(updateTipsData.data);
            Singleton<NativeDataManager>.Instance.SaveLatestUpdateTipVersion(newVersion);
            LorvelixUtils.ReportAnnouncementPanel(1, 0);
        }
        else
        {
            PopNewHeroPanel();
        }

        


    }

    public void ShowUpdateTipsPanel(UpdateTipsContent content)
    {
        
        // The panel gets its texts by reading ReturnData, which ResponseUpdateTips sets before the
        // handler leads here.
        UIClass uiClass = UIManager.CreateUI(UIType.UI_UpdateTips2);
    }

    public void PopNewHeroPanel()
    {
        Debugger.Log("kaiwen : NativeDataManager.Instance.getTwoNewHeros145PanelShow() is " + Singleton<NativeDataManager>.Instance.getTwoNewHeros145PanelShow());

        // Does nothing unless the start screen UI exists, has a LoginPanelManager, and the notice
        // service reports isStart; in that case it opens the notice.
        GameObject obj = UIManager.GetUI(UIType.UI_Start);
        if (obj != null)
        {
            LoginPanelManager uiPanel = obj.transform.GetComponent<LoginPanelManager>();
            if (uiPanel != null && NetForNotice.Instance.isStart)
            {
                uiPanel.OnNoticeButton();
            }
        }


        Debugger.Log("kaiwen : 8");
    }
}
