/*
 * Shared base for companion objects that belong to a player transform. setPlayer caches the
 * owner's PlayerEvent and ArrowEvent, decides whether this companion is locally controlled, and
 * looks up a child named shadow. Subclasses move and fire on their own and call updateJsonData
 * each frame. When the game is online and the owner is the local player, that method writes
 * position, aim and last shot time into a JsonData object that getJsonData hands out. Remote
 * copies are driven through OnNetMove and OnNetShoot instead, and Update removes the companion
 * from BabyManager and destroys it once its owner is gone.
 */
using UnityEngine;
using LitJson;
public abstract class BabyBase : MonoBehaviour
{
    /// <summary>
    /// 父对象（玩家）
    /// </summary>
    protected Transform parentPlayer;
    protected PlayerEvent m_playerEvent;
    protected ArrowEvent m_arrowEvent;

    protected Transform shadow;
    protected float shootCurrentTime;
    protected bool autoShooter;
    protected long m_shootTime;

    protected float m_shootAngle;//射击角度
    protected float m_angle;//角度
    protected float m_angleX;
    protected float m_angleY;

    protected bool m_isPlayer;//是玩家

    protected EDirectionState direction = EDirectionState.Right;
    protected string currentStr = string.Empty;

    protected float findCurrentTime;
    protected float findTargetTime = 2;
    protected float findUpdateTime = 1.0f;
    protected float findDistance = 8.0f;
    protected Transform target;

    protected float moveCurrentTime;
    protected float moveUpdateTime;

    protected float shootUpdateTime = 1.0f;

    protected float x;
    protected float y;
    protected float ran1;
    protected float ran2;
    protected float ran3;

    protected float randomx;
    protected float randomz;

    protected float rotateCurrentTime;
    protected float rotateUpdateTime = 1.0f;

    protected JsonData m_jsonData = new JsonData();

    public string babyid;
    public long eneityid;
    /// <summary>
    /// 设置父玩家对象
    /// </summary>
    public void setPlayer(Transform _player)
    {
        parentPlayer = _player;
        m_playerEvent = parentPlayer.GetComponent<PlayerEvent>();
        m_arrowEvent = parentPlayer.GetComponent<ArrowEvent>();
        // Only an ePlayer owner marks the companion as local; for other owners m_isPlayer stays
        // false, and subclasses then skip their own logic while online.
        if (m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            m_isPlayer = true;
        }
        // The search interval is jittered by up to 0.2 seconds either way, so if g_FindTime were 2
        // the interval would fall between 1.8 and 2.2.
        findTargetTime = GameValues.g_FindTime + UnityEngine.Random.Range(-0.2f, 0.2f);
        shadow = transform.Find("shadow");
    }

    public void setAutoShoot()
    {
        if (m_arrowEvent.autoType != ESkillType.TYPE_END || m_arrowEvent.meleeType == ESkillType.Melee_Fire)
        {
            autoShooter = true;
        }
    }

    public void updateJsonData()
    {
        if (!m_isPlayer)
        {
            return;
        }
        if (!Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        // Position and direction are sent as integers scaled by 100 and truncated, so x = 1.237
        // becomes 123, and the world z axis is sent as y. The angle and shoot time are sent
        // unscaled.
        m_jsonData["x"] = (int)(transform.position.x * 100);
        m_jsonData["y"] = (int)(transform.position.z * 100);
        m_jsonData["vx"] = (int)(m_angleX * 100);
        m_jsonData["vy"] = (int)(m_angleY * 100);
        m_jsonData["angle"] = m_angle;
        m_jsonData["time"] = m_shootTime;
        m_jsonData["entityId"] = eneityid;
    }

    public JsonData getJsonData()
    {
        return m_jsonData;
    }

    public abstract void OnNetMove(float x, float z, float vx, float vy);
    public abstract void OnNetShoot(long shootTime, float shootAngle);
    public abstract void OnShoot();
    public abstract void OnMove();

    public virtual void OnShootOver()
    {
        autoShooter = false;
    }
    public virtual void OnAnimate(EDirectionState _state)
    {

    }

    public void changeSprite(float angle)
    {
        // The yaw is the given angle plus a 90 degree offset, so angle 0 yields a rotation of 90
        // around the vertical axis.
        transform.localRotation = Quaternion.Euler(0, angle + 90, 0);
    }

    void Update()
    {
        // Unity's bool check on a Transform is also false once the owner object is destroyed, so
        // this cleanup runs when the player goes away, not only when no owner was set.
        if (!parentPlayer)
        {
            Singleton<BabyManager>.Instance.removeBaby(babyid);
            Destroy(gameObject);
        }
    }

}
