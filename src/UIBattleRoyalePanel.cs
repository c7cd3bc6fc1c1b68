/*
 * Runs the matching screen for battle royale mode, showing twelve player slots while the server
 * builds a match. Start seeds the member list with the local player, binds the slot widgets from
 * children named Player_1 to Player_12, and draws them. Update polls the server every 2 seconds.
 * States 0 and 1 merge the returned team into m_listDatas and redraw. State 3 stops polling and
 * hands off to the game by storing the pairing data and opening the socket. m_bStopUpdate is the
 * shared switch: once it is set, polling ends and later responses are dropped. onClose sends a
 * cancel request and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UIBattleRoyalePanel : MonoBehaviour
{
    /// <summary>
    /// Widgets of one slot. Because it is a struct, a slot whose Player_ child has no UIPanel is
    /// still added, with all its fields null.
    /// </summary>
    private struct PlayerUI
    {
        public UISprite avator;
        public UILabel Label_Name;
        public UISprite Search;
        public UISprite me;
    }

    public UILabel m_labelTitle;
    public UILabel m_labelMatching;
    public UIWidget m_widgetPlayersContainer;

    /// <summary>
    /// Index i holds the widgets of child Player_(i+1); the list is filled once in initUI, in slot
    /// order.
    /// </summary>
    List<UIBattleRoyalePanel.PlayerUI> m_listUIPlayers = new List<UIBattleRoyalePanel.PlayerUI>();
    /// <summary>
    /// Seconds left until the next poll. Update counts it down and resets it to 2 each time a poll
    /// fires.
    /// </summary>
    private float m_fUpdateInterval = 2.0f;
    /// <summary>
    /// Next join order to assign. Each newly added member takes the current value and then
    /// increments it, so later arrivals sort after earlier ones.
    /// </summary>
    private int m_nIndex;

    /// <summary>
    /// Members in the order they are drawn. After every update that redraws, the local player is
    /// moved to index 0.
    /// </summary>
    private List<BattleRoyaleMemberData> m_listDatas = new List<BattleRoyaleMemberData>();
    private List<SkinItemConfig> m_listSskinConfig = new List<SkinItemConfig>();

    /// <summary>
    /// Set when the server reports state 3. It stops Update from polling and makes
    /// responseUpdateState ignore any later replies.
    /// </summary>
    private bool m_bStopUpdate;

    // Use this for initialization
    void Start()
    {
        // initData must run before updateUI, so the local player is drawn in slot 0 before the
        // first server reply.
        initData();
        initUI();
        updateUI();
    }

    // Initializing data.
    void initData()
    {
        m_listSskinConfig = LoadSkill.getSkinConfigList();

        // The loop runs once and adds only the local player with index 0. m_nIndex is not advanced
        // here, so the first member later added from the server also gets index 0.
        for (int i = 0; i < 1; i++)
        {
            BattleRoyaleMemberData data = new BattleRoyaleMemberData();

            if (i == 0)
            {
                data.userId = Singleton<UserDataManager>.Instance.UserId;
                data.nickName = Singleton<UserDataManager>.Instance.NickName;
                data.skinId = Singleton<UserDataManager>.Instance.SkinId;
                data.index = 0;
            }
            m_listDatas.Add(data);
        }
    }

    // Initializing UI.
    void initUI()
    {
        if (m_widgetPlayersContainer != null)
        {
            // Looks up Player_1 to Player_12 in order, so list index 0 matches Player_1.
            for (int i = 1; i <= 12; i++)
            {
                UIBattleRoyalePanel.PlayerUI playerUI;
                playerUI = new UIBattleRoyalePanel.PlayerUI();

                string tranName = "Player_" + i;

                UIPanel player = m_widgetPlayersContainer.transform.FindChild(tranName).gameObject.GetComponent<UIPanel>();

                if (player != null)
                {
                    playerUI.avator = player.transform.FindChild("avator").gameObject.GetComponent<UISprite>();
                    playerUI.Label_Name = player.transform.FindChild("Label_Name").gameObject.GetComponent<UILabel>();
                    playerUI.Search = player.transform.FindChild("Search").gameObject.GetComponent<UISprite>();
                    playerUI.me = player.transform.FindChild("me").gameObject.GetComponent<UISprite>();
                }

                m_listUIPlayers.Add(playerUI);
            }
        }

        if (m_labelTitle != null)
        {
            m_labelTitle.text = Singleton<LanguageManager>.Instance.getLanguageByTID("battle_royale_button_1");
        }

        if (m_labelMatching != null)
        {
            m_labelMatching.text = Singleton<LanguageManager>.Instance.getLanguageByTID("battle_royale_matching");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_bStopUpdate)
        {
            // At 60 frames per second each frame subtracts about 0.0167, so a poll fires roughly
            // every 120 frames.
            m_fUpdateInterval -= Time.deltaTime;

            if (m_fUpdateInterval <= 0)
            {
                m_fUpdateInterval = 2.0f;
                updateState();
            }
        }
    }

    // Update current state.
    private void updateState()
    {
        BattleRoyaleSendContent content = new BattleRoyaleSendContent();

        // The URL returned by the call is only used for the log line below.
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_BattleRoyale, content, responseUpdateState);

        if (Debugger.ifLog)
            Debug.Log("jdoe updatestate url is " + url);
    }

    // Response of update state request.
    private void responseUpdateState(NetData netdata)
    {
        // Drops replies to requests that were already in flight when state 3 stopped polling.
        if(m_bStopUpdate)
        {
            return;
        }

        // Every reply that is still handled is reported with its error code, timing and URL,
        // whether or not it succeeded.
        Singleton<ReportServer>.Instance.ReportHttp(
                ReportHttpTaskType.HttpTaskType_BattleRoyale,
                netdata._errorCode,
                Singleton<NetManager>.Instance.httpRequestTime[netdata._key],
                Singleton<NetManager>.Instance.m_dicHttpUrls[netdata._key]);

        if (!netdata._isSuccess)
        {
            if (Debugger.ifLog)
                Debug.Log("jdoe : net error");
            return;
        }

        if (Debugger.ifLog)
            Debug.Log("jdoe : 匹配数据：" + netdata._data);


        JsonData data = JsonMapper.ToObject(netdata._data);

        if (((IDictionary)data).Contains("code"))
        {
            int ct = (int)data["code"];

            if (ct == 0)
            {
                JsonData jdata = data["data"];

                int status = (int)jdata["state"];

                // State is waiting or success, update UI.
                if(status == 0 || status == 1)
                {
                    // The same response text is parsed a second time into the typed content, which
                    // updateList merges into the slot list.
                    BattleRoyaleRecvContent rc = JsonMapper.ToObject<BattleRoyaleRecvContent>(netdata._data);
                    updateList(rc);
                }
                // State is over, jump to the game scene.
                else if (status == 3)
                {
                    if (!m_bStopUpdate)
                    {
                        // Setting the flag here stops further polls right away, before the rest of
                        // the handoff runs.
                        m_bStopUpdate = true;
                    }
                    else
                    {
                        return;
                    }

                    // Clears the network manager's task cache under NetConfig.HttpName before
                    // switching to the game.
                    Singleton<NetManager>.Instance.clearTaskCache(NetConfig.HttpName);

                    UIManager.showLoading(true);

                    LorvelixUtils.reportBattleRoyaleEnter(LorvelixUtils.BattleRoyaleEnterClickType.BattleRoyaleEnterClickType_InBattle);

                    Singleton<TempNetData>.Instance.pairJsonData = JsonMapper.ToObject(NetUtil.replaceString(netdata._data));
                    Debugger.Log(Singleton<TempNetData>.Instance.pairJsonData.ToJson());

                    Singleton<AgeManager>.Instance.arenaType = EArenaType.eHeigh;
                    GameLogic.ModeManager.setModeType(EModeType.eBattleRoyale);

                    Singleton<TempNetData>.Instance.gameState = GameState.E_Game_Paring;

                    // Unlike the restart path on the results panel, this path also sets
                    // GameValues.OnNet before connecting.
                    Singleton<GameValues>.Instance.OnNet = true;

                    Singleton<NetManager>.Instance.onConnectSocket();
                }
            }
            else
            {
                    // A non-zero code is only logged; polling continues and the next tick tries
                    // again.
                    if (Debugger.ifLog)
                    Debug.Log("jdoe : code is " + ct);
            }
        }
        else
        {
                if (Debugger.ifLog)
                Debug.Log("jdoe : code is missing");
        }
    }

    // Update data of player list.
    private void updateList(BattleRoyaleRecvContent content)
    {
        // A missing team is logged and ignored, which leaves the list and the slots as they were.
        if (content == null || content.data == null || content.data.team == null)
        {
            Debugger.LogError("UIBattleRoyalePanel.updateList() param content is null !!!");
            return;
        }

        // Keyed by userId. Dictionary.Add throws ArgumentException if the team lists the same
        // userId twice.
        Dictionary<int, BattleRoyaleMemberData> currentList = new Dictionary<int, BattleRoyaleMemberData>();

        foreach (BattleRoyaleMemberData member in content.data.team)
        {
            if (member != null)
                currentList.Add(member.userId, member);
        }

        bool needUpdateUI = false;

        // Update list first time. 
        if (m_listDatas.Count == 0)
        {
            // Reached only when the list is empty. Members get indices in the server's order and
            // null entries are skipped.
            foreach (BattleRoyaleMemberData member in content.data.team)
            {
                // There may be empty item in netdata. Need to check.
                if (member != null)
                {
                    member.index = m_nIndex++;
                    m_listDatas.Add(member);
                }
            }

            // List is not empty, update UI.
            if(m_listDatas.Count > 0)
            {
                needUpdateUI = true;
            }
        }
        // Update list not first time.
        else
        {
            // Record leave players.
            List<BattleRoyaleMemberData> leavePlayers = new List<BattleRoyaleMemberData>();

            // For each known member: if it is absent from the reply, it is queued for removal;
            // otherwise its skin and nickname changes are copied over. Its key is then removed
            // from currentList, so only new players remain there.
            for (int i = 0; i < m_listDatas.Count; i++)
            {
                // Player left, record and loop.
                if (!currentList.ContainsKey(m_listDatas[i].userId))
                {
                    needUpdateUI = true;

                    // Removal is deferred until after the loop, so the loop's indices into
                    // m_listDatas stay valid.
                    leavePlayers.Add(m_listDatas[i]);
                    continue;
                }

                // Skin changed, update skin id.
                if(m_listDatas[i].skinId != currentList[m_listDatas[i].userId].skinId)
                {
                    m_listDatas[i].skinId = currentList[m_listDatas[i].userId].skinId;
                    needUpdateUI = true;
                }

                // Nickname changed, update nickname.
                if(m_listDatas[i].nickName != currentList[m_listDatas[i].userId].nickName)
                {
                    m_listDatas[i].nickName = currentList[m_listDatas[i].userId].nickName;
                    needUpdateUI = true;
                }

                // Remove player, index unchanged.
                currentList.Remove(m_listDatas[i].userId);
            }

            // Remove leave player, index unchanged.
            foreach(BattleRoyaleMemberData leavePlayer in leavePlayers)
            {
                needUpdateUI = true;
                m_listDatas.Remove(leavePlayer);
            }

            // Add new player, index changed.
            foreach (KeyValuePair<int, BattleRoyaleMemberData> newPlayer in currentList)
            {
                // Remaining entries are new players and get the next join order. If m_nIndex is 3
                // and two players arrive, they get 3 and 4, in dictionary enumeration order.
                if (newPlayer.Value != null)
                {
                    needUpdateUI = true;

                    newPlayer.Value.index = m_nIndex++;
                    m_listDatas.Add(newPlayer.Value);
                }
            }

            currentList.Clear();
        }

        // Update UI.
        if (needUpdateUI)
        {
            // Sorting by index puts members in join order, so a departure closes the gap and a new
            // player appears at the end.
            m_listDatas.Sort((BattleRoyaleMemberData x, BattleRoyaleMemberData y) => {
                return x.index.CompareTo(y.index);
            });

            // Local player must be always first one.
            if(m_listDatas != null && m_listDatas.Count > 0 && m_listDatas[0].userId != Singleton<UserDataManager>.Instance.UserId)
            {
                // Swaps only userId, skinId and nickName between slot 0 and the local entry, while
                // each object keeps its index. For example, [A, B, Me] becomes [Me, B, A].
                for (int i = 0; i < m_listDatas.Count; i++)
                {
                    if(m_listDatas[i].userId == Singleton<UserDataManager>.Instance.UserId)
                    {
                        BattleRoyaleMemberData tempMember = new BattleRoyaleMemberData();

                        tempMember.userId = m_listDatas[0].userId;
                        tempMember.skinId = m_listDatas[0].skinId;

                        tempMember.nickName = m_listDatas[0].nickName;

                        m_listDatas[0].userId = m_listDatas[i].userId;
                        m_listDatas[0].skinId = m_listDatas[i].skinId;

                        m_listDatas[0].nickName = m_listDatas[i].nickName;

                        m_listDatas[i].userId = tempMember.userId;
                        m_listDatas[i].skinId = tempMember.skinId;

                        m_listDatas[i].nickName = tempMember.nickName;

                        break;
                    }
                }
            }

            updateUI();
        }
    }

    public void updateUI()
    {
        // Only the first twelve members get a slot; any later entries in m_listDatas are not
        // drawn.
        for (int i = 0; i < 12; i++)
        {
            // Slots past the end of the data list are cleared, so a slot emptied by a leaving
            // player goes back to searching.
            if (m_listDatas == null)
                continue;

            // A userId of 0 is drawn as an empty, searching slot, just like a slot past the end of
            // the list.
            if (i < m_listDatas.Count && m_listDatas[i].userId != 0)
            {
                m_listUIPlayers[i].avator.gameObject.SetActive(true);
                m_listUIPlayers[i].Label_Name.gameObject.SetActive(true);

                // The config is looked up by its id, but the sprite name uses its skinId field. A
                // config with skinId 5 gives "char_5"; an unknown id falls back to "char_1".
                SkinItemConfig config = getSkinCfgByID(m_listDatas[i].skinId);

                if(config != null)
                {
                    m_listUIPlayers[i].avator.spriteName = "char_" + config.skinId;
                }
                else
                {
                    m_listUIPlayers[i].avator.spriteName = "char_1";
                }

                m_listUIPlayers[i].Label_Name.text = m_listDatas[i].nickName;
                // The "me" marker appears only on the local player's slot.
                m_listUIPlayers[i].me.gameObject.SetActive(m_listDatas[i].userId == Singleton<UserDataManager>.Instance.UserId);
                m_listUIPlayers[i].Search.gameObject.SetActive(false);
            }
            else
            {
                m_listUIPlayers[i].avator.spriteName = "char_1";
                m_listUIPlayers[i].avator.gameObject.SetActive(false);
                m_listUIPlayers[i].Label_Name.gameObject.SetActive(false);
                m_listUIPlayers[i].me.gameObject.SetActive(false);
                m_listUIPlayers[i].Search.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Linear search over the skin configs loaded in initData; returns null when no config has this
    /// id.
    /// </summary>
    private SkinItemConfig getSkinCfgByID(int skinID)
    {
        foreach (SkinItemConfig skinConfig in m_listSskinConfig)
        {
            if (skinConfig.id == skinID)
                return skinConfig;
        }
        return null;
    }

    public void onClose()
    {
        LorvelixUtils.reportBattleRoyaleEnter(LorvelixUtils.BattleRoyaleEnterClickType.BattleRoyaleEnterClickType_Cancel);
        CancelBattleRoyaleSendContent content = new CancelBattleRoyaleSendContent();

        // The cancel request has no callback, and the panel closes right away without waiting for
        // the server's answer.
        string url = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_CancelBattleRoyale, content, null);

        if (Debugger.ifLog)
            Debug.Log ("jdoe : 取消匹配" + url);

        UIManager.PopUI ();
    }
}
