/*
 * Keeps the latest Unity log message and its type, and sends each exception with its stack trace
 * to the test log view and to analytics.
 */
using UnityEngine;
using System.Text;

public class DebugLogController : MonoBehaviour {
	public LogType _type;
	public string output = string.Empty;
	public string stack = string.Empty;
	private StringBuilder _builder;

	/// <summary>
	/// The handler is subscribed only while enabled, and OnDisable removes it so a disabled or
	/// destroyed component is no longer called.
	/// </summary>
	void OnEnable() {
        Application.logMessageReceived += HandleLog;
	}

	void OnDisable() {
		Application.logMessageReceived -= HandleLog;
	}

	void HandleLog (string condition, string stackTrace, LogType type)
	{
		output = condition;
		_type = type;
		if(type == LogType.Exception)
		{
			_builder = new StringBuilder ();
			_builder.Append ("Error : ");
			_builder.Append (condition);
			_builder.Append ("\nStackTrace : ");
			_builder.Append (stackTrace);
            Singleton<TestManager>.Instance.showLog(_builder.ToString());

			UmengUtils.m_builder.SendMessageByID(GAEventType.ERRORCLIENT,_builder.ToString());			
		}
	}
}
