using UnityEngine;

/// <summary>
/// Static debug switches. Log and LogError print only while ifLog is true, but callers still build
/// their message arguments.
/// </summary>
class Debugger
{
	public static string os="android";
	public static string cv="1.0.56";
	/// <summary>
	/// 打开调试开关，显示log
	/// </summary>
	public static bool ifLog = false;

	/// <summary>
	/// 是否显示启动界面的测试菜单.
	/// </summary>
	public static bool ifStartUIShowTesting = false;

	/// <summary>
	/// 是否显示游戏内的GUI，以便调试
	/// </summary>
	public static bool ifShowGUI = false;

	/// <summary>
	/// 打开调试开关，显示技能详情
	/// </summary>
	public static bool ifShowSkill = false;

	/// <summary>
	/// 使皮肤都解锁，无视金色的界限。
	/// </summary>
	public static bool ifUnlockSkinGoldArena = false;

	/// <summary>
	/// 组队5V5，能否伤害到同队的人。
	/// </summary>
	public static bool team5V5HitSameTeam = false;

	/// <summary>
	/// 是否显示服务器列表
	/// </summary>
	public static bool isShowServerList = false;

	/// <summary>
	/// 0 代表 Android  , 1 代表 IOS.
	/// </summary>
	public static int systemType = 0;

	/// <summary>
	/// log print
	/// </summary>
	public static void Log(object message)
	{
		if (ifLog)
			UnityEngine.Debug.Log(message);
	}
	public static void LogError(object message)
	{
		if (ifLog)
			UnityEngine.Debug.LogError(message);
	}
    
    /// <summary>
    /// 断言
    /// </summary>
    public static void Assert(bool condition)
    {
    }



}
