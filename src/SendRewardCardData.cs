using UnityEngine;

/// <summary>
/// 领取次卡奖励
/// </summary>
public class SendRewardCardData : SendUserDeviceData {
/// <summary>
/// 0为终生卡 1为普通卡
/// </summary>
	public int type = 0;
}
