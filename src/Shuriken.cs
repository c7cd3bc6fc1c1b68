/*
 * Damage trigger for a shuriken whose grandparent transform is its owner. Start caches the owner,
 * its PlayerEvent and whether it is the local player, and OnTriggerEnter resolves each contact
 * with a tagged player. Online, only the local player's copy counts hits: monsters take damage
 * directly, and enemy players have a fixed hit added to TempNetData. Offline, the owner's hit
 * value is applied and kill rewards are granted. Any contact that reaches the end with an owner
 * present also applies knockback and plays a hit sound.
 */
using UnityEngine;

public class Shuriken : MonoBehaviour
{
    private Vector3 size;
    private Transform player;
    private PlayerEvent m_playerEvent;
    //是玩家
    private bool m_isPlayer;

    void OnTriggerEnter(Collider other)
    {
        bool isSameTeam = false;
        // In the 5v5 limited and qualifying modes, touching a teammate ends the method at once,
        // with no damage, knockback or sound.
        if ((GameLogic.ModeManager.getModeType() == EModeType.e5V5Limited ||
        GameLogic.ModeManager.getModeType() == EModeType.eQualifying)
         && Utils.isMyTeam(player, other.transform))
        {
            isSameTeam = true;
            return;
        }

        if (other == null) { return; }
        if (!other.CompareTag(SceneTag.str_Player)) { return; }

        // Online, contacts seen by a remote player's copy skip the damage and only reach the
        // knockback and sound below.
        if (Singleton<GameValues>.Instance.OnNet)
        {
            if (m_isPlayer)
            {
                //碰到的是怪兽
                if (other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
                {
                    // Monster damage is the owner's hit value, read through the grandparent.
                    bool ishead = other.transform.GetComponent<HPController>().reduceHP(transform.parent.parent.GetComponent<PlayerEvent>().hit);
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
                else //敌人
                {
                    EnemyMove enemyMove = other.transform.GetComponent<EnemyMove>();
                    if (enemyMove)
                    {
						if(!isSameTeam || Debugger.team5V5HitSameTeam){
							// Each enemy hit counts as 10. The local player's own change is minus
							// 10 times the enemy's reboundHitRatio plus 10 times the owner's
							// vampireRatio, so with ratios 0.2 and 0.5 it is -2 + 5 = 3.
							float hp = 10;
							Singleton<TempNetData>.Instance.myHurt += -(hp) * other.transform.GetComponent<PlayerEvent>().reboundHitRatio + hp * m_playerEvent.vampireRatio;
	                        Singleton<TempNetData>.Instance.enemyHurt += -(hp);
	                        Singleton<TempNetData>.Instance.enemyId = enemyMove.entityId;
	                        Singleton<TempNetData>.Instance.enemyX = other.transform.position.x;
	                        Singleton<TempNetData>.Instance.enemyY = other.transform.position.z;
						}
                    }

                }
            }
        }
        else
        {
            bool isHead = other.transform.GetComponent<HPController>().reduceHP(transform.parent.parent.GetComponent<PlayerEvent>().hit);
            if (m_playerEvent != null)
            {
                if (m_playerEvent.playerType == EPlayerType.ePlayer)
                {
                    MonsterController monster = other.GetComponent<MonsterController>();
                    if (monster != null)
                    {
                        monster.setAttacked();
                        if (isHead && !Singleton<GameValues>.Instance.OnNet)
                        {
                            Singleton<LevelManager>.Instance.addExp(monster.getExp());
                        }
                        else
                        {

                        }

                    }
                }
            }
            // Offline, a monster kill spawns a replacement of the same type, and a local-player
            // owner gains 10 times the victim's level times replyExp.
            if (isHead && other.GetComponent<PlayerEvent>().playerType == EPlayerType.eMonster)
            {
                Singleton<MonsterManager>.Instance.createNewMonster(other.GetComponent<MonsterController>().getMosterType());
            }
            if (isHead)
            {
                if (player.GetComponent<PlayerEvent>().playerType == EPlayerType.ePlayer)
                {
                    Singleton<LevelManager>.Instance.addExp(10.0f * other.GetComponent<SkillController>().level * player.GetComponent<PlayerEvent>().replyExp);
                }
            }
        }


        if (player)
        {
            // Knockback uses the negated euler angles of the shuriken and the owner's repel; the
            // sound is louder for the local player.
            other.transform.GetComponent<PlayerEvent>().Hitted(-(transform.eulerAngles), player.GetComponent<PlayerEvent>().repel);

            int rand = Random.Range(1, 4);
            if (m_playerEvent.playerType == EPlayerType.ePlayer)
            {
                Singleton<AudioManager>.Instance.playSound("hitother" + rand.ToString(), other.transform, 5.0f);
            }
            else
            {
                Singleton<AudioManager>.Instance.playSound("hitother" + rand.ToString(), other.transform, 1.0f);
            }
        }
    }
    void Start()
    {
        size = GetComponent<BoxCollider>().size;
        // The owner is the grandparent transform, and its PlayerEvent must exist because
        // playerType is read right away.
        player = transform.parent.parent;
        m_playerEvent = player.GetComponent<PlayerEvent>();
        m_isPlayer = m_playerEvent.playerType == EPlayerType.ePlayer;
    }

    void Update()
    {

    }



}
