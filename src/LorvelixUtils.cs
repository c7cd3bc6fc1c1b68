/*
 * Builds analytics records as key=value pairs joined by '&' and passes each one, with a
 * LorvelixTable name, to DeviceHelper.reportLorvelix, one public method per event. Most records
 * begin with uptime, the NetUtil timestamp divided by 1000. Many also carry a user id, mode,
 * arena, level or the mapped network code, read from singletons such as UserDataManager,
 * LevelManager, TempNetData and GameLogic.ModeManager when the method runs. Callers must therefore
 * invoke them while that state still holds the values to report. The enums declared here supply
 * the numeric codes written into the records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Text;

public class LorvelixUtils
{
	public static bool m_EnableInofc = true;

	/// <summary>
	/// Every record in this class passes through here: table selects the destination and info is
	/// the finished key=value string.
	/// </summary>
	private static void reportLorvelix(string table, string info)
	{

		DeviceHelper.reportLorvelix(table, info);
	}

	/// <summary>
	/// Maps DeviceHelper's network state to the reported code: 0 and any unlisted value give 6, 1
	/// to 3 pass through unchanged, and 4 and 5 are swapped to 5 and 4.
	/// </summary>
	private static int getReportNetWorkState()
	{
		int state = DeviceHelper.getNetWorkState();
		
		int nReportState = 6;
		switch (state) 
		{
		case 0:
			nReportState = 6;
			break;
		case 1:
			nReportState = 1;
			break;
		case 2:
			nReportState = 2;
			break;
		case 3:
			nReportState = 3;
			break;
		case 4:
			nReportState = 5;
			break;
		case 5:
			nReportState = 4;
			break;
		default:
			break;
		}
		return nReportState;
	}

	public static void reportAdsArchive(AdsManager.AD_SENCE sceneType, int actionType)
	{
		// Only action 3 also forwards the scene through DeviceHelper.CMPAppsFlyerReportEvent, and
		// this happens before the record is built.
		if (actionType == 3) {
			DeviceHelper.CMPAppsFlyerReportEvent (sceneType);
		}
		
		long timeStamp = NetUtil.GetTimeStamp ();
		string uptime = (timeStamp/1000).ToString ();
		string scenes = ((int)sceneType).ToString ();
		// source is the int value of AdsManager.curVideoChannel at call time, so the report must
		// be sent before the channel changes.
		string source = ((int)Singleton<AdsManager>.Instance.curVideoChannel).ToString ();

		string values = new StringBuilder ("uptime=").Append (uptime).Append ("&scenes=").Append (scenes).Append("&action=").Append(actionType.ToString()).Append ("&source=").Append (source).ToString ();

		reportLorvelix (LorvelixTable.ARROWIO_GAMES_INNERPUSH, values);
	}

	/// <summary>
	/// Action codes of reportAdsArchive: 1 the video offer is shown, 2 it is clicked, 3 the video
	/// completed, 4 the panel holding the offer opened, 5 it failed, 6 it was not completed, 7 no
	/// video was ready.
	/// </summary>
	public static class ADS_ARCHIVE_ACT
	{
		public const int ADS_ARCHIVE_SHOW = 1;
		public const int ADS_ARCHIVE_CLICK = 2;
		public const int ADS_ARCHIVE_ENTRY = 4;
	}

#region tab页上报
	public static void reportTabShow(TAB_SENCE sceneType, int actionType)
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		string uptime = (timeStamp/1000).ToString ();
		// Int32.Parse turns the seconds string back into an int and throws OverflowException if
		// the value exceeds Int32.MaxValue.
		int uptime_int = Int32.Parse(uptime);

		DateTime dt = DateTime.Now;
		// Local device time without year or zero padding; month 3, day 7, 9:05:12 becomes
		// "3-7-9:5:12".
		string player_time = String.Format("{0}-{1}-{2}:{3}:{4}", dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);

		string area1 = ((int)sceneType).ToString ();
		
		string values = new StringBuilder ("uptime=")
			.Append (uptime_int)
				.Append ("&player_time=")
				.Append (player_time)
				.Append ("&area1=")
			.Append (area1)
				.Append ("&action=")
				.Append(actionType)
				.ToString ();
		
		reportLorvelix (LorvelixTable.ARROWIO_GAMES_TAB, values);
	}

#endregion


	public static void reportSkillOp(int skill_id, int op)
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		string uptime = (timeStamp/1000).ToString ();
		int uptime_int = Int32.Parse (uptime);

		// arena is read from AgeManager at call time and may be overwritten with 0 by the mode
		// branches below.
		int arena = (int)Singleton<AgeManager>.Instance.arenaType;

		// Mode codes: offline 1, eOneUnlimited 2, eTeamLimited 3, eOneLimited 4, and e5V5Limited
		// or eQualifying 5. Any other mode writes its raw enum value. Codes 4 and 5 also zero the
		// arena.
		int mode_type = 0;
		if (!GameValues.Instance.OnNet)
		{
			mode_type = 1;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimited)
		{
			mode_type = 2;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eTeamLimited)
		{
			mode_type = 3;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eOneLimited)
		{
			mode_type = 4;
			arena = 0;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType () == EModeType.eQualifying)
		{
			mode_type = 5;
			arena = 0;
		}
		else
		{
			mode_type = (int)GameLogic.ModeManager.getModeType();
		}
		string values = new StringBuilder ("uptime=").Append (uptime_int).Append ("&arena=").Append (arena).Append ("&mode=").Append (mode_type).Append ("&skill_id=").Append (skill_id).Append ("&action=").Append(op).ToString ();
		
		reportLorvelix (LorvelixTable.ARROWIO_GAMES_SKILL_OPERATION, values);
	}

	public static void reportBattleReward(int level, int rewardtype, int currencytype, int rewardnum, int multiple, int score = 0, int high_score = 0)
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		string uptime = (timeStamp/1000).ToString ();
		int uptime_int = Int32.Parse (uptime);
		
		int arena = (int)Singleton<AgeManager>.Instance.arenaType;
		
		// The mapping matches reportSkillOp except that eQualifying is not folded into 5 and falls
		// through to its raw enum value, and eOneUnlimitedNew or eOneUnlimitedRoomNew map to 6.
		int mode_type = 0;
		if (!GameValues.Instance.OnNet)
		{
			mode_type = 1;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimited)
		{
			mode_type = 2;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eTeamLimited)
		{
			mode_type = 3;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eOneLimited)
		{
			mode_type = 4;
			arena = 0;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited)
		{
			mode_type = 5;
			arena = 0;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedRoomNew)
		{
			mode_type = 6;
		}
		else
		{
			mode_type = (int)GameLogic.ModeManager.getModeType();
		}
		string arrowuid = Singleton<UserDataManager>.Instance.UserId.ToString ();
		// install_time is always sent as the literal 0.
		string install_time = "0";
		// score and high_score default to 0. A zero score is written as score=0, but a zero
		// high_score leaves the value empty (high_score=), so the two keys differ on zero input.
		string values = new StringBuilder ("uptime=").Append (uptime_int)
													.Append ("&arena=").Append (arena)
													.Append ("&mode=").Append (mode_type)
													.Append ("&uuid=").Append (arrowuid)
													.Append ("&install_time=").Append (install_time)
													.Append ("&level=").Append (level)
													.Append ("&rewardtype=").Append (rewardtype)
													.Append ("&currencytype=").Append (currencytype)
													.Append ("&rewardnum=").Append (rewardnum)
													.Append ("&multiple=").Append (multiple)
													.Append(score != 0 ? "&score="+score : "&score=0")
													.Append(high_score!= 0 ? "&high_score="+high_score : "&high_score=")
													.ToString ();
		// The log string is concatenated only when Debugger.ifLog is set, so disabled logging
		// costs nothing beyond the flag check.
		if(Debugger.ifLog)
		{
			Debugger.Log(" reportBattleReward : " + values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_GAME_REAARD, values);
	}

	public static void ReportUsedHero()
	{	
		ScoreData scoreData = RankManager.Instance.MeItem;
		// Nothing is reported when RankManager has no entry for the local player.
		if (scoreData == null)
		{
			return;
		}

		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		// Fields are narrowed to byte or short. An unchecked cast keeps only the low bits, so an
		// arena, level or rank above 255 wraps; 300 becomes 44, for example.
		byte arena = (byte)(int)Singleton<AgeManager>.Instance.arenaType;
		byte mode_type = 0;

		// uuid here comes from TempNetData.userId, whereas most other reports read
		// UserDataManager.UserId.
		string arrowuid = TempNetData.Instance.userId.ToString ();
		short hero_id = ((short)Singleton<UserDataManager>.Instance.SkinId);
		byte level = (byte)(Singleton<LevelManager>.Instance.getLevel ());
		byte rank = 0;

		// Mode codes: offline 1; eOneUnlimited, eOneUnlimitedNew and eOneUnlimitedRoomNew 2;
		// eTeamLimited 3; eOneLimited 4 and e5V5Limited or eQualifying 5, both with arena 0;
		// anything else its raw enum value. rank comes from the RankManager entry, except in
		// eBattleRoyale, which takes TempNetData.EscapeRank.
		if (!GameValues.Instance.OnNet)
		{
			mode_type = 1;
			if(scoreData!=null)rank = (byte)scoreData.rank;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedNew 
			|| GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedRoomNew
		    || GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimited)
		{
			mode_type = 2;
			if(scoreData!=null)rank = (byte)scoreData.rank;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eTeamLimited)
		{
			mode_type = 3;
			if(scoreData!=null)rank = (byte)scoreData.rank;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.eOneLimited)
		{
			mode_type = 4;
			arena = 0;
			if(scoreData!=null)rank = (byte)scoreData.rank;
		}
		else if (GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited 
			      || GameLogic.ModeManager.getModeType () == EModeType.eQualifying)
		{
			mode_type = 5;
			arena = 0;
			if(scoreData!=null)rank = (byte)scoreData.rank;
		}
		else
		{
			int modetype = (int)GameLogic.ModeManager.getModeType();
			mode_type = (byte)modetype;
			if(scoreData!=null)rank = (byte)scoreData.rank;
			if (GameLogic.ModeManager.getModeType () == EModeType.eBattleRoyale)
			{
				rank = (byte)TempNetData.Instance.EscapeRank;
			}
		}
		string values = new StringBuilder ("uptime=").Append (uptime)
			.Append ("&arena=").Append (arena)
				.Append ("&mode=").Append (mode_type)
				.Append ("&uuid=").Append (arrowuid)
				.Append ("&hero_id=").Append (hero_id)
				.Append ("&level=").Append (level)
				.Append ("&rank=").Append (rank).ToString ();
		if(Debugger.ifLog)
		{
			Debugger.Log(" ReportUsedHero : " + values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_HERO_USE, values);
	}

	/// <summary>
	/// A coroutine that must be run with StartCoroutine. It sends one ARROWIO_HERO_HAVE record with
	/// arrowtype 1 for each unlocked skin in ConditionManager's config list; locked skins produce
	/// no record.
	/// </summary>
	public static IEnumerator ReportHaveHero(int skinId = 0)
	{
		// The five-second wait comes before the timestamp is read, so every record in the batch
		// shares the uptime taken after the delay.
		yield return new WaitForSeconds(5);
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		
		string arrowuid = TempNetData.Instance.userId.ToString ();
		byte arrowtype = 1;

		List<SkinItemConfig> skinList = Singleton<ConditionManager>.Instance.getSkinConfigItem ();
		for (int i = 0; i < skinList.Count; i++)
		{
			StringBuilder builder = new StringBuilder ("uptime=").Append (uptime);
			
			if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId (skinList [i].id))
			{
				builder.Append("&hero_id=").Append (skinList[i].id)
					   .Append ("&uuid=").Append (arrowuid)
					   .Append("&arrowtype=").Append (arrowtype);
				string strInfo = builder.ToString();
				if(Debugger.ifLog)
				{
					Debugger.Log(" ReportHaveHero : " + strInfo);
				}
				reportLorvelix (LorvelixTable.ARROWIO_HERO_HAVE, strInfo);
			}
		}
	}

	/// <summary>
	/// Sends a single record for the given skinId to the same table as ReportHaveHero, marked with
	/// arrowtype 2 instead of 1. With the default argument the hero_id is 0.
	/// </summary>
	public static void ReportHaveHeroNew(int skinId = 0)
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.UserId.ToString ();
		byte arrowtype = 2;

		string values = new StringBuilder ("uptime=").Append (uptime)
			.Append ("&hero_id=").Append (skinId)
				.Append ("&uuid=").Append (arrowuid)
					.Append("&arrowtype=").Append (arrowtype).ToString ();
		if(Debugger.ifLog)
		{
			Debugger.Log(" ReportHaveHeroNew : " + values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_HERO_HAVE, values);
	}

	public static void ReportAnnouncementPanel(byte updateshow, byte click)
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		
		// The uuid field in this record is filled from UserDataManager.getSkinId().
		string arrowuid = Singleton<UserDataManager>.Instance.getSkinId ().ToString ();

		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime.ToString());

		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid.ToString ());

		strBuilder.Append ("&updateshow=");
		strBuilder.Append (updateshow.ToString ());

		strBuilder.Append ("&click=");
		strBuilder.Append (click.ToString ());

		string values = strBuilder.ToString ();

		if(Debugger.ifLog)
		{
			Debugger.Log ("ReportAnnouncementPanel:"+values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_UPDATE_BOARD, values);
	}
	
	/// <summary>
	/// The value is cast to int and written as revivetype by ReportRelive, so NONE would appear as
	/// revivetype=-1.
	/// </summary>
	public enum RELIVE_TYPE
	{
		RELIVE_TYPE_NONE = -1,//无效枚举
		RELIVE_TYPE_GIVE_UP = 0,//放弃
		RELIVE_TYPE_DIAMOND = 1,//耗钻
		RELIVE_TYPE_VIDEO = 2,//看视频
		RELIVE_TYPE_HERO = 3,//英雄
	}

	public static void ReportRelive(RELIVE_TYPE type)
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		int networkState = getReportNetWorkState();
		string arrowuid = Singleton<UserDataManager>.Instance.getSkinId ().ToString ();

		// mode here only separates online (2) from offline (1), unlike the finer mapping used by
		// reportSkillOp.
		int mode_type = GameValues.Instance.OnNet?2:1;

		int level = Singleton<LevelManager>.Instance.getLevel();

		int hero_id = Singleton<UserDataManager>.Instance.SkinId;

		// revivetimes is read at call time, so whether the current revive is included depends on
		// whether TempNetData.ReliveTimes was updated before this call.
		int revivetimes = TempNetData.Instance.ReliveTimes;

		string strInfo = new StringBuilder ("uptime=").Append (uptime)
			.Append ("&uuid=").Append (arrowuid)
				.Append ("&mode=").Append (mode_type)
				.Append ("&level=").Append (level)
				.Append ("&hero_id=").Append (hero_id)
				.Append ("&revivetype=").Append ((int)type)
				.Append ("&revivetimes=").Append (revivetimes).ToString ();
		if(Debugger.ifLog)
		{
			Debugger.Log ("lanxi : ReportRelive : "+strInfo);
		}
		reportLorvelix (LorvelixTable.ARROWIO_RELIVE, strInfo);
	}
	
	/// <summary>
	/// The numeric value becomes the scene field of ReportDiamondUse. NONE (0) makes that method
	/// log and return without reporting.
	/// </summary>
	public enum DIAMOND_USE_TYPE
	{
		DIAMOND_USE_TYPE_NONE = 0,
		DIAMOND_USE_TYPE_BUY_COIN = 1,
		DIAMOND_USE_TYPE_BUY_HERO = 2,
		DIAMOND_USE_TYPE_RELIVE = 3,
	}

	/// <summary>
	/// The numeric value becomes the scene field of ReportDiamondGet. NONE (0) makes that method
	/// log and return without reporting.
	/// </summary>
	public enum DIAMOND_GET_TYPE
	{
		DIAMOND_GET_TYPE_NONE = 0,
		DIAMOND_GET_TYPE_BUY = 1,
		DIAMOND_GET_TYPE_VIDEO = 2,
		DIAMOND_GET_TYPE_FIRST_CHARGE = 3,
		DIAMOND_GET_TYPE_YINGYONGBAO_GIFT = 4,
		DIAMOND_GET_TYPE_WEEKCARD_REWARD_NORMAL = 5,
		DIAMOND_GET_TYPE_WEEKCARD_REWARD_HIGH = 6,
		DIAMOND_GET_TYPE_QUALIFYING_SEASON_REWARD = 7,
        DIAMOND_GET_TYPE_CHRISTMAS_REWARD_TOTAL_REWARD = 8,
	}

	public static void ReportDiamondUse(DIAMOND_USE_TYPE type, int nCost)
	{
		// A NONE type is dropped before any timestamp or user data is read.
		if (type == DIAMOND_USE_TYPE.DIAMOND_USE_TYPE_NONE)
		{
			if(Debugger.ifLog)
			{
				Debugger.Log ("lanxi : DIAMOND_USE_TYPE_NONE");
			}
			return;
		}
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.getSkinId ().ToString ();

		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime.ToString());
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid.ToString ());
		
		strBuilder.Append ("&scene=");
		strBuilder.Append ((int)type);

		strBuilder.Append ("&num=");
		strBuilder.Append (nCost);
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log (new StringBuilder("lanxi : ReportAnnouncementPanel:").Append (values).ToString());
		}
		reportLorvelix (LorvelixTable.ARROWIO_DIAMOND_USE, values);
	}

	public static void ReportDiamondGet(DIAMOND_GET_TYPE type, int nGet)
	{
		// A NONE type is dropped before any timestamp or user data is read.
		if (type == DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_NONE)
		{
			if(Debugger.ifLog)
			{
				Debugger.Log ("lanxi : DIAMOND_GET_TYPE_NONE");
			}
			return;
		}
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.getSkinId ().ToString ();
		
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime.ToString());
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid.ToString ());
		
		strBuilder.Append ("&scene=");
		strBuilder.Append ((int)type);
		
		strBuilder.Append ("&num=");
		strBuilder.Append (nGet);
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log (new StringBuilder("lanxi : ReportAnnouncementPanel:").Append(values).ToString());
		}
		reportLorvelix (LorvelixTable.ARROWIO_DIAMOND_GET, values);
	}

	public static void ReportTwoConfirm(byte buttonType)
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = (timeStamp/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.getSkinId ().ToString ();

		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime.ToString());
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid);
		
		strBuilder.Append ("&button=");
		// The caller's byte code is written as given, in decimal.
		strBuilder.Append (buttonType.ToString());
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log ("mochen.ReportTwoConfirm:"+values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_CONFIRM, values);
	}

	public static void ReportNoticePanel(byte action, int source, byte button)
	{
		// The seconds value is cast to int. An unchecked cast wraps instead of throwing past
		// Int32.MaxValue, unlike the Int32.Parse used in reportTabShow.
		int uptime = (int)(NetUtil.GetTimeStamp ()/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.getSkinId ().ToString ();
		
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime.ToString());
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid);

		strBuilder.Append ("&action=");
		strBuilder.Append (action.ToString());

		strBuilder.Append ("&source=");
		strBuilder.Append (source.ToString());

		strBuilder.Append ("&button=");
		strBuilder.Append (button.ToString());
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log ("mochen.ReportNoticePanel:"+values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_NOTICE, values);
	}

	/// <summary>
	/// Members after None take 1, 2 and 3 implicitly and are written as entertype, so reordering
	/// them changes the reported codes.
	/// </summary>
	public enum BattleRoyaleEnterClickType
	{
		BattleRoyaleEnterClickType_None = 0,//无效枚举
		BattleRoyaleEnterClickType_Enter,//进入大逃杀
		BattleRoyaleEnterClickType_InBattle,//进入大逃杀中
		BattleRoyaleEnterClickType_Cancel,//匹配中就点了返回
	}

	public static void reportBattleRoyaleEnter(BattleRoyaleEnterClickType type)
	{
		int uptime = (int)(NetUtil.GetTimeStamp ()/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.UserId.ToString ();
		
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime);
		
		strBuilder.Append ("&network=");
		// The network field is the remapped code from getReportNetWorkState, not DeviceHelper's
		// raw state.
		strBuilder.Append (getReportNetWorkState ());

		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid);
		
		strBuilder.Append ("&entertype=");
		strBuilder.Append ((int)type);
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log ("lanxi : 大逃杀点击: "+values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_BATTLE_ROYALE_ENTER, values);
	}

	public static void reportBattleRoyaleFinish(int deathType)
	{
		int uptime = (int)(NetUtil.GetTimeStamp ()/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.UserId.ToString ();
		
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime);
		
		strBuilder.Append ("&network=");
		strBuilder.Append (getReportNetWorkState ());
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid);
		
		strBuilder.Append ("&rank=");
		int rank = TempNetData.Instance.EscapeRank;
		strBuilder.Append (rank);
		
		strBuilder.Append ("&level=");
		// level comes from TempNetData.playerLevel, not from LevelManager as in the other reports.
		strBuilder.Append (TempNetData.Instance.playerLevel);

		strBuilder.Append ("&hero_id=");
		strBuilder.Append (Singleton<UserDataManager>.Instance.SkinId);

		strBuilder.Append ("&death_time=");
		// DateTime ticks are 100-nanosecond units, so dividing by 10,000,000 gives whole local
		// seconds. The difference is an elapsed time in seconds only if BattleRoyaleStartLocalTime
		// was stored in the same local-seconds unit.
		long ticks = System.DateTime.Now.Ticks;
		strBuilder.Append (ticks / 10000000 - TempNetData.Instance.BattleRoyaleStartLocalTime);

		strBuilder.Append ("&death_type=");
		strBuilder.Append (deathType);
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log ("lanxi : 大逃杀结算: "+values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_BATTLE_ROYALE_FINISH, values);
	}

	public static void reportNewUserGuide(byte action, byte level)
	{
		int uptime = (int)(NetUtil.GetTimeStamp ()/1000);
		
		string arrowuid = Singleton<UserDataManager>.Instance.UserId.ToString ();
		
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime.ToString());
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid);

		strBuilder.Append ("&action=");
		strBuilder.Append (action.ToString());

		strBuilder.Append ("&level=");
		strBuilder.Append (level.ToString ());
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log ("yufan.新手引导:"+values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_NEWUSER_GUIDE, values);
	}
    

	/**
	 * 战斗有效局时长
	 **/
	public static void reportBattleInfo(int duration)
	{
		int uptime = (int)(NetUtil.GetTimeStamp ()/1000);
		byte networkState = (byte)getReportNetWorkState ();
		
		string arrowuid = Singleton<UserDataManager>.Instance.UserId.ToString ();
		
		// mode is the raw ModeManager enum value narrowed to byte, without the remapping the other
		// reports apply. The duration is passed through, so its unit is set by the caller.
		byte mode = (byte)GameLogic.ModeManager.getModeType ();
		
		byte level = (byte)Singleton<LevelManager>.Instance.getLevel();
		
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime.ToString());
		
		strBuilder.Append ("&network=");
		strBuilder.Append (networkState.ToString ());
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (arrowuid);
		
		strBuilder.Append ("&mode=");
		strBuilder.Append (mode.ToString ());
		
		strBuilder.Append ("&level=");
		strBuilder.Append (level.ToString ());
		
		strBuilder.Append ("&duration=");
		strBuilder.Append (duration.ToString());
		
		string values = strBuilder.ToString ();
		
		if(Debugger.ifLog)
		{
			Debugger.Log ("qingshan.战斗有效局时长数据:"+values);
		}
		reportLorvelix (LorvelixTable.ARROWIO_GAMEPLAY_DURATION, values);
	}

	public static void ReportQualifyingMatchTime()
	{
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = timeStamp / 1000;
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		strBuilder.Append (uptime);
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (Singleton<UserDataManager>.Instance.UserId.ToString());

		// uuid2 repeats the same UserId as uuid.
		strBuilder.Append ("&uuid2=");
		strBuilder.Append (Singleton<UserDataManager>.Instance.UserId.ToString());

		strBuilder.Append ("&roomid=");
		strBuilder.Append (Singleton<QualifyingDataManager>.Instance.RoomId);
		
		strBuilder.Append ("&pptime=");
		// Division binds before subtraction, so StartMatchTime is scaled down by 1000 first. With
		// uptime 1700000100 and StartMatchTime 1700000040000, pptime is 60. Call this while
		// QualifyingDataManager still holds the room and start time of the match being reported.
		long ppTime = uptime - Singleton<QualifyingDataManager>.Instance.StartMatchTime / 1000;
		strBuilder.Append (ppTime.ToString());
		
		strBuilder.Append ("&score=");
		strBuilder.Append (Singleton<UserDataManager>.Instance.QualifyingScore);
		
		reportLorvelix (LorvelixTable.ARROWIO_QUALIFYING_MATCH_TIME, strBuilder.ToString ());
	}
	
	public static void ReportQualifyingScore(int roomID)
	{
		StringBuilder strBuilder = new StringBuilder ();
		strBuilder.Append ("uptime=");
		long timeStamp = NetUtil.GetTimeStamp ();
		long uptime = timeStamp / 1000;
		strBuilder.Append (uptime);
		
		strBuilder.Append ("&uuid=");
		strBuilder.Append (Singleton<UserDataManager>.Instance.UserId.ToString());
		
		strBuilder.Append ("&uuid2=");
		strBuilder.Append (Singleton<UserDataManager>.Instance.UserId.ToString());
		
		strBuilder.Append ("&roomid=");
		// The room id comes from the caller, but the score is read from
		// UserDataManager.QualifyingScore at call time. Calling before or after the score update
		// therefore changes the value sent.
		strBuilder.Append (roomID);
		
		strBuilder.Append ("&score=");
		strBuilder.Append (Singleton<UserDataManager>.Instance.QualifyingScore);
		
		reportLorvelix (LorvelixTable.ARROWIO_QUALIFYING_SCORE, strBuilder.ToString ());
	}

    public static void ReportCristmasDayReward(int reward_position, int reward_type, int reward_num)
    {
        int uptime = (int)(NetUtil.GetTimeStamp() / 1000);
        byte networkState = (byte)getReportNetWorkState();

        string arrowuid = Singleton<UserDataManager>.Instance.UserId.ToString();

        StringBuilder strBuilder = new StringBuilder();
        strBuilder.Append("uptime=");
        strBuilder.Append(uptime.ToString());

        // The network field is the remapped code from getReportNetWorkState; the reward position,
        // type and count are passed through unchanged.
        strBuilder.Append("&network=");
        strBuilder.Append(networkState.ToString());

        strBuilder.Append("&uuid=");
        strBuilder.Append(arrowuid);

        strBuilder.Append("&reward_position=");
        strBuilder.Append(reward_position.ToString());

        strBuilder.Append("&reward_type=");
        strBuilder.Append(reward_type.ToString());

        strBuilder.Append("&reward_num=");
        strBuilder.Append(reward_num.ToString());

        string values = strBuilder.ToString();

        if (Debugger.ifLog)
        {
            Debugger.Log("qingshan.圣诞活动:" + values);
        }
        reportLorvelix(LorvelixTable.ARROWIO_CHRISTMAS_LOGIN, values);
    }

    public enum BuyHeroActivitiesBoard
    {
        None = 0,
        BuyHeroActivitiesBoard_1 = 1,
        BuyHeroActivitiesBoard_2 = 2,
        BuyHeroActivitiesBoard_3 = 3,
        BuyHeroActivitiesBoard_4 = 4,
        BuyHeroActivitiesBoard_5 = 5,
        BuyHeroActivitiesBoard_6 = 6,
        BuyHeroActivitiesBoard_7 = 7,
    }
    public enum BuyHeroActivitiesAction
    {
        Show = 0,
        ClickBuyButton = 1,
        BuySuccess = 2,
        ClickShowButton = 3,
    }

    public static void ReportBuyHeroActivities(BuyHeroActivitiesAction action)
    {
        BuyHeroActivitiesBoard board = BuyHeroActivitiesBoard.None;
        // Show, ClickBuyButton and BuySuccess map to boards 5, 6 and 7 when
        // BuyHeroActivitiesDataManager.IsInitiative is true, and to 1, 2 and 3 otherwise.
        // ClickShowButton always maps to 4. An undefined action value gives None (0), which is
        // still reported.
        switch (action)
        {
            case BuyHeroActivitiesAction.Show:
                if (Singleton<BuyHeroActivitiesDataManager>.Instance.IsInitiative)
                    board = BuyHeroActivitiesBoard.BuyHeroActivitiesBoard_5;
                else
                    board = BuyHeroActivitiesBoard.BuyHeroActivitiesBoard_1;
                break;
            case BuyHeroActivitiesAction.ClickBuyButton:
                if (Singleton<BuyHeroActivitiesDataManager>.Instance.IsInitiative)
                    board = BuyHeroActivitiesBoard.BuyHeroActivitiesBoard_6;
                else
                    board = BuyHeroActivitiesBoard.BuyHeroActivitiesBoard_2;
                break;
            case BuyHeroActivitiesAction.BuySuccess:
                if (Singleton<BuyHeroActivitiesDataManager>.Instance.IsInitiative)
                    board = BuyHeroActivitiesBoard.BuyHeroActivitiesBoard_7;
                else
                    board = BuyHeroActivitiesBoard.BuyHeroActivitiesBoard_3;
                break;
            case BuyHeroActivitiesAction.ClickShowButton:
                board = BuyHeroActivitiesBoard.BuyHeroActivitiesBoard_4;
                break;
            default:
                board = BuyHeroActivitiesBoard.None;
                break;
        }
        _ReportBuyHeroActivities(board);
    }

    /// <summary>
    /// Only the board code is sent, as a byte, along with uptime and UserId. The original action
    /// can be recovered only from that code.
    /// </summary>
    private static void _ReportBuyHeroActivities(BuyHeroActivitiesBoard board)
    {
        byte bBoard = (byte)board;
        StringBuilder strBuilder = new StringBuilder();
        strBuilder.Append("uptime=");
        strBuilder.Append(NetUtil.GetTimeStamp() / 1000);

        strBuilder.Append("&uuid=");
        strBuilder.Append(Singleton<UserDataManager>.Instance.UserId.ToString());

        strBuilder.Append("&board=");
        strBuilder.Append(bBoard.ToString());

        reportLorvelix(LorvelixTable.ARROWIO_CHRISTMAS_HERO_2, strBuilder.ToString());
    }
}
