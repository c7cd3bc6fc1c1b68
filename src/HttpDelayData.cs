using UnityEngine;

public class HttpDelayData : Serialize 
{
	public long state = 0;//1成功 2失败
	public string net = string.Empty;
	public long delay = 0;
	public long time = 0;

	/// <summary>
	/// state follows the field note: 1 means success, 2 means failure.
	/// </summary>
	public HttpDelayData(long state, string netState, long delay, long time) 
	{
		this.state = state;
		this.net = netState;
		this.delay = delay;
		this.time = time;
	}
}
