/*
 * Debug server picker. It is hidden unless the server list is enabled; otherwise it shows the
 * current HttpUrl and rewrites both the HTTP and WebSocket endpoints in NetConfig when the
 * selection changes.
 */
using UnityEngine;

public class ServerListSelected : MonoBehaviour {

	private UIPopupList popList;

	// Use this for initialization
	void Start () {
		popList = this.GetComponent<UIPopupList>();
		if(!Debugger.isShowServerList)
		{
			popList.gameObject.SetActive(false);
			return;
		}
		EventDelegate.Add(popList.onChange,serverListSelected);
		popList.value = NetConfig.HttpUrl;
		// Runs once at start so NetConfig matches the shown value; a value matching neither entry
		// leaves NetConfig unchanged.
		serverListSelected();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void serverListSelected()
	{
		string tmpVal = popList.value;
		if(tmpVal=="http://game.example")//服务器地址更换为外网地址
		{
			NetConfig.HttpUrl="http://game.example";
			NetConfig.SocketUrl="ws://game.example:9000";
			Debug.Log("1111111111111111111111111111");
		}
		else if (tmpVal == "http://10.60.81.51:8080" ) //内网地址
		{
			NetConfig.HttpUrl="http://10.60.81.51:8080";
			NetConfig.SocketUrl="ws://10.60.81.51:9008";
			Debug.Log("22222222222222222222222222222");
		}
	}
}
