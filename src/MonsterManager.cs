/*
 * Spawns monsters at numbered spawn points under the object tagged Monster, draws each one's data
 * at random from a table keyed by strength, and grants experience and possible skill drops when
 * one dies. updateMonsterList must fill that table first, because spawning reads keys 1 to 4 at
 * start and the enum value on respawn. A point counts as free only while it has no children, and
 * each body is parented to its point. Spawned bodies stay in m_monsterObjList until monsterDead
 * removes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
/// <summary>
/// Cast to int, these values become table keys in createNew, so eWhite is key 0, eBlue key 1 and
/// eRed key 3.
/// </summary>
public enum EMonsterType
{
	eWhite, //白色
	eBlue, //蓝
	eGoldne, //黄
	eRed, //红
	eQiang, //墙
	eStandShoot,
	ePursuit,
	eRandomMove,
}
public class MonsterManager : Singleton<MonsterManager>
{
	private Transform monsterNode;
	private List<MonsterData> m_monsterList = new List<MonsterData>();
	private Dictionary<int,List<MonsterData>> m_monsterDic = new Dictionary<int, List<MonsterData>>();
	private List<Transform> monsterList = new List<Transform>();
	private List<GameObject> m_monsterObjList = new List<GameObject>();
	/// <summary>
	/// Start counts per strength: entry i spawns that many of strength i+1, giving two of strength
	/// 1, two of strength 2 and one each of 3 and 4.
	/// </summary>
	private int[] monsterNumList = new int[]{2,2,1,1};
	public MonsterManager()
	{
	}
	public void MonsterInit()
	{
		initMonsterData();
	}
	public void updateMonsterList(List<MonsterData> _list)
	{
		m_monsterList = _list;
		for(int i = 0; i < m_monsterList.Count; i++)
		{
			if (!m_monsterDic.ContainsKey(m_monsterList[i].strength))
			{
				m_monsterDic.Add(m_monsterList[i].strength,new List<MonsterData>());
			}
			m_monsterDic[m_monsterList[i].strength].Add(m_monsterList[i]);
		}
	}
	public void initMonsterData()
	{
		GameObject monsterPoint = GameObject.FindWithTag("Monster");
		if(monsterPoint == null)
		{
			if(Debugger.ifLog)
			{
				Debugger.LogError("==========monsterNode not found !!!");
			}
			return;
		}
		monsterNode = monsterPoint.transform;
		initMosterPosList();
		initMonster();
	}

	private void initMonster()
	{
		// With fewer than two spawn points nothing is placed at start.
		if(monsterList.Count > 1)
		{
			for(int i = 0; i < monsterNumList.Length; i++)
			{
				int num = monsterNumList[i];
				for(int j = 0; j < num; j++)
				{	
					Transform pos = getRandomMonsterNode();
					// A null point means every point is occupied, and that monster is skipped
					// rather than retried.
					if(pos != null)
					{
						int length00 = m_monsterDic[i+1].Count;
						int ran = UnityEngine.Random.Range(0,length00);
						createMonsterByType(m_monsterDic[i+1][ran],pos);
					}
				}
			}
		}
	}

	public void createNewMonster(EMonsterType type)
	{
		StartCoroutine(createNew(type));
	}

	private IEnumerator createNew(EMonsterType  type)
	{
		yield return new WaitForSeconds(2f);
		Transform pos = getRandomMonsterNode();
		if(pos == null)
			yield break;
		int ran = UnityEngine.Random.Range(0,m_monsterDic[(int)type].Count);
		createMonsterByType(m_monsterDic[(int)type][ran],pos);
	}

	private Transform getRandomMonsterNode()
	{
		List<Transform> unusedlist = new List<Transform>();
		for(int i = 0; i < monsterList.Count; i++)
		{
			if(monsterList[i].childCount == 0)
			{
				unusedlist.Add(monsterList[i]);
			}
		}
		int length = unusedlist.Count;
		if(length == 0)
			return null;
		int ran = UnityEngine.Random.Range(0,length);
		
		return unusedlist[ran];
	}

	private void initMosterPosList()
	{
		int idx = 1;
		// Points are children named 1, 2, 3 and so on, and the scan stops at the first missing
		// name, so children 1, 2 and 4 give two points.
		Transform t = monsterNode.Find(idx+"");
		while(t != null)
		{
			monsterList.Add(t);
			idx ++;
			t = monsterNode.Find(idx+"");
		}
	}
	private void createMonsterByType(MonsterData data,Transform parent)
	{
		// Each monster is a pooled player body with a pooled skin monster/mm plus skinId attached
		// as child pp, so skinId 5 loads monster/mm5.
		string name = "player/player0";
		GameObject pre = ObjectPool.Instance.GetObjectByName(name);
		int monsterId = data.skinId;
		string monsterName = new StringBuilder("monster/mm").Append(monsterId).ToString();
		GameObject monsterSkin = ObjectPool.Instance.GetObjectByName(monsterName);
		monsterSkin.transform.parent = pre.transform;
		monsterSkin.name = "pp";
		
		PlayerEvent pe = pre.GetComponent<PlayerEvent>();
		pe.initBody();
		pe.playerType = EPlayerType.eMonster;
		pe.skinId = monsterId;
		MonsterController moncon = pre.AddComponent<MonsterController>();
		pre.GetComponent<CheckController>().check();
		pe.defence = 0;//先不掉怪物防御属性
		pe.setHP(data.HP);
		pe.setName(GameValues.Instance.getRandomName());
		pre.transform.parent = parent;
		moncon.setMonsterData(data);

		Vector2 ppos = GameValues.Instance.randomPosition();
		pre.transform.position=new Vector3(parent.position.x,1f,parent.position.z);
		moncon.updateStartPosition();
		m_monsterObjList.Add(pre);
	}
	public void monsterDead(MonsterController mc)
	{

		// Online, the full experience goes to TempNetData; offline, half is added, so getExp 30
		// gives 15.
		if(GameValues.Instance.OnNet)
		{
			TempNetData.Instance.incExp = mc.getExp();
		}
		else
		{
			LevelManager.Instance.addExp((mc.getExp()/2f));//再分离一下经验

		}
		if(GameValues.Instance.m_skillController == null)
		{
			m_monsterObjList.Remove(mc.gameObject);
			return;
		}
		
		float randomPoint1 = UnityEngine.Random.Range(0f,1f);
		
		// The normal roll happens only when this rare roll fails, so rare chance 0.1 and normal
		// 0.5 give a rare drop 10% of the time, a normal drop 45% and nothing 45%.
		if(randomPoint1 < mc.getUnusualPoint())//稀有技能
		{
			Debugger.Log("爆出了稀有技能");
			int skillid =	GameValues.Instance.m_skillController.getMonsterV2();

			createSkill(skillid,mc.transform.position);
		}
		else 
		{
			float randomPoint2 = UnityEngine.Random.Range(0f,1f);
			
			if(randomPoint2 < mc.getNormalPoint())
			{
				if(Debugger.ifLog)
				{
					Debugger.Log("爆出了普通技能");
				}
				int skillid =	GameValues.Instance.m_skillController.getMonsterV1();
				createSkill(skillid,mc.transform.position);
			}
		}
		// Removal runs after the drop; without a skill controller it happens before returning above.
		if(m_monsterObjList.Contains(mc.gameObject))
		{
			m_monsterObjList.Remove(mc.gameObject);
		}
	}

	/// <summary>
	/// Places the pooled skill pickup on the ground at y 0 under BabyObjects and resets its scale
	/// and rotation.
	/// </summary>
	private void createSkill(int skillid,Vector3 position)
	{
		GameObject skillObj = ObjectPool.Instance.GetObjectByName("prefab/monsterSkill");
	        skillObj.transform.parent = GameValues.Instance.BabyObjects.transform;
	        skillObj.transform.position = new Vector3(position.x,0f,position.z);
	        skillObj.transform.localScale = Vector3.one;

		skillObj.transform.localRotation = Quaternion.identity;
		
		skillObj.GetComponent<MonsterSkillController>().setSkillID(skillid);
	}

	/// <summary>
	/// Returns the live list itself, so callers share its contents.
	/// </summary>
	public List<GameObject> getMonsterObjects()
	{
			return this.m_monsterObjList;
	}
}
