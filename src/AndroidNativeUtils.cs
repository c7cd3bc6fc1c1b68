using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Singleton wrapper over one Java helper object; every call below goes through it by method name,
/// so a misspelt name only fails at run time on the Java side.
/// </summary>
public class AndroidNativeUtils : Singleton<AndroidNativeUtils>
{
    private AndroidJavaObject m_AndroidObject;

	public AndroidNativeUtils ()
	{
    }

    void OnEnable()
    {
        // The Java object is created here, not in the constructor, so any call made before
        // OnEnable runs finds m_AndroidObject null.
        m_AndroidObject = new AndroidJavaObject("com.privifen.internalpush.CMPPromotionUtils");
    }

    /// <summary>
    /// All of these wrappers use CallStatic, so the Java methods must be static even though they
    /// are reached through an instance.
    /// </summary>
    public bool Call_bool(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<bool>(MethonName, args);
    }

    public string Call_string(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<string>(MethonName, args);
    }

    public long Call_long(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<long>(MethonName, args);
    }

    /// <summary>
    /// The generic type must match the Java return type exactly, or the JNI call fails.
    /// </summary>
    public int Call_int(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<int>(MethonName, args);
    }

    public float Call_float(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<float>(MethonName, args);
    }

    public void Call(string MethonName, params object[] args)
    {
        m_AndroidObject.CallStatic(MethonName, args);
    }

    /// <summary>
    /// change server json data to other language
    /// </summary>
    /// <param name="currentLanguage"></param>
    public void changeLanguage(string currentLanguage, string defultLanguage)
    {
        // Both language codes come from DeviceHelper.getLanguageStr, which gives an empty string
        // for languages it does not map.
        Call("changeLanguage", currentLanguage, defultLanguage);
    }

    public void reportData(string tableName,string data) {
        Call("reportData", tableName, data);
    }

    /// <summary>
    /// 当前网络状态
    /// 返回 0 -断网
    ///		1 -wifi
    ///		2 -2G
    ///		3 -3G
    ///		4 -4G
    ///		5 -未知网络
    /// </summary>
    public int getNetWorkState() {
        // The Java method name is getNetworkState, with a lower-case w, unlike this wrapper's
        // name.
        return Call_int("getNetworkState");
    }

	/// <summary>
	/// 获取云控数据
	/// </summary>
	/// <param name="fun_type"></param>
	/// <param name="section"></param>
	/// <returns></returns>
    public string getCloudData(int fun_type, string section) {
        return Call_string("getCloudData", fun_type, section);
    }

    /// <summary>
    ///  是否装了谷歌市场
    /// </summary>
    public bool isExistGoogleMarket() {
        return Call_bool("isExistGoogleMarket");
    }

    /// <summary>
    /// 是否安装了应用
    /// </summary>
    public bool isApplicationExsit(string packageName) {
        return Call_bool("isApplicationExsit", packageName);
    }

    public bool isInnerPushAppInstalled(string jsonDataForShow) {
        return Call_bool("isInnerPushAppInstalled", jsonDataForShow);
    }

    /// <summary>
    /// 获取deviceId
    /// </summary>
    public string getDeviceId() {
        return Call_string("getDeviceId");
    }

    /// <summary>
    /// 获取平台标识
    /// </summary>
    public string getDevicePlatform() {
        // The wrapper is named Platform but the Java method it calls is getDeviceBranch.
        return Call_string("getDeviceBranch");
    }

    /// <summary>
    /// 获取deviceModel
    /// </summary>
    public string getDeviceModel() {
        return Call_string("getDeviceModel");
    }

    /// <summary>
    /// 获取渠道
    /// </summary>
    public string getChanel() {
        return Call_string("getChanel");
    }

    /// <summary>
    /// 获取渠道ID
    /// </summary>
    public string getChanelId() {
        return Call_string("getChanelId");
    }

	/// <summary>
	/// 是否能显示开屏广告
	/// </summary>
	/// <returns><c>true</c> if this instance can show open screen; otherwise, <c>false</c>.</returns>
	/// <param name="scenes">Scenes.</param>
	/// <param name="isNewPlayer">If set to <c>true</c> is new player.</param>
	public bool canShowOpenScreen(int scenes, bool isNewPlayer) {
        // The scene and new-player flag are passed straight through; the decision is made on the
        // Java side.
        return Call_bool("canShowOpenScreen", scenes, isNewPlayer);
    }

    /// <summary>
    /// 展示开屏广告
    /// </summary>
    public void showOpenScreen() {
        Call("showOpenScreen");
    }

    /// <summary>
    /// 是否能显示内推结算卡片
    /// </summary>
    public bool canShowResultCard() {
        return Call_bool("canShowResultCard");
    }

    /// <summary>
    /// 获取结算卡片数据
    /// </summary>
    public string getResultCardData() {
        return Call_string("getResultCardData");
    }

	/// <summary>
	/// 内推结算卡点击统计
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void clickResultCard(string jsonData) {
        Call("clickResultCard", jsonData);
    }

    /// <summary>
    /// 是否显示设置卡片红点
    /// </summary>
    public bool canShowSettingCardRedDot() {
        return Call_bool("canShowSettingCardRedDot");
    }

    /// <summary>
    /// 是否展示内推设置卡片
    /// </summary>
    public bool canShowSettingCard() {
        return Call_bool("canShowSettingCard");
    }

    /// <summary>
    /// 获取设置卡片数据
    /// </summary>
    public string getSettingCardData() {
        return Call_string("getSettingCardData");
    }

	/// <summary>
	/// 内推设置卡片点击统计
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void clickSettingCard(string jsonData) {
        Call("clickSettingCard", jsonData);
    }

    /// <summary>
    /// 是否显示内推家庭游戏红点
    /// </summary>
    public bool canShowFamilyGamesRedDot() {
        return Call_bool("canShowFamilyGamesRedDot");
    }

    /// <summary>
    /// 是否显示内推家庭游戏卡片
    /// </summary>
    public bool canShowFamilyGamesCard() {
        return Call_bool("canShowFamilyGamesCard");
    }

    /// <summary>
    /// 获取家庭游戏卡片数据
    /// </summary>
    public string getFamilyGamesData() {
        return Call_string("getFamilyGamesData");
    }

	/// <summary>
	/// 家庭游戏卡片点击统计
	/// </summary>
	/// <param name="jsonData">Json data.</param>
	public void clickFamilyGameCard(string jsonData) {
        Call("clickFamilyGameCard", jsonData);
    }

    /// <summary>
    /// setDebugModel
    /// </summary>
    public void setDebugModel(bool isDebug)
    {
        Call("setDebugModel", isDebug);
    }

    /// <summary>
    /// 是否能显示内推视频
    /// </summary>
    public bool canShowRewardedVideo(int scene)
    {
        return Call_bool("canShowRewardedVideo", scene);
    }

    /// <summary>
    /// 是否能显示激励视频
    /// </summary>
    public bool canShowEvrozoVideo() {
        return Call_bool("canShowEvrozoVideo");
    }

    /// <summary>
    /// 显示内推视频
    /// </summary>
    public bool showRewardedVideo(int scene) {
        return Call_bool("showRewardedVideo", scene);
    }

	/// <summary>
	/// 显示激励视频
	/// </summary>
	/// <returns><c>true</c>, if evrozo video was shown, <c>false</c> otherwise.</returns>
	public bool showEvrozoVideo() {
        return Call_bool("showEvrozoVideo");
    }
    
    /// <summary>
    /// 是否显示Hit video ad广告提示
    /// </summary>
    /// <param name="scene">场景ID</param>
    public bool CanShowHitTopRewardedVideo(int scene) {
        // The scene argument is not forwarded; the Java method is called with no arguments.
        return Call_bool("canShowHitTopRewardedVideo");
    }

    /// <summary>
    /// 显示Hit video ad广告提示
    /// </summary>
    public void showHitTopRewardedVideo(int scene) {
        // As above, scene is taken but not passed on.
        Call("showHitTopRewardedVideo");
    }

    /// <summary>
    /// 内推暂停广告预加载
    /// </summary>
    /// <param name="adType">广告类型</param>
    public void insertScreenAdPrepare(int adType) {
        // Java method names here are prepareAd, showAd and adCanShow, not the C# names.
        Call("prepareAd", adType);
    }

    /// <summary>
    /// 内推暂停广告展示
    /// </summary>
    /// <param name="adType">广告类型</param>
    /// <param name="Scene">场景ID</param>
    public void insertScreenAdShow(int adType, int scene) {
        Call("showAd", adType, scene);
    }

    /// <summary>
    /// 是否 内推广告 admob adcolony fb 
    /// </summary>
    /// <param name="adType">广告类型</param>
    /// <param name="Scene">场景ID</param>
    public bool insertScreenAdCanShow(int adType, int scene) {
        return Call_bool("adCanShow", adType, scene);
    }

    /// <summary>
    /// setNotify
    /// </summary>
    public void setNotify(int id,string title,string des,long time) {
        // time is sent as a Java long; its unit and meaning are set by the Java side.
        Call("setNotify", id,title,des,time);
    }

    /// <summary>
    /// cancelNotify
    /// </summary>
    public void cancelNotify(int id)
    {
        // The Java method is cancelNotification; id must match the one given to setNotify.
        Call("cancelNotification", id);
    }

	/// <summary>
	/// 邀请好友
	/// </summary>
	/// <param name="inviteMsg">Invite message.</param>
	public void sendInviteFriend(string inviteMsg) {
        Call("sendInviteFriend", inviteMsg);
    }

	/// <summary>
	/// 是否是安装Messenger
	/// </summary>
	/// <returns><c>true</c> if this instance is messenger installed; otherwise, <c>false</c>.</returns>
    public bool isMessengerInstalled() {
        return Call_bool("isMessengerInstalled");
    }

	/// <summary>
	/// 是否安装Facebook
	/// </summary>
	/// <returns><c>true</c> if this instance is facebook installed; otherwise, <c>false</c>.</returns>
    public bool isFacebookInstalled() {
        return Call_bool("isFacebookInstalled");
    }

	/// <summary>
	/// 是否安装Twitter
	/// </summary>
	/// <returns><c>true</c> if this instance is twitter installed; otherwise, <c>false</c>.</returns>
    public bool isTwitterInstalled() {
        return Call_bool("isTwitterInstalled");
    }

	/// <summary>
	/// 是否安装微信
	/// </summary>
	/// <returns><c>true</c> if this instance is wechat installed; otherwise, <c>false</c>.</returns>
    public bool isWechatInstalled() {
        return Call_bool("isWechatInstalled");
    }

	/// <summary>
	/// 是否安装QQ
	/// </summary>
	/// <returns><c>true</c> if this instance is qq installed; otherwise, <c>false</c>.</returns>
    public bool isQQInstalled() {
        return Call_bool("isQQInstalled");
    }

	/// <summary>
	/// 分享消息到Messenger
	/// </summary>
	/// <param name="sceneType">Scene type.</param>
	/// <param name="msg">Message.</param>
	/// <param name="imgPath">Image path.</param>
	public void shareToMessenger(int sceneType, string msg, string imgPath) {
        Call("shareToMessenger", sceneType, msg, imgPath);
    }

	/// <summary>
	/// 分享消息到微信
	/// </summary>
	/// <param name="sceneType">Scene type.</param>
	/// <param name="msg">Message.</param>
	/// <param name="imgPath">Image path.</param>
	public void shareToWechat(int sceneType, string msg, string imgPath) {
        Call("shareToWechat", sceneType, msg, imgPath);
    }

	/// <summary>
	/// 分享到QQ
	/// </summary>
	/// <param name="sceneType">Scene type.</param>
	/// <param name="msg">Message.</param>
	/// <param name="imgPath">Image path.</param>
	public void shareToQQ(int sceneType, string msg, string imgPath) {
        Call("shareToQQ", sceneType, msg, imgPath);
    }

	/// <summary>
	/// 分享到系统
	/// </summary>
	/// <param name="sceneType">Scene type.</param>
	/// <param name="msg">Message.</param>
	/// <param name="imgPath">Image path.</param>
	public void shareToSystem(int sceneType, string msg, string imgPath) {
        Call("shareToSystem", sceneType, msg, imgPath);
    }

    /// <summary>
    /// share Image To QQ;
    /// </summary>
    /// <param name="sceneType"></param>
    /// <param name="localImagePath"></param>
    public void shareImageToQQ(int sceneType,string localImagePath,int targetScene) {
        Call("shareImageToQQ",sceneType,localImagePath,targetScene);
    }

    /// <summary>
	/// 微博分享图片
	/// </summary>
	/// <param name="sceneType">Scene type.</param>
	/// <param name="imagePath">Image path.</param>
	public void shareImageToSinaWeibo(int sceneType,string imagePath,int targetScene) {
        Call("shareImageToSinaWeibo",sceneType,imagePath,targetScene);
    }

    /// <summary>
    /// share Image To Wechat
    /// </summary>
    /// <param name="sceneType"></param>
    /// <param name="imagePath"></param>
    /// <param name="targetScene"></param>
    public void shareImageToWechat(int sceneType, string imagePath, int targetScene) {
        Call("shareImageToWechat", sceneType, imagePath, targetScene);
    }

	/// <summary>
	/// 分享图片到Facebook
	/// </summary>
	/// <param name="sceneType">Scene type.</param>
	/// <param name="imagePath">Image path.</param>
	public void shareImageToFacebookTimeLine(int sceneType, string imagePath) {
        Call("shareImageToFacebookTimeLine", sceneType, imagePath);
    }

    /// <summary>
    /// share To Twitter;
    /// </summary>
    /// <param name="sceneType"></param>
    /// <param name="targetUrl"></param>
    /// <param name="imgPath"></param>
    public void shareToTwitter(int sceneType,string description, string targetUrl,string imgPath) {
        Call("shareToTwitter", sceneType, description, targetUrl, imgPath);
    }

    /// <summary>
	/// 分享图片到instagram
	/// </summary>
	/// <param name="sceneType">Scene type.</param>
	/// <param name="imgPath">Image path.</param>
	public void shareImageInstagram(int sceneType, string imgPath) {
        Call("shareImageInstagram", sceneType, imgPath);
    }

    /// <summary>
    /// init google pay
    /// </summary>
    public void CMPInitPurchase(string appid, string userId, string platformType, string productIdJson) {
        // productIdJson is passed as a string as is; the Java side parses it.
        Call("CMPInitPurchase", appid, userId, platformType, productIdJson);
    }

    public void CMPBuyProduct(string userId, string platformType, string productId) {
        Call("CMPBuyProduct", userId,platformType, productId);
    }

    public void CMPRequestProducts() {
        Call("CMPRequestProducts");
    }

    /// <summary>
    /// is heteromorphism phone
    /// </summary>
    public bool isHeteromorphism() {
        return Call_bool("isHeteromorphism");
    }

    public void CMPAppsFlyerReportEvent(string eventName, string jsonValue) {
        // jsonValue must already be JSON text; it is not checked here.
        Call("CMPAppsFlyerReportEvent", eventName, jsonValue);
    }
}
