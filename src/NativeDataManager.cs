/*
 * Persists the player's profile, currency, scores, ad and push counters, analytics flags, A/B test
 * state and cached server config in Unity PlayerPrefs, one key per value. Most public get/set
 * pairs go through the private typed helpers, and the rest call PlayerPrefs directly with the same
 * conventions: booleans are stored as 0/1 ints, and longs are stored as strings. Nothing is cached
 * in memory, so every getter reads PlayerPrefs afresh, and nothing here calls PlayerPrefs.Save.
 * Several keys are built at run time by appending a skin, hero, arena type or id to a constant
 * prefix. The A/B test methods form a small state machine over three keys that must be set up in
 * order: first date, group, then per-day level.
 */
using System.Text;
using System;
using UnityEngine;
public class NativeDataManager : Singleton<NativeDataManager>
{
	//玩家数据
	private const string KEY_USERID = "userId";
	private const string KEY_NICK_NAME = "nickname";
	private const string KEY_COIN_NUM = "goldCoinCount";
	private const string KEY_DIAMOND_NUM = "diamondCount";
	private const string KEY_CUR_SKIN_ID = "skinId";
	private const string KEY_CUR_SKIN_RES_ID = "skinResId";
	/// <summary>
	/// The flag behind getIsNewUser and saveNewUser is stored under this key, which is named
	/// differently from its constant.
	/// </summary>
	private const string KEY_IS_NEW_USER = "guide";
	private const string KEY_BEST_SCORE = "bestScore";
	private const string KEY_FINAL_SCORE = "finalScore";
	private const string KEY_ARENA_TYPE = "arenatype";

	//新增的解锁金币皮肤
	private const string KEY_NEW_SKIN_UNLOCK = "newSkinUnlock";

	//竞技场
	private const string KEY_ARENADATA = "ARENADATA";
	private const string KEY_OFFLINE_BEST_SCORE = "AIBestScore";
	private const string KEY_ONLINE_BEST_SCORE = "BattleBestScore";
	private const string KEY_NEW_GAMER = "arenanewgamer";
	private const string KEY_NEW_GAMER_REPORT = "arenanewgamerReport";
	private const string KEY_ON_LINE = "online";//标记是否在线
	private const string KEY_FIRST_ACTIVE_DATA = "FistActivateDate";
	//KEY_UPLOAD_FIRST_DAY_BEST_SCORE 是否上传第一天历史记录
	private const string KEY_UPLOAD_FIRST_DAY_BEST_SCORE = "isUploadingFistDayBestScore";

	//玩家游戏时长
	private const string KEY_TOTAL_STARTUP_GAME = "totalStartUpgame";

	//是否是测试帐号
	private const string KEY_TEST = "test";

	private const string KEY_LANGUAGE = "LANGUAGE";

	//暂存昵称
	private const string KEY_TMP_NICK_NAME = "tempNickName";

	//登陆界面ad次数
	private const string KEY_HOME_VIDEO_COUNT = "LoginVideoCount";

	//暂存插屏广告
	private const string KEY_INSERTSCREEN_AD = "insertScreenValidNum_AD";
	//暂存插屏广告显示条数
	private const string KEY_INSERTSCREEN_AD_NUM = "insertScreenValidNum_AD_NUM";

	//添加解锁英雄后台控制
	private const string KEY_ARENA_UNLOCK_RIGHT = "arenaunlockright_";
	private const string KEY_BATTLE_RESULT_DATA = "battleresultdata";

	//日志信息
	private const string KEY_DIAMOND_LOG = "diamond_log";
	private const string KEY_COIN_LOG = "coin_log";
	private const string KEY_BATTLE_REWARD = "battle_reward";
	private const string KEY_BATTLE_NUM = "battle_num";

    //看广告发金币
    private const string KEY_LASTEST_UTC = "lastest_utc";

    // 看6个视频
    private const string KEY_SIX_VEDIO_UTCTIME = "six_vedio_utctime";

	//网络check数据
	private const string KEY_NET_CHECK_OUT = "net_check_out";

	//versionCode为0时启用旧货币体系为1启用新货币体系
	private const string KEY_NEW_MONEY_SYSTEM = "newMoneySystem";

	//皮肤是否已购买
	private const string KEY_SKIN_HAS_BUY  = "skinHaveBuy";

	//Umeng金币上传统计时间COUNT
    private const string KEY_PLAYER_GOLD_UP_TIME = "Player_GoldUpTime";

	//界面点击事件统计
	private const string KEY_UMENG_TIME_BAR_TOUCH = "umeng_timebartouch";

	//客户端公告上传
	private const string KEY_UMENG_TIMER_BAR = "umeng_timebar";

	private const string KEY_ACTIVITY_NOTICE_BOARD_TIME = "activityNoticeBoardTime";

	//双人5V5匹配数据缓存
	private const string KEY_5V5_PAIR_DATA = "5V5PairData";

	//5V5开始游戏时间统计
	private const string KEY_5V5_START_TIME = "5v5StartTime";

	//应用内push统计
	private const string KEY_INNERPUSH_GAMEOVER_COUNT = "InnerPushGameOverCount";
	private const string KEY_INNERPUSH_RESULT_SHOW_COUNT = "InnerPushResultShowCount";

	//0: 普通奖励 1: 翻倍奖励 2: 女王合体奖励
    private const string KEY_ACCEPT_AWARD = "ACCEPT_AWARD";

	//是否拉去数据成功
	private const string KEY_SYNC_DATA_SUCCEED = "sync_data_succeed";

    // is show new tab 
    private const string KEY_IS_SHOW_NEW_SKIN_TAB = "is_show_new_skin_tab";

	//老玩家领取了小奖励
	private const string KEY_IS_OLD_USER_ACCEPT_AWARD = "is_old_user_accept_award";

	// 金币跑马灯刷新次数
	private const string KEY_GOLD_MARQUEE_COUNT = "gold_marquee_count";

	// 老用户游戏次数
	private const string KEY_OLD_USER_GAME_NUM = "old_user_game_num";

	//统计激活游戏
	private const string KEY_REGISTER_FLAG = "register_flag";

	private const string KEY_AI_ABTEST = "KEY_AI_ABTEST";

	private const string KEY_AI_ABTEST_DATE = "KEY_AI_ABTEST_DATE";

	private const string KEY_AI_ABTEST_DATE_LEVEL = "KEY_AI_ABTEST_DATE_LEVEL";

    //key get giftbox counts day 
    private const string KEY_GET_GIFT_BOX_COUNTS_DAY = "key_get_gift_box_counts_day";

    //key get giftbox coutns viedeo day
    private const string KEY_GET_GIFT_BOX_VIDEO_DAY = "key_get_gift_box_video_day";

	// key_has_click_gift_box
	private const string KEY_HAS_CLICK_GIFT_BOX = "key_has_click_gift_box";

    //key get get gift box level
    private const string KEY_GET_GIFT_BOX_LEVEL = "key_get_gift_box_level";

    //key has purchase not enough
    private const string KEY_PURCHASE_NOT_ENOUGH = "key_purchase_not_enough";

    //game config
    private const string KEY_GAME_CONFIG_VERSION = "key_game_config_version";
    private const string KEY_GAME_CONFIG = "key_game_config";

	//最近一次的最高分
    private const string KEY_ONLINE_MAXSCORE_DAY = "KEY_ONLINE_MAXSCORE_DAY";
    private const string KEY_OFFLINE_MAXSCORE_DAY = "KEY_OFFLINE_MAXSCORE_DAY";
	//存储记录时间
	private const string KEY_MAXSCORE_DATE = "KEY_MAXSCORE_DATE";

	private const string KEY_LATEST_UPDATETIP_VERSION = "key_latest_updatetip_version";
	private const string KEY_TWO_NEW_HEROS_145_PANEL_SHOW = "KEY_TWO_NEW_HEROS_146_147_PANEL_SHOW";

	//是否是首次复活广告
	private const string KEY_FIRST_AD_RELIVE = "KEY_FIRST_AD_RELIVE";
    private const string KEY_IS_SHOW_LOGIN_GAME_CENTER_DIALOG = "KEY_IS_SHOW_LOGIN_GAME_CENTER_DIALOG";
    /// <summary>
    /// This is the only key constant visible outside the class, and no method in this class reads
    /// or writes it.
    /// </summary>
    public const string QUALIFYING_SAVE_DATA_KEY = "QUALIFYING_SAVE_DATA_KEY";
    private const string KEY_GAME_CENTER_ACCOUNT_ID = "KEY_GAME_CENTER_ACCOUNT_ID";

	private const string KEY_WEEK_CARD_PERPETUAL = "KEY_WEEK_CARD_PERPETUAL";
	private const string KEY_WEEK_CARD_COMMON = "KEY_WEEK_CARD_COMMON";
	private const string KEY_WEEK_CARD_COMMONREMAIN = "KEY_WEEK_CARD_COMMONREMAIN";
	private const string KEY_WEEK_CARD_ADVANCE = "KEY_WEEK_CARD_ADVANCE";
	private const string KEY_WEEK_CARD_ADVANCEREMAIN = "KEY_WEEK_CARD_ADVANCEREMAIN";
	private const string KEY_NOTICE_VERSION = "KEY_NOTICE_VERSION";
	private const string KEY_NOTICE_JSONDATA = "KEY_NOTICE_JSONDATA";

	private const string KEY_LATEST_VERSION = "KEY_LATEST_VERSION";
    /**************************数据存储*************************************/
	private void save(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	private void save(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	/// <summary>
	/// PlayerPrefs has no double slot, so the value is narrowed to float. A later getFloatValue
	/// returns it with single precision only.
	/// </summary>
	private void save(string key, double value)
	{
		PlayerPrefs.SetFloat(key, (float)value);
	}

	private void save(string key, bool value)
	{
		// A bool is stored as int 1 for true and 0 for false. This is the form that getBoolValue
		// and the 0/1 checks further down expect.
		PlayerPrefs.SetInt(key, value == true ? 1 : 0);
	}

	private void save(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	private int getIntValue(string key, int nDefaultValue)
	{
		return PlayerPrefs.GetInt(key, nDefaultValue);
	}

	private float getFloatValue(string key, float fDefaultValue)
	{
		return PlayerPrefs.GetFloat(key, fDefaultValue);
	}

	private string getStringValue(string key, string strDefaultValue)
	{
		return PlayerPrefs.GetString(key, strDefaultValue);
	}

	private bool getBoolValue(string key, bool bDefaultValue)
	{
		// Only a stored 1 reads as true; any other stored int reads as false. When the key is
		// missing, the default is turned into 1 or 0 first, so it comes back unchanged.
		return PlayerPrefs.GetInt(key, bDefaultValue == true ? 1 : 0) == 1 ? true : false;
	}

	//用户ID
	public int getUserId(int nDefaultValue = -1)
	{
		// When no id has ever been saved, -1 is returned by default, which lets callers tell "no
		// account yet" from a real id.
		return getIntValue(KEY_USERID, nDefaultValue);
	}

	public void saveUserId(int nUserId)
	{
		save(KEY_USERID, nUserId);
	}

	public void saveSyncDataSucceed(int syncdataState)
	{
		save(KEY_SYNC_DATA_SUCCEED, syncdataState);
	}

	public int getSyncDataSucceed(){
		// This returns -1 when nothing was ever saved, so callers can separate "never synced" from
		// any state value they store.
		return getIntValue(KEY_SYNC_DATA_SUCCEED, -1);
	}

	//昵称
	public string getNickName(string strDefaultValue = "")
	{
		return getStringValue(KEY_NICK_NAME, strDefaultValue);
	}

	public void saveNickName(string strNickName)
	{
		save(KEY_NICK_NAME, strNickName);
	}

	//金币数
	public int getCoinNum(int nDefaultValue = 0)
	{
		return getIntValue(KEY_COIN_NUM, nDefaultValue);
	}

	public void saveCoinNum(int num)
	{
		save(KEY_COIN_NUM, num);
	}

	//钻石
	public int getDiamondNum(int nDefaultValue = 0)
	{
		return getIntValue(KEY_DIAMOND_NUM, nDefaultValue);
	}

	public void saveDiamondNum(int num)
	{
		save(KEY_DIAMOND_NUM, num);
	}

	//皮肤
	public int getSkinId(int nDefaultValue = 1)
	{
		return getIntValue(KEY_CUR_SKIN_ID, nDefaultValue);
	}

	public void saveSkinId(int nSkinId)
	{
		save(KEY_CUR_SKIN_ID, nSkinId);
	}

	public int getResSkinId(int nDefaultValue = 1)
	{
		return getIntValue(KEY_CUR_SKIN_RES_ID, nDefaultValue);
	}

	public void saveResSkinId(int nResSkinId)
	{
		save(KEY_CUR_SKIN_RES_ID, nResSkinId);
	}

	//判断是否是新用户
	public bool getIsNewUser(bool bDefaultValue = false)
	{
		// The bDefaultValue parameter is not used. A missing key reads as 0 and counts as new, and
		// saveNewUser(true) stores 1, which this getter then reports as false (not new).
		return PlayerPrefs.GetInt(KEY_IS_NEW_USER , 0) == 0;
	}

	public void saveNewUser(bool bIsNewUser)
	{
		save(KEY_IS_NEW_USER, bIsNewUser);
	}

	//最高分
	public int getBestScore(int nDefaultValue = 0)
	{
		return getIntValue(KEY_BEST_SCORE, nDefaultValue);
	}

	public void saveBestScore(int nBestScore)
	{
		save(KEY_BEST_SCORE, nBestScore);
	}

	//最新成绩
	public void saveFinalScore(int nFinalScore)
	{
		save(KEY_FINAL_SCORE, nFinalScore);
	}

	//竞技场类型
	public int getArenaType(EArenaType emDefaultType = EArenaType.eLow)
	{
		// The arena type is stored as a plain int, and the enum default is cast to int, so callers
		// must cast the result back to EArenaType.
		return getIntValue(KEY_ARENA_TYPE, (int)emDefaultType);
	}

	public void saveArenaType(int nType)
	{
		save(KEY_ARENA_TYPE, nType);
	}

    //新皮肤解锁。
    public bool getIsNewSkinUnlock( bool bDefalutValue = false)
    {
        // Unlike getBoolValue, any nonzero stored int reads as true here, not only 1.
        return getIntValue(KEY_NEW_SKIN_UNLOCK, bDefalutValue == true ? 1 : 0)==0 ? false : true ;
    }

    public void setIsNewSkinUnlock(bool bIsNewSkinUnlock)
    {
        save(KEY_NEW_SKIN_UNLOCK , bIsNewSkinUnlock);
    }

	//竞技场数据
	public string getArenaData(string strDefaultData = "")
	{
		return getStringValue(KEY_ARENADATA, strDefaultData);
	}

	public void saveArenaData(string strArenaData)
	{
		save(KEY_ARENADATA, strArenaData);
	}

	public bool getSkinUnlock(string key , bool bDefaultValue = false)
	{
		// The caller supplies the full key, which shares the PlayerPrefs namespace with every
		// constant in this class, so a key equal to one of them would overwrite that value.
		return getBoolValue(key , bDefaultValue);
	}

	public void saveSkinState(string key , bool bUnlock)
	{
		save(key , bUnlock);
	}

	//老用户是否领取过小奖励 0:小奖励  1:大奖励
	public void setOldUserAcceptAward(int type)
	{
		save(KEY_IS_OLD_USER_ACCEPT_AWARD, type);
	}

	public int getOldUserAcceptAward()
	{
		// The default -1 means neither award type (0 or 1) has been recorded yet.
		return getIntValue(KEY_IS_OLD_USER_ACCEPT_AWARD, -1);
	}

	//刷新跑马灯次数
	public void setGoldMarqueeCount(int nCount)
	{
		save(KEY_GOLD_MARQUEE_COUNT, nCount);
	}

	public int getGoldMarqueeCount()
	{
		return getIntValue(KEY_GOLD_MARQUEE_COUNT, 0);
	}

	//非实时对战最高分
	public int getOfflineBestScore()
	{
		return getIntValue(KEY_OFFLINE_BEST_SCORE, 0);
	}

	public void saveOfflineBestScore(int nOfflineBestScore)
	{
		save(KEY_OFFLINE_BEST_SCORE, nOfflineBestScore);
	}

	//实时对战最高分
	public int getOnlineBestScore()
	{
		return getIntValue(KEY_ONLINE_BEST_SCORE, 0);
	}

	public void saveOnlineBestScore(int nBestScore)
	{
		save(KEY_ONLINE_BEST_SCORE, nBestScore);
	}

	//最后一局得分
	public void setFinalScore(int score)
	{
		// This writes the same key as saveFinalScore, so either setter feeds getFinalScore.
		save(KEY_FINAL_SCORE, score);
	}

	public int getFinalScore()
	{
		return getIntValue(KEY_FINAL_SCORE, 0);
	}

	public void setArena20161115(int date)
	{
		// The value is written once at most: only while the stored value is still 0 (never set)
		// and the given date number is below the fixed bound. Later calls do nothing.
		if(getArena20161115() == 0 && date < 20161122)
		{
			// The analytics event is sent before the value is saved, and only on the call that
			// actually stores it.
			UmengUtils.m_builder.SendMessageByID(GAEventType.ARENANEWGAMER, ""+date);
			save(KEY_NEW_GAMER, date);
		}
	}

	public int getArena20161115()
	{
		return getIntValue(KEY_NEW_GAMER, 0);
	}

	public void setArena20161115Report(EArenaType type)
	{
		// The arena type is appended to the prefix, so each type has its own report flag: for
		// example, type 2 uses the key "arenanewgamerReport2".
		save(KEY_NEW_GAMER_REPORT+((int)type).ToString(), 1);
	}

	public bool getArena20161115Report(EArenaType type)
	{
		if(getIntValue(KEY_NEW_GAMER_REPORT+((int)type).ToString(), 0) == 0)
			return false;
		return true;
	}

	//记录是否在线
	public void setOnline(bool _online)
	{
		save(KEY_ON_LINE, _online);
	}

	public bool getOnline()
	{
		return getBoolValue(KEY_ON_LINE,false);
	}

	//首次激活日期
	public void setFistActivateDate(int date)
	{
		save(KEY_FIRST_ACTIVE_DATA, date);
	}

	public int getFistActivateDate()
	{
		return getIntValue(KEY_FIRST_ACTIVE_DATA, 0);
	}

	//若在比赛中时付款，需要重新上传历史记录，便认为是新用户，展示第一天数据，需防止漏掉上传历史记录
	public void setIsUploadingFistDayBestScore(bool upload)
	{
		save(KEY_UPLOAD_FIRST_DAY_BEST_SCORE, upload);
	}

	public bool getIsUploadingFistDayBestScore()
    {
        // This defaults to true, so until something explicitly saves false, the first-day best
        // score is treated as still needing upload.
        return getBoolValue(KEY_UPLOAD_FIRST_DAY_BEST_SCORE, true);
    }

	//设置游戏次数
	public void settotalStartUpGame(int num)
	{
		save(KEY_TOTAL_STARTUP_GAME, num);
	}

	public int getTotalStartUpGame()
	{
		// The start-up count defaults to 1, not 0, so the first session already counts as one.
		return getIntValue(KEY_TOTAL_STARTUP_GAME, 1);
	}

	public bool getTesting()
	{
		// While no value has been saved, the test flag comes from
		// GameValues.Instance.isTestPlayer. Once saved, the stored value wins.
		return getBoolValue(KEY_TEST, GameValues.Instance.isTestPlayer);
	}

	public void setTesting(bool test)
	{
		save(KEY_TEST, test);
	}

	public void SetLanguage(SystemLanguage type)
	{
		save(KEY_LANGUAGE, (int)type);
	}

	public int GetLanguage()
	{
		// When unset, this returns the int value of SystemLanguage.Afrikaans, which callers can
		// compare against to detect "no language chosen".
		return getIntValue(KEY_LANGUAGE,(int)SystemLanguage.Afrikaans);
	}

	public void SetTempNickName(string name)
	{
		save(KEY_TMP_NICK_NAME, name);
	}

	public string GetTempNickName()
	{
		return getStringValue(KEY_TMP_NICK_NAME, string.Empty);
	}

	public void SetLoginVideoCount(int longinVideoCount)
	{
		save(KEY_HOME_VIDEO_COUNT, longinVideoCount);
	}

	public int GetLoginVideoCount()
	{
		// This defaults to 5 when no login video count has been saved.
		return getIntValue(KEY_HOME_VIDEO_COUNT,5);
	}

	public void SetInsertScreenCount(int insertScreenCount)
	{
		save(KEY_INSERTSCREEN_AD, insertScreenCount);
	}

	public int GetInsertScreenCount()
	{
		// This defaults to 99999 when no count has been saved.
		return getIntValue(KEY_INSERTSCREEN_AD, 99999);
	}

	public int getAcceptAward()
	{
		return getIntValue(KEY_ACCEPT_AWARD, -1);
	}

	public void setAcceptAward(int award)
	{
		save(KEY_ACCEPT_AWARD, award);
    }

	public void SetInsertScreenValidNum(int insertScreenValidNum)
	{
		save(KEY_INSERTSCREEN_AD_NUM, insertScreenValidNum);
	}

	public int GetInsertScreenValidNum()
	{
		return getIntValue(KEY_INSERTSCREEN_AD_NUM, 0);
	}

	public void setNewArenaUnlock(int type)
	{
		// The arena type is appended to the prefix. For example, type 3 writes
		// "arenaunlockright_3" as 1, which getArenaUnlockRight reads as true.
		save(KEY_ARENA_UNLOCK_RIGHT+type.ToString(), true);
		PlayerPrefs.SetInt(KEY_ARENA_UNLOCK_RIGHT+type.ToString(), 1);
	}

	public bool getArenaUnlockRight(int type)
	{
		return getBoolValue(KEY_ARENA_UNLOCK_RIGHT+type.ToString(), false);
	}

	//保存战局记录
	public void saveBattleResultData(string strLog)
	{
		save(KEY_BATTLE_RESULT_DATA, strLog);
	}
	//获取战局记录
	public string getBattleResultData()
	{
		return getStringValue(KEY_BATTLE_RESULT_DATA, string.Empty);
	}

	//记录钻石日志
	public void saveDiamondLog(string strLog)
	{
		save(KEY_DIAMOND_LOG, strLog);
	}
	//获取钻石日志
	public string getDiamondLog()
	{
		return getStringValue(KEY_DIAMOND_LOG, string.Empty);
	}

	//记录金币日志
	public void saveCoinLog(string strLog)
	{
		save(KEY_COIN_LOG, strLog);
	}
	//获取金币日志
	public string getCoinLog()
	{
		return getStringValue(KEY_COIN_LOG, string.Empty);
	}

	//记录最近一次看视频拿金币的时间
	public void saveLastestUtc(string utctime)
	{
		save(KEY_LASTEST_UTC, utctime);
	}
	//获取上一次看视频拿金币的时间
	public string getLastestUtc()
	{
		return getStringValue(KEY_LASTEST_UTC, string.Empty);
	}

    // 记录 6个视频的日期 
    public void saveSixVedioUtctime(string alltime)
    {
        save(KEY_SIX_VEDIO_UTCTIME, alltime);
    }
    // 获取 6个视频的日期
    public string getSixVedioUtctime()
    {
        return getStringValue(KEY_SIX_VEDIO_UTCTIME, string.Empty);
    }
	//记录战斗获取的钻石
	public void saveBattleRewardNum(int num)
    {
        save(KEY_BATTLE_REWARD, num);
    }

	public int getBattleRewardNum()
    {
        return getIntValue(KEY_BATTLE_REWARD, 0);
    }

	//记录战斗次数
	public void saveBattleNum(int num)
    {
        save(KEY_BATTLE_NUM, num);
    }

	public int getBattleNum()
    {
        return getIntValue(KEY_BATTLE_NUM, 0);
    }

	public void saveCheckOutString(string checkout)
	{
		save(KEY_NET_CHECK_OUT, checkout);
	}

	public string getCheckOutString()
	{
		// When nothing has been saved, the string "1" is returned rather than an empty string.
		return getStringValue(KEY_NET_CHECK_OUT, "1");
	}

	public void setNewMoneySystem(int moneySystem)
	{
		save(KEY_NEW_MONEY_SYSTEM, moneySystem);
	}

	public int getNewMoneySystem()
	{
		// The default -1 separates "never received" from the two real values 0 and 1.
		return getIntValue(KEY_NEW_MONEY_SYSTEM, -1);
	}

	//设置皮肤是否已购买
	public void setSkinHaveBuy(int skinId , bool bHasBuy)
	{
		// The skin id is appended to the prefix, so skin 12 uses "skinHaveBuy12", and every skin
		// keeps its own flag.
		save(KEY_SKIN_HAS_BUY+skinId , bHasBuy);
	}

	public bool getSkinHaveBuy(int skinId)
	{
		return getBoolValue(KEY_SKIN_HAS_BUY+skinId , false);
	}

    public void setUmengPlayerGoldTime(int date)
    {
        PlayerPrefs.SetInt(KEY_PLAYER_GOLD_UP_TIME, date);
    }
    public int getUmengPlayerGoldTime()
    {
        return PlayerPrefs.GetInt(KEY_PLAYER_GOLD_UP_TIME, 0);
    }
	public bool getUmengBarTouchUpload()
	{
		// Only a stored 1 counts as uploaded. Nothing in this class writes it back to 0, so once
		// the setter runs, the flag stays true.
		return PlayerPrefs.GetInt(KEY_UMENG_TIME_BAR_TOUCH, 0) == 1 ? true : false;
	}

	public void setUmengBarTouchUpload()
	{
		PlayerPrefs.SetInt(KEY_UMENG_TIME_BAR_TOUCH, 1);
	}

	public bool getUmengBarUpload()
	{
		return PlayerPrefs.GetInt(KEY_UMENG_TIMER_BAR, 0) == 1 ? true : false;
	}

	public void setUmengBarUpload()
	{
		PlayerPrefs.SetInt(KEY_UMENG_TIMER_BAR, 1);
	}

	public void setActivityNoticeBoardTime(string data)
	{
		PlayerPrefs.SetString(KEY_ACTIVITY_NOTICE_BOARD_TIME, data);
	}

	public string getActivityNoticeBoardTime()
	{
		return PlayerPrefs.GetString(KEY_ACTIVITY_NOTICE_BOARD_TIME, string.Empty);
	}

	public void set5V5PairData(string data)
	{
		PlayerPrefs.SetString(KEY_5V5_PAIR_DATA, data);
	}

	public string get5V5PairData()
	{
		return PlayerPrefs.GetString(KEY_5V5_PAIR_DATA, string.Empty);
	}

	public void set5V5StartGameTime(long nowTime)
	{
		// PlayerPrefs has no long slot, so the value is kept as its decimal string.
		PlayerPrefs.SetString(KEY_5V5_START_TIME, nowTime.ToString());
	}

	public long get5V5StartGameTime()
	{
		string value = PlayerPrefs.GetString(KEY_5V5_START_TIME, string.Empty);
		// A missing key yields the empty default and 0 is returned. Any other stored text goes to
		// long.Parse, which throws if it is not a number.
		if (value == string.Empty)
			return 0;
		return long.Parse(value);
	}

	public void setInnerPushGameOverCount(int count)
	{
		PlayerPrefs.SetInt(KEY_INNERPUSH_GAMEOVER_COUNT, count);
	}

	public int getInnerPushGameOverCount()
	{
		return PlayerPrefs.GetInt(KEY_INNERPUSH_GAMEOVER_COUNT, 0);
	}

	public void setInnerPushResultShowCount(int count)
	{
		PlayerPrefs.SetInt(KEY_INNERPUSH_RESULT_SHOW_COUNT, count);
	}

	public int getInnerPushResultShowCount()
	{
		return PlayerPrefs.GetInt(KEY_INNERPUSH_RESULT_SHOW_COUNT, 0);
	}

	// 是否第一次查看新皮肤
	public bool isShowNewSkinTab(int heroId)
    {
        // The hero id is appended to the prefix, so hero 7 uses "is_show_new_skin_tab7".
        string key = new StringBuilder(KEY_IS_SHOW_NEW_SKIN_TAB).Append(heroId).ToString();
        // A missing key reads as 0, so a hero counts as unseen until showNewSkinTabOver stores 1.
        return PlayerPrefs.GetInt(key, 0) == 0;
    }
    // 查看新皮肤完毕
    public void showNewSkinTabOver(int heroId)
    {
        string key = new StringBuilder(KEY_IS_SHOW_NEW_SKIN_TAB).Append(heroId).ToString();
        PlayerPrefs.SetInt(key, 1);
    }

	public void setOldUserGameNum(int count)
	{
		PlayerPrefs.SetInt(KEY_OLD_USER_GAME_NUM, count);
	}

	public int getOldUserGameNum()
	{
		return PlayerPrefs.GetInt(KEY_OLD_USER_GAME_NUM, 0);
	}

	public void setRegisterFlag()
	{
		save(KEY_REGISTER_FLAG, true);
	}

	public bool getRegisterFlag()
	{
		return getBoolValue(KEY_REGISTER_FLAG, false);
	}

	//存储最高成绩
	public void SetOnLineMaxScoreDay(int score)
	{
		PlayerPrefs.SetInt(KEY_ONLINE_MAXSCORE_DAY , score);
	}

	public int getOnLineMaxScoreDay()
	{
		// This overload has no default, so PlayerPrefs returns 0 when the key is missing. The same
		// applies to the other one-argument GetInt calls below.
		return PlayerPrefs.GetInt(KEY_ONLINE_MAXSCORE_DAY);
	}

	public void SetOffLineMaxScoreDay(int score)
	{
		PlayerPrefs.SetInt(KEY_OFFLINE_MAXSCORE_DAY , score);
	}
	
	public int getOffLineMaxScoreDay()
	{
		return PlayerPrefs.GetInt(KEY_OFFLINE_MAXSCORE_DAY);
	}
	

	public void setMaxScoreDate(int date)
	{
		PlayerPrefs.SetInt(KEY_MAXSCORE_DATE , date);
	}

	public int gettMaxScoreDate()
	{
		return PlayerPrefs.GetInt(KEY_MAXSCORE_DATE);
	}
    // save get get box bounts
	public void SetGiftBoxCountsDay(int count)
	{
		PlayerPrefs.SetInt(KEY_GET_GIFT_BOX_COUNTS_DAY , count);
	}

	public int GetGiftBoxCountsDay()
	{
		return PlayerPrefs.GetInt(KEY_GET_GIFT_BOX_COUNTS_DAY);
	}
    // save get get box counts --> video
    public void SetGiftBoxCountsVideoDay(int count)
    {
        PlayerPrefs.SetInt(KEY_GET_GIFT_BOX_VIDEO_DAY, count);
    }
    public int GetGiftBoxCountsVideoDay()
    {
        return PlayerPrefs.GetInt(KEY_GET_GIFT_BOX_VIDEO_DAY);
    }
    //  save get get box level
    public void SetGiftBoxLevel(int count)
    {
        PlayerPrefs.SetInt(KEY_GET_GIFT_BOX_LEVEL, count);
    }
    public int GetGiftBoxLevel()
    {
        return PlayerPrefs.GetInt(KEY_GET_GIFT_BOX_LEVEL);
    }

	// save if click gift box tab
	public void SetGiftBoxClick()
	{
		PlayerPrefs.SetInt(KEY_HAS_CLICK_GIFT_BOX, 1);
	}
	public bool GetGiftBoxClick()
	{
		// A missing key reads as 0, so this is false until SetGiftBoxClick has run.
		return PlayerPrefs.GetInt(KEY_HAS_CLICK_GIFT_BOX) == 1;
	}
    // save has purchase not enough
    public void SetPurchaseNotEnough(bool isNotEnough)
    {
        // The value is stored as 1 or 0 directly instead of through save(bool), but the stored
        // form is the same.
        if (isNotEnough)
        {
            PlayerPrefs.SetInt(KEY_PURCHASE_NOT_ENOUGH,1);
        }
        else
        {
            PlayerPrefs.SetInt(KEY_PURCHASE_NOT_ENOUGH,0);
        }
    }
    public bool GetPurchaseNotEnough()
    {
        return PlayerPrefs.GetInt(KEY_PURCHASE_NOT_ENOUGH) == 1;
    }
	/// <summary>
	/// This checks an inclusive range of yyyyMMdd numbers fixed in code. Both ends count as inside
	/// the test window.
	/// </summary>
	bool isInData(long date)
	{
			return date >= 20170409 && date <= 20170415;
	}

	public void setABTestDate()
	{
		// Today's local date is formatted as yyyyMMdd and parsed to a number, so dates compare in
		// calendar order.
		long date = long.Parse(DateTime.Now.ToString("yyyyMMdd"));
	
		// The first-day date is recorded only while getABTestData still returns its default
		// sentinel and today is inside the window. After that it never changes.
		if(isInData(date) && getABTestData()=="20170000")
		{
			PlayerPrefs.SetString(KEY_AI_ABTEST_DATE, date.ToString());
			if (Debugger.ifLog)
				Debugger.Log("---------------->  setABTestDate "+date);
		}
	}

	public string getABTestData()
	{
		return PlayerPrefs.GetString(KEY_AI_ABTEST_DATE, "20170000");
	}

	public bool getCanUploadABTest()
	{
		// Before setABTestDate has stored anything, the sentinel default parses to a number
		// outside the window, so this returns false.
		string first_date = PlayerPrefs.GetString(KEY_AI_ABTEST_DATE, "20170000");
		long date = long.Parse(first_date);
		if(isInData(date))
		{
			if (Debugger.ifLog)
				Debugger.Log("---------------->  getCanUploadABTest true");
			return true;
		}
		if (Debugger.ifLog)
			Debugger.Log("---------------->  getCanUploadABTest false");
		return false;
	}

	public void setABTest()
	{
		int abtest = PlayerPrefs.GetInt(KEY_AI_ABTEST, 0);
		if(abtest == 0)
		{
			// The int overload of Random.Range excludes the upper bound, so each player is put in
			// group 1 or 2 at random.
			int r = UnityEngine.Random.Range(1,3);
			PlayerPrefs.SetInt(KEY_AI_ABTEST, r);
			if (Debugger.ifLog)
				Debugger.Log("---------------->  setABTest "+r);
		}
	}

	public int getABTest()
	{
		// The group is assigned lazily on first read, so this never returns 0 to callers.
		if(PlayerPrefs.GetInt(KEY_AI_ABTEST, 0) == 0)
		{
			setABTest();
		}

		return  PlayerPrefs.GetInt(KEY_AI_ABTEST, 0);
	}

	public void setABTestOneDayMaxLevel(int level)
	{
		long date = long.Parse(DateTime.Now.ToString("yyyyMMdd"));
		// The record is kept as "date:level". The default is the sentinel date with level 0, and
		// both parts are parsed back with long.Parse and int.Parse.
		string dateAndLevel = PlayerPrefs.GetString(KEY_AI_ABTEST_DATE_LEVEL, "20170000:0");
		string[] datearry = dateAndLevel.Split( new Char [] {':'} );
		long yesterday = long.Parse(datearry[0]);
		int maxLevel = int.Parse(datearry[1]);

		long first_date = long.Parse(getABTestData());
		// This is the plain difference of two yyyyMMdd numbers plus one. For example, first date D
		// and today D+2 give day 3. If no first date was set, the sentinel makes this far above 7.
		long numOfDay = date - first_date+1;
		if (Debugger.ifLog)
			Debugger.Log("---------------->  setABTestOneDayMaxLevel before  day = "+numOfDay+" firstday = "+first_date+" date = "+date);

		// The record is replaced only for levels 1 to 25 that beat the stored maximum, and only
		// within the first 7 days counted from the first-day date.
		if(level>=1&&level<=25 && maxLevel<level &&numOfDay<=7)
		{
			// The stored date becomes today, which is what getABTestOneDayMaxLevel later compares
			// against to decide when the day is over.
			PlayerPrefs.SetString(KEY_AI_ABTEST_DATE_LEVEL, date.ToString()+":"+level.ToString());
			if (Debugger.ifLog)
				Debugger.Log("---------------->  setABTestOneDayMaxLevel "+date+":"+level);
		}

	}

	public string getABTestOneDayMaxLevel()
	{
		long date = long.Parse(DateTime.Now.ToString("yyyyMMdd"));
		string dateAndLevel = PlayerPrefs.GetString(KEY_AI_ABTEST_DATE_LEVEL, "20170000:0");
		string[] datearry = dateAndLevel.Split( new Char [] {':'} );
		long yesterday = long.Parse(datearry[0]);
		int maxLevel = int.Parse(datearry[1]);

		long first_date = long.Parse(getABTestData());
		// The day number is measured from the first-day date to the date stored with the level,
		// not to today.
		long numOfDay = yesterday - first_date+1;
		if (Debugger.ifLog)
			Debugger.Log("day = "+numOfDay+" yesterday = "+yesterday+" date = "+date);
		// The report is produced only once the stored record belongs to an earlier day than today
		// and falls within days 0 to 7 of the test.
		if(numOfDay>=0&&numOfDay<=7 &&date > yesterday)
		{
			// The report joins the device id, first-day date, day number and best level with
			// underscores and colons, after a log-style prefix.
			string res = "---------------->  getABTestOneDayMaxLevel "+DeviceHelper.getDeviceId()+"_"+getABTestData()+":"+numOfDay+":"+maxLevel;
			// After a report, the record is reset to the sentinel with level 0, so the same day is
			// reported only once and the next day starts from level 0.
			PlayerPrefs.SetString(KEY_AI_ABTEST_DATE_LEVEL, "20170000:0");
			if (Debugger.ifLog)
				Debugger.Log("---------------->  getABTestOneDayMaxLevel "+res);
			return res;
		}
		if (Debugger.ifLog)
			Debugger.Log("---------------->  getABTestOneDayMaxLevel no");
		// The empty string means there is nothing to report yet.
		return "";
	}
	
	//游戏配置版本
	public int getGameConfigVersion()
	{
		return getIntValue(KEY_GAME_CONFIG_VERSION, 0);
	}

	public void saveGameConfigVersion(int nVersion)
	{
		save(KEY_GAME_CONFIG_VERSION, nVersion);
	}

	public string getGameConfig()
	{
		return getStringValue(KEY_GAME_CONFIG, string.Empty);
	}
	
	public void saveGameConfig(string strConfig)
	{
		save(KEY_GAME_CONFIG, strConfig);
	}

	public int GetLatestUpdateTipVersion()
	{
		return getIntValue(KEY_LATEST_UPDATETIP_VERSION, 0);
	}

	public void SaveLatestUpdateTipVersion(int version)
	{
		save(KEY_LATEST_UPDATETIP_VERSION, version);
	}

	public int GetLatestNoticeVersion()
	{
		return getIntValue(KEY_LATEST_VERSION, 0);
	}

	public void SaveLatestNoticeVersion(int version)
	{
		save(KEY_LATEST_VERSION, version);
	}

    public void setTwoNewHeros145PanelShow()
    {
        save(KEY_TWO_NEW_HEROS_145_PANEL_SHOW, true);
    }

    public bool getTwoNewHeros145PanelShow()
    {
        return getBoolValue(KEY_TWO_NEW_HEROS_145_PANEL_SHOW, false);
    }

	public void setFirstReliveByAd()
	{
		// Each call adds one to the stored count, which starts from 0, so the getter returns how
		// many ad revives have been recorded.
		save(KEY_FIRST_AD_RELIVE, getIntValue(KEY_FIRST_AD_RELIVE, 0) + 1);
	}

	public int getFirstReliveByAd()
	{
		return getIntValue(KEY_FIRST_AD_RELIVE, 0);
	}

	/// <summary>
	/// 设置是否显示游戏中心登陆提示框,在用户登陆后
	/// </summary>
	public void setShowGameCenterDialog()
	{
		// This only ever stores false. Together with the true default in the getter, the dialog
		// shows until this method has been called once.
		save(KEY_IS_SHOW_LOGIN_GAME_CENTER_DIALOG, false);
	}

    /// <summary>
    /// 是否显示游戏中心登陆提示框
    /// </summary>
    /// <returns></returns>
    public bool getIsShowGameCenterDialog()
    {
        // This defaults to true, so the dialog is shown until setShowGameCenterDialog stores
        // false.
        return getBoolValue(KEY_IS_SHOW_LOGIN_GAME_CENTER_DIALOG, true);
    }

    public void saveGameCenterId(string strId)
    {
        save(KEY_GAME_CENTER_ACCOUNT_ID, strId);
    }

    /// <summary>
    /// 获取上次点击切换游戏中心帐号的ID
    /// </summary>
    public string getGameCenterId()
    {
        return getStringValue(KEY_GAME_CENTER_ACCOUNT_ID,string.Empty);
    }

	/// <summary>
	/// Each week card value is a separate int key defaulting to 0. The card, its remaining count
	/// and the perpetual flag are saved and read independently.
	/// </summary>
	public void setWeekCardPerpetual(int value)
	{
		save(KEY_WEEK_CARD_PERPETUAL, value);
	}

	public int getWeekCardPerpetual()
	{
		return getIntValue(KEY_WEEK_CARD_PERPETUAL, 0);
	}

	public void setWeekCardCommon(int value)
	{
		save(KEY_WEEK_CARD_COMMON, value);
	}

	public int getWeekCardCommon()
	{
		return getIntValue(KEY_WEEK_CARD_COMMON, 0);
	}

	public void setWeekCardCommonRemain(int value)
	{
		save(KEY_WEEK_CARD_COMMONREMAIN, value);
	}

	public int getWeekCardCommonRemain()
	{
		return getIntValue(KEY_WEEK_CARD_COMMONREMAIN, 0);
	}

	public void setWeekCardAdvance(int value)
	{
		save(KEY_WEEK_CARD_ADVANCE, value);
	}

	public int getWeekCardAdvance()
	{
		return getIntValue(KEY_WEEK_CARD_ADVANCE, 0);
	}

	public void setWeekCardAdvanceRemain(int value)
	{
		save(KEY_WEEK_CARD_ADVANCEREMAIN, value);
	}

	public int getWeekCardAdvanceRemain()
	{
		return getIntValue(KEY_WEEK_CARD_ADVANCEREMAIN, 0);
	}


	// 下载公告的版本号
	public string GetNoticeVersion()
	{
		// This string version uses a different key from the int GetLatestNoticeVersion above, so
		// the two are stored and compared separately.
		return getStringValue(KEY_NOTICE_VERSION, string.Empty);
	}

	public void SetNoticeVersion(string value)
	{
		save(KEY_NOTICE_VERSION, value);
	}

	// 下载公告的data
	public string GetNoticeJsonData()
	{
		return getStringValue(KEY_NOTICE_JSONDATA, string.Empty);
    }

	public void SetNoticeJsonData(string value)
	{
		save(KEY_NOTICE_JSONDATA, value);
	}
}
