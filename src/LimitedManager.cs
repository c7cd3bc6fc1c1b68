using UnityEngine;


/// <summary>
/// Holds one leaderboard row's scene object together with its display name, score and entity id.
/// </summary>
public class ScoreClass
{
	public GameObject obj;
	public string name;
	public int score;
	public long eid;
}

public class ScoreData
{
	public long eid = 0;
	public int score = 0;
	public int killed = 0;
	public int killMonsterNum = 0;

	public int rank = 100;
	public string name = "";
	public int icon = 1;
}
