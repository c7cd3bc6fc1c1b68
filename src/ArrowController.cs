/*
 * Runs a single projectile or melee swing for its owner. Each frame, Update moves it according to
 * arrowType, bends its heading with updateTrajectory, resizes it with updateScale and counts the
 * distance travelled until onOverDistance ends it. Trigger callbacks route contacts: walls bounce,
 * stop or burst the projectile, and characters go through handleTrigger. That method computes a
 * clamped damage value and either changes HP locally or writes the result into TempNetData when
 * online. The spawning code shown calls setPlayer before setArrowType and setState. setPlayer
 * overwrites arrowType (unless the object is a baby) and loads critRate, which the crit roll in
 * setArrowType reads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ArrowController : MonoBehaviour {

    /// <summary>
    /// Only EArrowControl.Move lets Update act. Stand freezes the object where it is, and the burst
    /// helpers refuse to spawn while in Stand.
    /// </summary>
    EArrowControl state;
    /// <summary>
    /// Read only in handleTrigger, where a Normal arrow whose image type is Change_Cross deals no
    /// knockback.
    /// </summary>
    public ESkillType   arrowImageType;
    /// <summary>
    /// Main key for every per-type branch. setPlayer copies it from the owner's PlayerEvent
    /// (non-baby), and setArrowType sets it again and applies its type adjustments.
    /// </summary>
    public ESkillType   arrowType;
    /// <summary>
    /// The type given to the four arrows a ChangeTop_gift releases when it lands. It is filled from
    /// the owner's getArrowTypePrivate in setPlayer.
    /// </summary>
    public ESkillType   arrowTypePrivate;
    /// <summary>
    /// Speed in units per second, used both for Translate and for distance accounting. setArrowType
    /// scales it by 0.3 for BombCircle and FireCracker and by 0.5 for Boomerang.
    /// </summary>
    public float        force;
    /// <summary>
    /// When true, setPlayer keeps this object's own type, scale type, melee type and trajectory
    /// instead of copying the owner's. It also places the shadow differently.
    /// </summary>
    bool isBaby;
    /// <summary>
    /// The owning character. Most hit and trajectory logic reads its components, and OnTriggerEnter
    /// ignores characters entirely while it is null.
    /// </summary>
    Transform parentPlayer;
    /// <summary>
    /// Owner components cached by setPlayer. They stay null when setPlayer received a null owner.
    /// </summary>
    PlayerEvent m_playerEvent;
    ArrowEvent  m_arrowEvent;
    SkillController m_skillCtrl;
    /// <summary>
    /// Captured in setArrowType for laser types. Update stretches it frame by frame for the Fold
    /// and CurveSmall trajectories.
    /// </summary>
    BoxCollider boxCollider;
    /// <summary>
    /// Full collider size recorded in setArrowType only for Fold and CurveSmall lasers. Update
    /// grows the collider's length in proportion to it.
    /// </summary>
    Vector3 boxSize;
    /// <summary>
    /// One-shot latch: it keeps onOverDistance, bomb bursts and gift spawning from firing again
    /// while Update keeps running on later frames.
    /// </summary>
    bool playDisable;
    /// <summary>
    /// Distance travelled so far, compared against distance. A rebound resets it to 0, and a
    /// returning boomerang counts it back down.
    /// </summary>
    float currentDistance;
    public float hit;
    public float distance;
    /// <summary>
    /// When true, wall contacts are ignored and the projectile keeps flying.
    /// </summary>
    public bool throughWall;
    /// <summary>
    /// Remaining wall bounces. Each bounce uses one, and getCanRebound refuses once it reaches 0.
    /// </summary>
    public int reboundCount;
    /// <summary>
    /// Crit probability from the owner, compared once against a random value in setArrowType. For
    /// example, 0.25 gives a one-in-four chance.
    /// </summary>
    public float critRate;
    /// <summary>
    /// Fraction of dealt damage returned to the owner as HP, or added to myHurt when online.
    /// </summary>
    public float vampireRatio;
    /// <summary>
    /// When false, getCanDistroy keeps the object alive after hitting a character, as with the fire
    /// bomb spawned by fireballBomb.
    /// </summary>
    public bool m_destroy = true;
    /// <summary>
    /// When false, all wall and Walls contacts are ignored before any other wall rule is checked.
    /// </summary>
    public bool m_wallDestroy = true;
    public ESkillType   autoType;
    public ESkillType trajectory;
    /// <summary>
    /// The trajectory actually followed. It equals trajectory except when Trajectory_Random is
    /// chosen, in which case modifyTrajectory picks a concrete value here.
    /// </summary>
    ESkillType tempTrajectory;
    public ESkillType scaleType;
    float updateTime = 0.5f;
    /// <summary>
    /// Half-width in degrees of the cone in which Change_Track arrows pick and steer toward a
    /// target.
    /// </summary>
    float trackMaxAngle = 30;
    Transform target;
    /// <summary>
    /// Per-frame counter shared by several Update cases and by the trajectory patterns. A type such
    /// as Change_RotateBall that also follows a curve advances it twice in one frame.
    /// </summary>
    int index;
    /// <summary>
    /// Time.time when a cross-stay object began staying. Zero means not yet started.
    /// </summary>
    float currentTime =0;
    /// <summary>
    /// Seconds a stay cross lingers, taken from Change_Cross value1 in setPlayer.
    /// </summary>
    float stayTime;
    /// <summary>
    /// Heading captured by setState or when a target is acquired. Tracking only steers while the
    /// current yaw is within trackMaxAngle of it.
    /// </summary>
    float angleFirst;
    ETrackState trackState;
    /// <summary>
    /// Yaw captured in setPlayer. The Fold and RightAngle patterns set absolute yaws relative to it
    /// rather than turning step by step.
    /// </summary>
    float angleYInit;
    float disableTime = 0.1f;
    bool isCrit;
    float hittedInterval = 0.2f;
    /// <summary>
    /// Scale before arrowScale was applied, captured in setPlayer. BigArrow growth, updateScale and
    /// createCrossStay all work from it.
    /// </summary>
    Vector3 scaleInit;
    /// <summary>
    /// Boomerang direction. It flips to Backward once at full range or at the first wall, and it
    /// reverses the rotation of Around boomerangs.
    /// </summary>
    EBoomerangState BRState;
    /// <summary>
    /// Bomb types reset it on every travel frame, so after landing it measures the time spent on
    /// the ground.
    /// </summary>
    float createTime;
    /// <summary>
    /// Vertical step added to the height each frame while a bomb or gift is in the air. It shrinks
    /// over the flight to form an arc.
    /// </summary>
    float bombSpeedY = 1f;
    public float arrowScale = 1;
    public bool isMelee;
    public bool crossStay;
    public ESkillType meleeType;

	/// <summary>
	/// Records the spawn time as the starting value of createTime. The bomb cases overwrite it
	/// during flight.
	/// </summary>
	void Start () {
        createTime = Time.time;
    }

    /// <summary>
    /// Filters run in a fixed order: ignored tags first, then shields, then the owner check, and
    /// only then characters or walls. Moving a check changes which contacts an ownerless or Radial
    /// projectile reacts to.
    /// </summary>
    public void OnTriggerEnter(Collider other)
    {
        if (other == null)
        {
            return;
        }

        if (other.CompareTag("BlankGround"))
        {
            return;
        }

        if (other.CompareTag("Baby"))
        {
            return;
        }

        // Radial spikes never react on entry. They deal damage only through OnTriggerStay.
        if (arrowType == ESkillType.Change_Radial)
        {
            return;
        }

        // A Dun collider stops the projectile only if its grandparent is not the owner, so the
        // owner's own Dun does not block its shots. Types that getCanDistroy protects pass through
        // it.
        if (other.CompareTag("Dun") && other.transform.parent.parent != parentPlayer)
        {
            if (getCanDistroy())
            {
                Destroy(gameObject);
            }
            return;
        }

        if (other.CompareTag("Background"))
        {
            return;
        }

        // Everything below needs owner data, so an ownerless projectile ignores characters and
        // walls.
        if (!parentPlayer)
        {
            return;
        }

        // The team check is made against the local player held in GameValues, not against this
        // projectile's owner. Characters on the local player's team are skipped, as is the owner
        // itself.
        if (other.CompareTag("Player"))
        {
            bool needNotHit = false;
            if ( Singleton<GameValues>.Instance.m_playerEvent != null)
            {
                needNotHit = Utils.isMyTeam(Singleton<GameValues>.Instance.m_playerEvent.transform, other.transform);
            }
            if (other.transform == parentPlayer || needNotHit)
            {
                return;
            }

            // These melee swings deal damage repeatedly through OnTriggerStay, so a single entry
            // hit is skipped here.
            if (meleeType == ESkillType.Melee_Fire || meleeType == ESkillType.Melee_LightSaber || meleeType == ESkillType.Melee_GoldenCudgel )
            {
                return;
            }

            handleTrigger(other);
            // The projectile is removed after the hit unless its type, isMelee or m_destroy keeps
            // it alive.
            if (getCanDistroy())
            {
                Destroy(gameObject);
            }
        }
        else if (other.CompareTag("Wall") || other.CompareTag("Walls"))
        {

            // The checks below are the ways a projectile can ignore walls: wall destruction off,
            // melee swings, orbiting trajectories, throughWall, and both laser types.
            if (!m_wallDestroy)
            {
                return;
            }

            if (isMelee)
            {
                return;
            }

            if (trajectory == ESkillType.Trajectory_Around)
            {
                return;
            }

            if (throughWall)
            {
                return;
            }

            if (arrowType == ESkillType.Change_LaserCannon)
            {
                return;
            }

            if (arrowType == ESkillType.Change_BigLascon)
            {
                return;
            }


            // A boomerang turns back once on its first wall contact. Later contacts while it is
            // already in Backward do nothing.
            if (arrowType == ESkillType.Change_Boomerang)
            {
                if (BRState == EBoomerangState.Forward)
                {
                    transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y - 180, transform.localEulerAngles.z));
                    BRState = EBoomerangState.Backward;
                }
                return;
            }

            // Pulling currentDistance just under distance makes a bomb land almost at once. For
            // example, with distance 10 the value becomes 9.99, the next travel frame adds force ×
            // Time.deltaTime and passes 10, and the frame after that bursts.
            if (arrowType == ESkillType.Change_BombCircle || arrowType == ESkillType.Change_BombCross || arrowType == ESkillType.Change_FireCracker)
            {
                currentDistance = distance - 0.01f;
                return;
            }

            // The reflected yaw is 360 − (yaw − 2 × wallZ). For a yaw of 30 against a wall at 0
            // the result is 330. Against a wall at 90 it is 360 − (30 − 180) = 510, which is the
            // same heading as 150, mirrored across the wall.
            if (getCanRebound())
            {
                float angleL = transform.localEulerAngles.y;
                float angleW = other.transform.localEulerAngles.z;
                transform.localRotation = Quaternion.Euler(new Vector3(transform.eulerAngles.x, 360 - (angleL - 2 * angleW) , transform.eulerAngles.z));

                // Each rebound scales the remaining range by the owner's Modify_Eachother value1
                // when the owner holds that skill, restarts the distance count, so the range is
                // measured again from the wall, and uses up one of reboundCount.
                if (parentPlayer.GetComponent<SkillController>().m_currentSkillList.ContainsKey((int)ESkillType.Modify_Eachother))
                {
                    distance *= parentPlayer.GetComponent<SkillController>().m_currentSkillList[(int)ESkillType.Modify_Eachother].value1;
                }
                currentDistance = 0;
                reboundCount--;
            }
            else
            {
                // With no bounce left, the bursting ball types explode on the wall instead of
                // sticking.
                if (arrowType == ESkillType.Change_FireBall)
                {
                    fireballBomb();
                    return;
                }

                if (arrowType == ESkillType.Change_ElectricBall)
                {
                    electricBallBomb();
                    return;
                }

                if (arrowType == ESkillType.Change_SnowBall)
                {
                    snowBallBomb();
                    return;
                }

                if (arrowType == ESkillType.Change_FireCracker)
                {
                    FireCracker();
                    return;
                }

                if (arrowType == ESkillType.Change_Javelin)
                {
                    transform.Find("arrow_biaoqiang/trail1").gameObject.SetActive(false);
                    transform.Find("arrow_biaoqiang/trail2").gameObject.SetActive(false);
                }

                // Other projectiles stick in the wall. Stand stops Update, the projectile is
                // nudged 0.2 further along its flight axis, its sprite and spin are set to the
                // resting look, and its colliders are turned off so it cannot hit anything while
                // it fades.
                state = EArrowControl.Stand;
                transform.Translate(new Vector3(0, 1, 0) * 0.2f);
                Singleton<AudioManager>.Instance.playSound("arrowwall", transform, 0.5f);

                arrowNormalChange();
                rotateState(false);
                if (GetComponent<BoxCollider>())
                {
                    GetComponent<BoxCollider>().enabled = false;
                }

                if (GetComponent<SphereCollider>())
                {
                    GetComponent<SphereCollider>().enabled = false;
                }

                // Invoke finds the method by its string name, so renaming onHitWall breaks the
                // fade without any compiler error.
                Invoke("onHitWall", 0.5f);
            }
        }
    }

    /// <summary>
    /// Only Radial spikes, the three continuous melee swings and Change_Cross proceed. They call
    /// handleTrigger on every physics step while a character overlaps, so the target's getCanHitted
    /// alone limits how often damage lands. Nothing here destroys the projectile.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (arrowType != ESkillType.Change_Radial)
        {
            if (meleeType != ESkillType.Melee_LightSaber)
            {
                if (meleeType != ESkillType.Melee_Fire)
                {
                    if (meleeType != ESkillType.Melee_GoldenCudgel)
                    {
                        if (arrowType != ESkillType.Change_Cross)
                        {
                            return;
                        }
                    }
                }
            }
        }
            if (other != null)
            {
                if (other.CompareTag("Background"))
                {
                    return;
                }
            }

            if (other != null)
            {
                if (other.CompareTag("Player"))
                {
                    if (other != null && other.transform != parentPlayer)
                    {
                        // Any collider tagged Player is assumed to carry a PlayerEvent component.
                        if (other.transform.GetComponent<PlayerEvent>().getCanHitted())
                        {
                            handleTrigger(other);
                        }
                    }
                }
            }
    }

    private void OnTriggerExit(Collider other)
    {
    }

    /// <summary>
    /// For Normal, Sniper and Track arrows, shows the child named arrow and hides arrow1. This
    /// happens only when both children exist, and it is used when the arrow comes to rest.
    /// </summary>
    void arrowNormalChange()
    {
        if (arrowType == ESkillType.Normal || arrowType == ESkillType.Special_Sniper || arrowType == ESkillType.Change_Track)
        {
            Transform back = transform.FindChild("arrow");
            Transform front = transform.FindChild("arrow1");
            if (back != null && front != null)
            {
                back.gameObject.SetActive(true);
                front.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies one hit to other in stages. It filters allies in team modes, plays the hit effect
    /// and knockback, computes damage, then either changes HP locally or reports through
    /// TempNetData, plays feedback, and finally runs any ending specific to the arrow type.
    /// </summary>
    void handleTrigger(Collider other)
    {
        bool isMyTeam = false;
        // In e5V5Limited and eQualifying modes an ally hit returns at once, with no effect, damage
        // or sound.
        if (GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited || GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
        {
            if (Utils.isMyTeam(parentPlayer, other.transform))
            {
                isMyTeam = true;
                return;
            }
        }

        PlayerEvent playerEventOfEnemy = other.GetComponent<PlayerEvent>();

        Singleton<PlayerEffect>.Instance.Hitted(other.transform);
        // Knockback comes from the owner's PlayerEvent.repel. Radial, Normal arrows with a
        // Change_Cross image, Boomerang and Javelin never push the target.
        float repel = 0;
        if (parentPlayer)
        {
            repel = parentPlayer.GetComponent<PlayerEvent>().repel;
        }

        if (arrowType == ESkillType.Change_Radial)
        {
            repel = 0;
        }

        if (arrowType == ESkillType.Normal && arrowImageType == ESkillType.Change_Cross)
        {
            repel = 0;
        }

        if (arrowType == ESkillType.Change_Boomerang)
        {
            repel = 0;
        }

        if (isMyTeam)
        {
            repel = 0;
        }

        if (arrowType == ESkillType.Change_Javelin)
        {
            repel = 0;
        }

        other.transform.GetComponent<PlayerEvent>().Hitted(transform.eulerAngles, repel);




        // In the first game the target is simply knocked down and the guide advances. No damage,
        // save, sound or type ending happens, so a fireball does not burst here.
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
            other.transform.GetComponent<PlayerEvent>().playFellGround();
            Singleton<GuideManager>.Instance.guide3();
            return;
        }
        // Damage is (hit − defence) × the target's hitted multiplier. For example, hit 30 against
        // defence 5 gives 25, and a hitted value of 1.2 makes it 30.
        float defence = other.transform.GetComponent<PlayerEvent>().defence;
        float damage = hit - defence;
        damage *= other.transform.GetComponent<PlayerEvent>().hitted;

        // The melee reduction takes precedence. The arrow type's reduction applies only when
        // meleeType is unset or has no matching entry in the target's m_decList. For example, an
        // entry of 0.2 turns 30 into 24.
        ESkillType ty = Utils.getSkillDecType(meleeType);
        ESkillType ty2 = Utils.getSkillDecType(arrowType);

        if (meleeType != ESkillType.TYPE_END && ty != ESkillType.TYPE_END && playerEventOfEnemy.m_decList.ContainsKey(ty))
        {
            damage *= (1-playerEventOfEnemy.m_decList[ty]);
        }
        else if (ty2 != ESkillType.TYPE_END && playerEventOfEnemy.m_decList.ContainsKey(ty2))
        {
            damage *= (1 - playerEventOfEnemy.m_decList[ty2]);
        }

        // The two new one-unlimited modes scale damage by 0.71, so 24 becomes 17.04.
        if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew ||
            GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew)
        {
            damage *= 0.71f;
        }


        // The 5 to 50 clamp runs before the nail and challenge multipliers below, so the final
        // value can land outside that range.
        if (damage < 5)
        {
            damage = 5;
        }
        else if (damage > 50f)
        {
            damage = 50f;
        }

        if (arrowType == ESkillType.Change_Radial)
        {
            damage *= other.transform.GetComponent<PlayerEvent>().nailRatio;
        }

        // An attacker of lower level than its target multiplies damage by its own chanllengeRatio.
        // This reads m_skillCtrl, which only setPlayer with a non-null owner fills.
        if (m_skillCtrl.level < other.GetComponent<SkillController>().level)
        {
            damage *= m_playerEvent.chanllengeRatio;
        }

        other.transform.GetComponent<PlayerEvent>().setLastHitAngle(transform.eulerAngles);
        // Offline, HP changes here directly, and only when the target's getIsWudi is false. The
        // flag returned by reduceHP is treated as a kill.
        if (!Singleton<GameValues>.Instance.OnNet)
        {
            if (!other.transform.GetComponent<PlayerEvent>().getIsWudi())
            {
                bool dead = other.transform.GetComponent<HPController>().reduceHP(damage);
                if (dead)
                {
                    if (m_playerEvent.killAddHP > 0)
                    {
                        parentPlayer.GetComponent<HPController>().addHP(m_playerEvent.killAddHP);
                    }
                }

                // A player's hit marks a monster as attacked, and killing it grants that monster's
                // exp.
                if (m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    MonsterController mc = other.GetComponent<MonsterController>();
                    if (mc != null)
                    {
                        mc.setAttacked();
                        if (dead)
                        {
                            if (!Singleton<GameValues>.Instance.OnNet)
                            {
                                Singleton<LevelManager>.Instance.addExp(mc.getExp());
                            }
                        }
                    }
                }


                // On a kill, a monster is respawned by type. A player owner then also updates the
                // offline kill counters and the arena counts, and gains 10 exp per victim level,
                // so a level-4 victim gives 40. That is on top of any monster exp above.
                if (dead)
                {
                    bool isMonster = other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster;

                    if (isMonster)
                    {
                        Singleton<MonsterManager>.Instance.createNewMonster(other.GetComponent<MonsterController>().getMosterType());
                    }
                    if (parentPlayer && m_playerEvent && m_playerEvent.playerType == EPlayerType.ePlayer)
                    {
                        Singleton<ConditionManager>.Instance.offLineBeatNum++;
                        Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killoffline++;

                        // The above-me counters increase only when the victim's level is higher
                        // than the local player's level.
                        if (other.transform.GetComponent<SkillController>().level > Singleton<LevelManager>.Instance.getLevel())
                        {
                            Singleton<UserDataManager>.Instance.arenaData.arenaList[(int)Singleton<AgeManager>.Instance.arenaType].killofflineover++;
                            Singleton<ConditionManager>.Instance.offLineAboveMeBeatNum++;
                        }
                        // Kills within 300 seconds of entering the game also count toward
                        // offNSBeatNum.
                        if (Time.time - Singleton<GameValues>.Instance.enterGameTime < 300)
                        {
                            Singleton<ConditionManager>.Instance.offNSBeatNum++;
                        }
                        Singleton<LevelManager>.Instance.addExp(10 * other.transform.GetComponent<SkillController>().level);
                    }
                    else if (other.transform.gameObject != Singleton<GameValues>.Instance.player)
                    {
                        int killOtherLevel = other.transform.GetComponent<SkillController>().level;
                        if (parentPlayer)
                        {
                            parentPlayer.GetComponent<SkillController>().totalCount += killOtherLevel * 100;
                        }
                    }
                }

                // Lifesteal and reflected damage both use the final damage. For example, 20 damage
                // with vampireRatio 0.1 heals the owner 2, and a target reboundHitRatio of 0.25
                // costs the owner 5.
                if (parentPlayer)
                {
                    parentPlayer.GetComponent<HPController>().addHP(damage * vampireRatio);
                }
                if (parentPlayer)
                {
                    parentPlayer.GetComponent<HPController>().reduceHP(damage * other.transform.GetComponent<PlayerEvent>().reboundHitRatio);
                }
            }
        }
        else
        {

            // Online, HP is not changed here except for monsters, and the results go into
            // TempNetData. A monster hitting the player overwrites myHurt with the negative
            // damage.
            if (m_playerEvent.playerType == EPlayerType.eMonster && other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
            {
                Singleton<TempNetData>.Instance.myHurt = -damage;
            }

            if (parentPlayer == null && other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
            {
                if (!m_playerEvent.getIsWudi())
                {
                    Singleton<TempNetData>.Instance.myHurt = -damage;
                }
            }
            else 
            {
                // Only the local player's own projectiles report further, and only against a
                // target whose getIsWudi is false. Monster targets still lose HP locally even when
                // online.
                if (m_playerEvent.playerType == EPlayerType.ePlayer &&
                    !other.GetComponent<PlayerEvent>().getIsWudi())
                {
                    if (other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
                    {
                        bool dead = other.transform.GetComponent<HPController>().reduceHP(damage);
                        MonsterController mc = other.GetComponent<MonsterController>();
                        if (mc != null)
                        {
                            mc.setAttacked();
                            if (dead)
                            {
                                if (!Singleton<GameValues>.Instance.OnNet)
                                {
                                    Singleton<LevelManager>.Instance.addExp(mc.getExp());
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!isMyTeam || Debugger.team5V5HitSameTeam)
                        {
                            if (other.GetComponent<PlayerEvent>().isMonster)
                            {
                                if (m_playerEvent.m_arrowEvent.GetDragonAtkDouble())
                                {
                                    //伤害加倍
                                    damage *= (float)2;
                                }
                            }
                            // Unlike the assignments above, these accumulate. For example, 20
                            // damage against a reflect ratio of 0.25 with vampireRatio 0.1 changes
                            // myHurt by −5 and then +2, and enemyHurt by −20.
                            Singleton<TempNetData>.Instance.myHurt -= damage * other.GetComponent<PlayerEvent>().reboundHitRatio;
                            Singleton<TempNetData>.Instance.myHurt += damage * vampireRatio; //吸血
                            float hurt = -damage;
                            Singleton<TempNetData>.Instance.enemyHurt += hurt;
                            Singleton<TempNetData>.Instance.enemyId = other.GetComponent<EnemyMove>().entityId;
                        }
                    }

                    // A team heal overwrites enemyHurt with a positive amount, damage ×
                    // treatRatio, instead of accumulating.
                    if (isMyTeam && m_playerEvent.bTreat)
                    {
                        Singleton<TempNetData>.Instance.enemyHurt = damage * m_playerEvent.treatRatio;
                        Singleton<TempNetData>.Instance.enemyId = other.GetComponent<EnemyMove>().entityId;
                    }

                    // The world plays on the XZ plane, so the z coordinates are stored in the Y
                    // fields.
                    Singleton<TempNetData>.Instance.enemyX = other.transform.position.x;
                    Singleton<TempNetData>.Instance.enemyY = other.transform.position.z;

                    if (Singleton<GameValues>.Instance.player)
                    {
                        Singleton<TempNetData>.Instance.myX = Singleton<GameValues>.Instance.player.gameObject.transform.position.x;
                        Singleton<TempNetData>.Instance.myY = Singleton<GameValues>.Instance.player.gameObject.transform.position.z;
                    }
                    else
                    {
                        // Reaching this branch without a local player object is reported through
                        // Debugger.Assert.
                        Debugger.Assert(false);
                    }
                }
            }
        }

        // Arena data is saved on every hit that reaches this point, whether or not any counter
        // changed.
        Singleton<UserDataManager>.Instance.SaveArenaData();
        if (m_playerEvent.playerType == EPlayerType.ePlayer)
        {
            // The integer Random.Range excludes its upper bound, so the sound played is one of
            // hitother1 to hitother3. Volume is 5 for the player's hits and 1 for other attackers.
            int index = UnityEngine.Random.Range(1, 4);
            Singleton<AudioManager>.Instance.playSound("hitother" + index.ToString(), other.transform, 5f);
        }
        else
        {
            int index = UnityEngine.Random.Range(1, 4);
            Singleton<AudioManager>.Instance.playSound("hitother" + index.ToString(), other.transform, 1f);
        }

        if (isCrit)
        {
            other.transform.GetComponent<PlayerEvent>().CritAnimation();
        }

        // The camera shakes only when the local player is either the attacker or the target.
        if ((m_playerEvent.playerType == EPlayerType.ePlayer || other.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer) )
        {
             Singleton<GameValues>.Instance.cameraShakeAni.Play("CamShake");
        }

        // The lifesteal effect plays whenever vampireRatio is positive, including online, where no
        // HP was changed here.
        if (vampireRatio > 0)
        {
            Singleton<PlayerEffect>.Instance.Vampire(parentPlayer);
        }

        // Bursting types explode on their first character hit. Each burst helper destroys this
        // object only while it is still in Move.
        if (arrowType == ESkillType.Change_FireBall)
        {
            fireballBomb();
            return;
        }

        if (arrowType == ESkillType.Change_ElectricBall)
        {
            electricBallBomb();
            return;
        }

        if (arrowType == ESkillType.Change_SnowBall)
        {
            snowBallBomb();
            return;
        }

        if (arrowType == ESkillType.Change_FireCracker)
        {
            FireCracker();
            return;
        }

        // A trap catches one victim. It leaves the owner's trap list, turns its collider off so
        // nothing else triggers it, and plays its closing sequence before it is destroyed.
        if (arrowType == ESkillType.Change_Trap)
        {
            m_arrowEvent.removeTrapList(gameObject);
            BoxCollider bc = gameObject.GetComponent<BoxCollider>();
            if (bc != null)
            {
                bc.enabled = false;
            }
            StartCoroutine(trapPlay());
        }
    }

    /// <summary>
    /// Plays the attack clip and waits its exact length, then swaps the live child for the die
    /// child and destroys the object after another 0.2 seconds. Find uses fixed child paths, so
    /// renaming them in the prefab breaks this sequence.
    /// </summary>
    IEnumerator trapPlay()
    {
        Animation ani = transform.Find("shoujia").GetComponent<Animation>();
        ani.Play("attack");
        float aniTime = ani.GetClip("attack").length;
        yield return new WaitForSeconds(aniTime);
        
        GameObject obj = transform.Find("shoujia/shoujia_die").gameObject;
        obj.SetActive(true);
        transform.Find("shoujia/shoujia").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.2f);
        Destroy(gameObject);
    }

    /// <summary>
    /// Laser, Radial and Crescent types never bounce. Any other type bounces while reboundCount is
    /// above 0, so a count of 2 gives two bounces and the third wall contact is handled as a stop.
    /// </summary>
    bool getCanRebound()
    {
        if (arrowType == ESkillType.Change_LaserCannon)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_BigLascon)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_Radial)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_Crescent)
        {
            return false;
        }

        if (reboundCount <= 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Decides whether a character or shield hit removes the projectile. The listed persistent
    /// types, melee swings and objects with m_destroy off stay alive, and everything else is
    /// destroyed.
    /// </summary>
    bool getCanDistroy()
    {
        if (arrowType == ESkillType.Change_LaserCannon)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_Boomerang)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_BombCircle)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_BombCross)
        {
            return false;
        }
        
        if (arrowType == ESkillType.Change_Cross)
        {
            return false;
        }

        if (arrowType == ESkillType.Melee_Sickle)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_BigLascon)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_Javelin)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_Trap)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_Crescent)
        {
            return false;
        }

        if (arrowType == ESkillType.Change_FireCracker)
        {
            return false;
        }

        if (isMelee)
        {
            return false;
        }

        if (!m_destroy)
        {
            return false;
        }


        return true;
    }

    /// <summary>
    /// Fades the sprite from 1 to 0 over one second and then destroys the object through onFinish.
    /// getTweenAlpha adds a new tween component on every call.
    /// </summary>
    void onHitWall()
    {
        TweenAlpha ta = getTweenAlpha();
        ta.from = 1;
        ta.to = 0;
        ta.delay = 0;
        ta.duration = 1;
        ta.PlayForward();
        EventDelegate.Add(ta.onFinished, onFinish);
    }

    /// <summary>
    /// These types play the sticking animation when they reach full range. TYPE_END is included,
    /// and every other type simply disappears.
    /// </summary>
    bool isCanShake()
    {
        bool res = false;
        switch (arrowType)
        {
            case ESkillType.Change_Track:
            case ESkillType.Special_Sniper:
            case ESkillType.TYPE_END:
            case ESkillType.Change_Javelin:
                res = true;
                break;
        }
        return res;
    }


    /// <summary>
    /// Leaves the arrow standing where it ran out of range. An orbiting arrow is first moved under
    /// ArrowObjects so it stops following the owner. The object is removed after 0.3 seconds,
    /// however long the animation runs.
    /// </summary>
    void playShakeArrow()
    {
        state = EArrowControl.Stand;

        if (trajectory == ESkillType.Trajectory_Around)
        {
            transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        }
        Singleton<AudioManager>.Instance.playSound("arrowground", transform, 0.5f);
        arrowNormalChange();

        Animation ani = GetComponentInChildren<Animation>();
        if (ani)
        {
            ani.enabled = true;
            ani.Play();
            Transform fellArrow = ani.transform.Find("dilie");
            if (fellArrow)
            {
                fellArrow.gameObject.SetActive(true);
            }
            // Started by string name, so the coroutine's method name must stay arrowFellGround.
            StartCoroutine("arrowFellGround");
        }
        Invoke("onFinish", 0.3f);
    }

    /// <summary>
    /// Drops the arrow over three steps, lowering it by one third of (starting height − 0.3) each
    /// time. From a height of 1.3 it sinks by 1.0 in total and ends near 0.3, apart from the small
    /// forward Translate made on each step.
    /// </summary>
    IEnumerator arrowFellGround()
    {
        const int cnt = 3;
        float y = transform.position.y - 0.3f;
        for (int i = 0; i < cnt; i++)
        {
            transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * 1f);
            transform.position = new Vector3(transform.position.x, transform.position.y - y / 3, transform.position.z);
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    /// <summary>
    /// Called once when range runs out. Bursting types explode, shaking types stick into the
    /// ground, and all others are destroyed.
    /// </summary>
    void onOverDistance()
    {
        if (arrowType == ESkillType.Change_FireBall)
        {
            fireballBomb();
            return;
        }

        if (arrowType == ESkillType.Change_ElectricBall)
        {
            electricBallBomb();
            return;
        }

        if (arrowType == ESkillType.Change_SnowBall)
        {
            snowBallBomb();
            return;
        }

        if (arrowType == ESkillType.Change_FireCracker)
        {
            FireCracker();
            return;
        }

        if (!isCanShake())
        {
            onFinish();
        }
        else
        {
            playShakeArrow();
        }
    }

    /// <summary>
    /// Spawns a stationary pooled fire bomb at height 1 carrying 38% of this projectile's hit.
    /// Because setArrowType already scaled a fireball's hit by 0.65, a base hit of 40 leaves the
    /// bomb 9.88. The bomb's m_destroy is false and it is set to Stand, so it survives its hits
    /// and, being out of Move, never spawns another bomb.
    /// </summary>
    void fireballBomb()
    {
        if (arrowType == ESkillType.Change_FireBall || arrowType == ESkillType.Change_MonsterFireBall)
        {
            if (state == EArrowControl.Move)
            {
                GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/firebomb");
                go.transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
                ArrowController ac = go.GetComponent<ArrowController>();
                ac.hit = hit * 0.38f;
                ac.m_destroy = false;
                // With isBaby false, setPlayer copies the owner's type, stats and arrowScale onto
                // the bomb.
                ac.setPlayer(parentPlayer,false);
                go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
                ac.setState(EArrowControl.Stand);
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Places the pooled burst effect at height 1 under ArrowObjects and removes the ball. No owner
    /// or damage value is passed to the effect from here.
    /// </summary>
    void electricBallBomb()
    {
        if (arrowType == ESkillType.Change_ElectricBall)
        {
            if (state == EArrowControl.Move)
            {
                GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/diciqiu");
                go.transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
                go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
              
                Destroy(gameObject);
            }
        }
    }

    void FireCracker()
    {
        if (arrowType == ESkillType.Change_FireCracker)
        {
            if (state == EArrowControl.Move)
            {
                GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/firecrackerboom");
                go.transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
                go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
                Destroy(gameObject);
            }
        }
    }

    void snowBallBomb()
    {
        if (arrowType == ESkillType.Change_SnowBall)
        {
            if (state == EArrowControl.Move)
            {
                GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/snowboom");
                go.transform.position = new Vector3(transform.position.x, 1f, transform.position.z);
                go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;

                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// The fade goes on the child named arrow when it exists, otherwise on the root object.
    /// </summary>
    TweenAlpha getTweenAlpha()
    {

        TweenAlpha ta;
        if (transform.Find("arrow") == null)
        {
            ta = gameObject.AddComponent<TweenAlpha>();
        }
        else
        {
            ta = transform.Find("arrow").gameObject.AddComponent<TweenAlpha>();
        }
        return ta;
    }

    /// <summary>
    /// BlowArrow lingers for 0.1 seconds in Stand before it is destroyed. Every other type is
    /// destroyed immediately.
    /// </summary>
    void onFinish()
    {
        float dis = 0f;
        switch (arrowType)
        {
            case ESkillType.Change_BlowArrow:
                state = EArrowControl.Stand;
                dis = 0.1f;
                break;
        }

        if (dis > 0)
            Destroy(gameObject,dis);
        else
            Destroy(gameObject);
    }

    /// <summary>
    /// Turns off the root BoxCollider and then every BoxCollider found in the hierarchy.
    /// GetComponentsInChildren includes the root, so the first step is repeated.
    /// </summary>
    void disable()
    {
        BoxCollider bc = GetComponent<BoxCollider>();
        if (bc)
        {
            bc.enabled = false;
        }
        BoxCollider[] arr = GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i].enabled = false;
        }
    }

    /// <summary>
    /// Only Move does anything. The per-type switch moves the object, then trajectory and scale are
    /// updated, and finally types that leave addCurDistance true count distance and call
    /// onOverDistance once at full range.
    /// </summary>
    void Update () {
        bool addCurDistance = true;
        if (state == EArrowControl.Move)
        {
            // A sickle swing is counted in frames, not time. It turns 18° around the owner on each
            // of 9 frames, 162° in all, and is destroyed on the 10th frame.
            if (meleeType == ESkillType.Melee_Sickle)
            {
                index++;
                if (index < 10)
                {
                    transform.RotateAround(parentPlayer.position, Vector3.up, 18);
                }
                else if (index == 10)
                {
                    Destroy(gameObject);
                    playDisable = true;
                }
                return;
            }
            switch (arrowType)
            {
                case ESkillType.Normal:
                case ESkillType.Change_Sputter:
                case ESkillType.Special_Sniper:
                case ESkillType.Change_FireBall:
                case ESkillType.Change_Sickle:
                case ESkillType.Change_Shuriken:
                case ESkillType.Change_Wave:
                case ESkillType.Change_Dumbbell:
                case ESkillType.Change_BlowArrow:
                case ESkillType.Change_ElectricBall:
                case ESkillType.Change_SnowBall:
                case ESkillType.Change_Javelin:
                case ESkillType.Change_MonsterFireBall:
                    if (trajectory != ESkillType.Trajectory_Around)
                    {
                        // Movement is always along the local up axis, which serves as the flight
                        // direction throughout this class.
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                    }
                    break;
                case ESkillType.Change_BigArrow:
                    if (trajectory != ESkillType.Trajectory_Around)
                    {
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                    }
                    // Growth is 5% per frame from the scale on the first frame, capped at twice
                    // that scale. Since 1.05^15 ≈ 2.08, the cap takes over from about frame 15.
                    if (index == 0)
                    {
                        scaleInit = transform.localScale;
                    }
                    index++;
                    transform.localScale *= 1.05f;
                    float ss = 2;
                    if (transform.localScale.x / scaleInit.x > ss)
                    {
                        transform.localScale = scaleInit * ss;
                    }
                    break;
                case ESkillType.Change_RotateBall:
                    if (trajectory != ESkillType.Trajectory_Around)
                    {
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                    }
                    // A wobble of 5 frames at −6°, 10 frames at +6° and 5 frames at −6° sums to
                    // zero. A reset frame then restarts the cycle.
                    float angle = 6f;
                    if (index < 5)
                    {
                        transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angle, transform.eulerAngles.z);
                         index++;
                    }
                    else if (index < 15)
                    {
                        transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + angle, transform.eulerAngles.z);
                        index++;
                    }
                    else if (index < 20)
                    {
                        transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angle, transform.eulerAngles.z);
                        index++;
                    }
                    else
                    {
                        index = 0;
                    }
                    break;
                case ESkillType.Change_Radial:
                    // On the first frame, lays down each numbered child found by appending 1, 2, 3
                    // and so on to the base name, stopping at the first missing number.
                    if (index == 0)
                    {
                        int cc = 1;
                        Transform d = transform.Find("arrow_dici_one" + cc);
                        while (d != null)
                        {
                            d.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
                            cc++;
                            d = transform.Find("arrow_dici_one" + cc);
                        }
                    }
                    index++;
                    // Radial spikes never move. The count is clamped at distance and
                    // addCurDistance is cleared, so range never ends them from inside Update.
                    currentDistance += Time.deltaTime * force;
                    if (currentDistance > distance)
                    {
                        currentDistance = distance;
                    }

                    addCurDistance = false;
                    break;
                case ESkillType.Change_Track:
                    // findAI keeps its first target. Steering only happens while that target is
                    // still in AIManager's list and the heading has turned less than 30° from
                    // angleFirst. Each frame it eases 5 × deltaTime of the way toward the target's
                    // bearing.
                    findAI();
                    if (target != null && Singleton<AIManager>.Instance.isInAllList(target.gameObject))
                    {
                        if (trackState == ETrackState.Yes)
                        {
                            if (Mathf.Abs(transform.eulerAngles.y - angleFirst) < trackMaxAngle)
                            {
                                float tempAngle = getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
                                Vector3 des = new Vector3(90, tempAngle, 0);
                                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(des), 5f * Time.deltaTime);
                            }
                        }
                    }
                    if (trajectory != ESkillType.Trajectory_Around)
                    {
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                    }
                    break;
                case ESkillType.Change_LaserCannon:
                case ESkillType.Change_BigLascon:
                    addCurDistance = false;
                    // Laser beams never move and time out by frame count. CurveSmall and Fold add
                    // 2 per frame and end at 22, which is 11 frames. The straight beam ends at 10.
                    index++;
                    if (trajectory == ESkillType.Trajectory_CurveSmall)
                    {
                        index++;
                        if (boxCollider != null)
                        {
                            // The collider's length is boxSize.y × index / 19, with its center at
                            // half length so the beam grows outward from its origin. At index 18
                            // it is about 95% of full length, and at 22 about 116%.
                            boxCollider.size = new Vector3(boxSize.x, boxSize.y / 19 * index, boxSize.z);
                            boxCollider.center = new Vector3(0, boxCollider.size.y / 2, 0);
                        }
                        if (index == 20 + 2)
                        {
                            onOverDistance();
                            playDisable = true;
                        }
                    }
                    else if (trajectory == ESkillType.Trajectory_Fold)
                    {
                        index++;
                        if (boxCollider != null)
                        {
                            // Fold divides by 16, so full length arrives at index 16 and reaches
                            // 137.5% at 22.
                            boxCollider.size = new Vector3(boxSize.x, boxSize.y / 16 * index, boxSize.z);
                            boxCollider.center = new Vector3(0, boxCollider.size.y / 2, 0);
                        }
                        if (index == 20 + 2)
                        {
                            onOverDistance();
                            playDisable = true;
                        }
                    }
                    else if (trajectory == ESkillType.Trajectory_Around)
                    {
                        // An orbiting laser ends by distance like ordinary arrows, through the
                        // shared counter at the end of Update.
                        addCurDistance = true;
                    }
                    else
                    {
                        if (index == 10)
                        {
                            onOverDistance();
                            playDisable = true;
                        }
                    }
                    break;
                case ESkillType.Change_Boomerang:

                    // An orbiting boomerang does not translate here. updateTrajectory swings it
                    // around the owner and reverses the swing once it has turned back.
                    if (trajectory == ESkillType.Trajectory_Around)
                    {

                    }
                    else
                    {
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                    }
                    if (BRState == EBoomerangState.Forward)
                    {
                        // Forward counts distance up and turns 180° at full range. Backward counts
                        // it down and destroys the boomerang at −1, one unit past the point where
                        // it started.
                        currentDistance += Time.deltaTime * force;
                        if (currentDistance >= distance)
                        {
                            transform.localRotation = Quaternion.Euler(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y-180, transform.localEulerAngles.z));
                            BRState = EBoomerangState.Backward;
                        }
                    }


                    if (BRState == EBoomerangState.Backward)
                    {
                        currentDistance -= Time.deltaTime * force;
                        if (currentDistance <= -1)
                        {
                            Destroy(gameObject);
                        }
                    }
                    addCurDistance = false;
                    
                    break;
                case ESkillType.Change_BombCircle:
                case ESkillType.Change_FireCracker:
                    // On the first frame, the bomb child's roll is matched to the flight yaw.
                    if (currentDistance == 0)
                    {
                        Transform bomb = transform.Find("bomb");
                        if (bomb)
                        {
                            bomb.localRotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.y));
                        }
                    }
                    if (currentDistance >= distance)
                    {
                        Transform shadow = transform.Find("shadow");
                        if (shadow != null)
                        {
                            shadow.gameObject.SetActive(false);
                        }
                        bool allDied = true;
                        if (allDied)
                        {
                            if (!playDisable)
                            {
                                playDisable = true;
                                Transform bomb = transform.Find("bomb");
                                if (bomb != null)
                                {
                                    // On landing, the bomb is hidden, the pooled blast effect is
                                    // parented here at zero offset, and AutoDestroy removes
                                    // everything 1.3 seconds later. playDisable keeps this from
                                    // repeating.
                                    bomb.gameObject.SetActive(false);
                                }
                                GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/bombbom");
                                go.transform.parent = transform;
                                go.transform.localRotation = Quaternion.identity;
                                go.transform.localPosition = Vector3.zero;
                                go.transform.localScale = Vector3.one;
                                AutoDestroy ad = gameObject.AddComponent<AutoDestroy>();
                                ad.destroyTime = 1.3f;
                            }
                        }
                    }
                    else
                    {
                        createTime = Time.time;
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                        currentDistance += Time.deltaTime * force;
                        Transform bomb = transform.Find("bomb");
                        if (bomb)
                        {
                            bomb.Rotate(23,0,0);
                        }
                        // The height changes by bombSpeedY each frame and never drops below 1.
                        // This step is per frame, not scaled by deltaTime.
                        transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y + bombSpeedY, 1), transform.position.z);

                        Transform shadow = transform.Find("shadow");
                        if (shadow != null)
                        {
                            shadow.position = new Vector3(transform.position.x, 1, transform.position.z);
                        }


                        // Over a flight lasting distance ÷ force seconds, the total decrease is
                        // 2.13. For example, distance 6 at force 3 is a 2-second flight in which
                        // bombSpeedY falls from 1 to −1.13, so the bomb rises and then comes down.
                        bombSpeedY -= Time.deltaTime * force / distance * 2.13f;
                    }

                    addCurDistance = false;
                    break;
                case ESkillType.Change_BombCross:
                    if (currentDistance == 0)
                    {
                        Transform bomb = transform.Find("bomb");
                        if (bomb)
                        {
                            bomb.localRotation = Quaternion.Euler(new Vector3(0, 0, transform.eulerAngles.y));
                        }
                    }
                    if (currentDistance >= distance)
                    {
                        // A cross bomb waits on the ground until its landed time exceeds value1 of
                        // Melee_Bomb_ArrowCross. The lookup has no ContainsKey guard, so that
                        // entry must be present in SkillManager's list.
                        bool allDied = (Time.time - createTime) > Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Melee_Bomb_ArrowCross].value1;
                        if (allDied)
                        {
                            if (!playDisable)
                            {
                                playDisable = true;
                                GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/crossbomb");
                                go.transform.parent = transform;
                                go.transform.localPosition = Vector3.zero;
                                go.transform.localRotation = Quaternion.identity;
                                go.transform.localScale = Vector3.one * 1;

                                ArrowController ac = go.GetComponent<ArrowController>();
                                go.transform.name = "bomb_cross";
                                AutoDestroy ad = gameObject.AddComponent<AutoDestroy>();
                                ad.destroyTime = 1.3f;
                                Transform bomb = transform.Find("bomb");
                                if (bomb)
                                {
                                    bomb.gameObject.SetActive(false);
                                }
                                Transform shadow = transform.Find("shadow");
                                if (shadow != null)
                                {
                                    shadow.gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        createTime = Time.time;
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                        currentDistance += Time.deltaTime * force;
                    }
                    addCurDistance = false;
                    break;
                case ESkillType.Change_Cross:
                    // The flying phase spawns a stationary copy at half range and removes itself.
                    // The stay phase stops moving, keeps counting distance up to the cap, and ends
                    // through onOverDistance once stayTime seconds have passed.
                    if (crossStay)
                    {
                        currentDistance += Time.deltaTime*force;
                        if (currentDistance >= distance)
                        {
                            currentDistance = distance; 
                        }
                        // createCrossStay does not copy currentTime, so the copy starts at 0 and
                        // records its start time here on its first frame.
                        if (currentTime == 0)
                        {
                            currentTime = Time.time;
                        }
                        if (Time.time - currentTime > stayTime)
                        {
                            if (!playDisable)
                            {
                                playDisable = true;
                                onOverDistance();
                            }
                        }
                    }
                    else //普通状态飞出去
                    {
                        if (trajectory != ESkillType.Trajectory_Around)
                        {
                            transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                        }
                        currentDistance += Time.deltaTime * force;
                        currentTime = Time.time;

                        if (currentDistance >= distance / 2)
                        {
                                createCrossStay();
                            // When the owner has an EffetBulletSkillID, the flying cross lingers
                            // for 0.2 seconds with its collider off instead of vanishing.
                            if (m_playerEvent.EffetBulletSkillID > 0)
                            {
                                Collider col1 = gameObject.GetComponent<Collider>();
                                if (col1 != null)
                                {
                                    col1.enabled = false;
                                }
                                state = EArrowControl.Stand;
                                Destroy(gameObject,0.2f);
                            }
                            else
                            {
                                Destroy(gameObject);
                            }
                        }
                    }
                    addCurDistance = false;
                    break;
                case ESkillType.Change_Trap:
                    if (index == 0)
                    {
                        // A trap makes one fixed jump of 0.033 × force on its first frame, not
                        // scaled by deltaTime, and then stays put.
                        transform.Translate(new Vector3(0, 1, 0) * 0.033f * force);
                        index = 1;
                    }
                    addCurDistance = false;
                    break;
                 case ESkillType.ChangeTop_gift:
                    if (currentDistance == 0)
                    {
                        // A gift flies at a fixed speed of 8 with a steeper starting lift of 2. It
                        // waits one second after landing and then fans out four arrows.
                        bombSpeedY = 2f;
                    }
                    if (currentDistance >= distance)
                    {
                        bool allDied = (Time.time - createTime) > 1f;
                        if (allDied)
                        {
                            if (!playDisable)
                            {
                                playDisable = true;
                                // The fan is built from the negated angle of the stored move
                                // input, with the four arrows 90° apart at offsets of 0, 90, 180
                                // and 270.
                                float giftAngle = -Utils.getAngle(Singleton<TempNetData>.Instance.moveX,Singleton<TempNetData>.Instance.moveY);
                                 for (int i = 0; i < 4; i++)
                                {
                                  GameObject   go = Singleton<ObjectPool>.Instance.GetObjectByName(Utils.getArrowPath(arrowTypePrivate));
                            go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
                            go.transform.position = transform.position;
                            go.transform.rotation = Quaternion.Euler(90,giftAngle+i*90,0);
                                    go.transform.localScale = Vector3.one * 1;

                            if (arrowTypePrivate == ESkillType.Change_Radial)
                            {
                               go.transform.localScale = Vector3.one * 2f;
                               AutoDestroy ad = go.AddComponent<AutoDestroy>();
                               ad.destroyTime = 3.5f;
							}
                            ArrowController ac = go.GetComponent<ArrowController>();
                            ac.setForce(force);
                            ac.setPlayer(parentPlayer);
                            // Dividing by 0.3 undoes the 0.3 shrink the gift received in
                            // setPlayer, so a base range of 10 that became 3 is restored to 10. It
                            // is assigned after setPlayer, so any shrink setPlayer applies to the
                            // new arrow is overwritten.
                            ac.distance = distance/0.3f;
                                    if (Debugger.ifLog) Debugger.Log("top gift hit is " + hit);
                                    ac.hit = hit;
                            // setPlayer has already copied the owner's type onto the new arrow.
                            // This call replaces it with arrowTypePrivate and rolls crit on the
                            // copied hit.
                            ac.setArrowType(arrowTypePrivate);
                            go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
                            go.GetComponent<ArrowController>().setState(EArrowControl.Move);
                                }
                                Destroy(gameObject);
                            }                            
                        }
                    }
                    else
                    {
                        float tmpForce = 8;
                        createTime = Time.time;
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * tmpForce);
                        currentDistance += Time.deltaTime * tmpForce;
                        transform.position = new Vector3(transform.position.x, Mathf.Max(transform.position.y + bombSpeedY, 1), transform.position.z);
                        bombSpeedY -= Time.deltaTime * force / distance * 2.13f;
                    }
                    addCurDistance = false;
                    break;
                case ESkillType.Change_Crescent:
                    addCurDistance = false;
                    // A crescent flies to full range, then turns its collider off and is removed
                    // half a second later. After that it does nothing more.
                    if (currentDistance < distance)
                    {
                        if (trajectory != ESkillType.Trajectory_Around)
                        {
                            transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                        }
                        currentDistance += Time.deltaTime * force;
                        if (currentDistance >= distance)
                        {
                            transform.GetComponent<BoxCollider>().enabled = false;
                            AutoDestroy ad = gameObject.AddComponent<AutoDestroy>();
                            ad.destroyTime = 0.5f;
                        }
                    }
                    break;
                default:
                    if (trajectory != ESkillType.Trajectory_Around)
                    {
                        transform.Translate(new Vector3(0, 1, 0) * Time.deltaTime * force);
                    }
                    break;
            }
            // Every Move type except the sickle swing reaches these updates, including types that
            // never translate.
            updateTrajectory();
            updateScale();
            if (addCurDistance)
            {
                currentDistance += Time.deltaTime * force;
                if (currentDistance >= distance)
                {
                    if (!playDisable)
                    {
                        onOverDistance();
						playDisable = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the lingering cross at this position and rotation. It starts from scaleInit, and its
    /// own setPlayer then applies arrowScale again. Hit comes from Change_Cross value3, or 10 when
    /// that skill is absent. distance and currentDistance are carried over so the stay continues
    /// the same count.
    /// </summary>
    void createCrossStay()
    {
        GameObject go = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/arrowImage/arrow_cross");
        go.transform.position = transform.position;
        go.transform.localScale = scaleInit;
        go.transform.localRotation = transform.localRotation;
        go.transform.name = "cross_stay";
        ArrowController ac = go.transform.GetComponent<ArrowController>();
        if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Change_Cross))
        {
            ac.hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Cross].value3;
        }
        else
        {
            ac.hit = 10;
        }
        ac.distance = distance;
        ac.currentDistance = currentDistance;
        ac.crossStay = true;
        ac.setForce(force);
        ac.setPlayer(parentPlayer,false);
        go.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        // These calls come after setPlayer so the owner's copied type and trajectory are replaced,
        // with TYPE_END meaning no curve. setArrowType rolls crit anew on the new hit.
        ac.setArrowType(ESkillType.Change_Cross);
        ac.setTrajectory(ESkillType.TYPE_END);
        ac.setState(EArrowControl.Move);
    }

    /// <summary>
    /// Also records the current yaw as the tracking reference angle.
    /// </summary>
    public void setState(EArrowControl _state)
    {
        state = _state;
        angleFirst = transform.eulerAngles.y;
    }

    public void setForce(float _force)
    {
        force = _force;
    }

    public void setDistance(float _distance)
    {
        distance = _distance;
    }

    /// <summary>
    /// Copies owner state onto the projectile. With a null owner it returns immediately, leaving
    /// the component references null and every stat at its prior value. Calling it twice multiplies
    /// the scale by arrowScale twice.
    /// </summary>
    public void setPlayer(Transform player,bool _isBaby = false)
    {
        parentPlayer = player;
        if (!parentPlayer)
        {
            return;
        }
        m_playerEvent = parentPlayer.GetComponent<PlayerEvent>();
        m_arrowEvent = parentPlayer.GetComponent<ArrowEvent>();
        m_skillCtrl = parentPlayer.GetComponent<SkillController>();
        isBaby = _isBaby;
        // Captured before the arrowScale multiply below, so scaleInit holds the unscaled size.
        scaleInit = transform.localScale;
        if (!isBaby)
        {
            scaleType = m_arrowEvent.scaleType;
            arrowType = m_playerEvent.arrowType;

            // A gift's range is cut to 30% here. The fan logic in Update divides by 0.3 to restore
            // it for the arrows it releases.
            if (arrowType == ESkillType.ChangeTop_gift)
            {
                distance *= 0.3f;
                transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;

            }

            arrowTypePrivate = m_playerEvent.getArrowTypePrivate();       
            
            meleeType = m_arrowEvent.meleeType;

            // BombCircle keeps the trajectory it already had. Every other non-baby type adopts the
            // owner's trajectory, which for Around reparents it to the owner.
            if (arrowType != ESkillType.Change_BombCircle)
            {
                modifyTrajectory(m_arrowEvent.trajectory);
            }
            if (arrowType == ESkillType.Change_Cross)
            {
                // For crosses, stay and update times come from Change_Cross value1 and value2.
                // They remain at their defaults when the skill is absent.
                if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Change_Cross))
                {
                    stayTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Cross].value1;
                    updateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Cross].value2;
                }
            }
        }
        angleYInit = this.transform.eulerAngles.y;
        throughWall = m_playerEvent.arrowThroughWall;
        reboundCount = m_playerEvent.reboundCount;
        critRate = m_playerEvent.critRate;
        vampireRatio = m_playerEvent.vampireRatio;
        arrowScale = m_playerEvent.arrowScale;
        this.transform.localScale *= arrowScale;

        index = 0;

        // The shadow child is looked up on the root first, then under the arrow child. Non-babies
        // set its height to 0.5, while for babies it is the z coordinate that is set.
        Transform shadow = transform.Find("shadow");
        if (shadow == null)
        {
            Transform arrow = transform.Find("arrow");
            if (arrow != null)
            {
                shadow = arrow.Find("shadow");
            }
        }
        if (shadow != null)
        {
            if (_isBaby)
            {
                shadow.position = new Vector3(shadow.position.x, shadow.position.y,0.5f);
            }
            else
            {
                shadow.position = new Vector3(shadow.position.x, 0.5f, shadow.position.z);
            }
        }
    }

    /// <summary>
    /// Starts or stops the spin animation, only for Shuriken, Sickle, Cross and Dumbbell.
    /// </summary>
    void rotateState(bool _state)
    {
        if (arrowType == ESkillType.Change_Shuriken || arrowType == ESkillType.Change_Sickle || arrowType == ESkillType.Change_Cross || arrowType == ESkillType.Change_Dumbbell)
        {
            Animation ani = transform.GetComponentInChildren<Animation>();
            if (ani)
            {
                if (_state)
                {
                    ani.Play();
                }
                else
                {
                    ani.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Adds a looping color tween to every child SpriteRenderer. Over 0.2 seconds the curve goes 0
    /// → 1 → 0, so each sprite pulses from white to dark red and back.
    /// </summary>
    void critAnimation()
    {
        SpriteRenderer[] arr = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < arr.Length; i++)
        {

            TweenColor tc1 = arr[i].gameObject.AddComponent<TweenColor>();
            tc1.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            tc1.from = new Color(1, 1, 1, 1);
            tc1.to = new Color(0.40f, 0.0f, 0.0f, 1);
            tc1.delay = 0f;
            tc1.duration = 0.2f;
            tc1.style = UITweener.Style.Loop;
            tc1.PlayForward();
        }
    }

    /// <summary>
    /// Public entry point; stores the type and resolves it through modifyTrajectory.
    /// </summary>
    public void setTrajectory(ESkillType _type)
    {
        trajectory = _type;
        tempTrajectory = _type;
        modifyTrajectory(_type);
    }

    /// <summary>
    /// Trajectory_Random keeps trajectory as Random but gives tempTrajectory one of five
    /// consecutive enum values starting at 59. Around needs parentPlayer and m_arrowEvent already
    /// set. It parents the object to the owner, lifts it 1.1 along its flight axis (1.9 when
    /// getAttackType returns 5) and turns it 90° so it circles tangentially.
    /// </summary>
    void modifyTrajectory(ESkillType _type)
    {
        trajectory = _type;
        tempTrajectory = trajectory;
        if (trajectory == ESkillType.Trajectory_Random)
        {
            tempTrajectory = (ESkillType)(UnityEngine.Random.Range(0, 5) + 59);
        }

        if (tempTrajectory == ESkillType.Trajectory_Around)
        {
            Vector3 des = new Vector3(0, 1, 0) * 1.1f;
            if (m_arrowEvent.getAttackType() == 5)
            {
                des.y += 0.8f;
            }
            transform.parent = parentPlayer;
            transform.Translate(des);
            transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + 90, transform.eulerAngles.z);
        }
    }

    /// <summary>
    /// Bends the heading each frame according to tempTrajectory. Some exclusions test the owner's
    /// getType() rather than this object's arrowType. Lasers use the patterns only when orbiting,
    /// and gifts and traps never curve.
    /// </summary>
    void updateTrajectory()
    {
        if (m_playerEvent == null)
        {
            return;
        }
        if (m_playerEvent.getType() == ESkillType.Change_Radial)
        {
            return;
        }
        if (m_playerEvent.getType() == ESkillType.Change_BombCircle)
        {
            return;
        }
        if (m_playerEvent.getType() == ESkillType.Change_FireCracker)
        {
            return;
        }
        if (m_playerEvent.getType() == ESkillType.Change_LaserCannon && tempTrajectory != ESkillType.Trajectory_Around)
        {
            return;
        }
        if (m_playerEvent.getType() == ESkillType.Change_BigLascon && tempTrajectory != ESkillType.Trajectory_Around)
        {
            return;
        }

        if (arrowType == ESkillType.ChangeTop_gift)
        {
            return;
        }

        if (arrowType == ESkillType.Change_Trap)
        {
            return;
        }

        switch (tempTrajectory)
        {
            case ESkillType.Trajectory_CurveSmall:
                // CurveSmall turns −6° on each of 5 frames, +6° on 10 and −6° on 5, then spends a
                // reset frame, for a net-zero weave every 21 frames.
                float angle = 6f;
                if (index < 5)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angle, transform.eulerAngles.z);
                    index++;
                }
                else if (index < 15)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + angle, transform.eulerAngles.z);
                    index++;
                }
                else if (index < 20)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angle, transform.eulerAngles.z);
                    index++;
                }
                else
                {
                    index = 0;
                }
                
                break;
            case ESkillType.Trajectory_CurveBig:
                // CurveBig uses the same 6° steps over 10, 20 and 10 frames, doubling the swing
                // width.
                float angle2 = 6f;
                if (index < 10)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angle2, transform.eulerAngles.z);
                    index++;
                }
                else if (index < 30)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + angle2, transform.eulerAngles.z);
                    index++;
                }
                else if (index < 40)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y - angle2, transform.eulerAngles.z);
                    index++;
                }
                else
                {
                    index = 0;
                }
                
                break;
            case ESkillType.Trajectory_Fold:
                // Fold sets absolute yaws around angleYInit: −45° for 2 frames, +45° for 4, −45°
                // for 2, then a reset frame, giving a sharp zigzag.
                int angle3 = 2;
                if (index < angle3 * 1)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit - 45, transform.eulerAngles.z);
                    index++;
                }
                else if (index < angle3 * 3)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit + 45, transform.eulerAngles.z);
                    index++;
                }
                else if (index < angle3 * 4)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit - 45, transform.eulerAngles.z);
                    index++;
                }
                else
                {
                    index = 0;
                }
                
                break;
            case ESkillType.Trajectory_Around:
                // Orbit speed is force × 30 degrees per second, so force 6 gives 180° per second.
                // A returning boomerang reverses the direction of the orbit.
                float s = force;
                if (arrowType == ESkillType.Change_Boomerang)
                {
                    if (BRState == EBoomerangState.Backward)
                    {
                        s = -s;
                    }
                }
                transform.RotateAround(parentPlayer.position, Vector3.up,s  * Time.deltaTime * 30);
                break;
            case ESkillType.Trajectory_RightAngle:
                // RightAngle holds absolute yaws of +90°, 0°, −90°, 0° and +90° around angleYInit
                // for 3, 3, 6, 3 and 3 frames, then spends a reset frame.
                int angle4 = 3;
                if (index < angle4 * 1)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit + 90, transform.eulerAngles.z);
                    index++;
                }
                else if (index < angle4 * 2)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit, transform.eulerAngles.z);
                    index++;
                }
                else if (index < angle4 * 4)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit - 90, transform.eulerAngles.z);
                    index++;
                }
                else if (index < angle4 * 5)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit, transform.eulerAngles.z);
                    index++;
                }
                else if (index < angle4 * 6)
                {
                    transform.localRotation = Quaternion.Euler(transform.eulerAngles.x, angleYInit + 90, transform.eulerAngles.z);
                    index++;
                }
                else
                {
                    index = 0;
                }
                break;
            case ESkillType.Trajectory_Random:
                break;
        }
    }

    /// <summary>
    /// Scales from scaleInit by progress p = currentDistance ÷ distance.
    /// </summary>
    void updateScale()
    {
        switch (scaleType)
        {
            case ESkillType.Scale_Big2Small:
                // Big2Small uses max(3·cos(p·π/2), 1): it starts at 3×, is about 2.12× at p = 0.5,
                // and stays at 1× from about p = 0.78 onward.
                float du1 = Mathf.Cos(currentDistance/ distance*Mathf.PI*0.5f);
                float s1 = Mathf.Max(3* du1, 1);
                transform.localScale = scaleInit * s1;
                break;
            case ESkillType.Scale_Small2Big:
                // Small2Big uses max(2·sin(p·π/2), 1): it holds 1× until p = 1/3 and reaches 2× at
                // full range.
                float du2 = Mathf.Sin(currentDistance / distance * Mathf.PI * 0.5f);
                float s2 = Mathf.Max(2*du2,1);
                transform.localScale = scaleInit * s2;
                break;
            case ESkillType.Scale_Random:
                // Random runs 3× down to 1× over the first third, 1× up to 3× over the middle
                // third, and 3× back down to 1× over the last. For example, with distance 9, a
                // currentDistance of 1.5 gives 1.5×.
                if (currentDistance < distance / 3)
                {
                    float s3 = Mathf.Max(3 * (distance / 3 - currentDistance) / (distance/3), 1);
                    transform.localScale = scaleInit * s3;
                }
                else if (currentDistance < distance * 2 / 3)
                {
                    float s31 = Mathf.Max(2 * (currentDistance- distance / 3) / (distance/3))+1;
                    transform.localScale = scaleInit * s31;
                }
                else if (currentDistance <= distance)
                {
                    float s32 = Mathf.Max(3 * (distance - currentDistance) / (distance / 3), 1);
                    transform.localScale = scaleInit * s32;
                }
                break;
        }
    }

    /// <summary>
    /// Sets the type and applies its one-time adjustments. These multiply force, hit and scale, so
    /// a second call compounds them and rolls crit again. The trajectory must already be set, since
    /// the laser setup branches on it.
    /// </summary>
    public void setArrowType( ESkillType _type)
    {
        arrowType = _type;
        if (arrowType == ESkillType.Change_LaserCannon || arrowType == ESkillType.Change_BigLascon)
        {
            // Lasers are stretched along their length by distance ÷ 6, so a range of 12 doubles
            // them.
            transform.localScale = new Vector3(transform.localScale.x,transform.localScale.y*distance/6, transform.localScale.z);
        }

        // The crit chance equals critRate. When present, Melee_Crit and Change_Crit value2
        // multipliers both apply, one after the other.
        float i = UnityEngine.Random.Range(0f, 1f);

        if ((i < critRate) )
        {
            isCrit = true;

			if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Melee_Crit))
			{
                hit *= Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Melee_Crit].value2;
            }

			if (Singleton<SkillManager>.Instance.m_SkillList.ContainsKey((int)ESkillType.Change_Crit))
            {
                hit *= Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Change_Crit].value2;
            }
        }
        
        {
            if (arrowType == ESkillType.Change_LaserCannon || arrowType == ESkillType.Change_BigLascon)
            {
                // Only the Fold and CurveSmall lasers record boxSize, after narrowing the collider
                // to 0.6 or 0.7. Those are the two cases whose collider Update later grows.
                boxCollider = transform.GetComponent<BoxCollider>();
                if (trajectory == ESkillType.TYPE_END)
                {
                    if (transform.Find("arrow").GetComponent<Animator>())
                    {
                        transform.Find("arrow").GetComponent<Animator>().Play("jiguang_putong");
                    }
                }
                else if (trajectory == ESkillType.Trajectory_Fold)
                {
                    if (transform.Find("arrow").GetComponent<Animator>())
                    {
                        transform.Find("arrow").GetComponent<Animator>().Play("jiguang_fold");
                        if (boxCollider)
                        {
                            Vector3 size = boxCollider.size;
                            boxCollider.size = new Vector3(0.6f, size.y, size.z);
                            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                            boxSize = boxCollider.size;
                        }
                    }
                }
                else if (trajectory == ESkillType.Trajectory_CurveSmall)
                {
                    if (transform.Find("arrow").GetComponent<Animator>())
                    {
                        transform.Find("arrow").GetComponent<Animator>().Play("jiguang_curvesmall");
                        if (boxCollider)
                        {
                            Vector3 size = boxCollider.size;
                            boxCollider.size = new Vector3(0.7f, size.y, size.z);
                            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
                            boxSize = boxCollider.size;
                        }
                    }
                }
                else if (trajectory == ESkillType.Trajectory_Around) //旋转激光
                {
                    // An orbiting laser gets a 1.5× longer sprite child, a fixed sprite loaded
                    // from Resources with its Animator off, a root flattened to 0.4× along its
                    // length, and a centered collider of length 1.5 (3 for BigLascon).
                    Vector3 scale = transform.Find("arrow").localScale;
                    transform.Find("arrow").localScale = new Vector3(scale.x,scale.y*1.5f,scale.z);
                    Animator ani = transform.Find("arrow").GetComponent<Animator>();
                    if (ani)
                    {
                        ani.enabled = false;
                    }
                    transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y *0.4f, transform.localScale.z);
                    BoxCollider bc = transform.GetComponent<BoxCollider>();
                    if (bc)
                    {
                        float boxSize = 1.5f;
                        if (arrowType == ESkillType.Change_BigLascon)
                        {
                            boxSize = 3;
                        }
                        bc.size = new Vector3(bc.size.x, boxSize, bc.size.z);
                        bc.center = new Vector3(bc.center.x, 0f, bc.center.z);
                    }
                    SpriteRenderer sr = transform.Find("arrow").GetComponent<SpriteRenderer>();
                    if (sr)
                    {
                        Texture2D tex = (Texture2D)Resources.Load("player/gong/jiguang_around");
                        Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        sr.sprite = sp;
                    }

                }
            }

            if (arrowType == ESkillType.Change_BombCircle  || arrowType == ESkillType.Change_FireCracker)
            {
                force *= 0.3f;
            }

            // The fireball reduction comes after any crit. For example, hit 40 with a 2× crit
            // becomes 80 and then 52.
            if (arrowType == ESkillType.Change_FireBall || arrowType == ESkillType.Change_MonsterFireBall)
            {
                hit *= 0.65f;
            }


            if (arrowType == ESkillType.Change_Boomerang)
            {
                force *= 0.5f;
            }

            rotateState(true);
        }
    }

    public void setArrowImageType(ESkillType _type)
    {
    }

    /// <summary>
    /// Keeps an existing target. Otherwise it takes the first object in AIManager's list, in list
    /// order and not by nearness, that is within 8 units and whose bearing lies within 30° of the
    /// current yaw. It resets angleFirst at that moment.
    /// </summary>
    void findAI()
    {
        if (target != null)
        {
            return;
        }

        target = null;
        float dis = 8;
        trackState = ETrackState.No;
        List<GameObject> list = Singleton<AIManager>.Instance.getAllObjs(parentPlayer);
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = list[i];

            if (!go)
            {
                continue;
            }

            if (!parentPlayer)
            {
                continue;
            }
            if (go.transform == parentPlayer)
            {
                continue;
            }

            Vector3 pos = go.transform.position;
            float tempdis = Vector3.Distance(transform.position, pos);
            if (tempdis < dis)
            {
                float tempAngle = getAngle(go.transform.position.x - transform.position.x, go.transform.position.z - transform.position.z);
                if (Mathf.Abs(transform.eulerAngles.y - tempAngle) < trackMaxAngle)
                {
                    target = go.transform;
                    angleFirst = transform.eulerAngles.y;
                    trackState = ETrackState.Yes;
                    break;
                }
            }

        }
    }


    /// <summary>
    /// Converts an XZ offset into a yaw where 0 points along +z and 90 along +x. For example, (0,
    /// 1) gives 0, (1, 0) gives 90, (0, −1) gives 180 and (−1, 1) gives 315. An offset of (−1, 0)
    /// gives −90.
    /// </summary>
    float getAngle(float x, float y)
    {
        float angle = Mathf.Atan2(y,x) * Mathf.Rad2Deg;
        if (angle > 90 && angle < 180)
        {
            angle = 450 - angle;
        }
        else
        {
            angle = 90-angle;
        }
        return angle;
    }

    /// <summary>
    /// Returns Vector3.zero when there is no target. Otherwise it takes the target's x and this
    /// object's height.
    /// </summary>
    Vector3 getTargetPosition()
    {
        if (!target)
        {
            return Vector3.zero;
        }
        return new Vector3(target.transform.position.x, transform.position.y, target.transform.position.y);

    }

    /// <summary>
    /// Each call adds 0.5 to the bomb child's animator speed, so two calls raise the default speed
    /// of 1 to 2.
    /// </summary>
    public void onBombCallBack()
    {
        Transform bomb = transform.Find("bomb");
        if (bomb && bomb.GetComponent<Animator>())
        {
            bomb.GetComponent<Animator>().speed += 0.5f;
        }
    }

    public void onBombCircleCallBack()
    {
        Destroy(gameObject);
    }

    public void onBombCrossCallBack()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns the first of fifteen change types the owner holds, checked in a fixed priority order
    /// from Radial down to FireCracker, or TYPE_END when the owner holds none. It reads
    /// m_skillCtrl, so setPlayer must have received an owner.
    /// </summary>
    ESkillType getBombType()
    {
        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Radial))
        {
            return ESkillType.Change_Radial;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Track))
        {
            return ESkillType.Change_Track;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Boomerang))
        {
            return ESkillType.Change_Boomerang;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_LaserCannon))
        {
            return ESkillType.Change_LaserCannon;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_BigLascon))
        {
            return ESkillType.Change_BigLascon;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Dumbbell))
        {
            return ESkillType.Change_Dumbbell;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_FireBall))
        {
            return ESkillType.Change_FireBall;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Shuriken))
        {
            return ESkillType.Change_Shuriken;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Sickle))
        {
            return ESkillType.Change_Sickle;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_Wave))
        {
            return ESkillType.Change_Wave;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_MonsterFireBall))
        {
            return ESkillType.Change_MonsterFireBall;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_BlowArrow))
        {
            return ESkillType.Change_BlowArrow;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_ElectricBall))
        {
            return ESkillType.Change_ElectricBall;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_SnowBall))
        {
            return ESkillType.Change_SnowBall;
        }

        if (m_skillCtrl.m_currentSkillList.ContainsKey((int)ESkillType.Change_FireCracker))
        {
            return ESkillType.Change_FireCracker;
        }
        return ESkillType.TYPE_END;
    } 

}
