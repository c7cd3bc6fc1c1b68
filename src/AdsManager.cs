/*
 * Decides when ads are shown and keeps the daily counts for them. Start picks the default
 * channels, reads an ordered list of video channels from cloud data and initialises all of them
 * through AdsUtils. initData then loads or resets the per-day counters, and each counter's setter
 * writes every change through to NativeDataManager so the counts survive a restart. Game code
 * calls gameStart and endGameAndCheckInsert around each match so long matches are counted and an
 * interstitial is shown every few of them. loginVideoIsCanShow must run before showLoginVideo,
 * because the latter uses the channel the former found ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : Singleton<AdsManager>
{
    public const int loginVideoMaxNum = 5;
    /// <summary>
    /// Coins passed to syncCoinData when the free-coin panel receives a completed video.
    /// </summary>
    public const int vidoRewardNum = 400;
    /// <summary>
    /// Daily interstitial count restored by initData; showInsertScreen shows nothing once
    /// curInsertNum reaches 0.
    /// </summary>
    public const int insertScreenMax = 99999;
    public const int insertPrepareInterval = 1;
    /// <summary>
    /// Length in whole seconds that a match must strictly exceed to count toward an interstitial.
    /// </summary>
    public static long insertScreenValidTime = 30L;
    /// <summary>
    /// Qualifying matches per interstitial: with 3, the third qualifying match shows one and resets
    /// the count.
    /// </summary>
    public static int insertScreenInterval = 3;

    private AdsManager.ADChannel _curVideoChannel = AdsManager.ADChannel.ID_Unity;
    /// <summary>
    /// Filled once by sortAdsIndexByCloudData in cloud order; loginVideoIsCanShow tries the entries
    /// front to back.
    /// </summary>
    private List<AdsManager.ADChannel> _curVideoChannelList = new List<AdsManager.ADChannel>();

    public ADChannel curVideoChannel
    {
        get
        {
            return _curVideoChannel;
        }
        set
        {
            _curVideoChannel = value;
        }
    }

    public List<AdsManager.ADChannel> curVideoChannelList
    {
        get
        {
            return _curVideoChannelList;
        }
        set
        {
            _curVideoChannelList = value;
        }
    }

    private AdsManager.ADChannel _curInsertChannel = AdsManager.ADChannel.ID_InsertScreen;
    public AdsManager.ADChannel curInsertChannel
    {
        get
        {
            return _curInsertChannel;
        }
        set
        {
            _curInsertChannel = value;
        }
    }

    private int _curVideoNum = 0;
    public int curVideoNum
    {
        get 
        {
            return _curVideoNum;
        }
        set
        {
            _curVideoNum = value;
            // Every assignment, including ++ and -- on the property, is persisted at once.
            Singleton<NativeDataManager>.Instance.SetLoginVideoCount(_curVideoNum);
        }
    }

    private int _curInsertNum = 0;
    public int curInsertNum
    {
        get
        {
            return _curInsertNum;
        }
        set
        {
            _curInsertNum = value;
            Singleton<NativeDataManager>.Instance.SetInsertScreenCount(_curInsertNum);
        }
    }

    /// <summary>
    /// Qualifying matches since the last interstitial; it is persisted, and initData restores it
    /// unless it resets the counters.
    /// </summary>
    private int _curInsertValidNum = 0;
    public int curInsertValidNum
    {
        get
        {
            return _curInsertValidNum;
        }
        set
        {
            _curInsertValidNum = value;
            Singleton<NativeDataManager>.Instance.SetInsertScreenValidNum(_curInsertValidNum);
        }
    }

    public bool isNewPlayer = false;

    /// <summary>
    /// Starts as true, so checkAndroid passes until Start reads the real value.
    /// </summary>
    private bool isExistGoogleMarket = true;

	void Start () 
    {
        // Must be set before checkAndroid runs, because on the GP channel checkAndroid returns
        // this field; if the check fails, no channel is set up or initialised.
        isExistGoogleMarket = Singleton<AndroidNativeUtils>.Instance.isExistGoogleMarket();
        if (!checkAndroid())
        {
            return;
        }
        curVideoChannel = AdsManager.ADChannel.ID_Supersonic;
        curInsertChannel = AdsManager.ADChannel.ID_InsertScreen;
        // The list must be filled before initAd runs, so that the cloud channels are initialised
        // as well.
        sortAdsIndexByCloudData();
        initAd();
	}

    private void sortAdsIndexByCloudData()
    {
        string section_Ad = "section_ad";
        string tempAdString = DeviceHelper.getCloudData(2, section_Ad);
        if(Debugger.ifLog)
        {
            Debugger.Log("lena ad cloud:" + tempAdString);
        }
        // Empty cloud data leaves the list empty, and loginVideoIsCanShow then falls back to
        // curVideoChannel alone.
        if(tempAdString == string.Empty)
        {
            return;
        }
        LitJson.JsonData tempAdJD = LitJson.JsonMapper.ToObject(tempAdString);
        // Expects an object such as {"ad_platform":[{"id":"1005"},{"id":"1001"}]}, which appends
        // 1005 and then 1001. If the key is missing, the default video channel is added instead;
        // if the value is not an array, nothing is added.
        if(((IDictionary)tempAdJD).Contains("ad_platform"))
        {
            LitJson.JsonData tempAdPlatformJD = tempAdJD["ad_platform"];
            if(tempAdPlatformJD.IsArray)
            {
                for(int i=0;i<tempAdPlatformJD.Count;i++)
                {
                    string tempAdPlatformString = (string)tempAdPlatformJD[i]["id"];
                    // Ids are strings in the JSON, and Int32.Parse throws on non-numeric text,
                    // which stops Start before initAd runs. Ids of 2001 and above are skipped, and
                    // duplicate ids are kept.
                    int tempAdId = Int32.Parse(tempAdPlatformString);
                    if(tempAdId<(int)ADChannel.ID_InsertScreen)
                    {
                        curVideoChannelList.Add((ADChannel)tempAdId);
                        if(Debugger.ifLog)
                        {
                            Debugger.Log("cloud Channel id :" + tempAdId);
                        }
                    }
                }
            }
        }
        else
        {
            if(Debugger.ifLog)
            {
                Debugger.Log("lena default ID_JINSHAN_VEDIO");
            }
            curVideoChannelList.Add(ADChannel.ID_JINSHAN_VEDIO);
        }
    }

    private void initAd()
    {
        // Default video and interstitial channels are initialised first, then each cloud channel
        // in order, repeats included.
        AdsUtils.initADByChannel(curVideoChannel);
        AdsUtils.initADByChannel(curInsertChannel);
        for(int i=0;i<curVideoChannelList.Count;i++)
        {
            AdsUtils.initADByChannel(curVideoChannelList[i]);
            if(Debugger.ifLog)
            {
                Debugger.Log("init video channel :" + curVideoChannelList[i]);
            }
        }
    }

    public void initData()
    {
        // Compares today, as a yyyyMMdd integer, with the stored first-activation value. Any later
        // day resets the counts to 5 videos, 99999 interstitials and 0 qualifying matches;
        // otherwise the persisted counts are restored.
        int tempCurDay = Int32.Parse(System.DateTime.Now.ToString("yyyyMMdd"));
        int tempFirstDay = Singleton<NativeDataManager>.Instance.getFistActivateDate();

        if (tempCurDay - tempFirstDay >= 1)
        {
            curVideoNum = loginVideoMaxNum;
            curInsertNum = insertScreenMax;
            curInsertValidNum = 0;
            if (Debugger.ifLog)
            {
                Debugger.Log("AdsManager new day, curInsertNum  is " + curInsertNum + " insertScreenMax is " + insertScreenMax);
            }
        }
        else
        {
            curVideoNum = Singleton<NativeDataManager>.Instance.GetLoginVideoCount();
            curInsertNum = Singleton<NativeDataManager>.Instance.GetInsertScreenCount();
            curInsertValidNum = Singleton<NativeDataManager>.Instance.GetInsertScreenValidNum();
            if (Debugger.ifLog)
            {
                Debugger.Log("AdsManager today curInsertNum is " + curInsertNum);
            }
        }
    }

    private long startGameTime;
    public void gameStart()
    {
        long stamp = DateTime.Now.Ticks;
        // Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds.
        startGameTime = stamp / 10000000;
    }

    public void endGameAndCheckInsert()
    {
        // No interstitial counting during the first game or while a guide step is active, and
        // startGameTime is left unchanged.
        if (Singleton<UserDataManager>.Instance.getIsFirstGame() || Singleton<GuideManager>.Instance.guideStep != eGuideStep.None)
        {
            return;
        }
        if (Debugger.ifLog)
        {
            Debugger.Log("AdsManager endGameAndCheckInsert curInsertNum is " + curInsertNum);
        }
        long stamp = DateTime.Now.Ticks;
        long endGameTime = stamp / 10000000;
        // Example: a start at second 1000 and an end at 1031 give 31, which is more than 30 and
        // counts; exactly 30 does not count.
        long insertValidTime = endGameTime - startGameTime;
        LorvelixUtils.reportBattleInfo((int)insertValidTime);
        if (Debugger.ifLog)
        {
            Debugger.Log("AdsManager curTime is " + endGameTime + " startGameTime is " + startGameTime + " insertScreenValidTime is " + insertScreenValidTime);
        }
        if (insertValidTime > insertScreenValidTime)
        {
            curInsertValidNum += 1;
            // Requests a preload whenever no interstitial is ready yet.
            if (!DeviceHelper.insertScreenAdCanShow(2, 0)) 
            {
                DeviceHelper.insertScreenAdPrepare(2);
            }
            if (Debugger.ifLog)
            {
                Debugger.Log("AdsManager curInsertValidNum is " + curInsertValidNum + " insertScreenInterval is " + insertScreenInterval);
            }
            // With an interval of 3 the counter goes 1, 2, 3. At 3 showInsertScreen is called and
            // the counter returns to 0, whether or not an ad was actually shown.
            if (curInsertValidNum >= insertScreenInterval)
            {
                showInsertScreen();
                curInsertValidNum = 0;
            }
            if (Debugger.ifLog)
            {
                Debugger.Log("AdsManager - is Valid curInsertValidNum :" + curInsertValidNum + " insertScreenInterval : " + insertScreenInterval);
            }
        }
        else
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("AdsManager - is not Valid");
            }
        }
        // Cleared after every check; gameStart sets it again for the next match.
        startGameTime = 0;
    }

    public void showInsertScreen()
    {
        // On the CN channel, only the distribution channels listed below may show interstitials;
        // any other channel returns here.
        if(UmengUtils.m_channel == ChannelType.CN)
        {
            if(!Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("oppo") && 
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("xiaomi") && 
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("yingyongbao") && 
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("qqbrowser") && 
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("txphone") && 
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("jiuyou") &&
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("wdj") && 
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("vivo") && 
                !Singleton<AndroidNativeUtils>.Instance.getChanel().Equals("youku"))
            {
                Debugger.Log("AdsManager showInsertScreen  not");
                return;
            }
        }
        Debugger.Log("AdsManager showInsertScreen  yes");
        if (Debugger.ifLog)
        {
            Debugger.Log("showInsertScreen 1");
        }
        // Today's interstitials are used up; initData restores them on a later day.
        if (curInsertNum <= 0)
        {
            return;
        }
        if (AdsUtils.adCanShow(AdsManager.AD_SENCE.SENCE_IMAGE, curInsertChannel))
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("AdsManager showInsertScreen 2");
            }
            // One interstitial is counted as soon as the ad is ready, and the next one is
            // preloaded after it is shown.
            curInsertNum--;
            AdsUtils.showAd(AdsManager.AD_SENCE.SENCE_IMAGE, curInsertChannel, false);
            if (Debugger.ifLog)
            {
                Debugger.Log("AdsManager showInsertScreen 3");
            }
            DeviceHelper.insertScreenAdPrepare(2);
        }
    }

    public bool loginVideoIsCanShow()
    {
        if (!checkAndroid())
        {
            return false;
        }
        bool tempIsCanShow = false;
        // Tries the channels in cloud order and stops at the first ready one, storing it in
        // curVideoChannel for showLoginVideo. If none is ready, curVideoChannel keeps its previous
        // value and false is returned.
        if (curVideoChannelList.Count > 0)
        {
            for (int i = 0; i < curVideoChannelList.Count; i++)
            {
                tempIsCanShow = AdsUtils.adCanShow(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, (AdsManager.ADChannel)curVideoChannelList[i]);
                if (Debugger.ifLog)
                {
                    Debugger.Log("Channel:" + (AdsManager.ADChannel)curVideoChannelList[i] + "is :" + tempIsCanShow);
                }
                if (tempIsCanShow)
                {
                    curVideoChannel = curVideoChannelList[i];
                    break;
                }
            }
        }
        else
        {
            tempIsCanShow = AdsUtils.adCanShow(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, curVideoChannel);
            if (Debugger.ifLog)
            {
                Debugger.Log("Channel:" + (AdsManager.ADChannel)curVideoChannel + "is :" + tempIsCanShow);
            }
        }
        return tempIsCanShow;
    }

    public bool showLoginVideo(bool isClick = false)
    {
        if (!checkAndroid())
        {
            return false;
        }
        // Uses curVideoChannel as last chosen by loginVideoIsCanShow, or else the one set in
        // Start.
        bool isSuccess = AdsUtils.showAd(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, curVideoChannel, isClick);
        return isSuccess;
    }

    /// <summary>
    /// The reward goes to whichever of the store, gift box, revive or free-coin panel is on top of
    /// the UI stack; otherwise nothing is granted.
    /// </summary>
    public void showLoginVideoComplete()
    {
        if (!checkAndroid())
        {
            return;
        }
        // Only the store and free-coin branches report the view, and only the free-coin branch
        // uses up a login video and adds vidoRewardNum coins.
        if (UIManager.GetStackTopUIType() == UIType.UI_DiamondStore)
        {
            GameObject tempStore = UIManager.GetUI(UIType.UI_DiamondStore);
            if (tempStore)
            {
                LorvelixUtils.reportAdsArchive(AD_SENCE.SENCE_LOGIN_VIDEO, 3);
                StorePanelManager store = tempStore.GetComponent<StorePanelManager>();
				store.OnVideoAdComplete();
			}
		}
		else if(UIManager.GetStackTopUIType() == UIType.UI_GIFT_BOX)
		{
		        GameObject tempStore = UIManager.GetUI(UIType.UI_GIFT_BOX);
			if (tempStore)
			{
				GiftBoxPanelManager store = tempStore.GetComponent<GiftBoxPanelManager>();
				store.OnVideoAdComplete();
			}

		}
		else if(UIManager.GetStackTopUIType() == UIType.UI_RelivePanel)
		{
		        GameObject tempStore = UIManager.GetUI(UIType.UI_RelivePanel);
			if (tempStore)
			{
				UIRelivePanel store = tempStore.GetComponent<UIRelivePanel>();
				store.OnVideoAdComplete();
			}

		}
		else if(UIManager.GetStackTopUIType() == UIType.UI_FreeAd)
		{
		        GameObject tempStore = UIManager.GetUI(UIType.UI_FreeAd);
			if (tempStore)
			{
				LorvelixUtils.reportAdsArchive(AD_SENCE.SENCE_LOGIN_VIDEO, 3);
				// Uses up one of today's login videos, persisted by the setter, before syncing the
				// 400-coin reward.
				curVideoNum--;
				Singleton<CommonHttpManager>.Instance.syncCoinData(null, vidoRewardNum);
				tempStore.GetComponent<UIFreeAdPanel>().videoComplete();
			}
		}
        if (Debugger.ifLog)
        {
            Debugger.Log("AdsManager - show Login Video Complete!");
        }
    }

    public void showOpenScreenAds(int scene)
    {
        // The CN channel never shows open-screen ads; elsewhere DeviceHelper decides from the
        // scene and the isNewPlayer flag.
        if (UmengUtils.m_channel == ChannelType.CN)
        {
            return;
        }
        if (DeviceHelper.openScreenAdCanShow(scene, isNewPlayer))
        {
            DeviceHelper.openScreenAdShow();
        }
    }

    public bool checkAndroid()
    {
        bool result = true;
        // True for every channel except GP, where it depends on the value Start read.
        if (UmengUtils.m_channel == ChannelType.GP)
        {
            result = isExistGoogleMarket;
        }
        return result;
    }

    public bool CanShowHitTopRewardedVideo(int scene, bool isClick)
    {
        return AdsUtils.CanShowHitTopRewardedVideo(scene,isClick);
    }

    public void ShowHitTopRewardedVideo(int scene)
    {
        AdsUtils.ShowHitTopRewardedVideo(scene);
    }

    /// <summary>
    /// Scene ids start at 1, so SENCE_LOGIN_VIDEO is 2 and SENCE_ROYALE_RESULT_DOUBLE is 8.
    /// </summary>
    public enum AD_SENCE
    {
        SENCE_IMAGE = 1,
        SENCE_LOGIN_VIDEO,
        SENCE_GIFTBOX_ONLINE_VIDEO,
        SENCE_GIFTBOX_5V5_VIDEO,
        SENCE_GIFTBOX_OFFLINE_VIDEO,
        SENCE_OFFLINE_RELIVE,
        SENCE_ONLINE_RELIVE,
        SENCE_ROYALE_RESULT_DOUBLE,
    }

    /// <summary>
    /// Video channels are numbered upward from 1001 and the interstitial is 2001;
    /// sortAdsIndexByCloudData uses 2001 as the cutoff between them.
    /// </summary>
    public enum ADChannel
    {
        ID_Unity = 1001,
        ID_Vungle,
        ID_Chartboost,
        ID_Mopub,
        ID_Supersonic,
        ID_ApplovinVideo,
        ID_Fyber,
        ID_AdClony,
        ID_InnerPush,
        ID_JINSHAN_VEDIO,
        ID_InsertScreen = 2001,
    }
}
