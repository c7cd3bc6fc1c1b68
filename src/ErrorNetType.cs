using UnityEngine;

/// <summary>
/// Error codes are contiguous from 101 to 126; append new ones after 126.
/// </summary>
public enum ErrorNetType
{

	eError_Register_Fail = 101, // 注册失败
	/// <summary>
	/// Unlike eError_Register_Fail, this case is a timeout whose message tells the player to look
	/// for a room.
	/// </summary>
	eError_Register_1 = 102,//注册超时提示找寻房间
	eError_Pair_Fail = 103,//匹配失败
	eError_Pair_1 = 104,//匹配超时
	eError_rank = 105, //排行榜失败
	eError_create_Team_Fail = 106, //创建战队失败
	eError_kickoff_fail = 107, //提出战队失败
	eError_dissolve_fail = 108, //解散战队失败
	eError_join_team_fail = 109, //加入战队失败
	eError_quit_team_fail = 110, //退出战队失败
	eError_start_battle_fail = 111, //开始战斗失败
	eError_update_team_fail = 112, //更新战队失败
	eError_check_team_fail = 113, //查询战队失败
	eError_return_team_fail = 114, //战队返回失败
	eError_5v5_create_Team_Fail = 115, //5v5创建战队失败
	eError_5v5_kickoff_fail = 116, //5v5提出战队失败
	eError_5v5_dissolve_fail = 117, //5v5解散战队失败
	eError_5v5_join_team_fail = 118, //5v5加入战队失败
	eError_5v5_quit_team_fail = 119, //5v5退出战队失败
	eError_5v5_start_pair_fail = 120, //5v5开始匹配失败
	eError_5v5_update_pair_fail = 121, //5v5匹配查询失败
	eError_5v5_cancel_pair_fail = 122, //5v5取消匹配失败
	eError_5v5_update_team_fail = 123, //5v5更新战队失败
	eError_5v5_check_team_fail = 124, //5v5查询战队失败
	eError_5v5_return_team_fail = 125, //5v5战队返回失败
	eError_Sync_fail = 126, //账号同步失败
}
