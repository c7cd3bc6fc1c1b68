/*
 * Keeps the scene-side state of every hero received from the server: the local player object and a
 * registry of remote heroes and monsters keyed by entity id. createPlayer and createHttpEnemys
 * build the first scene from server snapshots. onEnemyUpdate then compares each new snapshot with
 * the previous one, held in _LastHeros, to update, spawn, hide or drop entries. onPlayerUpdate
 * forwards the local hero's data to its PlayerMove. Points arrive as 2D x and y and are placed at
 * x and z, at a fixed height of 1, through the shared tempVec.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
//这个脚本，用来放敌人，以及自己这边的玩家的操作（包括敌人的一些状态 创建 删除等）作用
public class EnemyManager : Singleton<EnemyManager>
{
    ///  字典里放敌人
    public Dictionary<long, EnemyMove> enemyDic = new Dictionary<long, EnemyMove>();

    /// <summary>
    /// Previous snapshot, stored by createHttpEnemys or onEnemyUpdate. onEnemyUpdate compares
    /// against it to find heroes that have left.
    /// </summary>
    Dictionary<long, SocketHeroData> _LastHeros;
    
    //自己玩家
    public GameObject _player;

    //移动脚本
    private PlayerMove _PlayerMove;

    /// <summary>
    /// Reused scratch vector. y stays 1, and only x and z are overwritten from each point's x and
    /// y.
    /// </summary>
    Vector3 tempVec = new Vector3(0, 1f, 0);
    /// <summary>
    /// Set by getIsShowSlotMachine the first time it answers true; nothing in this class resets it.
    /// </summary>
    public bool isShowingMachine = false;

    //开始的时候
    public GameObject createPlayer(SocketHeroData hero)
    {
        tempVec.x = hero.point.x;
        tempVec.z = hero.point.y;
        //技能管理器初始化
        SkillManager.Instance.reset();
        _player = GameValues.Instance.createPlayerFromNet(tempVec, hero.nickName, hero.skinId, hero.hpMax, hero.bReliveFlag);


        // PlayerMove is added, and its components cached by check, only on first creation. init
        // relies on those cached references, so check must run before init.
        if (_player.GetComponent<PlayerMove>() == null)
        {
            _PlayerMove = _player.AddComponent<PlayerMove>();
            _PlayerMove.check(); //出生 检测
        }

        _PlayerMove.init(hero);
        if (Debugger.ifLog)
        {
            Debugger.Log("111111================================_PlayerMove init");
        }
        return _player;
    }

    public bool getIsShowSlotMachine()
    {
        // After the first true answer this flag makes every later call return false.
        if (isShowingMachine)
            return false;

        if (_PlayerMove == null)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("getIsShowSlotMachine ----- _PlayerMove === null");
            }
            return false;
        }

        if (GameValues.Instance.player == null)
        {
            return false;
        }

        // True when the player's level exceeds the number of learned skills, for example level 3
        // with 2 learned skills.
        bool bResult = _PlayerMove.getIsShowSlotMachine();
        if (bResult)
        {
            isShowingMachine = true;
        }
        return bResult;
    }
    /// <summary>
    /// 任务 ---- 生成敌方
    /// </summary>
    /// <param name="heros"></param>
    public void createHttpEnemys(Dictionary<long, SocketHeroData> heros)
    {
        // Stored before spawning so the next onEnemyUpdate has a baseline to compare against.
        _LastHeros = heros;
        int length = heros.Count;
        foreach (KeyValuePair<long, SocketHeroData> kv in heros)
        {

            createEnemy(kv.Value);
        }
    }

    /// <summary>
    /// entityId 生成的对象的id
    /// </summary>
    /// <param name="enemyData"></param>
    public void createEnemy(SocketHeroData enemyData)
    {

        // The local user's own hero is never spawned as an enemy.
        if (Singleton<TempNetData>.Instance.userId == enemyData.userId)
        {
            return;
        }
        //增加怪物模式的支持
        if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
        {
            // In these three modes, entity ids of 1000000 or more take the monster path instead.
            if (enemyData.entityId >= 1000000)
            {
                createMonsterInOnUnlimited(enemyData);
                return;
            }

        }
        if (Debugger.ifLog)
        {
            Debugger.Log("createEnemy enemyData.entityId:" + enemyData.entityId);
        }
        GameObject playerObj = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
        int skinId = enemyData.skinId;
        List<int> skinList = Singleton<ConditionManager>.Instance.getSkinsIdsList();
        // Falls back to skin 1 when the list is null or empty or lacks the id. For example, a
        // requested skin 7 that is not in the list loads pp1.
        if (skinList == null || skinList.Count <= 0 || !skinList.Contains(skinId))
        {
            skinId = 1;
        }
        string skinName = new StringBuilder("player/skin/pp").Append(skinId).ToString();
        GameObject enemyObj = Singleton<ObjectPool>.Instance.GetObjectByName(skinName);
        enemyObj.transform.parent = playerObj.transform;
        enemyObj.transform.localPosition = new Vector3(0, -0.49f, 0);
        // Renamed to pp because EnemyMove.check looks up the Animator on a child named pp, so this
        // must happen before check.
        enemyObj.name = "pp";
        PlayerEvent playerEvent = playerObj.GetComponent<PlayerEvent>();
        playerEvent.initBody();
        playerEvent.playerType = EPlayerType.eEnemy;
        playerEvent.skinId = skinId;

        playerEvent.initHP(enemyData.hp, enemyData.hpMax);
        playerObj.GetComponent<CheckController>().check();
        playerEvent.defence = 0;
        playerEvent.setName(enemyData.nickName);
        playerObj.transform.parent = GameValues.Instance.AIObjects.transform;

        tempVec.x = enemyData.point.x;
        tempVec.z = enemyData.point.y;
        playerObj.transform.position = tempVec;
        // The component is added, and check run, only when the pooled object lacks one. An object
        // that already has EnemyMove keeps its earlier cached references.
        EnemyMove enemyMove = playerObj.transform.GetComponent<EnemyMove>();
        if (enemyMove == null)
        {
            enemyMove = playerObj.AddComponent<EnemyMove>();
            enemyMove.check();
        }
        enemyMove.entityId = enemyData.entityId;
        if (enemyData.skill != null)
        {
            // Seeding lastSkillTime from the spawn data means a later onNetUpdate carrying the
            // same skillTime does not replay the attack.
            enemyMove.lastSkillTime = enemyData.skill.skillTime;
        }
        // Dictionary.Add throws if the id is already registered, so this expects an id absent from
        // enemyDic. The update methods test ContainsKey before calling here.
        enemyDic.Add(enemyData.entityId, enemyMove);
        if (enemyData.newSkilLDic != null && enemyData.newSkilLDic.Count > 0)
        {
            enemyMove.onCheckSkill(enemyData.newSkilLDic);
        }
        if (enemyData.buffs != null && enemyData.buffs.Count > 0)
        {
            enemyMove.updateBuffs(enemyData.buffs);
        }
        if (enemyData.babys != null && enemyData.babys.Count > 0)
        {
            enemyMove.updateBabys(enemyData.babys);
        }
    }

    /// <summary>
    /// Same spawn sequence as createEnemy, but with a monster model, no skin-list fallback,
    /// knockback disabled and a size scaled by type.
    /// </summary>
    public void createMonsterInOnUnlimited(SocketHeroData enemyData)
    {
        GameObject playerObj = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
        int skinId = enemyData.skinId;

        string skinName = new StringBuilder("monster/mm").Append(skinId).ToString();
        GameObject enemyObj = Singleton<ObjectPool>.Instance.GetObjectByName(skinName);
        enemyObj.transform.parent = playerObj.transform;
        enemyObj.transform.localPosition = new Vector3(0, 0, 0);
        enemyObj.name = "pp";

        playerObj.transform.FindChild("box_eat").GetComponent<BoxCollider>().enabled = false;
        // Type 1 scales by 2, type 2 by 1.5 and anything else by 1. The factor multiplies both the
        // model scale and the root BoxCollider size, so a 1x1x1 collider on a type 1 monster
        // becomes 2x2x2.
        float rNum = enemyData.type == 1 ? 2 : ((enemyData.type == 2) ? 1.5f : 1f);
        enemyObj.transform.localScale = Vector3.one * rNum;
        playerObj.GetComponent<BoxCollider>().size = playerObj.GetComponent<BoxCollider>().size * rNum;

        PlayerEvent playerEvent = playerObj.GetComponent<PlayerEvent>();
        playerEvent.initBody();
        playerEvent.playerType = EPlayerType.eEnemy;
        playerEvent.skinId = skinId;

        playerEvent.initHP(enemyData.hp, enemyData.hpMax);
        playerObj.GetComponent<CheckController>().check();
        playerEvent.defence = 0;
        playerEvent.canHitBack = false;
        playerEvent.setName(enemyData.nickName);
        playerEvent.monsterInit(enemyData);
        playerObj.transform.parent = GameValues.Instance.AIObjects.transform;

        tempVec.x = enemyData.point.x;
        tempVec.z = enemyData.point.y;
        playerObj.transform.position = tempVec;
        EnemyMove enemyMove = playerObj.transform.GetComponent<EnemyMove>();
        if (enemyMove == null)
        {
            enemyMove = playerObj.AddComponent<EnemyMove>();
            enemyMove.check();
        }
        enemyMove.entityId = enemyData.entityId;
        if (enemyData.skill != null)
        {
            enemyMove.lastSkillTime = enemyData.skill.skillTime;
        }
        enemyDic.Add(enemyData.entityId, enemyMove);
        if (enemyData.newSkilLDic != null && enemyData.newSkilLDic.Count > 0)
        {
            enemyMove.onCheckSkill(enemyData.newSkilLDic);
        }
        if (enemyData.buffs != null && enemyData.buffs.Count > 0)
        {
            enemyMove.updateBuffs(enemyData.buffs);
        }
        if (enemyData.babys != null && enemyData.babys.Count > 0)
        {
            enemyMove.updateBabys(enemyData.babys);
        }	
    }

    /// <summary>
    /// Works in three passes: collect the ids to remove, update or create every hero present, then
    /// hide or drop the removed ones.
    /// </summary>
    public void onEnemyUpdate(Dictionary<long, SocketHeroData> heros)
    {
        if (heros == null)
        {
            return;
        }


        List<long> deleteIds = new List<long>();
        if (_LastHeros != null)
        {
            // Any hero present in the previous snapshot but absent from this one is queued for
            // removal.
            foreach (KeyValuePair<long, SocketHeroData> kv in _LastHeros)
            {
                if (!heros.ContainsKey(kv.Key))
                {
                    deleteIds.Add(kv.Key);
                }
            }
            // In these team modes, a hero still present with hp at or below zero is also queued,
            // but only if it was in the previous snapshot too.
            if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
            {
                foreach (KeyValuePair<long, SocketHeroData> kv in heros)
                {
                    if (kv.Value.hp <= 0 && _LastHeros.ContainsKey(kv.Key))
                    {
                        if (Debugger.ifLog)
                        {
                            Debugger.Log("-----> delete :   " + kv.Value.hp + "name :  " + kv.Value.nickName);
                        }
                        deleteIds.Add(kv.Key);
                    }
                }
            }


        }
        // Replaced before the loops below, so the next call compares against this snapshot.
        _LastHeros = heros;
        foreach (KeyValuePair<long, SocketHeroData> kv in heros)
        {
            if (enemyDic.ContainsKey(kv.Key))
            {
                EnemyMove obj = enemyDic[kv.Key];
                if (obj)
                {
                    // Re-activated before onNetUpdate. A hidden enemy had its movement state
                    // cleared by EnemyMove.OnDisable, so this update places it directly at the new
                    // point.
                    obj.gameObject.SetActive(true);
                    obj.playerEvent.babyShow(true);
                    obj.onNetUpdate(kv.Value);
                }
            }
            else
            {

                if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
                {
                    // In team modes, dead heroes that were never spawned are not created.
                    if (kv.Value.hp > 0)
                    {
                        createEnemy(kv.Value);
                    }
                }
                else
                {
                    createEnemy(kv.Value);
                }
            }
        }

        // Runs after the update pass, so a dead hero present in this snapshot has already received
        // its last onNetUpdate.
        foreach (long id in deleteIds)
        {
            if (enemyDic.ContainsKey(id))
            {

                EnemyMove obj = enemyDic[id];
                if (obj)
                {
                    // Dead enemies are only dropped from enemyDic. Living ones stay registered but
                    // hidden, so a later snapshot listing the id again re-enables the same object.
                    if (obj.playerEvent.getIsDead())
                    {
                        enemyDic.Remove(id);
                    }
                    else
                    {
                        obj.playerEvent.babyShow(false);
                        obj.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // The component was destroyed, so the stale entry is removed.
                    enemyDic.Remove(id);
                }
            }
        }
    }

    public void onEnemyUpdateByEntityId(long entityId, SocketHeroData moveData)
    {
        if (enemyDic.ContainsKey(entityId))
        {
            EnemyMove obj = enemyDic[entityId];
            obj.onNetUpdate(moveData);
        }
        else
        {
            // 要创建 create
            createEnemy(moveData);
        }
    }
	/// <summary>
	/// socket时 ---- 调用 走动
	/// </summary>
	/// <param name="enemyMoveData">Enemy move data.</param>
    public void onPlayerUpdate(SocketHeroData enemyMoveData)
    {
        // Applied only while the player object exists and only for data whose userId matches the
        // local user.
        if (_player && Singleton<TempNetData>.Instance.userId == enemyMoveData.userId)
        {
            _PlayerMove.onPlayerUpdate(enemyMoveData);
        }
    }

    public void playPlayerDead()
    {
        if (_player)
        {
            _PlayerMove.playDead();
        }
        else
        {
            // With no player object in battle royale, and the death timer not yet ended, the
            // socket task loop stops and the battle royale game over is triggered.
            if (!GameLogic.UITimeController.isDeadTimeEnd && GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                NetManager.Instance.quitTaskLoop(NetConfig.SocketName);
                GameConfigs.GameOver(GameConfigs.GameOverType.GameOver_BattleRoyale);
            }
        }
    }

    public bool getPlayerIsDead()
    {
        if (_player)
        {
            return _PlayerMove._playerEvent.getIsDead();
        }
        else
        {
            // Having no player object counts as dead.
            return true;
        }
    }

    public float getPlayerMaxHP()
    {
        if (_player)
        {
            return _PlayerMove.getPlayerMaxHP();
        }
        // Defaults without a player object: max HP 100, HP 0 and not moving.
        return 100;
    }

    public float getPlayerHP()
    {
        if (_player)
        {
            return _PlayerMove.getPlayerHP();
        }
        return 0;
    }

    public bool getIsMoving()
    {
        if (_player)
        {
            return _PlayerMove.getIsMoving();
        }
        return false;
    }

    public void Clear ()
    {
        // Only the registry and the shared skillTime are reset. The objects themselves, _LastHeros
        // and _player are left as they are.
        enemyDic.Clear();
        Singleton<TempNetData>.Instance.skillTime = 0;
    }
    /// <summary>
    /// 返回的字典类型 是 Dictionary<long, EnemyMove>
    /// 这里返回的是List<GameObject>
    /// </summary>
    /// <returns></returns>
    public List<GameObject> getAllEnemys()
    {
        List<GameObject> templist = new List<GameObject>();
        foreach (KeyValuePair<long, EnemyMove> kv in enemyDic)
        {
            // Entries whose object has been destroyed are skipped.
            if (kv.Value)
            {
                templist.Add(kv.Value.gameObject);
            }
        }
        return templist;
    }

    /// <summary>
    /// 根据 id 得到一个敌人
    /// </summary>
    /// <param name="entityID"></param>
    /// <returns></returns>
    public GameObject getEnemyByEntityId(long entityID)
    {
        if (enemyDic.ContainsKey(entityID) && enemyDic[entityID])
        {
            return enemyDic[entityID].gameObject;
        }
        return null;
    }

    public void destoryEnemy(long entityId)
    {
        if (enemyDic.ContainsKey(entityId))
        {
            EnemyMove obj = enemyDic[entityId];
            // Removed from enemyDic at once so lookups stop returning it. The GameObject itself is
            // destroyed only after two end-of-frame waits.
            enemyDic.Remove(entityId);
            StartCoroutine(destoryEnemyDelay(obj.gameObject));
        }
    }

    IEnumerator destoryEnemyDelay(GameObject go)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Destroy(go);
    }
}
