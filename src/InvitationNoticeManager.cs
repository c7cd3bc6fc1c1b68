/*
 * Polls the server on two timers once onStart runs: a message-list request every 10 seconds, and a
 * user-alive request every 20 seconds after a 5-second delay. Each poll sends only if its previous
 * reply came back or more than 60 seconds have passed. A response flag and a timer track this;
 * Update advances the timer, and both sending and replying reset it. Replies are reported to
 * ReportServer. Invites from the message list become message-tip popups unless a qualifying
 * screen, a 5v5 match or a battle royale is active.
 */
using UnityEngine;

public class InvitationNoticeManager : Singleton<InvitationNoticeManager>
{
    /// <summary>
    /// Seconds since the last message-list request or reply, compared against the 60-second resend
    /// timeout.
    /// </summary>
    float invitationTime = 0.0f;
    float useraliveTime = 0.0f;
    /// <summary>
    /// True while no message-list request is outstanding; it starts true so the first poll sends at
    /// once.
    /// </summary>
    private bool isResponseInvite = true;
    private bool isResponseUserAlive = true;
    void Start()
    {

    }

    void Update()
    {
        // Frame time keeps adding up between polls; only a send or a reply resets these timers.
        invitationTime += Time.deltaTime;
        useraliveTime += Time.deltaTime;
    }

    /// <summary>
    /// Must be called for polling to begin, since Start does nothing; each call adds another pair
    /// of repeating schedules, so it should run once.
    /// </summary>
    public void onStart()
    {
        invokeInvitationNotice();
        invokeUserAlive();
    }

    //轮训消息列表
    void invokeInvitationNotice()
    {
        // Scheduled by method name, so renaming sychInvitationNotice stops this poll.
        InvokeRepeating("sychInvitationNotice", 10.0f, 10.0f);
    }

    //轮训下线信号
    void invokeUserAlive()
    {
        InvokeRepeating("sychUserAlive", 5.0f, 20.0f);
    }

    void sychInvitationNotice()
    {
        // Skips the poll when getNetWorkState returns 0 or 4, leaving the flag and timer as they
        // are.
        if (DeviceHelper.getNetWorkState() == 0 || DeviceHelper.getNetWorkState() == 4)
        {
            return;
        }

        // Sends if the last reply arrived, or if a request has gone unanswered for over 60
        // seconds; e.g. with no reply to the request sent at 10s, the polls from 20s onward are
        // skipped until one finds more than 60 seconds elapsed.
        if (isResponseInvite || (!isResponseInvite && invitationTime > 60.0f))
        {            
            isResponseInvite = false;
            invitationTime = 0.0f;

            JsonObject data = new JsonObject();
            string key = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_MESSAGE_LIST, data, string.Empty, reponseInvitationNotice);
            Debugger.Log("sychInvitationNotice --------> " + key);
        }
    }

    void reponseInvitationNotice(NetData netdata)
    {
        // Returning here, before the flag resets, leaves isResponseInvite false, so while these
        // qualifying screens are open the next request waits for the 60-second timeout.
        if (UIManager.GetUI(UIType.UI_QualifyingReady) || UIManager.GetUI(UIType.UI_QualifyingSelect))
        {
            return;
        }

        //终端星系数据上报
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_MESSAGE_LIST, netdata._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netdata._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netdata._key]);
        // Drops the timing entry for this key, so it must come after ReportHttp, which reads
        // httpRequestTime and m_dicHttpUrls for the same key.
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netdata._key);

        // Reset before the 5v5 and battle-royale checks, so the next poll sends even when this
        // reply's invites are suppressed.
        isResponseInvite = true;
        invitationTime = 0.0f;

        //5v5战局中，不弹出邀请tips
        if (isIn5V5())
        {
            return;
        }

        if (isInBattleRoyale())
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("telnorel : 在大逃杀中，不弹出邀请tips");
            }
            return;
        }

        if (netdata != null && netdata._isSuccess && !string.IsNullOrEmpty(netdata._data))
        {
            InvitationNotice notice = LitJson.JsonMapper.ToObject<InvitationNotice>(netdata._data);
            if (notice != null && notice.code == 0 && notice.data != null)
            {
                var messages = notice.data.m_mapMsessage;
                if (messages != null && messages.Count > 0)
                {
                    //鉴于之前策略中，每次拉回数据最多弹出两次邀请弹窗，这里做list遍历  
                    foreach (var item in messages)
                    {
                        // Entries without a sender name are skipped; every other entry opens its
                        // own MessageTips popup, so three invites give three popups.
                        if (item != null && !string.IsNullOrEmpty(item.fromUserName))
                        {
                            UIClass ui = UIManager.CreateUI(UIType.UI_MessageTips);
                            if (ui != null)
                            {
                                MessageTipsUIManager m = ui.obj.GetComponent<MessageTipsUIManager>();
                                if (m)
                                {
                                    m.switchUIType(UIMessageType.UI_INVITE_MESSAGE, item.fromUserName, item.fromUser, item.fromTeamId);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void sychUserAlive()
    {
        if (DeviceHelper.getNetWorkState() == 0 || DeviceHelper.getNetWorkState() == 4)
        {
            return;
        }

        if (isResponseUserAlive || (!isResponseUserAlive && useraliveTime > 60.0f))
        {
            isResponseUserAlive = false;
            useraliveTime = 0.0f;

            JsonObject data = new JsonObject();

            // Sends 1 while in a 5v5, qualifying or battle-royale match or on one of their panels,
            // otherwise 0.
            int state = 0;
            if (isIn5V5())
            {
                state = 1;
            }
            if (isInBattleRoyale())
            {
                state = 1;
            }
            data.encode("state", state);
            data.encode("skinId", Singleton<UserDataManager>.Instance.getSkinId());

            string key = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_SENDUSER_ALIVE, data, string.Empty, reponseUserAlive);
            Debugger.Log("sychUserAlive ----------> " + key);
        }
    }

    void reponseUserAlive(NetData netdata)
    {
        //终端星系数据上报
        Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_SENDUSER_ALIVE, netdata._errorCode, Singleton<NetManager>.Instance.httpRequestTime[netdata._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netdata._key]);
        Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netdata._key);

        // Marks the request answered whatever netdata reports, so even an error reply lets the
        // next poll send.
        isResponseUserAlive = true;
        useraliveTime = 0.0f;
    }

    /// <summary>
    /// In a match, decides by mode (e5V5Limited or eQualifying); outside a match, by whether any of
    /// the four 5V5 panels is open.
    /// </summary>
    private bool isIn5V5()
    {
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
            {
                return true;
            }
        }
        else
        {
            if (UIManager.GetUI(UIType.UI_Team5V5Over) != null || UIManager.GetUI(UIType.UI_Team5V5Panel) != null ||
                        UIManager.GetUI(UIType.UI_Team5V5Pre) != null || UIManager.GetUI(UIType.UI_Team5V5Return) != null)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Same pattern as isIn5V5: mode eBattleRoyale during a match, otherwise an open battle-royale
    /// panel.
    /// </summary>
    private bool isInBattleRoyale()
    {
        if (Singleton<TempNetData>.Instance.gameState == GameState.E_Game_In_Game)
        {
            if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                return true;
            }
        }
        else
        {
            if (UIManager.GetUI(UIType.UI_BattleRoyalePanel) != null)
            {
                return true;
            }
        }
        return false;
    }
}
