/*
 * Holds process-wide references to the game's managers and UI controllers, plus an update URL, as
 * static properties with private setters, so each value can only be replaced through its matching
 * Set method. Each property stays null until its setter runs, which is why readers such as
 * LanguageManager.updateUILanguage check for null first. Calling a setter again overwrites the
 * earlier reference.
 */
using UnityEngine;

public static class GameLogic
{
	//-------------游戏外的相关逻辑----------------
	public static  RankManager RankManager { get; private set; }
	public static void SetRankManager(RankManager rm) {
		RankManager = rm;
	}
	//-------------游戏内相关逻辑------------------
    //ui根节点
    public static UIRootController UIRootController { get; private set; }
    public static void SetUIRootController(UIRootController rm) {
        UIRootController = rm;
    }
    //ui时间控制节点
    public static UITimeController UITimeController { get; private set; }
    public static void SetUITimeController(UITimeController rm)
    {
        UITimeController = rm;
    }
    //道具管理器
    public static ModeManager ModeManager { get; private set; }
    public static void SetModeManager(ModeManager rm)
    {
        ModeManager = rm;
    }
    //房间管理器
    public static RoomManager RoomManager { get; private set; }
    public static void SetRoomManager(RoomManager rm)
    {
        RoomManager = rm;
    }
	//--------------------游戏更新-----------------------
	public static string UpdateUrl { get; private set; }
	public static void SetUpdateUrl(string url){
		UpdateUrl = url;
	}
	
	//-----------公共------------
	
	public static  Escape Escape { get; private set; }
	public static void SetEscape(Escape rm){
		Escape = rm;
	}
}
