/*
 * Creates, refreshes and removes the in-battle ranking panel that fits the current game mode and
 * network state. initView clears any existing panel and the cached rank data, then loads the
 * mode's prefab and keeps a reference to that panel's manager. onUpdate forwards each call to that
 * manager's refresh method, and MeItem asks it for the local player's entry.
 */
using UnityEngine;

public class RankManager : Singleton<RankManager>
{
	/// <summary>
	/// One reference per panel kind. The mode checks in initView are disjoint, so after initView at
	/// most one of these is set.
	/// </summary>
	private SingleRanking            _singleRanking;
	private LimitedManager           _limitedManager;
	private Rank5V5Manager           _rank5V5Manager;
	private MonsterRankManager       _monsterRankManager;
    private RoyaleRankManager        _royaleRankManager;
    private Prefabs.UI.QualifyingRankPanelComponent    _qualifyingRankPanelComponent;

	void Start()
	{
	}

	public Rank5V5Manager getRank5V5Manager()
	{
		return _rank5V5Manager;
	}

	public void initView()
	{
        //防止服务器传数据比客户端进mapExpandNew判断快导致多个vip12排行榜
        removeRankingListView();
		GameObject go = null;

        EModeType mode = GameLogic.ModeManager.getModeType();
		// Offline play always takes this branch whatever the mode; online, it covers the two modes
		// that share the single ranking panel.
		if (!GameValues.Instance.OnNet 
            || mode == EModeType.eOneUnlimited
            || mode == EModeType.eTeamLimited)
		{
			//单机模式(无尽) || 06终极团队(客户端断网)
			GameObject unlimited = Singleton<ResourcesManager>.Instance.getObject("UIPanels/BattleRankingList/rank") as GameObject;
			// Instantiated at the origin without a parent; the else at the end of initView
			// attaches it under UIRoot.
			go = GameObject.Instantiate(unlimited, new Vector3(0,0,0), Quaternion.Euler(0,0,0)) as GameObject;
			_singleRanking = go.GetComponent<SingleRanking>();
			_singleRanking.initView();
		}
		else if(mode == EModeType.eOneLimited )	//06限时模式
		{
			//线上模式(限时)
			GameObject limited = Singleton<ResourcesManager>.Instance.getObject("UIPanels/BattleRankingList/rankTimer") as GameObject;
			go = GameObject.Instantiate(limited, new Vector3(0,0,0), Quaternion.Euler(0,0,0)) as GameObject;
			_limitedManager = go.GetComponent<LimitedManager>();
			_limitedManager.initView();
		}
		else if(mode == EModeType.e5V5Limited )	//06终极团队
		{
			GameObject limited5v5 = Singleton<ResourcesManager>.Instance.getObject("UIPanels/BattleRankingList/rank5v5") as GameObject;
			// AddChild parents the panel under UIRoot directly, and the manager sits on its child
			// named rank5v5, not on the root.
			go = NGUITools.AddChild(GameValues.Instance.UIRoot, limited5v5);
			_rank5V5Manager = go.transform.Find("rank5v5").GetComponent<Rank5V5Manager>();
			_rank5V5Manager.initView();
		}
        else if (mode == EModeType.eQualifying)
        {
            if (_qualifyingRankPanelComponent == null)
            {
                GameObject obj = Singleton<ResourcesManager>.Instance.getObject("UIPanels/BattleRankingList/rank5v5_") as GameObject;
                go = NGUITools.AddChild(GameValues.Instance.UIRoot, obj);
                _qualifyingRankPanelComponent = go.GetComponent<Prefabs.UI.QualifyingRankPanelComponent>();
            }
        }

        // Only online do the expand-map and royale modes add their own panel; otherwise (offline
        // always) the else parents the panel the chain above created.
        if (GameValues.Instance.OnNet && (mode == EModeType.eOneUnlimitedNew
            || mode == EModeType.eOneUnlimitedRoomNew))
		{
			GameObject expandMap = Singleton<ResourcesManager>.Instance.getObject("UIPanels/BattleRankingList/rankExpandMap") as GameObject;
			go = NGUITools.AddChild(GameValues.Instance.UIRoot, expandMap);
			_monsterRankManager = go.GetComponent<MonsterRankManager>();
			_monsterRankManager.initView();
        }
        else if (GameValues.Instance.OnNet && mode == EModeType.eBattleRoyale)
        {
            GameObject royale = Singleton<ResourcesManager>.Instance.getObject("UIPanels/BattleRankingList/rankBattleRoyale") as GameObject;
            go = NGUITools.AddChild(GameValues.Instance.UIRoot, royale);
            _royaleRankManager = go.GetComponent<RoyaleRankManager>();
            // The royale prefab may lack the component, so it is added when GetComponent finds
            // none.
            if (_royaleRankManager == null)
            {
                _royaleRankManager = go.AddComponent<RoyaleRankManager>();
            }
            _royaleRankManager.initView();
        }

        else
        {
            go.transform.parent = GameValues.Instance.UIRoot.transform;
        }
	}

	/// <summary>
	/// Clears NetDataCache's rank data before the panels are removed.
	/// </summary>
	public void removeRankingListView()
	{
		NetDataCache.Instance.clearRankData();
		clearAllView();

	}

	/// <summary>
	/// Each check uses Unity's object truth test, so destroyed panels are skipped. Every field that
	/// passes is set to null after its removeView call.
	/// </summary>
	public void clearAllView ()
	{
		if (_singleRanking) {
			_singleRanking.removeView ();
			_singleRanking = null;
		}
		
		if (_limitedManager) {
			_limitedManager.removeView();
			_limitedManager = null;
		}

        if(_rank5V5Manager)
        {
            _rank5V5Manager.removeView();
            _rank5V5Manager = null;
        }

        if (_monsterRankManager)
        {
            _monsterRankManager.removeView();
            _monsterRankManager = null;
        }

        if (_royaleRankManager)
        {
            _royaleRankManager.removeView();
            _royaleRankManager = null;
        }

        if(_qualifyingRankPanelComponent)
        {
            _qualifyingRankPanelComponent.removeView();
            _qualifyingRankPanelComponent = null;
        }
	}


	/// <summary>
	/// Offline, only the single panel refreshes, from local scores. Online, the mode decides which
	/// panel refreshes and with what data, and a missing panel is skipped.
	/// </summary>
	public void onUpdate()
	{
		if(!GameValues.Instance.OnNet)
		{
			//单机模式(无尽)
			if(_singleRanking)
			{
				_singleRanking.updateScoresOffline();
			}

		}
        else
        {
            EModeType mode = GameLogic.ModeManager.getModeType();
            if (mode == EModeType.eOneUnlimited
                || mode == EModeType.eTeamLimited)
            {
                if (_singleRanking)
                {
                    // The online single-panel modes pass the current server list in directly.
                    _singleRanking.updateScoresOnline(NetDataCache.Instance.getRankList());
                }
            }
            else if (mode == EModeType.eOneLimited)	//06限时模式
            {
                if (_limitedManager)
                {
                    _limitedManager.onRankingUpdate();
                }
            }
            else if (mode == EModeType.e5V5Limited)	//06终极团队
            {
                if(_rank5V5Manager)
                {
                    _rank5V5Manager.update5V5Online();

                }
            }
            else if (mode == EModeType.eOneUnlimitedNew
                || mode == EModeType.eOneUnlimitedRoomNew)
            {
                if (_monsterRankManager)
                {
                    _monsterRankManager.onRankingUpdate();
                }
            }
            else if (mode == EModeType.eBattleRoyale)
            {
                if (_royaleRankManager)
                {
                    // In royale mode, only the alive count is refreshed.
                    _royaleRankManager.updateAliveCount();
                }
            }
            else if (mode == EModeType.eQualifying)
            {
                if (_qualifyingRankPanelComponent != null)
                {
                    _qualifyingRankPanelComponent.Refresh();
                }
            }
        }
	}


	/// <summary>
	/// Returns the player's entry from the single panel offline, else from the current mode's
	/// panel; the panel for that mode must exist, or this throws.
	/// </summary>
	public ScoreData MeItem {
		get {
			if (!GameValues.Instance.OnNet) {
				return _singleRanking.MeItem;
			}
			if (GameLogic.ModeManager.getModeType () == EModeType.eOneLimited) {
				return _limitedManager.MeItem;
			} else if(GameLogic.ModeManager.getModeType () == EModeType.e5V5Limited){
				return _rank5V5Manager.MeItem;
			} else if(GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedNew ||
				GameLogic.ModeManager.getModeType () == EModeType.eOneUnlimitedRoomNew){
				return _monsterRankManager.MeItem;
			}
            else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                return _royaleRankManager.MeItem;
            }
            else if (GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
            {
                return _qualifyingRankPanelComponent.MeItem;
            }


			// Online modes with no branch above, including eOneUnlimited and eTeamLimited, fall
			// back to the single panel.
			return _singleRanking.MeItem;
		}
	}
}
