/*
 * Spawns and tracks the offline computer-controlled players, split into three difficulty tiers.
 * onStart loads the AI attribute table, then, unless playing online, rolls how many AIs of each
 * tier to make, destroys any previous ones and, if a local player exists, spawns them through
 * createAIs and createAI. Every spawned AI sits both in m_AIList and in the list for its tier, and
 * destoryAI uses the tier lists to spawn a same-tier replacement. getAllObjs gathers targets from
 * the AIObjects container, the local player and MonsterManager, filtering by team except in the
 * 5v5 limited and qualifying modes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// AI管理器
public class AIManager : Singleton<AIManager>
{
    // 高级AI数量
    private int heighAINumber;
    // 中级AI数量
    private int middleAINumber;
    // 普通AI数量
    private int commonAINumber;
    // AI总数量
    public int AINumber = 8;
    /// <summary>
    /// Every live AI spawned here, whatever its tier; StopAI, StartAI and isInList read only this
    /// list.
    /// </summary>
    public List<GameObject> m_AIList = new List<GameObject>();
    /// <summary>
    /// Each tier list holds a subset of m_AIList; destoryAI checks them in the order heigh, middle,
    /// common to pick the replacement type.
    /// </summary>
    public List<GameObject> m_heighList = new List<GameObject>();
    public List<GameObject> m_middleList = new List<GameObject>();
    public List<GameObject> m_commonList = new List<GameObject>();
    // AI属性数据
    public Dictionary<int, AIAttributeData> m_AIAttriList = new Dictionary<int, AIAttributeData>();

    // 启动时初始化
    public void onStart()
    {
        // An AB test value of 2 selects the alternative attribute table and any other value the
        // default one; this load happens even online, before the early return.
        if (Singleton<NativeDataManager>.Instance.getABTest() == 2)
        {
            m_AIAttriList = LoadSkill.getAIAttributeb();
        }
        else
        {
            m_AIAttriList = LoadSkill.getAIAttribute();
        }
        if (Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        // Random.Range on ints excludes the upper bound, so this gives 1 or 2 high-tier and 2 or 3
        // middle-tier AIs; with AINumber 8 the common count lands between 3 and 5, e.g. 2 and 3
        // leave 3.
        heighAINumber = Random.Range(1, 3);
        middleAINumber = Random.Range(2, 4);
        commonAINumber = AINumber - heighAINumber - middleAINumber;
        // Previous AIs are destroyed before the lists are cleared so a restart leaves no untracked
        // objects behind; null entries are skipped.
        for (int index = 0; index < m_AIList.Count; index++)
        {
            if (m_AIList[index] != null)
            {
                Destroy(m_AIList[index]);
            }
        }
        m_AIList.Clear();
        m_heighList.Clear();
        m_middleList.Clear();
        m_commonList.Clear();
        // Counts are rolled even without a player, but nothing spawns until onStart runs again
        // with one present.
        if (Singleton<GameValues>.Instance.player)
        {
            StartCoroutine(createAIs());
        }
    }

    // 按类型创建全部AI
    private IEnumerator createAIs()
    {
        for (int i = 0; i < heighAINumber; i++)
        {
            createAI(EAIType.Heigh, m_heighList);
        }
        for (int i = 0; i < middleAINumber; i++)
        {
            createAI(EAIType.Middle, m_middleList);
        }
        for (int i = 0; i < commonAINumber; i++)
        {
            createAI(EAIType.Common, m_commonList);
        }
        // All AIs are created within the same frame; the single yield comes only after every loop
        // has finished.
        yield return null;
    }

    // 创建单个AI
    private void createAI(EAIType type, List<GameObject> llist)
    {
        // Builds an AI from the pooled player prefab and attaches a random skin child, named pp
        // and placed slightly below the body origin.
        GameObject player = Singleton<ObjectPool>.Instance.GetObjectByName("player/player0");
        int skinId = getRandomSkin();
        string skinPath = new StringBuilder("player/skin/pp").Append(skinId).ToString();
        GameObject skin = Singleton<ObjectPool>.Instance.GetObjectByName(skinPath);
        skin.transform.parent = player.transform;
        skin.transform.localPosition = new Vector3(0f, -0.49f, 0f);
        skin.transform.name = "pp";
        PlayerEvent playerEvent = player.GetComponent<PlayerEvent>();
        playerEvent.initBody();
        playerEvent.playerType = EPlayerType.eAI;
        playerEvent.skinId = skinId;
        // The AIController is added at runtime, and setType below is called on this same
        // component.
        AIController controller = player.AddComponent<AIController>();
        player.GetComponent<CheckController>().check();
        playerEvent.defence = 0f;
        playerEvent.setHP(HPController.MAXHPINIT);
        playerEvent.setName(Singleton<GameValues>.Instance.getRandomName());
        // Parenting under AIObjects is what lets getAllObjs and clear find this AI later; it is
        // placed at a random map point at height 1.
        player.transform.parent = Singleton<GameValues>.Instance.AIObjects.transform;
        Vector2 position = Singleton<GameValues>.Instance.randomPosition();
        player.transform.position = new Vector3(position.x, 1f, position.y);
        player.GetComponent<AIController>().setType(type);
        // Registering in both its tier list and m_AIList lets destoryAI later identify its tier.
        llist.Add(player);
        m_AIList.Add(player);
        // During the third guide step new AIs spawn with their controller disabled, including
        // replacements made by destoryAI.
        if (Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepThird)
        {
            controller.enabled = false;
        }
    }

    // 销毁AI并补充同类型AI
    public void destoryAI(GameObject obj)
    {
        // The replacement is created before the dead AI leaves m_AIList, keeping the total at the
        // rolled count; an object found in no tier list is still removed and destroyed but not
        // replaced.
        if (m_heighList.Contains(obj))
        {
            m_heighList.Remove(obj);
            createAI(EAIType.Heigh, m_heighList);
        }
        else if (m_middleList.Contains(obj))
        {
            m_middleList.Remove(obj);
            createAI(EAIType.Middle, m_middleList);
        }
        else if (m_commonList.Contains(obj))
        {
            m_commonList.Remove(obj);
            createAI(EAIType.Common, m_commonList);
        }
        m_AIList.Remove(obj);
        Destroy(obj);
    }

    public bool isInList(GameObject obj)
    {
        return m_AIList.Contains(obj);
    }

    public bool isInAllList(GameObject obj)
    {
        // Builds the target list from obj's own point of view and checks whether obj appears in
        // it.
        List<GameObject> allObjs = getAllObjs(obj.transform);
        return allObjs.Contains(obj);
    }

    // 获得所有敌对对象
    public List<GameObject> getAllObjs(Transform myObject)
    {
        // In these two modes every AI under AIObjects, the local player and every monster are
        // returned with no team check, so myObject plays no part.
        if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
        {
            List<GameObject> allList = new List<GameObject>();
            PlayerEvent[] players = Singleton<GameValues>.Instance.AIObjects.GetComponentsInChildren<PlayerEvent>();
            for (int index = 0; index < players.Length; index++)
            {
                allList.Add(players[index].gameObject);
            }
            allList.Add(Singleton<GameValues>.Instance.player);
            List<GameObject> monsters = Singleton<MonsterManager>.Instance.getMonsterObjects();
            for (int index = 0; index < monsters.Count; index++)
            {
                allList.Add(monsters[index]);
            }
            return allList;
        }
        // Other modes keep only the AIs and the player that Utils.isMyTeam reports as not on
        // myObject's team; monsters are always added.
        List<GameObject> enemyList = new List<GameObject>();
        PlayerEvent[] aiPlayers = Singleton<GameValues>.Instance.AIObjects.GetComponentsInChildren<PlayerEvent>();
        for (int index = 0; index < aiPlayers.Length; index++)
        {
            if (!Utils.isMyTeam(myObject, aiPlayers[index].transform))
            {
                enemyList.Add(aiPlayers[index].gameObject);
            }
        }
        if (Singleton<GameValues>.Instance.player != null && !Utils.isMyTeam(myObject, Singleton<GameValues>.Instance.player.transform))
        {
            enemyList.Add(Singleton<GameValues>.Instance.player);
        }
        List<GameObject> monsterList = Singleton<MonsterManager>.Instance.getMonsterObjects();
        for (int index = 0; index < monsterList.Count; index++)
        {
            enemyList.Add(monsterList[index]);
        }
        return enemyList;
    }

    // 随机皮肤
    private int getRandomSkin()
    {
        // Random.Range(0, 10) yields indexes 0 to 9, one per entry, so each listed skin id is
        // equally likely; for example index 8 returns skin 10.
        int[] skins = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 10, 13 };
        int index = Random.Range(0, 10);
        return skins[index];
    }

    /// <summary>
    /// Destroys every child of AIObjects, not only the AIs tracked here, then empties the tracking
    /// lists; the attribute table is kept.
    /// </summary>
    public void clear()
    {
        if (Singleton<GameValues>.Instance.AIObjects)
        {
            NGUITools.DestroyChildren(Singleton<GameValues>.Instance.AIObjects.transform);
        }
        m_AIList.Clear();
        m_heighList.Clear();
        m_middleList.Clear();
        m_commonList.Clear();
    }

    /// <summary>
    /// Reruns onStart, which reloads attributes and rolls fresh tier counts.
    /// </summary>
    public void reset()
    {
        onStart();
    }

    /// <summary>
    /// Disables each tracked AI's controller; AIs spawned later by destoryAI start enabled unless
    /// the guide step rule applies.
    /// </summary>
    public void StopAI()
    {
        for (int index = 0; index < m_AIList.Count; index++)
        {
            m_AIList[index].GetComponent<AIController>().enabled = false;
        }
    }

    public void StartAI()
    {
        for (int index = 0; index < m_AIList.Count; index++)
        {
            m_AIList[index].GetComponent<AIController>().enabled = true;
        }
    }
}
