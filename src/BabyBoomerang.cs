/*
 * Companion that wanders inside a small square around its parent and, when triggered, throws
 * itself out along the owner's last move direction and flies back, damaging characters it touches.
 * Start reads reach, damage and interval from entry 47 of the skill list. Update (run only by the
 * local copy when online) drives the patrol, keeps the square bounds and, in auto mode, calls
 * shoot every frame; shoot only acts in the None or MoveEnd state. A throw is two chained
 * TweenPosition legs, out then back. Afterwards onFinish2 either returns to None or, in auto mode,
 * waits 0.5 seconds in Move before MoveEnd allows the next throw.
 */
using UnityEngine;


public class BabyBoomerang : BabyBase
{

    private Vector2 direction1;
    private float distance;
    private float hit;
    private int index;
    private int maxIndex = 10;

    private float currentDistance;

    private float boomUpdateTime = 0.5f;
    private float boomCurrentTime;
    private EBabyBoomerangState state;
    private bool useNetDirection;

    //距离
    private float m_max = 2.0f;
    private float movespeed = 2f;

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(SceneTag.str_Player))
        {
            return;
        }
        bool isSameTeam = false;
        // Team membership is only checked in the 5v5 limited and qualifying modes; in every other
        // mode isSameTeam stays false.
        if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited ||
            GameLogic.ModeManager.getModeType() == EModeType.eQualifying) {
            if (Utils.isMyTeam(parentPlayer, other.transform))
            {
                isSameTeam = true;
            }
        }

        // Online, only the local player's copy resolves hits; remote copies just show the motion.
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }

        if (other.CompareTag(SceneTag.str_Player))
        {
            // The owner is never hurt by its own companion.
            if (other.transform == parentPlayer)
            {
                return;
            }
            float defence = other.transform.GetComponent<PlayerEvent>().defence;
            float sminus = hit;
            float rand = Random.Range(0.0f, 1.0f);
            // Damage is hit minus the target's defence, with a floor of 1; with hit 20 and defence
            // 25 the target still loses 1.
            float temp = sminus - defence;
            if (temp < 1)
            {
                temp = 1;
            }
            // The value returned by reduceHP decides the reward branches below.
            bool ishead = other.transform.GetComponent<HPController>().reduceHP(temp);
            if (m_playerEvent.playerType == EPlayerType.ePlayer)
            {
                MonsterController monster = other.GetComponent<MonsterController>();
                if (monster != null)
                {
                    monster.setAttacked();
                    if (ishead && !Singleton<GameValues>.Instance.OnNet)
                    {
                        Singleton<LevelManager>.Instance.addExp(monster.getExp());
                    }
                    else
                    {

                    }

                }
            }

            // Offline, a monster kill spawns a replacement of the same type. The killer gains
            // experience, or, for a non-player owner, a totalCount bonus from level*100 up to
            // (level+1)*100 - 1, for example 300 to 399 at level 3.
            if (!Singleton<GameValues>.Instance.OnNet)
            {
                if (ishead)
                {
                    if (other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
                    {
                        Singleton<MonsterManager>.Instance.createNewMonster(other.GetComponent<MonsterController>().getMosterType());
                    }
                    if (parentPlayer && parentPlayer.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
                    {
                        // Experience is 10 times the owner's replyExp times the victim's level;
                        // with replyExp 1 and level 3 that gives 30.
                        Singleton<LevelManager>.Instance.addExp(10.0f * m_playerEvent.replyExp * other.transform.GetComponent<SkillController>().level);
                    }
                    else
                    {
                        if (other.transform.GetComponent<SkillController>())
                        {
                            int level = other.transform.GetComponent<SkillController>().level;
                            int value = Random.Range(level * 100, (level + 1) * 100);
                            if (parentPlayer)
                            {
                                parentPlayer.GetComponent<SkillController>().totalCount += value;
                            }
                        }
                    }
                }
            }
            else
            {
                // Online, hits on another player are also added to TempNetData as enemyHurt
                // together with that enemy's entity id. Targets whose getIsWudi is true are
                // skipped, and so are teammates unless the debug flag is set.
                if (other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
                {
                    MonsterController monster = other.GetComponent<MonsterController>();
                    if (monster != null)
                    {
                        monster.setAttacked();
                        if (ishead && !Singleton<GameValues>.Instance.OnNet)
                        {
                            Singleton<LevelManager>.Instance.addExp(monster.getExp());
                        }
                        else
                        {

                        }

                    }
                }
                else
                {
					if(!other.GetComponent<PlayerEvent>().getIsWudi())
					{
                    if (!isSameTeam || Debugger.team5V5HitSameTeam)
                    {
                        Singleton<TempNetData>.Instance.enemyHurt += -(temp);
                        Singleton<TempNetData>.Instance.enemyId = other.transform.GetComponent<EnemyMove>().entityId;
                    }
					}
                }
            }

            if (other.transform && parentPlayer)
            {
                // Knockback uses the companion's current rotation and the owner's repel. The hit
                // sound picks one of three clips (1 to 3) and is louder when the owner is the
                // local player.
                other.transform.GetComponent<PlayerEvent>().Hitted(transform.eulerAngles, parentPlayer.GetComponent<PlayerEvent>().repel);

                int rand2 = Random.Range(1, 4);
                if (m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    Singleton<AudioManager>.Instance.playSound("hitother" + rand2.ToString(), other.transform, 5.0f);
                }
                else
                {
                    Singleton<AudioManager>.Instance.playSound("hitother" + rand2.ToString(), other.transform, 1.0f);
                }
            }
        }
    }

    void Start()
    {
        // The x and y set below seed the patrol direction with components between -1 and 1.
        distance = Singleton<SkillManager>.Instance.m_SkillList[47].value1;

        hit = Singleton<SkillManager>.Instance.m_SkillList[47].value2;

        shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[47].value3;
        boomUpdateTime = shootUpdateTime;

        x = Random.Range(-1f, 1f);
        y = Random.Range(-1f, 1f);


    }

    #region override

    public override void OnShoot()
    {
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        // When auto mode is on, OnShoot only enables it; Update then calls shoot every frame while
        // the state allows a throw.
        if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
        {
            autoShooter = true;
            return;
        }

        if (Singleton<GameValues>.Instance.OnNet)
        {
            if (state == EBabyBoomerangState.MoveEnd || state == EBabyBoomerangState.None)
            {
                // Aim and time are stored for sync only when a throw can start; shoot stores the
                // time again once its tween begins.
                m_angleX = direction1.x;
                m_angleY = direction1.y;
                m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
            }
        }
        shoot();
    }
    /// <summary>
    /// 发射弹弓
    /// </summary>
    private void shoot()
    {
        // Only the None and MoveEnd states accept a throw, so calls made while the companion is in
        // Shoot or Move do nothing.
        if (state == EBabyBoomerangState.MoveEnd || state == EBabyBoomerangState.None)
        {
            // useNetDirection lets OnNetShoot supply direction1 instead of the owner's last move.
            if (!useNetDirection)
            {
                direction1 = parentPlayer.GetComponent<ArrowEvent>().getLastMove();
            }

            //单位向量
            float tempx = direction1.x;
            float tempy = direction1.y;

            float dx = 0, dy = 0;
            // A zero vector means the owner has no last move, so no throw starts and the state
            // stays as it was.
            if (tempx != 0 || tempy != 0)
            {
                dx = tempx / Mathf.Sqrt(tempx * tempx + tempy * tempy);
                dy = tempy / Mathf.Sqrt(tempx * tempx + tempy * tempy);
            }
            else
            {
                return;
            }
            // direction1 becomes the offset of the outward leg; with a last move of (3, 4) and
            // distance 2 it is (1.2, 1.6).
            direction1 = new Vector2(dx, dy) * distance;

            // Any leftover tween is removed first, so only the new TweenPosition drives the
            // companion.
            TweenPosition tween = GetComponent<TweenPosition>();
            if (tween)
            {
                Destroy(tween);
            }
            tween = this.gameObject.AddComponent<TweenPosition>();
            tween.from = transform.localPosition;
            tween.to = transform.localPosition + new Vector3(direction1.x, 0, direction1.y);
            // The outward leg lasts 0.5 seconds in local space, and onFinish1 then starts the
            // return.
            tween.duration = 0.5f;
            tween.delay = 0.0f;
            EventDelegate.Add(tween.onFinished, onFinish1);
            tween.PlayForward();
            state = EBabyBoomerangState.Shoot;

            if (Singleton<GameValues>.Instance.OnNet)
            {
                m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
            }
        }
    }
    private void onFinish1()
    {

        TweenPosition tween = GetComponent<TweenPosition>();
        if (tween)
        {
            Destroy(tween);
        }
        tween = this.gameObject.AddComponent<TweenPosition>();
        tween.from = transform.localPosition;
        // The return leg subtracts the same direction1 offset from where the outward leg ended,
        // bringing the companion back to where the throw began.
        tween.to = transform.localPosition - new Vector3(direction1.x, 0, direction1.y);
        tween.duration = 0.5f;
        tween.delay = 0.0f;
        EventDelegate.Add(tween.onFinished, onFinish2);
        tween.PlayForward();
    }

    private void onFinish2()
    {
        // In auto mode the companion spends 0.5 seconds in Move, still patrolling, before MoveEnd
        // lets Update's next shoot call throw again. Otherwise the state returns to None and waits
        // for OnShoot.
        if (autoShooter)
        {
            state = EBabyBoomerangState.Move;
            Invoke("setstate", 0.5f);
        }
        else
        {
            state = EBabyBoomerangState.None;
        }
    }
    private void setstate()
    {
        state = EBabyBoomerangState.MoveEnd;
    }


    public override void OnMove()
    {

    }

    #endregion
    void Update()
    {
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        if (!parentPlayer)
        {
            Destroy(gameObject);
            return;
        }

        // Auto mode is checked again every frame, so it turns on as soon as the owner's ArrowEvent
        // gains an auto type or the fire melee type.
        if (!autoShooter)
        {
            if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
            {
                autoShooter = true;
            }
        }

        // Patrol and the bounds clamp only run in None and Move; in the other states the patrol is
        // paused.
        switch (state)
        {
            case EBabyBoomerangState.None:
            case EBabyBoomerangState.Move:
                statePatrol();
                modifyPosition();
                break;
            default:
                break;
        }

        if (autoShooter)
        {
            shoot();
        }

        if (shadow != null)
        {
            shadow.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
        }
        updateJsonData();
    }

    #region 随机游动

    /// <summary>
    /// Each frame the patrol moves by (x, y) times movespeed per second. When a local coordinate
    /// passes ±m_max, that component is reversed and the other is rerolled, and modifyPosition then
    /// clamps the position back inside.
    /// </summary>
    private void statePatrol()
    {

        transform.localPosition = new Vector3(transform.localPosition.x + x * Time.deltaTime * movespeed,
        transform.localPosition.y, transform.localPosition.z + y * Time.deltaTime * movespeed);


        changeSprite(540 - Utils.getAngle(x, y));

        if (transform.localPosition.x < -m_max || transform.localPosition.x > m_max)
        {
            x = -x;
            y = Random.Range(-1f, 1f);
        }

        if (transform.localPosition.z < -m_max || transform.localPosition.z > m_max)
        {
            y = -y;
            x = Random.Range(-1f, 1f);
        }

    }
    #endregion

    #region 限定移动范围

    /// <summary>
    /// Clamps local x and z to the range -m_max to m_max, the same square that statePatrol bounces
    /// in.
    /// </summary>
    private void modifyPosition()
    {
        if (transform.localPosition.x < -m_max)
        {
            transform.localPosition = new Vector3(-m_max, transform.localPosition.y, transform.localPosition.z);
        }
        else if (transform.localPosition.x > m_max)
        {
            transform.localPosition = new Vector3(m_max, transform.localPosition.y, transform.localPosition.z);
        }

        if (transform.localPosition.z < -m_max)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -m_max);
        }
        else if (transform.localPosition.z > m_max)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, m_max);
        }
    }
    #endregion

    #region 联网
    public override void OnNetMove(float x, float z, float vx, float vy)
    {

        // Remote copies take the world position they are sent and face the direction they are
        // sent.
        transform.position = new Vector3(x, transform.position.y, z);
        float angle = Utils.getAngle(vx, vy);
        changeSprite(angle);
    }

    public override void OnNetShoot(long shootTime, float shootAngle)
    {

        // A shoot time that was already handled is ignored, so duplicate messages do not start a
        // second throw.
        if (m_shootTime == shootTime)
        {
            return;
        }
        m_shootTime = shootTime;

        // The received angle becomes a unit vector, which shoot uses as the throw direction.
        direction1 = new Vector2(Mathf.Cos(shootAngle * Mathf.PI / 180.0f), Mathf.Sin(shootAngle * Mathf.PI / 180.0f));
        // The flag is set only for this call so shoot keeps the received direction, then cleared
        // so local throws read the owner's last move again.
        useNetDirection = true;
        shoot();
        useNetDirection = false;
    }
    #endregion 
}
