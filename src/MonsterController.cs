/*
 * Runs one monster's behaviour each frame by its EMonsterType: standing and shooting, chasing the
 * player with a leash back to its spawn point, or wandering at random inside the map. check must
 * run first to cache PlayerEvent, ArrowEvent, SkillController and the "pp" model child.
 * setMonsterData then applies a MonsterData row and rescales the model and colliders, and
 * updateStartPosition sets the spawn point that range is measured from. Stand-shoot and pursuit
 * monsters stay idle until setAttacked, and random movers wander but neither aim nor shoot before
 * it. Every shot goes through shoot, which hands arrow creation to ArrowEvent and plays the attack
 * animation.
 */
using UnityEngine;
using System.Collections;
public class MonsterController : MonoBehaviour {
	private PlayerEvent m_playerEvent;
    private SkillController m_skillCtrl;
	private ArrowEvent m_arrowEvent;

    /// <summary>
    /// The player's transform, filled lazily from GameValues.player.
    /// </summary>
    private Transform target;

    /// <summary>
    /// Model child that is turned to face the target or the move direction; this class only
    /// translates or repositions the root.
    /// </summary>
    private Transform pp;
    private EMonsterType type = EMonsterType.eStandShoot;
	private int exp;
	private float normalPoint;
	private float unusualPoint;
	private float scale;

    /// <summary>
    /// Copied into PlayerEvent.distance by setMonsterData.
    /// </summary>
    private float distance = 8f;

    //追踪怪可以发射箭矢的时间间隔
	private float findUpdateTime = 1.5f;

    private float findCurrentTime = 0f;
    private float currentTime = 0f;

    /// <summary>
    /// Yaw as Euler angles, computed as 270 minus the angle from Utils.getAngle.
    /// </summary>
    private Vector3 nextRota;

	/// <summary>
	/// Ground-plane distance within which a stand-shoot monster fires.
	/// </summary>
	private float findDistance = 7f;
	private float updateTime = 2f;
	/// <summary>
	/// Serves both as the aggro radius around the monster and as the leash radius around
	/// startPosition; replaced by data.range.
	/// </summary>
	private float range = 6f;

    private float HPStartY;
    private float nameStartY;
    private float ppStartY;

    private bool isAttacking = false;

    /// <summary>
    /// 是否被攻击
    /// </summary>
    private bool isAttacked;

    [SerializeField]
    private Vector3 startPosition;

    /// <summary>
    /// Half-width in degrees of the random yaw jitter added in shoot.
    /// </summary>
    private float randomAngle = 20f;

    private EAnimationState aniState = EAnimationState.eStand;
    private EAnimationState oldAniState = EAnimationState.eStand;

    private Vector3 movePos = Vector3.zero;

    private float moveSpeed = 2.5f;

    /// <summary>
    /// 怪物行为状态
    /// 追踪玩家，返回出生地，待机，无动作（追踪完玩家回到出生地，可能会有个下一步动作，无动作=等下次玩家靠近）
    /// </summary>
    [SerializeField]
    private PursuitStatus pStatus = PursuitStatus.eStand;

    /// <summary>
    /// Seconds spent in eNone after returning home before the monster can aggro again.
    /// </summary>
    private float statusChangeTime = 2;

    private float statusCurrentTime;

    /// <summary>
    /// Distance still to walk in eBack, counted down by the actual displacement each frame.
    /// </summary>
    private float moveDistance;

    /// <summary>
    /// The pursuit cycle moves from eStand to ePursuit when the player comes within range, then to
    /// eBack when leashed, then to eNone on arrival, and back to eStand after statusChangeTime.
    /// </summary>
    private enum PursuitStatus
    {
        ePursuit,
        eBack,
        eStand,
        eNone
    };
    /// <summary>
    /// 随机移动
    /// </summary>
    private float random_moveInter = 0.7f;
    private float random_movetime = 0.5f;
    private float random_movex;
    private float random_movez;
    private float random_movecurrenttime;
    private float random_movespeed;
    private bool random_firstRota = true;

	public void check()
    {
		m_playerEvent = gameObject.GetComponent<PlayerEvent>();
		m_arrowEvent = gameObject.GetComponent<ArrowEvent>();
        m_skillCtrl = gameObject.GetComponent<SkillController>();
        pp = transform.Find("pp");
    }

    /// <summary>
    /// 被攻击后激活
    /// </summary>
    public void setAttacked()
    {
        isAttacked = true;
    }

    public void updateStartPosition()
    {
        startPosition = transform.position;
    }

	// Update is called once per frame
	void Update ()
    {
        // Dead monsters do nothing; m_playerEvent must already be cached by check.
        if(m_playerEvent.getIsDead())
        {
            return;
        }
        switch (type)
        {
            case EMonsterType.eStandShoot:
                update_standshoot();
                break;
            case EMonsterType.ePursuit:
                update_pursuit();
                break;
            case EMonsterType.eRandomMove:
                update_randommove();
                break;
        }
		
	}

	//读配置表数据赋给怪物变量
	public void setMonsterData(MonsterData data)
	{
		// type is set first because initPPY and the pursuit collider step below read it.
		type = data.type;

        if (data.skillType != 0)
        {
            m_skillCtrl.switchSkillType(data.skillType, ELearnSkillType.eLevel, false);
        }

        // Shoot types 2, 3 and 4 switch to skill ids 4, 3 and 62, while type 1 keeps the current
        // skill. When skillType is also set, this switch runs after that one.
        if (data.shootType == 1)//正常打箭
        {
		}
        else if (data.shootType == 2)//散弹
        {
            m_skillCtrl.switchSkillType(4, ELearnSkillType.eLevel, false);
		}
        else if (data.shootType == 3)//加速弓箭
        {
            m_skillCtrl.switchSkillType(3, ELearnSkillType.eLevel, false);
		}
        else if (data.shootType == 4)//自身加速2秒
        {
            m_skillCtrl.switchSkillType(62, ELearnSkillType.eLevel, false);
        }

		m_playerEvent.hit = data.hit;
		findUpdateTime = data.shootTime;
		m_playerEvent.hitSpeed = data.arrowspeed;
		exp = (int)data.exp;
		normalPoint = data.normalPoint;
		unusualPoint = data.unusualPoint;
		range = data.range;
		scale = data.scale;

        // initPPY must precede updateScale, which reads HPStartY and ppStartY.
        initPPY();
		updateScale();

		m_playerEvent.distance = distance;
		m_playerEvent.hitted = 0.5f;

        //追踪型怪物没有障碍物碰撞器
        if(type == EMonsterType.ePursuit)
        {
            // Only pursuit monsters lose their obstacle collider.
            transform.Find("box_obstacle").GetComponent<BoxCollider>().enabled = false;
        }

        // Gives the model a random starting facing.
        pp.localRotation = Quaternion.Euler(new Vector3(0, Random.Range(0f, 360f), 0));

    }

    void initPPY()
    {
        float extraScale = -1f;
        if (type == EMonsterType.ePursuit)
            extraScale = 0.6f;

        Transform hp = transform.Find("HP");
        // Adds extraScale + 1 to the local y, so pursuit monsters rise by 1.6 and all others by 0.
        // Calling initPPY again adds the offset again.
        hp.localPosition = new Vector3(hp.localPosition.x, hp.localPosition.y + extraScale - (-1), hp.localPosition.z);
        HPStartY = hp.localPosition.y;
        Transform name = transform.Find("name");
        name.localPosition = new Vector3(name.localPosition.x, name.localPosition.y + extraScale - (-1), name.localPosition.z);
        nameStartY = name.localPosition.y;

        ppStartY = pp.localPosition.y;
    }

	void updateScale(){
        if(pp != null)
        {
            pp.localScale = Vector3.one * scale;
            // Lowers the model by half the extra scale; scale 2 puts it 0.5 below ppStartY.
            pp.localPosition = new Vector3(pp.localPosition.x, ppStartY - (scale - 1) / 2, pp.localPosition.z);
        }
        
        Transform hp = transform.Find("HP");
        if (hp != null)
        {
            // Uses the ratio ArrowEvent holds at this point, since setScaleRatio(scale) runs
            // further down.
            hp.localPosition = new Vector3(hp.localPosition.x, HPStartY * m_arrowEvent.scaleRatio, hp.localPosition.z);
        }

        Transform name = transform.Find("name");
        if(name != null)
        {
            name.gameObject.SetActive(false);
        }
		

        m_arrowEvent.setScaleRatio(scale);

		BoxCollider bc = transform.GetComponent<BoxCollider>();//body
		// Collider sizes are multiplied rather than set, so each call compounds: scale 1.5 applied
		// twice gives 2.25 times the original.
		bc.size *= scale;

		BoxCollider bc1 = transform.Find("box_blankground").GetComponent<BoxCollider>();//blank ground
		bc1.size *= scale;

		BoxCollider bc2 = transform.Find("box_obstacle").GetComponent<BoxCollider>();//obstacle body

		bc2.size *= scale;

        m_arrowEvent.updateArrow();
	}

	public int getExp(){
		return exp;
	}
	public float getNormalPoint(){
		return normalPoint;
	}
	public float getUnusualPoint(){
		return unusualPoint;
	}

	public EMonsterType getMosterType(){
		return type;
	}
    //论地型怪物
	void update_standshoot()
    {
        // Faces the player every frame, but shoots only when findTarget reports the player in
        // reach and the shot timer has passed.
        if(!isAttacked)
        {
            return;
        }
        lookatPlayer();

        if (findTarget())
        {
            shoot();
        }

	}
	void update_pursuit()
    {
        if (!isAttacked)
        {
            return;
        }
        switch (pStatus)
        {
            case PursuitStatus.eNone:
                // Cool-down after returning home.
                if (Time.time - statusCurrentTime > statusChangeTime)
                {
                    pStatus = PursuitStatus.eStand;
                }
                break;
            case PursuitStatus.eStand:
                if (Singleton<GameValues>.Instance.player != null)
                {
                    target = Singleton<GameValues>.Instance.player.transform;
                }
                // Defaults to 100 so a missing player never triggers pursuit.
                float distance = 100;
                if (target != null)
                {
                    distance = Vector3.Distance(target.position, this.transform.position);
                }
                if (distance < range && target != null)
                {
                    pStatus = PursuitStatus.ePursuit;
                }
                break;
            case PursuitStatus.ePursuit:
                if (target == null)
                {
                    pStatus = PursuitStatus.eStand;
                }
                else
                {
                    float betweenDistance = Vector3.Distance(startPosition, transform.position);
                    // Once the monster is farther than range from spawn, it records that distance
                    // as the length of the walk home.
                    if (betweenDistance > range)
                    {
                        moveDistance = betweenDistance;
                        pStatus = PursuitStatus.eBack;
                    }
                    else
                    {
                        // Fires at most once per findUpdateTime while chasing.
                        if (betweenDistance <= range && Time.time - findCurrentTime > findUpdateTime)
                        {
                            findCurrentTime = Time.time;
                            shoot();
                        }
                        lookatPlayer();

                        float dx = target.position.x - base.transform.position.x;
                        float dz = target.position.z - base.transform.position.z;
                        float d = Mathf.Sqrt(dx * dx + dz * dz);
                        // Unit direction to the player on the ground plane.
                        Vector3 movedir = new Vector3(dx / d, 0, dz / d);

                        float currentDistance = 100;
                        if (target != null)
                        {
                            currentDistance = Vector3.Distance(target.position, this.transform.position);
                        }
                        // Stops closing in at 6 units but keeps aiming and shooting.
                        if (currentDistance > 6)
                        {
                            base.transform.Translate(movedir * Time.deltaTime * moveSpeed);
                        }
                    }

                }
                break;
             case PursuitStatus.eBack:
                if (target == null)
                {
                    pStatus = PursuitStatus.eStand;
                }
                else
                {
                    //设置返回地点的方向向量和角度朝向
                    if (movePos == Vector3.zero)
                    {
                        float dx = startPosition.x - base.transform.position.x;
                        float dz = startPosition.z - base.transform.position.z;
                        float d = Mathf.Sqrt(dx * dx + dz * dz);
                        movePos = new Vector3(dx / d, 0, dz / d);

                        float castAngle = Utils.getAngle(startPosition.x - transform.position.x, startPosition.z - transform.position.z);
                        Vector3 castRotation = new Vector3(0, 270 - castAngle, 0);

                        nextRota = castRotation;
                        if (pp != null)
                        {
                            pp.localRotation = Quaternion.Euler(nextRota);
                        }
                    }
                    //当不接近起始点时，移动，减少计算量
                    //本方向位置移动距离
                    float moveDis = Mathf.Sqrt(movePos.x * movePos.x + movePos.z * movePos.z) * Time.deltaTime * moveSpeed;
                    float betweenDistance = Vector3.Distance(startPosition, transform.position);
                    // Once under 0.5 units of walk remain, the monster stops, clears movePos for
                    // the next return and enters eNone. Example: leashed at 6.2 from spawn with
                    // the unit movePos and moveSpeed 2.5, it walks about 2.3 seconds.
                    if (moveDistance < 0.5f)
                    {
                        movePos = Vector3.zero;
                        statusCurrentTime = Time.time;
                        pStatus = PursuitStatus.eNone;
                    }
                    else
                    {
                        //计算水平位移
                        Vector3 vecOrigin = transform.position;
                        base.transform.Translate(movePos * Time.deltaTime * moveSpeed);
                        Vector3 vecDes = transform.position;

                        // Subtracts the distance actually covered this frame.
                        moveDistance -= Vector3.Distance(vecOrigin, vecDes);
                    }
                }
               break;
        }
	}

    void update_randommove()
    {
        if(target == null && Singleton<GameValues>.Instance.player != null)
        {
            target = Singleton<GameValues>.Instance.player.transform;
        }

        if(target != null && isAttacked)
        {
            float distance = Vector3.Distance(target.position, this.transform.position);
            // Random movers aim and shoot only after setAttacked, when the player is within range
            // and the shot timer has elapsed.
            if (distance < range && Time.time - findCurrentTime > findUpdateTime)
            {
                findCurrentTime = Time.time;
                shoot();
            }

            lookatPlayer();
        }
        
        // A new cycle starts once idle plus move time has passed. It draws idle 0.1 to 0.5 s, move
        // 0.1 to 0.4 s, speed 3 to 6, and a direction whose components each lie in -1 to 1 without
        // normalising, so travel speed varies with direction. Example: idle 0.3 and move 0.2 give
        // 0.3 s standing, then 0.2 s of travel.
        if (Time.time - random_movecurrenttime > random_movetime + random_moveInter)
        {
            random_movecurrenttime = Time.time;
            random_moveInter = Random.Range(0.1f, 0.5f);

            random_movetime = Random.Range(0.1f, 0.4f);

            random_movex = Random.Range(-1f, 1f) ;
            random_movez = Random.Range(-1f, 1f) ;

            random_movespeed = Random.Range(3f, 6f);

            random_firstRota = true;
        }
        else if(Time.time - random_movecurrenttime >= random_moveInter)
        {
            // Turns the model toward the move direction once per cycle, and only while not
            // attacked; attacked monsters face the player instead.
            if(random_firstRota && !isAttacked)
            {
                float castAngle = Utils.getAngle(random_movex, random_movez);
                Vector3 castRotation = new Vector3(0, 270 - castAngle, 0);

                nextRota = castRotation;
                if (pp != null)
                {
                    pp.localRotation = Quaternion.Euler(nextRota);
                }

                random_firstRota = false;
            }
            
            transform.Translate(new Vector3(random_movex, 0, random_movez) * Time.deltaTime * random_movespeed);
        }

        //在范围外时往回走
        if (Vector3.Distance(this.transform.position, startPosition) > range)
        {
            // Outside the leash the direction points back to spawn, and it holds until the next
            // cycle draws a new one.
            Vector3 backDir = new Vector3(startPosition.x - transform.position.x, 0, startPosition.z - transform.position.z).normalized;
            random_movex = backDir.x;
            random_movez = backDir.z;
        }

        //计算地图边界范围
        float mapSize = Singleton<MapRandomer>.Instance.mapSize / 2 - 0.5f * pp.transform.localScale.x / 2;
        //当角色在X横向到达地图边缘时
        if (this.transform.position.x < -mapSize || this.transform.position.x > mapSize)
        {
            // Bounces off an x edge by reversing x and redrawing z; the z edge below mirrors this.
            random_movex = -random_movex;
            random_movez = Random.Range(-1f, 1f);
        }
        //当角色在Z纵向到达地图边缘时
        if (this.transform.position.z < -mapSize || this.transform.position.z > mapSize)
        {
            random_movez = -random_movez;
            random_movex = Random.Range(-1f, 1f);
        }

        modifyPosition();
    }

    /// <summary>
    /// 修正怪物单位的位置
    /// </summary>
    private void modifyPosition()
    {
        // Clamps to the same bound as update_randommove and sets y to 1.0 whenever a clamp
        // applies.
        float mapWidth = Singleton<MapRandomer>.Instance.mapSize / 2 - 0.5f * pp.transform.localScale.x / 2;
        if (transform.position.x < - mapWidth)
        {
            transform.position = new Vector3(-mapWidth, 1.0f, transform.position.z);
        }
        else if (transform.localPosition.x > mapWidth)
        {
            transform.position = new Vector3(mapWidth, 1.0f, transform.position.z);
        }
        if (transform.position.z < -mapWidth)
        {
            transform.position = new Vector3(transform.position.x, 1.0f, -mapWidth);
        }
        else if (transform.localPosition.z > mapWidth)
        {
            transform.position = new Vector3(transform.position.x, 1.0f, mapWidth);
        }
    }

    //update the rota of monster
	void lookatPlayer(){
        if(target == null)
        { 
            return;
        }

        // Yaw is 270 minus the angle Utils.getAngle returns for the offset to the target.
        float castAngle = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
		Vector3 castRotation = new Vector3(0,270 - castAngle,0);

        nextRota = castRotation;
        if (pp != null)
        {
            pp.localRotation = Quaternion.Euler(nextRota);
        }
	}

    bool findTarget()
    {
        if(target == null && Singleton<GameValues>.Instance.player != null)
        { 
            target = Singleton<GameValues>.Instance.player.transform;
        }
        if(target == null)
            return false;
        // The timer restarts on every check, so the distance test runs at most once per
        // findUpdateTime even when the player is out of reach.
        if (Time.time - findCurrentTime > findUpdateTime)
        {
            findCurrentTime = Time.time;
            // Distance is measured on the ground plane against GameValues.player directly.
            Vector3 monsterPosition = new Vector3(transform.position.x, 0, transform.position.z);
            Vector3 playerPosition = new Vector3(Singleton<GameValues>.Instance.player.transform.position.x, 0, Singleton<GameValues>.Instance.player.transform.position.z);
            float distance = Vector3.Distance(monsterPosition, playerPosition);
            if (distance < findDistance)
            {
                float castAngle = Utils.getAngle (target.position.x - transform.position.x, target.position.z - transform.position.z);
                Vector3 castRotation = new Vector3(0,270 - castAngle,0);

                nextRota = castRotation;
                return true;
            }
        }
        return false;
    }

    void shoot()
    {
        currentTime = Time.time;
        // Adds a random yaw offset within plus or minus randomAngle degrees to nextRota.
        nextRota = new Vector3(nextRota.x, nextRota.y + Random.Range(-randomAngle, randomAngle), nextRota.z);
        createArrows(nextRota);
        // Started by name, so the coroutine method must keep the name shootAnimation.
        StartCoroutine("shootAnimation");
    }

    IEnumerator shootAnimation()
    {
        oldAniState = aniState;
        aniState = EAnimationState.eShoot;
        isAttacking = true;
        m_arrowEvent.playAttack();
        // Waits the length of the clip named attack, then restores the state saved before the
        // shot.
        float aniTime = m_playerEvent.getChar01().GetClip("attack").length;
        yield return new WaitForSeconds(aniTime);
        aniState = oldAniState;
        isAttacking = false;
    }
    private void createArrows(Vector3 rota)
    {
        // Both steps are handled by ArrowEvent.
        m_arrowEvent.onNetAttack();
        m_arrowEvent.uploadNetAttack();
    }
}
