/*
 * Sends the game-over request for the current room over HTTP. When the reply carries a code, it
 * either logs a listed error or ends the game through GameConfigs. initObj reads the room, user
 * and entity ids from TempNetData at call time, so the URL reflects the state when
 * startGameOverRequest runs.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System;
public class RoomNet : MonoBehaviour {
	private object[] gameoverObj;
	// Use this for initialization
	void Start () {
		
	}
	
	
	private void initObj(){
		gameoverObj = new object[]{Singleton<TempNetData>.Instance.roomId,Singleton<TempNetData>.Instance.userId,Singleton<TempNetData>.Instance.entityId,NetConfig.RoomKey, NetConfig.httpProtocolVer, NetConfig.checkout};
	}
	private string getGameOverUrl(){
		// The braces of content are written as %7B and %7D so String.Format does not treat them as
		// placeholders; only {0} to {5} are filled.
		return NetConfig.HttpUrl+"/arrow/operation?content=%7BroomId:{0},uid:{1},eid:{2}%7D&key={3}&protocolVer={4}&checkout={5}";
	}
		
	/// <summary>
	/// 重生方法
	/// </summary>
	public void startRebornRequest(){
		
		
	
	}
	public void startGameOverRequest(){
		initObj();
		string url = String.Format(getGameOverUrl(),gameoverObj);
		Singleton<NetManager>.Instance.postHttpTask(url,string.Empty,response);
	
	}
	private void response(NetData netData)
	{
		if(!netData._isSuccess){
			Debugger.Log("&&RoomNet&& netData._isSuccess == false");
			return;
		}
		JsonData res_json_data = JsonMapper.ToObject(netData._data);
		// A reply without a code key is ignored.
		if(((IDictionary)res_json_data).Contains("code")){//返回数据是否正确
			int res_code = int.Parse(res_json_data["code"].ToString());
			switch(res_code){

			case -31://房间ID为空
				Debugger.Log("&&RoomNet&& 房间ID为空");
				break;
			case -32:
				Debugger.Log("&&RoomNet&& 房间不存在");
				break;
			case -33://edi为空
				Debugger.Log("&&RoomNet&& edi为空");
				break;
			case -34://uid为空
				Debugger.Log("&&RoomNet&& uid为空");
				break;
			case -1://系统异常
				Debugger.Log("&&RoomNet&& 系统异常");
				break;
			// Code 0 and any code not listed above count as success.
			case 0://返回成功
			default:
				Debugger.Log("&&RoomNet&& 返回成功");
				responseSuccess();
				break;
			}
		}
	}
	
	private void responseSuccess(){
		Debugger.Log("responseSuccess RoomNetTimeOver");
		GameConfigs.RoomNetTimeOver(GameConfigs.GameOverType.GameOver);

	}

}
