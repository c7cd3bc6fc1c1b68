/// <summary>
/// Configuration row for one monster; setMonsterData reads its type, shoot settings, skillType,
/// hit, arrowspeed, range, scale and reward values.
/// </summary>
public class MonsterData
{
	public int id;
	public EMonsterType type;
	public int strength;
	public int shootType;
	public float shootTime;
	public int skillType;
	public float hit;
	public float arrowspeed;
	public float range;
	public int skinId;
	public float HP;
	public float exp;
	public float normalPoint;
	public float unusualPoint;
	public float scale;


	public MonsterData()
	{

	}
}
