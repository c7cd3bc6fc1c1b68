/// <summary>
/// 游戏配置请求
/// </summary>
public class LoginGameCenterUploadData : Serialize	{
	public string oldHardId = string.Empty;//旧的hardid
    public string hardId = string.Empty;//新的hardid
    public string appId = string.Empty;//当前的应用id
}

/// <summary>
/// Payload of LoginGameCenterRecvContent: the user id and the account token, defaulting to 0 and an
/// empty string.
/// </summary>
public class LoginGameCenterRecvData
{
    public int userId = 0;
	public string token = string.Empty;//当前账号的token值
}

public class LoginGameCenterRecvContent : ServerDataBaseContent {
	public LoginGameCenterRecvData data;
}
