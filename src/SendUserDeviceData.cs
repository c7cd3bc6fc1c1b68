/// <summary>
/// Request base holding user id, id type and device id; SendRewardCardData extends it.
/// </summary>
public class SendUserDeviceData : Serialize	{
	public int idType;
	public int userId = -1;//用户uid
	public string deviceId = string.Empty;//设备id
}
