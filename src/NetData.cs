using UnityEngine;

/// <summary>
/// 网络数据信息
/// </summary>
public class NetData  {
	
	/// <summary>
	/// _errorCode starts at 200. _key starts empty and is never null.
	/// </summary>
	public bool _isSuccess = false; //是否成功接受
	public string _data;
	public LitJson.JsonData _jsonData = null;
	public byte[] _byte = null;
	public int _byteLen = 0;
	public long _errorCode = 200;
	public string _key = string.Empty;
	
	/// <summary>
	/// 构造函数
	/// </summary>
	public NetData() {
	}
}
