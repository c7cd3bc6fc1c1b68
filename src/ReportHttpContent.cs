/*
 * HTTP delay samples plus the device model, which is read once when the object is created.
 */
using UnityEngine;

/// <summary>
/// 上报健康数据
/// </summary>
public class ReportHttpContent : Serialize 
{
	public HttpDelayData [] list;
	public string model = DeviceHelper.getDeviceModel ();
}
