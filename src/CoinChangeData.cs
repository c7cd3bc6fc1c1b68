/// <summary>
/// Coin or diamond change request; type selects the currency and operateType the direction, and num
/// is a count, not a signed amount.
/// </summary>
public class CoinChangeData : Serialize{
	public int idType;
	public int type = 0;	// 1金币 2 钻石
	public int operateType;	//  1增加 2减少 
	public int num = 0;//数量
	public string business = string.Empty;	// 可选 变动原因
	public int userId = -1;//用户uid
    public string deviceId = string.Empty;//设备id
    public string oldHardid = string.Empty; 	//设备旧版唯一标识信息没有更新前唯一标识信息
}
