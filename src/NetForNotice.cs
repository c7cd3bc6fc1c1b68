/*
 * Fetches in-game announcements from the server and shows them. LoadNoticeData builds a JSON
 * request from several values: the user id, a numeric channel code from GetChannel, a language
 * code from GetLanguageAbbr, the app version, and the notice version cached on the device.
 * NetManager later passes the reply to ResponseNotice. ResponseNotice saves a new version and the
 * raw reply JSON in NativeDataManager, then opens the notice panel from that cached JSON. Both
 * methods share the isStart flag, which marks the first request: it suppresses the loading
 * indicator and lets an empty first reply end silently.
 */
using LitJson;

/// <summary>
/// 公告
/// </summary>
public class NetForNotice
{
    /// <summary>
    /// True until the first reply is handled. ResponseNotice clears it, except when it returns
    /// early because the reply has no data.
    /// </summary>
    public bool isStart = true;

    #region 单例
    // ================ 单例相关 ================
    private NetForNotice()
    {

    }
    private static NetForNotice instance = null;
    /// <summary>
    /// Shared lock object that guards creation of the single instance.
    /// </summary>
    private static object lockObj = new System.Object();
    // 全局访问点
    public static NetForNotice Instance
    {
        get
        {
            // Instance可能会被多个线程同时访问
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Checked again inside the lock because another thread may have created the
                    // instance between the outer check and taking the lock. Without this second
                    // check, two instances could be built.
                    if (instance == null)
                    {
                        instance = new NetForNotice();
                    }
                }
            }
            return instance;
        }
    }

    // ================ 单例相关 ================
    #endregion

    public void LoadNoticeData()
    {
        // With no network the request is skipped entirely, so no loading indicator appears and
        // isStart stays unchanged.
        if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        {
            return;
        }
        // The first request runs without a loading indicator. Later requests show it, and
        // ResponseNotice hides it.
        if (!isStart)
        {
            // 发送网络请求并弹出加载提示
            UIManager.showLoading(true);
        }
        JsonObject jsonData = new JsonObject();
        jsonData.encode("userId", Singleton<UserDataManager>.Instance.UserId);
        jsonData.encode("channelId", GetChannel());
        jsonData.encode("language", GetLanguageAbbr());
        jsonData.encode("clientVersion", UnityEngine.Application.version);
        // This is the version last saved by ResponseNotice through SetNoticeVersion.
        jsonData.encode("version", Singleton<NativeDataManager>.Instance.GetNoticeVersion());
        // ResponseNotice is the callback for the reply. The returned url is used only for logging.
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_NewNotice, jsonData, string.Empty, ResponseNotice);
        if (Debugger.ifLog)
            Debugger.Log("alex noticepanel url : " + url);
    }

    /// <summary>
    /// 网络返回
    /// </summary>
    /// <param name="netData"></param>
    public void ResponseNotice(NetData netData)
    {
        // Hidden on every reply, whether or not LoadNoticeData showed it.
        UIManager.showLoading(false);
        if (Debugger.ifLog)
            Debugger.Log(netData._data);
        NoticePanelData data = JsonMapper.ToObject<NoticePanelData>(netData._data);
        if (netData._isSuccess)
        {
            if (data.code == 0)
            {

                if (data.data == null)
                {
                    UnityEngine.Debug.LogError("ResponseNotice data error");
                    return;
                }

                // On the first reply, missing tabs end handling at once: isStart is cleared, no
                // version is saved and no panel opens.
                if (data.data.tabs == null && isStart)
                {
                    isStart = false;
                    return;
                }

                string currentVersion = Singleton<NativeDataManager>.Instance.GetNoticeVersion();
                // A reply with tabs is always cached. A reply without tabs updates the cache only
                // when its version differs from the stored one, and then the stored JSON becomes
                // that tab-less reply.
                if (data.data.tabs != null || currentVersion != data.data.version)
                {
                    Singleton<NativeDataManager>.Instance.SetNoticeVersion(data.data.version);
                    Singleton<NativeDataManager>.Instance.SetNoticeJsonData(netData._data);
                }

                // The panel is shown from whatever JSON is cached. So after the first reply, even
                // a reply with no tabs and an unchanged version reopens the earlier cached notice.
                // It never opens while the player is in their first game.
                if (Singleton<NativeDataManager>.Instance.GetNoticeJsonData() != string.Empty && !Singleton<UserDataManager>.Instance.getIsFirstGame())
                {
                    // 弹出公告
                    ShowNoticePanel();
                }

            }
        }
        else
        {
            if (Debugger.ifLog)
                Debugger.Log("alex Notice.isSuccess = false");
        }
        // Also reached on failed replies and non-zero codes, so whatever the first reply is, it is
        // treated as the start-up one.
        if (isStart)
        {
            isStart = false;
        }
    }

    public void ShowNoticePanel()
    {
        Singleton<AudioManager>.Instance.playButton();
        UIManager.CreateUI(UIType.UI_NoticePanel);
    }

    /// <summary>
    /// 根据Unity返回的channel获取约定的channel类型
    /// </summary>
    /// <returns></returns>
    public int GetChannel()
    {
        string channel = string.Empty;
        channel = DeviceHelper.getChannel();
        // Defaults to 17, the same number the "gp" case sets, so any channel string not listed
        // below is reported as 17.
        int channelNumber = 17;
        // Each listed string maps to a fixed number that the request sends unchanged. The values
        // run 1 to 18 and then 63 to 67.
        switch (channel)
        {
            case "baidu_duoku":
                channelNumber = 1;
                break;
            case "baidu_zhushou":
                channelNumber = 2;
                break;
            case "baidu_91":
                channelNumber = 3;
                break;
            case "baidu_tieba":
                channelNumber = 4;
                break;
            case "xiaomi":
                channelNumber = 5;
                break;
            case "jiuyou":
                channelNumber = 6;
                break;
            case "wdj":
                channelNumber = 7;
                break;
            case "huawei":
                channelNumber = 8;
                break;
            case "oppo":
                channelNumber = 9;
                break;
            case "vivo":
                channelNumber = 10;
                break;
            case "gionee":
                channelNumber = 11;
                break;
            case "lenovo":
                channelNumber = 12;
                break;
            case "coolpad":
                channelNumber = 13;
                break;
            case "meizu":
                channelNumber = 14;
                break;
            case "sisanjj":
                channelNumber = 15;
                break;
            case "ios":
                channelNumber = 16;
                break;
            case "gp":
                channelNumber = 17;
                break;
            case "taptap":
                channelNumber = 18;
                break;
            case "youku":
                channelNumber = 63;
                break;
            case "yingyongbao":
                channelNumber = 64;
                break;
            case "txphone":
                channelNumber = 65;
                break;
            case "qqbrowser":
                channelNumber = 66;
                break;
            case "yyh":
                channelNumber = 67;
                break;

        }
        return channelNumber;
    }

    /// <summary>
    /// 获取系统语言
    /// </summary>
    /// <returns></returns>
    public string GetLanguageAbbr()
    {
        // The language comes from LanguageManager.
        UnityEngine.SystemLanguage languageType = Singleton<LanguageManager>.Instance.getLanguageType();
        string languageAbbr = string.Empty;
        // Eight languages have codes, and any other language gives an empty string that is sent as
        // is. Portuguese maps to "BAXI".
        switch (languageType)
        {
            case UnityEngine.SystemLanguage.ChineseSimplified:
                languageAbbr = "CN";
                break;
            case UnityEngine.SystemLanguage.English:
                languageAbbr = "EN";
                break;
            case UnityEngine.SystemLanguage.Portuguese:
                languageAbbr = "BAXI";
                break;
            case UnityEngine.SystemLanguage.Spanish:
                languageAbbr = "ES";
                break;
            case UnityEngine.SystemLanguage.Russian:
                languageAbbr = "RU";
                break;
            case UnityEngine.SystemLanguage.ChineseTraditional:
                languageAbbr = "CNTR";
                break;
            case UnityEngine.SystemLanguage.Japanese:
                languageAbbr = "JP";
                break;
            case UnityEngine.SystemLanguage.Korean:
                languageAbbr = "KR";
                break;
        }
        return languageAbbr;
    }
}
