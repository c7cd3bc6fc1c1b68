/*
 * Shows an expand-map leaderboard with name, score, kill and monster-kill columns, keeping the
 * last row for the local player. initView gathers each row's labels; onRankingUpdate then pulls
 * the cached server list, and sortList fills the top slots and the player's entry. refreshRankView
 * writes the rows through SetRank, which keeps a per-row copy of the last written values and only
 * touches labels whose value changed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class MonsterRankManager : MonoBehaviour
{
	private List<ScoreData> rankDataList;
	
	[SerializeField]
	[Header("排行榜排名Label")]
	private List<UILabel> m_rankList = new List<UILabel>();
	[Header("排行榜名字Label")]
	private List<UILabel> m_nameList = new List<UILabel>();
	[Header("排行榜分数Label")]
	private List<UILabel> m_scoreList = new List<UILabel>();
	[Header("排行榜击杀数量Label")]
	private List<UILabel> m_killedList = new List<UILabel>();
	[Header("排行榜击杀怪物数量Label")]
	private List<UILabel> m_killedMonsterList = new List<UILabel>();

	private int rankCount = 5;
	private List<ScoreData> m_onlineList = new List<ScoreData>();
	private ScoreData m_onlineMe = new ScoreData();
	
	private GameObject mvpObject;
	
	private bool isHeteromorphism;
	private Vector3 startPos;
	
	void Start ()
	{
		startPos = this.gameObject.transform.localPosition;
		isHeteromorphism = Singleton<AndroidNativeUtils>.Instance.isHeteromorphism ();
		if (isHeteromorphism) {
			this.gameObject.transform.localPosition = new Vector3(startPos.x-40, startPos.y, startPos.z);
		}
	}
	
	public void initView()
	{
		// The last row is kept for the player, so rankCount is one less than the row count. For
		// example, 6 rows give ranked rows at indexes 0 to 4 and the player at index 5.
		this.rankCount = this.m_rankList.Count-1;

		for(int i = 0; i <= this.rankCount; i++)
		{
			var temp = m_rankList[i];
			temp.gameObject.SetActive(false);
			this.m_nameList.Add(temp.transform.Find("Label1").GetComponent<UILabel>());
			this.m_scoreList.Add(temp.transform.Find("Label2").GetComponent<UILabel>());
			this.m_killedList.Add(temp.transform.Find("Label3").GetComponent<UILabel>());
			this.m_killedMonsterList.Add(temp.transform.Find("Label4").GetComponent<UILabel>());

			Transform Label0 = temp.transform.Find("Label0");
			if (Label0) {
				Label0.gameObject.SetActive(false);
			}
		}

		// Creates slots only for the ranked rows; the player's row has no slot.
		for (int i = 0; i < this.rankCount; i++)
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

		rankDataList = NetDataCache.Instance.getRankList();
		if(rankDataList.Count <= 0) return;
		sortList();
		refreshRankView ();
	}
	
	/// <summary>
	/// The local rankCount is the server list length and shadows the field, which limits which
	/// entries get a slot. The player also keeps its own slot position here, and mark is the
	/// player's index in the server list.
	/// </summary>
	public void sortList()
	{
		int rankCount = rankDataList.Count;
		int mark = 0;
		
		for (int i = 0; i < rankCount; i++)
		{
			var temp = rankDataList[i];
			if(temp.eid == TempNetData.Instance.entityId)
			{
				m_onlineMe.rank = temp.rank;
				m_onlineMe.name = temp.name;
				m_onlineMe.killed = temp.killed;
				m_onlineMe.eid = temp.eid;
				m_onlineMe.score = temp.score;
				m_onlineMe.killMonsterNum = temp.killMonsterNum;
				mark = i;
			}
			
			if(i < this.rankCount)
			{
				m_onlineList[i].rank = temp.rank;
				m_onlineList[i].name = temp.name;
				m_onlineList[i].killed = temp.killed;
				m_onlineList[i].eid = temp.eid;
				m_onlineList[i].score = temp.score;
				m_onlineList[i].killMonsterNum = temp.killMonsterNum;
			}
		}

		// When slot 0 ties with the player on kills, monster kills and score, the player's name
		// goes to slot 0. Slot 0's old name moves to slot mark only if mark is inside the slots;
		// for example, with 5 slots and the player at index 7, only slot 0 is renamed.
		if(mark != 0 && m_onlineList[0].killed == m_onlineMe.killed && m_onlineList[0].killMonsterNum == m_onlineMe.killMonsterNum && m_onlineList[0].score == m_onlineMe.score)
		{
			string tempName = m_onlineList[0].name;
			m_onlineList[0].name = m_onlineMe.name;
			if (mark < m_onlineList.Count)
			{
				m_onlineList[mark].name = tempName;
			}
		}
	}
	/// <summary>
	/// Per-row copy of the values last written to the labels. It is created on the first SetRank
	/// call with one entry per row, so initView must have set rankCount before that call.
	/// </summary>
	private ScoreData[] mCachedScores = null;
	public void refreshRankView()
	{
		mvpObject.SetActive(true);
		int mark = 0;

		for(int i = 0; i < rankDataList.Count; i++)
		{
			if(mark >= rankCount) break;

			m_rankList[mark].gameObject.SetActive(true);
			this.SetRank(mark, m_onlineList[i]);

			mark ++;
		}
		
		for(int i = mark; i < rankCount; i++)
		{
			m_rankList[i].gameObject.SetActive(false);
		}

		// Publishes the player's score to TempNetData on every refresh.
		TempNetData.Instance.score = m_onlineMe.score;
		m_rankList[rankCount].gameObject.SetActive(true);
		this.SetRank(rankCount, m_onlineMe);
	}

	public ScoreData MeItem {
		get {
			return this.m_onlineMe;
		}
	}

	private void SetRank(int index, ScoreData score)
	{
		if (this.mCachedScores == null)
		{
			this.mCachedScores = new ScoreData[rankCount + 1];
			for (int i = 0; i <= this.rankCount; ++i)
			{
				ScoreData item = new ScoreData();
				// The sentinel values and null name differ from a new ScoreData's defaults, so the
				// first SetRank call on each row writes every compared label.
				item.eid = long.MinValue;
				item.icon = int.MinValue;
				item.killed = int.MinValue;
				item.killMonsterNum = int.MinValue;
				item.name = null;
				item.rank = int.MinValue;
				item.score = int.MinValue;

				this.mCachedScores[i] = item;
			}
		}

		ScoreData cached = this.mCachedScores[index];

		// Only rank, name, kills, score and monster kills are compared. A label is written, and
		// the name label reset, only when its value differs from the cache. The cache belongs to
		// the row index rather than the player, and it is not cleared when a row is hidden.
		if (cached.rank != score.rank)
		{
			this.m_rankList[index].text = score.rank.ToString();
			cached.rank = score.rank;
		}

		if (cached.name != score.name)
		{
			this.m_nameList[index].text = score.name;
			Utils.resetLabelText(this.m_nameList[index]);
			cached.name = score.name;
		}

		if (cached.killed != score.killed)
		{
			this.m_killedList[index].text = score.killed.ToString();
			cached.killed = score.killed;
		}

		if (cached.score != score.score)
		{
			this.m_scoreList[index].text = score.score.ToString();
			cached.score = score.score;
		}

		if (cached.killMonsterNum != score.killMonsterNum)
		{
			this.m_killedMonsterList[index].text = score.killMonsterNum.ToString();
			cached.killMonsterNum = score.killMonsterNum;
		}
	}
}
