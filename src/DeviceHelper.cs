/*
 * Static front end over the AndroidNativeUtils singleton. Each helper fetches
 * Singleton<AndroidNativeUtils>.Instance and forwards to a typed wrapper or to the generic Call,
 * so nothing is cached here and every query reaches the native side fresh. A few helpers add logic
 * on top: device ids are composed and URL-encoded, SystemLanguage values are mapped to short codes
 * before a language switch, and purchase and feedback flows push user and device ids to native
 * before the main call. Ad-scene events are packed into a small JSON string, and version strings
 * come from NetManager instead of the native plugin.
 */
using System;
using System.Web;
using UnityEngine;
using LitJson;

/// <summary>
/// Device message.
/// </summary>
public class DeviceHelper
{
    /// <summary>
    /// 当前网络状态
    /// 返回 0 -断网
    ///		1 -wifi
    ///		2 -2G
    ///		3 -3G
    ///		4 -4G
    ///		5 -未知网络
    /// </summary>
    public static int getNetWorkState()
    {
        int nnetType = 0;

        // The native code is returned unchanged. The local's initial 0 is always overwritten, so
        // callers see only what the plugin reports.
        nnetType = Singleton<AndroidNativeUtils>.Instance.getNetWorkState();
        return nnetType;
    }

    //  网络是否准备好了
    public static bool isNetworkReady()
    {
        int networkType = getNetWorkState();
        return (networkType == 0 || networkType == 4) ? false : true;
    }

	/// <summary>
	/// 获取设备ID
	/// 包括：渠道信息，机型信息
	/// </summary>
	/// <returns>The device identifier.</returns>
    public static string getDeviceId()
    {
        string deviceId = string.Empty;
		// Composed as native id + "_" + platform, with every space then removed. For example,
		// native "ab 12" and platform "X" become "ab12_X" before encoding.
		deviceId = Singleton<AndroidNativeUtils>.Instance.getDeviceId ();
        deviceId = deviceId + "_" + getDevicePlatform();
        deviceId = deviceId.Replace(" ", string.Empty);
        // URL-encoding runs last so the id can be placed directly in query strings. Any space
        // still present at this point would have been encoded, which is why spaces are stripped
        // first.
        deviceId = HttpUtility.UrlEncode(deviceId);
        return deviceId;
    }

	/// <summary>
	/// 获取平台型号信息
	/// </summary>
	/// <returns>The device platform.</returns>
    public static string getDevicePlatform()
    {
        string deviceType = string.Empty;
		deviceType = Singleton<AndroidNativeUtils>.Instance.getDevicePlatform ();
        return deviceType;
    }

	/// <summary>
	/// 获取设备型号
	/// </summary>
	/// <returns>The device model.</returns>
    public static string getDeviceModel() {
        string deviceType = string.Empty;
        deviceType = Singleton<AndroidNativeUtils>.Instance.getDeviceModel();
        return deviceType;
    }

    /// <summary>
    /// 数据上报接口
    /// </summary>
    /// <param name="table">Table.</param>
    /// <param name="info">Info.</param>
    public static void reportLorvelix(string table,string info)
    {
        // Table name and payload are forwarded as-is to the native reportData; no formatting or
        // validation happens on this side.
        Singleton<AndroidNativeUtils>.Instance.reportData(table, info);
    }
        
    /// <summary>
    /// 往状态栏发送通知信息
    /// </summary>
    /// <param name="title">Title.</param>
    /// <param name="des">Description.</param>
    /// <param name="time">Time.</param>
    public static void setNoticeBoard(int id,string title, string des, long time)
    {
        // The id is passed through so a later cancelNoticeBoard with the same id can target this
        // notification on the native side.
        Singleton<AndroidNativeUtils>.Instance.setNotify(id,title, des, time);
    }

    public static void cancelNoticeBoard(int id) {
        Singleton<AndroidNativeUtils>.Instance.cancelNotify(id);
    }

    /// <summary>
    /// 是否安装了某个应用
    /// </summary>
    /// <returns><c>true</c>, if app exsit was ised, <c>false</c> otherwise.</returns>
    /// <param name="packageName">Package name.</param>
    public static bool isAppExsit(string packageName)
    {
        bool isInstallApp = false;
        isInstallApp = false;
        return isInstallApp;
    }


    /// <summary>
    /// 是否安装了内推应用
    /// </summary>
    /// <returns><c>true</c>, if application exsit was ised, <c>false</c> otherwise.</returns>
    /// <param name="jsonStr">Json data.</param>
    public static bool isApplicationExsit(string jsonStr) {
        bool isInstallApp = false;
        // The whole JSON string goes to the native isInnerPushAppInstalled, not a package name;
        // the native side decides which app to check from it.
        isInstallApp = Singleton<AndroidNativeUtils>.Instance.isInnerPushAppInstalled(jsonStr);
        return isInstallApp;
    }

    /// <summary>
    /// 获取云端变量
    /// </summary>
    /// <returns>The cloud data.</returns>
    /// <param name="fun_type">Fun type.</param>
    /// <param name="section">Section.</param>
    public static string getCloudData(int fun_type, string section)
    {
        string cloudData = string.Empty;
        // The cloud value comes straight from native for the given function type and section; the
        // string.Empty initializer never survives the assignment.
        cloudData = Singleton<AndroidNativeUtils>.Instance.getCloudData(fun_type, section);
        return cloudData;
    }

		/// <summary>
		/// 切换服务器数据语言
		/// </summary>
		/// <param name="curType">Current language type.</param>
		/// <param name="defultType">Defult language type.</param>
		public static void pullCloudDataByLanguage (SystemLanguage curType, SystemLanguage defultType) {
			// Both languages go through getLanguageStr first, so a language outside its mapping
			// reaches native as an empty code.
			string cur = getLanguageStr (curType);
			string def = getLanguageStr (defultType);
			Singleton<AndroidNativeUtils>.Instance.changeLanguage(cur , def);
		}

		/// <summary>
		/// 返回当前渠道
		/// </summary>
		/// <returns>The channel.</returns>
    public static string getChannel() {
        string channelStr =  Singleton<AndroidNativeUtils>.Instance.getChanel();
        // The channel is logged on every call before being returned, so frequent callers add a log
        // line each time.
        Debugger.Log("getChannel: " + channelStr);
        return channelStr;
    }

    /// <summary>
    /// 获取当前语言
    /// </summary>
    /// <returns>The device language.</returns>
    public static string getLanguageStr(SystemLanguage _type) {
        string language = string.Empty;
        // Only eight languages are mapped. Any other SystemLanguage falls through the switch and
        // returns string.Empty, for example SystemLanguage.French returns "".
        switch (_type) {
            case SystemLanguage.English:
                language = "en";
                break;
            case SystemLanguage.Portuguese:
                language = "pt";
                break;
            case SystemLanguage.Spanish:
                language = "es";
                break;
            case SystemLanguage.Russian:
                language = "ru";
                break;
            case SystemLanguage.ChineseSimplified:
                language = "zh_cn";
                break;
            case SystemLanguage.ChineseTraditional:
                language = "zh_tw";
                break;
            case SystemLanguage.Japanese:
                language = "ja";
                break;
            case SystemLanguage.Korean:
                language = "ko";
                break;
        }
        return language;
    }

    /// <summary>
    /// showInnerpushVideo
    /// </summary>
    public static bool showInnerpushVideo(int scene,bool isClick) {
        bool canShow = true;
        // The true initializer is overwritten, so the result is whatever the native
        // showRewardedVideo returns for the scene.
        canShow = Singleton<AndroidNativeUtils>.Instance.showRewardedVideo(scene);
        return canShow;
    }

    /// <summary>
    /// showEvrozoVideo
    /// </summary>
    public static bool showEvrozoVideo() {
        bool canShow = true;
        canShow = Singleton<AndroidNativeUtils>.Instance.showEvrozoVideo();
        return canShow;
    }

    /// <summary>
    /// 内推视频是否准备完成
    /// </summary>
    /// <returns></returns>
    public static bool innerVideoCanShow(int scene, bool isClick) {
        bool isPre = false;
        // Readiness is answered per scene by the native canShowRewardedVideo; the isClick argument
        // does not reach it.
        isPre = Singleton<AndroidNativeUtils>.Instance.canShowRewardedVideo(scene);
        return isPre;
    }

    /// <summary>
    /// 激励视频是否准备完成
    /// </summary>
    public static bool evrozoVideoCanShow() {
        bool isPre = false;
        isPre = Singleton<AndroidNativeUtils>.Instance.canShowEvrozoVideo();
        return isPre;
    }

    /// <summary>
    /// 内推结算卡片
    /// </summary>
    public static bool canShowResultInnerCard() {
        bool isReady = false;
        // Card visibility is decided entirely on the native side; pair this with
        // getResultInnerCardData to fetch what to draw.
        isReady = Singleton<AndroidNativeUtils>.Instance.canShowResultCard();
        return isReady;
    }

    public static string getResultInnerCardData() {
        string data = string.Empty;
        data = Singleton<AndroidNativeUtils>.Instance.getResultCardData();
        return data;
    }

    /// <summary>
    /// 结算卡片被点击发送点击统计
    /// </summary>
    public static void clickResultInnerCard(string data) {
        // The card's JSON data is sent back to native so the click can be counted against the
        // shown card.
        Singleton<AndroidNativeUtils>.Instance.clickResultCard(data);
    }

    /// <summary>
    /// 内推仓库轮播广告
    /// </summary>
    /// <returns></returns>
    public static bool canShowSettingInnerCard() {
        bool isReady = false;
        isReady = Singleton<AndroidNativeUtils>.Instance.canShowSettingCard();
        return isReady;
    }

    /// <summary>
    /// 设置内推红点
    /// </summary>
    /// <returns></returns>
    public static bool canShowSettingInnerCardRedDot()
    {
        bool isReady = false;
        isReady = Singleton<AndroidNativeUtils>.Instance.canShowSettingCardRedDot();
        return isReady;
    }

    /// <summary>
    /// 获取仓库轮播广告数据
    /// </summary>
    /// <returns></returns>
    public static string getSettingInnerCardData() {
        string data = string.Empty;
        data = Singleton<AndroidNativeUtils>.Instance.getSettingCardData();
        return data;
    }

    /// <summary>
    /// 仓库轮播广告被点击发送点击统计
    /// </summary>
    public static void clickSettingInnerCard(string data) {
        // Same click-reporting pattern as the result card, routed to the native clickSettingCard.
        Singleton<AndroidNativeUtils>.Instance.clickSettingCard(data);
    }

    /// <summary>
    /// 内推家庭游戏卡片
    /// </summary>
    public static bool canShowFamilyGames() {
        bool isReady = false;
        isReady = Singleton<AndroidNativeUtils>.Instance.canShowFamilyGamesCard();
        return isReady;
    }

    /// <summary>
    /// 内推家庭游戏卡片红点
    /// </summary>
    public static bool canShowFamilyGamesRedDot() {
        bool isReady = false;
        isReady = Singleton<AndroidNativeUtils>.Instance.canShowFamilyGamesRedDot();
        return isReady;
    }

    public static string getFamilyGamesData() {
        string data = string.Empty;
        data = Singleton<AndroidNativeUtils>.Instance.getFamilyGamesData();
        return data;
    }

    public static void clickFamilyGames(string data) {
        // Family-games clicks go to the native clickFamilyGameCard with the card JSON unchanged.
        Singleton<AndroidNativeUtils>.Instance.clickFamilyGameCard(data);
    }

    /// <summary>
    /// insert screen ad for admob
    /// </summary>
    public static void insertScreenAdPrepare(int adType = 2)
    {
        // With no argument adType defaults to 2, and the same default is used by
        // insertScreenAdShow and insertScreenAdCanShow, so the three calls stay on one ad type
        // unless a caller overrides it.
        Singleton<AndroidNativeUtils>.Instance.insertScreenAdPrepare(adType);
    }

    /// <summary>
    /// insert screen ad show
    /// </summary>
    public static void insertScreenAdShow(int adType = 2,int scene = 0)
    {
        Singleton<AndroidNativeUtils>.Instance.insertScreenAdShow(adType, scene);
    }

    /// <summary>
    /// insert screen ad can show
    /// </summary>
    public static bool insertScreenAdCanShow(int adType = 2, int scene = 0)
    {
        bool canShow = false;
        canShow = Singleton<AndroidNativeUtils>.Instance.insertScreenAdCanShow(adType, scene);
        return canShow;
    }

    public static bool openScreenAdCanShow(int scenes, bool isNewPlayer)
    {
        bool canShow = false;
        // The scene and new-player flag are passed to native, which alone decides whether the
        // open-screen ad may show.
        canShow = Singleton<AndroidNativeUtils>.Instance.canShowOpenScreen(scenes, isNewPlayer);
        return canShow;
    }

    public static void openScreenAdShow()
    {
        Singleton<AndroidNativeUtils>.Instance.showOpenScreen();
    }

    /// <summary>
    /// 获取版本名
    /// </summary>    
    public static string getVersionName()
    {      
        // Version name and code come from NetManager, not from the native plugin like the other
        // device queries.
        return Singleton<NetManager>.Instance.getVersionName();
    }

	/// <summary>
	/// 获取应用版本号
	/// </summary>
	/// <returns>The version code.</returns>
    public static string getVersionCode()
    {
        return Singleton<NetManager>.Instance.getVersionCode();
    }

    /// <summary>
    /// Pay Inter CMP
    /// </summary>
    public static void CMPInitPurchase() {
        string userId = Singleton<UserDataManager>.Instance.UserId.ToString();
        string productIds = GamePurchaseManager.getProductIds();
        string appid = NetConfig.httpProtocolVer.ToString();//应用ID
        string platformType = "0";//国外
        Debugger.Log("CMPInitPurchase: " + userId + "  productIds : " + productIds); 
        // The device id is pushed to native before purchase init so the native purchase flow
        // already has it when CMPInitPurchase runs.
        Singleton<AndroidNativeUtils>.Instance.Call("setDeviceId", getDeviceId());
        Singleton<AndroidNativeUtils>.Instance.CMPInitPurchase(appid, userId, platformType, productIds);
    }

    public static void CMPRequestProducts() {
        Singleton<AndroidNativeUtils>.Instance.CMPRequestProducts();
    }

    public static void CMPBuyProduct(string productId) {
        string userId = Singleton<UserDataManager>.Instance.UserId.ToString();
        string platformType = "0";//国外
        Debugger.Log("CMPBuyProduct: " + userId + " productId: " + productId); 
        // The user id is read fresh on every buy, so a user change between init and purchase is
        // picked up here.
        Singleton<AndroidNativeUtils>.Instance.CMPBuyProduct (userId, platformType, productId);
    }
        
    /// <summary>
    /// show msg...
    /// </summary>
    /// <param name="text"></param>
    public static void showToast(string text) {
        // There is no typed wrapper for toasts, so the generic Call is used with the native method
        // name.
        Singleton<AndroidNativeUtils>.Instance.Call("showToast", text);
    }

    /// <summary>
    /// 打开反馈
    /// </summary>
    public static void openURLWebView(string url) {
        // This calls the same native openFeedback as openFeedBack but skips setting the user id,
        // device id and log path.
        Singleton<AndroidNativeUtils>.Instance.Call("openFeedback", url);
    }

	/// <summary>
	/// open feed back
	/// </summary>
	public static void openFeedBack() {
        string url = string.Empty;

		// The feedback page is chosen by channel: the GP channel gets one page and every other
		// channel gets the other.
		if (UmengUtils.m_channel == ChannelType.GP) {//gp
			url = "http://board.feedback.example/feedback/ar.html";
		} else {
			//国内渠道
			url = "http://board.feedback.example/feedback/ar_cn.html";
		}
		
        // User and device ids are set before openFeedback so the page opens with them. The log
        // file path is set afterwards.
        Singleton<AndroidNativeUtils>.Instance.Call("setUserId", Singleton<UserDataManager>.Instance.UserId.ToString());
        Singleton<AndroidNativeUtils>.Instance.Call("setDeviceId", getDeviceId());
        Singleton<AndroidNativeUtils>.Instance.Call("openFeedback", url);
        Singleton<AndroidNativeUtils>.Instance.Call("setLogFilePath", Utils.getLogFilePath());
    }

    /// <summary>
    /// 上报广告场景事件到AppsFlyer
    /// </summary>
    /// <param name="adScene">Ad scene.</param>
    public static void CMPAppsFlyerReportEvent(AdsManager.AD_SENCE adScene)
    {
        // Doubled braces are string.Format escapes for literal braces. Scene value 3 formats to
        // {"placement" : 3}.
        string emptyJson = "{{\"placement\" : {0}}}";

        emptyJson = string.Format(emptyJson, (int)adScene);

        Debug.LogError("AppsFlyer --> " + emptyJson);

        Singleton<AndroidNativeUtils>.Instance.CMPAppsFlyerReportEvent(AppsFlyerUtils.AppsFlyerEventEnum.AF_Advertisement, emptyJson);
    }

    // New Ad
    public static bool CanShowHitTopRewardedVideo(int scene, bool isClick) {
        // Forwards to the AndroidNativeUtils wrapper; isClick is not passed on.
        return Singleton<AndroidNativeUtils>.Instance.CanShowHitTopRewardedVideo(scene);
    }

    public static void ShowHitTopRewardedVideo(int scene) {
        Singleton<AndroidNativeUtils>.Instance.showHitTopRewardedVideo(scene);
    }
}
