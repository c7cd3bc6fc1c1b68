/*
 * Decides whether arenas and skins are unlocked by checking numbered conditions against stored
 * player stats and per-battle counters. init fills a table that maps condition ids 1 to 15 to
 * checks that take an arena type and a threshold, and most entry points call init first when the
 * table is empty. checkSkinIsUnlock loads the skin config list once, parses the condition string
 * of each locked skin with buy 0, and records any unlock through UserDataManager. The public beat
 * counters are per-battle state: conditions 6 and 11 to 14 read them, and clearBeatNum resets all
 * six.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;

public class ConditionManager:Singleton<ConditionManager> {
    /// <summary>
    /// Loaded lazily from LoadSkill on first use and kept from then on; it stays null until some
    /// method loads it.
    /// </summary>
    private List<SkinItemConfig> skinConfigList;
    /// <summary>
    /// Cache of skin ids in config order, filled once by getSkinsIdsList.
    /// </summary>
    private List<int> skinIdsList=new List<int>();
    /// <summary>
    /// Maps a condition id to its check; each check gets an arena type and a threshold and passes
    /// when the tracked value is at least that threshold.
    /// </summary>
    private Dictionary<int,Func<EArenaType,int,bool>> conditionMap=new Dictionary<int,Func<EArenaType,int,bool>>();
	
	public int onNSBeatNum ; //在线时，干掉僵尸
    public int offNSBeatNum ;//离线时，干掉僵尸

    public int onLineBeatNum;//在线，干掉玩家
    public int offLineBeatNum;//离线，干掉玩家

    public int onLineAboveMeBeatNum;//在线干掉排名高于自己的玩家

    public int offLineAboveMeBeatNum;//离线干掉分数高于自己的玩家

    /// <summary>
    /// Precondition: the skin list must already be loaded by getSkinConfigItem, checkSkinIsUnlock
    /// or getSkinsIdsList; otherwise skinConfigList is null and this throws.
    /// </summary>
    public int getSkinCount() {
        return skinConfigList.Count;
    }

    /// <summary>
    /// Zeroes every per-battle counter so that conditions 6 and 11 to 14 count only the battle that
    /// follows; it also makes sure the condition table exists.
    /// </summary>
    public void clearBeatNum() {
        if(conditionMap.Count==0) {
            init();
        }
        onLineBeatNum = 0;
        offLineBeatNum = 0;
        onLineAboveMeBeatNum = 0;
        offLineAboveMeBeatNum = 0;
        onNSBeatNum = 0;
        offNSBeatNum = 0;
    }

    public void init() {
        // The guard makes init safe to call again; a second round of Add calls would throw
        // ArgumentException on the repeated keys.
        if(conditionMap.Count>0) {
            return;
        }
        // Condition 1 is the best online score. With eALL it uses the overall battle best score;
        // otherwise it uses the max online score stored at that arena's index.
        conditionMap.Add(1,delegate(EArenaType arenaType,int score) {
            if(arenaType==EArenaType.eALL) {
                //除开金色融合场之外的所有场次的最高分
                return Singleton<UserDataManager>.Instance.getBattleBestScore()>=score;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].maxonlineScore>=score;
        });

        // Condition 2 mirrors condition 1 for offline (AI) scores.
        conditionMap.Add(2,delegate(EArenaType arenaType,int score) {
            if(arenaType==EArenaType.eALL) {
                return Singleton<UserDataManager>.Instance.getAIBestScore()>=score;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].maxofflineScore>=score;
        });

        // Conditions 3, 4, 7, 8, 9 and 10 share one pattern: for eALL they take the highest value
        // across the first four arena entries, otherwise the value at the arena's own index.
        // Example: killoffline values 10, 40, 5, 0 with eALL and threshold 30 give a max of 40, so
        // the check passes.
        conditionMap.Add(3,delegate(EArenaType arenaType,int num) {
            if(arenaType==EArenaType.eALL) {
                return getAllArenaOneParMaxValue(3)>=num;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].killoffline>=num;
        });

        conditionMap.Add(4,delegate(EArenaType arenaType,int num) {
            if(arenaType==EArenaType.eALL) {
                return getAllArenaOneParMaxValue(4)>=num;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].killonline>=num;
        });

        // Condition 5 ignores the arena type and compares the total number of game start-ups.
        conditionMap.Add(5,delegate(EArenaType arenaType,int num) {
            return Singleton<NativeDataManager>.Instance.getTotalStartUpGame()>=num;
        });

        // Conditions 6 and 11 to 14 ignore the arena type and read counters on this instance, so
        // they reflect only what was counted since the last clearBeatNum.
        conditionMap.Add(6,delegate(EArenaType arenaType,int num) {
            return offNSBeatNum>=num;
        });

        conditionMap.Add(7,delegate(EArenaType arenaType,int num) {
            if(arenaType==EArenaType.eALL) {
                return getAllArenaOneParMaxValue(7)>=num;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].maxHPonline>=num;
        });

        conditionMap.Add(8,delegate(EArenaType arenaType,int num) {
            if(arenaType==EArenaType.eALL) {
                return getAllArenaOneParMaxValue(8)>=num;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].maxHPoffline>=num;
        });

        conditionMap.Add(9,delegate(EArenaType arenaType,int num) {
            if(arenaType==EArenaType.eALL) {
                return getAllArenaOneParMaxValue(9)>=num;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].killonlineover>=num;
        });

        conditionMap.Add(10,delegate(EArenaType arenaType,int num) {
            if(arenaType==EArenaType.eALL) {
                return getAllArenaOneParMaxValue(10)>=num;
            }

            return Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)arenaType].killofflineover>=num;
        });

        conditionMap.Add(11,delegate(EArenaType arenaType,int num) {
            return onLineBeatNum>=num;
        });

        conditionMap.Add(12,delegate(EArenaType arenaType,int num) {
            return offLineBeatNum>=num;
        });

        conditionMap.Add(13,delegate(EArenaType arenaType,int num) {
            return onLineAboveMeBeatNum>=num;
        });

        conditionMap.Add(14,delegate(EArenaType arenaType,int num) {
            return offLineAboveMeBeatNum>=num;
        });

        // Condition 15 compares the current coin balance and ignores the arena type.
        conditionMap.Add(15,delegate(EArenaType EArenaType,int num) {
            int ownCoin=Singleton<UserDataManager>.Instance.CoinNum;
			Debugger.Log("Kit debug WE have coin ==============="+ownCoin);
            return ownCoin>=num;
        });

    }

    /// <summary>
    /// Returns the largest value of the stat picked by the condition id across arenaList indexes 0
    /// to 3, starting from 0. An id with no case gives 0, and negative stats never beat the
    /// starting 0.
    /// </summary>
    private int getAllArenaOneParMaxValue(int condition) {
        int doamin=0;
        for(int i=0; i<4; i++) {
            int tmp=0;
            switch(condition) {
                case 3:
                    tmp=Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killoffline;
                    break;
                case 4:
                    tmp=Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killonline;
                    break;
                case 7:
                    tmp=Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxHPonline;
                    break;
                case 8:
                    tmp=Singleton<UserDataManager>.Instance.arenaData.arenaList[i].maxHPoffline;
                    break;
                case 9:
                    tmp=Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killonlineover;
                    break;
                case 10:
                    tmp=Singleton<UserDataManager>.Instance.arenaData.arenaList[i].killofflineover;
                    break;
                default:
                    break;
            }

            doamin=doamin<tmp?tmp:doamin;
        }
        return doamin;
    }

    /// <summary>
    /// Rules are checked in order, and the debug flag unlocks everything. eHeigh needs a best
    /// online or offline score in the eLow arena of at least ArenaHeighScore (2500 by default).
    /// eHot needs offline plus online kills at arenaList index 2 of at least 200, and eDark the
    /// same at index 3 of at least 300. eLow is always open, and any other case returns false.
    /// Example: 120 offline plus 90 online kills at index 2 make 210, so eHot unlocks.
    /// </summary>
    public bool checkUnlockTheArena(EArenaType arenaType) {
        if(Debugger.ifUnlockSkinGoldArena) {
            return true;
        }
        if(conditionMap.Count==0) {
            init();
        }
        if(arenaType==EArenaType.eHeigh) {
            if(conditionMap[1].Invoke(EArenaType.eLow,GameConfigs.ArenaHeighScore)
                    ||conditionMap[2].Invoke(EArenaType.eLow,GameConfigs.ArenaHeighScore)) {
                return true;
            }
        }
        if(arenaType==EArenaType.eHot) {
            if((Singleton<UserDataManager>.Instance.arenaData.arenaList[2].killoffline+
                    Singleton<UserDataManager>.Instance.arenaData.arenaList[2].killonline)>=200) {
                return true;
            }
        }
        if(arenaType==EArenaType.eDark) {
            if((Singleton<UserDataManager>.Instance.arenaData.arenaList[3].killoffline+
                    Singleton<UserDataManager>.Instance.arenaData.arenaList[3].killonline)>=300) {
                return true;
            }
        }
        //低沙暂时在开始游戏的时候，就解锁。
        if(arenaType==EArenaType.eLow) {
            return true;
        }
        return false;
    }

    //检查是否有解锁的皮肤
    public void checkSkinIsUnlock() {
        // Tests only skins with buy 0 that are not already unlocked. A passing skin is saved as
        // unlocked and raises the new-skin flag, so later calls skip it. Commas split the
        // condition string into entries that must all pass.
        if(conditionMap.Count==0) {
            init();
        }
        if(skinConfigList==null) {
            skinConfigList=LoadSkill.getSkinConfigList();
        }
        for(int i=0; i<skinConfigList.Count; i++) {
            SkinItemConfig tempItemConfig=skinConfigList[i];
            if(tempItemConfig.buy==0 && !Singleton<UserDataManager>.Instance.getIsUnlockSkinId(tempItemConfig.id)) {
                string[] conditionArr=tempItemConfig.unlockConditions.Split(',');
                if(checkUnlockTheSkin(conditionArr)) {
                    Singleton<UserDataManager>.Instance.setUnlockSkinId(tempItemConfig.id,true);
                    Singleton<NativeDataManager>.Instance.setIsNewSkinUnlock(true);
                }
            }
        }
    }

    /// <summary>
    /// Every entry must pass, and the first failing entry returns false. Each entry has the form
    /// conditionId:arenaType:threshold; for example "3:1:50" passes when condition 3 for
    /// (EArenaType)1 has a value of 50 or more.
    /// </summary>
    private bool checkUnlockTheSkin(string[] conditions) {
        if(Debugger.ifUnlockSkinGoldArena) {
            return true;
        }
        foreach(string str in conditions) {
            //$里面是一个条件的3个参数。条件ID :竞技场类型：竞技场值。
            if(str==string.Empty) {
                return true;
            }

            if(str=="\r") {
                return true;
            }
            // Malformed entries throw: int.Parse raises FormatException on non-numbers, fewer than
            // three parts raise IndexOutOfRangeException, and an id outside 1 to 15 raises
            // KeyNotFoundException. Trailing whitespace such as "\r" after the last number is
            // accepted by int.Parse.
            string[] lines=str.Split(':');
            // The log text is built before Debugger.Log checks its switch, so a malformed entry
            // throws here even when logging is off.
            Debugger.Log("0: "+int.Parse(lines[0])+"  1: "+((EArenaType)(int.Parse(lines[1])))+" 2: "+int.Parse(lines[2]));
            if(!conditionMap[int.Parse(lines[0])].Invoke((EArenaType)(int.Parse(lines[1])),int.Parse(lines[2]))) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the shared cached list itself, so any change a caller makes affects every later
    /// lookup.
    /// </summary>
    public List<SkinItemConfig> getSkinConfigItem() {
        if(conditionMap.Count==0) {
            init();
        }

        if(skinConfigList==null) {
            skinConfigList=LoadSkill.getSkinConfigList();
        }

        return skinConfigList;
    }

    /// <summary>
    /// Ids are collected only while the cache is empty; later calls return the same list without
    /// reading the config again.
    /// </summary>
    public List<int> getSkinsIdsList() {
        if(skinConfigList==null) {
            getSkinConfigItem();
        }
        if(skinIdsList.Count<=0) {
            for(int i=0; i<skinConfigList.Count; i++) {
                skinIdsList.Add(skinConfigList[i].id);
            }
        }
        return skinIdsList;
    }

    /// <summary>
    /// Linear search by id that returns null when no skin matches; with duplicate ids the first
    /// match wins.
    /// </summary>
    public SkinItemConfig getSkinItemConfig(int skinID) {

        List<SkinItemConfig> tmpList=getSkinConfigItem();
        foreach(SkinItemConfig skin in tmpList) {
            if(skin.id==skinID) {
                return skin;
            }
        }
        return null;
    }
}
