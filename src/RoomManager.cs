/*
 * On start, registers itself with GameLogic and adds a RoomNet component to its own GameObject,
 * exposing it through the RoomNet property. The MVP, score and rank fields are plain public
 * values.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RoomManager : MonoBehaviour
{   
	public int MVPScore;
	public string MVPName = string.Empty;
	public int myScore;
	public int myRank;

	public RoomNet RoomNet{ get; private set;} // Net管理器

	private void SetRoomNet(RoomNet rm)
	{ 
		this.RoomNet = rm;
	}
	
	// Use this for initialization
	void Start ()
	{
		GameLogic.SetRoomManager(this);
		// 网络管理
		RoomNet rm = gameObject.AddComponent<RoomNet>() as RoomNet;
		SetRoomNet(rm);
	}
}
