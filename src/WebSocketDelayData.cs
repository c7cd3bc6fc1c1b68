/*
 * One WebSocket status sample for ReportWebSocketContent. The constructor rounds delay to 3 and
 * fps to 2 decimal places; for example, a delay of 0.12345 becomes 0.123.
 */
using UnityEngine;

/// <summary>
/// 上报WebSocket连接状态
/// </summary>
public class WebSocketDelayData : Serialize
{
	public string net;
    public long time;
    public double delay = 0;
    public double fps;
	public int state;

	public WebSocketDelayData(string net, long time, double delay, double fps, int state)
	{
		this.net = net;
		this.time = time;
		this.delay = System.Math.Round (delay, 3);
		this.fps = System.Math.Round (fps, 2);
		this.state = state;
	}
}
