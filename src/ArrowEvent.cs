/*
 * Drives a character's attack. For the local player it listens to the "ArrowJoy" attack stick,
 * from touch or keyboard, to aim the "pp" pivot and the aim indicator. On release, or on a
 * repeating timer in auto-fire mode, it spawns pooled projectiles whose number, spread and
 * direction come from the per-direction count fields. check() has to run before any handler,
 * because it fetches the components, pivot, bow and arrow parent that everything else uses.
 * updateArrow (ranged) or changeMelee (melee) rebuilds the hand-held visuals in the arrow list,
 * and projectile spawning reads that list together with shootAngleList and shootPosList. Light
 * saber and golden cudgel swings run tick by tick in FixedUpdate while isUpdate is set, and the
 * attack cooldown is the state field, which setEnable toggles and a delayed Invoke("enable")
 * restores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArrowEvent : MonoBehaviour
{
    /// <summary>
    /// Its yaw is set from the attack stick. createArrowOne reads pp.eulerAngles.y to aim every
    /// projectile, and melee trajectories rotate it during a swing.
    /// </summary>
    private Transform pp; //箭朝向的对象
    private Transform gong;
    private Transform gongparent;
    /// <summary>
    /// The "yinying/arrow" child, which check() moves under the body's HandMask. It parents the
    /// hand-held arrows and melee pieces, is pulled back while aiming type-1 weapons, and goes back
    /// to zero in attackAnimationOver.
    /// </summary>
    private Transform arrowParent;
    /// <summary>
    /// Looked up only for the local player. For other characters it stays null, so every use tests
    /// it first.
    /// </summary>
    private Transform jiantou; //玩家箭头
    /// <summary>
    /// Attack cooldown gate. Disable blocks presses in charge-auto mode, auto-fire startup and
    /// attackAnimationOver. It is written only through setEnable.
    /// </summary>
    public EArrowState state; //箭的状态
    /// <summary>
    /// Number of hand-held forward arrows that updateArrow creates, and so the number of forward
    /// projectiles in each volley.
    /// </summary>
    public int forwardCount = 1; //箭的数量
    /// <summary>
    /// Number of volleys per attack, fired 0.1 s apart by createArrows1 and updateCreateArrows.
    /// </summary>
    public int continueCount = 1; //箭的数量
    /// <summary>
    /// This and the counts below add extra projectiles in other directions. They fire only on the
    /// first volley of an attack (canContinue), and melee pieces are counted from all of them.
    /// </summary>
    public int backwardCount; //箭的数量
    public int forward1Count; //箭的数量
    public int forward2Count; //箭的数量
    public int upCount; //箭的数量
    public int downCount; //箭的数量
    public bool fourDorection;
    /// <summary>
    /// Hand-held arrow transforms, or melee pieces in melee mode. Forward projectile i uses entry i
    /// here and in shootAngleList, so updateArrowPos keeps both lists the same length and order.
    /// </summary>
    private List<Transform> arrow = new List<Transform>();
    /// <summary>
    /// Hidden anchors under EffectMask, one per forward arrow, created only for Change_Shuriken.
    /// Their positions become the shuriken spawn points.
    /// </summary>
    private List<Transform> shootTransList = new List<Transform>();
    /// <summary>
    /// World spawn points captured on the first volley for shuriken and javelin. Later volleys of
    /// the same attack reuse them.
    /// </summary>
    private List<Vector3> shootPosList = new List<Vector3>();
    /// <summary>
    /// Fan angle of each forward arrow, added to the projectile yaw. With two or fewer arrows every
    /// entry is 0.
    /// </summary>
    private List<float> shootAngleList = new List<float>();
    private float distance_Jiantou = 1.5f;
    private float lastAngle;
    private float distance_Arrow = 0.31f;
    private string currentPath = "player/player_up";
    private string currentArrowPath = "player/gong/arrow_gongjian";
    private PlayerEvent m_playerEvent;
    /// <summary>
    /// When set, attackAnimationOver puts the move stick speed back to moveSpeed after each shot.
    /// </summary>
    public bool bLearnSniper = false;
    private SkillController m_skillController;
    private HPController m_hpController;
    /// <summary>
    /// Last attack-stick axis. Its magnitude is the force handed to createArrows1 on release, and
    /// getLastMove and the quan tao dash read it; setRotation rebuilds it from an angle.
    /// </summary>
    private float lastX;
    private float lastZ;
    private SpriteRenderer[] renderDic;
    /// <summary>
    /// Anything other than TYPE_END turns a held stick into repeated fire. check() resets it to
    /// TYPE_END, except in the eHot arena where it becomes Barrage_AK47.
    /// </summary>
    public ESkillType autoType = ESkillType.TYPE_END;

    /// <summary>
    /// Time.time of the last auto-fire cycle. gatlinStart compares it with updateTime before
    /// starting a new loop.
    /// </summary>
    float currentTime = 0;
    /// <summary>
    /// Seconds between auto-fire cycles. check() resets it from updateTimeInit.
    /// </summary>
    public float updateTime = 1;
    public float updateTimeInit = 0.3f;
    /// <summary>
    /// True while the attack stick is not held. enable() shows the indicator again only while the
    /// stick is still down.
    /// </summary>
    public bool istouchEnd = true;
    /// <summary>
    /// Gates FixedUpdate. It is set when a saber or cudgel swing starts and cleared when that
    /// swing's state machine finishes.
    /// </summary>
    bool isUpdate = false;

    /// <summary>
    /// Trajectory_Around halves melee reach in changeMelee and spins pp during a cudgel swing.
    /// Trajectory_CurveSmall sways pp back and forth.
    /// </summary>
    public ESkillType trajectory = ESkillType.TYPE_END; //轨迹飞行类型
    public ESkillType scaleType = ESkillType.TYPE_END;
    /// <summary>
    /// Sends attacks through detailMelee and changeMelee instead of projectile spawning.
    /// </summary>
    public bool isMelee = false;
    public ESkillType meleeType = ESkillType.TYPE_END;
    ELightSaberState lsState = ELightSaberState.None;
    EJinGuBangState jgbState = EJinGuBangState.None;
    EQuanTaoState qtState = EQuanTaoState.None;
    /// <summary>
    /// Counts FixedUpdate ticks of the light saber swing. meleeQuanTaoUpdate reuses it as its own
    /// tick counter.
    /// </summary>
    int lsIndex = 0;
    /// <summary>
    /// Counts FixedUpdate ticks of the cudgel swing, from 0 to past 20. meleeTrajectoryUpdate also
    /// reads it to pick the CurveSmall sway direction.
    /// </summary>
    int jgbIndex = 0;
    /// <summary>
    /// Remaining extra quan tao cycles. Each one used decrements it, and nothing here resets it.
    /// </summary>
    int qtcontinue = 1;
    /// <summary>
    /// Picks the hand prefab in changHandArrow, the animation family in getAttackType, whether the
    /// bow shows in checkHandWeapon, and which weapons show() leaves alone.
    /// </summary>
    public ESkillType handType = ESkillType.TYPE_END; //空枪类型
    public bool BECanArrow = true;
    float interval = 0.2f;
    /// <summary>
    /// Keeps the updateCreateArrows loop alive. Release or a melee attackOther clears it, and the
    /// loop exits at its next check.
    /// </summary>
    bool m_repeat = true;
    /// <summary>
    /// Scales the spacing and lift of the hand arrows in updateArrowPos. setScaleRatio derives it
    /// from scaleRInit, so repeated calls do not compound.
    /// </summary>
    public float scaleRatio = 1;
    public float scaleR = 1;
    public float scaleRInit = 1;

    /// <summary>
    /// eNormal fires on release and then cools down. eXuliActive fires on release only if the stick
    /// was held for xuliTime. eXuliAuto plays a fixed 0.75 s charge after release and then fires.
    /// </summary>
    public EAttackType attackType = EAttackType.eNormal;
    /// <summary>
    /// Charge effect for eXuliActive. Each press recreates it and release destroys it.
    /// </summary>
    GameObject xuliObj;
    /// <summary>
    /// Set by the xuliOver callback once the hold has lasted xuliTime. Each new press clears it.
    /// </summary>
    bool canAttack = false;
    float xuliTime = 0.5f;
    /// <summary>
    /// Pool name for the hand-held arrow prefab. changHandArrow sets it and updateArrow uses it.
    /// </summary>
    public string handPath = "prefab/arrowhand/arrow";
    BodyController m_bodyCtrl;
    /// <summary>
    /// Charge effect for eXuliAuto. check() creates it hidden under EffectMask and attackstartAuto
    /// shows it for the charge.
    /// </summary>
    GameObject m_xuli;
    /// <summary>
    /// Live traps in placement order. Once the count goes over the skill's value1, the oldest is
    /// triggered and dropped.
    /// </summary>
    private List<GameObject> m_trapList = new List<GameObject>();

    bool m_bDragonATKDouble = true;
    /// <summary>
    /// Set at the end of Start. Unity calls OnEnable before Start, so this keeps the first enable
    /// from subscribing the stick handlers a second time.
    /// </summary>
    bool m_bStarted = false;

    /// <summary>
    /// Number of FixedUpdate ticks the saber moves outward before it returns over the same number
    /// of ticks.
    /// </summary>
    int m_nLightSaberDistance = 10;

    /// <summary>
    /// Each call adds one tick outward and one tick back to the saber swing. Each tick moves 15 ×
    /// deltaTime units.
    /// </summary>
    public void addLightSaberDistance()
    {
        m_nLightSaberDistance++;
    }

    /// <summary>
    /// Subscribes only the local player. It relies on m_playerEvent having been fetched in
    /// OnEnable, which runs earlier.
    /// </summary>
    void Start()
    {
        if (m_playerEvent.playerType == EPlayerType.Self)
        {
            //攻击摇杆监听事件
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
            KeyboardController.On_JoystickMoveStart += On_JoystickMoveStart;
            KeyboardController.On_JoystickMove += On_JoystickMove;
            KeyboardController.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }
        m_bStarted = true;
    }

    //角色
    public void check()
    {
        autoType = ESkillType.TYPE_END;
        updateTime = updateTimeInit;
        if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eHot)
        {
            autoType = ESkillType.Barrage_AK47;
        }
        trajectory = ESkillType.TYPE_END;
        scaleType = ESkillType.TYPE_END;
        m_hpController = gameObject.GetComponent<HPController>();
        m_playerEvent = gameObject.GetComponent<PlayerEvent>();
        m_skillController = gameObject.GetComponent<SkillController>();
        pp = transform.Find("pp").transform; //获取pp
        m_bodyCtrl = pp.GetComponent<BodyController>();
        // The auto-charge effect sits 2 units along the effect mask's x axis, hidden until
        // attackstartAuto turns it on.
        m_xuli = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/xuli");
        m_xuli.transform.parent = m_bodyCtrl.EffectMask.transform;
        m_xuli.transform.localPosition = new Vector3(2.0f, 0, 0);
        m_xuli.transform.localRotation = Quaternion.Euler(90, 90, 0);
        m_xuli.transform.localScale = new Vector3(2, 8, 2);
        m_xuli.SetActive(false);

        GameObject gj = Singleton<ObjectPool>.Instance.GetObjectByName("player/zhuangbei/char_gong");
        gj.transform.parent = m_bodyCtrl.HandMask.transform;
        gj.transform.localPosition = Vector3.zero;
        gj.transform.localRotation = Quaternion.identity;
        gj.transform.localScale = Vector3.one;
        // checkHandWeapon and hideHandWeapon find the bow by this exact name.
        gj.transform.name = "char_gong";

        arrowParent = transform.Find("yinying").Find("arrow");
        arrowParent.parent = m_bodyCtrl.HandMask.transform;
        arrowParent.localRotation = Quaternion.Euler(90, 90, 0);
        arrowParent.localPosition = Vector3.zero;
        scaleRatio = 1;
        // Later setScaleRatio calls multiply this base, so a factor of 1.5 gives a ratio of 1.5.
        scaleRInit = scaleRatio;
        updateArrow();

        //jiantou获取
        if (m_playerEvent.playerType == EPlayerType.Self)
        {
            // The aim indicator exists only for the local player. Other characters keep jiantou
            // null.
            jiantou = transform.Find("jiantou").transform; //找到玩家身上箭头
        }
    }

    /// <summary>
    /// Fetches m_playerEvent before Start and OnDisable use it. Subscription happens here only
    /// after Start has run once, which covers re-enabling.
    /// </summary>
    void OnEnable()
    {
        m_playerEvent = gameObject.GetComponent<PlayerEvent>();
        if (m_bStarted && m_playerEvent.playerType == EPlayerType.Self)
        {
            EasyJoystick.On_JoystickMoveStart += On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
            KeyboardController.On_JoystickMoveStart += On_JoystickMoveStart;
            KeyboardController.On_JoystickMove += On_JoystickMove;
            KeyboardController.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }
    }

    /// <summary>
    /// Takes effect on the next press, when it is passed to XuliController.
    /// </summary>
    public void setXuliTime(float _time)
    {
        xuliTime = _time;
    }

    /// <summary>
    /// Changes the stored ratio only. The arrows move when updateArrowPos next runs, e.g. through
    /// updateArrow or setEnable.
    /// </summary>
    public void setScaleRatio(float _scale)
    {
        scaleR = scaleRInit * _scale;
        scaleRatio = scaleR;
    }

    /// <summary>
    /// Mirrors OnEnable. Removing a handler that is not attached is a no-op for C# events, so
    /// OnDestroy removing the handlers again is harmless.
    /// </summary>
    void OnDisable()
    {
        if (m_playerEvent.playerType == EPlayerType.Self)
        {
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
            KeyboardController.On_JoystickMoveStart -= On_JoystickMoveStart;
            KeyboardController.On_JoystickMove -= On_JoystickMove;
            KeyboardController.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }

    void OnDestroy()
    {
        if (m_playerEvent.playerType == EPlayerType.Self)
        {
            //攻击摇杆监听事件
            EasyJoystick.On_JoystickMoveStart -= On_JoystickMoveStart;
            EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
            KeyboardController.On_JoystickMoveStart -= On_JoystickMoveStart;
            KeyboardController.On_JoystickMove -= On_JoystickMove;
            KeyboardController.On_JoystickMoveEnd -= On_JoystickMoveEnd;
        }
    }

    //摇杆开始事件
    void On_JoystickMoveStart(MovingJoystick move)
    {
        if (move.joystickName == "ArrowJoy")
        {
            // When online with a poor connection the press is dropped entirely, so no indicator or
            // charge appears.
            if (Singleton<GameValues>.Instance.OnNet && Singleton<NetManager>.Instance.isLessStrictNetBad())
            {
                return;
            }
            // Replaces any leftover charge effect. XuliController calls xuliOver once xuliTime has
            // passed, and only then does release fire.
            if (attackType == EAttackType.eXuliActive)
            {
                canAttack = false;
                if (xuliObj != null)
                {
                    Destroy(xuliObj);
                }
                xuliObj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/xuli1");
                xuliObj.transform.parent = m_bodyCtrl.HandMask.transform;
                xuliObj.transform.localPosition = Vector3.zero;
                xuliObj.transform.localRotation = Quaternion.identity;
                xuliObj.transform.localScale = Vector3.one;
                xuliObj.GetComponentInChildren<XuliController>().setCallBackAndTime(xuliOver, xuliTime);
            }
            else if (attackType == EAttackType.eXuliAuto)
            {
                // While on cooldown a charge-auto press does nothing at all, not even the
                // indicator.
                if (state == EArrowState.Disable)
                {
                    return;
                }
            }
            else if (attackType == EAttackType.eNormal)
            {

            }
            istouchEnd = false;
            m_playerEvent.checkAnimation();

            // Fire, saber, cudgel and sickle melee skip the indicator and the bow-draw sound.
            if (meleeType != ESkillType.Melee_Fire &&
                meleeType != ESkillType.Melee_LightSaber &&
                meleeType != ESkillType.Melee_GoldenCudgel && meleeType != ESkillType.Melee_Sickle)
            {
                jiantouShow(true);
                Singleton<AudioManager>.Instance.playSound("lagong", transform, 0.2f);
            }

            m_playerEvent.arrowshow(true);

            // On cooldown the weapon is shown but auto-fire does not start.
            if (state == EArrowState.Disable)
            {
                return;
            }
            if (autoType != ESkillType.TYPE_END)
            {
                // Gatlin slows movement to moveSpeed × the skill's value2 while firing.
                // attackAnimationOver sets it back to moveSpeed.
                if (autoType == ESkillType.Barrage_Gatlin)
                {
                    float spd = Singleton<GameValues>.Instance.m_playerEvent.moveSpeed * Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Barrage_Gatlin].value2;
                    Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = new Vector2(spd, spd);
                }
                StopCoroutine(gatlinStart(move));
                StartCoroutine(gatlinStart(move));
                m_playerEvent.babyShoot();
            }
        }
    }

    //摇杆结束事件
    void On_JoystickMoveEnd(MovingJoystick move)
    {
        if (move.joystickName == "ArrowJoy")//箭箭头
        {
            jiantouShow(false);
            istouchEnd = true;
            // A release before xuliOver fired only resets the animation, so no shot goes out.
            if (attackType == EAttackType.eXuliActive)
            {
                if (xuliObj != null)
                {
                    Destroy(xuliObj);
                }
                if (canAttack)
                {
                    attackOther();
                }
                else
                {
                    m_playerEvent.checkAnimation();
                }
            }
            else if (attackType == EAttackType.eXuliAuto)
            {
                if (state == EArrowState.Disable)
                {
                    return;
                }
                // Runs the fixed 0.75 s charge that ends in attackOther.
                StartCoroutine("attackstartAuto");
            }
            else if (attackType == EAttackType.eNormal)
            {
                if (autoType != ESkillType.TYPE_END)
                {
                    // Stops auto-fire by clearing the loop flag. updateCreateArrows exits after
                    // its current wait.
                    m_repeat = false;
                    StopCoroutine(updateCreateArrows());
                }
                else
                {
                    attackOther();
                }
            }
        }
    }

    //摇杆移动事件
    void On_JoystickMove(MovingJoystick move)
    {
        if (move.joystickName == "ArrowJoy")
        {
            // The keyboard controller may adjust the axis before it is used or sent.
            move.joystickAxis = KeyboardController.GetAutoArrowOffset(move.joystickAxis);
            Singleton<TempNetData>.Instance.moveX = move.joystickAxis.x;
            Singleton<TempNetData>.Instance.moveY = move.joystickAxis.y;
            float moveX = move.joystickAxis.x;
            float moveY = move.joystickAxis.y;
            float angle = Utils.getAngle(moveX, moveY); //求这个摇杆角度
            // This is the squared magnitude, so a full deflection of 1 pulls the arrow parent back
            // by 0.05 on x.
            float length = Mathf.Abs(moveX * moveX + moveY * moveY);
            // Example: an angle of 0 gives a yaw of -90 on pp.
            pp.localRotation = Quaternion.Euler(0, -angle - 90, 0); //根据角度来旋转这个模型的中心点
            if (getAttackType() == 1)
            {
                arrowParent.localPosition = new Vector3(-0.05f * length, 0, 0);
            }

            float jiantouPosX = (moveX / Mathf.Sqrt(moveX * moveX + moveY * moveY)) * distance_Jiantou;
            float jiantouPosZ = (moveY / Mathf.Sqrt(moveX * moveX + moveY * moveY)) * distance_Jiantou;

            //角色
            if (jiantou)
            {
                jiantou.localRotation = Quaternion.Euler(90, jiantou.localRotation.y, angle); //攻击摇杆的方向与射出箭的方向保持一致
            }

            float distance = Mathf.Sqrt(moveX * moveX + moveY * moveY);
            Vector3 dirArrow = new Vector3(moveX, 0, moveY) / distance;
            // Release uses these. The magnitude of (lastX, lastZ) becomes the shot force.
            lastAngle = angle;
            lastX = moveX;
            lastZ = moveY;

            // In the dark arena or battle royale the screen shadow overlay turns toward the aim,
            // moving 30% of the way on each event.
            if (Singleton<AgeManager>.Instance.arenaType == EArenaType.eDark ||
                GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                Vector3 oldRota = Singleton<GameValues>.Instance.screenshadow1.localRotation.eulerAngles;
                Vector3 newRota = new Vector3(0, 0, angle);
                // Unwraps across 0/360 so the lerp takes the short way. Old 350 and new 10 differ
                // by 340, so new becomes 370 and the lerp gives 356 instead of swinging back
                // through 180.
                if (Mathf.Abs(oldRota.z - newRota.z) > 180)
                {
                    if (oldRota.z < newRota.z)
                    {
                        oldRota = new Vector3(oldRota.x, oldRota.y, oldRota.z + 360);
                    }
                    else
                    {
                        newRota = new Vector3(newRota.x, newRota.y, newRota.z + 360);
                    }
                }
                Singleton<GameValues>.Instance.screenshadow1.localRotation = Quaternion.Euler(
                    Vector3.Lerp(oldRota, newRota, 0.3f));
            }
        }
    }

    //攻击蓄力
    IEnumerator attackstartAuto()
    {
        setEnable(false);
        if (m_xuli != null)
        {
            m_xuli.SetActive(true);
        }
        if (Singleton<GameValues>.Instance.moveJoy != null)
        {
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = false;
        }

        yield return new WaitForSeconds(0.75f);
        // Must come before attackOther, because attackAnimationOver returns early while state is
        // Disable.
        enable();
        if (m_xuli != null)
        {
            m_xuli.SetActive(false);
        }
        attackOther();
        if (Singleton<GameValues>.Instance.moveJoy != null)
        {
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().enabled = true;
        }
    }

    //蓄力结束
    void xuliOver()
    {
        canAttack = true;
    }

    //攻击
    void attackOther()
    {
        m_playerEvent.arrowshow(false);
        if (isMelee)
        {
            if (autoType == ESkillType.TYPE_END)
            {
                if (state == EArrowState.Enable)
                {
                    // detailMelee returns false only after a sickle throw, so only the sickle gets
                    // the cooldown here. Saber and cudgel are gated by their own swing states.
                    if (!detailMelee() && attackType == EAttackType.eNormal)
                    {
                        setEnable(false);
                        Invoke("enable", m_playerEvent.hitInter);
                    }
                }
            }
            else
            {
                m_repeat = false;
            }
        }
        else
        {
            // Type-2 weapons spawn nothing here.
            if (getAttackType() != 2)
            {
                attackAnimationOver();
            }
        }

        if (meleeType == ESkillType.Melee_LightSaber)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                ArrowController ac = arrow[i].GetComponent<ArrowController>();
                if (ac)
                {
                    ac.setArrowType(meleeType);
                }
            }
        }
        playAttack();
    }

    //箭放完后调用的方法
    public void attackAnimationOver()
    {
        jiantouShow(false);
        if (Singleton<GameValues>.Instance.OnNet && Singleton<NetManager>.Instance.isLessStrictNetBad())
            return;
        if (m_playerEvent.getIsDead())
        {
            return;
        }

        if (state == EArrowState.Disable)
        {
            return;
        }
        // Undoes the pull-back that On_JoystickMove applies to type-1 weapons.
        arrowParent.localPosition = Vector3.zero;
        if (autoType != ESkillType.TYPE_END)
        {
            if (autoType == ESkillType.Barrage_Gatlin)
            {
                float spd = Singleton<GameValues>.Instance.m_playerEvent.moveSpeed;
                Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = new Vector2(spd, spd);
            }
            int aType = getAttackType();
            if (aType == 2 || aType == 4 || aType == 5 || aType == 6 || aType == 7)
            {
                StartCoroutine(createArrows1(0));
                m_playerEvent.babyShoot();
            }
        }

        if (bLearnSniper)
        {
            float spd = Singleton<GameValues>.Instance.m_playerEvent.moveSpeed;
            Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = new Vector2(spd, spd);
        }

        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            Singleton<GuideManager>.Instance.missHand();
        }

        if (!isMelee)
        {
            if (autoType == ESkillType.TYPE_END)
            {
                // Magnitude of the last aim. For example (0.6, 0.8) gives 1.0.
                float force = Mathf.Sqrt(lastX * lastX + lastZ * lastZ);
                StartCoroutine(createArrows1(force));
                m_playerEvent.babyShoot();
            }
            else
            {
                m_playerEvent.babyShootOver();
            }
        }

        // Auto-fire stops here, because updateCreateArrows uploads each of its own cycles and has
        // no cooldown.
        if (autoType != ESkillType.TYPE_END)
        {
            return;
        }
        uploadNetAttack();
        //改造成攻击间隔
        if (attackType == EAttackType.eNormal)
        {
            // The cooldown lasts hitInter seconds. enable() runs by name when it ends.
            setEnable(false);
            Invoke("enable", m_playerEvent.hitInter);
        }


    }

    //播放攻击
    public void playAttack()
    {
        int type = getAttackType();
        if (type == 1)
        {
            m_playerEvent.play3DAnimation("attack");
        }
        else if (type == 2)
        {
            m_playerEvent.play3DAnimation("attack2");
        }
        else if (type == 3)
        {
            m_playerEvent.play3DAnimation("knifeAttack");
        }
        else if (type == 4)
        {
            m_playerEvent.play3DAnimation("javelinAttack_b");
        }
        else if (type == 5)
        {
            m_playerEvent.play3DAnimation("ShurikenAttack_b");
        }
        else if (type == 6)
        {
            m_playerEvent.play3DAnimation("GunAttack");
        }
        else if (type == 7)
        {
            m_playerEvent.play3DAnimation("DartAttack");
        }
    }

    //返回攻击类型
    public int getAttackType()
    {
        int n = 1;
        switch (handType)
        {
            case ESkillType.Change_FireBall:
            case ESkillType.Change_Sickle:
            case ESkillType.Change_Dumbbell:
            case ESkillType.Change_BombCircle:
            case ESkillType.ChangeTop_gift:
            case ESkillType.Change_BombCross:
            case ESkillType.Change_Trap:
            case ESkillType.Change_Cross:
                n = 2;
                break;
            case ESkillType.Change_Crescent:
                n = 3;
                break;
            case ESkillType.Change_Javelin:
                n = 4;
                break;
            case ESkillType.Change_Shuriken:
                n = 5;
                break;
            case ESkillType.Change_LaserCannon:
                n = 6;
                break;
            case ESkillType.Change_BlowArrow:
                n = 7;
                break;
            default:
                break;
        }

        if (handType == ESkillType.Change_MonsterFireBall)
        {
            n = 2;
        }

        return n;
    }

    //改变箭的角度
    public void changeArrowAngle(float _moveX, float _moveY)
    {
        float angle = Utils.getAngle(_moveX, _moveY); //求这个摇杆角度
        lastAngle = angle;
        pp.localRotation = Quaternion.Euler(0, -angle - 90, 0);
        if (_moveX == 0 && _moveY == 0)
        {
            return;
        }
        float jiantouPosX = (_moveX / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY)) * distance_Jiantou;
        float jiantouPosZ = (_moveY / Mathf.Sqrt(_moveX * _moveX + _moveY * _moveY)) * distance_Jiantou;
        //角色
        if (jiantou)
        {
            jiantou.localRotation = Quaternion.Euler(90, jiantou.localRotation.y, angle);
        }
    }

    //上传网络攻击
    public void uploadNetAttack()
    {
        //网络攻击
        if (Singleton<GameValues>.Instance.OnNet && m_playerEvent.playerType == EPlayerType.Self)
        {
            if (!Singleton<UserDataManager>.Instance.getIsFirstGame())
            {
                Singleton<TempNetData>.Instance.skillTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
            }
        }
    }

    //开关自动发射
    IEnumerator gatlinStart(MovingJoystick move)
    {
        On_JoystickMove(move);
        m_repeat = true;
        if (Time.time - currentTime > updateTime)
        {
            StopCoroutine(updateCreateArrows());
            StartCoroutine(updateCreateArrows());
        }
        yield return null;
    }

    //自动发射
    IEnumerator updateCreateArrows()
    {
        while (m_repeat && !m_playerEvent.getIsDead())
        {
            if (m_repeat)
            {
                playAttack();
                if (getAttackType() != 2)
                {
                    for (int i = 0; i < continueCount; i++)
                    {
                        createArrows(i == 0);
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                uploadNetAttack();
                currentTime = Time.time;
            }
            else
            {
                break;
            }
            yield return new WaitForSeconds(updateTime);
            // A release during the wait ends the loop without another cycle.
            if (!m_repeat)
            {
                break;
            }
        }
        yield return null;
    }

    //tween渐显或者渐隐
    void tweenAlpha(GameObject obj, bool isshow)
    {
        TweenAlpha ta = obj.GetComponent<TweenAlpha>();
        if (ta != null)
        {
            Destroy(ta);
        }
        TweenAlpha ta1 = obj.AddComponent<TweenAlpha>();
        ta1.from = isshow ? 0 : 1;
        ta1.to = isshow ? 1 : 0;
        ta1.delay = 0;
        ta1.duration = isshow ? 0.01f : 0.5f;
        ta1.PlayForward();
    }

    //改变显示顺序
    void changeOrder(string order)
    {
    }

    //设置朝向
    public void setRotation(Vector3 rota)
    {
        lastX = -Mathf.Sin(rota.z * Mathf.PI / 180);
        lastZ = Mathf.Cos(rota.z * Mathf.PI / 180);
        Singleton<TempNetData>.Instance.moveX = lastX;
        Singleton<TempNetData>.Instance.moveY = lastZ;
        pp.localRotation = Quaternion.Euler(rota);
        if (!isMelee)
        {
            if (autoType == ESkillType.TYPE_END)
            {
                m_playerEvent.babyShoot();
            }
            else
            {
                m_playerEvent.babyShootOver();
            }
        }
    }

    //创建箭
    public void createArrows(bool canContinue)
    {
        if (isMelee)
        {
            if (!detailMelee() && attackType == EAttackType.eNormal)
            {
                setEnable(false);
                Invoke("enable", m_playerEvent.hitInter);
            }
            return;
        }

        ESkillType playerType = m_playerEvent.getType();

        switch (playerType)
        {
            case ESkillType.Change_FireBall:
                Singleton<AudioManager>.Instance.playSound("fireball", transform, 0.5f);
                break;
            case ESkillType.Change_LaserCannon:
            case ESkillType.Change_BigLascon:
                Singleton<AudioManager>.Instance.playSound("lasercannon", transform, 0.2f);
                break;
            case ESkillType.Change_Dumbbell:
                Singleton<AudioManager>.Instance.playSound("sickle_dumbbell_fly", transform, 0.5f);
                break;
            case ESkillType.Change_Shuriken:
                Singleton<AudioManager>.Instance.playSound("shuriken", transform, 0.5f);
                break;
            case ESkillType.Change_MonsterFireBall:
                Singleton<AudioManager>.Instance.playSound("fireball", transform, 0.5f);
                break;
            case ESkillType.Change_ElectricBall:
                Singleton<AudioManager>.Instance.playSound("electricball", transform, 0.5f);
                break;
            case ESkillType.Change_SnowBall:
                Singleton<AudioManager>.Instance.playSound("arrow_fly2", transform, 0.5f);
                break;
            case ESkillType.Change_FireCracker:
                Singleton<AudioManager>.Instance.playSound("Firecracker", transform, 0.5f);
                break;
            default:
                // Random.Range with int arguments excludes the upper bound, so n is 1 and the clip
                // is "arrow_fly1".
                int n = Random.Range(1, 2);
                Singleton<AudioManager>.Instance.playSound("arrow_fly" + n.ToString(), transform, 0.5f);
                break;
        }

        if(canContinue)
        {
            if (handType == ESkillType.Change_Shuriken)
            {
                // Shuriken spawn points come from the hidden anchors at height 1, so there is one
                // per forward arrow.
                shootPosList.Clear();
                for (int i = 0; i < shootTransList.Count; i++)
                {
                    Vector3 temp = new Vector3(shootTransList[i].position.x, 1.0f, shootTransList[i].position.z);
                    shootPosList.Add(temp);
                }
            }

            if (handType == ESkillType.Change_Javelin)
            {
                shootPosList.Clear();
                for (int i = 0; i < arrow.Count; i++)
                {
                    Vector3 temp = new Vector3(arrow[i].position.x, 1.0f, arrow[i].position.z);
                    shootPosList.Add(temp);
                }
            }
        }

        // Index i lines up with shootAngleList and shootPosList, which updateArrowPos and the
        // snapshot above size to the arrow list.
        for (int i = 0; i < arrow.Count; i++)
        {
            createArrow(arrow, i, 1.0f, EArrowDirectionType.Forward);
        }

        if (!canContinue)
            return;

        // Side directions pass their own loop index, which createArrowOne uses only for spacing.
        for (int i = 0; i < backwardCount; i++)
        {
            createArrow(arrow, i, 1.0f, EArrowDirectionType.Backward);
        }
        for (int i = 0; i < upCount; i++)
        {
            createArrow(arrow, i, 1.0f, EArrowDirectionType.Up);
        }
        for (int i = 0; i < downCount; i++)
        {
            createArrow(arrow, i, 1.0f, EArrowDirectionType.Down);
        }
        for (int i = 0; i < forward1Count; i++)
        {
            createArrow(arrow, i, 1.0f, EArrowDirectionType.ForwardUp);
        }
        for (int i = 0; i < forward2Count; i++)
        {
            createArrow(arrow, i, 1.0f, EArrowDirectionType.ForwardDown);
        }
    }

    //创建箭
    IEnumerator createArrows1(float force)
    {
        for (int i = 0; i < continueCount; i++)
        {
            if (m_playerEvent.getType() == ESkillType.Change_Radial && i == 0 || m_playerEvent.getType() != ESkillType.Change_Radial)
            {
                createArrows(i == 0);
            }
            yield return new WaitForSeconds(0.1f);
        }
        yield return null;
    }

    //允许攻击
    void enable()
    {
        setEnable(true);
        if (!istouchEnd)
        {
            if (meleeType != ESkillType.Melee_Sickle)
                jiantouShow(true);
        }
    }

    //设置启用还是禁用
    void setEnable(bool _enable)
    {
        if (_enable)
        {
            state = EArrowState.Enable;
        }
        else
        {
            state = EArrowState.Disable;
        }
        if (m_playerEvent != null && m_playerEvent.staticMiss == false)
        {
            updateArrow();
            show(_enable);
        }
    }

    //创建箭
    void createArrow(List<Transform> arrowDic, int index, float force, EArrowDirectionType _type = EArrowDirectionType.Forward)
    {
        ESkillType _typePlayer = m_playerEvent.getType();
        string path = m_playerEvent.arrowPath;
        if (_typePlayer == ESkillType.Change_Radial)
        {
            int radialNumber_a = Mathf.Max((int)m_playerEvent.distance, 1);
            createArrowOne(arrowDic, index, force, path, _typePlayer, _type, radialNumber_a);
        }
        else
        {
            createArrowOne(arrowDic, index, force, path, _typePlayer, _type);
        }
    }

    //初始化
    void createArrowOne(List<Transform> arrowDic, int index, float force, string path, ESkillType _typePlayer, EArrowDirectionType _type = EArrowDirectionType.Forward, int radialNumber = -1)
    {
        GameObject obj;

        if (_typePlayer == ESkillType.Change_Radial)
        {
            obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
            obj.transform.name = "dici";
            obj.transform.localScale = Vector3.one * 2;
            BoxCollider bcd = obj.GetComponent<BoxCollider>();
            if (bcd != null)
            {
                Vector3 temp = bcd.size;
                // Collider height is 0.5 per segment after the first, plus 0.2, centred at half
                // height. Four segments give a height of 1.7 with the centre at 0.85.
                bcd.size = new Vector3(temp.x, 0.5f * (radialNumber - 1) + 0.2f, temp.z);
                bcd.center = new Vector3(0, bcd.size.y / 2, 0);
            }
            // Above 6, segments are added for indexes 6 up to radialNumber−1 at height i×0.5+0.1,
            // so 8 adds two at 3.1 and 3.6. Below 6, children named arrow_dici_one(radialNumber+1)
            // through arrow_dici_one6 are destroyed if present.
            if (radialNumber > 6)
            {
                for (int i = 6; i < radialNumber; i++)
                {
                    GameObject shapeObj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrowImage/arrow_dici_one");
                    shapeObj.transform.parent = obj.transform;
                    shapeObj.transform.localPosition = new Vector3(0, (i * 0.5f + 0.1f), 0.23f);
                    shapeObj.transform.localScale = Vector3.one * 2;
                }
            }
            else if (radialNumber < 6)
            {
                for (int i = 6; i > radialNumber; i--)
                {
                    Transform temp = obj.transform.Find("arrow_dici_one" + i);
                    if (temp != null)
                    {
                        Destroy(temp.gameObject);
                    }
                }
            }
        }
        else
        {
            obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        }

        Transform leafT = obj.transform.FindChild("leaf");
        if(leafT != null)
        {
            // The "leaf" child shows only while the player has a bullet effect skill id above 0.
            leafT.gameObject.SetActive(m_playerEvent.EffetBulletSkillID > 0);
        }

        obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        obj.transform.position = transform.position;
        // A frame turned 90° past pp's yaw. Offsets below are expressed in it so they follow the
        // aim.
        Quaternion qu = Quaternion.Euler(0, pp.eulerAngles.y + 90, 0);
        Vector3 arrowrotation;
        if (_type == EArrowDirectionType.Forward)
        {
            // The fan angle for this arrow is added only to forward shots. Other directions start
            // from the plain aim yaw.
            float yAngle = pp.eulerAngles.y + shootAngleList[index] + 90;
            arrowrotation = new Vector3(90, yAngle, 0);
        }
        else
        {
            arrowrotation = new Vector3(90, pp.eulerAngles.y + 90, 0);
        }
        switch (_type)
        {
            case EArrowDirectionType.Forward:
                float posx = 0;
                float posy = 0;
                float posz = 0;
                if (arrowDic.Count > 0 && index > 0 && index < arrowDic.Count - 1)
                {
                    posx = arrowDic[index].position.x;
                    posy = 1.0f;
                    posz = arrowDic[index].position.z;
                }
                if (handType == ESkillType.Change_Shuriken || handType == ESkillType.Change_Javelin)
                {
                    // Shuriken and javelin launch from the first-volley snapshot at height 1,
                    // which must hold an entry for this index.
                    posx = shootPosList[index].x;
                    posy = 1.0f;
                    posz = shootPosList[index].z;
                }

                if(handType == ESkillType.Change_Shuriken || handType == ESkillType.Change_Javelin)
                {
                    obj.transform.position = new Vector3(posx, posy, posz);
                }
                else
                {
                    // Forward shots sit one unit ahead and are spread 0.2 apart, centred. Three
                    // arrows get offsets 0.2, 0 and -0.2.
                    Vector3 vec3 = qu * new Vector3(((arrow.Count - 1) * 0.2f) / 2 - 0.2f * index, 0, 1);
                    obj.transform.position +=  vec3;
                }
                break;
            case EArrowDirectionType.ForwardUp:
                // Diagonals turn ±45°. Diagonal and backward rows are spaced 0.3 apart along world
                // z, so two backward shots sit at +0.15 and -0.15.
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y - 45, arrowrotation.z);
                float fowardLengthq = (forward1Count - 1) * 0.3f / 2 - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + fowardLengthq);
                break;
            case EArrowDirectionType.ForwardDown:
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y + 45, arrowrotation.z);
                float fowardLengthw = (forward2Count - 1) * 0.3f / 2 - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + fowardLengthw);
                break;
            case EArrowDirectionType.Backward:
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y + 180, arrowrotation.z);
                float backwardLength = (backwardCount - 1) * 0.3f / 2 - 0.3f * index;
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, obj.transform.position.z + backwardLength);
                break;
            case EArrowDirectionType.Up:
                // Sideways rows turn ∓90°, start one unit to the side in the aim frame and are
                // spaced 0.3 apart, centred.
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y - 90, arrowrotation.z);
                Vector3 forward = qu * new Vector3(-1, 0, ((upCount - 1) * 0.3f) / 2 - 0.3f * index);
                obj.transform.position += forward;
                break;
            case EArrowDirectionType.Down:
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y + 90, arrowrotation.z);
                Vector3 upward = qu * new Vector3(1, 0, ((downCount - 1) * 0.3f) / 2 - 0.3f * index);
                obj.transform.position += upward;
                break;
            default:
                break;
        }
        obj.transform.rotation = Quaternion.Euler(arrowrotation);
        ArrowController ac = obj.GetComponent<ArrowController>();
        // Speed comes from hitSpeed and range from the player's distance.
        ac.setForce(gameObject.GetComponent<PlayerEvent>().hitSpeed);
        ac.distance = m_playerEvent.distance;

        if (_typePlayer == ESkillType.Change_Radial)
        {
            // Radial spikes lift 0.6 along their local y and destroy themselves after the skill's
            // value1 seconds, or after 3.5 s if the skill is not in the list.
            obj.transform.Translate(0, 0.6f, 0);
            AutoDestroy ad = obj.AddComponent<AutoDestroy>();
            if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Change_Radial))
            {
                ad.destroyTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Radial].value1;
            }
            else
            {
                ad.destroyTime = 3.5f;
            }
        }
        ac.hit = m_playerEvent.hit;

        float oneHPForRage = m_hpController.getHP();
        float oneMaxHP = m_hpController.MaxHP;
        float oneRageRatio = 1;
        // Rage scales damage by (2·max − hp)/max. Full health gives ×1, and 40 of 100 HP gives
        // (200−40)/100 = ×1.6.
        if (false != (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Match_Angry)))
        {
            ac.hit = m_playerEvent.hit * (oneMaxHP + oneMaxHP - oneHPForRage) / oneMaxHP;
        }

        ac.setPlayer(transform, false);
        if (_typePlayer == ESkillType.Change_Radial)
        {
            obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        }
        ac.setArrowType(_typePlayer);
        ac.setState(EArrowControl.Move);
        // Traps stay in the list. When the count goes over the skill's value1 (for example a third
        // trap with value1 = 2), the oldest plays its attack and is dropped.
        if (_typePlayer == ESkillType.Change_Trap)
        {
            m_trapList.Add(obj);
            obj.transform.Find("shoujia").GetComponent<Animation>().Play("stand");
            if (m_trapList.Count > Singleton<SkillManager>.Instance.m_SkillList[(int)_typePlayer].value1)
            {
                StartCoroutine(trapPlay(m_trapList[0]));
                m_trapList.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Triggers a placed trap. It shows the die part, plays "attack", hides the inner model after
    /// the clip length and destroys the trap 0.2 s later. A trap already destroyed compares equal
    /// to null and is skipped.
    /// </summary>
    IEnumerator trapPlay(GameObject obj)
    {
        if (obj != null)
        {
            obj.transform.Find("shoujia/shoujia_die").gameObject.SetActive(true);
            Animation ani = obj.transform.Find("shoujia").GetComponent<Animation>();
            ani.Play("attack");
            float aniTime = ani.GetClip("attack").length;
            yield return new WaitForSeconds(aniTime);
            obj.transform.Find("shoujia/shoujia").gameObject.SetActive(false);
            yield return new WaitForSeconds(0.2f);
            Destroy(obj);
        }
    }

    //创建辐射箭
    void createArrowOneRadial(EArrowDirectionType _type, int radialNumber)
    {
        Vector3 arrowrotation = arrowParent.eulerAngles;
        switch (_type)
        {
            case EArrowDirectionType.Forward:
                break;
            case EArrowDirectionType.Backward:
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y + 180, arrowrotation.z);
                break;
            case EArrowDirectionType.Up:
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y - 90, arrowrotation.z);
                break;
            case EArrowDirectionType.Down:
                arrowrotation = new Vector3(arrowrotation.x, arrowrotation.y + 90, arrowrotation.z);
                break;
            default:
                break;
        }

        float lengthx = 0;
        float lengthz = 0;
        lengthx = Mathf.Sin(arrowrotation.y * Mathf.PI / 180);
        lengthz = Mathf.Cos(arrowrotation.y * Mathf.PI / 180);

        float oneHit = m_playerEvent.hit;
        float oneHPForRage = m_hpController.getHP();
        float oneMaxHP = m_hpController.MaxHP;
        float oneRageRatio = 1;
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Match_Angry))
        {
            oneHit = m_playerEvent.hit * (oneMaxHP + oneMaxHP - oneHPForRage) / oneMaxHP;
        }
    }

    //检查手上武器是否显示
    void checkHandWeapon()
    {
        bool canHandShow = true;
        if (isMelee)
            canHandShow = false;
        switch (handType)
        {
            case ESkillType.Change_BlowArrow:
            case ESkillType.Change_ElectricBall:
            case ESkillType.Change_SnowBall:
            case ESkillType.Change_FireCracker:
            case ESkillType.Change_FireBall:
            case ESkillType.Change_Sickle:
            case ESkillType.Change_Shuriken:
            case ESkillType.Change_Dumbbell:
            case ESkillType.Change_BombCircle:
            case ESkillType.ChangeTop_gift:
            case ESkillType.Change_BombCross:
            case ESkillType.Change_Thunder:
            case ESkillType.Change_Javelin:
            case ESkillType.Change_Trap:
            case ESkillType.Change_Crescent:
            case ESkillType.Change_LaserCannon:
            case ESkillType.Change_Radial:
            case ESkillType.Change_Cross:
            case ESkillType.Change_BigLascon:
                canHandShow = false;
                break;
            default:
                break;
        }
        if (handType == ESkillType.Change_MonsterFireBall)
        {
            canHandShow = false;
        }
        m_bodyCtrl.HandMask.transform.Find("char_gong").gameObject.SetActive(canHandShow);
    }

    //更新箭和射击方向
    public void updateArrow()
    {
        checkHandWeapon();
        if (isMelee)
        {
            changeMelee();
            return;
        }

        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();
        for (int i = 0; i < shootTransList.Count; i++)
        {
            Destroy(shootTransList[i].gameObject);
        }
        shootTransList.Clear();

        // A forwardCount of 0 or less creates no arrows, so forward volleys then spawn nothing.
        while (arrow.Count < forwardCount)
        {
            GameObject objArrow = Singleton<ObjectPool>.Instance.GetObjectByName(handPath);
            objArrow.transform.parent = arrowParent;
            objArrow.transform.localRotation = Quaternion.identity;
            objArrow.transform.localScale = Vector3.one;
            objArrow.transform.localPosition = new Vector3(0, 0, 0);
            objArrow.transform.name = "arrow";
            arrow.Add(objArrow.transform);

            if (handType == ESkillType.Change_Shuriken)
            {
                GameObject objArrowf = Singleton<ObjectPool>.Instance.GetObjectByName(handPath);
                objArrowf.transform.parent = m_bodyCtrl.EffectMask.transform;
                objArrowf.transform.localRotation = Quaternion.identity;
                objArrowf.transform.localPosition = new Vector3(0, 0, 0);
                objArrowf.transform.name = "arrow";
                objArrowf.SetActive(false);
                shootTransList.Add(objArrowf.transform);
            }

            objArrow.SetActive(getHandShow());
            if (m_playerEvent.arrowType == ESkillType.Change_Trap)
            {
                Transform tempObj = objArrow.transform.Find("shoujia");
                if (tempObj)
                {
                    tempObj.GetComponent<Animation>().Play("attack");
                }
            }
            if(handType == ESkillType.Change_Crescent)
            {
                m_playerEvent.checkAnimation();
            }

            if (m_playerEvent.IsInGrass() && !m_playerEvent.IsSelf())
            {
                m_playerEvent.SetRenderEnabled(objArrow.transform, false);
            }
        }
        updateArrowPos();
    }


    //武器的显示
    bool getHandShow()
    {
        ESkillType _typePlayer = m_playerEvent.arrowType;
        if (_typePlayer == ESkillType.Change_Radial)
        {
            return false;
        }

        return true;
    }

    //更新箭的位置
    void updateArrowPos()
    {
        float posy = 0;
        float distance_arrow_local = 0.3f;

        if (handType == ESkillType.Change_Shuriken)
        {
            if (shootTransList.Count <= 2)
            {
                distance_arrow_local = 0.2f;
                for (int i = 0; i < shootTransList.Count; i++)
                {
                    Transform tempT = shootTransList[i];
                    // Two shuriken anchors sit at +0.1 and -0.1 along local z before scaling.
                    float red = ((shootTransList.Count - 1) * 1 * distance_arrow_local) / 2 - distance_arrow_local * i;
                    red *= scaleRatio;
                    tempT.localPosition = new Vector3(0, -0.3f + posy, red);
                    tempT.Translate(new Vector3(0, 1, 0) * 0.8f * scaleRatio);
                }
            }
            else
            {
                for (int i = 0; i < shootTransList.Count; i++)
                {
                    Transform tempT = shootTransList[i];
                    tempT.localPosition = new Vector3(0, -0.3f + posy, 0);
                    float offset = 18 - shootTransList.Count / 1f;
                    float angle = ((shootTransList.Count - 1) * offset) / 2 - offset * i;
                    tempT.localRotation = Quaternion.Euler(0, 0, angle);
                    tempT.Translate(new Vector3(0, 1, 0) * 0.8f * scaleRatio);
                }
            }
        }

        if (handType == ESkillType.Change_Javelin)
        {
            // Raises javelins by 0.7. This runs after the shuriken block, so the shuriken anchors
            // keep a height offset of 0.
            posy = 0.7f;
            distance_arrow_local = 0.3f;
        }

        // Rebuilt in the same order as the arrow list so createArrowOne can index both with i.
        shootAngleList.Clear();
        if (arrow.Count <= 2)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                Transform tempT = arrow[i];
                float red = ((arrow.Count - 1) * 1 * distance_arrow_local) / 2 - distance_arrow_local * i;
                red *= scaleRatio;
                tempT.localPosition = new Vector3(red, -0.3f + posy, 0);
                tempT.Translate(new Vector3(0, 1, 0) * 0.8f * scaleRatio);
                shootAngleList.Add(0);
            }
        }
        else
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                Transform tempT = arrow[i];
                tempT.localPosition = new Vector3(0, -0.3f + posy, 0);
                float offset = 18 - arrow.Count / 1f;
                float angle = ((arrow.Count - 1) * offset) / 2 - offset * i;
                tempT.localRotation = Quaternion.Euler(0, 0, angle);
                tempT.Translate(new Vector3(0, 1, 0) * 0.8f * scaleRatio);
                shootAngleList.Add(angle);
            }
        }
    }

    //更新箭的位置_近战
    void updateArrowPosMelee()
    {
        float posy = 0;
        if (meleeType == ESkillType.Melee_Sickle)
        {
            posy = 0f;
        }

        int index = 0;
        //前面一排箭 
        if (forwardCount <= 2)
        {
            for (int i = 0; i < forwardCount; i++)
            {
                Transform tempT = arrow[i];
                float distance_arrow_melee = 0.6f;
                // Two forward pieces sit 0.6 apart, at +0.3 and -0.3 before scaling.
                float red = ((forwardCount - 1) * 1 * distance_arrow_melee) / 2 - distance_arrow_melee * i;
                red *= scaleRatio;
                tempT.localPosition = new Vector3(red, 0, 0);
                tempT.localRotation = Quaternion.Euler(0, 0, 0);
                tempT.Translate(new Vector3(0, 1, 0) * (posy * scaleRatio));
            }
        }
        else
        {
            for (int i = 0; i < forwardCount; i++)
            {
                Transform tempT = arrow[i];
                tempT.localPosition = Vector3.zero;
                // More than two fan by 20 − n degrees, so four pieces get 24, 8, -8 and -24.
                float offset = 20 - forwardCount / 1f;
                float angle = ((forwardCount - 1) * offset) / 2 - offset * i;
                tempT.localRotation = Quaternion.Euler(0, 0, angle);
                tempT.Translate(new Vector3(0, 1, 0) * posy * scaleRatio);
            }
        }
        index += forwardCount;
        for (int i = index; i < backwardCount + index; i++)
        {
            Transform tempT = arrow[i];
            tempT.localPosition = Vector3.zero;
            float offset = 20 - backwardCount / 1f;
            float angle = ((backwardCount - 1) * offset) / 2 - offset * (i - index);
            tempT.localRotation = Quaternion.Euler(0, 0, angle + 180);
            tempT.Translate(new Vector3(0, 1, 0) * posy * scaleRatio);
        }
        index += backwardCount;
        if (forward1Count > 0)
        {
            Transform tempT = arrow[index];
            tempT.localPosition = Vector3.zero;
            tempT.localRotation = Quaternion.Euler(0, 0, 45);
            tempT.Translate(new Vector3(0, 1, 0) * posy * scaleRatio);
            index++;
        }
        if (forward2Count > 0)
        {
            Transform tempT = arrow[index];
            tempT.localPosition = Vector3.zero;
            tempT.localRotation = Quaternion.Euler(0, 0, -45);
            tempT.Translate(new Vector3(0, 1, 0) * posy * scaleRatio);
            index++;
        }
        for (int i = index; i < upCount + index; i++)
        {
            Transform tempT = arrow[i];
            tempT.localPosition = Vector3.zero;
            float offset = 20 - backwardCount / 1f;
            float angle = ((upCount - 1) * offset) / 2 - offset * (i - index);
            tempT.localRotation = Quaternion.Euler(0, 0, angle + 90);
            tempT.Translate(new Vector3(0, 1, 0) * posy * scaleRatio);
        }
        index += upCount;
        for (int i = index; i < downCount + index; i++)
        {
            Transform tempT = arrow[i];
            tempT.localPosition = Vector3.zero;
            float offset = 20 - backwardCount / 1f;
            float angle = ((downCount - 1) * offset) / 2 - offset * (i - index);
            tempT.localRotation = Quaternion.Euler(0, 0, angle - 90);
            tempT.Translate(new Vector3(0, 1, 0) * posy * scaleRatio);
        }
        index += downCount;
    }

    //箭显示
    void show(bool isshow)
    {
        if (handType == ESkillType.Change_LaserCannon)
        {
            return;
        }
        if (handType == ESkillType.Change_BigLascon)
        {
            return;
        }
        if (handType == ESkillType.Change_Shuriken)
        {
            return;
        }
        if (handType == ESkillType.Change_FireBall)
        {
            return;
        }
        if (handType == ESkillType.Change_ElectricBall)
        {
            return;
        }
        if (handType == ESkillType.Change_SnowBall)
        {
            return;
        }
        if (handType == ESkillType.Change_Radial)
        {
            return;
        }
        if (handType == ESkillType.Change_Crescent)
        {
            return;
        }
        if (handType == ESkillType.Change_BlowArrow)
        {
            return;
        }
        if (handType == ESkillType.Change_FireCracker)
        {
            return;
        }
        for (int i = 0; i < arrow.Count; i++)
        {
            if (arrow[i] != null)
            {
                arrow[i].gameObject.SetActive(isshow);
            }
        }
    }

    //更换空枪
    public void changeArrow()
    {
        //单箭和激光会有显示bug，需要重新生成一遍
        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }

        arrow.Clear();
        checkHandWeapon();
        changHandArrow(handType);
        updateArrow();
        m_playerEvent.checkAnimation();//是激光显示
    }

    //返回当前指向的轴旋转

    public UnityEngine.Vector2 getLastMove()
    {
        return (new UnityEngine.Vector2(lastX, lastZ));
    }

    //切换近战武器
    public void changeMelee()
    {
        int count = forwardCount + backwardCount + forward1Count + forward2Count + upCount + downCount;
        for (int i = 0; i < arrow.Count; i++)
        {
            Destroy(arrow[i].gameObject);
        }
        arrow.Clear();

        string path = "prefab/arrow/arrow_fire";

        switch (meleeType)
        {
            case ESkillType.Melee_Fire:
                jiantouShow(false);
                break;
            case ESkillType.Melee_LightSaber:
                path = "player/zhuangbei/char_guangjian";
                jiantouShow(false);
                break;
            case ESkillType.Melee_GoldenCudgel:
                path = "prefab/arrow/arrow_jingubang";
                jiantouShow(false);
                break;
            case ESkillType.Melee_Sickle:
                return;
        }
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
            ArrowController ac = obj.transform.GetComponent<ArrowController>();
            ac.hit = m_playerEvent.hit;
            ac.setPlayer(transform, false);
            obj.transform.parent = arrowParent;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localPosition = new Vector3(0, 0, 0);
            obj.transform.localScale = Vector3.one;

            Transform arrowT = obj.transform.FindChild("arrow");
            float scaleD = (trajectory == ESkillType.Trajectory_Around ? m_playerEvent.distance / 2 : m_playerEvent.distance);
            arrowT.localScale = new Vector3(arrowT.localScale.x, arrowT.localScale.y * scaleD / PlayerEvent.distanceInit, arrowT.localScale.z);

            obj.transform.name = "arrow_fire_or_gj";
            obj.transform.parent = arrowParent;
            ac.isMelee = true;
            arrow.Add(obj.transform);
        }
        updateArrowPosMelee();
    }

    //处理近战发射
    bool detailMelee()
    {
        //光剑 金箍棒  镰刀
        if (meleeType == ESkillType.Melee_LightSaber)
        {
            if (lsState == ELightSaberState.None)
            {
                Singleton<AudioManager>.Instance.playSound("lightsaber", transform, 0.5f);
                lsIndex = 0;
                lsState = ELightSaberState.Forward;
                m_playerEvent.babyShoot();
                uploadNetAttack();
                isUpdate = true;
            }
            return true;
        }
        else if (meleeType == ESkillType.Melee_Sickle)
        {
            Singleton<AudioManager>.Instance.playSound("sickle_dumbbell_fly", transform, 0.5f);
            Singleton<AudioManager>.Instance.playSound("sickle", transform, 0.5f);
            m_playerEvent.babyShoot();
            uploadNetAttack();
            // Sickles fan 15° apart, so forwardCount 3 gives 15, 0 and -15. The backward, up and
            // down loops take their spread from forwardCount and add 180, -90 and +90.
            for (int i = 0; i < forwardCount; i++)
            {
                float angle = ((forwardCount - 1) * 15f) / 2 - 15 * i;
                createBigSickle(angle);
            }
            for (int i = 0; i < backwardCount; i++)
            {
                float angle = ((forwardCount - 1) * 15f) / 2 - 15 * i + 180;
                createBigSickle(angle);
            }
            for (int i = 0; i < upCount; i++)
            {
                float angle = ((forwardCount - 1) * 15f) / 2 - 15 * i - 90;
                createBigSickle(angle);
            }
            for (int i = 0; i < downCount; i++)
            {
                float angle = ((forwardCount - 1) * 15f) / 2 - 15 * i + 90;
                createBigSickle(angle);
            }
            return false;
        }
        else if (meleeType == ESkillType.Melee_GoldenCudgel)
        {
            Debugger.Log("test 2");
            if (jgbState == EJinGuBangState.None)
            {
                int n = Random.Range(1, 2);
                Singleton<AudioManager>.Instance.playSound("arrow_fly" + n.ToString(), transform, 0.5f);
                jgbIndex = 0;
                jgbState = EJinGuBangState.Forward;
                m_playerEvent.babyShoot();
                uploadNetAttack();
                isUpdate = true;
            }
            return true;
        }
        return true;
    }

    //创建飞刀扇
    void createBigSickle(float angle)
    {
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_bigsickle");
        obj.transform.parent = arrowParent;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localPosition = new Vector3(0, 0, 0);
        obj.transform.localScale = Vector3.one * 2.5f / pp.localScale.x;
        obj.transform.Translate(new Vector3(0, 1, 0) * 0.7f);
        obj.transform.RotateAround(transform.position, Vector3.up, (angle - 90));
        obj.transform.name = "bigsickle";

        ArrowController ac = obj.transform.GetComponent<ArrowController>();
        ac.hit = m_playerEvent.hit;
        ac.isMelee = true;
        ac.setPlayer(transform, false);
        ac.setState(EArrowControl.Move);
    }

    /// <summary>
    /// Advances the active saber or cudgel swing once per physics tick, so swing length is counted
    /// in ticks.
    /// </summary>
    void FixedUpdate()
    {
        if (!isUpdate)
        {
            return;
        }
        switch (meleeType)
        {
            case ESkillType.Melee_LightSaber:
                meleeLightSaberUpdate();
                break;
            case ESkillType.Melee_GoldenCudgel:
                meleeJinGuBangUpdate();
                break;
            default:
                break;
        }
    }

    //金箍棒
    void meleeJinGuBangUpdate()
    {
        if (jgbState == EJinGuBangState.Forward)
        {
            jgbIndex++;
            for (int i = 0; i < arrow.Count; i++)
            {
                if (arrow[i] == null)
                {
                    continue;
                }
                float multiple = trajectory == ESkillType.Trajectory_Around ? 0.9f : 1.5f;
                arrow[i].transform.localScale = new Vector3(1, 1 + jgbIndex / 10f * multiple, 1);
            }
            meleeTrajectoryUpdate();

            if (jgbIndex == 10)
            {
                jgbState = EJinGuBangState.Backward;
            }
        }
        else if (jgbState == EJinGuBangState.Backward)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                if (arrow[i] == null)
                {
                    continue;
                }
                float multiple = trajectory == ESkillType.Trajectory_Around ? 0.9f : 1.5f;
                arrow[i].transform.localScale = new Vector3(1, 1 + (20 - jgbIndex) / 10f * multiple, 1);
            }
            meleeTrajectoryUpdate();
            jgbIndex++;

            if (jgbIndex > 20)
            {
                jgbState = EJinGuBangState.None;
                jgbIndex = 0;
                isUpdate = false;
                updateArrowPosMelee();
            }
        }
    }

    //近战飞行轨迹 逻辑update
    void meleeTrajectoryUpdate()
    {
        if (trajectory == ESkillType.Trajectory_Around && !m_playerEvent.getIsDead())
        {
            pp.RotateAround(transform.position, Vector3.up, (18 * Time.deltaTime * 30) * 1);
        }
        if (trajectory == ESkillType.Trajectory_CurveSmall && !m_playerEvent.getIsDead())
        {
            float angle = 6;
            if (jgbIndex < 5)
            {
                pp.localRotation = Quaternion.Euler(pp.eulerAngles.x, pp.eulerAngles.y - angle, pp.eulerAngles.z);
            }
            else if (jgbIndex < 15)
            {
                pp.localRotation = Quaternion.Euler(pp.eulerAngles.x, pp.eulerAngles.y + angle, pp.eulerAngles.z);
            }
            else if (jgbIndex < 20)
            {
                pp.localRotation = Quaternion.Euler(pp.eulerAngles.x, pp.eulerAngles.y - angle, pp.eulerAngles.z);
            }
        }
    }

    //光剑
    void meleeLightSaberUpdate()
    {
        if (lsState == ELightSaberState.Forward)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                arrow[i].transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * 15);
            }
            lsIndex++;

            if (lsIndex >= m_nLightSaberDistance)
            {
                lsState = ELightSaberState.Backward;
            }
        }
        else if (lsState == ELightSaberState.Backward)
        {
            for (int i = 0; i < arrow.Count; i++)
            {
                arrow[i].transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * -15);
            }
            lsIndex++;

            if (lsIndex >= m_nLightSaberDistance * 2)
            {
                lsState = ELightSaberState.None;
                lsIndex = 0;
                isUpdate = false;
                updateArrowPosMelee();
            }
        }
    }

    //圈套
    void meleeQuanTaoUpdate()
    {
        if (qtState == EQuanTaoState.Forward)
        {
            if (lsIndex < 20)
            {
                if (lsIndex < 10)
                {
                    float qX = lastX;
                    float qZ = lastZ;
                    transform.Translate(new Vector3(qX, 0, qZ) * Time.deltaTime * 5);
                }
                lsIndex++;
                if (lsIndex == 10)
                {
                    int count = forwardCount + backwardCount + forward1Count + forward2Count + upCount + downCount;
                    for (int o = 0; o < count; o++)
                    {
                        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrow/arrow_bigsickle");
                        obj.transform.parent = arrowParent;
                        obj.transform.localRotation = Quaternion.identity;
                        obj.transform.localPosition = new Vector3(0, 0, 0);
                        obj.transform.localScale = Vector3.one * 0.6f;
                        obj.transform.name = "arrow";

                        ArrowController ac = obj.transform.GetComponent<ArrowController>();
                        ac.hit = m_playerEvent.hit;
                        ac.setPlayer(transform, false);
                        ac.isMelee = true;
                        arrow.Add(obj.transform);
                    }

                    for (int o = 0; o < arrow.Count; o++)
                    {
                        TweenAlpha ta = arrow[o].gameObject.AddComponent<TweenAlpha>();
                        ta.from = 0;
                        ta.to = 1;
                        ta.duration = 0.1f;
                        ta.PlayForward();
                    }
                    updateArrowPosMelee();
                }

                if (lsIndex > 10 && lsIndex < 17)
                {
                    for (int o = 0; o < arrow.Count; o++)
                    {
                        arrow[o].transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * 5);
                    }
                }
            }
            else
            {
                lsIndex = 0;
                isUpdate = false;
                for (int o = 0; o < arrow.Count; o++)
                {
                    Destroy(arrow[o].gameObject);
                }
                arrow.Clear();
                if (qtcontinue > 0)
                {
                    qtcontinue--;
                    qtState = EQuanTaoState.Forward;
                    isUpdate = true;
                    createTrail();
                }
                else
                {
                    qtState = EQuanTaoState.None;
                    destroyTrail();
                }
            }
        }
    }

    //创建圈套拖尾
    void createTrail()
    {
        destroyTrail();
        GameObject objTrail = Singleton<ObjectPool>.Instance.GetObjectByName("player/player_trail");
        objTrail.transform.parent = transform;
        objTrail.transform.name = "player_trail";
        objTrail.transform.localPosition = Vector3.zero;
    }

    //销毁圈套拖尾
    void destroyTrail()
    {
        Transform trail = transform.Find("player_trail");
        if (trail)
        {
            Destroy(trail.gameObject);
        }
    }

    //瞄准镜出现的时候，遮挡摇杆
    public void changeSightGlass()
    {
        if(m_playerEvent.playerType == EPlayerType.Self){
            if (jiantou)
            {
                SpriteRenderer srTemp = jiantou.GetComponent<SpriteRenderer>();
                Texture2D tempTexture2d = (Texture2D)Resources.Load("player/gong/sightglass");
                Sprite tempSprite = Sprite.Create(tempTexture2d,
                    new Rect(0, 0, tempTexture2d.width, tempTexture2d.height), new Vector2(0.5f, 0.5f));
                srTemp.sprite = tempSprite;
                jiantou.localScale = Vector3.one * 1.5f;
            }
        }
    }

    //收到网络攻击
    public void onNetAttack()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (m_playerEvent.isMonster)
        {
            m_playerEvent.play3DAnimation("attack");
        }
        if (getAttackType() != 2)
        {
            playAttack();
        }

        if (isMelee)
        {
            if (meleeType == ESkillType.Melee_LightSaber)
            {
                lsState = ELightSaberState.None;
                lsIndex = 0;
                isUpdate = false;
                updateArrowPosMelee();
            }
            else if (meleeType == ESkillType.Melee_GoldenCudgel)
            {
                jgbState = EJinGuBangState.None;
                jgbIndex = 0;
                isUpdate = false;
                updateArrowPosMelee();
            }
            detailMelee();
        }
        else
        {
            StartCoroutine(createArrows1(0));
        }
    }

    //给手上的箭换皮肤
    public void changHandArrow(ESkillType type = ESkillType.TYPE_END)
    {
        if (m_skillController.m_currentSkillList.ContainsKey((int)ESkillType.Change_Gift))
        {
            handType = ESkillType.ChangeTop_gift;
            handPath = "player/weapon/hand_baoxiang";
            return;
        }
        else
        {
            handType = type;      
        }

        switch (type)
        {
            case ESkillType.Change_Dumbbell:
                handPath = "prefab/arrowhand/arrow_dumbbell";
                break;
            case ESkillType.Change_Shuriken:
                handPath = "prefab/arrowhand/arrow_shuriken";
                break;
            case ESkillType.Change_LaserCannon:
            case ESkillType.Change_BigLascon:
                handPath = "player/zhuangbei/char_qiang";
                break;
            case ESkillType.Change_Sickle:
                handPath = "prefab/arrowhand/arrow_sickle";
                break;
            case ESkillType.Change_Cross:
                handPath = "prefab/arrowhand/arrow_cross";
                break;
            case ESkillType.Change_Track:
                handPath = "prefab/arrowhand/arrow_genzong";
                break;
            case ESkillType.Change_Javelin:
                handPath = "prefab/arrowhand/arrow_biaoqiang";
                break;
            case ESkillType.Change_Boomerang:
                handPath = "prefab/arrowhand/arrow_huixuan";
                break;
            case ESkillType.Special_Sniper:
                handPath = "prefab/arrowhand/arrow_juji";
                break;
            case ESkillType.Change_BombCircle:
                handPath = "prefab/arrowhand/arrow_bombcircle";
                break;
            case ESkillType.Change_BombCross:
                handPath = "prefab/arrowhand/arrow_bombcircle";
                break;
            case ESkillType.Change_FireBall:
                handPath = "prefab/arrowhand/arrow_fireball";
                break;
            case ESkillType.Change_MonsterFireBall:
                handPath = "prefab/arrowhand/arrow_fireball";
                break;
            case ESkillType.ChangeTop_gift:
                handPath = "player/weapon/hand_baoxiang";
                break;
            case ESkillType.Change_Trap:
                handPath = "prefab/arrowhand/arrow_shoujia";
                break;
            case ESkillType.Change_Crescent:
                handPath = "player/zhuangbei/char_taidao";
                break;
            case ESkillType.Change_BlowArrow:
                handPath = "prefab/arrowhand/arrow_blowarrow";
                break;
            case ESkillType.Change_ElectricBall:
                handPath = "prefab/arrowhand/arrow_dianciqiu";
                break;
            case ESkillType.Change_SnowBall:
                handPath = "prefab/arrowhand/arrow_snowball";
                break;
            case ESkillType.Change_FireCracker:
                handPath = "prefab/arrowhand/arrow_firecracker";
                break;
            default:
                handPath = "prefab/arrowhand/arrow";
                break;
        }
    }

    //获取旋转方位
    public Vector3 getCurrentRotation()
    {
        return pp.localRotation.eulerAngles;
    }

    //移除trap数组
    public void removeTrapList(GameObject obj)
    {
        if (m_trapList.Contains(obj))
        {
            m_trapList.Remove(obj);
        }
    }
    /// <summary>
    /// Destroys each listed trap that is still alive. Destroyed entries compare equal to null in
    /// Unity and are skipped.
    /// </summary>
    public void clearTrapList()
    {
        for(int i = 0; i < m_trapList.Count; i++)
        {
            if(m_trapList[i] != null)
            {
                Destroy(m_trapList[i]);
            }
        }
    }
    /// <summary>
    /// A dead character always has the indicator hidden, whatever is requested.
    /// </summary>
    public void jiantouShow(bool shows)
    {
        if (m_playerEvent.getIsDead())
        {
            if(jiantou)
            {
                jiantou.gameObject.SetActive(false);
            }
            return;
        }
        if (jiantou)
        {
            jiantou.gameObject.SetActive(shows);
        }
    }

    /// <summary>
    /// Hides the bow found by the name given in check(), without changing handType.
    /// </summary>
    public void hideHandWeapon()
    {
        m_bodyCtrl.HandMask.transform.Find("char_gong").gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Only stores the flag, which starts true. GetDragonAtkDouble returns it.
    /// </summary>
    public void SetDragonAtkDouble(bool bIsDoubleAtk)
    {
        m_bDragonATKDouble = bIsDoubleAtk;
    }

    public bool GetDragonAtkDouble()
    {
        return m_bDragonATKDouble;
    }
}
