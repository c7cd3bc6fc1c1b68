/// <summary>
/// Battle royale team slots and match state as received, plus match and cancel requests whose user
/// fields are filled from UserDataManager when each request object is built.
/// </summary>
public class BattleRoyaleMemberData
{
	public int userId = 0;
	public string nickName = string.Empty;
	public int skinId = 0;
	public int index = 0;

	/// <summary>
	/// Clears the player identity but leaves index untouched, so the slot keeps its place in team.
	/// </summary>
	public void reset ()
	{
		userId = 0;
		nickName = string.Empty;
		skinId = 0;
	}
}

public class BattleRoyaleData
{
	public BattleRoyaleMemberData [] team;
	public int state;//当前的匹配状态
}

public class BattleRoyaleRecvContent : ServerDataBaseContent 
{
	public BattleRoyaleData data;
}

public class BattleRoyaleSendContent : Serialize 
{
    public int pairType=9;
    public int userId = Singleton<UserDataManager>.Instance.UserId;
	public int skinId = Singleton<UserDataManager>.Instance.getSkinId();
	public string nickName = Singleton<UserDataManager>.Instance.NickName;
}

public class CancelBattleRoyaleSendContent : Serialize 
{
	public int userId = Singleton<UserDataManager>.Instance.UserId;
}
