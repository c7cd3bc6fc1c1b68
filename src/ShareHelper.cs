/*
 * Routes sharing and 5v5 team invites to native AndroidNativeUtils calls, and handles an incoming
 * invite. shareImg and inviteFriends5v5 pick a native call by ShareType, and isSupportShareType
 * asks whether the target app is installed. openInvite has two paths. If a 5v5 pair marker is
 * saved, it stores the invite for later. Otherwise it passes the invite to join5v5Team, which
 * records the inviter's user and team ids and leaves the current screen or match. Outside a match,
 * join5v5Team then asks Team5v5Manager to join. Outcomes are reported through the
 * INVITE_5V5_OUTSIDE_AGGREE analytics event.
 */
using UnityEngine;

public class ShareHelper
{
    public static void shareImg(ShareType type, string imgPath, string url = "")
    {
        // Every native call in this method gets the same code 1.
        int shareCode = 1;

        // Paired types share one native call and differ only in the last argument: 0 for SHARE_QQ
        // and SHARE_WECHAT, 1 for SHARE_QZONE and SHARE_WECHAT_TIMELINE. Types not listed, such as
        // SHARE_MESSAGER, do nothing. The url parameter is used only by SHARE_TWITTER.
        switch(type)
        {
            case ShareType.SHARE_QQ:
                Singleton<AndroidNativeUtils>.Instance.shareImageToQQ(shareCode, imgPath, 0);
                break;

            case ShareType.SHARE_QZONE:
                Singleton<AndroidNativeUtils>.Instance.shareImageToQQ(shareCode, imgPath, 1);
                break;

            case ShareType.SHARE_SINA_WEIBO:
                
                Singleton<AndroidNativeUtils>.Instance.shareImageToSinaWeibo(shareCode, imgPath, 1);
                break;

            case ShareType.SHARE_WECHAT:
                Singleton<AndroidNativeUtils>.Instance.shareImageToWechat(shareCode, imgPath, 0);
                break;

            case ShareType.SHARE_WECHAT_TIMELINE:
                Singleton<AndroidNativeUtils>.Instance.shareImageToWechat(shareCode, imgPath, 1);
                break;

            case ShareType.SHARE_FACEBOOK:
                Singleton<AndroidNativeUtils>.Instance.shareImageToFacebookTimeLine(shareCode, imgPath);
                break;

            case ShareType.SHARE_INSTAGRAM:
                Singleton<AndroidNativeUtils>.Instance.shareImageInstagram(shareCode, imgPath);
                break;

            case ShareType.SHARE_TWITTER:
                Singleton<AndroidNativeUtils>.Instance.shareToTwitter(shareCode, string.Empty, url, imgPath);
                break;
            case ShareType.SHARE_SYSTEM:
                Singleton<AndroidNativeUtils>.Instance.shareToSystem(shareCode, string.Empty, imgPath);
                break;
        }
    }

    public static void inviteFriends5v5(ShareType shareType)
    {
        int shareCode = 1;
        // The localized template is filled with the nickname through string.Format, which throws
        // if the template refers to any placeholder index above 0.
        string inviteText = string.Format(Singleton<LanguageManager>.Instance.getLanguageByTID("inviting_you_5v5"), Singleton<UserDataManager>.Instance.NickName);
		string inviteUrl = "http://share.example/share/arrow/";
        // Builds userId_teamId, the order join5v5Team reads back by splitting on '_'. For example,
        // user "u1" and team "t9" give a url ending in "u1_t9".
        string result = Singleton<UserDataManager>.Instance.UserId + "_" + Singleton<Team5v5Manager>.Instance.TeamId;
        inviteUrl += result;
        Debugger.Log("lee inviteFriends5v5 url: " + inviteUrl);
        // The channel id is appended after another '_', giving for example "u1_t9_c3". join5v5Team
        // reads only the first two '_'-separated fields of its input.
        string shareText = inviteText + inviteUrl + "_" + Singleton<AndroidNativeUtils>.Instance.getChanelId();
        // Only SHARE_MESSAGER, SHARE_WECHAT, SHARE_QQ and SHARE_SYSTEM send anything; any other
        // type does nothing.
        if (shareType == ShareType.SHARE_MESSAGER)
        {
            Singleton<AndroidNativeUtils>.Instance.shareToMessenger(shareCode, shareText, string.Empty);
        }
        else if (shareType == ShareType.SHARE_WECHAT)
        {
            Singleton<AndroidNativeUtils>.Instance.shareToWechat(shareCode, shareText, string.Empty);
        }
        else if (shareType == ShareType.SHARE_QQ)
        {
            Singleton<AndroidNativeUtils>.Instance.shareToQQ(shareCode, shareText, string.Empty);
        }
        else if (shareType == ShareType.SHARE_SYSTEM)
        {
            Singleton<AndroidNativeUtils>.Instance.shareToSystem(shareCode, shareText, string.Empty);
        }
    }

    /// <summary>
    /// Only SHARE_MESSAGER, SHARE_FACEBOOK, SHARE_TWITTER, SHARE_WECHAT and SHARE_QQ are checked.
    /// Every other type returns false, SHARE_SYSTEM included.
    /// </summary>
    public static bool isSupportShareType(ShareType shareType)
    {
        if (shareType == ShareType.SHARE_MESSAGER)
        {
            return Singleton<AndroidNativeUtils>.Instance.isMessengerInstalled();
        }
        else if (shareType == ShareType.SHARE_FACEBOOK)
        {
            return Singleton<AndroidNativeUtils>.Instance.isFacebookInstalled();
        }
        else if (shareType == ShareType.SHARE_TWITTER)
        {
            return Singleton<AndroidNativeUtils>.Instance.isTwitterInstalled();
        }
        else if (shareType == ShareType.SHARE_WECHAT)
        {
            return Singleton<AndroidNativeUtils>.Instance.isWechatInstalled();
        }
        else if (shareType == ShareType.SHARE_QQ)
        {
            return Singleton<AndroidNativeUtils>.Instance.isQQInstalled();
        }
        else
            return false;
    }

    public static void openInvite(string msg)
    {
        Debugger.Log("lee openInvite: " + msg);
        // A null or empty message is reported as a failure and goes no further.
        if (string.IsNullOrEmpty(msg))
        {
            Debugger.Log("lee invite msg is null");
            UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_OUTSIDE_AGGREE, "fail: invite msg is null");
        }
        else
        {

            // While a 5v5 pair marker is stored, the invite is not joined now. The message and the
            // RecvOutInvitate flag are kept in Team5v5Manager, and the event reports a failure.
            if (Singleton<NativeDataManager>.Instance.get5V5PairData() != string.Empty)
            {
                Debugger.Log("***************(5v5标记存在)");
                Singleton<Team5v5Manager>.Instance.RecvOutInvitate = true;
                Singleton<Team5v5Manager>.Instance.InvitateMsg = msg;
                UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_OUTSIDE_AGGREE, "fail: 5v5 tag exits");
            }
            else
            {
                Debugger.Log("sharehelper join5v5Team");
                join5v5Team(msg);
            }
        }
    }

    // 加入组队
    public static void join5v5Team(string strMsg)
    {
        // The message is split on '_', with the user id first and the team id second. A message
        // with no '_' throws on res[1], and a user id that contains '_' shifts the team id.
        string[] res = strMsg.Split('_');
        string userid = res[0];
        string teamId = res[1];
        // The ids are recorded before any check below, so they stay set even when the join is
        // refused.
        Singleton<Team5v5Manager>.Instance.m_strFromTeamId = teamId;
        Singleton<Team5v5Manager>.Instance.m_strFromUserId = userid;

        UIManager.PopMessageUI();

        if (!Singleton<TempNetData>.Instance.isInGame)
        {
            // If any 5v5 screen is open, the join is refused with a tip and the UI stack is left
            // as it is.
            if (UIManager.GetUI(UIType.UI_Team5V5Over) != null || UIManager.GetUI(UIType.UI_Team5V5Panel) != null || UIManager.GetUI(UIType.UI_Team5V5Pre) != null || UIManager.GetUI(UIType.UI_Team5V5Return) != null)
            {
                if (Debugger.ifLog)
                    Debugger.Log("sam : 在大逃杀模式");
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("battle_royale_errortips_1"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                return;
            }
            // 回到开始界面
            while (UIManager.GetStackTopUIType() != UIType.UI_Start && UIManager.GetStackTopUIType() != UIType.UI_Null)
            {

                // Before a team panel is popped, the player leaves that team: a captain dissolves
                // it and anyone else quits, so the new join does not start from inside another
                // team.
                if (UIManager.GetStackTopUIType() == UIType.UI_Team)
                {
                    GameObject ui = UIManager.GetUI(UIType.UI_Team);
                    if (ui)
                    {
                        TeamPanelManager panel = ui.GetComponent<TeamPanelManager>();
                        if (panel)
                        {
                            if (Singleton<TeamManager>.Instance.IsCaptain)
                            {
                                Singleton<TeamManager>.Instance.dissolveTeam();
                            }
                            else
                            {
                                Singleton<TeamManager>.Instance.quitTeam();
                            }
                        }
                    }
                }

                UIManager.PopUI();
            }
            // If popping emptied the stack, the start screen is created, so the join runs from
            // UI_Start.
            if (UIManager.GetStackTopUIType() == UIType.UI_Null)
            {
                UIManager.CreateUI(UIType.UI_Start);
            }
            // Clears any loading indicator before calling joinTeam.
            UIManager.showLoading(false);
            Singleton<Team5v5Manager>.Instance.joinTeam(teamId, userid, delegate (bool bSuccess, Team5v5Manager.ERROR_CODE code)
            {
                if (!bSuccess)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_OUTSIDE_AGGREE, "fail: join team failcode: " + code);
                    // Each listed failure code shows a localized tip at y = height / 10 * 2, for
                    // example 144 for a height of 720. Codes not listed are only logged.
                    switch (code)
                    {
                        case Team5v5Manager.ERROR_CODE.ERROR_CODE_TeamID_error:
                        case Team5v5Manager.ERROR_CODE.ERROR_CODE_USER_ERROR:
                            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_error"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                            break;
                        case Team5v5Manager.ERROR_CODE.ERROR_CODE_Team_full:
                            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_full"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                            break;
                        case Team5v5Manager.ERROR_CODE.ERROR_CODE_IN_GAME:
                            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_start_game_tips"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                            break;
                        case Team5v5Manager.ERROR_CODE.ERROR_CODE_TEAM_PAIRING:
                            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("join_team_matching_tips"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                            break;
                        case Team5v5Manager.ERROR_CODE.ERROR_CODE_Net_Error:
                            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("off_server_again"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                            break;
                    }
                    Debugger.Log("jointeam fail, code is " + code);
                }
                else
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_OUTSIDE_AGGREE, "sucess");
                }

            });
        }
        else
        {
            // Inside a match, this branch never calls joinTeam. An online e5V5Limited match
            // ignores the invite, a battle royale match shows a tip, and any other match is ended
            // through the game-over paths below.
            if (Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame && GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_OUTSIDE_AGGREE, "fail: current in 5v5 ingame");
                return;
            }
            else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                if (Debugger.ifLog)
                    Debugger.Log("sam : 在大逃杀模式中");
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("battle_royale_errortips_1"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                return;
            }
            UmengUtils.m_builder.SendMessageByID(GAEventType.INVITE_5V5_OUTSIDE_AGGREE, "success: go in jiesuan");
            if (Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame)
            {
                Debugger.Log("退出当前游戏场景并结算----2");
                // Limited modes cancel the pending endTimeButServerNoFlagdeal invoke before
                // ending, so it cannot fire after the manual end. When UITimeController is null,
                // nothing in this branch runs.
                if (GameLogic.ModeManager.getModeLimited())
                {
                    Debugger.Log("退出当前游戏场景并结算----3");
                    if (GameLogic.UITimeController != null)
                    {
                        GameLogic.UITimeController.CancelInvoke("endTimeButServerNoFlagdeal");
                        if (GameLogic.ModeManager.getModeType() == EModeType.eOneLimited)
                        {
                            GameConfigs.showSingleLimitedResultView(GameConfigs.GameOverType.GameOver_5v5Match);
                        }
                        else
                        {
                            GameConfigs.RoomNetTimeOver(GameConfigs.GameOverType.GameOver_5v5Match);
                        }
                        Singleton<NetDataCache>.Instance.setTimeTriaEnd(2);
                    }
                }
                else
                {
                    //Score
                    int score = Singleton<TempNetData>.Instance.score;
					// Example: a base score of 1234 with onNetTimes 2 and arena times 3 becomes
					// 7404. That value is saved as the final, best and battle best score.
					score *= Singleton<AgeManager>.Instance.onNetTimes;
                    score *= Singleton<AgeManager>.Instance.getArenaTimes();
                    Singleton<UserDataManager>.Instance.setFinalScore(score);

                    /**
					 * 这里事实上只考虑了最大值，其他值未考虑
					 */
					Singleton<UserDataManager>.Instance.setBestScore(score);
                    Singleton<UserDataManager>.Instance.setBattleBestScore(score);
                    // The arena's stored online maximum is raised only when beaten, and is saved
                    // only then.
                    if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore < score)
                    {
                        Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = score;
                        Singleton<UserDataManager>.Instance.SaveArenaData();
                    }

                    // Integer division rounds down to hundreds for analytics, so 7404 is sent as
                    // 7400. The values saved above keep the full score.
                    score = score / 100 * 100;

                    // Umeng
                    UmengUtils.m_builder.SendMessageByID(GAEventType.NETSCORE, score.ToString());

                    int time = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
                    // Game time is likewise rounded down to tens, so 57 becomes 50.
                    time = time / 10 * 10;

                    UmengUtils.m_builder.SendMessageByID(GAEventType.NETEACHTIME, time.ToString());

                    Debugger.Log("quit player dead quit");
                    GameConfigs.GameOver(GameConfigs.GameOverType.GameOver_5v5Match);
                }
            }
            else
           if (!Singleton<GameValues>.Instance.OnNet && Singleton<TempNetData>.Instance.isInGame)
            {
                // Offline, the match is ended through the player: the game-over type is set first,
                // then playFellGround is called. Nothing happens if the player has no PlayerEvent.
                Debugger.Log("退出当前游戏场景并结算----5");
                PlayerEvent player = Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>();
                if (player)
                {
                    player.setGameOverType(GameConfigs.GameOverType.GameOver_5v5Match);
                    player.playFellGround();
                }
            }
        }

    }

}
