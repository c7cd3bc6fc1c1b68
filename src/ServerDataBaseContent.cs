using UnityEngine;
/// <summary>
/// Server data base content.
/// 对应Game Server上各种协议json格式定义的基础对象.
/// Wed Mar 16 15:21:13 2016
/// </summary>

public class ServerDataBaseContent
{
	public int key = 0;
	public int code = -1;
	public string message = string.Empty;
	
	/// <summary>
	/// Base of every server reply: key, code and message are filled from the JSON, and code stays
	/// -1 if the reply carries no code field.
	/// </summary>
	public ServerDataBaseContent ()
	{
		
	}
}
