/// <summary>
/// 游戏中心上传数据
/// </summary>
public class GameCenterTokenUploadData : Serialize	{
	public int userId = 0;
	public string hardId = string.Empty;
}

/// <summary>
/// Payload of GameCenterTokenRecvContent; token defaults to an empty string rather than null.
/// </summary>
public class GameCenterTokenRecvData
{
	public string token = string.Empty;
}

public class GameCenterTokenRecvContent : ServerDataBaseContent {
	public GameCenterTokenRecvData data;
}
