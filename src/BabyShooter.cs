using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Pet that follows its owner and shoots projectiles of one kind at the nearest target in range,
/// on the pattern of BabyBombCircle. Interval, range and damage are value1..value3 of the pet's
/// skill entry. Subclasses name the pet skill and the projectile, and may change how a shot
/// spreads (fire) or when it is fired (OnShoot).
/// </summary>
public abstract class BabyShooter : BabyBase
{
    private float distance = 6f;
    private float hit = 10f;

    private float speed = 1;
    private float speeda = 0.1f;
    private float speedmax = 5;

    protected abstract ESkillType petType { get; }
    protected abstract ESkillType arrowType { get; }

    void Start()
    {
        SkillData data;
        if (Singleton<SkillManager>.Instance.m_SkillList.TryGetValue((int)petType, out data))
        {
            if (data.value1 > 0)
            {
                shootUpdateTime = data.value1;
            }
            if (data.value2 > 0)
            {
                distance = data.value2;
            }
            if (data.value3 > 0)
            {
                hit = data.value3;
            }
        }
        // A random starting offset staggers the first shot.
        shootCurrentTime = Random.Range(0f, shootUpdateTime);
    }

    #region override
    public override void OnShoot()
    {

    }
    public override void OnMove()
    {

    }
    #endregion

    void FixedUpdate()
    {
        if (!parentPlayer)
        {
            Destroy(gameObject);
            return;
        }

        // Online, remote players' pets are moved only by OnNetMove and OnNetShoot.
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }

        follow();

        if (shootsByTimer() && Time.time - shootCurrentTime > shootUpdateTime)
        {
            if (findTarget())
            {
                float angle = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
                shoot(angle);
            }
            // The timer restarts even when no target was found.
            shootCurrentTime = Time.time;
        }

        if (shadow != null)
        {
            shadow.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
        }
        updateJsonData();
    }

    /// <summary>
    /// True when the pet fires on its own timer at the nearest target.
    /// </summary>
    protected virtual bool shootsByTimer()
    {
        return true;
    }

    private void follow()
    {
        // The pet settles half a unit beside the owner on both axes.
        float tempX = parentPlayer.position.x - transform.position.x + 0.5f;
        float tempY = parentPlayer.position.z - transform.position.z + 0.5f;
        float df = Mathf.Sqrt(tempX * tempX + tempY * tempY);

        if (df > 1)
        {
            transform.position = new Vector3(transform.position.x + tempX / df * speed * Time.deltaTime,
                transform.position.y,
                transform.position.z + tempY / df * speed * Time.deltaTime);
            speed += speeda;
            if (speed > speedmax)
            {
                speed = speedmax;
            }
            if (Time.time - rotateCurrentTime > rotateUpdateTime)
            {
                changeSprite(540 - Utils.getAngle(tempX, tempY));
            }
        }
        else
        {
            speed = 0;
        }
    }

    /// <summary>
    /// Fires towards angle and stamps the shot for the sync payload.
    /// </summary>
    protected void shoot(float angle)
    {
        if (Singleton<GameValues>.Instance.OnNet)
        {
            m_angle = angle;
            m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180.0f);
            m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180.0f);
            m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
        }
        rotateCurrentTime = Time.time;
        fire(angle);
        changeSprite(angle);
    }

    protected virtual void fire(float angle)
    {
        createArrow(angle);
    }

    protected void createArrow(float angle)
    {
        GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName(Utils.getArrowPath(arrowType));
        ArrowController ac = go.GetComponent<ArrowController>();
        ac.setForce(m_playerEvent.hitSpeed);
        ac.distance = distance;
        ac.hit = hit;
        ac.setPlayer(parentPlayer, true);
        go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        go.transform.rotation = Quaternion.Euler(90, 0, angle);
        go.transform.position = transform.position;
        // Range is set before the type, since a laser's length follows it.
        ac.setArrowType(arrowType);
        ac.setArrowImageType(ESkillType.TYPE_END);
        ac.setTrajectory(ESkillType.TYPE_END);
        ac.setState(EArrowControl.Move);
    }

    #region 查找hero
    /// <summary>
    /// Rescans only every findTargetTime seconds; in between the previous target is reused.
    /// </summary>
    private bool findTarget()
    {
        if (Time.time - findCurrentTime < findTargetTime)
        {
            return target != null;
        }
        findCurrentTime = Time.time;

        float nearest = 100;
        Vector3 position = new Vector3(transform.position.x, 0, transform.position.z);
        target = null;

        List<GameObject> herolist = Singleton<AIManager>.Instance.getAllObjs(parentPlayer);
        for (int i = 0; i < herolist.Count; i++)
        {
            GameObject hero = herolist[i];
            if (hero == null || hero.transform == parentPlayer)
            {
                continue;
            }
            Vector3 other = new Vector3(hero.transform.position.x, 0, hero.transform.position.z);
            float dis = Vector3.Distance(position, other);
            if (nearest > dis && dis < findDistance)
            {
                nearest = dis;
                target = hero.transform;
            }
        }
        return target != null;
    }
    #endregion

    #region 联网

    public override void OnNetMove(float x, float z, float vx, float vy)
    {
        transform.position = new Vector3(x, transform.position.y, z);
        changeSprite(Utils.getAngle(vx, vy));
    }

    /// <summary>
    /// A repeated shot time is ignored so the same shot is not fired twice.
    /// </summary>
    public override void OnNetShoot(long shootTime, float shootAngle)
    {
        if (m_shootTime == shootTime)
        {
            return;
        }
        m_shootTime = shootTime;
        fire(shootAngle);
    }
    #endregion
}
