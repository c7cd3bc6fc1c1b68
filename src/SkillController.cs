/*
 * Tracks which skills a player or monster holds, applies each skill's effects to the sibling
 * PlayerEvent, ArrowEvent, EatController and HPController components, and draws the skill offers
 * for each round. A candidate pool (m_currentSkill) is built once from one randomly chosen weight
 * group. Each round copies the pool into m_currentSkillShow, and draws remove from that copy so a
 * drawn id is not offered again in the same round. Learning goes through switchSkillType. It
 * records the skill and applies its one-time effect. It also returns displaced weapons or
 * trajectories to the pool, strips learned and masked ids from the pool, and recomputes live stats
 * through updateBaseAttributes. checkTarget (or check) must run first, because most methods use
 * the cached components directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
public class SkillController : MonoBehaviour
{
    /// <summary>
    /// Cached by checkTarget; updateLevel and updateBaseAttributes fetch it again if it is missing,
    /// while the other methods assume it is set.
    /// </summary>
    private PlayerEvent m_playerEvent;
    private ArrowEvent m_arrowEvent;
    /// <summary>
    /// EatController on the child named box_eat; only the magnet skills use it, to resize the
    /// pickup area.
    /// </summary>
    private EatController m_eatCtrl;
    private HPController m_hpCtrl;
    /// <summary>
    /// Skills currently held, keyed by skill index, each a level-1 copy of the SkillManager
    /// template. Some weapon, melee and trajectory entries are removed when a rival type is
    /// learned. updateBaseAttributes multiplies every remaining entry's Modi factors into the live
    /// stats.
    /// </summary>
    public Dictionary<int, SkillData> m_currentSkillList = new Dictionary<int, SkillData>();
    /// <summary>
    /// Working copy of m_currentSkill for one offer round. ResetCurrentSkillShow refills it, and
    /// getRandomV1 and removeTempMask remove from it, so drawn ids and their temp-mask partners are
    /// not offered again until the next refill.
    /// </summary>
    public List<int> m_currentSkillShow = new List<int>();
    /// <summary>
    /// Candidate pool, filled once from weight group skillRandomMix. It may hold an id more than
    /// once, which weights the draw. Learned and masked ids are removed from it, and replaced
    /// weapons and trajectories are added back by addToRandom.
    /// </summary>
    public List<int> m_currentSkill = new List<int>();
    /// <summary>
    /// Level-up skills in learn order. checkNewSkill uses this count as the offset of the first
    /// unseen entry in the server's eLevel list, and only ids that pass getCanUpLoad are counted.
    /// </summary>
    [Header("升级学到的技能列表")]
    public List<ESkillType> m_learnSkillList = new List<ESkillType>();
    /// <summary>
    /// Skills from every non-eLevel source, used the same way as the level list; the first entry
    /// added for the local player triggers initSkinData.
    /// </summary>
    [Header("皮肤技能列表")]
    public List<ESkillType> m_skinSkillList = new List<ESkillType>();
    /// <summary>
    /// Every uploadable skill learned from both sources, in learn order and including repeats;
    /// RefreshEffectBulletSkillID scans it.
    /// </summary>
    [SerializeField]
    [Header("升级 野怪爆的技能总列表")]
    private List<ESkillType> m_allLearnList = new List<ESkillType>();
    public int killNumber = 0;
    public int totalCount = 0;
    private int m_index = 0;
    public int initSkillNumber = 0;
    public int level = 1;
    private int maxLevel = 30;
    /// <summary>
    /// Key of the weight group in SkillManager.m_skillWeight that feeds the pool; -1 means
    /// initCurrentList has not run yet, and the key is chosen once per instance.
    /// </summary>
    public int skillRandomMix = -1;
    int v2Number = 0;
    int v3Number = 0;
    public static int V2MaxNumber = 5;
    public static int v3MaxNumber = 1;
    /// <summary>
    /// Caps checked against unusualCount and bestCount before the AI draws may take an unusual or
    /// best skill.
    /// </summary>
    private static int UnusualMaxCount = 5;
    private static int BestMaxCount = 1;
    /// <summary>
    /// Nine offer slots for one round, with -1 marking an empty slot; random9 fills them, random
    /// reads them and setIndexInRan9 places into a free one.
    /// </summary>
    public int[] m_ran9 = new int[9] { -1, -1, -1, -1, -1, -1, -1, -1, -1 };
    /// <summary>
    /// Pools for the higher-grade draws, loaded from LoadSkill by initCurrentList.
    /// </summary>
    public List<int> m_unsualList = new List<int>();
    public List<int> m_bestList = new List<int>();
    private int m_ran9Index = 0;
    public int unusualCount = 0;
    private int bestCount = 0;
    /// <summary>
    /// Nail objects spawned around the body by UpdateBodyNail; they are destroyed at the start of
    /// the next call, before eight new ones are made.
    /// </summary>
    private List<GameObject> nails = new List<GameObject>();

    /// <summary>
    /// Set by Special_Continue3 and not cleared in this class. While it is set, later arrow-style
    /// and ChangeTop_gift skills keep the charged attack mode instead of resetting it to eNormal.
    /// Melee skills still reset it.
    /// </summary>
    bool bLockAttackMode;

    /// <summary>
    /// Runs initCurrentList again after checkTarget. That second call does nothing once
    /// skillRandomMix is set, because checkTarget's resetSkill has already initialised the pool.
    /// </summary>
    public void check()
    {
        checkTarget();
        initCurrentList();
    }

    void Start()
    {
    }

    public void checkTarget()
    {
        // The components must sit on the same GameObject, and a child named box_eat with an
        // EatController must exist, or the Find chain throws.
        m_playerEvent = GetComponent<PlayerEvent>();
        m_arrowEvent = GetComponent<ArrowEvent>();
        m_eatCtrl = transform.Find("box_eat").GetComponent<EatController>();
        m_hpCtrl = GetComponent<HPController>();
        // Initialises the pool on first use and copies it into the show list, so draws work right
        // after setup.
        resetSkill();
    }

    public void updateLevel(int _level)
    {
        // Rescales only when the level actually changes.
        if (level != _level)
        {
            level = _level;
            // Scale grows by 5% per level above 1 and is capped at 1.7. Level 5 gives 1.2, level
            // 15 gives exactly 1.7, and level 30 would give 2.45, which is clamped to 1.7.
            float value = (level - 1) * 0.05f + 1;
            if (value > 1.7f)
            {
                value = 1.7f;
            }
            if (!m_playerEvent)
            {
                m_playerEvent = GetComponent<PlayerEvent>();
            }

            m_playerEvent.setPlayerScale(value);
        }
    }

    /// <summary>
    /// Replays skills from a server dictionary keyed by ELearnSkillType, learning only the entries
    /// beyond what the local lists already hold.
    /// </summary>
    public void checkNewSkill(Dictionary<int, List<int>> skillDic)
    {
        // Null or empty input changes nothing, including the monster distance below.
        if (skillDic == null || skillDic.Count <= 0)
        {
            return;
        }

        foreach (KeyValuePair<int, List<int>> item in skillDic)
        {
            List<int> list = item.Value;
            // Entries before the local list's count count as already applied. With 3 local level
            // skills and a server list of 5, only list[3] and list[4] are learned.
            if (item.Key == (int)ELearnSkillType.eLevel)
            {
                for (int i = m_learnSkillList.Count; i < list.Count; i++)
                {
                    int skillIndex = list[i];
                    // isServer true keeps these server-sent skills from being written into
                    // TempNetData for upload.
                    switchSkillType(skillIndex, (ELearnSkillType)item.Key, true);
                }
            }
            else
            {
                // Every non-eLevel key uses the skin list count as its offset.
                for (int i = m_skinSkillList.Count; i < list.Count; i++)
                {
                    int skillIndex = list[i];
                    switchSkillType(skillIndex, (ELearnSkillType)item.Key, true);
                }
            }

        }

        // Monsters get a fixed distance after any new skills. switchSkillType rewrites distance
        // through updateBaseAttributes, so this assignment has to follow the loop.
        if (m_playerEvent.isMonster)
        {
            m_playerEvent.distance = 8.0f;
        }
    }

    public bool isMonsterHaveRebuild(Dictionary<int, List<int>> skillDic)
    {
        // Only monsters that already hold skills are checked; players and monsters with no skills
        // return false.
        if (!m_playerEvent.isMonster)
        {
            return false;
        }

        if (m_currentSkillList.Count <= 0)
        {
            return false;
        }

        // Totals the ids across every source list and compares that total with the number of held
        // skills. Any mismatch destroys the enemy by its eid and returns true.
        int skillCount = 0;
        foreach (var item in skillDic)
        {
            List<int> list = item.Value;
            skillCount += list.Count;
        }

        if (m_currentSkillList.Count != skillCount)
        {
            Singleton<EnemyManager>.Instance.destoryEnemy(m_playerEvent.eid);
            return true;
        }

        return false;
    }

    void Update()
    {
    }

    void RefreshEffectBulletSkillID()
    {
        // Starts from 0, which remains when no learned skill matches.
        m_playerEvent.EffetBulletSkillID = 0;
        Dictionary<int, SkillData> allSkillDic = LoadSkill.getSkillDictionary("CSV/skill");
        //查找最新的子弹效果
        foreach(ESkillType key in m_allLearnList)
        {
            int skillID = (int)key;
            SkillData skilldata = null;
            // The scan runs in learn order and stops at the first skill whose CSV/skill entry has
            // a non-empty skillList, so the earliest such learned skill is used.
            if (allSkillDic.TryGetValue(skillID, out skilldata) && skilldata.skillList.Count > 0)
            {
                m_playerEvent.EffetBulletSkillID = skillID;
                break;
            }
        }
    }

    //主要用于玩家，怪物不上传
    public void switchSkillType(int index, ELearnSkillType type = ELearnSkillType.eLevel ,bool isServer = false)
    {
        // Indices outside 1..1151, or missing from the SkillManager template table, are ignored
        // before anything is recorded.
        if (index <= 0 || index >= 1152)
            return;
        if (!Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(index))
            return;
        // Only the local player's own picks made while online are queued for upload;
        // server-replayed skills (isServer) and the RandomAgain types are not.
        if (Singleton<GameValues>.Instance.OnNet && m_playerEvent.playerType == EPlayerType.ePlayer && getCanUpLoad((ESkillType)index) && !isServer)
        {
            JsonData JD = (JsonData)Singleton<SkillManager>.Instance.m_mySkill;
            // An array whose first element is -1 is emptied before this id is appended at
            // m_mySkill.Add below.
            if (JD.IsArray && (int)JD[0] == -1)
            {
                Singleton<SkillManager>.Instance.m_mySkill.Clear();
            }
            if (Debugger.ifLog)
            {
                Debugger.Log("[test] learnSkillId " + index + " " + (ESkillType)index + " " + type);
            }
            Singleton<TempNetData>.Instance.learnSkillId = index;
            Singleton<TempNetData>.Instance.learnSkillType = (int)type;
        }
        // RandomAgain types skip the learn lists, so they do not shift checkNewSkill's offsets and
        // never take part in the bullet-effect scan.
        if (getCanUpLoad((ESkillType)index))
        {
            if (type == ELearnSkillType.eLevel)
            {
                m_learnSkillList.Add((ESkillType)index);
            }
            else
            {
                // The first non-level skill for the local player initialises skin data before it
                // is recorded.
                if (m_skinSkillList.Count == 0 && m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    m_playerEvent.initSkinData();
                }
                m_skinSkillList.Add((ESkillType)index);
            }
            m_allLearnList.Add((ESkillType)index);
        }

        // Appended for every accepted index, including repeats and RandomAgain types.
        Singleton<SkillManager>.Instance.m_mySkill.Add(index);

        // A repeat of a held skill stops here. It is recorded in the lists above, but its effect,
        // the stat recalculation and the pool update do not run again.
        if (m_currentSkillList.ContainsKey(index))
        {
            return;
        }


        // Copies the template's fields into a fresh level-1 entry, so later changes to this entry
        // leave SkillManager.m_SkillList untouched.
        SkillData skillData = new SkillData();

        skillData.level = 1;
        skillData.maxLevel = Singleton<SkillManager>.Instance.m_SkillList[index].maxLevel;
        skillData.value1 = Singleton<SkillManager>.Instance.m_SkillList[index].value1;
        skillData.value2 = Singleton<SkillManager>.Instance.m_SkillList[index].value2;
        skillData.value3 = Singleton<SkillManager>.Instance.m_SkillList[index].value3;
        skillData.value4 = Singleton<SkillManager>.Instance.m_SkillList[index].value4;
        skillData.type = Singleton<SkillManager>.Instance.m_SkillList[index].type;
        skillData.icon = Singleton<SkillManager>.Instance.m_SkillList[index].icon;
        skillData.ModiArrowSpeed = Singleton<SkillManager>.Instance.m_SkillList[index].ModiArrowSpeed;
        skillData.ModiDefence = Singleton<SkillManager>.Instance.m_SkillList[index].ModiDefence;


        skillData.ModiDistance = Singleton<SkillManager>.Instance.m_SkillList[index].ModiDistance;
        skillData.ModiHit = Singleton<SkillManager>.Instance.m_SkillList[index].ModiHit;
        skillData.ModiHitInter = Singleton<SkillManager>.Instance.m_SkillList[index].ModiHitInter;
        skillData.ModiHP = Singleton<SkillManager>.Instance.m_SkillList[index].ModiHP;
        skillData.ModiSpeed = Singleton<SkillManager>.Instance.m_SkillList[index].ModiSpeed;
        skillData.rate = Singleton<SkillManager>.Instance.m_SkillList[index].rate;
        skillData.repel = Singleton<SkillManager>.Instance.m_SkillList[index].repel;
        skillData.arrowScale = Singleton<SkillManager>.Instance.m_SkillList[index].arrowScale;
        
        // Added before the switch so the cases can read their values through
        // m_currentSkillList[index].
        m_currentSkillList.Add(index, skillData);

        GameObject effect;
        // Each case applies a one-time effect. Most ability cases add value1 to a base stat, which
        // updateBaseAttributes then copies into the live stat. Cases with an empty body contribute
        // only through their Modi factors.
        switch (m_currentSkillList[index].type)
        {
            #region 技能效果类

            case ESkillType.Ability_AddMaxHp1:
            case ESkillType.Ability_AddMaxHp2:
            case ESkillType.Ability_AddMaxHp3:
            case ESkillType.Ability_AddMaxHp4:
            case ESkillType.Ability_AddMaxHp5:
                m_playerEvent.m_hpController.addMaxHP(m_currentSkillList[index].value1);
                break;
            case ESkillType.Ability_AddHit1:
            case ESkillType.Ability_AddHit2:
            case ESkillType.Ability_AddHit3:
            case ESkillType.Ability_AddHit4:
            case ESkillType.Ability_AddHit5:
            case ESkillType.New_Ability_AddHit5:
                m_playerEvent.baseHit += m_currentSkillList[index].value1;
                break;
            case ESkillType.Ability_AddDistance1:
            case ESkillType.Ability_AddDistance2:
            case ESkillType.Ability_AddDistance3:
            case ESkillType.New_Ability_AddDistance3:
                float distance = m_playerEvent.baseDistance;
                distance += m_currentSkillList[index].value1;
                m_playerEvent.baseDistance = distance;
                break;
            case ESkillType.Ability_AddDefence1:
            case ESkillType.Ability_AddDefence2:
            case ESkillType.Ability_AddDefence3:
                m_playerEvent.baseDefence += m_currentSkillList[index].value1;
                break;
            case ESkillType.Ability_HitInterval1:
            case ESkillType.Ability_HitInterval2:
            case ESkillType.Ability_HitInterval3:
                break;
            case ESkillType.Ability_ArrowSpeed1:
            case ESkillType.Ability_ArrowSpeed2:
            case ESkillType.Ability_ArrowSpeed3:
            case ESkillType.Ability_ArrowSpeed4:
            case ESkillType.Ability_ArrowSpeed5:
                m_playerEvent.baseHitSpeed += m_currentSkillList[index].value1;
                break;

            #endregion
            #region 特技道具
            case ESkillType.Special_ArrowThrough:
                m_playerEvent.arrowThroughWall = true;
                break;
            case ESkillType.Special_ReboundWall:
                // Sets the bounce count to 1 rather than adding to it.
                m_playerEvent.reboundCount = 1;
                break;
            case ESkillType.Special_StaticStealth:  // 原地隐身
                m_playerEvent.staticMiss = true;
                m_playerEvent.show(false);
                break;
            case ESkillType.Special_HPDouble:
            case ESkillType.New_Special_HPDouble:  // 恢复
                m_playerEvent.replyHP += m_currentSkillList[index].value1;
                break;
            case ESkillType.Special_ExpUp:
            case ESkillType.New_Special_ExpUp:  // 经验提升
                m_playerEvent.replyExp += m_currentSkillList[index].value1;
                break;
            case ESkillType.Special_HPLessHitAdd:
                break;
            case ESkillType.Special_Crit:
            case ESkillType.New_Special_Crit:  // 暴击
                m_playerEvent.critRate += m_currentSkillList[index].value1;
                break;
            case ESkillType.Special_ThroughSlow:
                m_playerEvent.setThroughWall();
                break;
            case ESkillType.Special_StaticDefenceUp:  // 原地防御提升
                // Any earlier shield effect is destroyed before the new one is stored, so only one
                // stays attached.
                GameObject effect_jingzhidun = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jingzhidun");
                effect_jingzhidun.transform.parent = m_playerEvent.m_bodyctrl.EffectMask.transform;
                effect_jingzhidun.transform.localPosition = new Vector3(0, 0, 0);
                effect_jingzhidun.transform.localRotation = Quaternion.Euler(0, 0, 0);
                effect_jingzhidun.transform.localScale = Vector3.one;
                if (m_playerEvent.staticdun)
                    Destroy(m_playerEvent.staticdun);
                m_playerEvent.staticdun = effect_jingzhidun;
                break;
            case ESkillType.Special_Vampire:  // 吸血鬼
                m_playerEvent.vampireRatio += m_currentSkillList[index].value1;
                break;
            case ESkillType.Special_ReboundHit:  // 反击恢复攻击力提升
                m_playerEvent.reboundHitRatio = m_currentSkillList[index].value1;
                effect = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/fanshang");
                effect.transform.parent = m_playerEvent.m_bodyctrl.EffectMask.transform;
                effect.transform.localPosition = Vector3.zero;
                effect.transform.localRotation = Quaternion.Euler(0, 0, 0);
                effect.transform.localScale = Vector3.one;
                // Hidden when the player is in grass and is not the local player.
                if (m_playerEvent.IsInGrass() && !m_playerEvent.IsSelf())
                {
                    m_playerEvent.SetRenderEnabled(effect.transform, false);
                }
                break;
            #endregion

            #region 箭的方向
            case ESkillType.Arrow_Forward:
            case ESkillType.Barrage_ForwardDouble:
            case ESkillType.Arrow_Forwardd1:
            case ESkillType.Arrow_Forwardd2:
            case ESkillType.Arrow_Forwardd3:
            case ESkillType.Arrow_Forwardd4:
            case ESkillType.Arrow_Forwardd5:
            case ESkillType.Arrow_Forwardd6:
                // Each counter increase is followed by updateArrow, so the arrow layout reflects
                // the new counts.
                m_arrowEvent.forwardCount += 1;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Arrow_Backward:
            case ESkillType.Arrow_Backward1:
            case ESkillType.Arrow_Backward2:
            case ESkillType.Arrow_Backward3:
            case ESkillType.Arrow_Backward4:
            case ESkillType.Arrow_Backward5:
            case ESkillType.New_Arrow_Backward5:
                m_arrowEvent.backwardCount += 1;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Arrow_Continue:
            case ESkillType.Arrow_Continue1:
            case ESkillType.Arrow_Continue2:
            case ESkillType.Arrow_Continue3:
                m_arrowEvent.continueCount += 1;
                break;
            case ESkillType.Arrow_Forward1:
            case ESkillType.Arrow_Forward45_2:
                // These two types raise both the forward1 and forward2 counters, unlike
                // Arrow_Forward2, which raises only forward2.
                m_arrowEvent.forward1Count += 1;
                m_arrowEvent.forward2Count += 1;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Arrow_Forward2:
                m_arrowEvent.forward2Count += 1;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Arrow_Up:
            case ESkillType.Arrow_Up1:
            case ESkillType.Arrow_Up2:
                // Up skills raise the down counter as well, giving a symmetric pair.
                m_arrowEvent.upCount += 1;
                m_arrowEvent.downCount += 1;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Arrow_Down:
                m_arrowEvent.downCount += 1;
                m_arrowEvent.updateArrow();
                break;
            #endregion
            #region 箭的样式
            case ESkillType.Change_LaserCannon://激光炮
            case ESkillType.Change_BigArrow:
            case ESkillType.Change_Track:
            case ESkillType.Change_Sputter:
            case ESkillType.Change_Radial:
            case ESkillType.Change_Boomerang:
            case ESkillType.Change_FireBall://火球
            case ESkillType.Change_Sickle:
            case ESkillType.Change_Shuriken://手里剑
            case ESkillType.Change_Wave:
            case ESkillType.Change_Dumbbell://哑铃
            case ESkillType.Change_BombCircle://圆形炸弹
            case ESkillType.Change_BombCross://十字形炸弹
            case ESkillType.Change_Cross:
            case ESkillType.Change_Javelin:
            case ESkillType.Change_Trap:
            case ESkillType.Change_Crescent:
            case ESkillType.Change_BlowArrow:
            case ESkillType.Change_ElectricBall:
            case ESkillType.Change_SnowBall:
            case ESkillType.Change_FireCracker:
            case ESkillType.Change_MonsterFireBall:
                // bLockAttackMode stops a newly learned arrow style from resetting the charged
                // mode set by Special_Continue3.
                if (!bLockAttackMode)
                {
                    m_arrowEvent.attackType = EAttackType.eNormal;
                }
                // Drops any other held weapon back into the pool before the new style is applied,
                // so only one style is held.
                removeChange1(m_currentSkillList[index].type);
                m_arrowEvent.changHandArrow(m_currentSkillList[index].type);
                m_arrowEvent.changeArrow();
                m_playerEvent.changeArrow(m_currentSkillList[index].type);
                m_playerEvent.checkAnimation();
                break;
            case ESkillType.Special_Sniper:
                if (m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    m_arrowEvent.bLearnSniper = true;
                }
                break;
            #endregion
            #region 宠物保护类技能
            case ESkillType.Get_Shield:
            case ESkillType.Get_Shield1:
                // Shield, bodyguard and pet spawns run only offline.
                if (!Singleton<GameValues>.Instance.OnNet)
                    m_playerEvent.getShield();
                break;
            case ESkillType.Get_Bodyguard:
            case ESkillType.Get_Bodyguard1:
            case ESkillType.Get_Bodyguard33:
                if (!Singleton<GameValues>.Instance.OnNet)
                    m_playerEvent.getShuriken();
                break;
            #endregion
            #region 效果类
            case ESkillType.Ability_Speed:
            case ESkillType.Ability_Speed2:
            case ESkillType.New_Ability_Speed2:
                // Only players gain move speed here; updateBaseAttributes then scales it and caps
                // it at 7.5.
                if (m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    m_playerEvent.moveSpeedBase += m_currentSkillList[index].value1;
                }
                break;
            #endregion
            #region 宠物类
            case ESkillType.Pet_DirectionSameBaby:
            case ESkillType.Pet_TrackBaby:
            case ESkillType.Pet_ObliqueBaby:
            case ESkillType.Pet_Shuriken:
            case ESkillType.Pet_LaserCannonBaby:
            case ESkillType.Pet_SickleBaby:
            case ESkillType.Pet_BoomerangBaby:
            case ESkillType.Pet_BombCircle:
                if (!Singleton<GameValues>.Instance.OnNet)
                    m_playerEvent.createBaby(m_currentSkillList[index].type);
                break;
            #endregion
            #region 对称类技能
            case ESkillType.Barrage_ForwardTribble:
                m_arrowEvent.forwardCount += 2;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Barrage_ForwardFour:
                m_arrowEvent.forwardCount += 3;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Barrage_BackwardOne:
                m_arrowEvent.backwardCount += 1;
                m_arrowEvent.updateArrow();
                break;

            case ESkillType.Barrage_Four:
                m_arrowEvent.fourDorection = true;
                break;
            case ESkillType.Barrage_Continue3:
                m_arrowEvent.continueCount += 2;
                m_arrowEvent.updateArrow();
                break;
            case ESkillType.Barrage_AutoArrow:
                m_arrowEvent.autoType = m_currentSkillList[index].type;
                // updateTimeInit is the base fire interval; updateBaseAttributes copies it into
                // updateTime and divides it by each held skill's ModiHitInter.
                m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
                break;
            case ESkillType.Barrage_AK47:
                m_arrowEvent.autoType = m_currentSkillList[index].type;
                m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
                break;
            case ESkillType.Barrage_Gatlin:
                m_arrowEvent.autoType = m_currentSkillList[index].type;
                m_arrowEvent.updateTimeInit = m_currentSkillList[index].value1;
                break;
            #endregion
            #region 轨迹
            case ESkillType.Trajectory_CurveSmall:
            case ESkillType.Trajectory_CurveBig:
            case ESkillType.Trajectory_Fold:
            case ESkillType.Trajectory_Around:
            case ESkillType.Trajectory_RightAngle:
            case ESkillType.Trajectory_Random:
                // A new trajectory displaces only CurveSmall, Fold and Around; other trajectory
                // types already held stay in the list.
                removeChange2(m_currentSkillList[index].type);
                m_arrowEvent.trajectory = m_currentSkillList[index].type;
                break;
            #endregion
            #region 大小
            case ESkillType.Scale_Big2Small:

                m_arrowEvent.scaleType = m_currentSkillList[index].type;
                m_playerEvent.baseHit += m_currentSkillList[index].value1;
                break;
            case ESkillType.Scale_Small2Big:
            case ESkillType.Scale_Random:
                m_arrowEvent.scaleType = m_currentSkillList[index].type;
                break;
            #endregion
            #region 和速度相关
            case ESkillType.Special_ADHD:
                break;
            case ESkillType.Special_Uppers:
                break;
            #endregion
            #region 毒液
            case ESkillType.Special_Skate:
                break;
            case ESkillType.Special_Nail:
                m_playerEvent.nail = true;
                break;
            #endregion
            #region 相关效果
            case ESkillType.Special_NoBurden:
                m_playerEvent.hitted *= m_currentSkillList[index].value1;
                break;
            #endregion
            #region 穿越类
            case ESkillType.Special_ThroughBlankG:
                m_playerEvent.setThroughBlankG();
                break;
            #endregion
            #region 吸收类
            case ESkillType.Special_Magnet:
            case ESkillType.New_Special_Magnet:
                // Sets the eat area scale to value1 outright.
                m_eatCtrl.setScale(m_currentSkillList[index].value1);
                break;
            #endregion
            #region 刀类
            case ESkillType.Melee_Fire:
            case ESkillType.Melee_LightSaber:
            case ESkillType.Melee_Sickle:
            case ESkillType.Melee_GoldenCudgel:
                // Unlike the arrow styles, melee resets the attack mode to eNormal regardless of
                // bLockAttackMode.
                m_arrowEvent.attackType = EAttackType.eNormal;
                m_arrowEvent.changHandArrow(m_currentSkillList[index].type);
                // removeChange1 clears isMelee and meleeType when it drops another melee skill, so
                // the two assignments below must come after it.
                removeChange1(m_currentSkillList[index].type);
                m_arrowEvent.isMelee = true;
                m_arrowEvent.meleeType = m_currentSkillList[index].type;
                m_playerEvent.checkAnimation();
                break;
            #endregion
            #region 追踪类
            case ESkillType.Special_Hawkeye1:
            case ESkillType.Special_Hawkeye2:
                if (m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    // Expects the game camera's parent to carry a CameraManager.
                    Singleton<GameValues>.Instance.camera.transform.parent.GetComponent<CameraManager>().setSniper();
                }
                break;
            #endregion
            #region 视角类
            case ESkillType.Sight_Glass:
                m_arrowEvent.changeSightGlass();
                break;
            #endregion
            #region 强制事件
            case ESkillType.ArenaLow_BigArrow:
                break;
            case ESkillType.ArenaLow_Garment:
            case ESkillType.ArenaLow_Garment1:
                break;
            case ESkillType.ArenaLow_Medicine:
                m_hpCtrl.HPReplySlow();
                break;
            #endregion

            #region 区域赛技能
            case ESkillType.ArenaHeigh_LevelUpHPMax:
                m_playerEvent.leveluphpmax = true;
                break;
            case ESkillType.ArenaHeigh_MagicMushroom:
                m_playerEvent.setPlayerScale(m_playerEvent.playerCurrentScale);
                break;
            case ESkillType.ArenaHeigh_SmallMushroom:
                m_playerEvent.setPlayerScale(m_playerEvent.playerCurrentScale);
                break; 
            #endregion

            case ESkillType.Ability_CoinAdd:
                if (m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    Singleton<GameValues>.Instance.coinRatio = m_currentSkillList[index].value1;
                }
                break;
            case ESkillType.Ability_Armor:
                break;
            case ESkillType.Ability_Health:
                break;

            case ESkillType.Get_Nail:
                UpdateBodyNail();
                break;

            case ESkillType.Ability_AllUp:
            case ESkillType.New_Ability_AllUp:
                m_playerEvent.baseHit += m_currentSkillList[index].value1;
                m_playerEvent.baseDistance += m_currentSkillList[index].value2;
                break;

            case ESkillType.Change_BigLascon:  //大激光炮
                m_arrowEvent.attackType = EAttackType.eXuliAuto;
                removeChange1(m_currentSkillList[index].type);
                m_arrowEvent.changHandArrow(m_currentSkillList[index].type);
                m_arrowEvent.changeArrow();
                m_playerEvent.changeArrow(m_currentSkillList[index].type);
                break;
            case ESkillType.Change_Electric:  //电球
                m_arrowEvent.attackType = EAttackType.eXuliActive;
                removeChange1(m_currentSkillList[index].type);
                m_arrowEvent.changeArrow();
                m_playerEvent.changeArrow(m_currentSkillList[index].type);
                break;
            case ESkillType.Ability_AddDistance33:
                m_playerEvent.baseDistance += m_currentSkillList[index].value1;
                break;

            case ESkillType.Special_Challenge:

                m_playerEvent.chanllengeRatio = m_currentSkillList[index].value1;
                break;
            case ESkillType.Special_Continue3:
                // Locks the attack mode and sets continueCount to 3 outright, instead of adding to
                // earlier continue skills.
                bLockAttackMode = true;
                m_arrowEvent.attackType = EAttackType.eXuliActive;
                m_arrowEvent.continueCount = 3;
                m_arrowEvent.setXuliTime(m_currentSkillList[index].value1);
                break;
            case ESkillType.Dec_Throw:
            case ESkillType.Dec_Melee:
            case ESkillType.Dec_Trap:
                // The value is stored per type and replaces any earlier value for that type rather
                // than adding to it.
                ESkillType decType = (ESkillType) index;
                if (m_playerEvent.m_decList.ContainsKey(decType))
                {
                    m_playerEvent.m_decList[decType] = m_currentSkillList[index].value1;
                }
                else
                {
                    m_playerEvent.m_decList.Add(decType, m_currentSkillList[index].value1);
                }
                break;
            case ESkillType.Special_Coward:
            case ESkillType.New_Special_Coward:
                m_playerEvent.isCoward = true;
                break;
            case ESkillType.ChangeTop_gift:
                m_playerEvent.arrowTopType = m_currentSkillList[index].type;
                if (!bLockAttackMode)
                {
                    m_arrowEvent.attackType = EAttackType.eNormal;
                }
                m_arrowEvent.changHandArrow(m_currentSkillList[index].type);
                m_arrowEvent.changeArrow();
                m_playerEvent.changeArrow(m_currentSkillList[index].type);
                break;
            case ESkillType.Special_BlueHP:
                // value1 counts lines of blue HP, so a value1 of 2 sets 2 * PER_LINE_VALUE.
                m_playerEvent.m_hpController.SetBlueHP(m_currentSkillList[index].value1 * HPController.PER_LINE_VALUE);
                break;

            case ESkillType.Special_KillAddHP:
                m_playerEvent.killAddHP += m_currentSkillList[index].value1;
                break;

            case ESkillType.Attack_DragronDouble:
                m_arrowEvent.SetDragonAtkDouble(true);
                break;

            case ESkillType.Defense_TrapHarmNoDeath:
                break;

            case ESkillType.MinMap_BoxSkillShow:
                if(m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    Singleton<MiniMapManager>.Instance.IsShowBox = true;
                }
                break;
            default:
                break;
        }


        // Extra max HP from the template's ModiHP applies to every skill type, on top of whatever
        // its case did.
        if (m_currentSkillList[index].ModiHP != 0)
        {
            m_hpCtrl.addMaxHP(m_currentSkillList[index].ModiHP);
        }

        // Recomputes live stats from the base values and every held skill, then refreshes
        // distance, wall-piercing and the arrow layout.
        m_playerEvent.babyAutoShoot();

        updateBaseAttributes();
        m_playerEvent.updateRealDistance();
        m_playerEvent.updateArrowTypeThroughWall();
        m_arrowEvent.updateArrow();

        // Arrow scale compounds across skills: two skills with arrowScale 1.2 leave it at 1.44
        // times its starting value.
        m_playerEvent.arrowScale *= m_currentSkillList[index].arrowScale;

        // The pool may hold several copies of an id, so every copy is removed and the learned
        // skill is no longer offered.
        while (m_currentSkill.Contains(index))
        {
            m_currentSkill.Remove(index);
        }
        // Every id masked by any held skill then leaves the pool, and the show list is rebuilt
        // from the reduced pool.
        removeMaskSkills();

        resetSkill();
        // Runs last so the bullet effect reflects m_allLearnList after this skill was recorded.
        RefreshEffectBulletSkillID();
    }

    public void UpdateBodyNail()
    {
        // Earlier nails are destroyed first so repeated calls do not stack rings.
        if (nails.Count > 0)
        {
            foreach (var item in nails)
            {
                Destroy(item);
            }
        }

        // Eight offsets at 45-degree steps on a ring of 0.6 times the player scale; 0.7
        // approximates the diagonal unit components, so all eight sit about the same distance out.
        // At scale 1.2 the front nail lands at (0, -0.3, 0.72) once the downward shift below is
        // added.
        float scale = m_playerEvent.playerCurrentScale;
        Vector3[] offset = new Vector3[] 
        {
            new Vector3(0, 0, 1) * 0.6f * scale,
            new Vector3(0.7f, 0, 0.7f) * 0.6f * scale,
            new Vector3(1, 0, 0) * 0.6f * scale,
            new Vector3(0.7f, 0, -0.7f) * 0.6f * scale,
            new Vector3(0, 0, -1) * 0.6f * scale,
            new Vector3(-0.7f, 0, -0.7f) * 0.6f * scale,
            new Vector3(-1, 0, 0) * 0.6f * scale,
            new Vector3(-0.7f, 0, 0.7f) * 0.6f * scale
        };

        // Nails are parented under the child named baby so they move with the player.
        Transform box = m_playerEvent.transform.Find("baby");
        for (int i = 0; i < offset.Length; ++i)
        {
            GameObject nail = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_dingzi");
            ArrowController app = nail.GetComponent<ArrowController>();
            app.setPlayer(m_playerEvent.transform, false);
            nail.transform.parent = box.transform;
            nail.transform.localPosition = offset[i] + new Vector3(0, -0.3f, 0);
            nail.transform.localRotation = Quaternion.Euler(0, 0, 0);
            nail.transform.localScale = Vector3.one * 2.5f * scale;
            // Flagged to survive hits and walls, so the ring lasts until the next rebuild.
            app.m_destroy = false;
            app.m_wallDestroy = false;
            app.hit = 0;
            // Damage starts at 0 and gains value1 of held skill key 123, if that key is present.
            if (m_currentSkillList.ContainsKey(123))
            {
                app.hit += m_currentSkillList[123].value1;
            }

            app.setArrowType(ESkillType.Change_Radial);
            BoxCollider collider = nail.GetComponent<BoxCollider>();
            // The collider's y and z sizes are swapped, and the Rigidbody is removed so physics
            // does not move the nail away from its parent.
            collider.size = new Vector3(collider.size.x, collider.size.z, collider.size.y);
            Destroy(nail.GetComponent<Rigidbody>());

            nails.Add(nail);
        }
    }

    bool getCanUpLoad(ESkillType type)
    {
        // Only the five RandomAgain types are excluded; they are not recorded in the learn lists,
        // not uploaded and not returned by getMonsterV1.
        if (type == ESkillType.Special_RandomAgain1 || type == ESkillType.Special_RandomAgain2
            || type == ESkillType.Special_RandomAgain3 || type == ESkillType.Special_RandomAgain4
            || type == ESkillType.Special_RandomAgain5)
        {
            return false;
        }
        return true;
    }
    #region

    void updateArenaMaxHP()
    {
        // Keeps the highest max HP seen per arena type, separately for online and offline play,
        // and saves only when a new record is set. A stored 300 and a current 320 store 320.
        if (Singleton<GameValues>.Instance.OnNet
            && Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPonline < (int)m_hpCtrl.MaxHP)
        {
            Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPonline = (int)m_hpCtrl.MaxHP;
            Singleton<UserDataManager>.Instance.SaveArenaData();
        }
        if (!Singleton<GameValues>.Instance.OnNet
            && Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPoffline < (int)m_hpCtrl.MaxHP)
        {
            Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxHPoffline = (int)m_hpCtrl.MaxHP;
            Singleton<UserDataManager>.Instance.SaveArenaData();
        }
    }

    void removeChange1(ESkillType _type)
    {
        // Each listed weapon other than _type is dropped from the held skills and returned to the
        // pool. Types not listed, such as Change_Wave or Change_BigArrow, are not dropped here.
        removeOldAndCanRerandom(_type, ESkillType.Change_BombCircle);
        removeOldAndCanRerandom(_type, ESkillType.Change_BombCross);
        removeOldAndCanRerandom(_type, ESkillType.Change_Boomerang);
        removeOldAndCanRerandom(_type, ESkillType.Change_Cross);
        removeOldAndCanRerandom(_type, ESkillType.Change_Dumbbell);
        removeOldAndCanRerandom(_type, ESkillType.Change_FireBall);
        removeOldAndCanRerandom(_type, ESkillType.Change_LaserCannon);
        removeOldAndCanRerandom(_type, ESkillType.Change_BigLascon);
        removeOldAndCanRerandom(_type, ESkillType.Change_Radial);
        removeOldAndCanRerandom(_type, ESkillType.Change_Shuriken);
        removeOldAndCanRerandom(_type, ESkillType.Change_Sickle);
        removeOldAndCanRerandom(_type, ESkillType.Special_Sniper);
        removeOldAndCanRerandom(_type, ESkillType.Change_Track);

        removeOldAndCanRerandom(_type, ESkillType.Change_Javelin);
        removeOldAndCanRerandom(_type, ESkillType.Change_Trap);
        removeOldAndCanRerandom(_type, ESkillType.Change_Crescent);
        removeOldAndCanRerandom(_type, ESkillType.Change_BlowArrow);
        removeOldAndCanRerandom(_type, ESkillType.Change_ElectricBall);
        removeOldAndCanRerandom(_type, ESkillType.Change_SnowBall);
        removeOldAndCanRerandom(_type, ESkillType.Change_FireCracker);



        // Melee weapons are cleared the same way, which also resets the melee flags.
        removeChangeMelee(_type);
    }

    void removeChangeMelee(ESkillType _type)
    {
        // Each of the three melee types other than _type is dropped if held; Melee_Fire is not
        // part of this set.
        if (_type != ESkillType.Melee_LightSaber
            && m_currentSkillList.ContainsKey((int)ESkillType.Melee_LightSaber))
        {
            m_currentSkillList.Remove((int)ESkillType.Melee_LightSaber);
            m_arrowEvent.isMelee = false;
            m_arrowEvent.meleeType = ESkillType.TYPE_END;
            addToRandom(ESkillType.Melee_LightSaber);
        }
        if (_type != ESkillType.Melee_Sickle
            && m_currentSkillList.ContainsKey((int)ESkillType.Melee_Sickle))
        {
            m_currentSkillList.Remove((int)ESkillType.Melee_Sickle);
            m_arrowEvent.isMelee = false;
            m_arrowEvent.meleeType = ESkillType.TYPE_END;
            addToRandom(ESkillType.Melee_Sickle);
        }
        if (_type != ESkillType.Melee_GoldenCudgel
             && m_currentSkillList.ContainsKey((int)ESkillType.Melee_GoldenCudgel))
        {
            m_currentSkillList.Remove((int)ESkillType.Melee_GoldenCudgel);
            m_arrowEvent.isMelee = false;
            m_arrowEvent.meleeType = ESkillType.TYPE_END;
            addToRandom(ESkillType.Melee_GoldenCudgel);
        }
    }

    void removeChange2(ESkillType _type)
    {
        removeOldAndCanRerandom(_type, ESkillType.Trajectory_CurveSmall);
        removeOldAndCanRerandom(_type, ESkillType.Trajectory_Fold);
        removeOldAndCanRerandom(_type, ESkillType.Trajectory_Around);
    }

    void removeOldAndCanRerandom(ESkillType _type, ESkillType _remove)
    {
        // Nothing happens when the removal candidate is the type being learned or is not held.
        if (_type != _remove
            && m_currentSkillList.ContainsKey((int)_remove))
        {
            m_currentSkillList.Remove((int)_remove);
            addToRandom(_remove);
        }
    }

    void addToRandom(ESkillType _remove)
    {
        // Re-adds the id once for each time it appears in the current weight group, so an id
        // listed twice returns with weight two; an id outside the group is not re-added.
        int[] array = Singleton<SkillManager>.Instance.m_skillWeight[skillRandomMix].ToArray();
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] == (int)_remove)
            {
                m_currentSkill.Add((int)_remove);
            }
        }
    }

    void removeMaskSkills()
    {
        // Uses each held entry's stored type as the mask key.
        foreach (KeyValuePair<int, SkillData> i in m_currentSkillList)
        {
            removeMaskSkillByIndex((int)i.Value.type);
        }
    }

    void removeMaskSkillByIndex(int index)
    {
        // Skills without a mask entry remove nothing.
        if (!Singleton<SkillManager>.Instance.m_SkillMask.ContainsKey(index))
        {
            return;
        }
        List<int> list = Singleton<SkillManager>.Instance.m_SkillMask[index];
        foreach (int i in list)
        {
            while (m_currentSkill.Contains(i))
            {
                m_currentSkill.Remove(i);
            }
        }
    }

    /// <summary>
    /// Fills the 9 offer slots in order. Slots 2, 5 and 8 are the ones reported for the local
    /// player. If slots 2 and 5 both hold weapons, slot 8 is redrawn until it is not a weapon,
    /// when the shown pool still has such a skill.
    /// </summary>
    public void random9()
    {
        // The show list is refilled from the pool and all nine slots are cleared, so each round
        // draws every slot fresh.
        m_ran9Index = 0;
        ResetCurrentSkillShow();
        resetRan9();

        for (int i = 0; i < m_ran9.Length; i++)
        {
            if (m_ran9[i] == -1)
            {
                // Slot 8 is redrawn only when slots 2 and 5 are both weapons and the show list
                // still holds a non-weapon with a template; hasNonWeaponShow ensures the retry
                // loop has an id it can stop on.
                if (i == 8)
                {
                    if (isWeapon(m_ran9[2]) && isWeapon(m_ran9[5]) && hasNonWeaponShow())
                    {
                        // This pick reads the show list without removing the id or its temp-mask
                        // partners, unlike getRandomV1.
                        int index = UnityEngine.Random.Range(0, m_currentSkillShow.Count);
                        int num = m_currentSkillShow[index];
                        while (isWeapon(num) || !Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(num))
                        {
                            index = UnityEngine.Random.Range(0, m_currentSkillShow.Count);
                            num = m_currentSkillShow[index];
                        }
                        m_ran9[i] = num;
                    }
                    else
                    {
                        m_ran9[i] = getRandomV1();
                    }
                }
                else
                {
                    m_ran9[i] = getRandomV1();
                }


                // For the local player, each of slots 2, 5 and 8 is reported with the value drawn
                // for it.
                if(m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    if(i == 2 || i == 5 || i == 8)
                    {
                        LorvelixUtils.reportSkillOp(m_ran9[i], 1);
                    }
                }
            }
        }
        // During guide steps three and four, slots 2, 5 and 8 are overwritten with fixed ids for
        // guide levels 1 to 5; other guide levels keep the drawn values.
        if (Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepThird || Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth)
        {
            if (Singleton<LevelManager>.Instance.guideCurrentLevel == 1)
            {
                m_ran9[2] = 33;
                m_ran9[5] = 28;
                m_ran9[8] = 71;
            }
            else if (Singleton<LevelManager>.Instance.guideCurrentLevel == 2)
            {
                m_ran9[2] = 1;
                m_ran9[5] = 6;
                m_ran9[8] = 2;
            }
            else if (Singleton<LevelManager>.Instance.guideCurrentLevel == 3)
            {
                m_ran9[2] = 40;
                m_ran9[5] = 23;
                m_ran9[8] = 17;
            }
            else if (Singleton<LevelManager>.Instance.guideCurrentLevel == 4)
            {
                m_ran9[2] = 99;
                m_ran9[5] = 13;
                m_ran9[8] = 98;
            }
            else if (Singleton<LevelManager>.Instance.guideCurrentLevel == 5)
            {
                m_ran9[2] = 3;
                m_ran9[5] = 103;
                m_ran9[8] = 113;
            }
        }
    }

    public void resetSkill()
    {
        // After the first call initCurrentList does nothing, so this mostly rebuilds the show list
        // from the current pool.
        initCurrentList();
        ResetCurrentSkillShow();
    }

    void resetRan9()
    {
        for (int i = 0; i < m_ran9.Length; i++)
        {
            m_ran9[i] = -1;
        }
    }

    public int getRandomV1()
    {
        int index = 0;
        int key = 0;
        // If the show list is empty, the indexing throws, the exception is logged and 0 is
        // returned.
        try
        {
            // Picks uniformly by position, so an id with several copies is more likely: with [5,
            // 5, 9], 5 comes up two times in three. All copies are then removed, along with the
            // id's temp-mask partners.
            index = UnityEngine.Random.Range(0, m_currentSkillShow.Count);
            key = m_currentSkillShow[index];
            while (m_currentSkillShow.Contains(key))
            {
                m_currentSkillShow.Remove(key);
            }
            removeTempMask(key);
        }
        catch(Exception e)
        {
            UnityEngine.Debug.LogException(e);
        }

        return key;
    }

    int getRandomV2()
    {
        int indexv2 = UnityEngine.Random.Range(0, m_unsualList.Count);

        // Redraws until the unusual id is not already in any of the nine slots.
        bool bv2 = true;
        while (bv2)
        {
            bv2 = false;
            for (int i = 0; i < 9; i++)
            {
                if (m_ran9[i] == m_unsualList[indexv2])
                {
                    bv2 = true;
                }
            }
            if (bv2)
            {
                indexv2 = UnityEngine.Random.Range(0, m_unsualList.Count);
            }
        }
        return m_unsualList[indexv2];
    }

    public int getRandomV3()
    {
        // Uniform pick from the best list, with no duplicate check against the slots.
        int indexdivine = UnityEngine.Random.Range(0, m_bestList.Count);
        return m_bestList[indexdivine];
    }

    bool tryGetRandomV1IsWeapon()
    {
        // Peeks at one random show entry without removing it; the modulo leaves the index
        // unchanged.
        int valuev1 = UnityEngine.Random.Range(0, m_currentSkillShow.Count) % m_currentSkillShow.Count;

        int indexv1 = m_currentSkillShow[valuev1];

        if (isWeapon(indexv1))
        {
            return true;
        }
        return false;
    }

    bool isWeapon(int t)
    {
        // Weapons here include the arrow styles, the melee types, Barrage_Gatlin, Change_BigLascon
        // and Change_Electric. This set differs from isTrue, which also counts Special_Sniper and
        // Change_MonsterFireBall.
        bool ret = false;
        ESkillType key = (ESkillType)t;
        switch (key)
        {
            case ESkillType.Change_FireBall:
            case ESkillType.Change_Sickle:
            case ESkillType.Change_Shuriken:
            case ESkillType.Change_Wave:
            case ESkillType.Change_Dumbbell:
            case ESkillType.Change_BombCircle:
            case ESkillType.ChangeTop_gift:
            case ESkillType.Change_BombCross:
            case ESkillType.Change_RotateBall:
            case ESkillType.Change_LaserCannon:
            case ESkillType.Change_BigArrow:
            case ESkillType.Change_Track:
            case ESkillType.Change_Sputter:
            case ESkillType.Change_Radial:
            case ESkillType.Change_Boomerang:
            case ESkillType.Change_BlowArrow:
            case ESkillType.Change_ElectricBall:
            case ESkillType.Melee_GoldenCudgel:
            case ESkillType.Change_SnowBall:
            case ESkillType.Change_FireCracker:

            case ESkillType.Change_Cross:
            case ESkillType.Melee_Fire:
            case ESkillType.Melee_LightSaber:
            case ESkillType.Melee_Sickle:
            case ESkillType.Change_KiBlast:

            case ESkillType.Change_Thunder:

            case ESkillType.Change_Javelin:
            case ESkillType.Change_Trap:
            case ESkillType.Change_Crescent:


            case ESkillType.Barrage_Gatlin:
            case ESkillType.Change_BigLascon:
            case ESkillType.Change_Electric:
                ret = true;
                break;
            default:
                break;
        }



        return ret;
    }

    bool setIndexInRan9(int _skillIndex)
    {
        // Starts at a random slot and steps forward with wrap-around. With slots 7 and 8 taken and
        // a start of 7, it lands in slot 0. It gives up and returns false after 10 steps.
        int index = UnityEngine.Random.Range(0, m_ran9.Length);

        int t = 0;
        while (m_ran9[index] != -1)
        {
            index += 1;
            index %= m_ran9.Length;
            t++;
            if (t >= 10)
            {
                Debugger.Log("没有能放置的位置了!!!!!!!!!!!!!");
                return false;
            }
        }
        m_ran9[index] = _skillIndex;
        return true;
    }

    public int random(int _index)
    {
        // Returns -1 for a slot not filled this round.
        int m_rant = m_ran9[_index];
        return m_rant;
    }

    public int getRandomAISkillLow()
    {
        int value = 0;
        // One roll in [0, 1] decides the grade. Below 0.2 gives an unusual skill while
        // unusualCount is under UnusualMaxCount. Between 0.3 and 0.4 gives a best skill once level
        // exceeds 4 and bestCount is under BestMaxCount. Anything else gives a common one, so a
        // roll of 0.35 at level 3 falls through to a common draw.
        float AISkill = UnityEngine.Random.Range(0.0f, 1.0f);
        if (AISkill < 0.2f && unusualCount < UnusualMaxCount)  //默认2级
        {
            value = getRandomV2();
        }
        else if (AISkill > 0.3f && AISkill < 0.4f && level > 4 && bestCount < BestMaxCount)  //产生3级
        {
            value = getRandomV3();
        }
        else
        {
            value = getRandomV1();
        }
        // Because the slots are cleared, the next getRandomV2 call checks against empty slots
        // unless random9 refills them first.
        resetRan9();
        return value;
    }

    public int getRandomAISkillHeigh()
    {
        int value = 0;
        float AISkill = UnityEngine.Random.Range(0.0f, 1.0f);
        // Same as getRandomAISkillLow except that the unusual band widens to rolls below 0.3; a
        // roll of exactly 0.3 still gives a common skill.
        if (AISkill < 0.3f && unusualCount < UnusualMaxCount)  //默认2级
        {
            value = getRandomV2();
        }
        else if (AISkill > 0.3f && AISkill < 0.4f && level > 4 && bestCount < BestMaxCount)  //产生3级
        {
            value = getRandomV3();
        }
        else
        {
            value = getRandomV1();
        }
        resetRan9();
        return value;
    }

    public int getRandomAISkill()
    {
        // Common draw only; it removes the id from the show list and leaves the slots alone.
        return getRandomV1();
    }

    private bool hasNonWeaponShow()
    {
        // Matches the retry condition in random9: an id counts only if it is not a weapon and has
        // a template.
        foreach (int num in m_currentSkillShow)
        {
            if (!isWeapon(num) && Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(num))
                return true;
        }
        return false;
    }

    public int getMonsterV2()
    {
        // Uniform pick from the unusual list, with no duplicate or cap check.
        int indexv2 = UnityEngine.Random.Range(0, m_unsualList.Count);
        return m_unsualList[indexv2];
    }

    public int getMonsterV1()
    {
        // Picks from the full pool rather than the show list, removes nothing, and retries past
        // RandomAgain types.
        int index = UnityEngine.Random.Range(0, m_currentSkill.Count);
        while (!getCanUpLoad((ESkillType)m_currentSkill[index]))
        {
            index = UnityEngine.Random.Range(0, m_currentSkill.Count);
        }
        return m_currentSkill[index];
    }

    int randomMix()
    {
        List<int> list = new List<int>();
        // Loads the weight table for the current age if it is empty, then picks one group key
        // uniformly; with no groups, 1 is returned.
        if (Singleton<SkillManager>.Instance.m_skillWeight.Count == 0)
            Singleton<SkillManager>.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
        foreach (KeyValuePair<int, List<int>> item in Singleton<SkillManager>.Instance.m_skillWeight)
        {
            list.Add(item.Key);
        }

        if (list.Count == 0)
        {
            return 1;
        }

        int index = UnityEngine.Random.Range(0, list.Count) % list.Count;
        if (!Singleton<SkillManager>.Instance.m_skillWeight.ContainsKey(list[index]))
        {
            Singleton<SkillManager>.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
        }
        return list[index];
    }

    #endregion

    public void updateBaseAttributes()
    {
        if (!m_playerEvent)
        {
            m_playerEvent = GetComponent<PlayerEvent>();
        }
        // Live stats restart from the base values on every call, so the multipliers below never
        // compound across calls.
        m_playerEvent.hit = m_playerEvent.baseHit;
        m_playerEvent.distance = m_playerEvent.baseDistance;
        m_playerEvent.defence = m_playerEvent.baseDefence;
        m_playerEvent.hitInter = m_playerEvent.baseHitInter;
        m_playerEvent.hitSpeed = m_playerEvent.baseHitSpeed;
        m_playerEvent.hitted = PlayerEvent.hittedInit;
        m_playerEvent.repel = 1;

        // In the hot arena damage taken is scaled by 0.65, so a starting value of 1 becomes 0.65.
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            m_playerEvent.hitted *= 0.65f;
        }

        m_arrowEvent.updateTime = m_arrowEvent.updateTimeInit;
        if (m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            m_playerEvent.updateSpeed();
        }
        // Every held skill multiplies in its Modi factors. With baseHit 10 and two skills of
        // ModiHit 1.2 and 1.5, hit ends at 18. ModiHitInter divides both intervals, so a factor of
        // 2 halves them.
        foreach (KeyValuePair<int, SkillData> i in m_currentSkillList)
        {
            m_playerEvent.hit *= i.Value.ModiHit;
            m_playerEvent.distance *= i.Value.ModiDistance;
            m_playerEvent.defence *= i.Value.ModiDefence;
            m_playerEvent.hitInter /= i.Value.ModiHitInter;
            m_arrowEvent.updateTime /= i.Value.ModiHitInter;
            m_playerEvent.hitSpeed *= i.Value.ModiArrowSpeed;
            m_playerEvent.moveSpeed *= i.Value.ModiSpeed;

            // Holding Crescent or Trap zeroes repel, and later multiplications keep it at 0
            // whatever the dictionary order.
            if (i.Value.type == ESkillType.Change_Crescent || i.Value.type == ESkillType.Change_Trap)
                m_playerEvent.repel = 0;
            else
                m_playerEvent.repel *= i.Value.repel;
        }

        // For skill keys 151 and 1151, when held and current HP is at or below their value1, hit
        // is scaled by value3 and move speed by value2. The check is re-evaluated only when this
        // method runs.
        if (m_playerEvent.isCoward)
        {
            if (m_currentSkillList.ContainsKey(151) && m_hpCtrl.getHP() <= m_currentSkillList[151].value1)
            {
                m_playerEvent.hit *= m_currentSkillList[151].value3;
                m_playerEvent.moveSpeed *= m_currentSkillList[151].value2;
            }
            if (m_currentSkillList.ContainsKey(1151) && m_hpCtrl.getHP() <= m_currentSkillList[1151].value1)
            {
                m_playerEvent.hit *= m_currentSkillList[1151].value3;
                m_playerEvent.moveSpeed *= m_currentSkillList[1151].value2;
            }
        }

        //防御
        if (m_currentSkillList.ContainsKey(72))
        {
            // Each held key among 72, 502, 503 and 121 multiplies damage taken by its value1; two
            // of them held at 0.9 each leave hitted at 0.81 of its start.
            m_playerEvent.hitted *= m_currentSkillList[72].value1;
        }

        if (m_currentSkillList.ContainsKey(502))
        {
            m_playerEvent.hitted *= m_currentSkillList[502].value1;
        }

        if (m_currentSkillList.ContainsKey(503))
        {
            m_playerEvent.hitted *= m_currentSkillList[503].value1;
        }

        if (m_currentSkillList.ContainsKey(121))
        {
            m_playerEvent.hitted *= m_currentSkillList[121].value1;
        }

        // Move speed is capped at 7.5 after all multipliers, then copied into the local player's
        // joystick speed.
        if (m_playerEvent.moveSpeed > 7.5f)
            m_playerEvent.moveSpeed = 7.5f;

        if (m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * m_playerEvent.moveSpeed;
        }
    }

    bool isTrue(int key)
    {
        // Arrow-style set that includes Special_Sniper and Change_MonsterFireBall but no melee
        // types.
        ESkillType type = (ESkillType)key;
        switch (type)
        {
            case ESkillType.Change_RotateBall:
            case ESkillType.Change_LaserCannon:
            case ESkillType.Change_BigArrow:
            case ESkillType.Change_Track:
            case ESkillType.Change_Sputter:
            case ESkillType.Change_Radial:
            case ESkillType.Special_Sniper:
            case ESkillType.Change_Boomerang:
            case ESkillType.Change_BlowArrow:
            case ESkillType.Change_ElectricBall:
            case ESkillType.Change_SnowBall:
            case ESkillType.Change_FireCracker:
            case ESkillType.Change_FireBall:
            case ESkillType.Change_Sickle:
            case ESkillType.Change_Shuriken:
            case ESkillType.Change_Wave:
            case ESkillType.Change_Dumbbell:
            case ESkillType.Change_BombCircle:
            case ESkillType.Change_BombCross:

            case ESkillType.Change_Trap:
            case ESkillType.Change_Crescent:
            case ESkillType.Change_Javelin:
            case ESkillType.Change_MonsterFireBall:

                return true;
            default:
                return false;
        }
    }
    void initCurrentList()
    {
        // Builds the pool once per instance: picks a weight group, loads the table if needed,
        // copies the group's ids and loads the unusual and best lists.
        if (skillRandomMix == -1)
        {
            skillRandomMix = randomMix();
            if (Singleton<SkillManager>.Instance.m_skillWeight.Count == 0)
                Singleton<SkillManager>.Instance.m_skillWeight = LoadSkill.getSkillWeight(Singleton<AgeManager>.Instance.getSkillWeightPath());
            foreach (var item in Singleton<SkillManager>.Instance.m_skillWeight[skillRandomMix])
            {
                m_currentSkill.Add(item);
            }
            m_unsualList = LoadSkill.getUnusualSkill();
            m_bestList = LoadSkill.getBestSkill();
        }
    }

    void removeTempMask(int index)
    {
        // Ids masked by the drawn one leave only the show list, so they return when the show list
        // is next rebuilt from the pool.
        if (Singleton<SkillManager>.Instance.m_tempMaskList.ContainsKey(index))
        {
            List<int> list = Singleton<SkillManager>.Instance.m_tempMaskList[index];
            for (int i = 0; i < list.Count; i++)
            {
                int key = list[i];
                while (m_currentSkillShow.Contains(key))
                {
                    m_currentSkillShow.Remove(key);
                }
            }
        }
    }

    public void ResetCurrentSkillShow()
    {
        // Replaces the show list with a copy of the pool, duplicates included.
        m_currentSkillShow.Clear();
        for (int i = 0; i < m_currentSkill.Count; i++)
        {
            m_currentSkillShow.Add(m_currentSkill[i]);
        }
    }
}
