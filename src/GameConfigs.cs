/*
 * Static entry points that start a match and send each kind of match end to a result screen.
 * StartGame resets GameValues and stores the online flag and nickname. Online, it then registers
 * with the server or starts a team battle; offline, it sets up monsters and a random map. Either
 * way it sends an analytics event for the current arena. GameOver, RoomNetTimeOver,
 * showSingleLimitedResultView and Team5V5TimeOver choose a path by online state and GameOverType.
 * Most paths wait for BattleManager.BattleEnd before building a panel, and some first ask
 * GameOverGiftManager whether a gift box may still be shown.
 */
using UnityEngine;
using System;
using LitJson;

public class GameConfigs {
    /// <summary>
    /// Chooses the result flow, and the value is also passed to switchType on the result panels.
    /// </summary>
    public enum GameOverType {
        GameOver=0,
        GameOver_5v5Match=1,
        GameOver_BattleRoyale=2,
    }

    /// <summary>
    /// Score needed in the eLow arena, online or offline, to unlock eHeigh;
    /// ConditionManager.checkUnlockTheArena reads it.
    /// </summary>
    public static int ArenaHeighScore=2500;
    public static int ArenaShowNumber=1;
    /// <summary>
    /// These static initializers read the screen size once, when GameConfigs is first used, so
    /// later resolution changes are not picked up.
    /// </summary>
    public static int width=Screen.width;
    public static int height=Screen.height;
    public static int TeamNumber=5;

    public static void StartGame(bool onnet,string name) {
        // GameValues is cleared first so the online flag and names set below are applied after the
        // reset. The nickname is written to both TempNetData and UserDataManager.
        Singleton<GameValues>.Instance.clear(true);
        Singleton<GameValues>.Instance.OnNet=onnet;
        Singleton<NativeDataManager>.Instance.setOnline(onnet);
        Singleton<SkillManager>.Instance.updateWeightCSV();
        Singleton<TempNetData>.Instance.nickName=name;
        Singleton<UserDataManager>.Instance.NickName=name;

        if(onnet) {
        } else {
            // Offline only, a map id is chosen here, and the offline branch below may also call
            // randomMap for players past their first game.
            Singleton<MapRandomer>.Instance.randomMapId();
        }

        if(onnet) {
            // Test players get a random, trimmed match nickname, while UserDataManager keeps the
            // name that was passed in.
            if(Singleton<GameValues>.Instance.isTestPlayer) {
                Singleton<TempNetData>.Instance.nickName=Singleton<GameValues>.Instance.getRandomName().Trim();
            } else {
                Singleton<TempNetData>.Instance.nickName=name;
            }
            //这里把名字拿出来，也是奇怪的地方，之前有些玩家一开始就会上网，NICK的名字有为空的状况，就要手动设置一下名字
			string getName=Singleton<UserDataManager>.Instance.NickName;
			// If the stored nickname is blank after trimming, the match nickname is copied into
			// it.
			if(getName.Trim().Length==0)
			{
				Singleton<UserDataManager>.Instance.NickName=Singleton<TempNetData>.Instance.nickName;
			}
            UmengUtils.m_builder.SendMessageByID(GAEventType.NETGAMENUMBER);
            // In solo online play, first-time players skip server registration here; others may be
            // flagged as testing and then register with the match nickname. In team play, the team
            // battle is started instead.
            if(!Singleton<GameValues>.Instance.TeamBattle)//如果非组队模式
            {
				if(!Singleton<UserDataManager>.Instance.getIsFirstGame())//如果不是第一次玩
                {
					//这里会决定是否是测试玩家
					if(Singleton<GameValues>.Instance.isTestPlayer)
					{
						Singleton<GameValues>.Instance.isTesting=true;
					}
					
					Singleton<BattleStartNet>.Instance.requestRegister(Singleton<TempNetData>.Instance.nickName);
                }
            } else {
                //尝试开始战斗
                Singleton<TeamManager>.Instance.startTeamBattle(true);
            }
			// Sends one analytics event per known arena type; any other arena value sends none.
			if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eLow)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Online_low_arena_count_key);
			}
			else if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eHeigh)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Online_high_arena_count_key);
			}
			else if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eHot)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Online_hot_arena_count_key);
			}
			else if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eDark)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Online_dark_arena_count_key);
			}
        } else {
            // Offline, monsters are initialised first, and a random map is rolled only for players
            // past their first game.
            Singleton<MonsterManager>.Instance.MonsterInit();
            UmengUtils.m_builder.SendMessageByID(GAEventType.GAMENUMBER);
            if(!Singleton<UserDataManager>.Instance.getIsFirstGame()) {
                //如果是非第一次游戏，就直接进行随机地图
                Singleton<MapRandomer>.Instance.randomMap();
            }
			if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eLow)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_low_arena_count_key);
			}
			else if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eHeigh)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_high_arena_count_key);
			}
			else if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eHot)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_hot_arena_count_key);
			}
			else if(Singleton<AgeManager>.Instance.arenaType==EArenaType.eDark)
			{
				UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_dark_arena_count_key);
			}
        }
    }

    /// <summary>
    /// 游戏结束 .
    /// </summary>
    public static void GameOver(GameOverType type) {
        // Teardown shared by every end: it hides the sky panel and minimap, ends the online battle
        // UI and reports the hero used, all before any branch.
        Singleton<GameValues>.Instance.skyPanel.SetActive(false);
        Singleton<MiniMapManager>.Instance.IsShowBox=false;
        Singleton<MiniMapManager>.Instance.HideBoxes();
        Singleton<MiniMapManager>.Instance.HideMap();
        GameLogic.UIRootController.endCommonBattleOnline();
        LorvelixUtils.ReportUsedHero();

        if(Singleton<GameValues>.Instance.OnNet) {
			Debugger.Log("dana BattleEnd 1");
            // Online limited (timed) modes get nothing further here; only unlimited modes reach a
            // result flow from this method.
            if(!GameLogic.ModeManager.getModeLimited()) {
				Debugger.Log("非计时模式在线结束");
				if(type == GameOverType.GameOver_BattleRoyale)
				{
					BattleRoyaleOver();
				}else if(type==GameOverType.GameOver_5v5Match){
					Debugger.Log("dana BattleEnd 2");
					createGameOverPanel(type);
				}
				else
				{
	                // Online, only the three one-player unlimited modes offer a gift box; the
	                // other modes go straight to goBattleEnd.
	                if(GameLogic.ModeManager.getModeType()==EModeType.eOneUnlimited ||
	                        GameLogic.ModeManager.getModeType()==EModeType.eOneUnlimitedNew ||
	                        GameLogic.ModeManager.getModeType()==EModeType.eOneUnlimitedRoomNew) {
	                    if(Singleton<GameOverGiftManager>.Instance.ifShowGiftBox()) {
	                        // The server replies asynchronously. Below the limit, the game is
	                        // paused and the gift box is shown instead of the result flow;
	                        // otherwise goBattleEnd runs.
	                        Singleton<GameOverGiftManager>.Instance.requestIfOverLimit(delegate(bool isOverLimit) {
	                            if(!isOverLimit) {
									Debugger.Log("dana showGiftBox");
	                                Singleton<GameValues>.Instance.resetAndPause(true,true);
	                                Singleton<GameOverGiftManager>.Instance.showGiftBox();
	                            } else {
									Debugger.Log("dana BattleEnd 3");
	                                goBattleEnd(type);
	                            };
	                        });
	                    } else {
							Debugger.Log("dana BattleEnd 4");
							goBattleEnd(type);
	                    }
	                } else {
						Debugger.Log("dana BattleEnd 4");
	                    goBattleEnd(type);
	                }
				}
            }
        } else {
            Debugger.Log("&&RoomTest&& GameOver");
            // Offline, the timer is stopped and network temp data is cleared before a result path
            // is chosen.
            GameLogic.UITimeController.EndTime();
            Singleton<TempNetData>.Instance.clear();
			if(type == GameOverType.GameOver_BattleRoyale)
			{
				BattleRoyaleOver();
			}else if(type==GameOverType.GameOver_5v5Match){
				Debugger.Log("dana BattleEnd 5");
				createGameOverPanel(type);
            } else if(Singleton<GameOverGiftManager>.Instance.ifShowGiftBox()&&Singleton<GuideManager>.Instance.guideStep != eGuideStep.StepFourth) {
                Singleton<GameOverGiftManager>.Instance.requestIfOverLimit(delegate(bool isOverLimit) {
                    if(!isOverLimit) {
						Debugger.Log("dana showGiftBox");
                        Singleton<GameValues>.Instance.resetAndPause(true,true);
                        Singleton<GameOverGiftManager>.Instance.showGiftBox();
                    } else {
						Debugger.Log("dana BattleEnd 3");
						goBattleEnd(type);
						};
                });
            } else {
				Debugger.Log("dana BattleEnd  6");
                goBattleEnd(type);
            }
        }
    }

    /// <summary>
    /// Runs inside the BattleEnd callback. It computes a score and a rank of 1 (beat today's best)
    /// or 2, reports the reward, then opens the game-over panel.
    /// </summary>
    private static void goBattleEnd(GameOverType type) {
        Singleton<BattleManager>.Instance.BattleEnd(delegate() {
            int score=0;
            int rank=0;
            if(Singleton<GameValues>.Instance.OnNet) {
                // The online score is the final score divided by onNetTimes and then by the arena
                // multiple, using integer division; for example, 9001 / 3 / 2 = 1500. Either
                // divisor being zero throws DivideByZeroException.
                score=Singleton<UserDataManager>.Instance.getFinalScore()
                      /Singleton<AgeManager>.Instance.onNetTimes/Singleton<AgeManager>.Instance.getArenaTimes();
                // Only a strictly higher score is rank 1; matching today's best counts as rank 2.
                if(score>Singleton<NativeDataManager>.Instance.getOnLineMaxScoreDay()) {
                    rank=1;
                } else {
                    rank=2;
                }
                LorvelixUtils.reportBattleReward(
                    Singleton<TempNetData>.Instance.playerLevel,2,1,
                    Singleton<BattleManager>.Instance.RewardCoin,1,
                    score,rank);
            } else {
                // The offline score is the level total count times the arena multiple; for
                // example, 300 × 2 = 600.
                score=Singleton<LevelManager>.Instance.totalCount*Singleton<AgeManager>.Instance.getArenaTimes();
                if(score>Singleton<NativeDataManager>.Instance.getOffLineMaxScoreDay()) {
                    rank=1;
                } else {
                    rank=2;
                }
                LorvelixUtils.reportBattleReward(
                    Singleton<LevelManager>.Instance.getLevel(),2,1,
                    Singleton<BattleManager>.Instance.RewardCoin,1,
                    score,rank);
            }
            createGameOverPanel(type);
        });
    }
   
    private static void createGameOverPanel(GameOverType type) {
        // Pauses first, then creates the game-over UI and passes it the type; if the UI or its
        // component is missing, nothing more happens.
        Singleton<GameValues>.Instance.resetAndPause(true,true);
        UIClass tUIClass=UIManager.CreateUI(UIType.UI_GameOver);
        if(tUIClass!=null) {
            GameOverpanelManager gameOverpanelManager=tUIClass.obj.GetComponent<GameOverpanelManager>();
            if(gameOverpanelManager!=null) {
                gameOverpanelManager.switchType(type);
            }
        }
    }
    /// <summary>
    /// 大乱斗游戏结束
    /// </summary>
    public static void BattleRoyaleOver(){
        // The reward and session are cleared before the request, so a failed request leaves a coin
        // reward of 0 and session "0" for the end panel.
        Singleton<BattleManager>.Instance.SetServerReward(RewardType.Coin, 0);
        Singleton<BattleManager>.Instance.ServerRewardSession = "0";
		Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
		Singleton<GuideManager>.Instance.removeChooseSkillLabel();
		UIManager.showLoading(true);
        JsonObject tempObj=new JsonObject();
        tempObj.encode("userId",Singleton<UserDataManager>.Instance.UserId);
        tempObj.encode("teamId",0);
        tempObj.encode("roomId",Singleton<TempNetData>.Instance.roomId);
        tempObj.encode("rank",Singleton<TempNetData>.Instance.EscapeRank);
        // The request body carries the user id, team id 0, the room id and the escape rank.
        string url=Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_BattleRoyaleGiftInfo,tempObj, 
                 string.Empty, delegate(NetData netData) {
			UIManager.showLoading(false);
            // On failure, the callback skips parsing and goes straight to the end panel.
            if(netData._isSuccess) {
				BattleRoyaleOverGiftData data=JsonMapper.ToObject<BattleRoyaleOverGiftData>(netData._data);
                Singleton<BattleManager>.Instance.ServerRewardSession=data.data.session;
                // When isHave is 1, the gift box flow takes over and the method returns without
                // opening the end panel. Otherwise the gold is added to today's total and to the
                // coin balance, stored as the server reward, and reported with the escape rank as
                // the score.
                if(data.data.isHave==1) {
                    Singleton<GameValues>.Instance.resetAndPause(false,false);
                    Singleton<GameOverGiftManager>.Instance.showGiftBox();
                    return;
                } else {
                    Singleton<BattleManager>.Instance.TodayTotalReward+=data.data.gold;
                    Singleton<UserDataManager>.Instance.addCoin(data.data.gold);
                    Singleton<BattleManager>.Instance.SetServerReward(RewardType.Coin, data.data.gold);
					LorvelixUtils.reportBattleReward(Singleton<TempNetData>.Instance.playerLevel,
					                              2,1,data.data.gold,1,Singleton<TempNetData>.Instance.EscapeRank,1);
                }
            }
            GoBattleRoyaleOverPanel();
        });
    }
    /// <summary>
    /// 根据获取的大乱斗Rank值 判断展示哪种游戏结束的面板
    /// </summary>
    public static void GoBattleRoyaleOverPanel(){
        // Waits for BattleEnd, then pops the top UI and opens the battle royale end panel.
        Singleton<BattleManager>.Instance.BattleEnd(delegate() {
			
			UIManager.PopUI();
            UIManager.CreateUI(UIType.UI_BattleRoyaleEndPanel);
			Singleton<GameValues>.Instance.resetAndPause(true,false);
		});
	}

    public static void RoomNetTimeOver(GameOverType type) {
        // The score is the room score times the arena multiple (for example, 400 × 2 = 800) and is
        // saved as the final, best and battle best score.
        int score=Singleton<TempNetData>.Instance.score;
        score*=Singleton<AgeManager>.Instance.getArenaTimes();
        Singleton<UserDataManager>.Instance.setFinalScore(score);
        Singleton<UserDataManager>.Instance.setBestScore(score);
        Singleton<UserDataManager>.Instance.setBattleBestScore(score);
        // The arena's stored online max is raised only when beaten, and only then is the arena
        // data saved.
        if(Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)(Singleton<AgeManager>.Instance.arenaType)].maxonlineScore<score) {
            Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)(Singleton<AgeManager>.Instance.arenaType)].maxonlineScore=score;
            Singleton<UserDataManager>.Instance.SaveArenaData();
        }
        GameLogic.UITimeController.EndTime();
        // Plain GameOver waits for BattleEnd before opening the room-over panel; any other type
        // opens it at once without calling BattleEnd.
        if(type==GameOverType.GameOver) {
            Singleton<BattleManager>.Instance.BattleEnd(delegate() {
                UIClass tUIClass=UIManager.CreateUI(UIType.UI_RoomOver);
                if(tUIClass!=null) {
                    UIRoomOverController uiRoomOverController=tUIClass.obj.GetComponent<UIRoomOverController>();
                    if(uiRoomOverController!=null) {
                        uiRoomOverController.switchType(type);
                    }
                }
                Singleton<GameValues>.Instance.resetAndPause(true,true);
            });
        } else {
            // 双人对战也是使用无限模式 不修改UIGameOver
            UIClass tUIClass=UIManager.CreateUI(UIType.UI_RoomOver);
            if(tUIClass!=null) {
                UIRoomOverController uiRoomOverController=tUIClass.obj.GetComponent<UIRoomOverController>();
                if(uiRoomOverController!=null) {
                    uiRoomOverController.switchType(type);
                }
            }
            Singleton<GameValues>.Instance.resetAndPause(true,true);
        }
    }
    /// <summary>
    /// Uses the same two-path layout as RoomNetTimeOver but opens the single limited result view
    /// and saves no score.
    /// </summary>
    public static void showSingleLimitedResultView(GameOverType type){
		Debugger.Log("showSingleLimitedResultView");
		GameLogic.UITimeController.EndTime();
        if(type==GameOverType.GameOver) {
            Singleton<BattleManager>.Instance.BattleEnd(delegate() {
                UIClass tUIClass=UIManager.CreateUI(UIType.UI_SingleLimitedResultView);
                if(tUIClass!=null) {
                    UIRoomOverController uiRoomOverController=tUIClass.obj.GetComponent<UIRoomOverController>();
                    if(uiRoomOverController!=null) {
                        uiRoomOverController.switchType(type);
                    }
                }
				Singleton<GameValues>.Instance.resetAndPause(true,true);
            });
        } else {
            UIClass tUIClass=UIManager.CreateUI(UIType.UI_SingleLimitedResultView);
            if(tUIClass!=null) {
                UIRoomOverController uiRoomOverController=tUIClass.obj.GetComponent<UIRoomOverController>();
                if(uiRoomOverController!=null) {
                    uiRoomOverController.switchType(type);
                }
            }
            Singleton<GameValues>.Instance.resetAndPause(true,true);
        }
	}

    /// <summary>
    /// Checks the gift box as GameOver does. On the gift path it pauses through goGiftBox5v5Pause
    /// and does not stop the timer here. Otherwise, after BattleEnd, it reports the reward with
    /// score and rank 0, stops the timer and opens the 5v5 end panel.
    /// </summary>
    public static void Team5V5TimeOver() {
		Debugger.Log("dana entityId 1 : " + Singleton<TempNetData>.Instance.entityId + " userid : " + Singleton<TempNetData>.Instance.userId);
        Debugger.Log("Team5V5TimeOver:   Team5V5TimeOver");
        if(Singleton<GameOverGiftManager>.Instance.ifShowGiftBox()) {
            Singleton<GameOverGiftManager>.Instance.requestIfOverLimit(delegate(bool isOverLimit) {
                if(!isOverLimit) {
					Debugger.Log("dana showGiftBox");
					Debugger.Log("dana entityId 2: " + Singleton<TempNetData>.Instance.entityId + " userid : " + Singleton<TempNetData>.Instance.userId);
                    Singleton<GameValues>.Instance.goGiftBox5v5Pause();
                    Singleton<GameOverGiftManager>.Instance.showGiftBox();
                } else {
                    Singleton<BattleManager>.Instance.BattleEnd(delegate() {
                        LorvelixUtils.reportBattleReward(Singleton<TempNetData>.Instance.playerLevel,2,1,
                                                      Singleton<BattleManager>.Instance.RewardCoin,1,
                                                      0,0);
                        GameLogic.UITimeController.EndTime();
                        UIManager.CreateUI(UIType.UI_Team5V5Over);
                    });
                };
            });
        } else {
            Singleton<BattleManager>.Instance.BattleEnd(delegate() {
                LorvelixUtils.reportBattleReward(Singleton<TempNetData>.Instance.playerLevel,2,1,
                                              Singleton<BattleManager>.Instance.RewardCoin,1,
                                              0,0);
                GameLogic.UITimeController.EndTime();
                UIManager.CreateUI(UIType.UI_Team5V5Over);
            });
        }
    }


}
