/// <summary>
/// 首充奖励返回值
/// </summary>
public class FirstChargeRewardRecvData : Serialize {
	public int skinId = 0;//返回的皮肤id
	public int diamond = 0;//返回的钻石奖励
}

/// <summary>
/// Response envelope with the same key, code and message fields as ServerDataBaseContent, but it
/// derives from Serialize instead.
/// </summary>
public class FirstChargeRewardRecvContent : Serialize
{
    public int key = 0;
    public FirstChargeRewardRecvData data;
    public int code = -1;
    public string message = string.Empty;
}
