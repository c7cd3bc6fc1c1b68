/*
 * Tracks a character's HP, an extra blue HP layer that absorbs damage first, and MaxHP, and draws
 * the bars each frame through HpSliderManager. check() must run at setup: it caches PlayerEvent
 * and SkillController, takes MaxHP from the skin table and refills HP. HP changes are clamped to
 * [0, MaxHP] and then passed through UpdateHP. UpdateHP refreshes skill attributes in some states
 * and starts the fall once HP reaches zero. Slow regeneration runs as a coroutine that Update
 * starts after HPReplySlow has been called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HPController : MonoBehaviour
{
    public static float MAXHPINIT = 125f;//子弹伤害为25
    public static float PER_LINE_VALUE = 25f;//血量段落数为5f
    public float MaxHP = 125f;
    private PlayerEvent m_playerEvent = null;
	private SkillController m_skillCtrl = null;

    public Transform Target = null;
    public float HP = 0f;


    void Start()
    {
    }
    //角色创建时调用
    public void check()
    {
		m_playerEvent = GetComponent<PlayerEvent>();
		m_skillCtrl = GetComponent<SkillController> ();
		MaxHP = getHpMax ();
		
		HP = MaxHP;
		UpdateHP();
        isInit = true;
        // If guideHP ran before check(), the guide values are applied again here so the refill
        // above does not overwrite them.
        if (isGuideHP)
            setGuideHP();
    }

	/// <summary>
	/// Uses the first skin entry whose id matches: hp units times 25, e.g. hp 6 gives 150. With no
	/// match, or a result that is not positive, it falls back to MAXHPINIT, which is 125.
	/// </summary>
	private float getHpMax(){
		float defenceValue = 0f;
		List<SkinItemConfig> skinList = Singleton<ConditionManager>.Instance.getSkinConfigItem ();
		foreach(var item in skinList)
		{
			if(m_playerEvent.skinId == item.id)
			{
				defenceValue = item.hp * 25;
				break;
			}
		}

		return defenceValue > 0f ? defenceValue : MAXHPINIT;
	}

	/// <summary>
	/// Absorbs damage before HP in reduceHP and is drawn as a second bar whenever it is not
	/// negative.
	/// </summary>
	public float currentBlueHP =0;
    void OnDestroy()
    {
        HpSliderManager.Instance.HideHpSlider(this.gameObject);
    }
    void Update()
    {
        // isReplyHP stops the coroutine from restarting every frame. replyHP clears it when it
        // ends, so regeneration resumes whenever HP falls below MaxHP again.
        if (!isReplyHP && m_bReplyHP && HP < MaxHP)
        {
            isReplyHP = true;
            StopCoroutine("replyHP");
            StartCoroutine("replyHP");
        }
        if (m_playerEvent != null)
        {
            float setHP = HP;
            if (m_playerEvent.getIsDead())
            {
                // A dead character passes -1 to the slider instead of its HP.
                setHP = -1;
            }
			float hitHeight = 2.6f;
			SkinItemConfig conf = Singleton<ConditionManager>.Instance.getSkinItemConfig(m_playerEvent.skinId);
			if(conf != null)
			{
				// The bar height comes from the skin's bloodposition, 2.6 by default, and is
				// multiplied by the player's current scale.
				hitHeight = conf.bloodposition;
			}
            HpSliderManager.Instance.ShowHpSlider(gameObject, 25f, MAXHPINIT, 0.8f, setHP, MaxHP, hitHeight * m_playerEvent.playerCurrentScale, this.transform.name,hpColor);
			if(currentBlueHP >= 0 )
				HpSliderManager.Instance.ShowBlueHPSlide(gameObject, currentBlueHP,Color.blue);
        }
        if (m_playerEvent.playerType == EPlayerType.User)
        {
            HpSliderManager.Instance.ShowWifi(gameObject,(Singleton<GameValues>.Instance.OnNet && (Singleton<NetManager>.Instance.isLessStrictNetBad() || Singleton<NetManager>.Instance.isWarningAverageQualityBad())));
        }
    }
    Color hpColor = Color.red;
    /// <summary>
    /// Only a change away from red takes hold: once hpColor is not red, later calls are ignored.
    /// </summary>
    public void setColor(Color c)
    {
        if (hpColor.Equals(Color.red))
            hpColor = c;
    }
    /// <summary>
    /// Gets the HP.
    /// </summary>
    /// <returns>The HP.</returns>
    public float getHP()
    {
        return HP;
    }
    /// <summary>
    /// Sets the HP.
    /// </summary>
    /// <param name="_HP">_HP.</param>
    public void setHP(float _HP)
    {
        // An equal value skips both the clamping and UpdateHP.
        if (HP != _HP)
        {
            HP = _HP;
            if (HP < 0)
            {
                HP = 0;
            }
            if (HP > MaxHP)
            {
                HP = MaxHP;
            }
            UpdateHP();
        }
    }
	/// <summary>
	/// Clamped to [0, MaxHP]. Unlike setHP, it does not call UpdateHP.
	/// </summary>
	public void SetBlueHP(float hp){
		if (hp < 0)
		{
			hp = 0;
		}
		if (hp > MaxHP)
		{
			hp = MaxHP;
		}
		currentBlueHP = hp;
	}
    public void UpdateHP()
    {
        if (m_playerEvent != null)
        {
            if (m_playerEvent.isCoward || m_playerEvent.lessHP > 0)
            {
                m_skillCtrl.updateBaseAttributes();
            }
        }
        if (HP == 0 && m_playerEvent && !Singleton<GuideManager>.Instance.wudi)
        {
            m_playerEvent.playFellGround();
        }
    }
    public bool isReplyHP = false;
    public bool m_bReplyHP = false;
	public float m_pHitTime = 0f;
    /// <summary>
    /// Reduces the HP.
    /// </summary>
    /// <param name="_hp">_hp.</param>
    public bool reduceHP(float _hp)
    {
		// Blue HP absorbs damage first. With 30 blue and 50 damage, blue drops to 0 and 20 reaches
		// HP. With 30 blue and 10 damage, blue becomes 20 and HP is untouched. Negative amounts,
		// which is how addHP heals, skip the blue layer.
		if(currentBlueHP > 0 && _hp > 0)
		{
			float changeHP = currentBlueHP - _hp;
			if(changeHP > 0)
			{
				currentBlueHP = changeHP;
				_hp = 0;
			}
			else
			{
				currentBlueHP = 0;
				_hp = -changeHP;
			}
		}
        HP -= _hp;
        if (HP < 0)
        {
            HP = 0;
        }
        if (HP > MaxHP)
        {
            HP = MaxHP;
        }
        UpdateHP();
        // Returns true whenever HP ends at zero, including when it was already zero before the
        // call.
        return HP == 0;
    }
    /// <summary>
    /// Adds the HP.
    /// </summary>
    /// <param name="_hp">_hp.</param>
    public void addHP(float _hp)
    {
        reduceHP(-_hp);
    }
    /// <summary>
    /// Raises MaxHP and HP by the same amount, so the missing health stays the same, e.g. 80/125
    /// plus 25 becomes 105/150.
    /// </summary>
    public void addMaxHP(float _hp)
    {
        MaxHP += _hp;
        HP += _hp;
        UpdateHP();
    }
    /// <summary>
    /// Sets the max H.
    /// </summary>
    /// <param name="_hp">_hp.</param>
    public void setMaxHP(float _hp)
    {
        // Lowering MaxHP clamps HP down to it. Raising MaxHP leaves HP as it is.
        if (MaxHP == _hp)
            return;
        MaxHP = _hp;
        if (HP > MaxHP)
        {
            HP = MaxHP;
        }
        UpdateHP();
    }
    /// <summary>
    /// Gets the max H.
    /// </summary>
    /// <returns>The max H.</returns>
    public float getMaxHP()
    {
        return MaxHP;
    }
    bool isInit = false;
    bool isGuideHP = false;
    public void guideHP()
    {
        isGuideHP = true;
        setGuideHP();
    }

    void setGuideHP()
    {
        HP = 25;
        MaxHP = 75;
        UpdateHP();
    }

    float replyperHP = 0f;
    //缓慢回血

	public void HPReplySlow(){
		// Each call adds 2 to the amount healed per tick, so three calls heal up to 6 every 0.4 s.
		m_bReplyHP = true;
		replyperHP += 2;
	}

    IEnumerator replyHP()
    {
        while (transform != null && HP < MaxHP)
        {
            yield return new WaitForSeconds(0.4f);
            replayHP1();
        }
        isReplyHP = false;
        yield return null;
    }

    /// <summary>
    /// Heals the smaller of replyperHP and the missing amount, e.g. 3 missing with 4 per tick heals
    /// 3. Nothing happens when HP is already full.
    /// </summary>
    void replayHP1()
    {
        float _hp = MaxHP - HP;
        if (_hp > replyperHP)
        {
            _hp = replyperHP;
        }
        else if (_hp <= 0)
        {
            return;
        }
        addHP(_hp);
    }
}
