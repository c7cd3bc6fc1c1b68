/// <summary>
/// 游戏配置请求
/// </summary>
public class GameConfigUploadData : Serialize	{
	public int userId = 0;//用户id
    /// <summary>
    /// Last saved config version, sent so the server can judge whether to return new config.
    /// </summary>
    public int version = 0;
}
