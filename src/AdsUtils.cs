/// <summary>
/// Ad calls by scene and channel, over DeviceHelper. Interstitials (SENCE_IMAGE or
/// ID_InsertScreen) use the insert-screen ad of type 2, the cross-promotion channel uses the inner
/// video, and every other video channel uses the plug-in's rewarded video.
/// </summary>
public static class AdsUtils
{
    private const int insertAdType = 2;

    private static bool isInsert(AdsManager.AD_SENCE scene, AdsManager.ADChannel channel)
    {
        return scene == AdsManager.AD_SENCE.SENCE_IMAGE || channel == AdsManager.ADChannel.ID_InsertScreen;
    }

    /// <summary>
    /// Only interstitials need loading ahead; the video channels load themselves.
    /// </summary>
    public static void initADByChannel(AdsManager.ADChannel channel)
    {
        if (channel == AdsManager.ADChannel.ID_InsertScreen)
        {
            DeviceHelper.insertScreenAdPrepare(insertAdType);
        }
    }

    public static bool adCanShow(AdsManager.AD_SENCE scene, AdsManager.ADChannel channel)
    {
        if (isInsert(scene, channel))
        {
            return DeviceHelper.insertScreenAdCanShow(insertAdType, (int)scene);
        }
        if (channel == AdsManager.ADChannel.ID_InnerPush)
        {
            return DeviceHelper.innerVideoCanShow((int)scene, false);
        }
        return DeviceHelper.evrozoVideoCanShow();
    }

    /// <summary>
    /// Returns whether an ad was shown; nothing is shown when none is ready.
    /// </summary>
    public static bool showAd(AdsManager.AD_SENCE scene, AdsManager.ADChannel channel, bool isClick)
    {
        if (!adCanShow(scene, channel))
        {
            return false;
        }
        if (isInsert(scene, channel))
        {
            DeviceHelper.insertScreenAdShow(insertAdType, (int)scene);
            return true;
        }
        if (channel == AdsManager.ADChannel.ID_InnerPush)
        {
            return DeviceHelper.showInnerpushVideo((int)scene, isClick);
        }
        return DeviceHelper.showEvrozoVideo();
    }

    public static bool CanShowHitTopRewardedVideo(int scene, bool isClick)
    {
        return DeviceHelper.CanShowHitTopRewardedVideo(scene, isClick);
    }

    public static void ShowHitTopRewardedVideo(int scene)
    {
        if (DeviceHelper.CanShowHitTopRewardedVideo(scene, true))
        {
            DeviceHelper.ShowHitTopRewardedVideo(scene);
        }
    }

    /// <summary>
    /// Told by the ad SDK that a video for scene has loaded.
    /// </summary>
    public static void prepareComplete(AdsManager.AD_SENCE scene)
    {
        Debugger.Log("AdsUtils prepareComplete scene " + scene);
    }
}
