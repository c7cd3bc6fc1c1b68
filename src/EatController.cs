/*
 * Handles pickups through the trigger collider on a child of the player: food, skill and chest
 * items. check() must run first because it caches the parent's PlayerEvent, HPController and
 * SkillController and this object's BoxCollider. Until PlayerEvent is cached, OnTriggerEnter
 * ignores every hit. Each pickup plays an effect on the parent. Online, the local user's eat is
 * recorded in TempNetData and the item is handed to FoodsManager for removal. Offline, experience
 * or HP is applied directly. Magnet mode also spawns a pooled copy of the item that flies to the
 * player and fades out.
 */
using UnityEngine;
using System.Collections;

public class EatController : MonoBehaviour
{

	/// <summary>
	/// Stays null until checkTarget runs, and OnTriggerEnter uses that as its readiness test.
	/// </summary>
	private PlayerEvent m_playerEvent = null;
	private HPController m_hpController = null;
    private BoxCollider m_boxCollider = null;
    private SkillController m_skillCtrl = null;
	private Vector3 m_scaleInit = Vector3.zero;

	/// <summary>
	/// Set only by setScale. When true, EXP and HP pickups go through eatAnimation, which eats the
	/// item and also plays the fly-to-player visual.
	/// </summary>
	public bool isMagnet = false;

	public void check()
	{
		checkTarget ();
	}

    void OnTriggerEnter(Collider other)
    {
		if (m_playerEvent == null)
		{
			return;
		}
        if(other.transform == null)
        {
            return;
        }

        // In the first guide step an experience item is only destroyed and reported to
        // GuideManager. No effect plays, nothing is recorded and no experience is gained.
        if (other.transform.CompareTag("Exp") || other.transform.CompareTag("Exp2"))
        {
            if(Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFirst)
            {
                Destroy(other.gameObject);
                Singleton<GuideManager>.Instance.eatExp();
                return;
            }
            // The Exp tag maps to EXP and Exp2 to EXP2. The chosen type later picks the prefab in
            // eatAnimation and is stored in TempNetData.
            EEatType eatType = other.transform.CompareTag("Exp") ? EEatType.EXP : EEatType.EXP2;
            if (!isMagnet)
                eatExp(other.gameObject, eatType);
            else
                eatAnimation(other.gameObject, eatType);
        }
        // These are separate ifs, but an object has a single tag, so each trigger matches at most
        // one pickup kind.
        if (other.transform.CompareTag("HP") || other.transform.CompareTag("HP2"))
        {
            EEatType eatType = other.transform.CompareTag("HP") ? EEatType.HP : EEatType.HP2;
            if (!isMagnet)
                eatHP(other.gameObject, eatType);
            else
                eatAnimation(other.gameObject,eatType);
        }

        if(other.transform.CompareTag("Skill"))
        {
            eatSkill(other.gameObject);
        }

        if(other.transform.CompareTag("CHEST"))
        {
            eatChest(other.gameObject,EEatType.CHEST);
        }
    }

	/// <summary>
	/// Turns on magnet mode and multiplies the collider size, e.g. a 1×1×1 box with scale 2 becomes
	/// 2×2×2. Repeated calls compound, and m_boxCollider must already be cached by check().
	/// </summary>
	public void setScale(float scale)
	{
		isMagnet = true;
        m_boxCollider.size *= scale;
	}

    /// <summary>
    /// Applies the eat first and then spawns a pooled visual copy. The copy's collider is disabled
    /// so it cannot trigger this handler again.
    /// </summary>
    void eatAnimation(GameObject other,EEatType type)
    {
        Vector3 otherPos = other.transform.position;
        // Only EXP, EXP2, HP and HP2 reach this method from OnTriggerEnter, so one of the four
        // branches always sets the prefab path.
        string _name = string.Empty;
        if (type == EEatType.EXP)
        {
            _name = "prefab/Foods/Exp";
            eatExp(other,type);
        }
        else if (type == EEatType.EXP2)
        {
            _name = "prefab/Foods/Exp_b";
            eatExp(other, type);
        }
        else if (type == EEatType.HP)
        {
            _name = "prefab/Foods/HP";
            eatHP(other, type);
        }
        else if (type == EEatType.HP2)
        {
            _name = "prefab/Foods/HP_b";
            eatHP(other, type);
        }
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName(_name);

        obj.GetComponent<BoxCollider>().enabled = false;

        // The height is pinned to 0.6 at the start and at both tween ends, so the copy moves only
        // across x and z.
        obj.transform.position = new Vector3(otherPos.x, 0.6f, otherPos.z);
        obj.transform.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));


        TweenPosition pos = obj.AddComponent<TweenPosition>();
        // The curve covers 30% of the distance in the first half of the 0.15 s and the remaining
        // 70% in the second half, so the copy speeds up toward the player.
        pos.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.3f), new Keyframe(1f, 1f));
        pos.from = new Vector3(otherPos.x, 0.6f, otherPos.z);
        // The target is the parent's position at the moment the animation starts. The tween does
        // not follow the player afterwards.
        pos.to = new Vector3(transform.parent.position.x, 0.6f, transform.parent.position.z);
        pos.duration = 0.15f;
        pos.style = UITweener.Style.Once;
        pos.PlayForward();

        TweenAlpha alpha = obj.AddComponent<TweenAlpha>();
        alpha.from = 1;
        alpha.to = 0;
        alpha.duration = 0.15f;
        alpha.PlayForward();
        // The 0.20 s wait in onEatFinish outlasts both 0.15 s tweens, so the copy is destroyed
        // only after it has arrived and faded.
        StartCoroutine(onEatFinish(obj));
    }

    IEnumerator onEatFinish(GameObject obj)
    {
        yield return new WaitForSeconds(0.20f);
        Destroy(obj);
    }


    /// <summary>
    /// Acts only online and only for the local user. In every other case just the effect plays.
    /// </summary>
    void eatChest(GameObject other, EEatType type)
    {
        Singleton<PlayerEffect>.Instance.EatExp(transform.parent);
        if (Singleton<GameValues>.Instance.OnNet)
        {
            if(m_playerEvent.playerType == EPlayerType.User)
            {
                //对于本地用户
                if (Singleton<GameValues>.Instance.isUpdateNetFood)//通知改变食物
                {
                    // The object's name must parse as an integer id. Otherwise the error is logged
                    // and the item is left in place.
                    string saveName = other.gameObject.name;
                    int saveId;
                    bool isOk = int.TryParse(saveName, out saveId);
                    if (!isOk)
                    {
                        Singleton<TestManager>.Instance.showLog("error-----eatChest ====name ===" + saveName);
                        return;
                    }
                    // Skips the eat when the id and x,z match the last recorded item, so the same
                    // item is not recorded twice.
                    if (Singleton<TempNetData>.Instance.eatObjX == other.transform.position.x && Singleton<TempNetData>.Instance.eatObjY == other.transform.position.z && Singleton<TempNetData>.Instance.eatOldId == saveId)
                    {
                        return;
                    }

                    // Stores the eat in the shared TempNetData. eatOldId and the x,z pair feed the
                    // repeat check above.
                    Singleton<TempNetData>.Instance.eatObjId = saveId;
                    Singleton<TempNetData>.Instance.eatObjType = (int)type;
                    Singleton<TempNetData>.Instance.eatObjX = other.transform.position.x;
                    Singleton<TempNetData>.Instance.eatObjY = other.transform.position.z;
                    Singleton<TempNetData>.Instance.eatOldId = saveId;

                    Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
                }
                else//不通知，在本地手动加Exp
                {
                    // This branch always records id 1 and type EXP, whatever the item was, and
                    // removes it as Exp food.
                    Singleton<TempNetData>.Instance.eatObjId = 1;
                    Singleton<TempNetData>.Instance.eatObjType = (int)EEatType.EXP;
                    Singleton<FoodsManager>.Instance.removeFood(EFoodType.Exp, other.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Online, only the local user's eat is recorded and removed, as in eatChest. Offline, the
    /// local user gains experience through LevelManager, while any other eater only adds 10 to its
    /// SkillController totalCount.
    /// </summary>
    void eatExp(GameObject other, EEatType type)
    {
        Singleton<PlayerEffect>.Instance.EatExp(transform.parent);
        if(Singleton<GameValues>.Instance.OnNet)
        {
            if(m_playerEvent.playerType == EPlayerType.User)
            {
				//对于本地用户
				if(Singleton<GameValues>.Instance.isUpdateNetFood)//通知改变食物
				{
					string saveName = other.gameObject.name;
					int saveId;
					bool isOk = int.TryParse(saveName,out saveId);
					if(!isOk){
						Singleton<TestManager>.Instance.showLog("error-----eatExp ====name ===" + saveName);
						return;
					}
					if(Singleton<TempNetData>.Instance.eatObjX == other.transform.position.x && 
					   Singleton<TempNetData>.Instance.eatObjY == other.transform.position.z &&
					   Singleton<TempNetData>.Instance.eatOldId == saveId){
						return;
					}
					
					Singleton<TempNetData>.Instance.eatObjId = saveId;
					Singleton<TempNetData>.Instance.eatObjType = (int)type;
					Singleton<TempNetData>.Instance.eatObjX = other.transform.position.x;
					Singleton<TempNetData>.Instance.eatObjY = other.transform.position.z;
					Singleton<TempNetData>.Instance.eatOldId = saveId;
					
					Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
				}
				else//不通知，在本地手动加Exp
				{
					Singleton<TempNetData>.Instance.eatObjId = 1;
					Singleton<TempNetData>.Instance.eatObjType = (int)EEatType.EXP;
					Singleton<FoodsManager>.Instance.removeFood(EFoodType.Exp, other.gameObject);
				}
            }
        }
        else
        {
            if (m_playerEvent.playerType == EPlayerType.User)
            {
                // The gain is the food value times replyExp, e.g. a value of 2 with replyExp 1.5
                // gives 3 experience.
                Singleton<LevelManager>.Instance.addExp(other.GetComponent<FoodsController>().getValue() * m_playerEvent.replyExp);
            }
			else
			{
				m_skillCtrl.totalCount += 10;
			}

            // The offline removal runs for every eater, so the item disappears whoever takes it.
            Singleton<FoodsManager>.Instance.removeFood(EFoodType.Exp, other.gameObject);
        }

    }

    /// <summary>
    /// Works like eatExp but for health. Offline, the parent's HPController gains the food value
    /// times replyHP. Online, the local user's eat is recorded with the same repeat check.
    /// </summary>
    void eatHP(GameObject other, EEatType type)
    {
        Singleton<PlayerEffect>.Instance.EatHP(transform.parent);
        if(Singleton<GameValues>.Instance.OnNet)
        {
            if(m_playerEvent.playerType == EPlayerType.User)
            {
				if(Singleton<GameValues>.Instance.isUpdateNetFood)//是否主机
				{
					string saveName = other.gameObject.name;
					int saveId = int.Parse(saveName);
					
					if(Singleton<TempNetData>.Instance.eatObjX == other.transform.position.x && 
					   Singleton<TempNetData>.Instance.eatObjY == other.transform.position.z &&
					   Singleton<TempNetData>.Instance.eatOldId == saveId){
						return;
					}
					
					Singleton<TempNetData>.Instance.eatObjId = saveId;
					Singleton<TempNetData>.Instance.eatObjType = (int)type;
					Singleton<TempNetData>.Instance.eatObjX = other.transform.position.x;
					Singleton<TempNetData>.Instance.eatObjY = other.transform.position.z;
					Singleton<TempNetData>.Instance.eatOldId = saveId;
					
					Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
				}
				else//不通知，在本地手动加Exp
				{
					Singleton<TempNetData>.Instance.eatObjId = 1;
					Singleton<TempNetData>.Instance.eatObjType = (int)EEatType.HP;
					Singleton<FoodsManager>.Instance.removeFood(EFoodType.HP, other.gameObject);
				}
            }
        }
        else
        {
			// e.g. a value of 10 with replyHP 1 heals 10; addHP goes through reduceHP, which
			// clamps the result at MaxHP.
			transform.parent.GetComponent<HPController>().addHP(other.GetComponent<FoodsController>().getValue() * m_playerEvent.replyHP);
			Singleton<FoodsManager>.Instance.removeFood(EFoodType.HP, other.gameObject);
        }
    }

    /// <summary>
    /// Acts only online for the local user. The notifying path also shows the skill tip and
    /// switches the skill before recording the eat.
    /// </summary>
    void eatSkill(GameObject other)
    {
        Singleton<PlayerEffect>.Instance.EatSkill(transform.parent);
        if(Singleton<GameValues>.Instance.OnNet)
        {
            if(m_playerEvent.playerType == EPlayerType.User)
            {
				//对于本地用户
				if(Singleton<GameValues>.Instance.isUpdateNetFood)//通知改变食物
				{
					string saveName = other.name;
					int saveId = int.Parse(saveName);
					if(Singleton<TempNetData>.Instance.eatObjX == other.transform.position.x 
					   && Singleton<TempNetData>.Instance.eatObjY == other.transform.position.z
					   && Singleton<TempNetData>.Instance.eatOldId == saveId){
						return;
					}

                    // The skill id comes from the item's MonsterSkillController. It is applied
                    // through GameValues.m_skillController, not through this player's cached
                    // SkillController.
                    int skillId = other.GetComponent<MonsterSkillController>().getSkillID();
                    Singleton<TipsManager>.Instance.showTips(skillId);
                    Singleton<GameValues>.Instance.m_skillController.switchSkillType(skillId, ELearnSkillType.eMonster, false);
					
					Singleton<TempNetData>.Instance.eatObjId = saveId;
					Singleton<TempNetData>.Instance.eatObjType = 5;
					Singleton<TempNetData>.Instance.eatObjX = other.transform.position.x;
					Singleton<TempNetData>.Instance.eatObjY = other.transform.position.z;
					Singleton<TempNetData>.Instance.eatOldId = saveId;

					Singleton<FoodsManager>.Instance.removeFood(other.gameObject);
				}
				else//不通知，在本地手动加Exp
				{
					// The non-notifying path destroys the item directly instead of removing it
					// through FoodsManager.
					Singleton<TempNetData>.Instance.eatObjId = 1;
					Singleton<TempNetData>.Instance.eatObjType = 5;
					//不通知，则只用在本地对食物进行删除
					Destroy(other);
				}
            }
        }
    }
    //代用函数，用来展开延时效果的，主机不需要这样
    IEnumerator onEXPFinish(GameObject other)
    {
        // After the 0.20 s wait the tag is read again to choose EXP or EXP2, so the object must
        // still exist and keep its tag.
        yield return new WaitForSeconds(0.20f);
        EEatType eatType = other.transform.CompareTag("Exp") ? EEatType.EXP : EEatType.EXP2;
        eatExp(other, eatType);
    }
    //代用函数，用来展开延时效果的，主机不需要这样
    IEnumerator onHPFinish(GameObject other)
    {
        // Same delayed pattern as onEXPFinish, but it chooses HP or HP2 and eats through eatHP.
        yield return new WaitForSeconds(0.20f);
        EEatType eatType = other.transform.CompareTag("HP") ? EEatType.HP : EEatType.HP2;
        eatHP(other, eatType);
    }

	/// <summary>
	/// Components are looked up on the parent, so this object must be a child of the player. Only
	/// the box collider comes from this object itself.
	/// </summary>
	void checkTarget()
	{
		m_playerEvent = transform.parent.GetComponent<PlayerEvent>();
		m_hpController = transform.parent.GetComponent<HPController>();
		m_skillCtrl = transform.parent.GetComponent<SkillController>();
        m_boxCollider = GetComponent<BoxCollider>();
	}

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
