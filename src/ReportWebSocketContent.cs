/*
 * WebSocket delay samples plus the device model; encode strips spaces from the model and
 * upper-cases it before serializing.
 */
using UnityEngine;

public class ReportWebSocketContent : Serialize
{
	public WebSocketDelayData [] list;
	public string model = DeviceHelper.getDeviceModel ();
	
	public override string encode ()
	{
		model = model.Replace (" ", string.Empty);
		model = model.ToUpper ();
		return base.encode ();
	}
}
