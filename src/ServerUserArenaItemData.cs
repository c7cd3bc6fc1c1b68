/// <summary>
/// Server user arena data.
/// 用户数据通个core数据，reset data，shareRespose，login 这几部分的协议中 arenaData字段对应的数据
/// Wed Jul  1 20:49:16 2015
/// </summary>



public class ServerUserArenaItemData : Serialize
{
	/// <summary>
	/// Each record pairs online and offline values for score, kills, rescues and HP for the same
	/// arena.
	/// </summary>
	public int arenaId;//场景id
	public int unlock;//当前场景是否解锁
	public int maxonlineScore;//联网战役中最大分数
	public int maxofflineScore;//本地地战役中最大分数
	public int killonline;//联网战役中各种兵种的击杀数量
	public int killoffline;//本地战役中各种兵种的击杀数量
	public int killonlineover;//联网战役中解救农民数量
	public int killofflineover;//本地战役中解救农民数量
	public int maxHPonline;//联网战役最大血量
	public int maxHPoffline;//本地战役最大血量
    public int gameNumber;//上次游戏次数，也就是第几关
}

/// <summary>
/// Arena progress sent inside user data; list holds one entry per arena.
/// </summary>
public class ServerUserArenaData : Serialize
{
	public int highFirstUnlock;//解锁下一个场景的分数线
	public ServerUserArenaItemData[] list;
}
