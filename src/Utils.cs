/*
 * Static helpers for a Unity game that turn a direction into an angle, roll skill trigger chances,
 * map skill types to prefab paths and merged categories, and name kill streaks. They also sort
 * entities into teams and write a size-capped text log. Team checks all go through isBlue, which
 * compares the id band of the local player's entity with that of another entity; isRed and both
 * isMyTeam overloads build on it. saveLog, getLogFilePath and readLog share one file under
 * Application.persistentDataPath. BeatData holds the score and ratio from beating an opponent.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;

public class Utils
{
	/// <summary>
	/// File name that saveLog, getLogFilePath and readLog each join to
	/// Application.persistentDataPath.
	/// </summary>
	const string m_strFileName = "log.txt";

	/// <summary>
	/// Turns a direction (x, y) into degrees counted counterclockwise from the +y axis. The else
	/// branch nets 270 + a and the if branch nets a - 90, where a is the Atan2 angle. For example,
	/// (1,0) gives 270, (0,-1) gives 180, (-1,1) gives 45, and straight up (0,1) gives 360 rather
	/// than 0.
	/// </summary>
	public static float getAngle(float x,float y)
	{
		float angle = Mathf.Atan2(y, x) * Mathf.Rad2Deg;
		// Only the second quadrant (90 to 180 degrees exclusive) takes this branch, which keeps
		// its results in the 0 to 90 range instead of above 360.
		if(angle > 90f  && angle < 180f)
		{
			angle = 450f - angle;
		}
		else 
		{
			angle = 90f - angle;
		}
		angle = 360 - angle;
		return angle;
	}

	//得到技能触发概率
	public static bool  getRandom(ESkillType _type){
		// The skill list is indexed by the enum's integer value, so it must have an entry at every
		// ESkillType passed in.
		float temp = Singleton<SkillManager>.Instance.m_SkillList[(int)_type].rate;
		float pai = UnityEngine .Random .Range(0f,1f);
		// The roll is uniform in [0,1], so a rate of 0.25 succeeds about a quarter of the time,
		// and a rate of 0 never succeeds.
		if(pai < temp){
			return true;
		}else{
			return false;
		}
	}

	// 通过箭ID得到对应箭头显示模型的路径
	public static string getArrowPath(ESkillType type)
	{
		// Several types share a prefab: Change_RotateBall and Change_Sputter use the same path as
		// the fallback below, and both bomb types share one model.
		switch(type)
		{
		case ESkillType.Change_RotateBall:
			return "prefab/arrow/arrow";	// 旋风箭
		case ESkillType.Change_LaserCannon:
			return "prefab/arrow/arrow_jiguang";   // 激光炮
		case ESkillType.Change_BigArrow:
			return "prefab/arrow/arrow_big";  // 神龙箭
		case ESkillType.Change_Track:
			return "prefab/arrow/arrow_genzong";  // 追踪箭
		case ESkillType.Change_Sputter:
			return "prefab/arrow/arrow";  // 散射箭
		case ESkillType.Change_Radial:
			return "prefab/arrow/arrow_dici";  // 放射箭
		case ESkillType.Special_Sniper:
			return "prefab/arrow/arrow_juji";  // 狙击箭
		case ESkillType.Change_Boomerang:
			return "prefab/arrow/arrow_huixuan"; // 回旋箭
		case ESkillType.Change_BombCircle:
		case ESkillType.Change_BombCross:
			return "prefab/arrow/arrow_bombcircle"; // 环形炮弹和十字炮弹
		case ESkillType.Change_Sickle:
			return "prefab/arrowImage/arrow_sickle";	//月牙箭
		case ESkillType.Change_Wave:
			return "prefab/arrowImage/arrow_wave";	//猎魂
		case ESkillType.Change_FireBall:
			return "prefab/arrowImage/arrow_fireball";	//火球箭
		case ESkillType.Change_Shuriken:
			return "prefab/arrowImage/arrow_shuriken";	//流星刺
		case ESkillType.Change_Dumbbell:
			return "prefab/arrowImage/arrow_dumbbell";	//弹射锤
		case ESkillType.Change_Cross:
			return "prefab/arrowImage/arrow_cross";	    //十字箭
		case ESkillType.Change_BigLascon:
			return "prefab/arrow/arrow_siwangjiguang";  // 死亡之刃大激光
		case ESkillType.Change_Electric:
			return "prefab/arrow/arrow_liuhuanghuo";  // 流黄火
			//Boss技能 将死弩炸弹
		case ESkillType.Change_MonsterFireBall:
			return "prefab/arrowImage/arrow_fireball_monster";	//将死弩炸弹
		case ESkillType.ChangeTop_gift:
			return "player/weapon/baoxiang";	//宝箱
		case ESkillType.Change_Javelin:
			return "prefab/arrow/arrow_biaoqiang";  //标枪
		case ESkillType.Change_Trap:
			return "prefab/arrow/arrow_shoujia";
		case ESkillType.Change_Crescent:
			return "prefab/arrow/arrow_taidao";
		case ESkillType.Change_BlowArrow:
			return "prefab/arrow/arrow_blowarrow";
		case ESkillType.Change_ElectricBall:
			return "prefab/arrow/arrow_dianciqiu";
		case ESkillType.Change_SnowBall:
			return "prefab/arrow/arrow_snowball";	//雪球
		case ESkillType.Melee_GoldenCudgel:
			return "prefab/arrow/arrow_jingubang";		// 金箍棒
		case ESkillType.Change_FireCracker:
			return "prefab/arrow/arrow_firecracker";		// 烟花炮
		}

		// 都不是前面的则给蓝箭
		return "prefab/arrow/arrow";
	}

	/// <summary>
	/// Maps a kill-streak count to its announcement: 1 to 10 each have a title, anything above 10
	/// reuses the tenth, and 0 or negatives get an empty string.
	/// </summary>
	public static string getTitle(int index)
	{
		switch(index)
		{
		case 1:
			return "First Blood!";
		case 2:
			return "Double kill!!";
		case 3:
			return "Killing Spree!!!";
		case 4:
			return "Dominating!!!";
		case 5:
			return "Mega-Kill!!!";
		case 6:
			return "Unstoppable!!!";
		case 7:
			return "Wicked Sick!!!";
		case 8:
			return "M-m-m-m…Monster Kill!!!";
		case 9:
			return "God like!!!";
		case 10:
			return "Holy Shit!!!";
		default:
			if(index > 10)
				return "Holy Shit!!!";
			return string.Empty;
		}
	}

	public static string getBabyId(long id,long entityId)
	{
        // Builds a key of the form "id entityId", e.g. 12 and 3 give "12 3"; getBabyId2 reads the
        // first part back.
        StringBuilder builder = new StringBuilder(id.ToString()).Append(" ").Append(entityId);
		return builder.ToString();
	}

	public static int getBabyId2(string id)
	{
		string[] key = id.Split(' ');
		// Only the part before the first space is parsed, into an int; a non-numeric part throws
		// FormatException and a value outside int range throws OverflowException.
		return int.Parse(key[0]);
	}

	//显示不下用“...”替换
	public static void resetLabelText(UILabel label)
	{
		// A null or destroyed label or empty text returns early, leaving the label untouched.
		if (!label || label.text == string.Empty)
			return;

		string textStr = label.text;
		string strVisableText = string.Empty;
		// Wrap fills strVisableText with what fits in the label's height and returns false when
		// some text was cut off.
		bool result = label.Wrap(textStr, out strVisableText, label.height);
		
		// When text was cut, the last visible character is swapped for "...", e.g. a visible
		// "Hello wo" becomes "Hello w...". If nothing fits at all, the label ends up empty.
		if (!result && strVisableText.Length > 0) {
			strVisableText = strVisableText.Substring (0, strVisableText.Length - 1);
			strVisableText += "...";
		}
		
		label.text = strVisableText;
	}

	// 获取技能合并后所属大类
	public static ESkillType getSkillDecType(ESkillType type)
	{
		// Groups skill types into the Dec_Throw, Dec_Melee or Dec_Trap category. TYPE_END itself
		// falls in Dec_Throw, while every unlisted type returns TYPE_END to mean no category.
		switch(type)
		{
		case ESkillType.Change_LaserCannon:
		case ESkillType.Change_Track:
		case ESkillType.Change_Boomerang:
		case ESkillType.Change_FireBall:
		case ESkillType.Change_Sickle:
		case ESkillType.Change_Shuriken:
		case ESkillType.Change_Dumbbell:
		case ESkillType.Change_Cross:
		case ESkillType.Change_BombCircle:
		case ESkillType.Change_BombCross:
		case ESkillType.TYPE_END:
		case ESkillType.Change_Javelin:
			return ESkillType.Dec_Throw;
		case ESkillType.Melee_Fire:
		case ESkillType.Melee_LightSaber:
		case ESkillType.Melee_Sickle:
		case ESkillType.Change_Crescent:
		case ESkillType.Melee_GoldenCudgel:
			return ESkillType.Dec_Melee;
		case ESkillType.Change_Radial:
		//礼物
		case ESkillType.ChangeTop_gift:
		case ESkillType.Change_Trap:
			return ESkillType.Dec_Trap;
		}
		return ESkillType.TYPE_END;
	}

	public static bool isTopArrow(ESkillType type)
	{
		return (type == ESkillType.ChangeTop_gift);
	}

	public static bool isBlue(long entityId)
	{
		// The local player's own entity always counts as blue.
		if (entityId == Singleton<TempNetData>.Instance.entityId)
			return true;
		
		bool needProtect = false;
		bool isProtect = false;
		
		if(GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
		{
			// Entity ids in (TeamNumber, 2 × TeamNumber] form one side and all other ids the
			// other. Qualifying mode takes its team size from QualifyingConfig instead of
			// GameConfigs.
			needProtect = (Singleton<TempNetData>.Instance.entityId > Qualifying.QualifyingConfig.TeamNumber && Singleton<TempNetData>.Instance.entityId <= Qualifying.QualifyingConfig.TeamNumber * 2);
			isProtect = (entityId > Qualifying.QualifyingConfig.TeamNumber && entityId <= Qualifying.QualifyingConfig.TeamNumber * 2);
		}
		else
		{
			needProtect = (Singleton<TempNetData>.Instance.entityId > GameConfigs.TeamNumber && Singleton<TempNetData>.Instance.entityId <= GameConfigs.TeamNumber * 2);
			isProtect = (entityId > GameConfigs.TeamNumber && entityId <= GameConfigs.TeamNumber * 2);
		}
		
		// Blue means the same side as the local player. With TeamNumber 5 and a local id of 3,
		// entity 2 is blue and entity 7 is not.
		if (needProtect == isProtect)
			return true;
		return false;
	}

	public static bool isRed(long entityId)
	{
		return !isBlue(entityId);
	}
	
	/// <summary>
	/// Same team when both ids land on the same side of isBlue.
	/// </summary>
	public static bool isMyTeam(long myEntityId , long other)
	{
		if (isRed(myEntityId) && isRed(other))
		{
			return true;
		}
		
		if (isBlue(myEntityId) && isBlue(other))
		{
			return true;
		}
		
		return false;
	}

	public static bool isMyTeam(Transform me, Transform other)
	{
		// A missing transform counts as the same team, so callers treat it as friendly.
		if (me == null || other == null)
			return true;
		// Only 5v5 Limited and Qualifying modes played online reach the team checks. Every other
		// mode, offline play, or a missing EnemyMove falls through to false. me must carry a
		// PlayerEvent, because its playerType is read directly.
		if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying) 
		{
			if(Singleton<GameValues>.Instance.OnNet)
			{
				//如果是玩家角色
				if(me.GetComponent<PlayerEvent>().playerType == EPlayerType.Character)
				{
					EnemyMove other_enemy = other.GetComponent<EnemyMove>();
					
					//如果时云玩家
					if(other_enemy != null)
					{
						if(isRed(Singleton<TempNetData>.Instance.entityId) && isRed(other_enemy.entityId))
							return true;
						
						if(isBlue(Singleton<TempNetData>.Instance.entityId) && isBlue(other_enemy.entityId))
							return true;
					}
				}
				//其他为玩家角色
				else if(other.GetComponent<PlayerEvent>() != null && other.GetComponent<PlayerEvent>().playerType == EPlayerType.Character)
				{
					EnemyMove me_enemy = me.GetComponent<EnemyMove>();
					
					//如果时云玩家
					if(me_enemy != null)
					{
						if(isRed(me_enemy.entityId) && isRed(Singleton<TempNetData>.Instance.entityId))
							return true;
						
						if(isBlue(me_enemy.entityId) && isBlue(Singleton<TempNetData>.Instance.entityId))
							return true;
					}
				}
				else
				{
					// Neither side is the local character, so both need an EnemyMove whose
					// entityId can be compared.
					EnemyMove me_enemy = me.GetComponent<EnemyMove>();
					EnemyMove other_enemy = other.GetComponent<EnemyMove>();
					
					//如果都是云玩家
					if(me_enemy && other_enemy)
					{
						if(isRed(other_enemy.entityId) && isRed(me_enemy.entityId))
							return true;
						
						if(isBlue(other_enemy.entityId) && isBlue(me_enemy.entityId))
							return true;
					}
				}
			}
		}
		
		return false;
	}

	public static void saveLog(string strLog)
	{
        // Each entry is one line: the current time, " : ", the Unity device identifier, the
        // helper's device id and the message, separated by spaces.
        string strTime = new StringBuilder(TimeHelper.getCurTimeString()).Append(" : ").Append(SystemInfo.deviceUniqueIdentifier).Append(" ")
						 .Append(DeviceHelper.getDeviceId()).Append(" ").Append(strLog).ToString();

        string strPath = new StringBuilder(Application.persistentDataPath).Append("/").Append(m_strFileName).ToString();              
		StreamWriter sw = null;

		FileInfo t = new FileInfo(strPath);
		if (!t.Exists)
		{
			// 不存在则创建文件
			sw = t.CreateText();
		}
		else 
		{
			// log文件超过5m则删除重建
			if(t.Length > 5 * 1024 * 1024)
			{
				// The 5 MB limit (5,242,880 bytes) is checked before writing, so the file can grow
				// past it by one entry before the next call resets it.
				t.Delete();
				sw = t.CreateText();
			}
			else
			{
				// 存在则增加到文件尾部
				sw = t.AppendText();
			}
		}
		
		if (sw != null)
		{
			// A writer is opened and closed on every call, so each entry reaches disk before the
			// call returns.
			sw.WriteLine(strTime);
			sw.Close();
			sw.Dispose();
			sw = null;
		}
	}

    public static string getLogFilePath()
    {
        string strPath = new StringBuilder(Application.persistentDataPath).Append("/").Append(m_strFileName).ToString();
        return strPath;
    }

    /// <summary>
    /// Echoes each stored line to Debugger.Log prefixed with "log is "; when the file is missing,
    /// nothing is logged.
    /// </summary>
    public static void readLog()
    {
        string strPath = new StringBuilder(Application.persistentDataPath).Append("/").Append(m_strFileName).ToString();
        StreamReader sr = null;

        FileInfo t = new FileInfo(strPath);
        if (t.Exists)
        {
            sr = t.OpenText();
            string strLine = null;
            while ((strLine = sr.ReadLine()) != null)
            {
                Debugger.Log("log is " + strLine);
            }
            sr.Close();
            sr.Dispose();
            sr = null;
        }
    }

	/// <summary>
	/// Icon names are "char_" followed by the skin id, e.g. 12 gives "char_12". The string overload
	/// parses first and throws on non-numeric input.
	/// </summary>
	public static string GetHeroIconName(int skinID)
	{
		return "char_" + skinID;
	}

	public static string GetHeroIconName(string skinID)
	{
		return GetHeroIconName(int.Parse(skinID));
	}
}

/// <summary>
/// Result of defeating an opponent, with the ratio kept as a string.
/// </summary>
public class BeatData {
	public int		score;		// 击败对方产生的积分
	public string	ratio;		// 击败对方产生的胜率
}
