/*
 * Runs a computer-controlled player. Offline, Start schedules a one-time setup that sets its
 * SkillController level, totalCount and skills from the real player's stats; online none runs.
 * Each frame Update refreshes the nearest target on a timer, shoots on another timer, turns the
 * child pp toward nextRota, wanders and clamps the position to the map. Skills come from
 * SkillController in an eLow arena, otherwise from a private copy of SkillManager's AI list that
 * shrinks as skills and their masked partners are taken. The shoot coroutine and statePatrol share
 * aniState, oldAniState and isAttacking so attack animations are not overridden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class AIController : MonoBehaviour
{
	//攻击次数信息
	private float interval = 0.5f;


	//攻击间隔时间
	[HeaderAttribute ("攻击间隔")]
	[SerializeField]
	private float updateTime = 1;
	/// <summary>
	/// Time.time of the last shot; shoot fires again only once more than updateTime has passed
	/// since it.
	/// </summary>
	private float currentTime = 0;
	private float moveCurrentTime;
	private float moveUpdateTime;
	private float x;
	private float y;

	//是否正在攻击
	private bool isAttacking = false;

	private Transform arrow1;

	private PlayerEvent m_playerEvent;
	private ArrowEvent m_arrowEvent;
	private SkillController m_skillController;

	/// <summary>
	/// Passed to changePlayerState on every statePatrol call that gets past its early return;
	/// nothing in this class reassigns it.
	/// </summary>
	private EDirectionState direction = EDirectionState.Left;

	private float ran1;
	private float ran2;
	private float ran3;

	private float escapeRan1;
	private float escapeRan2;

	private float escapeIndex;
	private Vector3 escapeDirection;

	//搜索的目标
	private Transform target;

	private EAIState state = EAIState.ePatrol;

	//搜索范围
	[SerializeField]
	[HeaderAttribute ("搜敌范围")]
	private float findDistance = 7;
	/// <summary>
	/// Time of the last target search; findUpdateTime is the gap between searches and stays 0 until
	/// the non-eLow setup sets it, so until then every frame searches.
	/// </summary>
	private float findCurrentTime = 0;
	private float findUpdateTime;

	//角度随机范围
	[SerializeField]
	[HeaderAttribute ("角度随机范围")]
	private float randomAngle = 0;


	//AI所在等级
	[SerializeField]
	[HeaderAttribute ("等级")]
	private int level = 0;

	/// <summary>
	/// Yaw target the pp child eases toward; it is kept between frames, so with no target the last
	/// aim holds.
	/// </summary>
	private Vector3 nextRota;

	private Transform pp;

	private int index1;


    /// <summary>
    /// Pool for the first picks at levels above 15 up to 25; each pick is removed from it, so picks
    /// within one setup never repeat.
    /// </summary>
    private List<int> randomSkillList = new List<int>()
    {
        26,
        25,
        17,
        122,
        14,
        602,
        130,
        13,
        99,
        37,
    };


	private EAIType aiType;

    //动画状态
    private EAnimationState aniState = EAnimationState.eStand;
    /// <summary>
    /// State to restore when shootAnimation finishes; statePatrol writes run or stand here while a
    /// shot is playing, so the latest one is restored.
    /// </summary>
    private EAnimationState oldAniState = EAnimationState.eStand;

    /// <summary>
    /// Private copy of SkillManager's AI skill list filled by check outside eLow arenas;
    /// removeMaskSkill shrinks it and getRandomSkillID draws from it.
    /// </summary>
    private List<int> skillList = new List<int>();

    /// <summary>
    /// Caches the sibling components and the yinying and pp children, and must run before anything
    /// uses them; setLevel, setLevel2 and Update call it when SkillController is missing. Copying
    /// into skillList leaves SkillManager's own list untouched when skills are removed later.
    /// </summary>
    public void check()
    {
        m_playerEvent = GetComponent<PlayerEvent>();
        m_arrowEvent = GetComponent<ArrowEvent>();
        m_skillController = GetComponent<SkillController>();

        arrow1 = this.transform.Find("yinying");
        pp = transform.Find("pp");
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            updateTime = m_arrowEvent.updateTime;
        }
        
        if (Singleton<AgeManager>.Instance.arenaType != EArenaType.eLow)
        {
            int count = Singleton<SkillManager>.Instance.m_AISkillList.Count;
            
            for (int i = 0; i < count; i++)
            {
                int value = Singleton<SkillManager>.Instance.m_AISkillList[i];
                skillList.Add(value);
            }
        }
    }

    /// <summary>
    /// Sets the AI type used to index the per-level tables; call it before the delayed setup runs
    /// or aiType keeps its default enum value.
    /// </summary>
    public void setType(EAIType type) {
        aiType = type;
    }

	//设置等级
	private void setLevel()
	{
        // Setup runs from Invoke, so components may not be cached yet; if check still finds no
        // SkillController, setup is skipped.
        if (m_skillController == null)
        {
            check();
        }
        if (m_skillController == null)
        {
            return;
        }
		//默认等级
		int CurrentLevel = 1;

		//当前真实玩家等级
		if (Singleton<GameValues>.Instance.m_skillController != null)
		{
			// The real player's SkillController level drives everything below; it defaults to 1
			// when the player has none.
			CurrentLevel = Singleton<GameValues>.Instance.m_skillController.level;
		}

        // eLow arena: fixed aim spread and interval, and level and totalCount come from simple
        // formulas instead of AIManager tables; findDistance and findUpdateTime keep their
        // previous values.
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eLow)
        {
            
            // This local hides the level field. Integer division steps it every 8 player levels:
            // player level 10 gives 10/8+1 = 2.
            int level = CurrentLevel / 8 + 1;
            randomAngle = 30f;
            updateTime = 1f;
            switch (aiType)
            {
            case EAIType.Heigh:

                // Integer Random.Range excludes its upper bound, so this is 5 or 6 times the step:
                // 10 or 12 when the step is 2, with totalCount then in 3000 to 4980.
                m_skillController.level = UnityEngine.Random.Range(5 , 7) * level;
                m_skillController.totalCount = UnityEngine.Random.Range(150, 250) * 10 * level;
                break;

            case EAIType.Middle:
                        m_skillController.level = UnityEngine.Random.Range(2, 4) * level;
                        m_skillController.totalCount = UnityEngine.Random.Range(100, 200) * 10 * level;
                break;

            case EAIType.Common:
                m_skillController.level = 1 * level;
                m_skillController.totalCount = UnityEngine.Random.Range(0, 10) * 10 * level ;
                break;
            }
        }
        else
        {
            
            //AI等级
            int AILevelMin = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].AIMinLevel[(int) aiType];
            int AILevelMax = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].AIMaxLevel[(int) aiType];

            // The upper bound is exclusive, so AILevelMax itself is never rolled unless it equals
            // AILevelMin, in which case the minimum is returned.
            m_skillController.level = UnityEngine.Random.Range(AILevelMin, AILevelMax);


            float bili1;

            // Weight on the third term of the Heigh totalCount formula: 0.8 up to player level 8,
            // 0.4 for 9 to 17, 1 above 17.
            if (CurrentLevel <= 8)
            {
                bili1 = 0.8f;
            }
            else if (CurrentLevel <= 17)
            {
                bili1 = 0.4f;
            }
            else
            {
                bili1 = 1f;
            }

            int totalCountPlayer = Singleton<GameValues>.Instance.m_skillController.totalCount;
            randomAngle = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].randomAngle[(int) aiType];
            // Hot arenas keep ArrowEvent's interval; other arenas use the table's per-type
            // shootTime.
            if(Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot){
                updateTime = m_arrowEvent.updateTime;
            }else{
                updateTime = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].shootTime[(int) aiType];    
            }
            
            findDistance = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].findDistance;
            // The search interval is jittered by up to 0.2 s either way per AI.
            findUpdateTime = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].findTime + UnityEngine.Random.Range(-0.2f, 0.2f);
            if (aiType == EAIType.Heigh)
            {
                // Example: player totalCount 1000, CurrentLevel 10 (bili1 0.4), rolls 0.6, 50, 0.3
                // and 537 give 600 + 500 + 120 = 1220, then 1757, which the rounding below turns
                // into 1750.
                m_skillController.totalCount = (int)(totalCountPlayer * UnityEngine.Random.Range(0.4f, 0.8f)
                    + CurrentLevel * UnityEngine.Random.Range(25, 100) + bili1 * totalCountPlayer * UnityEngine.Random.Range(0.2f, 0.5f))
                    + UnityEngine.Random.Range(200, 1000);
            }
            else if (aiType == EAIType.Middle)
            {
                m_skillController.totalCount = (int)(Singleton<GameValues>.Instance.m_skillController.totalCount* UnityEngine.Random.Range(0.4f, 0.8f)) + UnityEngine.Random.Range(100, 300);
            }
            else if ((int)aiType == 0)
            {
                // Applies only to the type whose integer value is 0: 10 to 50 percent of the
                // player's totalCount plus 50 to 199.
                m_skillController.totalCount = (int)(Singleton<GameValues>.Instance.m_skillController.totalCount * UnityEngine.Random.Range(0.1f, 0.5f)) + UnityEngine.Random.Range(50, 200);
            }
            // Integer divide then multiply rounds down to a multiple of 10, e.g. 1757 becomes
            // 1750.
            m_skillController.totalCount /= 10;
            m_skillController.totalCount *= 10;
        }

		level = m_skillController.level;

        int oldSkillNum = 0;
		// Levels 16 to 24 start with two picks from randomSkillList, 25 with skill 133 plus three,
		// and getRandomSkillID fills the rest, so the number of learn calls equals any positive
		// level.
		if (m_skillController.level > 15 && m_skillController.level < 25)
		{
            oldSkillNum = 2;
            for (int i = 0; i < oldSkillNum; i++)
			{
				// Each pool pick is removed from randomSkillList and, outside eLow, passed through
				// removeMaskSkill, so later random draws skip it and the skills it masks.
				int index = UnityEngine.Random.Range(0, randomSkillList.Count);
				int skillID = randomSkillList[index];
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                
                randomSkillList.Remove(skillID);

                removeMaskSkill(skillID);
			}
            //oldSkillNum already learn 2
			for (int i = 0; i < m_skillController.level - 2; i++)
			{
				int skillID = getRandomSkillID ();
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                
                removeMaskSkill(skillID);
            }
		}
		else if (m_skillController.level == 25)
		{
            oldSkillNum = 4;
            m_skillController.switchSkillType(133, ELearnSkillType.eLevel, false);
            
            removeMaskSkill(133);
			for (int i = 0; i <  3; i++)
			{
				int index = UnityEngine.Random.Range(0, randomSkillList.Count);
				int skillID = randomSkillList[index];
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                randomSkillList.Remove(skillID);
                removeMaskSkill(skillID);
			}
			//25等级同上
            for (int i = 0; i < m_skillController.level - 4; i++)
			{
				int skillID = getRandomSkillID ();
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                removeMaskSkill(skillID);
            }
		}
        else
        {
            // Levels up to 15 or above 25: every skill comes from getRandomSkillID.
            for (int i = 0; i < m_skillController.level - oldSkillNum; i++)
            {
                int skillID = getRandomSkillID();
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                removeMaskSkill(skillID);
            }
        }

        // Depends on the real player's level, not the AI's: at 25, hitted is scaled by 0.8 and hit
        // by 1.2 on this AI's PlayerEvent.
        if (CurrentLevel == 25)
        {
            float per = 0.8f;

            m_playerEvent.hitted = m_playerEvent.hitted * per;
            float per2 = 1.2f;
            m_playerEvent.hit = m_playerEvent.hit * per2;
        }

		// Size grows 5% per level above 1 and caps at 1.7 from level 15 up: level 10 gives 1.45.
		float scale = (m_skillController.level - 1) * 0.05f + 1;
        if (scale > 1.7f)
        {
            scale = 1.7f;
        }
        if (m_playerEvent != null)
        {
            m_playerEvent.setPlayerScale(scale);
        }
	}

    /// <summary>
    /// Same steps as the non-eLow branch of setLevel, but run for every arena type, so even eLow
    /// reads the AIManager tables; getRandomSkillID and removeMaskSkill still check the arena
    /// themselves. Start picks it over setLevel when getABTest returns 2.
    /// </summary>
    private void setLevel2()
    {
        if (m_skillController == null)
        {
            check();
        }
        if (m_skillController == null)
        {
            return;
        }
        //默认等级
        int CurrentLevel = 1;

        //当前真实玩家等级
        if (Singleton<GameValues>.Instance.m_skillController != null)
        {
            CurrentLevel = Singleton<GameValues>.Instance.m_skillController.level;
        }
        //AI等级
        int AILevelMin = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].AIMinLevel[(int)aiType];
        int AILevelMax = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].AIMaxLevel[(int)aiType];

        m_skillController.level = UnityEngine.Random.Range(AILevelMin, AILevelMax);


        float bili1;

        if (CurrentLevel <= 8)
        {
            bili1 = 0.8f;
        }
        else if (CurrentLevel <= 17)
        {
            bili1 = 0.4f;
        }
        else
        {
            bili1 = 1f;
        }

        int totalCountPlayer = Singleton<GameValues>.Instance.m_skillController.totalCount;
        randomAngle = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].randomAngle[(int)aiType];
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            updateTime = m_arrowEvent.updateTime;
        }
        else {
            updateTime = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].shootTime[(int)aiType];
        }

        findDistance = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].findDistance;
        findUpdateTime = Singleton<AIManager>.Instance.m_AIAttriList[CurrentLevel].findTime + UnityEngine.Random.Range(-0.2f, 0.2f);
        if (aiType == EAIType.Heigh)
        {
            m_skillController.totalCount = (int)(totalCountPlayer * UnityEngine.Random.Range(0.4f, 0.8f)
                + CurrentLevel * UnityEngine.Random.Range(25, 100) + bili1 * totalCountPlayer * UnityEngine.Random.Range(0.2f, 0.5f))
                + UnityEngine.Random.Range(200, 1000);
        }
        else if (aiType == EAIType.Middle)
        {
            m_skillController.totalCount = (int)(Singleton<GameValues>.Instance.m_skillController.totalCount * UnityEngine.Random.Range(0.4f, 0.8f)) + UnityEngine.Random.Range(100, 300);
        }
        else if ((int)aiType == 0)
        {
            m_skillController.totalCount = (int)(Singleton<GameValues>.Instance.m_skillController.totalCount * UnityEngine.Random.Range(0.1f, 0.5f)) + UnityEngine.Random.Range(50, 200);
        }
        m_skillController.totalCount /= 10;
        m_skillController.totalCount *= 10;

        level = m_skillController.level;

        int oldSkillNum = 0;
        if (m_skillController.level > 15 && m_skillController.level < 25)
        {
            oldSkillNum = 2;
            for (int i = 0; i < oldSkillNum; i++)
            {
                int index = UnityEngine.Random.Range(0, randomSkillList.Count);
                int skillID = randomSkillList[index];
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);

                randomSkillList.Remove(skillID);

                removeMaskSkill(skillID);
            }
            //oldSkillNum already learn 2
            for (int i = 0; i < m_skillController.level - 2; i++)
            {
                int skillID = getRandomSkillID();
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);

                removeMaskSkill(skillID);
            }
        }
        else if (m_skillController.level == 25)
        {
            oldSkillNum = 4;
            m_skillController.switchSkillType(133, ELearnSkillType.eLevel, false);

            removeMaskSkill(133);
            for (int i = 0; i < 3; i++)
            {
                int index = UnityEngine.Random.Range(0, randomSkillList.Count);
                int skillID = randomSkillList[index];
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                randomSkillList.Remove(skillID);
                removeMaskSkill(skillID);
            }
            //25等级同上
            for (int i = 0; i < m_skillController.level - 4; i++)
            {
                int skillID = getRandomSkillID();
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                removeMaskSkill(skillID);
            }
        }
        else
        {
            for (int i = 0; i < m_skillController.level - oldSkillNum; i++)
            {
                int skillID = getRandomSkillID();
                m_skillController.switchSkillType(skillID, ELearnSkillType.eLevel, false);
                removeMaskSkill(skillID);
            }
        }

        if (CurrentLevel == 25)
        {
            float per = 0.8f;

            m_playerEvent.hitted = m_playerEvent.hitted * per;
            float per2 = 1.2f;
            m_playerEvent.hit = m_playerEvent.hit * per2;
        }

        float scale = (m_skillController.level - 1) * 0.05f + 1;
        if (scale > 1.7f)
        {
            scale = 1.7f;
        }
        if (m_playerEvent != null)
        {
            m_playerEvent.setPlayerScale(scale);
        }
    }

    /// <summary>
    /// Outside eLow, drops the learned skill once from skillList and every copy of each skill
    /// listed for it in SkillManager's m_SkillMask, so getRandomSkillID cannot return them later.
    /// In eLow it does nothing because picks come from SkillController.
    /// </summary>
    private void removeMaskSkill(int skillid)
    {
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eLow) {
            return;
        }
        if (skillList.Contains(skillid))
        {
            skillList.Remove(skillid);
        }
        

        if (!Singleton<SkillManager>.Instance.m_SkillMask.ContainsKey(skillid))
        {
            return;
        }
        List<int> mask = Singleton<SkillManager>.Instance.m_SkillMask[skillid];

        foreach(var  m  in mask)
        {
            while (skillList.Contains(m))
            {
                skillList.Remove(m);
            }
        }

    }

    /// <summary>
    /// In eLow delegates to SkillController.getRandomV1; otherwise draws uniformly from skillList,
    /// which must still hold at least one entry.
    /// </summary>
    private int getRandomSkillID()
    {
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eLow) {
            return m_skillController.getRandomV1();
        }
        int index = UnityEngine.Random.Range(0, skillList.Count);
        return skillList[index];
    }


	/// <summary>
	/// Setup runs only offline and is deferred 0.2 s through Invoke, which calls the methods by
	/// name, so renaming setLevel or setLevel2 breaks it.
	/// </summary>
	private void Start()
	{

		if (!Singleton<GameValues>.Instance.OnNet)
		{
            if (Singleton<NativeDataManager>.Instance.getABTest() == 2)
            {
                this.Invoke("setLevel2", 0.2f);
            }
            else
            {
                this.Invoke("setLevel", 0.2f);
            }

		}
	}


	/// <summary>
	/// Exits early during the first game, without a player object, or when this AI is dead;
	/// otherwise search, shoot, turn, wander and clamp run in that order.
	/// </summary>
	private void Update()
	{
		if (Singleton<UserDataManager>.Instance.getIsFirstGame())
		{
			return;
		}

		if (!(bool)Singleton<GameValues>.Instance.player)
		{
			return;
		}

		// The bool cast uses Unity's object check, so a destroyed SkillController also triggers
		// check again.
		if (!(bool)m_skillController)
		{
			check();
		}

		if (m_playerEvent != null && m_playerEvent.getIsDead())
		{
			return;
		}

		if (findTarget())
		{
			shoot();
		}

		if (target != null)
		{
			float angle = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
			Vector3 rota = new Vector3(0, 270 - angle, 0);
			nextRota = rota;
		}

		Vector3 currentRota = m_arrowEvent.getCurrentRotation();
		//值域处理
		if (currentRota.y - nextRota.y >= 180)
		{
			currentRota = new Vector3(currentRota.x, currentRota.y - 360, currentRota.z);
		}
		if (currentRota.y - nextRota.y < -180)
		{
			nextRota = new Vector3(nextRota.x, nextRota.y - 360, nextRota.z);
		}
		// The Lerp factor grows with the remaining gap, so large turns start fast: a 90 degree gap
		// at 60 fps gives 7 × 1 × 0.0167 ≈ 0.117 per frame; Vector3.Lerp clamps it to 1.
		Vector3 rot = Vector3.Lerp(currentRota, nextRota, 7 * Mathf.Abs(currentRota.y - nextRota.y) / 90 * Time.deltaTime);

		if (pp != null)
		{
			pp.localRotation = Quaternion.Euler(rot);
		}

		statePatrol();

		modifyPosition();

        if (m_playerEvent != null && (int)m_playerEvent.playerType == 0)
        {
            Singleton<SkillManager>.Instance.SkillFirstClick(null);
        }
	}

	/// <summary>
	/// Keeps the AI inside the square map: with mapSize 20 the limit is 20/2 - 0.5 = 9.5 on both X
	/// and Z; Y is untouched.
	/// </summary>
	private void modifyPosition()
	{
		//根据地图大小调整位置
		float size = (Singleton<MapRandomer>.Instance.mapSize / 2) - 0.5f;
		if (transform.position.x < -size)
		{
			transform.position = new Vector3(-size, transform.position.y, transform.position.z);
		}
		else if (transform.position.x > size)
		{
			transform.position = new Vector3(size, transform.position.y, transform.position.z);
		}

		if (transform.position.z < -size)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, -size);
		}
		else if (transform.position.z > size)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, size);
		}
	}

	/// <summary>
	/// Searches at most once per findUpdateTime and caches the result in target; between searches
	/// it reports the cached target, which Unity's null check also treats as gone once destroyed.
	/// </summary>
	private bool findTarget()
	{
		if (Time.time - findCurrentTime < findUpdateTime)
		{
			return target != null;
		}
		findCurrentTime = Time.time;

		//AI搜索目标 TargetList
		float min_dis = 100;
		Vector3 tempPosition1;
		tempPosition1 = new Vector3(transform.position.x, 0, transform.position.z);

		target = null;
		List<GameObject> list = Singleton<AIManager>.Instance.getAllObjs(transform);
		for (int i = 0; i < list.Count; i++)
		{
			GameObject obj = list[i];
			if (obj == null)
				continue;

			if (obj.transform != transform)
			{
				Vector3 tempPosition2;
				tempPosition2 = new Vector3(obj.transform.position.x, 0, obj.transform.position.z);
				float dis = Vector3.Distance(tempPosition1, tempPosition2);
				if (min_dis > dis)
				{
					if (dis < findDistance)
					{
						min_dis = dis;
						target = obj.transform;
					}
				}
			}
		}

		return target != null;
	}

	/// <summary>
	/// Fires once per updateTime: adds a random spread of up to randomAngle either way to nextRota,
	/// fires for attack types 1 and 3 to 7, and starts the attack animation for any type.
	/// </summary>
	private void shoot()
	{
		//shoot
		if (Time.time - currentTime > updateTime)
		{
			currentTime = Time.time;

			nextRota = new Vector3(nextRota.x, nextRota.y + UnityEngine.Random.Range(-randomAngle, randomAngle), nextRota.z);

			int touchType = m_arrowEvent.getAttackType();

			if (touchType == 1 || touchType == 3 || touchType == 4 || touchType == 5 || touchType == 6 || touchType == 7)
			{
				createArrows(nextRota);
			}

			// Started by name, so the coroutine method must keep the name shootAnimation.
			StartCoroutine("shootAnimation");
		}
	}

	/// <summary>
	/// Marks the AI as attacking for the length of the model's attack clip, then restores the
	/// previous animation state; while it waits, statePatrol plays no run or stand animation.
	/// </summary>
	IEnumerator shootAnimation()
	{
        oldAniState = aniState;
        aniState = EAnimationState.eShoot;

		isAttacking = true;

		m_arrowEvent.playAttack ();

		float aniTime = m_playerEvent.getChar01().GetClip("attack").length;

        yield return new WaitForSeconds(aniTime);

        aniState = oldAniState;
        isAttacking = false;
	}


	/// <summary>
	/// Hands the shot to ArrowEvent: onNetAttack first, then uploadNetAttack.
	/// </summary>
	private void createArrows(Vector3 rota)
	{

        m_arrowEvent.onNetAttack ();
        m_arrowEvent.uploadNetAttack();
	}


	/// <summary>
	/// Random wander: each cycle picks a direction, a speed and a length, moves for most of it and
	/// stands for the last ran1 seconds. Does nothing without a PlayerEvent or while jumping.
	/// </summary>
	private void statePatrol()
	{
		if (m_playerEvent == null || m_playerEvent.isJump)
		{
			return;
		}

		if (Time.time - moveCurrentTime > moveUpdateTime)
		{
			moveCurrentTime = Time.time;

			float a = UnityEngine.Random.Range(0, 1f);
			// Cycle length is between a and 2a with a in 0..1, so up to 2 s: a = 0.6 can give 0.9
			// s, and with ran1 = 0.2 the AI moves 0.7 s and stands 0.2 s.
			moveUpdateTime = UnityEngine.Random.Range(a, a * 2);


			x = UnityEngine.Random.Range(-1f, 1f);
			y = UnityEngine.Random.Range(-1f, 1f);

			ran1 = UnityEngine.Random.Range(0, 0.3f);
			ran2 = UnityEngine.Random.Range(2, 5f);
		}
		else if (Time.time - moveCurrentTime < moveUpdateTime - ran1)
		{
			// Moving phase; the frame that starts a new cycle does not move.
			if (m_playerEvent != null)
			{
				m_playerEvent.setIsMoving(true);
			}
			transform.Translate(new Vector3(x, 0, y) * Time.deltaTime * ran2);

			//精灵方向切换
			if (!isAttacking) {
                if (aniState != EAnimationState.eShoot)
                {
                    if (m_playerEvent != null)
                    {
                        if (m_arrowEvent.handType == ESkillType.Change_Crescent)
                        {
                            m_playerEvent.play3DAnimation("knifeRun");
                        }
                        else if (m_arrowEvent.handType == ESkillType.Change_Javelin)
                        {
                            m_playerEvent.play3DAnimation("javelinRun");
                        }
                        else if (m_arrowEvent.handType == ESkillType.Change_Shuriken)
                        {
                            m_playerEvent.play3DAnimation("ShurikenRun");
                        }
                        else if (m_arrowEvent.handType == ESkillType.Change_LaserCannon)
                        {
                            m_playerEvent.play3DAnimation("GunRun");
                        }
                        else if (m_arrowEvent.handType == ESkillType.Change_BlowArrow)
                        {
                            m_playerEvent.play3DAnimation("DartRun");
                        }
                        else
                        {
                            m_playerEvent.play3DAnimation("run1");
                        }
                    }
                    aniState = EAnimationState.eRun;
                }
                else
                {
                    // A shot is still flagged, so only the state to return to is updated.
                    oldAniState = EAnimationState.eRun;
                }

            }
		}
		else
		{
			if (m_playerEvent != null)
			{
				m_playerEvent.setIsMoving(false);
			}
			//精灵方向切换
			if (!isAttacking) {
                if (aniState != EAnimationState.eShoot)
                {
                    if (m_playerEvent != null)
                    {
                        // Stand animation follows the attack type; types outside 1 to 7 play none,
                        // but aniState is still set to stand.
                        int type = m_arrowEvent.getAttackType();
                        if (type == 1)
                        {
                            m_playerEvent.play3DAnimation("stand1");
                        }
                        else if (type == 2)
                        {
                            m_playerEvent.play3DAnimation("stand3");
                        }
                        else if (type == 3)
                        {
                            m_playerEvent.play3DAnimation("knifeStand");
                        }
                        else if (type == 4)
                        {
                            m_playerEvent.play3DAnimation("javelinStand");
                        }
                        else if (type == 5)
                        {
                            m_playerEvent.play3DAnimation("ShurikenStand");
                        }
                        else if (type == 6)
                        {
                            m_playerEvent.play3DAnimation("GunStand");
                        }
                        else if (type == 7)
                        {
                            m_playerEvent.play3DAnimation("DartStand");
                        }
                    }

                    aniState = EAnimationState.eStand;
                }
                else
                {
                    oldAniState = EAnimationState.eStand;
                }
            }
		}

        if (m_playerEvent != null)
		{
			m_playerEvent.changePlayerState (direction);
		}
	}
}
