/*
 * Runs one character as a Unity component. playerType tells apart the local player, enemies and
 * monsters. The component handles joystick movement, animation choice, knockback, death and
 * revive, orbiting shields and shurikens, pets, and grass visibility. check() must run before most
 * members: it caches child transforms and sibling controllers and resets combat stats from the
 * static defaults. Joystick callbacks feed TryMove, which sets Rigidbody velocity and flips
 * isMoving; that state drives checkAnimation and the fades in show(). Death runs playFellGround,
 * then dead() after 0.5 s, whose fade ends in onDeadFinish, which chooses a direct revive, the
 * revive panel or game over.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using UnityEngine;


public class PlayerEvent : MonoBehaviour
{
    /// <summary>
    /// Height that TryMove, modifyPosition and the offline revive pin the character to on the y
    /// axis; jump restores the height it started at instead.
    /// </summary>
    public const float playerY = 1;
    public const float PPY = -0.49f;
    public int EffetBulletSkillID;
    public bool isRelieve = false;
    public EPlayerType playerType;

    /// <summary>
    /// Fade length in seconds for most CrossFade calls in play3DAnimation and the idle loop; the
    /// stand phase of that loop uses 0.2 instead.
    /// </summary>
    private float _crossFadeTime = 0.1f;
    private string _playerAniName = string.Empty;

    /// <summary>
    /// Base multiplier for the pp child's scale; setPlayerScale sets pp.localScale to this times
    /// the final clamped scale.
    /// </summary>
    public float ppScaleInit = 1;
    private Transform pp;

    private Animation char01;
    private float HPStartY, nameStartY;
    public Transform rotateDun;
    public Transform rotateSh;
    public HPController m_hpController;
    public ArrowEvent m_arrowEvent;
    public SkillController m_skillController;
    public BodyController m_bodyctrl;
    public GameObject staticdun;
    /// <summary>
    /// Refilled from all child SpriteRenderers on every show() and arrowshow() call, so sprites
    /// added later are still faded.
    /// </summary>
    private SpriteRenderer[] renderDic = null;
    private bool staticdunshow = true;

    public float moveSpeed = 5f;						//真实的速度
    public float moveSpeedBase = PlayerEvent.BaseMoveSpeed;							//英雄的基础移动速度，同时也是bot和小怪的移动速度
    public float speedScale = 1;						//玩家速度系数			//策划的曲线
    /// <summary>
    /// Scale passed to setPlayerScale after the 1.7 clamp but before the skill multipliers; the
    /// offline revive saves it and reapplies it to the new player.
    /// </summary>
    public float playerCurrentScale = 1;

    private GameObject moveJoy, arrowJoy;

    /// <summary>
    /// Set only by setThroughWall; when true, touching a Wall trigger starts the jump coroutine and
    /// updateArrowTypeThroughWall marks arrows as through-wall.
    /// </summary>
    private bool throughWall = false;
    public bool isJump = false;				//临时变量
    public bool isCoward = false;

    /// <summary>
    /// Unscaled sizes of the root collider and of the box_blankground and box_obstacle child
    /// colliders; setPlayerScale multiplies them by the final scale.
    /// </summary>
    private Vector3 boxSize = new Vector3(0.8f, 1, 0.8f);
    private Vector3 box1Size = new Vector3(0.8f, 1, 0.8f);
    /// <summary>
    /// Derived in checkAnimation from the two stick release flags and used there to choose between
    /// stand, run, ready and ready-run clips.
    /// </summary>
    EJoyType joyType = EJoyType.eNone;

    /// <summary>
    /// Facing in degrees, written by TryMove as 360 minus Utils.getAngle of the stick direction.
    /// </summary>
    public float lastMoveAngle = 90;

    /// <summary>
    /// Attacker direction from the last Hitted call; playFellGround turns pp to its y angle plus 90
    /// degrees.
    /// </summary>
    public Vector3 hittedAngle;
    private int exp = 0;
    private float hp = 0;

    public float SpeedInit = 0;							//基础速度
    public float SpeedInit2 = 0;						//子弹飞行时减去的基础速度

    /// <summary>
    /// Changed only through setIsMoving; show() and arrowshow() both compare against it to decide
    /// whether a fade is needed.
    /// </summary>
    public bool isMoving = false;
    public bool isArrowMoving = false;                  //玩家弹道飞行时是否隐身


    /// <summary>
    /// Unit vector of the latest accepted stick direction; FixedUpdate keeps translating along it
    /// while idle when skill 68 is held.
    /// </summary>
    private float lastX, lastY;
    private Vector3 currentPosition;

    /// <summary>
    /// Matched against SkinItemConfig ids in initSkinData and playFellGround, and appended to the
    /// direction clip name in changePlayerState.
    /// </summary>
    public int skinId = 1;

    private int skateIndex = 0;
    private float skateX = 0, skateY = 0;
    /// <summary>
    /// Set through setLastHitAngle; its y angle becomes the slide direction of deadMove when the
    /// character dies.
    /// </summary>
    private Vector3 lastHittedAngle = Vector3.zero;

    /// <summary>
    /// Every type passed to changeArrow is appended, repeats included.
    /// </summary>
    private List<ESkillType> m_skillList = new List<ESkillType>();
    public Dictionary<ESkillType, float> m_decList = new Dictionary<ESkillType, float>();

    public Dictionary<ESkillType, float> m_newDecList = new Dictionary<ESkillType, float>();

    public float playerScaleInit = 0;						//怪的初始大小	

    /// <summary>
    /// Limits footsteps to one per 0.3 s: playRunSound clears it and the invoked playRunSoundOver
    /// sets it back.
    /// </summary>
    private bool canPlayRunSound = true;
    public bool canHitBack = true;

    /// <summary>
    /// Set by playFellGround and reset by check(); input handlers, triggers, FixedUpdate and
    /// play3DAnimation return early while it is true.
    /// </summary>
    public bool isDead = false;

    /// <summary>
    /// Pooled shield and shuriken objects parented to rotateDun and rotateSh. shieldCount stays
    /// within 0 to 2. The start times feed getStartAngle so that online orbits follow synced time.
    /// </summary>
    private List<GameObject> m_shield = new List<GameObject>();
    private List<GameObject> m_shuriken = new List<GameObject>();
    private int shieldCount = 0, ShurikenCount = 0;
    private long shieldStartTime = 0, shurikenStartTime = 0;

    public static float defenceInit = 0;								//初始防御力


    public float replyHP = 1;											//回血装备
    public float replyExp = 1;											//经验修正装备
    public float defenceRatio = 1;

    public float repel = 1;												//后退系数
    public float arrowScale = 1;										//箭矢大小
    public float hitted = 1;											//受到伤害次数修正
    public float nailRatio = 1;											//带钉子飞行距离

    public float chanllengeRatio = 1;

    public float treatRatio = 1.5f;										//治疗量
    /// <summary>
    /// Static defaults that check() copies into both the live and base stats; because they are
    /// static, a change affects every character checked afterwards.
    /// </summary>
    public static float HitInterInit = 0.5f, hitSpeedInit = 30, distanceInit = 6, hitInit = 25, hittedInit = 1;

    /// <summary>
    /// Base values are the reset point. The live hit, distance, defence, hitInter and hitSpeed are
    /// the ones that get modified, for example changeArrow divides hitInter for Special_Sniper.
    /// </summary>
    public float baseHit, baseDefence, baseHitInter, baseHitSpeed;
    private float m_fBaseDistance;
    public float hit, distance, defence, hitInter, hitSpeed;

    public bool arrowThroughWall = false;								//可穿墙
    public int reboundCount = 0;										//弹墙次数

    public bool staticMiss = false;										//临时变量

    public float critRate;												//暴击几率
    public float vampireRatio;											//吸血比率
    public float reboundHitRatio;										//弹墙后伤害系数

    public bool leveluphpmax;											//吃到升级的树回满血
    public bool bTreat = false;											//是否可加血

    public float lessHP, killAddHP;										//每秒减去的血，击杀增加的血

    /// <summary>
    /// updateArrowTypeThroughWall only ever sets this to true and otherwise leaves it unchanged, so
    /// once true it stays true for this instance.
    /// </summary>
    private bool arrowTypeThroughWall = false;

    /// <summary>
    /// Range recomputed by updateRealDistance from distance, arrowType and trajectory; this 6 holds
    /// until the first call.
    /// </summary>
    [HeaderAttribute("真实射程")]
    [SerializeField]
    private float realDistance = 6f;

    private ESkillType arrowTopTypePrivate;
    [SerializeField]
    private ESkillType arrowTypePrivate;

    /// <summary>
    /// Prefab path for the current arrow; changeArrow replaces it with Utils.getArrowPath of the
    /// new type.
    /// </summary>
    public string arrowPath = "prefab/arrow/arrow";

    /// <summary>
    /// Reset to 1 by resetAllArrowsAttributes and, for Change_Radial, replaced by that skill's
    /// value1.
    /// </summary>
    public float radialTime;

    public ESkillType arrowImageType;				//临时变量

    /// <summary>
    /// While true, each 0.7 units moved from the last drop point spawns a nail via createNail, from
    /// TryMove offline and from updateNailAndBubble.
    /// </summary>
    public bool nail = false;
    private Vector3 nailCurrentPosition;

    private float hittedInterval = 0.3f;								//受击间隔时间
    /// <summary>
    /// Time.time of the last accepted hit; getCanHitted compares against it and updates it.
    /// </summary>
    private float hittedTime = 0;

    /// <summary>
    /// Set to true on the first checkMonsterStartAnimation call, so the appear sequence runs once
    /// per monster; monsterInit also reads it.
    /// </summary>
    private bool monsterAppearAnimation = false;
    public bool isMonster = false;
    public long eid = -1;
    /// <summary>
    /// Effect object made by createWudi; getIsWudi reports whether it exists, and removeWudi or
    /// updateWudi destroy it.
    /// </summary>
    private GameObject wudiObj = null;

    /// <summary>
    /// Raw stick axes saved by TryMove after the dead-zone check; jump uses them to choose which
    /// side of the wall to leap toward.
    /// </summary>
    private float joyX, joyY;

    /// <summary>
    /// True while the move stick is released; checkAnimation pairs it with m_arrowEvent.istouchEnd.
    /// </summary>
    private bool isTouchEnd = true;
    private bool isAttackReady = true;

    /// <summary>
    /// True while the back() knockback coroutine runs; it blocks new Hitted calls and wall jumps.
    /// </summary>
    private bool isHitted = false;

    /// <summary>
    /// Pets spawned by createBaby or registered by OnNetBaby; the baby* methods broadcast to them,
    /// and playFellGround destroys them all.
    /// </summary>
    private List<Transform> m_babyList = new List<Transform>();

    /// <summary>
    /// createWudi reads this directly to add the revive effect and tip; only the ReliveFlag getter
    /// clears it.
    /// </summary>
    private bool m_bReliveFlag = false;

    private bool isInitSkinData = false;
    /// <summary>
    /// Set in Start for the local player. Unity runs OnEnable before Start on first activation, so
    /// this keeps OnEnable from subscribing to joystick events twice and lets it resubscribe only
    /// on later enables.
    /// </summary>
    private bool m_bStarted = false;
    /// <summary>
    /// Grass tiles currently made half transparent around the local player, keyed by the x:y
    /// strings ProcessGrass builds.
    /// </summary>
    private Dictionary<string, GameObject> viewGrassTileCache = new Dictionary<string, GameObject>();
    /// <summary>
    /// Whether the 0.7 grass slow-down is applied; changed only through the IsGrass setter, which
    /// adjusts moveSpeed on each change.
    /// </summary>
    private bool isGrass = false;
    /// <summary>
    /// Last value given to SetBodyVisible, used to skip repeated calls; Clear() resets it to true.
    /// </summary>
    private bool isVisiable = true;
    /// <summary>
    /// Buffers reused by SetRenderEnabled; they are cleared and refilled by GetRender on every
    /// call.
    /// </summary>
    private List<Renderer> renderList;
    private List<ParticleSystem> particleList;
    private Rigidbody mRigidBody;

    /// <summary>
    /// Looks up the Rigidbody on first access and reuses the cached reference afterwards.
    /// </summary>
    private Rigidbody rigid_body
    {
        get
        {
            if (mRigidBody == null)
            {
                mRigidBody = GetComponent<Rigidbody>();
            }
            return mRigidBody;
        }
    }

    private GameConfigs.GameOverType m_type;

    /// <summary>
    /// Setting this also calls addLightSaberDistance when the melee type is Melee_LightSaber, so
    /// m_arrowEvent must already be assigned; check() assigns it before setting this.
    /// </summary>
    public float baseDistance
    {
        get { return m_fBaseDistance; }
        set
        {
            m_fBaseDistance = value;
            if (m_arrowEvent.meleeType == ESkillType.Melee_LightSaber)
            {
                m_arrowEvent.addLightSaberDistance();
            }
        }
    }

    public ESkillType arrowTopType
    {
        get { return arrowTopTypePrivate; }
        set { arrowTopTypePrivate = value; }
    }

    [SerializeField]
    public ESkillType arrowType
    {
        get { return arrowTypePrivate; }
        set { arrowTypePrivate = value; }
    }

    /// <summary>
    /// Write-only. For non-player characters it stores the stick release state and reselects the
    /// animation; for the local player the joystick callbacks set isTouchEnd instead, and this
    /// setter returns at once.
    /// </summary>
    public bool Touched
    {
        set
        {
            if (playerType == EPlayerType.ePlayer)
                return;

            isTouchEnd = value;
            checkAnimation();
        }
    }


    public bool IsSelf()
    {
        return playerType == EPlayerType.ePlayer;
    }

    /// <summary>
    /// Reading returns the flag and clears it, so a second read sees false until it is set again.
    /// </summary>
    public bool ReliveFlag
    {
        get
        {
            bool tmp = m_bReliveFlag;
            m_bReliveFlag = false;
            return tmp;
        }
        set
        { m_bReliveFlag = value; }
    }

    /// <summary>
    /// Writes of the current value return early, so the speed factor is applied once per change.
    /// Entering multiplies moveSpeed by 0.7 and leaving by 1/0.7, for example 5 → 3.5 → 5.
    /// </summary>
    bool IsGrass
    {
        set
        {
            if (isGrass == value)
            {
                return;
            }

            float ratio = 0;
            if (value == true)
            {
                ratio = 0.7f;
            }
            else
            {
                ratio = 1.0f / 0.7f;
            }
            // ChangeSpeed scales the current moveSpeed instead of resetting it, so updateSpeed
            // applies the 0.7 factor again while the player is in grass.
            ChangeSpeed(ratio);
            isGrass = value;
        }
    }

    /// <summary>
    /// Subscribes the local player to joystick events; online, other characters instead get their
    /// obstacle box turned into a trigger. Then it sets the scale, stand clip and run smoke, and
    /// loads skin data unless this is a revive or an enemy.
    /// </summary>
    void Start()
    {
        if (playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
            m_bStarted = true;
        }
        else if (Singleton<GameValues>.Instance.OnNet)
        {
            transform.Find("box_obstacle").GetComponent<BoxCollider>().isTrigger = true;
        }

        if (playerType == EPlayerType.ePlayer)
        {
            // The scale grows 0.05 per level above 1: level 5 gives 1.2, and level 15 reaches the
            // 1.7 cap.
            float playerScale = (Singleton<LevelManager>.Instance.getLevel() - 1) * 0.05f + 1;
            if (playerScale > 1.7f)
            {
                playerScale = 1.7f;
            }
            setPlayerScale(playerScale);
        }

        // stand4 is chosen only when the hand weapon is Change_Crescent.
        if (m_arrowEvent.handType == ESkillType.Change_Crescent)
        {
            play3DAnimation("stand4");
        }
        else
        {
            play3DAnimation("stand1");
        }

        createRunBubble();

        // A revived instance skips initSkinData and clears the flag, so only this Start is
        // affected.
        if (isRelieve)
        {
            isRelieve = false;
        }
        else
        {
            if (playerType != EPlayerType.eEnemy)
            {
                initSkinData();
            }
        }
    }

    /// <summary>
    /// Applies the skin config matching skinId. It sets max HP, and offline it learns each
    /// semicolon-separated skill id not already held. It runs at most once, and not at all if skin
    /// skills are already present. If no config matches, nothing changes but the once-only flag
    /// stays set.
    /// </summary>
    public void initSkinData()
    {
        if (isInitSkinData == true)
        {
            return;
        }

        if (m_skillController.m_skinSkillList.Count > 0)
        {
            return;
        }

        isInitSkinData = true;

        List<SkinItemConfig> config = Singleton<ConditionManager>.Instance.getSkinConfigItem();
        foreach (SkinItemConfig data in config)
        {
            if (skinId == data.id)
            {
                // The config hp is multiplied by 25, so an hp of 4 gives a max HP of 100.
                float maxHp = data.hp * 25;
                m_hpController.setMaxHP(maxHp);
                if (!Singleton<GameValues>.Instance.OnNet && data.skillIds != string.Empty)
                {
                    string[] sl = data.skillIds.Split(';');
                    foreach (string ss in sl)
                    {
                        // Int32.Parse throws FormatException on any piece that is not an integer,
                        // which ends the whole method at that point.
                        int skillid = Int32.Parse(ss);
                        // Counts every listed id, including ones already held and therefore not
                        // switched in below.
                        m_skillController.initSkillNumber = m_skillController.initSkillNumber + 1;
                        if (!m_skillController.m_currentSkillList.ContainsKey(skillid))
                        {
                            m_skillController.switchSkillType(skillid, ELearnSkillType.eMonster, false);
                        }
                    }
                }



                break;
            }
        }

    }

    /// <summary>
    /// Caches the joysticks, child transforms, the Animation under pp, sibling controllers and the
    /// initial x scale. It resets the arrow types and all live and base stats to the static
    /// defaults. Offline, the local player also gets the effect from createWudi except on the first
    /// game. removeWudi is scheduled after 3 s either way.
    /// </summary>
    public void check()
    {
        moveJoy = Singleton<GameValues>.Instance.moveJoy;
        arrowJoy = Singleton<GameValues>.Instance.arrowJoy;

        currentPosition = transform.localPosition;
        pp = transform.Find("pp");
        char01 = pp.GetComponentInChildren<Animation>();
        rotateDun = transform.Find("rotateDun");
        rotateSh = transform.Find("rotateSh");
        renderDic = this.gameObject.GetComponentsInChildren<SpriteRenderer>();

        m_hpController = GetComponent<HPController>();
        m_arrowEvent = GetComponent<ArrowEvent>();
        m_skillController = GetComponent<SkillController>();

        playerScaleInit = transform.localScale.x;

        arrowType = ESkillType.TYPE_END;
        arrowImageType = ESkillType.TYPE_END;

        hit = hitInit;
        distance = distanceInit;
        defence = defenceInit;
        hitInter = HitInterInit;
        hitSpeed = hitSpeedInit;

        baseHit = hitInit;
        // This goes through the baseDistance setter, which needs m_arrowEvent assigned above.
        baseDistance = distanceInit;
        baseDefence = defenceInit;
        baseHitInter = HitInterInit;
        baseHitSpeed = hitSpeedInit;

        isDead = false;

        if (!Singleton<GameValues>.Instance.OnNet)
        {
            if (playerType == EPlayerType.ePlayer)
            {
                if (!Singleton<UserDataManager>.Instance.getIsFirstGame())
                {
                    createWudi();
                }
                float invincTime = 3;
                // Invoked by name; removeWudi does nothing when no effect was created.
                Invoke("removeWudi", invincTime);
            }
        }
    }

    public void initBody()
    {
        m_bodyctrl = transform.Find("pp").GetComponent<BodyController>();
    }

    /// <summary>
    /// Dead characters ignore all triggers. Otherwise checks run in order: a wall jump when
    /// throughWall is on, trap damage only while spikeState is 2, damage from Circular colliders,
    /// and for the local player, entering a BlackRoom hides its roof and shows screenshadow1.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (isDead)
        {
            return;
        }

        if (throughWall)
        {
            if (other.CompareTag("Wall"))
            {
                if (isJump)
                {
                    return;
                }

                if (isHitted)
                {
                    return;
                }

                // isJump is set before the coroutine starts, so further wall contacts during the
                // leap return early.
                isJump = true;
                // The wall's z rotation is folded into 0..180; adding 360 first keeps negatives
                // positive before the modulo, e.g. -30 → 330 → 150.
                float wallz = other.transform.localEulerAngles.z;
                wallz += 360;
                wallz %= 180;
                StartCoroutine(jump(wallz));
            }
        }

        // Several tags can match the same collider in one call, since the checks are separate ifs.
        if (other.CompareTag("Trap"))
        {
            if (Singleton<BattleManager>.Instance.spikeState == 2)
                Singleton<PlayerEffect>.Instance.Hitted(transform);
        }

        if (other.CompareTag("Circular"))
        {
            Singleton<PlayerEffect>.Instance.Hitted(transform);
        }

        if (other.CompareTag("BlackRoom"))
        {
            if (playerType == EPlayerType.ePlayer)
            {
                Transform roof = other.transform.Find("roof");
                if (roof != null)
                {
                    roof.gameObject.SetActive(false);
                }
                Singleton<GameValues>.Instance.screenshadow1.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Undoes the BlackRoom entry effects for the local player: the roof is shown again and
    /// screenshadow1 hidden.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("BlackRoom"))
        {
            if (playerType == EPlayerType.ePlayer)
            {
                Transform roof = other.transform.Find("roof");
                if (roof != null)
                {
                    roof.gameObject.SetActive(true);
                }
                Singleton<GameValues>.Instance.screenshadow1.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Carries the character across a wall along the direction (cos, -sin) of the wall angle. It
    /// compares the stored stick position with the line y = tan(90 - wallz)·x and flips the
    /// direction when joyY is above that line. It moves in 16 steps 0.01 s apart, then restores the
    /// starting height, clears isJump and hides the trail.
    /// </summary>
    private IEnumerator jump(float wallz)
    {
        float height = transform.localPosition.y;
        float x = Mathf.Cos(wallz * Mathf.PI / 180f);
        float y = 0 - Mathf.Sin(wallz * Mathf.PI / 180f);

        float tan = Mathf.Tan((90 - wallz) * Mathf.PI / 180f);
        // At 0 or 180 degrees the slope is forced to 10000, so the test reduces almost to the sign
        // of joyX.
        if (Mathf.Abs(wallz) < 0.01f || Mathf.Abs(wallz - 180f) < 0.01f)
        {
            tan = 10000;
        }
        float result = tan * joyX;

        if (joyY > result)
        {
            x = -x;
            y = -y;
        }
        if (m_bodyctrl.TrailMask)
            m_bodyctrl.TrailMask.SetActive(true);
        
        int fps = 16;
        for (int i = 1; i <= fps; i++)
        {
            yield return new WaitForSeconds(0.01f);
            // Each step's length follows sin over 0 to 180 degrees across the 16 steps, plus 0.3.
            // Step 8 gives (1 + 0.3) × 0.3 × 0.7 ≈ 0.273 units, and step 16 gives 0.3 × 0.3 × 0.7
            // = 0.063.
            float sin = Mathf.Sin(i / (fps / 2.0f) * 90 * Mathf.PI / 180f) + 0.3f;
            float del = 0.3f * sin;

            if (gameObject != null && gameObject.activeSelf)
            {
                transform.Translate(new Vector3(x, 0, y) * del * 0.7f);
            }
        }

        if (gameObject != null && gameObject.activeSelf)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, height, transform.localPosition.z);
        }

        // Cleared even when the object was inactive, so movement is not blocked afterwards.
        isJump = false;

        if (gameObject != null && gameObject.activeSelf && m_bodyctrl.TrailMask)
        {
            m_bodyctrl.TrailMask.SetActive(false);
        }

        yield return null;
    }

    void removeWudi()
    {
        if (wudiObj)
            Destroy(wudiObj);
    }

    public void setName(string name)
    {
        transform.name = name;
    }

    public void setSpeed(float _speed)
    {
        SpeedInit = _speed;
        SpeedInit2 = _speed;
    }

    /// <summary>
    /// Clamps the request to 1.7 and stores it, then multiplies in value1 of skills 602 and 603 and
    /// clamps again. For example 1.5 with a 602 value1 of 1.2 gives 1.8, clamped to 1.7. The result
    /// scales pp, the arrow event and the three box colliders. Missing references are fetched
    /// first, so this also works before check().
    /// </summary>
    public void setPlayerScale(float scale)
    {

        if (m_skillController == null)
        {
            m_skillController = GetComponent<SkillController>();
        }

        if (pp == null)
        {
            pp = transform.Find("pp");
        }

        if (m_arrowEvent == null)
        {
            m_arrowEvent = GetComponent<ArrowEvent>();
        }


        if (scale > 1.7f)
        {
            scale = 1.7f;
        }

        playerCurrentScale = scale;

        if (m_skillController.m_currentSkillList.ContainsKey(602))
        {
            scale = scale * m_skillController.m_currentSkillList[602].value1;
        }
        if (m_skillController.m_currentSkillList.ContainsKey(603))
        {
            scale = scale * m_skillController.m_currentSkillList[603].value1;
        }
        if (scale > 1.7f)
        {
            scale = 1.7f;
        }

        if (pp != null)
        {
            pp.localScale = Vector3.one * ppScaleInit * scale;
        }
        Transform hpTrans = transform.Find("HP");
        if (hpTrans != null)
        {
            // The HP and name heights use the arrow event's scaleRatio as it stands before
            // setScaleRatio below is called.
            hpTrans.localPosition = new Vector3(hpTrans.localPosition.x, HPStartY * m_arrowEvent.scaleRatio, hpTrans.localPosition.z);
        }
        Transform nameTrans = transform.Find("name");
        if (nameTrans != null)
        {
            nameTrans.localPosition = new Vector3(nameTrans.localPosition.x, nameStartY * m_arrowEvent.scaleRatio, nameTrans.localPosition.z);
        }

        m_arrowEvent.setScaleRatio(scale);

        transform.GetComponent<BoxCollider>().size = boxSize * scale;
        transform.Find("box_blankground").GetComponent<BoxCollider>().size = box1Size * scale;
        transform.Find("box_obstacle").GetComponent<BoxCollider>().size = box1Size * scale;

        // With skill 123 held, UpdateBodyNail runs after the colliders have their new size.
        if (m_skillController.m_currentSkillList.ContainsKey(123))
        {
            m_skillController.UpdateBodyNail();
        }
    }

    public float getCurrentSpeed()
    {
        return moveSpeed;
    }

    /// <summary>
    /// Each call cuts speed by 2 percent and writes it to the move joystick; calls compound, so
    /// three calls take 5 to about 4.71.
    /// </summary>
    public void slowCurrentSpeed()
    {
        moveSpeed *= 0.98f;
        Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * moveSpeed;
    }

    /// <summary>
    /// Recomputes moveSpeed from moveSpeedBase, dropping any ChangeSpeed factors. The loop takes
    /// 1.5 percent off per level above 1: level 3 from base 5 gives 5 × 0.985² ≈ 4.85. Only the
    /// local player writes it to the joystick.
    /// </summary>
    public void updateSpeed()
    {
        moveSpeed = moveSpeedBase;

        int level = m_skillController.level;
        for (int i = 1; i < level; i++)
        {
            moveSpeed *= 0.985f;
        }

        // Grass factor reapplied here because the base recomputation above discards it.
        if (isGrass)
        {
            moveSpeed *= 0.7f;
        }

        if (playerType == EPlayerType.ePlayer)
        {
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * moveSpeed;
        }
    }

    /// <summary>
    /// Sets max and current HP to the same value, so the character starts full.
    /// </summary>
    public void setHP(float _hp)
    {
        hp = _hp;
        GetComponent<HPController>().setMaxHP(hp);
        GetComponent<HPController>().setHP(hp);
    }

    public void SetBlueHp(float _hp)
    {
        GetComponent<HPController>().SetBlueHP(_hp);
    }

    /// <summary>
    /// Sets only current HP through the HPController, leaving max HP as it was.
    /// </summary>
    public void initHP(float _hp, float _hpMax)
    {
        hp = _hp;
        GetComponent<HPController>().setHP(hp);
    }

    /// <summary>
    /// Acts only on a change. Stopping with skill 24 refreshes base attributes, multiplies hitted
    /// by that skill's value1 and shows staticdun; starting with skill 24 refreshes attributes and
    /// hides staticdun. show() runs before isMoving is updated at the end, so it still sees the
    /// previous state.
    /// </summary>
    public void setIsMoving(bool _ismove)
    {
        if (isMoving == _ismove)
            return;

        if (!_ismove)
        {
            {
                if (m_skillController.m_currentSkillList.ContainsKey(24))
                {
                    m_skillController.updateBaseAttributes();
                    hitted = hitted * m_skillController.m_currentSkillList[24].value1;
                    staticdunshow = true;
                    staticdun.SetActive(true);
                }
                // When stopping, isMoving is still true here, so show(false) passes its isMoving
                // check and can fade the body out.
                show(false);
            }

        }
        else
        {
            if (m_skillController.m_currentSkillList.ContainsKey(24))
            {
                m_skillController.updateBaseAttributes();
                staticdunshow = false;
                staticdun.SetActive(false);
            }
            show(true);
        }

        isMoving = _ismove;
    }


    /// <summary>
    /// Resubscribes joystick events only after Start has run once; the first subscription happens
    /// in Start.
    /// </summary>
    void OnEnable()
    {
        if (m_bStarted && playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }
    }

    /// <summary>
    /// Removes both the joystick and the keyboard handlers; removing a handler that was never added
    /// is a no-op for C# events.
    /// </summary>
    void OnDisable()
    {
        if (playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;

            KeyboardController.On_ButtonDown -= On_JoystickMoveStart;
            KeyboardController.On_ButtonPress -= On_JoystickMove;
            KeyboardController.On_ButtonUp -= On_JoystickMoveEnd;
        }
    }

    void OnDestroy()
    {
        if (playerType == EPlayerType.ePlayer)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;

            KeyboardController.On_ButtonDown -= On_JoystickMoveStart;
            KeyboardController.On_ButtonPress -= On_JoystickMove;
            KeyboardController.On_ButtonUp -= On_JoystickMoveEnd;
        }
    }



    /// <summary>
    /// Only the MoveJoy stick is handled.
    /// </summary>
    void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (move.joystickName == "MoveJoy")
        {
            {
                // Velocity is zeroed and isTouchEnd set before the dead check, so a released stick
                // stops sliding even for a dead body.
                rigid_body.velocity = Vector3.zero;
                isTouchEnd = true;
                if (isDead)
                {
                    return;
                }

                checkAnimation();
                setIsMoving(false);
            }
        }
    }

    /// <summary>
    /// A rejected move zeroes the velocity, so the body does not keep its last speed.
    /// </summary>
    void On_JoystickMove(MovingJoystick move)
    {
        if (move.joystickName == "MoveJoy")
        {
            {
                if (!TryMove(move))
                {
                    rigid_body.velocity = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// Returns false without moving when dead, when online and the network check reports it bad,
    /// during a wall jump, or inside the dead zone. Otherwise it pins y, sets velocity and clamps
    /// to the map. It then updates the minimap, movement state, facing, the nail trail and the
    /// pets.
    /// </summary>
    bool TryMove(MovingJoystick move)
    {
        if (isDead)
        {
            return false;
        }

        if (Singleton<GameValues>.Instance.OnNet && Singleton<NetManager>.Instance.isLessStrictNetBad())
        {
            return false;
        }

        if (isJump)
        {
            return false;
        }

        float joyx = move.joystickAxis.x;
        float joyy = move.joystickAxis.y;
        float len = Mathf.Sqrt(joyx * joyx + joyy * joyy);
        // Zero length is rejected before the divisions below.
        if (len == 0)
            return false;

        float x, y;
        x = joyx / len;
        y = joyy / len;

        // Dead zone: axes (0.06, 0.08) have length 0.1 and are refused, while (0.6, 0.8) has
        // length 1 and gives direction (0.6, 0.8).
        if (len < 0.15f)
            return false;

        joyX = move.joystickAxis.x;
        joyY = move.joystickAxis.y;

        playRunSound();

        transform.localPosition = new Vector3(transform.localPosition.x, PlayerEvent.playerY, transform.localPosition.z);

        // Velocity uses the normalized direction, so any tilt beyond the dead zone moves at full
        // moveSpeed.
        rigid_body.velocity = new Vector3(x, 0, y) * moveSpeed;
        modifyPosition();

        // The minimap is told the position of the GameValues player, not necessarily this object.
        if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew
            || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
        {
            if (Singleton<GameValues>.Instance.m_playerEvent != null)
            {
                Singleton<MiniMapManager>.Instance.UpdateMePositon(Singleton<GameValues>.Instance.m_playerEvent.transform);
            }
        }

        setIsMoving(true);
        show(true);

        // Direction of the current stick input, so lastMoveAngle and lastX/lastY point along
        // the latest step.
        float offx = x;
        // Both parts come from the normalized stick direction computed above.
        float offy = y;

        lastMoveAngle = 360f - Utils.getAngle(offx, offy);

        if (!Singleton<GameValues>.Instance.OnNet)				//在线模式下效率太低
        {
            // Offline only: after moving more than 0.7 units from the last drop point, the point
            // resets to the current position, so nails appear at most once per 0.7 units.
            float tempOffx = transform.localPosition.x - nailCurrentPosition.x;
            float tempOffy = transform.localPosition.z - nailCurrentPosition.z;
            float length = Mathf.Sqrt(tempOffx * tempOffx + tempOffy * tempOffy);

            if (length > 0.7f)
            {
                nailCurrentPosition = transform.localPosition;

                if (nail)
                {
                    createNail();
                }

            }
        }


        // The stick direction has non-zero length here, so this never divides by zero.
        lastX = offx / Mathf.Sqrt(offx * offx + offy * offy);
        lastY = offy / Mathf.Sqrt(offx * offx + offy * offy);

        // Pets get OnMove on every accepted move.
        babyMove();

        return true;
    }



    void On_JoystickMoveStart(MovingJoystick move)
    {
        if (move.joystickName == "MoveJoy")
        {
            isTouchEnd = false;
            if (isDead)
            {
                return;
            }
            checkAnimation();
        }
    }

    /// <summary>
    /// Plays one of run1 to run4 at volume 0.5 and blocks further calls for 0.3 s.
    /// </summary>
    public void playRunSound()
    {
        if (canPlayRunSound)
        {
            canPlayRunSound = false;
            // Random.Range with int bounds excludes the upper bound, so index is 1 to 4.
            int index = UnityEngine.Random.Range(1, 5);
            float soundValume = 1f;
            if (playerType != EPlayerType.ePlayer)
            {
                soundValume = 0.3f;
            }
            Singleton<AudioManager>.Instance.playSound("run" + index, transform, 0.5f);
            Invoke("playRunSoundOver", 0.3f);
        }
    }

    private void playRunSoundOver()
    {
        canPlayRunSound = true;
    }

    /// <summary>
    /// Maps the two stick release flags to a joy state: move only, rotate only, both, or none. It
    /// then picks a clip by attack type. In the none and move-only states, types other than 3 to 7
    /// fall back to stand1 or run1. In the two rotate states, a type outside 1 to 7 plays nothing
    /// and the current clip continues.
    /// </summary>
    public void checkAnimation()
    {
        if (!isTouchEnd && m_arrowEvent.istouchEnd)
        {
            joyType = EJoyType.eOnlyMove;
        }
        else if (isTouchEnd && !m_arrowEvent.istouchEnd)
        {
            joyType = EJoyType.eOnlyRotate;
        }
        else if (isTouchEnd && m_arrowEvent.istouchEnd)
        {
            joyType = EJoyType.eNone;
        }
        else if (!isTouchEnd && !m_arrowEvent.istouchEnd)
        {
            joyType = EJoyType.eMoveRotate;
        }

        // Attack type from the arrow event; 1 to 7 select weapon-specific clip names below.
        int index = m_arrowEvent.getAttackType();

        switch (joyType)
        {
            case EJoyType.eNone:
                if (index == 3)
                {
                    play3DAnimation("knifeStand");
                }
                else if (index == 4)
                {
                    play3DAnimation("javelinStand");
                }
                else if (index == 5)
                {
                    play3DAnimation("ShurikenStand");
                }
                else if (index == 6)
                {
                    play3DAnimation("GunStand");
                }
                else if (index == 7)
                {
                    play3DAnimation("DartStand");
                }
                else
                {
                    play3DAnimation("stand1");
                }
                break;

            case EJoyType.eOnlyMove:
                if (index == 3)
                {
                    play3DAnimation("knifeRun");
                }
                else if (index == 4)
                {
                    play3DAnimation("javelinRun");
                }
                else if (index == 5)
                {
                    play3DAnimation("ShurikenRun");
                }
                else if (index == 6)
                {
                    play3DAnimation("GunRun");
                }
                else if (index == 7)
                {
                    play3DAnimation("DartRun");
                }
                else
                {
                    play3DAnimation("run1");
                }
                break;

            case EJoyType.eOnlyRotate:
                if (index == 1)
                {
                    play3DAnimation("stand2");
                }
                else if (index == 2)
                {
                    play3DAnimation("stand3");
                }
                else if (index == 3)
                {
                    play3DAnimation("knifeStand");
                }
                else if (index == 4)
                {
                    play3DAnimation("javelinready");
                }
                else if (index == 5)
                {
                    play3DAnimation("ShurikenReady");
                }
                else if (index == 6)
                {
                    play3DAnimation("GunStand");
                }
                else if (index == 7)
                {
                    play3DAnimation("DartReady");
                }

                break;

            case EJoyType.eMoveRotate:
                if (index == 1)
                {
                    play3DAnimation("run2");
                }
                else if (index == 2)
                {
                    play3DAnimation("run3");
                }
                else if (index == 3)
                {
                    play3DAnimation("knifeRun");
                }
                else if (index == 4)
                {
                    play3DAnimation("javelinReadyRun");
                }
                else if (index == 5)
                {
                    play3DAnimation("ShurikenReadyRun");
                }
                else if (index == 6)
                {
                    play3DAnimation("GunRun");
                }
                else if (index == 7)
                {
                    play3DAnimation("DartReadyRun");
                }
                break;
        }
    }


    /// <summary>
    /// Stops the stand/idle loop, then refuses anything but dead once dead. Hit and attack clips
    /// crossfade and return to checkAnimation after their length. attack2 plays at once and also
    /// reports the attack's end to the arrow event. The _a ready clips wait their length. The four
    /// weapon stand names start the idle loop. Any other name just crossfades.
    /// </summary>
    public void play3DAnimation(string ani)
    {

        // StopCoroutine with a string stops only coroutines started with the string overload,
        // which is how the idle loop is started below.
        StopCoroutine("playStandAndIdleAnimation");

        if (ani != "dead" && isDead)
        {
            return;
        }

        // One-shot clips; the coroutine waits their length and then reselects from the current
        // stick state.
        if (ani == "hit" || ani == "attack"
            || ani == "attack3" || ani == "javelinAttack_b"
            || ani == "ShurikenAttack_b" || ani == "knifeAttack"
            || ani == "GunAttack" || ani == "GunHit"
            || ani == "knifeHit" || ani == "DartAttack")
        {
            char01.CrossFade(ani, _crossFadeTime);
            StartCoroutine("playOldAnimationAfter", ani);
        }
        else if (ani == "attack2")
        {
            // Play without crossfade, so attack2 starts on this frame.
            char01.Play(ani);
            StartCoroutine("playOldAnimationAfterAttack", ani);
        }
        else if (ani == "javelinAttack_a" || ani == "ShurikenAttack_a")
        {
            char01.CrossFade(ani, _crossFadeTime);
            StartCoroutine("playOldAnimationAfterAttackReady", ani);
        }
        else if (ani == "javelinStand" || ani == "ShurikenStand" || ani == "knifeStand" || ani == "GunStand")
        {

            // The loop picks its clip from the hand weapon type, not from the name passed in.
            StartCoroutine("playStandAndIdleAnimation");

        }
        else
        {
            char01.CrossFade(ani, _crossFadeTime);
        }



        oldAni = ani;
    }

    /// <summary>
    /// Type 1 uses stand1 and type 2 uses stand3; types outside 1 to 7 play nothing.
    /// </summary>
    public void resetStandAnimation()
    {
        int index = m_arrowEvent.getAttackType();

        if (index == 1)
        {
            play3DAnimation("stand1");
        }
        else if (index == 2)
        {
            play3DAnimation("stand3");
        }
        else if (index == 3)
        {
            play3DAnimation("knifeStand");
        }
        else if (index == 4)
        {
            play3DAnimation("javelinStand");
        }
        else if (index == 5)
        {
            play3DAnimation("ShurikenStand");
        }
        else if (index == 6)
        {
            play3DAnimation("GunStand");
        }
        else if (index == 7)
        {
            play3DAnimation("DartStand");
        }
    }

    public Animation getChar01()
    {
        return char01;
    }

    string oldAni = "stand1";
    /// <summary>
    /// Waits the clip's length, then reselects from the stick state unless dead. GetClip returns
    /// null for an unknown name, and reading length then throws.
    /// </summary>
    IEnumerator playOldAnimationAfter(string _ani)
    {
        // The delay is measured once at the start; a later speed or clip change does not shorten
        // it.
        float aniTime = char01.GetClip(_ani).length;
        yield return new WaitForSeconds(aniTime);
        if (!isDead)
        {
            checkAnimation();

        }
    }

    /// <summary>
    /// Same wait as above, but also tells the arrow event the attack animation ended before
    /// reselecting.
    /// </summary>
    IEnumerator playOldAnimationAfterAttack(string _ani)
    {
        float aniTime = char01.GetClip(_ani).length;
        yield return new WaitForSeconds(aniTime);
        if (!isDead)
        {
            m_arrowEvent.attackAnimationOver();
            checkAnimation();
        }
    }

    IEnumerator playOldAnimationAfterAttackReady(string _ani)
    {
        float aniTime = char01.GetClip(_ani).length;
        isAttackReady = false;
        yield return new WaitForSeconds(aniTime);
        if (!isDead)
        {
            checkAnimation();
        }
    }

    /// <summary>
    /// Alternates a 3 s stand clip with the matching idle clip for its full length, for javelin,
    /// shuriken, crescent and laser cannon hand types. It exits as soon as the clip it set is no
    /// longer playing, which happens when another animation has taken over.
    /// </summary>
    IEnumerator playStandAndIdleAnimation()
    {
        bool isPlaying = true;
        string aniStr = string.Empty;


        while (true)
        {
            // On the first pass aniStr is still empty, so the takeover check is skipped.
            if (aniStr != string.Empty)
            {
                isPlaying = char01.IsPlaying(aniStr);

                if (!isPlaying)
                {
                    break;
                }
            }

            if (m_arrowEvent.handType == ESkillType.Change_Javelin)
            {
                aniStr = "javelinStand";
            }
            else if (m_arrowEvent.handType == ESkillType.Change_Shuriken)
            {
                aniStr = "ShurikenStand";
            }
            else if (m_arrowEvent.handType == ESkillType.Change_Crescent)
            {
                aniStr = "knifeStand";
            }
            else if (m_arrowEvent.handType == ESkillType.Change_LaserCannon)
            {
                aniStr = "GunStand";
            }

            char01.CrossFade(aniStr,0.2f);
            yield return new WaitForSeconds(3);

            // Ends the loop if something else replaced the stand clip during the 3 s wait.
            isPlaying = char01.IsPlaying(aniStr);
            if (!isPlaying)
            {
                break;
            }

            if (m_arrowEvent.handType == ESkillType.Change_Javelin)
            {
                aniStr = "javelinIdle";

            }
            else if (m_arrowEvent.handType == ESkillType.Change_Shuriken)
            {
                aniStr = "ShurikenIdle";
            }
            else if (m_arrowEvent.handType == ESkillType.Change_Crescent)
            {
                aniStr = "knifeIdle";
            }
            else if (m_arrowEvent.handType == ESkillType.Change_LaserCannon)
            {
                aniStr = "GunIdle";
            }
            char01.CrossFade(aniStr, _crossFadeTime);

            float aniTime = char01.GetClip(aniStr).length;
            yield return new WaitForSeconds(aniTime);
        }
    }


    /// <summary>
    /// Clamps x and z into a square of half side mapSize/2 minus a quarter of pp's x scale. For
    /// mapSize 40 and a pp scale of 1.2 the limit is 20 − 0.3 = 19.7. Any clamp also forces y to
    /// playerY.
    /// </summary>
    void modifyPosition()
    {
        // A larger body is kept farther from the edge because the margin grows with pp's scale.
        float mapSize = Singleton<MapRandomer>.Instance.mapSize / 2f - 0.5f * pp.transform.localScale.x / 2f;
        if (transform.position.x < -mapSize)
        {
            transform.position = new Vector3(-mapSize, playerY, transform.position.z);
        }
        else if (transform.position.x > mapSize)
        {
            transform.position = new Vector3(mapSize, playerY, transform.position.z);
        }

        if (transform.position.z < -mapSize)
        {
            transform.position = new Vector3(transform.position.x, playerY, -mapSize);
        }
        else if (transform.position.z > mapSize)
        {
            transform.position = new Vector3(transform.position.x, playerY, mapSize);
        }
    }

    /// <summary>
    /// Same 0.7-unit nail spacing as in TryMove, but measured in world position and run regardless
    /// of network mode.
    /// </summary>
    public void updateNailAndBubble()
    {
        float currentX = transform.position.x - nailCurrentPosition.x;
        float currentY = transform.position.z - nailCurrentPosition.z;
        float dis = Mathf.Sqrt(currentX * currentX + currentY * currentY);

        if (dis > 0.7f)
        {
            nailCurrentPosition = transform.position;
            if (nail)
                createNail();
        }
    }

    //创建跑动泡泡
    public void createRunBubble()
    {
        // Needs m_bodyctrl, so initBody must have run before Start calls this.
        GameObject runBubble = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/smoke");
        runBubble.transform.parent = m_bodyctrl.EffectMask.transform;
        runBubble.transform.localPosition = new Vector3(0, 0, 0);
        runBubble.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        runBubble.transform.localScale = Vector3.one;
    }

    //创建钉
    public void createNail()
    {
        // Takes a pooled nail arrow and drops it at the feet. It resets its destroy timer, shrinks
        // its collider and sets it standing, with hit 0 plus skill 71's value2 when that skill is
        // known.
        GameObject footMark = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_dingzi");
        footMark.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        footMark.transform.localScale = Vector3.one * 2;
        // Random jitter of ±0.2 on x and z around a point 0.5 behind in z, at height 1.
        footMark.transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.2f, 0.2f), 1, transform.position.z - 0.5f + UnityEngine.Random.Range(-0.2f, 0.2f));
        footMark.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        Transform arrow = footMark.transform.Find("arrow");
        if (arrow)
        {
            arrow.localPosition = new Vector3(0, -0.23f, 0);
            arrow.localRotation = Quaternion.Euler(90, 0, 0);
        }

        footMark.transform.name = "    nail";

        // A reused pooled object may still carry a RadialDestroy; it is destroyed and a fresh one
        // is added below.
        RadialDestroy destroyTmp = footMark.GetComponent<RadialDestroy>();
        if (destroyTmp)
        {
            Destroy(destroyTmp);
        }
        RadialDestroy removeTimer = footMark.AddComponent<RadialDestroy>();
        // Lifetime is skill 71's value1 when SkillManager knows that skill, else 3.5 s.
        if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(71))
        {
            removeTimer.destroyTime = Singleton<SkillManager>.Instance.m_SkillList[71].value1;
        }
        else
        {
            removeTimer.destroyTime = 3.5f;
        }

        removeTimer.type = ESkillType.Change_Radial;

        BoxCollider box = footMark.transform.GetComponent<BoxCollider>();
        if (box)
        {
            box.enabled = true;
            box.size = new Vector3(0.15f, 1f, 0.15f);
        }

        ArrowController ctrl = footMark.GetComponent<ArrowController>();
        ctrl.setPlayer(transform, true);
        ctrl.setArrowType(ESkillType.Change_Radial);
        ctrl.setTrajectory(ESkillType.TYPE_END);
        ctrl.setState(EArrowControl.Stand);
        ctrl.hit = 0;
        if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(71))
        {
            ctrl.hit = ctrl.hit + Singleton<SkillManager>.Instance.m_SkillList[71].value2;
        }
    }

    public bool getIsWudi()
	{
		return wudiObj != null;
	}

    /// <summary>
    /// Online sync. It first runs the monster appear check. With no hero list it removes the effect
    /// at once. Otherwise it keeps or creates the effect while server time is within 3000
    /// (monsters) or 5000 (others) of eTime, and removes it after that.
    /// </summary>
    public void updateWudi(long eTime)
    {
        checkMonsterStartAnimation(eTime);


        if (Singleton<TempNetData>.Instance.herosList == null)
        {
            if (wudiObj)
            {
                Destroy(wudiObj);
            }
            return;
        }

        long serverTime = Singleton<TempNetData>.Instance.serverTime;
        // Server time and eTime share units; only their difference against these thresholds
        // matters here.
        float time = isMonster ? 3000 : 5000;
        if (serverTime - eTime < time)
        {
            if (!wudiObj)
            {
                createWudi();
            }
        }
        else
        {
            if (wudiObj)
            {
                Destroy(wudiObj);
            }
        }
    }

    /// <summary>
    /// Builds the effect under the body's EffectMask, fetching m_bodyctrl first if needed.
    /// </summary>
    void createWudi()
    {
		if (!m_bodyctrl)
		{
			initBody();
		}

        GameObject tmpObj = null;
        // With the relive flag set it also plays Effect/fuhuo and shows the revive tip a fifth of
        // the screen height up. Reading the field directly does not clear it.
        if (m_bReliveFlag)
        {
            tmpObj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/fuhuo");
            tmpObj.transform.parent = m_bodyctrl.EffectMask.transform;
            tmpObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            tmpObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            tmpObj.transform.localScale = Vector3.one * 1f;

            tmpObj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/wudi");
            tmpObj.transform.parent = m_bodyctrl.EffectMask.transform;
            tmpObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            tmpObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            tmpObj.transform.localScale = Vector3.one * 1f;
            wudiObj = tmpObj;

            
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("tips_revive_success"), new Vector3(0f, GameConfigs.height / 10f * 2, 0f), false);
        }
        else
        {
            tmpObj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/wudi");
            tmpObj.transform.parent = m_bodyctrl.EffectMask.transform;
            tmpObj.transform.localPosition = new Vector3(0f, 0f, 0f);
            tmpObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            tmpObj.transform.localScale = Vector3.one * 1f;
            wudiObj = tmpObj;
        }

    }

    /// <summary>
    /// Builds a clip name from the direction, then stand when idle, then skinId. For example, Left
    /// while idle with skin 3 gives player_leftstand3. The direction is then forwarded to the pets.
    /// An unmatched state starts from an empty name.
    /// </summary>
    public void changePlayerState(EDirectionState state)
    {
        string path = string.Empty; ;
        switch (state)
        {
            case EDirectionState.Up:
                path = "player_up";
                break;
            case EDirectionState.Down:
                path = "player_down";
                break;
            case EDirectionState.Left:
                path = "player_left";
                break;
            case EDirectionState.Right:
                path = "player_right";
                break;
        }

        if (!isMoving)
        {
            path += "stand";
        }

        // Only the name is stored in _playerAniName; nothing here plays it.
        path += skinId;

        if (_playerAniName != path)
        {
            _playerAniName = path;
        }

        babyAnimate(state);
    }

    public void setGameOverType(GameConfigs.GameOverType type)
    {
        m_type = type;
    }

    /// <summary>
    /// Runs once, since later calls see isDead. It disables eating and collision and turns pp
    /// toward the hit. It plays the dead clip and the skin's death effect, clears traps, and
    /// reports the death level. For the local player it also removes the joysticks. Finally it
    /// starts the slide, the sounds, and after 0.5 s the fade in dead().
    /// </summary>
    public void playFellGround()
    {
        if (isDead)
        {
            return;
        }

        if (isMonster)//怪物死的特效
        {
            Singleton<PlayerEffect>.Instance.monsterDead(transform);
        }


        isDead = true;
        m_arrowEvent.jiantouShow(false);
        transform.Find("box_eat").GetComponent<BoxCollider>().enabled = false;
        // Body faces 90 degrees from the attacker direction stored by Hitted.
        pp.localRotation = Quaternion.Euler(0, hittedAngle.y + 90, 0);
        // During guide step four the local player skips the dead clip and keeps its current
        // animation.
        if (playerType == EPlayerType.ePlayer && 
            Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth)
        {

        }
        else
        {
            play3DAnimation("dead");
        }

        //皮肤死的表现
        SkinItemConfig skinConfig = Singleton<ConditionManager>.Instance.getSkinItemConfig(skinId);
        if (skinConfig != null)
        {
            string deathshow = skinConfig.deathshow;
            if (deathshow.Length > 0)
            {
                GameObject tmpObj = Singleton<ObjectPool>.Instance.GetObjectByName(deathshow);
                tmpObj.transform.parent = m_bodyctrl.EffectMask.transform;
                tmpObj.transform.localPosition = new Vector3(0f, 0f, 0f);
                tmpObj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                tmpObj.transform.localScale = Vector3.one * 1f;
            }
        }

        if (arrowType == ESkillType.Change_Trap)
        {
            m_arrowEvent.clearTrapList();
        }

        if (playerType == EPlayerType.ePlayer)
        {
            if (Singleton<GameValues>.Instance.OnNet)
            {
                // Payload is arena type, an underscore and the level, e.g. level 7 gives
                // "<arena>_7".
                UmengUtils.m_builder.SendMessageByID(GAEventType.Online_DeadLevel, (new StringBuilder(Singleton<AgeManager>.Instance.arenaType.ToString()).Append("_").Append(m_skillController.level)).ToString());

                if (GameLogic.ModeManager.getModeLimited())
                {
                    GameLogic.UITimeController.startDeadTime();
                }
                else if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited
                   || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
                {
                    GameLogic.UITimeController.start5V5DeadTime();
                }
            }
            else
            {
                UmengUtils.m_builder.SendMessageByID(GAEventType.Offline_DeadLevel, (new StringBuilder(Singleton<AgeManager>.Instance.arenaType.ToString()).Append("_").Append(m_skillController.level)).ToString());
            }
        }

        if (playerType == EPlayerType.ePlayer)
        {
            if (Singleton<GameValues>.Instance.joyparent)
                Destroy(Singleton<GameValues>.Instance.joyparent);
            if (moveJoy)
                moveJoy.GetComponent<EasyJoystick>().enabled = false;
            if (arrowJoy)
                arrowJoy.GetComponent<EasyJoystick>().enabled = false;
        }
        GetComponent<BoxCollider>().enabled = false;
        transform.Find("yinying").gameObject.SetActive(false);
        if (rotateDun)
            rotateDun.gameObject.SetActive(false);
        if (rotateSh)
            rotateSh.gameObject.SetActive(false);

        float rand = UnityEngine.Random.Range(0, 1f);
        string ani = "fellground_left";
        if (rand < 0.5f)
        {
            ani = "fellground_right";
        }

        Invoke("dead", 0.5f);

        // dead1 to dead6, since the int upper bound 7 is excluded.
        int ran = UnityEngine.Random.Range(1, 7);
        Singleton<AudioManager>.Instance.playSound("dead" + ran, transform, 0.5f);

        // The fellground sound follows the death sound 0.05 s later.
        Invoke("playDeadSound", 0.05f);

        for (int i = 0; i < m_babyList.Count; i++)
        {
            Destroy(m_babyList[i].gameObject);
        }
        m_babyList.Clear();
        // Slide direction is the sin and cos of the last hit's y angle on x and z, the same
        // convention as Hitted.
        float x = Mathf.Sin(lastHittedAngle.y * Mathf.PI / 180);
        float y = Mathf.Cos(lastHittedAngle.y * Mathf.PI / 180);
        StartCoroutine(deadMove(new Vector3(x, 0f, y) * 0.05f));

        if (playerType == EPlayerType.eMonster)
        {
            Singleton<MonsterManager>.Instance.monsterDead(GetComponent<MonsterController>());
        }
    }


    /// <summary>
    /// Slides the body over 36 steps 0.01 s apart, clamping to the map after each. The first 10
    /// steps move twice as far.
    /// </summary>
    private IEnumerator deadMove(Vector3 pos)
    {
        for (int i = 0; i < 36; i++)
        {

            // i * 10 / 4 is integer division, so the angle runs 0, 2, 5, 7, 10 … 87 degrees and
            // each step shrinks from full length to almost nothing.
            Vector3 speed = pos * (1f - Mathf.Sin(i * 10 / 4 * Mathf.PI / 180));
            if (i < 10)
            {
                speed = speed * 2;
            }
            transform.Translate(speed);
            modifyPosition();
            yield return new WaitForSeconds(0.01f);
        }

        yield return null;
    }

    void playDeadSound()
    {
       Singleton<AudioManager>.Instance.playSound("fellground", transform, 0.5f);
    }

    public bool getIsDead()
    {
        return isDead;
    }

    /// <summary>
    /// Fades pp from 1 to 0 over 1 s and calls onDeadFinish when the tween finishes.
    /// </summary>
    void dead()
    {
        TweenAlpha ta = pp.gameObject.AddComponent<TweenAlpha>();
        ta.from = 1f;
        ta.to = 0f;
        ta.delay = 0;
        ta.duration = 1f;
        ta.PlayForward();

        // The callback is the only path to onDeadFinish, so removing the tween stops the death
        // flow.
        EventDelegate.Add(ta.onFinished, onDeadFinish);
    }

    /// <summary>
    /// Decides what follows the death fade. Online in the unlimited modes, the local player revives
    /// directly, ends the game or opens the revive panel. In battle royale the player revives
    /// directly or ends the game. The online object is destroyed at the end unless a direct revive
    /// already destroyed it and returned. Offline, AI bodies go to AIManager, and the player
    /// revives, ends the game or opens the panel.
    /// </summary>
    void onDeadFinish()
    {
        if (playerType == EPlayerType.ePlayer)
        {
            Singleton<GameValues>.Instance.camera.transform.parent.GetComponent<CameraManager>().resetCamera();
            Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
        }

        if (Singleton<GameValues>.Instance.OnNet)
        {
			if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimited 
				|| GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew
			    || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew)
			{
				if (playerType == EPlayerType.ePlayer)
				{
					// hasReliveSkill also records the learned skills into
					// TempNetData.m_listLearnedSkills on every call.
					bool hasReliveSkill = this.hasReliveSkill();
					if (hasReliveSkill && TempNetData.Instance.ReviveTimesInARound < TempNetData.Instance.ReliveTimesInOneRound && !TempNetData.Instance.QuitByPlayer)
                    {
						if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew
                            || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew
                            || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
						{
							if (DeviceHelper.isNetworkReady())
							{
								directRevive(true);
								Destroy(gameObject);
								return;
							}
						}
					}

					// Game over when the mode is plain unlimited, the player quit, the level is
					// below ReliveLevel, the round's revives are used up, there is no user id, or
					// the network is down; otherwise the revive panel opens.
					if(GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimited || TempNetData.Instance.QuitByPlayer || Singleton<LevelManager>.Instance.getLevel() <TempNetData.Instance.ReliveLevel
						|| TempNetData.Instance.ReviveTimesInARound >= TempNetData.Instance.ReliveTimesInOneRound
						|| Singleton<UserDataManager>.Instance.UserId == -1
						|| !DeviceHelper.isNetworkReady())
					{
						int score = TempNetData.Instance.score;

						// Score is multiplied by the online multiplier and then the arena
						// multiplier, e.g. 250 × 2 × 3 = 1500.
						score *= Singleton<AgeManager>.Instance.onNetTimes;
                        score *= Singleton<AgeManager>.Instance.getArenaTimes();

						Singleton<UserDataManager>.Instance.setFinalScore(score);                        

						Singleton<UserDataManager>.Instance.setBestScore(score);
						Singleton<UserDataManager>.Instance.setBattleBestScore(score);

						// The arena's best online score only ever goes up, and it is saved only
						// when it changes.
						if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore < score)
						{
							Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxonlineScore = score;
							Singleton<UserDataManager>.Instance.SaveArenaData();
						}

						// Analytics receive the score rounded down to hundreds and the play time
						// to tens by integer division, e.g. 1537 → 1500 and 87 → 80.
						score = score / 100 * 100;
						UmengUtils.m_builder.SendMessageByID(GAEventType.NETSCORE, score.ToString());

						int time = Singleton<UmengDataManager>.Instance.getCurrentGameTime();

						time = (time / 10) * 10;
						UmengUtils.m_builder.SendMessageByID(GAEventType.NETEACHTIME, time.ToString());

						Debugger.Log("quit player dead quit");
						GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);
					}
					else
					{
						TempNetData.Instance.addShowRevivePanelTimes();
						Singleton<NativeDataManager>.Instance.setFirstReliveByAd();
						UIManager.CreateUI(UIType.UI_RelivePanel);
					}
				}
			}
            else if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                if (playerType == EPlayerType.ePlayer)
                {
                    bool hasReliveSkill = this.hasReliveSkill();
                    if (hasReliveSkill && TempNetData.Instance.ReviveTimesInARound < TempNetData.Instance.ReliveTimesInOneRound && !TempNetData.Instance.QuitByPlayer)
                    {
                       if (DeviceHelper.isNetworkReady())
					   {
						   directRevive(true);
						   Destroy(gameObject);
						   return;
					   }
                    }
                    Singleton<NetManager>.Instance.quitTaskLoop(NetConfig.SocketName);
                    GameConfigs.GameOver(GameConfigs.GameOverType.GameOver_BattleRoyale);
                }
            }
                
            Destroy(gameObject);
        }
        else
        {
            // Offline, non-player bodies are handed to AIManager and never reach the revive logic.
            if (playerType != EPlayerType.ePlayer)
            {
                Singleton<AIManager>.Instance.destoryAI(gameObject);
            }
            else
            {
                // A direct offline revive needs the relive skill, revives left, no player quit and
                // a ready network.
                bool hasReliveSkill = this.hasReliveSkill();
                if (hasReliveSkill && TempNetData.Instance.ReviveTimesInARound < TempNetData.Instance.ReliveTimesInOneRound && !TempNetData.Instance.QuitByPlayer)
                {
                   if (DeviceHelper.isNetworkReady())
					{
						directRevive(false);
						Destroy(gameObject);
						return;
					}
                }

                // The offline game-over test matches the online one, minus the mode check, plus
                // guide step four.
                if (TempNetData.Instance.QuitByPlayer || Singleton<LevelManager>.Instance.getLevel() < TempNetData.Instance.ReliveLevel
                    || TempNetData.Instance.ReviveTimesInARound >= TempNetData.Instance.ReliveTimesInOneRound
                    || Singleton<UserDataManager>.Instance.UserId == -1
                    || !DeviceHelper.isNetworkReady()
                    || Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth)
                {
                    if (Debugger.ifLog)
                    {
                        Debugger.Log("kestrel : quitByself : " + TempNetData.Instance.QuitByPlayer + " userlv : " + Singleton<LevelManager>.Instance.getLevel() + " reliveLv is " + TempNetData.Instance.ReliveLevel + " relivetimes is " + TempNetData.Instance.ReliveTimes + " reliveTimesPerRound is " + TempNetData.Instance.ReliveTimesInOneRound + " net is " + DeviceHelper.isNetworkReady());
                    }
                    // Offline score is the level manager's total times the arena multiplier, with
                    // no online multiplier.
                    int realtotalScore = Singleton<LevelManager>.Instance.totalCount;

                    {
                        realtotalScore *= Singleton<AgeManager>.Instance.getArenaTimes();
                    }

                    if (Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore < realtotalScore)
                    {
                        Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].maxofflineScore = realtotalScore;
                        Singleton<UserDataManager>.Instance.SaveArenaData();
                    }

                    Singleton<UserDataManager>.Instance.setFinalScore(realtotalScore);
                    Singleton<UserDataManager>.Instance.setBestScore(realtotalScore);
                    Singleton<UserDataManager>.Instance.setAIBestScore(realtotalScore);
                    realtotalScore = realtotalScore / 100 * 100;
                    UmengUtils.m_builder.SendMessageByID(GAEventType.SCORE, realtotalScore.ToString());

                    int time = Singleton<UmengDataManager>.Instance.getCurrentGameTime();
                    time = time / 10 * 10;
                    UmengUtils.m_builder.SendMessageByID(GAEventType.EACHTIME, time.ToString());

                    // A 5v5 match type stored through setGameOverType picks the match game-over
                    // screen.
                    if(m_type == GameConfigs.GameOverType.GameOver_5v5Match)
                        GameConfigs.GameOver(GameConfigs.GameOverType.GameOver_5v5Match);
                    else
                        GameConfigs.GameOver(GameConfigs.GameOverType.GameOver);

                    if (Singleton<GameValues>.Instance.quitGameBtn != null)
                        Singleton<GameValues>.Instance.quitGameBtn.SetActive(false);
                }
                else
                {
                    // Saves scale, position and score into TempNetData before opening the revive
                    // panel.
                    TempNetData.Instance.addShowRevivePanelTimes();
                    Singleton<NativeDataManager>.Instance.setFirstReliveByAd();
                    TempNetData.Instance.m_fPlayerScale = this.playerCurrentScale;
                    TempNetData.Instance.m_offLinePlayerPos = this.transform.position;
                    TempNetData.Instance.m_nOffLineScore = m_skillController.totalCount;
                    UIManager.CreateUI(UIType.UI_RelivePanel);
					Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Online, it stamps the revive time in whole seconds, counts a revive panel showing, clears
    /// pets and ends the death timer. Offline, it creates a new player at the saved x and z and
    /// relearns the saved skills as level skills. It then restores the score and joysticks and
    /// reapplies this body's scale. Both paths report a hero revive.
    /// </summary>
    private void directRevive(bool bOnNet)
    {
        if (bOnNet)
        {
            long nowTicks = System.DateTime.Now.Ticks;
            // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds.
            long nowsec = nowTicks / 10000000;
            TempNetData.Instance.OnlineReliveSecTime = nowsec;

            TempNetData.Instance.addShowRevivePanelTimes();
            Singleton<NativeDataManager>.Instance.setFirstReliveByAd();

            Singleton<BabyManager>.Instance.clear();

            Singleton<EnemyManager>.Instance.isShowingMachine = false;
            GameLogic.UITimeController.isDeadTimeEnd = true;
        }
        else
        {
            TempNetData.Instance.addShowRevivePanelTimes();
            Singleton<NativeDataManager>.Instance.setFirstReliveByAd();
            // The new player must exist before the skill and scale calls below, which go through
            // GameValues rather than this object.
            GameObject player = Singleton<GameValues>.Instance.createPlayer(true);
            if (player != null)
            {
                player.transform.position = new Vector3(TempNetData.Instance.m_offLinePlayerPos.x, PlayerEvent.playerY, TempNetData.Instance.m_offLinePlayerPos.z);
            }

            //技能
            for(int i = 0; i < Singleton<TempNetData>.Instance.m_listLearnedSkills.Count; ++i)
            {
                Singleton<GameValues>.Instance.m_skillController.switchSkillType(Singleton<TempNetData>.Instance.m_listLearnedSkills[i], ELearnSkillType.eLevel, false);
            }
            Singleton<GameValues>.Instance.m_skillController.totalCount = Singleton<TempNetData>.Instance.m_nOffLineScore;

            if (Singleton<GameValues>.Instance.moveJoy)
            {
                Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = true;
            }

            if(Singleton<GameValues>.Instance.arrowJoy)
            {
                Singleton<GameValues>.Instance.arrowJoy.GetComponent<EasyJoystick>().enabled = true;
            }
            Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(this.playerCurrentScale);
        }



        LorvelixUtils.ReportRelive(LorvelixUtils.RELIVE_TYPE.RELIVE_TYPE_HERO);
    }

    /// <summary>
    /// Looks for Relive_Skill in the learned skills, and in the skin skills only if none was found.
    /// Along the way it records every skill except Special_BlueHP into
    /// TempNetData.m_listLearnedSkills.
    /// </summary>
    private bool hasReliveSkill()
    {
        bool hasReliveSkill = false;
        for (int i = 0; i < GetComponent<SkillController>().m_learnSkillList.Count; i++)
        {
            if (GetComponent<SkillController>().m_learnSkillList[i] == ESkillType.Relive_Skill)
            {
                hasReliveSkill = true;
            }

            if (GetComponent<SkillController>().m_learnSkillList[i] != ESkillType.Special_BlueHP)
                Singleton<TempNetData>.Instance.m_listLearnedSkills.Add((int)GetComponent<SkillController>().m_learnSkillList[i]);
        }

        if (!hasReliveSkill)
        {
            for (int i = 0; i < GetComponent<SkillController>().m_skinSkillList.Count; i++)
            {
                if (GetComponent<SkillController>().m_skinSkillList[i] == ESkillType.Relive_Skill)
                    hasReliveSkill = true;

                // Skin skills are inserted at index i, clamped to the list length, which puts them
                // ahead of the learned ones in their own order when none is skipped.
                if (GetComponent<SkillController>().m_skinSkillList[i] != ESkillType.Special_BlueHP)
                    Singleton<TempNetData>.Instance.m_listLearnedSkills.Insert(Math.Min(i, Singleton<TempNetData>.Instance.m_listLearnedSkills.Count), (int)GetComponent<SkillController>().m_skinSkillList[i]);
            }
        }

        return hasReliveSkill;
    }

    /// <summary>
    /// Plays the direction clip on pp's Animator; an unmatched state leaves the name empty and
    /// nothing plays.
    /// </summary>
    public void changePlayerState1(EDirectionState state)
    {
        string path = string.Empty; ;
        switch (state)
        {
            case EDirectionState.Up:
                path = "player_up";
                break;
            case EDirectionState.Down:
                path = "player_down";
                break;
            case EDirectionState.Left:
                path = "player_left";
                break;
            case EDirectionState.Right:
                path = "player_right";
                break;
        }

        if (path != string.Empty)
            pp.GetComponent<Animator>().Play(path);
    }

    /// <summary>
    /// Fades all child sprites and pp/name in or out. It acts only when staticMiss is on and the
    /// requested visibility differs from isMoving.
    /// </summary>
    public void show(bool isshow)
    {
        if (!staticMiss)
            return;

        // setIsMoving calls this before updating isMoving, so the comparison is against the
        // previous movement state.
        if (isMoving == isshow)
            return;

        // While its arrow is flying, the local player is not faded out here.
        if (!isshow && isArrowMoving)
        {

            if (playerType == EPlayerType.ePlayer)
                return;
        }

        renderDic = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int n = 0; n < renderDic.Length; ++n)
        {
            tweenAlpha(renderDic[n].gameObject, isshow);
        }
        tweenAlpha(transform.Find("pp").Find("name").gameObject, isshow);
    }

    //弹道飞行时隐藏英雄
    public void arrowshow(bool isarrowshow)
    {
        // Records isArrowMoving and fades to match, only when staticMiss is on and the value
        // changes.
        if (!staticMiss)
            return;

        if (isArrowMoving == isarrowshow)
            return;

        // The flag is stored before the early return, so a hide request while moving still updates
        // it without fading.
        isArrowMoving = isarrowshow;
        if (!isarrowshow && isMoving)
            return;

        renderDic = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
        for (int n = 0; n < renderDic.Length; ++n)
        {
            tweenAlpha(renderDic[n].gameObject, isarrowshow);
        }
        tweenAlpha(transform.Find("pp").Find("name").gameObject, isarrowshow);
    }

    /// <summary>
    /// Replaces any running TweenAlpha with a 0.5 s fade.
    /// </summary>
    private void tweenAlpha(GameObject _obj, bool isshow)
    {
        if (_obj.GetComponent<TweenAlpha>())
        {
            Destroy(_obj.GetComponent("TweenAlpha"));
        }

        TweenAlpha ta = _obj.AddComponent<TweenAlpha>();
        // 1 - 1 is 0, so showing fades 0 → 1 and hiding fades 1 → 0.
        ta.from = isshow ? 1 - 1 : 1;
        ta.to = isshow ? 1 : 1 - 1;
        ta.delay = 0;
        ta.duration = 0.5f;
        ta.PlayForward();
    }

    /// <summary>
    /// Disables the obstacle box and, through throughWall, makes Wall triggers start a jump.
    /// </summary>
    public void setThroughWall()
    {
        throughWall = true;
        transform.Find("box_obstacle").GetComponent<BoxCollider>().enabled = false;
    }

    public void setThroughBlankG()
    {
        transform.Find("box_blankground").GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// Switches the arrow type and prefab path and resets radialTime and base attributes. It then
    /// applies per-type tweaks read from m_currentSkillList by the type's int value, which throws
    /// if the type is not held.
    /// </summary>
    public void changeArrow(ESkillType type)
    {
        m_skillList.Add(type);
        arrowType = type;
        arrowPath = Utils.getArrowPath(arrowType);

        resetAllArrowsAttributes();

        Dictionary<int, SkillData> list = m_skillController.m_currentSkillList;
        if (type == ESkillType.Change_Radial)
        {
            radialTime = list[(int)type].value1;
        }
        // Sniper divides the attack interval, e.g. 0.5 with value4 2 gives 0.25.
        if (type == ESkillType.Special_Sniper)
        {
            hitInter /= list[(int)type].value4;
        }
    }

    private void resetAllArrowsAttributes()
    {
        radialTime = 1f;
        m_skillController.updateBaseAttributes();
    }

    //击退
    //根据攻击者方向指明被击退方向
    public void Hitted(Vector3 angle, float _repel)
    {
        // Ignored while a previous knockback is still running.
        if (isHitted)
        {
            return;
        }

        float curRepel = _repel;
        if (canHitBack == false)
        {
            curRepel = 0;
        }

        hittedAngle = angle;
        float x = Mathf.Sin(angle.y * Mathf.PI / 180);
        float y = Mathf.Cos(angle.y * Mathf.PI / 180);

        // Knockback step is 0.03 × repel, or 0 when canHitBack is off, cut to 30 percent in the
        // eHot arena. back() moves 7, 6, … 1 times the step, so repel 1 gives 28 × 0.03 = 0.84
        // units in total.
        float speed = 0.03f * curRepel;
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            speed *= 0.3f;
        }
        StartCoroutine(back(new Vector3(x, 0f, y) * speed));

        // The hit animation and body reaction still play when the repel is 0.
        int index = m_arrowEvent.getAttackType();
        if (index == 6)
        {
            play3DAnimation("GunHit");
        }
        else if (index == 3)
        {
            play3DAnimation("knifeHit");
        }
        else
        {
            play3DAnimation("hit");
        }

        m_bodyctrl.Hitted();
    }

    public void CritAnimation()
    {
        GameObject crit = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/Animator/CritAnimate");
        crit.transform.parent = this.transform;
        crit.transform.localScale = Vector3.one;
        crit.transform.name = "crit";

        crit.transform.localRotation = Quaternion.Euler(90, 0f, 0);
    }

    IEnumerator back(Vector3 pos)
    {
        // Set for the whole knockback, so Hitted and wall jumps are blocked until it ends or the
        // object goes inactive.
        isHitted = true;
        for (int i = 0; i < 7; i++)
        {
            if (gameObject != null && gameObject.activeSelf)
            {
                // Step multipliers 7 down to 1 make the push fast at first and slow at the end,
                // with a map clamp after each.
                transform.Translate(pos * (7 - i));
                modifyPosition();
                yield return new WaitForSeconds(0.01f);
            }
            else
                break;
        }
        isHitted = false;
        yield return null;
    }

    public void setLastHitAngle(Vector3 angle)
    {
        lastHittedAngle = angle;
    }

    /// <summary>
    /// Spawns a pooled pet named after the skill type within ±1 of the player and attaches the
    /// behavior for that type. Types with no case get no behavior but are still added to the list.
    /// </summary>
    public void createBaby(ESkillType _type)
    {
        GameObject tmpObject = Singleton<ObjectPool>.Instance.GetObjectByName("Baby/" + _type.ToString());
        tmpObject.transform.parent = Singleton<GameValues>.Instance.BabyObjects.transform;
        tmpObject.transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-1f, 1f), 1f, transform.position.z + UnityEngine.Random.Range(-1f, 1f));
        tmpObject.transform.localRotation = Quaternion.identity;

        switch (_type)
        {
            case ESkillType.Pet_DirectionSameBaby:
                tmpObject.AddComponent<BabyDirectionSame>().setPlayer(transform);
                break;
            case ESkillType.Pet_BoomerangBaby:
                // The boomerang pet alone is parented to the player, at a random local offset
                // within ±2 on x and z.
                tmpObject.transform.parent = transform;
                tmpObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-2f, 2f), 0f, UnityEngine.Random.Range(-2f, 2f));
                tmpObject.AddComponent<BabyBoomerang>().setPlayer(transform);
                break;
            case ESkillType.Pet_TrackBaby:
                tmpObject.AddComponent<BabyTrack>().setPlayer(transform);
                break;
            case ESkillType.Pet_ObliqueBaby:
                tmpObject.AddComponent<BabyOblique>().setPlayer(transform);
                break;
            case ESkillType.Pet_Shuriken:
                tmpObject.AddComponent<BabyShuriken>().setPlayer(transform);
                break;
            case ESkillType.Pet_LaserCannonBaby:
                tmpObject.AddComponent<BabyLaserCannon>().setPlayer(transform);
                break;
            case ESkillType.Pet_SickleBaby:
                tmpObject.AddComponent<BabySickle>().setPlayer(transform);
                break;
            case ESkillType.Pet_BombCircle:
                tmpObject.AddComponent<BabyBombCircle>().setPlayer(transform);
                break;
        }
        m_babyList.Add(tmpObject.transform);
    }

    public void OnNetBaby(GameObject obj)
    {
        m_babyList.Add(obj.transform);
    }

    /// <summary>
    /// Each broadcast below requires every listed pet to carry a BabyBase.
    /// </summary>
    public void babyAutoShoot()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().setAutoShoot();
        }
    }

    public void babyShoot()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnShoot();
        }
    }

    public void babyShootOver()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnShootOver();
        }
    }

    public void babyMove()
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnMove();
        }
    }

    public void babyAnimate(EDirectionState state)
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].GetComponent<BabyBase>().OnAnimate(state);
        }
    }

    public void babyShow(bool isshow)
    {
        for (int i = 0; i < m_babyList.Count; i++)
        {
            m_babyList[i].gameObject.SetActive(isshow);
        }
    }

    /// <summary>
    /// Adds at most one shield per call. The total is capped at 2 and at one per held skill among
    /// 33 and 118.
    /// </summary>
    public void getShield(long startTime = 0)
    {
        // A start time only replaces one already stored; while none is stored it stays 0.
        if (shieldStartTime != 0 && startTime != 0)
        {
            shieldStartTime = startTime;
        }

        // Returns early once both slots are filled.
        if (shieldCount >= 2)
        {
            return;
        }

        int maxShield = 0;
        if (m_skillController.m_currentSkillList.ContainsKey(33))
        {
            maxShield++;
        }
        if (m_skillController.m_currentSkillList.ContainsKey(118))
        {
            maxShield++;
        }

        //原本盾的个数已超过现最大值
        if (shieldCount >= maxShield)
        {
            return;
        }

        // The first shield sits at local y 1 on the orbit parent, and the second opposite it at y
        // -1.
        if (shieldCount == 0)
        {
            GameObject tmp = Singleton<ObjectPool>.Instance.GetObjectByName("player/weapon/dun");
            tmp.transform.parent = rotateDun;
            tmp.transform.localScale = Vector3.one * 1f;

            tmp.transform.localPosition = new Vector3(0, 1, 0);
            tmp.transform.localRotation = Quaternion.Euler(Vector3.zero);

            m_shield.Add(tmp);
            if (startTime != 0)
            {
                int angle = getStartAngle(shieldStartTime);
                rotateDun.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x, angle, rotateSh.eulerAngles.z);
            }
        }
        else if (shieldCount == 1)
        {

            GameObject tmp = Singleton<ObjectPool>.Instance.GetObjectByName("player/weapon/dun");
            tmp.transform.parent = rotateDun;
            tmp.transform.localScale = Vector3.one * 1f;
            // Opposite the first shield, so the two orbit 180 degrees apart.
            tmp.transform.localPosition = new Vector3(0, -1, 0);
            tmp.transform.localRotation = Quaternion.Euler(Vector3.zero);

            m_shield.Add(tmp);
        }
        else
        {
            return;
        }

        shieldCount++;
    }

    /// <summary>
    /// Adds shurikens until the count matches the skills: 34 gives one, 119 one, and 132 three, for
    /// at most five. The list never shrinks here.
    /// </summary>
    public void getShuriken(long startTime = 0)
    {
        if (shurikenStartTime != 0 && startTime != 0)
        {
            shurikenStartTime = startTime;
        }

        int maxShuriken = 0;
        if (m_skillController.m_currentSkillList.ContainsKey(34))
        {
            maxShuriken++;
        }
        if (m_skillController.m_currentSkillList.ContainsKey(119))
        {
            maxShuriken++;
        }
        if (m_skillController.m_currentSkillList.ContainsKey(132))
        {
            maxShuriken += 3;
        }

        // Topping up by count makes repeated calls add only the missing shurikens.
        while (m_shuriken.Count < maxShuriken)
        {
            GameObject tmp = Singleton<ObjectPool>.Instance.GetObjectByName("player/weapon/biao");
            tmp.transform.parent = rotateSh;
            tmp.transform.localScale = Vector3.one * 1f;

            // Each sits on a radius-2 circle at its index × 72 degrees, so five fill the circle at
            // 0, 72, 144, 216 and 288.
            float x = 2 * Mathf.Cos(m_shuriken.Count * 72f * Mathf.PI / 180);
            float z = 2 * Mathf.Sin(m_shuriken.Count * 72f * Mathf.PI / 180);
            tmp.transform.localPosition = new Vector3(x, z, 0);
            tmp.transform.localRotation = Quaternion.Euler(90, 0, 0);

            m_shuriken.Add(tmp);

            if (startTime != 0)
            {
                int angle = getStartAngle(shurikenStartTime);
                rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x, -angle, rotateDun.eulerAngles.z);
            }
        }
    }


    /// <summary>
    /// Skips dead characters. It drives skill 68 drift, spins the shield and shuriken parents, and
    /// every fifth frame updates grass for the local player in battle royale, qualifying and 5v5
    /// limited modes.
    /// </summary>
    void FixedUpdate()
    {
        if (isDead)
        {
            return;
        }

        if (playerType == EPlayerType.ePlayer)
        {
            if (m_skillController)
            {
                // Skill 68 keeps the local player sliding along its last direction while idle,
                // clamped to the map.
                if (m_skillController.m_currentSkillList.ContainsKey(68))
                {
                    if (!isMoving)
                    {
                        transform.Translate(new Vector3(lastX, 0, lastY) * Time.deltaTime * moveSpeed);
                        modifyPosition();
                    }
                }
            }
        }

        // Online the orbit angle comes from synced time so all clients match; offline, shields
        // turn 120 degrees per second.
        if (rotateDun != null && shieldCount > 0)
        {
            if (Singleton<GameValues>.Instance.OnNet)
            {
                int angle = getStartAngle(shieldStartTime);
                rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x, angle, rotateDun.eulerAngles.z);
            }
            else
            {
                // Offline spin accumulates from the current euler angle each physics step.
                rotateDun.localRotation = Quaternion.Euler(rotateDun.eulerAngles.x, rotateDun.eulerAngles.y + 120f * Time.deltaTime, rotateDun.eulerAngles.z);
            }
        }
        if (rotateSh != null && m_shuriken.Count > 0)
        {
            if (Singleton<GameValues>.Instance.OnNet)
            {
                int angle = getStartAngle(shurikenStartTime);
                rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x, -angle, rotateSh.eulerAngles.z);
            }
            else
            {
                rotateSh.localRotation = Quaternion.Euler(rotateSh.eulerAngles.x, rotateSh.eulerAngles.y - 180f * Time.deltaTime, rotateSh.eulerAngles.z);
            }
        }

        if (Time.frameCount % 5 == 0)
        {
            if (playerType == EPlayerType.ePlayer)
            {
                if (GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale
                    || GameLogic.ModeManager.getModeType() == EModeType.eQualifying
                    || GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited)
                {
                    ProcessGrass();
                }
            }
        }
    }

    /// <summary>
    /// Converts the time elapsed since startTime into an angle from 0 to 359.
    /// </summary>
    int getStartAngle(long startTime)
    {
        long tmpTime = 0;

        if (TempNetData.Instance.herosList != null)
        {
            // Room time is now minus the local room-entry time plus the hero list's entry time;
            // with no hero list it stays 0.
            tmpTime = NetUtil.GetTimeStamp() - TempNetData.Instance.enterRoomTime + TempNetData.Instance.herosList.enterRoomTime;
        }
        long angleTime = tmpTime - startTime;
        // e.g. 12345 elapsed → 12345 % 3600 = 1545 → 154 degrees. A negative elapsed value gives a
        // negative angle, because C# % keeps the sign.
        angleTime = angleTime % 3600;
        angleTime = angleTime / 10;
        return (int)angleTime;
    }

    /// <summary>
    /// Accepts at most one hit per 0.3 s and records the time when it does, so a true result uses
    /// up the window.
    /// </summary>
    public bool getCanHitted()
    {
        if (Time.time - hittedTime > hittedInterval)
        {
            hittedTime = Time.time;

            return true;
        }
        else
        {
            return false;
        }
    }

    public ESkillType getType()
    {
        return arrowType;
    }

    /// <summary>
    /// Returns false when there is no skill controller, and otherwise whether the type's int value
    /// is a key of the current skill list.
    /// </summary>
    public bool contains(ESkillType _type)
    {
        if (!m_skillController)
        {
            return false;
        }
        if (m_skillController.m_currentSkillList.ContainsKey((int)_type))
        {
            return true;
        }
        return false;
    }

    public ESkillType getArrowTypePrivate()
    {
        return arrowTypePrivate;
    }

    /// <summary>
    /// Recomputes realDistance from distance, arrowType and trajectory.
    /// </summary>
    public void updateRealDistance()
    {
        // The Around trajectory fixes the range at 1.5 and returns before the trajectory factors
        // below.
        if (m_arrowEvent.trajectory == ESkillType.Trajectory_Around)
        {
            realDistance = 1.5f;
            return;
        }
        else
        {
            switch (arrowType)
            {
                case ESkillType.Change_BombCircle:
                    realDistance = distance * 2.3f;
                    break;
                case ESkillType.Change_BombCross:
                    realDistance = distance * 5.5f;
                    break;
                case ESkillType.Change_Boomerang:
                    realDistance = distance * 1.5f;
                    break;
                case ESkillType.Change_Cross:
                    realDistance = distance * 0.5f;
                    break;
                case ESkillType.Change_Dumbbell:
                    realDistance = distance * 1.5f;
                    break;
                case ESkillType.Change_FireBall:
                    realDistance = distance * 1.5f;
                    break;
                case ESkillType.Change_Shuriken:
                    realDistance = distance * 1.5f;
                    break;
                case ESkillType.Special_Sniper:
                    realDistance = distance;
                    break;
                case ESkillType.Change_Track:
                    realDistance = distance * 1.2f;
                    break;
                case ESkillType.Change_Sickle:
                    realDistance = distance * 1.5f;
                    break;
                case ESkillType.Change_LaserCannon:
                    realDistance = distance / 0.7f;
                    break;
                case ESkillType.Change_Radial:
                    realDistance = distance;
                    break;
                case ESkillType.Melee_LightSaber:
                    realDistance = distance + 1;
                    break;
                case ESkillType.Melee_Sickle:
                    realDistance = 2f;
                    break;
                case ESkillType.Change_MonsterFireBall:
                    realDistance = distance;
                    break;
            }
        }

        // Curve-small adds 10 percent and fold removes 20 percent, e.g. distance 6 with
        // Change_Boomerang and fold gives 9 × 0.8 = 7.2. Types without a case keep their previous
        // range before these factors.
        if (m_arrowEvent.trajectory == ESkillType.Trajectory_CurveSmall)
        {
            realDistance = realDistance * 1.1f;
        }
        else if (m_arrowEvent.trajectory == ESkillType.Trajectory_Fold)
        {
            realDistance = realDistance * 0.8f;
        }
    }

    public float getRealDistance()
    {
        return realDistance;
    }

    /// <summary>
    /// Sets the flag when the player walks through walls, when the trajectory is Around, or for the
    /// five listed arrow types; any other case leaves it as it was.
    /// </summary>
    public void updateArrowTypeThroughWall()
    {
        if (throughWall)
        {
            arrowTypeThroughWall = true;
        }
        else
        {
            if (m_arrowEvent.trajectory == ESkillType.Trajectory_Around)
            {
                arrowTypeThroughWall = true;
                return;
            }
            switch (arrowType)
            {
                case ESkillType.Melee_LightSaber:
                case ESkillType.Melee_Sickle:
                case ESkillType.Change_LaserCannon:
                case ESkillType.Change_Radial:
                case ESkillType.Change_BombCircle:
                    arrowTypeThroughWall = true;
                    break;
                default:
                    break;
            }
        }
    }

    public bool isArrowTypeThroughWall()
    {
        return arrowTypeThroughWall;
    }

    /// <summary>
    /// Marks this as a monster, stores the server entity id and hides the hand weapon. If the
    /// appear animation has already started and a player exists, it aims at that player's position.
    /// </summary>
    public void monsterInit(SocketHeroData monsterData)
    {
        isMonster = true;
        eid = monsterData.entityId;
        hideHandWeapon();

        if (Singleton<GameValues>.Instance.player && monsterAppearAnimation)
        {
            Vector3 pos = Singleton<GameValues>.Instance.player.transform.localPosition;
            m_arrowEvent.changeArrowAngle(pos.x, pos.y);
        }
    }

    public void hideHandWeapon()
    {
        m_arrowEvent.hideHandWeapon();
    }

    /// <summary>
    /// Runs once per monster. Within 2250 server time units of spawn it plays the appear clip and
    /// effect, then returns to stand1 after 2.2 s; otherwise it goes straight to stand1.
    /// </summary>
    public void checkMonsterStartAnimation(long eTime)
    {
        if (!isMonster || monsterAppearAnimation)
        {
            return;
        }

        monsterAppearAnimation = true;
        long serverTime = Singleton<TempNetData>.Instance.serverTime;
        float time = 2250f;
        // Late joiners skip the appear sequence because the spawn is already past the window.
        if ((serverTime - eTime) < time)
        {
            if (Debugger.ifLog)
            {
                Debugger.Log("---------------------");
                Debugger.Log(new StringBuilder("server time :").Append(serverTime).ToString());
                Debugger.Log(new StringBuilder("etime :").Append(eTime).ToString());
                Debugger.Log(new StringBuilder("time :").Append(serverTime - eTime).ToString());
            }
            play3DAnimation("appear");
            Singleton<PlayerEffect>.Instance.monsterAppear(transform);
            StartCoroutine(playStartAnimationAfterStand(2.2f));
        }
        else
        {
            play3DAnimation("stand1");
        }
    }

    IEnumerator playStartAnimationAfterStand(float playTime)
    {
        yield return new WaitForSeconds(playTime);
        if (!isDead)
        {
            Debugger.Log("play3DAnimation ---------------------- stand1");
            play3DAnimation("stand1");
        }
    }

    /// <summary>
    /// Runs for the local player. In grass it applies the slow-down and shows enemies that are also
    /// in grass only within 3 units. It makes the 7×7 tiles around itself half transparent. Out of
    /// grass it restores every tile, hides grass enemies, and shows black-room enemies only if this
    /// player is in a black room too. Any tile change rebuilds the grass meshes.
    /// </summary>
    private bool ProcessGrass()
    {
        // My in grass result
        bool isInGrass = IsInGrass();

        // Update my color
        bool hasTileChanged = false;
        if (isInGrass)
        {
            IsGrass = true;

            List<GameObject> enemyList = Singleton<EnemyManager>.Instance.getAllEnemys();

            if(enemyList != null && enemyList.Count > 0)
            {
                PlayerEvent gameObjectPlayerEvent = null;
                for (int i = 0; i < enemyList.Count; ++i)
                {
                    gameObjectPlayerEvent = enemyList[i].GetComponent<PlayerEvent>();
                    if (gameObjectPlayerEvent != null && gameObjectPlayerEvent.playerType == EPlayerType.eEnemy)
                    {
                        if (gameObjectPlayerEvent.IsInGrass())
                        {
                            // Enemies in grass are visible only within 3 world units of this
                            // player.
                            if ((this.transform.position - gameObjectPlayerEvent.transform.position).magnitude <= 3f)
                            {
                                gameObjectPlayerEvent.SetBodyVisible(true);
                            }
                            else
                            {
                                gameObjectPlayerEvent.SetBodyVisible(false);
                            }
                        }
                        else if (gameObjectPlayerEvent.IsInBlackRoom())
                        {
                            gameObjectPlayerEvent.SetBodyVisible(false);
                        }
                        else
                        {
                            gameObjectPlayerEvent.SetBodyVisible(true);
                        }
                    }
                }
            }
            
            // Find center
            int xStart = (int)(transform.position.x + 0.5f) - 3;
            // Rounds the position to a cell with +0.5 and an int cast, then steps back 3 to start
            // the 7×7 window; x 10.7 → 11 − 3 = 8, covering cells 8 to 14. The cast truncates
            // toward zero, so the +0.5 rounds only for non-negative coordinates.
            int yStart = (int)(transform.position.z + 0.5f) - 3;

            string pos = string.Empty;

            // Stores all the grass that need to be transparent
            List<string> gridArea = new List<string>();
            for (int x = 0; x <= 6; ++x)
            {
                for (int y = 0; y <= 6; ++y)
                {
                    // Keys are "x:y" strings, the same form passed to GetGrassTileByPos.
                    pos = (xStart + x) + ":" + (yStart + y);
                    gridArea.Add(pos);
                }
            }

            // Get the grass that need to be recover
            List<string> cacheKeys = new List<string>(viewGrassTileCache.Keys);
            GameObject tile;
            Renderer tileRender;
            Color matColor;
            // The keys were copied into a list first because removing entries while enumerating
            // the dictionary itself would throw.
            for (int i = 0; i < cacheKeys.Count; ++i)
            {
                pos = cacheKeys[i];
                if (!gridArea.Contains(pos))
                {
                    tile = viewGrassTileCache[pos];
                    tileRender = tile.GetComponent<Renderer>();
                    if (tileRender != null)
                    {
                        // Recover the transparent grass
                        matColor = tileRender.material.color;
                        matColor.a = 1.0f;
                        tileRender.material.color = matColor;
                    }
                    viewGrassTileCache.Remove(pos);
                    hasTileChanged = true;
                }
            }

            // Get the grass tiles that need to be transparent
            for (int i = 0; i < gridArea.Count; ++i)
            {
                pos = gridArea[i];
                // Only tiles not yet cached are looked up and faded, so tiles already in the
                // window are left alone.
                if (!viewGrassTileCache.ContainsKey(gridArea[i]))
                {
                    tile = Singleton<GrassMapController>.Instance.GetGrassTileByPos(pos);
                    if (tile != null)
                    {
                        tileRender = tile.GetComponent<Renderer>();
                        if (tileRender != null)
                        {
                            // Make the grass transparent
                            matColor = tileRender.material.color;
                            matColor.a = 0.5f;
                            tileRender.material.color = matColor;
                        }
                        viewGrassTileCache.Add(pos, tile);
                        hasTileChanged = true;
                    }
                }
            }
        }
        else
        {
            // Leaving grass undoes the 0.7 speed factor through the setter.
            IsGrass = false;

            // Recover all the grass that already transparent
            List<string> cacheKeys = new List<string>(viewGrassTileCache.Keys);

            for (int i = 0; i < cacheKeys.Count; ++i)
            {
                string pos = cacheKeys[i];
                GameObject tile = viewGrassTileCache[pos];
                Renderer tileRender = tile.GetComponent<Renderer>();
                if (tileRender != null)
                {
                    // Recover the transparent grass
                    Color matColor = tileRender.material.color;
                    matColor.a = 1.0f;
                    tileRender.material.color = matColor;
                }
                viewGrassTileCache.Remove(pos);
                hasTileChanged = true;
            }

            List<GameObject> enemyList = Singleton<EnemyManager>.Instance.getAllEnemys();

            if (enemyList != null && enemyList.Count > 0)
            {
                PlayerEvent gameObjectPlayerEvent = null;
                for (int i = 0; i < enemyList.Count; ++i)
                {
                    gameObjectPlayerEvent = enemyList[i].GetComponent<PlayerEvent>();
                    if (gameObjectPlayerEvent != null && gameObjectPlayerEvent.playerType == EPlayerType.eEnemy)
                    {
                        if (gameObjectPlayerEvent.IsInGrass())
                        {
                            gameObjectPlayerEvent.SetBodyVisible(false);
                        }
                        else
                        {
                            // An enemy in a black room is shown only when this player is also in
                            // one.
                            if (gameObjectPlayerEvent.IsInBlackRoom())
                            {
                                if (this.IsInBlackRoom())
                                {
                                    gameObjectPlayerEvent.SetBodyVisible(true);
                                }
                                else
                                {
                                    gameObjectPlayerEvent.SetBodyVisible(false);
                                }
                            }
                            else
                            {
                                gameObjectPlayerEvent.SetBodyVisible(true);
                            }
                        }
                    }
                }
            }
        }
        // The meshes are rebuilt only when the set of transparent tiles changed.
        if (hasTileChanged)
        {
            CombineMesh();
        }

        return isInGrass;
    }

    /// <summary>
    /// Rebuilds the merged grass meshes. Cached tiles go into the half meshes by parent name,
    /// grass1 or grass2, with alpha 0.5, and all other tiles go into the full meshes. It returns at
    /// once if any of the four mesh objects is missing.
    /// </summary>
    public void CombineMesh()
    {
        if(Singleton<GrassMapController>.Instance.grassMeshObj1 == null || Singleton<GrassMapController>.Instance.grassMeshObj2 == null
            || Singleton<GrassMapController>.Instance.halfGrassMeshObj1 == null || Singleton<GrassMapController>.Instance.halfGrassMeshObj2 == null)
        {
            return;
        }

        Dictionary<string, GameObject> tiles = new Dictionary<string, GameObject>();
        Dictionary<string, GameObject> tiles2 = new Dictionary<string, GameObject>();
        List<string> cacheKeys = new List<string>(viewGrassTileCache.Keys);
        // Tiles whose parent is neither grass1 nor grass2 are left out of both meshes.
        if (viewGrassTileCache.Count > 0)
        {
            for(int i = 0; i < cacheKeys.Count; ++i)
            {
                GameObject tile = viewGrassTileCache[cacheKeys[i]];
                if(tile.transform.parent.name == "grass1")
                {
                    tiles.Add(cacheKeys[i], tile);
                }
                else if(tile.transform.parent.name == "grass2")
                {
                    tiles2.Add(cacheKeys[i], tile);
                }
            }
            MeshCombine.Combine(Singleton<GrassMapController>.Instance.halfGrassMeshObj1, tiles);
            Renderer halfRender = Singleton<GrassMapController>.Instance.halfGrassMeshObj1.GetComponent<Renderer>();
            if (halfRender != null)
            {
                Color halfColor = halfRender.material.color;
                halfColor.a = 0.5f;
                halfRender.material.color = halfColor;
            }

            MeshCombine.Combine(Singleton<GrassMapController>.Instance.halfGrassMeshObj2, tiles2);
            halfRender = Singleton<GrassMapController>.Instance.halfGrassMeshObj2.GetComponent<Renderer>();
            if (halfRender != null)
            {
                Color halfColor = halfRender.material.color;
                halfColor.a = 0.5f;
                halfRender.material.color = halfColor;
            }
        }
        else
        {
            // With no transparent tiles, the half meshes are emptied by destroying their
            // MeshFilter meshes.
            if (Singleton<GrassMapController>.Instance.halfGrassMeshObj1.GetComponent<MeshFilter>().mesh != null)
            {
                Destroy(Singleton<GrassMapController>.Instance.halfGrassMeshObj1.GetComponent<MeshFilter>().mesh);
            }
            if (Singleton<GrassMapController>.Instance.halfGrassMeshObj2.GetComponent<MeshFilter>().mesh != null)
            {
                Destroy(Singleton<GrassMapController>.Instance.halfGrassMeshObj2.GetComponent<MeshFilter>().mesh);
            }
        }

        // Combine the grass that is not transparent
        Dictionary<string, GameObject> otherTiles = new Dictionary<string, GameObject>();
        // The key snapshot is walked by index; every tile not in the view cache counts as opaque.
        List<string> allKeys = new List<string>(Singleton<GrassMapController>.Instance.tiles.Keys);
        for (int i = 0; i < Singleton<GrassMapController>.Instance.tiles.Count; ++i)
        {
            if (!viewGrassTileCache.ContainsKey(allKeys[i]))
            {
                otherTiles.Add(allKeys[i], Singleton<GrassMapController>.Instance.tiles[allKeys[i]]);
            }
        }

        tiles.Clear();
        tiles2.Clear();
        cacheKeys.Clear();
        cacheKeys = new List<string>(otherTiles.Keys);
        for (int i = 0; i < cacheKeys.Count; ++i)
        {
            GameObject tile = otherTiles[cacheKeys[i]];
            if (tile.transform.parent.name == "grass1")
            {
                tiles.Add(cacheKeys[i], tile);
            }
            else if (tile.transform.parent.name == "grass2")
            {
                tiles2.Add(cacheKeys[i], tile);
            }
        }
        // The full meshes are rebuilt on every call, so moving a tile between sets takes it out of
        // the opaque mesh.
        MeshCombine.Combine(Singleton<GrassMapController>.Instance.grassMeshObj1, tiles);
        MeshCombine.Combine(Singleton<GrassMapController>.Instance.grassMeshObj2, tiles2);
    }

    /// <summary>
    /// Hides every renderer and particle object under pp and the HP bar; unlike SetBodyVisible it
    /// ignores and leaves isVisiable unchanged.
    /// </summary>
    public void HideBody()
    {
        if (pp != null)
        {
            Debug.Log("HideBody::::::" + this.name);
            SetRenderEnabled(pp, false);
            HpSliderManager.Instance.HideHp(this.gameObject);
        }
    }

    private void HideHp()
    {
        if(pp != null)
        {
            HpSliderManager.Instance.HideHp(this.gameObject);
        }
    }

    private void ShowHp()
    {
        if(pp != null)
        {
            HpSliderManager.Instance.ShowHp(this.gameObject);
        }
    }

    /// <summary>
    /// Shows the body and HP bar; non-player bodies also restart stand1. isVisiable is not updated.
    /// </summary>
    public void ShowBody()
    {
        if (pp != null)
        {
            Debug.Log("ShowBody::::::" + this.name);
            SetRenderEnabled(pp, true);
            if (playerType != EPlayerType.ePlayer)
            {
                play3DAnimation("stand1");
            }
            HpSliderManager.Instance.ShowHp(this.gameObject);
        }
    }

    /// <summary>
    /// Skips repeated values using isVisiable, then toggles every renderer and particle object
    /// under pp and the HP bar. Non-player bodies restart stand1 when shown.
    /// </summary>
    public void SetBodyVisible(bool param)
    {
        if (isVisiable == param)
            return;

        isVisiable = param;
        if (pp != null)
        {
            if (isVisiable)
            {
                SetRenderEnabled(pp, true);
                if (playerType != EPlayerType.ePlayer)
                {
                    play3DAnimation("stand1");
                }
                HpSliderManager.Instance.ShowHp(this.gameObject);
            }
            else
            {
                SetRenderEnabled(pp, false);
                HpSliderManager.Instance.HideHp(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Collects the Renderers and ParticleSystems under trans, then enables or disables the
    /// renderers and activates or deactivates the particle objects.
    /// </summary>
    public void SetRenderEnabled(Transform trans, bool isEnable)
    {
        if (renderList == null)
        {
            renderList = new List<Renderer>();
            particleList = new List<ParticleSystem>();
        }
        renderList.Clear();
        particleList.Clear();
        GetRender(trans);

        for (int i = 0; i < renderList.Count; ++i)
        {
            if (renderList[i] != null)
            {
                renderList[i].enabled = isEnable;
            }
        }

        for(int i = 0; i < particleList.Count; ++i)
        {
            if(particleList[i] != null)
            {
                particleList[i].gameObject.SetActive(isEnable);
            }
        }
    }

    /// <summary>
    /// Depth-first walk over trans and all its descendants.
    /// </summary>
    private void GetRender(Transform trans)
    {
        Transform curTransform = trans;

        Renderer curRender = null;
        ParticleSystem curParticleSystem = null;

        // A node with a Renderer is listed only as a renderer, so its ParticleSystem, if any, is
        // not activated or deactivated.
        curRender = curTransform.GetComponent<Renderer>();
        if (curRender != null)
        {
            renderList.Add(curRender);
        }
        else
        {
            curParticleSystem = curTransform.GetComponent<ParticleSystem>();
            if(curParticleSystem != null)
            {
                particleList.Add(curParticleSystem);
            }
        }


        for (int i = 0; i < trans.childCount; ++i)
        {
            curTransform = trans.GetChild(i);
            GetRender(curTransform);
        }
    }

    /// <summary>
    /// Asks GrassMapController using this object's world x and z.
    /// </summary>
    public bool IsInGrass()
    {
        bool isInGrass = GrassMapController.Instance.IsInGrass(transform.position.x, transform.position.z);
        return isInGrass;
    }

    public bool IsInBlackRoom()
    {
        bool isInBlackRoom = GrassMapController.Instance.IsInBlackRoom(transform.position.x, transform.position.z);
        return isInBlackRoom;
    }

    /// <summary>
    /// Multiplies moveSpeed in place; the factor stays until updateSpeed recomputes from the base.
    /// </summary>
    public void ChangeSpeed(float rate)
    {
        moveSpeed = moveSpeed * rate;
    }

    /// <summary>
    /// moveSpeedBase copies this value when each component is created, so later changes affect only
    /// components created afterwards.
    /// </summary>
    public static float BaseMoveSpeed = 5.0f;

    public void Clear()
    {
        isVisiable = true;
    }

    public static string arrowDefaultPath = "prefab/arrow/arrow";
}
