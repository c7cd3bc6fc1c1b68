/*
 * Companion that trails its owner and periodically fires a bomb-circle projectile at the nearest
 * other character in range. Start reads its fire interval, projectile reach, damage and scale from
 * entry 95 of SkillManager's skill list. FixedUpdate runs only for the local copy when online: it
 * steps toward the owner with growing speed, aims at a target found by findTarget, spawns the
 * projectile through createArrow and refreshes the sync data. Remote copies are placed by
 * OnNetMove and fire through OnNetShoot, which ignores a shoot time it has already handled.
 */
using UnityEngine;
using System.Collections.Generic;
public class BabyBombCircle : BabyBase
{
    private float distance;
    private float hit;

    private string animateStr = string.Empty;

    private float m_max = 2.0f;
    private float speed = 1;
    private float speeda = 0.1f;
    private float speedmax = 5;

    private float scale;
    void Start()
    {
        shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[95].value1;
        // The first shot comes only once Time.time passes this random start plus the interval, so
        // its timing varies between companions.
        shootCurrentTime = UnityEngine.Random.Range(0f, shootUpdateTime);
        distance = Singleton<SkillManager>.Instance.m_SkillList[95].value2;
        hit = Singleton<SkillManager>.Instance.m_SkillList[95].value3;
        scale = Singleton<SkillManager>.Instance.m_SkillList[95].value4;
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

        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }



        // The 0.5 offsets on both axes make the companion chase a point half a unit off the owner
        // on x and z rather than the owner itself.
        float tempX = parentPlayer.position.x - transform.position.x + 0.5f;
        float tempY = parentPlayer.position.z - transform.position.z + 0.5f;
        float df = Mathf.Sqrt(tempX * tempX + tempY * tempY);

        float x = tempX / df;
        float y = tempY / df;

        //跟随玩家
        if (df > 1)
        {
            // Beyond one unit the companion moves toward that point. Speed starts at 1, grows by
            // 0.1 per physics step and is capped at 5; after 10 steps of chasing it has reached 2.
            // Within one unit it drops to 0, so each new chase starts slowly.
            transform.position = new Vector3(transform.position.x + x * speed * Time.deltaTime,
                transform.position.y,
                transform.position.z + y * speed * Time.deltaTime);
            speed += speeda;

            if (speed > speedmax)
            {
                speed = speedmax;
            }
            // While chasing, the sprite only turns toward the movement direction if no shot was
            // fired in the last rotateUpdateTime seconds, so after a shot it keeps facing its
            // target briefly.
            if (Time.time - rotateCurrentTime > rotateUpdateTime)
            {
                float angle = 540 - Utils.getAngle(tempX, tempY);
                changeSprite(angle);
            }

        }
        else
        {
            speed = 0;
        }

        // The timer resets after each check even when no target is found, so a miss waits a full
        // interval before the next try.
        if (Time.time - shootCurrentTime > shootUpdateTime)
        {
            if (findTarget())
            {
                float rand = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
                // The aim gets a random spread of up to 15 degrees either way.
                rand += Random.Range(-15f, 15f);
                if (Singleton<GameValues>.Instance.OnNet)
                {
                    // Online, the angle, its unit vector and a shot time relative to room entry
                    // are stored so updateJsonData can send them.
                    m_angle = rand;
                    m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180.0f);
                    m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180.0f);
                    m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
                }
                rotateCurrentTime = Time.time;
                createArrow(rand);
                changeSprite(rand);
            }
            shootCurrentTime = Time.time;
        }

        if (shadow != null)
        {
            shadow.position = new Vector3(transform.position.x, 0.5f, transform.position.z);
        }
        updateJsonData();
    }
    /// <summary>
    /// 创建箭
    /// </summary>
    private void createArrow(float angle)
    {
        string name = Utils.getArrowPath(ESkillType.Change_BombCircle);
        GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName(name);
        // Projectile speed is half the owner's hitSpeed; reach and damage come from the values
        // read in Start.
        go.GetComponent<ArrowController>().setForce(m_playerEvent.hitSpeed * 0.5f);
        go.GetComponent<ArrowController>().distance = distance;
        go.GetComponent<ArrowController>().hit = hit;
        go.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
        go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        // The scale factor is multiplied onto whatever scale the pooled object already has.
        go.transform.localScale = go.transform.localScale * scale;
        go.transform.rotation = Quaternion.Euler(90, 0, angle);
        go.transform.position = transform.position;

        go.name = "babyBombCircle";
        // Each spawned projectile gets an AutoDestroy with a 3.5 second lifetime and no fade.
        AutoDestroy dt = go.gameObject.AddComponent<AutoDestroy>();
        dt.fadeOut = false;
        dt.destroyTime = 3.5f;
        go.GetComponent<ArrowController>().setArrowType(ESkillType.Change_BombCircle);
        go.GetComponent<ArrowController>().setArrowImageType(ESkillType.TYPE_END);
        go.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
        go.GetComponent<ArrowController>().setState(EArrowControl.Move);
    }



    #region 查找hero
    private bool findTarget()
    {
        // Between searches the previous target is reused and reported only if it is still
        // non-null.
        if (Time.time - findCurrentTime < findTargetTime)
        {
            return target != null;
        }
        findCurrentTime = Time.time;

        // distance starts at 100 as a running minimum. A candidate must also be closer than
        // findDistance (8), so the result is the nearest other object within 8 units, measured on
        // the horizontal plane.
        float distance = 100;

        Vector3 position = new Vector3(transform.position.x, 0, transform.position.z);
        target = null;

        List<GameObject> herolist = Singleton<AIManager>.Instance.getAllObjs(parentPlayer);
        for (int i = 0; i < herolist.Count; i++)
        {
            GameObject hero = herolist[i];

            if (hero == null)
            {
                continue;
            }

            if (!parentPlayer)
            {
                continue;
            }


            // The owner itself is never chosen as a target.
            if (hero.transform != parentPlayer)
            {
                Vector3 other = new Vector3(hero.transform.localPosition.x, 0, hero.transform.localPosition.z);
                float dis = Vector3.Distance(position, other);
                if (distance > dis && dis < findDistance)
                {
                    distance = dis;
                    target = hero.transform;
                }
            }

        }

        return target != null;
    }
    #endregion



    #region 限定移动范围

    /// <summary>
    /// Clamps world x and z into the range -m_max to m_max, where m_max is 2.
    /// </summary>
    private void modifyPosition()
    {
        if (transform.position.x < -m_max)
        {
            transform.position = new Vector3(-m_max, transform.position.y, transform.position.z);
        }
        else if (transform.position.x > m_max)
        {
            transform.position = new Vector3(m_max, transform.position.y, transform.position.z);
        }

        if (transform.position.z < -m_max)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -m_max);
        }
        else if (transform.position.z > m_max)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, m_max);
        }
    }
    #endregion

    #region 联网

    public override void OnNetMove(float x, float z, float vx, float vy)
    {
        transform.position = new Vector3(x, transform.position.y, z);
        float angle = Utils.getAngle(vx, vy);
        changeSprite(angle);
    }

    public override void OnNetShoot(long shootTime, float shootAngle)
    {
        // A repeated shoot time means that shot was already spawned, so a duplicate sync message
        // creates no second projectile.
        if (m_shootTime == shootTime)
        {
            return;
        }

        m_shootTime = shootTime;
        createArrow(shootAngle);
    }
    #endregion
}
