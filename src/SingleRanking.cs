/*
 * Drives a leaderboard panel of five ranked rows plus one extra row for the local player, fed by
 * AI scores offline or by a ranking list from the network. initView must run before any update: it
 * pairs each rank label with its name and score labels, allocates the scratch records, colours the
 * extra row and writes the fixed rank numbers. Each update picks the top rows and the player's own
 * entry and pushes them through SetRank and SetMyRank, which remember the last written values so a
 * label is only rewritten when its text changes. MeItem returns the own-entry record for the
 * current mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SingleRanking : MonoBehaviour
{

    /// <summary>
    /// Needs at least rankCount + 1 entries; the one at index rankCount is the player's own row.
    /// </summary>
    [Header("排行榜排名Label")]
    [SerializeField]
    List<UILabel> m_rankList = new List<UILabel>();

    /// <summary>
    /// Not serialized; initView fills this and the score list from each rank label's children, so
    /// indices match m_rankList.
    /// </summary>
    [Header("排行榜名字Label")]
    List<UILabel> m_nameList = new List<UILabel>();

    [Header("排行榜分数Label")]
    List<UILabel> m_scoreList = new List<UILabel>();

    /// <summary>
    /// Number of top rows shown, and also the index of the own row in all three label lists.
    /// </summary>
    int rankCount = 5;
    Color myColor = new Color(0.972549f, 0.9411765f, 0.12941177f);
    Color otherColor = new Color(1f, 1f, 1f);

    /// <summary>
    /// Used by updateScoresOffline to skip one call in every eleven.
    /// </summary>
    int updateIndex;

    // ==============================
    // 多人比赛
    // ==============================
    List<ScoreData> m_onlineList = new List<ScoreData>();  // 在线玩家的列表信息
    ScoreData m_onlineMe = new ScoreData();  // 玩家自己的信息
    ScoreData m_onlineTemp = new ScoreData();
    // ==============================
    // 单人比赛
    // ==============================
    List<ScoreClass> m_offlineList = new List<ScoreClass>();  // AI玩家的列表信息和玩家自己的信息
    ScoreData m_offlineMe = new ScoreData();  // 玩家自己的信息
    ScoreClass m_offlineTemp = new ScoreClass();
    bool isHeteromorphism;

    Vector3 startPos;

    // 性能优化缓存
    private int mCachedMyRank = -1;
    private int mCachedMyScore = -1;
    private string mCachedMyName = null;
    /// <summary>
    /// Allocated lazily by SetRank, one slot per top row.
    /// </summary>
    private string[] mCachedNames = null;
    private int[] mCachedScores = null;

    void Start()
    {
		startPos = gameObject.transform.localPosition;
        // When the native helper reports heteromorphism, the panel is moved 40 units left of its
        // placed position.
        isHeteromorphism = AndroidNativeUtils.Instance.isHeteromorphism();
        if(isHeteromorphism)
        {
            gameObject.transform.localPosition = new Vector3(startPos.x - 40, startPos.y, startPos.z);
        }
        
	}

    // 初始化排行榜界面组件
    public void initView()
    {

        //rank label
        for (int i = 0; i < m_rankList.Count; i++)
        {
            // Find returns null when the child is missing and GetComponent then throws, so every
            // rank label needs children named Label1 and Label2.
            m_nameList.Add(m_rankList[i].transform.Find("Label1").GetComponent<UILabel>());
            m_scoreList.Add(m_rankList[i].transform.Find("Label2").GetComponent<UILabel>());
        }

        // ==============================
        // 多人比赛
        // ==============================
        for (int i = 0; i < rankCount + 1; i++)
        {
            m_onlineList.Add(new ScoreData());
        }

        // ==============================
        // 单人比赛
        // ==============================
        m_rankList[rankCount].color = myColor;
        m_nameList[rankCount].color = myColor;
        m_scoreList[rankCount].color = myColor;

        // Twelve offline slots, so at most eleven AIs plus the player can be ranked.
        for (int i = 0; i < 8 + 4; i++)
        {
            m_offlineList.Add(new ScoreClass());
        }

        for (int i = 0; i < rankCount; i++)
        {
            // Top rows always show #1 to #5; only the own row's number changes later.
            m_rankList[i].text = "#" + (i + 1).ToString();
        }
    }

    public void removeView()
    {
        Destroy(this.gameObject);
    }

    // ==============================
    // 单人比赛
    // ==============================
    public void updateScoresOffline()
    {
        // Calls 1 to 10 proceed; the eleventh resets the counter and returns without updating.
        updateIndex++;
        if (updateIndex > 10)
        {
            updateIndex = 0;
            return;
        }

        // 玩家死了 则不更新
        if (GameValues.Instance.player == null)
        {
            return;
        }

        // 如果是第一次游戏，则不显示分数
        if (UserDataManager.Instance.getIsFirstGame())
        {
            return;
        }

        int groupLength = AIManager.Instance.m_AIList.Count;
        // playerIndex is the number of filled entries: with 4 AIs, slots 0 to 3 hold AIs, slot 4
        // the player, and slots 5 to 11 are padding.
        int playerIndex = groupLength + 1;

        // 更新每一个机器
        for (int i = 0; i < groupLength; i++)
        {
            GameObject ai = AIManager.Instance.m_AIList[i];
            m_offlineList[i].obj = ai;
            m_offlineList[i].name = ai.transform.name;
            m_offlineList[i].score = ai.transform.GetComponent<SkillController>().totalCount;

        }
        // 更新玩家
        m_offlineList[groupLength].obj = GameValues.Instance.player;
        m_offlineList[groupLength].name = GameValues.Instance.player.transform.name;
        m_offlineList[groupLength].score = GameValues.Instance.m_skillController.totalCount;

        // The loops after sorting read only the first playerIndex entries, which relies on these
        // -1 entries sorting after real scores.
        for (int i = playerIndex; i < m_offlineList.Count; i++)
        {
            m_offlineList[i].score = -1;
        }

        m_offlineList.Sort(GameValues.CompareScoreClass);

        for (int i = 0; i < playerIndex; i++)
        {
            // The player is found by object reference; the stored rank is 1-based.
            if (m_offlineList[i].obj == GameValues.Instance.player)
            {
                m_offlineMe.rank = i + 1;
                m_offlineMe.name = m_offlineList[i].name;
                m_offlineMe.score = m_offlineList[i].score;
                break;
            }
        }

        int count = 0;
        for (int i = 0; i < playerIndex; i++)
        {
            ScoreClass scoreClass = m_offlineList[i];
            // At most rankCount rows are filled, whatever the number of entries.
            if (count >= rankCount)
            {
                break;
            }
            m_rankList[count].transform.gameObject.SetActive(true);
            Color color = scoreClass.obj == GameValues.Instance.player ? myColor : otherColor;
            SetRank(count, scoreClass.name, scoreClass.score, color);
            count++;
        }
        // Rows past the entry count are hidden, e.g. 2 AIs plus the player hides rows 4 and 5.
        for (int i = count; i < rankCount; i++)
        {
            m_rankList[i].transform.gameObject.SetActive(false);
        }
        // The own row is shown even when the player also appears in the top five.
        m_rankList[rankCount].transform.gameObject.SetActive(true);
        SetMyRank(m_offlineMe.rank, m_offlineMe.name, m_offlineMe.score);
    }
    // ==============================
    // 多人比赛
    // ==============================
    public void updateScoresOnline(List<ScoreData> rankList)
    {
        if (GameValues.Instance.player == null || 
            GameValues.Instance.m_playerEvent == null || 
            GameValues.Instance.m_playerEvent.getIsDead())
        {
            return;
        }

        // 如果是第一次游戏，则不显示分数
        if (UserDataManager.Instance.getIsFirstGame())
        {
            return;
        }

        // The first rankCount entries of rankList are taken as the top rows, in list order.
        if (rankList.Count <= 0)
        {
            return;
        }

        // j counts rows copied into m_onlineList; it stays below rankCount because only entries
        // with i below rankCount are copied.
        int j = 0;
        // 将自己的信息和其他信息分开存储
        for (int i = 0; i < rankList.Count; i++)
        {
            m_onlineTemp = rankList[i];
            //这是一个先预处理，将前五名和自己的排名分数名称记下来,然后直接设置前五名和自己的，其它玩家不需要遍历了
            if (i < rankCount)
            {

                // The own entry is matched by entity id; its score is also mirrored into
                // TempNetData.
                if (m_onlineTemp.eid == TempNetData.Instance.entityId)
                {
                    m_onlineMe.rank = m_onlineTemp.rank;
                    m_onlineMe.name = m_onlineTemp.name;
                    m_onlineMe.score = m_onlineTemp.score;
                    m_onlineMe.eid = m_onlineTemp.eid;
                    TempNetData.Instance.score = m_onlineMe.score;
                    // If the server rank is above rankCount, the entry is kept only as own data
                    // and not added as a top row.
                    if (m_onlineTemp.rank> rankCount)
                    {
                        continue;
                    }
                    m_onlineList[j].rank = m_onlineTemp.rank;
                    m_onlineList[j].name = m_onlineTemp.name;
                    m_onlineList[j].score = m_onlineTemp.score;
                    m_onlineList[j].eid = m_onlineTemp.eid;
                    j++;
                }
                else
                {
                    m_onlineList[j].rank = m_onlineTemp.rank;
                    m_onlineList[j].name = m_onlineTemp.name;
                    m_onlineList[j].score = m_onlineTemp.score;
                    m_onlineList[j].eid = m_onlineTemp.eid;
                    j++;
                }
            }
            else
            {  
                //其它如果是自己就记下自己的排名分数名字
                 if (m_onlineTemp.eid == TempNetData.Instance.entityId)
                 {
                     m_onlineMe.rank = m_onlineTemp.rank;
                     m_onlineMe.name = m_onlineTemp.name;
                     m_onlineMe.score = m_onlineTemp.score;
                     m_onlineMe.eid = m_onlineTemp.eid;
                     TempNetData.Instance.score = m_onlineMe.score;
                 }          
            }
        }

        int count = 0;
        // The break at rankCount keeps reads within the six records even when rankList is longer.
        for (int i = 0; i < rankList.Count; i++)
        {
            ScoreData scoreClass = m_onlineList[i];
            if (count >= rankCount)
            {
                break;
            }
            m_rankList[count].transform.gameObject.SetActive(true);
            Color color = scoreClass.eid == TempNetData.Instance.entityId ? myColor : otherColor;
            SetRank(count, scoreClass.name, scoreClass.score, color);
            count++;
        }
        for (int i = count; i < rankCount; i++)
        {
            m_rankList[i].transform.gameObject.SetActive(false);
        }
        SetMyRank(m_onlineMe.rank, m_onlineMe.name, m_onlineMe.score);

        // 更新前五名玩家名字 和 分数
        GameLogic.RoomManager.MVPName = m_onlineList[0].name;
        GameLogic.RoomManager.MVPScore = m_onlineList[0].score;
        // 更新自己的排名 名字 分数
        GameLogic.RoomManager.myRank = m_onlineMe.rank;
        GameLogic.RoomManager.myScore = m_onlineMe.score;
    }
    private void SetRank(int index, string roleName, int score, Color color)
    {
        // 初始化cache数组
        if (mCachedNames == null) mCachedNames = new string[rankCount];
        if (mCachedScores == null) 
        {
            mCachedScores = new int[rankCount];
            for (int i = 0; i < rankCount; i++) mCachedScores[i] = -1;
        }

        UILabel rankLabel = m_rankList[index];
        UILabel nameLabel = m_nameList[index];
        UILabel scoreLabel = m_scoreList[index];
        
        // 优化：只在名字不同时才修改文本
        if (mCachedNames[index] != roleName)
        {
            nameLabel.text = roleName;
            Utils.resetLabelText(nameLabel);
            mCachedNames[index] = roleName;
        }

        // 优化：只在分数不同时才修改文本
        if (mCachedScores[index] != score)
        {
            scoreLabel.text = score.ToString();
            mCachedScores[index] = score;
        }

        // Colours are set on every call because the same row can switch between the player and
        // another entry.
        rankLabel.color = color;
        nameLabel.color = color;
        scoreLabel.color = color;
    }

    private void SetMyRank(int rank, string myName, int score)
    {
        // 优化：MyRank 单独设置，避免强制刷新
        if (mCachedMyRank != rank)
        {
            UILabel lblRank = m_rankList[rankCount];
            lblRank.text = "#" + rank.ToString();
            mCachedMyRank = rank;
        }

        if (mCachedMyName != myName)
        {
            UILabel lblName = m_nameList[rankCount];
            lblName.text = myName;
            Utils.resetLabelText(lblName);
            mCachedMyName = myName;
        }

        if (mCachedMyScore != score)
        {
            UILabel lblScore = m_scoreList[rankCount];
            lblScore.text = score.ToString();
            mCachedMyScore = score;
        }
    }

    public ScoreData MeItem
    {
        get
        {
            // Chosen by GameValues.OnNet; the offline record is filled only by updateScoresOffline
            // and the online one only by updateScoresOnline.
            if (GameValues.Instance.OnNet)
                return m_onlineMe;
            return m_offlineMe;
        }
    }
}
