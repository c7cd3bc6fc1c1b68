/// <summary>
/// 首充奖励请求
/// </summary>
public class FirstChargeRewardUpLoadData : Serialize {
	/// <summary>
	/// Request body that only identifies the player.
	/// </summary>
	public int userId = 0;//用户id
}
