/// <summary>
/// Battle result upload data.
/// </summary>
/// <remarks>战斗完成以后向服务器提交战斗信息</remarks>
public class BattleResultUploadData : Serialize
{
	public int userId;
	public int roomId;
	public int coinNum;
    /// <summary>
    /// Defaults to online; set it to 0 for offline battles.
    /// </summary>
    public int online = 1;//是否在线 1 联网场景 0离线场景
    public string log = string.Empty;
}
