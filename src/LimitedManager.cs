/*
 * Shows a timed-mode leaderboard as a column of NGUI rows whose last row is always rewritten with
 * the local player's own entry. initView must run before any update, because it collects each
 * row's name and kill labels and creates the slot buffer that the later methods index. Each
 * onRankingUpdate call pulls the cached server rank list, sortList copies entries into the reused
 * slots and into the player's entry, and then one of two show methods writes the rows. Which show
 * method runs depends on whether the first slot has any kills.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScoreClass
{
	public GameObject obj;
	public string name;
	public int score;
	public long eid;
}

/// <summary>
/// Rank entry copied from the server list; rank starts at 100 and icon at 1 until data is copied
/// in.
/// </summary>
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

public class LimitedManager : MonoBehaviour
{
	private List<ScoreData> rankList;
	
	/// <summary>
	/// The attribute applies only to m_rankList. The name and kill lists start empty, and initView
	/// fills them from each row's Label1 and Label2 children, so their indexes match the row
	/// indexes.
	/// </summary>
	[SerializeField]
	[Header("排行榜排名Label")]
	private List<UILabel> m_rankList = new List<UILabel>();
	[Header("排行榜名字Label")]
	private List<UILabel> m_nameList = new List<UILabel>();
	[Header("排行榜击杀数量Label")]
	private List<UILabel> m_killedList = new List<UILabel>();
	
	private int rankCount = 5;
	private List<ScoreData> m_onlineList = new List<ScoreData>();
	/// <summary>
	/// The player's own entry. sortList overwrites it only when the player's entity id appears in
	/// the list; otherwise it keeps its previous values.
	/// </summary>
	private ScoreData m_onlineMe = new ScoreData();
	private ScoreData m_onlineTemp = new ScoreData();
	
	private GameObject mvpObject;
	
	private bool isHeteromorphism;			//是否异机
	private Vector3 startPos = new Vector3();		//记录初始值
	
	void Start ()
	{
		startPos = this.gameObject.transform.localPosition;
		//进行异形初始化参数设置
		isHeteromorphism = Singleton<AndroidNativeUtils>.Instance.isHeteromorphism ();
		if (isHeteromorphism) {
			this.gameObject.transform.localPosition = new Vector3(startPos.x-40, startPos.y, startPos.z);
		}
	}
	
	public void initView()
	{
		this.rankCount = this.m_rankList.Count;
		
		for(int i = 0; i < this.rankCount; i++)
		{
			var temp = m_rankList[i];
			temp.gameObject.SetActive(false);
			this.m_nameList.Add(temp.transform.Find("Label1").GetComponent<UILabel>());
			this.m_killedList.Add(temp.transform.Find("Label2").GetComponent<UILabel>());
			Transform Label0 = temp.transform.Find("Label0");
			if (Label0) {
				Label0.gameObject.SetActive(false);
			}
		}

		// This creates one slot more than there are rows, so slot index rankCount exists for the
		// tie swap in sortList. For example, with 5 rows and the player at list position 8, all
		// five slots are full, mark is 5, and m_onlineList[5] is still valid.
		for(int i = 0; i < this.rankCount + 1; i++)
		{
			m_onlineList.Add(new ScoreData());
		}

		mvpObject = transform.Find("Label_1").Find("mvp").gameObject;
	}
	
	public void removeView()
	{
		Destroy(gameObject);
	}

	public void onRankingUpdate()
	{
		if (!GameValues.Instance.player || GameValues.Instance.m_playerEvent == null || GameValues.Instance.m_playerEvent.getIsDead())
		{
			return;
		}
        else if (UserDataManager.Instance.getIsFirstGame())
		{
			return;
		}

		rankList = NetDataCache.Instance.getRankList();
		if(rankList.Count <= 0) return;
		sortList();

		// When the first slot has zero kills, the plain view runs and hides the rank numbers, row
		// backgrounds and mvp marker; otherwise the ranked view shows them.
		if(m_onlineList[0].killed == 0) showNoramlView();
		else showRankView();
	}

	/// <summary>
	/// Walks the server list once, with i as the next free slot. Within the first rankCount
	/// entries, each other player takes the next slot. The player is always copied to m_onlineMe,
	/// but takes a slot only if its own rank is within rankCount; otherwise later entries move up.
	/// Past that range only the player is picked up, and mark is the slot index i at the moment the
	/// player was seen.
	/// </summary>
	public void sortList()
	{
		int i = 0;
		int count = rankList.Count;
		int mark = 0;

		for (int index = 0; index < count; index++)
		{
			m_onlineTemp = rankList[index];
			if(index < this.rankCount)
			{
				//服务器数据是其他玩家信息
				if(m_onlineTemp.eid != TempNetData.Instance.entityId)
				{
					m_onlineList[i].rank = m_onlineTemp.rank;
					m_onlineList[i].name = m_onlineTemp.name;
					m_onlineList[i].killed = m_onlineTemp.killed;
					m_onlineList[i].eid = m_onlineTemp.eid;
					i ++;
				}
				//服务器数据是自己信息
				else
				{
					m_onlineMe.rank = m_onlineTemp.rank;
					m_onlineMe.name = m_onlineTemp.name;
					m_onlineMe.killed = m_onlineTemp.killed;
					m_onlineMe.eid = m_onlineTemp.eid;

					mark = i;

					if(m_onlineTemp.rank <= rankCount)
					{
						m_onlineList[i].rank = m_onlineTemp.rank;
						m_onlineList[i].name = m_onlineTemp.name;
						m_onlineList[i].killed = m_onlineTemp.killed;
						m_onlineList[i].eid = m_onlineTemp.eid;
						i ++;
					}
				}
			}
			else
			{
				//剩余排名中保存的信息为自己
				if(m_onlineTemp.eid == TempNetData.Instance.entityId)
				{
					m_onlineMe.rank = m_onlineTemp.rank;
					m_onlineMe.name = m_onlineTemp.name;
					m_onlineMe.killed = m_onlineTemp.killed;
					m_onlineMe.eid = m_onlineTemp.eid;

					mark = i;
				}
			}
		}
		
		//------------------------------相等情况-------------------------------------
		if(m_onlineList[0].killed == m_onlineMe.killed && mark != 0)
		{
			string name = m_onlineList[0].name;
			m_onlineList[0].name = m_onlineMe.name;
			m_onlineList[mark].name = name;
		}
	}

	/// <summary>
	/// Fills rows from the slots in order, stopping at rankCount or at the end of the server list.
	/// It then rewrites the last row with the player's rank, name and kills, so that row never
	/// shows a slot.
	/// </summary>
	public void showRankView()
	{
		mvpObject.SetActive(true);
		int mark = 0;
		for(int i = 0; i < rankList.Count; i++)
		{
			if(mark >= rankCount) break;
			
			ScoreData tempSD = m_onlineList[i];
			
			string namestr =  tempSD.name;
			string killedstr = tempSD.killed.ToString();
			
			m_rankList[mark].gameObject.SetActive(true);
			m_nameList[mark].text = namestr;
			m_rankList[mark].text = tempSD.rank.ToString();
			m_killedList[mark].text = killedstr;
			
			Utils.resetLabelText(m_nameList[mark]);
			Transform bg = m_rankList[mark].transform.Find("bg");
			if (bg) {
				bg.gameObject.SetActive(true);
			}
			
			mark ++;
		}
		
		
		for(int i = mark; i < 5; i++)
		{
			m_rankList[i].gameObject.SetActive(false);
		}
		
		m_rankList[rankCount - 1].text = m_onlineMe.rank.ToString();
		m_rankList[rankCount - 1].gameObject.SetActive(true);
		m_nameList[rankCount - 1].text = m_onlineMe.name;			
		m_killedList[rankCount - 1].text = m_onlineMe.killed.ToString();

		Utils.resetLabelText(m_nameList[rankCount - 1]);
		Transform bgme = m_rankList[rankCount - 1].transform.Find("bg");
		if (bgme) {
			bgme.gameObject.SetActive(true);
		}


	}

	public void showNoramlView()
	{
		mvpObject.SetActive(false);
		int mark = 0;
		for(int i = 0; i < rankList.Count; i++)
		{
			if(mark >= rankCount) break;
			
			ScoreData tempSD = m_onlineList[i];
			
			m_rankList[mark].gameObject.SetActive(true);
			
			m_rankList[mark].text = "";
			m_killedList[mark].text = tempSD.killed.ToString();
			m_nameList[mark].text = tempSD.name;
			
			Utils.resetLabelText(m_nameList[mark]);
			Transform bg = m_rankList[mark].transform.Find("bg");
			if (bg) {
				bg.gameObject.SetActive(false);
			}
			
			mark ++;
		}
		
		
		for(int i = mark; i < 5; i++)
		{
			m_rankList[i].gameObject.SetActive(false);
		}
		
		m_rankList[rankCount - 1].text = "";
		m_rankList[rankCount - 1].gameObject.SetActive(true);
		m_nameList[rankCount - 1].text = m_onlineMe.name;
		
		m_killedList[rankCount - 1].text = m_onlineMe.killed.ToString();

		Utils.resetLabelText(m_nameList[rankCount - 1]);
		Transform bgme = m_rankList[rankCount - 1].transform.Find("bg");
		if(bgme) {
			bgme.gameObject.SetActive(false);
		}
	}

	public ScoreData MeItem {
		get {
			return this.m_onlineMe;
		}
	}
}
