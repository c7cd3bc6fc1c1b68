/// <summary>
/// Battle result data.
/// </summary>
/// <remarks>每一场结束后服务器返回的数据</remarks>


public class BattleResultData
{
	public int coin;//金币数量
    public int roomId;
    public int userId;
    public int dayLimit;//每天限制次数
    public int dayNum;//今日已经玩了多少次
}

/// <summary>
/// Server reply after each battle, with the coin result and daily play limits.
/// </summary>
public class BattleResultContent : ServerDataBaseContent {
	public BattleResultData data;
}
