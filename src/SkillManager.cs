/*
 * Runs the in-round skill pick: three buttons offer skill ids, and a click applies the chosen one.
 * onStart binds the buttons under SkillObject, attaches click and press handlers, builds the mask
 * groups and calls reset. reset clears the per-round state and, offline, schedules a slot-machine
 * spin. showSkill spins at once, or queues a pick in skillCount while the panel is already open.
 * addSkill and addSkillObject fill the three slots; a click passes that slot's id to
 * switchSkillType, which applies it, empties the slots and spins again if a pick is queued.
 * initCSV and updateWeightCSV load the skill, mask, content, weight and experience tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillClass {
	public SkillData data;
	public GameObject obj;

	public SkillClass ()
	{
	}
}

public class SkillIndexClass {
	public int index;
	public bool value;

	public SkillIndexClass ()
	{
	}
}

public class SkillManager : Singleton<SkillManager> {
	
	public Dictionary<int, SkillContent> m_skillContent = new Dictionary<int, SkillContent>();
	
	private int iindex;
	/// <summary>
	/// Count of queued picks: showSkill raises it while the panel is open, switchSkillType spends
	/// one per pick, and reset and clear zero it.
	/// </summary>
	public int skillCount;
	public GameObject SkillObject;
	/// <summary>
	/// onStart creates all three entries and binds obj to the children skill1 to skill3; data is
	/// not set in this class.
	/// </summary>
	public SkillClass[] skill = new SkillClass[3];
	/// <summary>
	/// initCSV loads this table only when it is empty; GetSkillData reads from it.
	/// </summary>
	public Dictionary<int, SkillData> m_SkillList = new Dictionary<int, SkillData>();
	public Dictionary<int, List<int>> m_SkillMask = new Dictionary<int, List<int>>();
	public Dictionary<int, List<int>> m_skillWeight = new Dictionary<int, List<int>>();
	public List<int> m_AISkillList = new List<int>();
	public Dictionary<ESkillType, float> m_scaleList = new Dictionary<ESkillType, float>{{ESkillType.Change_Cross, 1.5f}, {ESkillType.Melee_LightSaber, 1.75f}};
	
	/// <summary>
	/// onStart appends -1 and then calls reset, which clears the list and re-adds it, leaving a
	/// single -1 unless reset returned early for a missing player.
	/// </summary>
	public LitJson.JsonData m_mySkill = new LitJson.JsonData();

	/// <summary>
	/// Skill id offered in each slot, with -1 meaning empty; addSkill writes it and the click
	/// handlers read it.
	/// </summary>
	private int[] skillShow = new int[3];
	
	/// <summary>
	/// Visual for each slot, set through addSkillObject; the press handlers move it, and
	/// switchSkillType nulls all three.
	/// </summary>
	private GameObject[] skillObject = new GameObject[3];
	/// <summary>
	/// Drag-over re-sinks a slot's visual only while its flag is set.
	/// </summary>
	private bool[] skillPress = new bool[3];
	
	SlotMachine slotMachine;

	private PlayerEvent m_playerEvent;
	private ArrowEvent m_arrowEvent;

	public bool isFirstChoose = true;
	
	private float piany = 6f;

	public int MoveNumber = 15;

	public int[] MoveNum = new int[3];

	/// <summary>
	/// Filled by initTempMaskList, which maps every id in a group to that group's shared list.
	/// </summary>
	public Dictionary<int, List<int>> m_tempMaskList = new Dictionary<int, List<int>>();
	
	/// <summary>
	/// Returns null instead of throwing when the id is not in m_SkillList.
	/// </summary>
	public SkillData GetSkillData(int skillID)
	{
		SkillData data;
		if (m_SkillList.TryGetValue(skillID, out data))
		{
			return data;
		}
		return null;
	}
	
	/// <summary>
	/// SkillObject must be assigned and have children skill1 to skill3, with
	/// skill2/Panel/SlotMachine; Transform.Find returns null for a missing child, and reading
	/// .gameObject on null throws.
	/// </summary>
	public void onStart()
	{
		m_mySkill.Add(-1);
		// Sets the panel 50 units above the bottom edge plus a width-scaled margin: with height
		// 1280 and width 900, y = -640 + 50 + 50 = -540.
		SkillObject.transform.localPosition = new Vector3(0f, -GameConfigs.height/2 + 50f + GameConfigs.width/900f * 50f, SkillObject.transform.localPosition.z);
		skill[0] = new SkillClass();
		skill[1] = new SkillClass();
		skill[2] = new SkillClass();
		skill[0].obj = SkillObject.transform.Find("skill1").gameObject;
		skill[1].obj = SkillObject.transform.Find("skill2").gameObject;
		skill[2].obj = SkillObject.transform.Find("skill3").gameObject;
		// The slot machine sits under the middle button; spin falls back to a different path when
		// this reference is null.
		slotMachine = skill[1].obj.transform.Find("Panel").transform.Find("SlotMachine").GetComponent<SlotMachine>();
		
		UIEventListener.Get(skill[0].obj).onClick = SkillFirstClick;
		UIEventListener.Get(skill[1].obj).onClick = SkillSecondClick;
		UIEventListener.Get(skill[2].obj).onClick = SkillThirdClick;
		for(int i = 0;i < 3;i++)
		{
			skillPress[i] = false;
			setButtonPress(i);
		}
		initTempMaskList();
		reset();
	}

	/// <summary>
	/// Each id belongs to one group only, and Dictionary.Add throws on a key that is already
	/// present, so this must run against an empty m_tempMaskList.
	/// </summary>
	private void initTempMaskList()
	{
		List<int>[] temp = new List<int>[12]{
			new List<int>{1, 103, 104, 105, 106, 107}, 
			new List<int>{6, 113, 114},
				new List<int>{2, 108, 109, 110, 111, 112},
				new List<int>{3, 115, 116, 117},
				new List<int>{28, 77, 78, 79, 80},
				new List<int>{40, 92},
				new List<int>{30, 83, 84},
				new List<int>{502, 503},
				new List<int>{27, 73, 74, 75, 76},
				new List<int>{33, 118},
				new List<int>{34, 119},
				new List<int>{100, 101}};

		// All ids in a group map to the same list instance, so 6, 113 and 114 each return {6, 113,
		// 114}.
		for (int i = 0; i < temp.Length; i++)
		{
			for (int j = 0; j < temp[i].Count; j++)
			{
				m_tempMaskList.Add(temp[i][j], temp[i]);
			}
		}
		
	}
	
	/// <summary>
	/// Skips slots with no bound object or no UIButton. The skill entries themselves must already
	/// exist, which onStart ensures.
	/// </summary>
	public void setButtonEnable(bool state)
	{
		for(int i = 0;i < 3;i ++)
		{
			if(i >= skill.Length)continue;
			if(skill[i].obj == null)continue;
			if(skill[i].obj.GetComponent<UIButton>() == null)continue;
			skill[i].obj.GetComponent<UIButton>().enabled = state;
		}
	}
	
	/// <summary>
	/// Each lambda captures index, so every handler acts on its own slot. Pressing sinks the slot's
	/// visual by piany and hides arrowJoy until release.
	/// </summary>
	private void setButtonPress(int index)
	{
		UIEventListener.Get(skill[index].obj).onPress += (GameObject go, bool state) => {
			// These handlers do nothing before addSkillObject gives the slot a visual, or after
			// switchSkillType nulls it.
			if(skillObject[index] == null)return;
			if(state)
			{
				skillPress[index] = true;
				skillObject[index].transform.localPosition = new Vector3(0f, -piany, 0f);
				if(Singleton<GameValues>.Instance.arrowJoy)
				{
					Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
				}
			}else{
				skillPress[index] = false;
				skillObject[index].transform.localPosition = Vector3.zero;
				if(Singleton<GameValues>.Instance.arrowJoy)
				{
					Singleton<GameValues>.Instance.arrowJoy.SetActive(true);
				}
			}
		};
		
		UIEventListener.Get(skill[index].obj).onDragOver += (GameObject go) => {
			if(skillObject[index] == null)return;
			if(!skillPress[index])return;
			skillObject[index].transform.localPosition = new Vector3(0f, -piany, 0f);
		};
		
		// Dragging out restores the visual but leaves skillPress set, so dragging back over sinks
		// it again.
		UIEventListener.Get(skill[index].obj).onDragOut += (GameObject go) => {
			if(skillObject[index] == null)return;
			skillObject[index].transform.localPosition = Vector3.zero;
		};
	}

	/// <summary>
	/// On guide step three, a pick ends that step: it shows both joysticks, hides the mask, starts
	/// the AI and sets step four. The second check then sees step four, so guideCurrentLevel rises
	/// on this pick and on every later pick while the guide stays on step four.
	/// </summary>
	void GuideSkillClick()
	{
		if(Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepThird)
		{
			Singleton<GameValues>.Instance.moveJoy.SetActive(true);
			Singleton<GameValues>.Instance.arrowJoy.SetActive(true);
			Singleton<GameValues>.Instance.maskPanel.SetActive(false);
			Singleton<AIManager>.Instance.StartAI();
			Singleton<GuideManager>.Instance.guideStep = eGuideStep.StepFourth;
			LorvelixUtils.reportNewUserGuide(4,0);
		}
		if(Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepThird || Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth)
		{
			Singleton<LevelManager>.Instance.guideCurrentLevel ++;
		}
	}
	
	/// <summary>
	/// Ignored unless canChooseSkill is set; otherwise hides the panel and applies the id in slot
	/// 0. The other two click handlers differ only in the slot they read.
	/// </summary>
	public void SkillFirstClick(GameObject obj)
	{
		if (!Singleton<GameValues>.Instance.canChooseSkill)
		{
			return;
		}
		SkillObject.SetActive(false);
		switchSkillType(skillShow[0]);
		Singleton<EnemyManager>.Instance.isShowingMachine = false;
		Singleton<GuideManager>.Instance.removeChooseSkillLabel();
		GuideSkillClick();
	}
	
	public void SkillSecondClick(GameObject obj)
	{
		if (!Singleton<GameValues>.Instance.canChooseSkill)
		{
			return;
		}
		SkillObject.SetActive(false);
		switchSkillType(skillShow[1]);
		Singleton<EnemyManager>.Instance.isShowingMachine = false;
		Singleton<GuideManager>.Instance.removeChooseSkillLabel();
		GuideSkillClick();
	}
	
	public void SkillThirdClick(GameObject obj)
	{
		if (!Singleton<GameValues>.Instance.canChooseSkill)
		{
			return;
		}
		SkillObject.SetActive(false);
		switchSkillType(skillShow[2]);
		Singleton<EnemyManager>.Instance.isShowingMachine = false;
		Singleton<GuideManager>.Instance.removeChooseSkillLabel();
		GuideSkillClick();
	}
	
	/// <summary>
	/// If the player is missing or dead, the panel is hidden and nothing is queued. An open panel
	/// turns the request into a queued pick for switchSkillType to serve later; otherwise the slot
	/// machine spins now.
	/// </summary>
	public void showSkill()
	{
		if (Singleton<GameValues>.Instance.player == null)
		{
			
			Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
			Singleton<GuideManager>.Instance.removeChooseSkillLabel();
			return;
		}
		if (Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().getIsDead() == true)
		{
			Singleton<SkillManager>.Instance.SkillObject.SetActive(false);
			Singleton<GuideManager>.Instance.removeChooseSkillLabel();
			return;
		}
		if (SkillObject.activeSelf)
		{
			skillCount ++;
		}else{
			slotMachine.Spin();
		}
	}
	
	/// <summary>
	/// The first pick, even of an empty slot, shows both joysticks and clears isFirstChoose; an
	/// index of -1 then returns before anything is applied.
	/// </summary>
	private void switchSkillType(int index)
	{
		if (isFirstChoose)
		{
			Singleton<GuideManager>.Instance.removeChooseSkillLabel();
			Singleton<GameValues>.Instance.moveJoy.SetActive(true);
			Singleton<GameValues>.Instance.arrowJoy.SetActive(true);
			isFirstChoose = false;
		}
		if(index == -1)return;
		Singleton<TipsManager>.Instance.showTips(index);
		if(Singleton<GameValues>.Instance.OnNet == false)
		{
			// Offline, picking any id from 124 to 128 adds a queued pick, which the check below
			// spends at once, so another spin follows.
			if (index == 124 || index == 125 || index == 126 || index == 127 || index == 128) 
			{
				skillCount ++;
			}
		}

		LorvelixUtils.reportSkillOp(index, 2);
		Singleton<GameValues>.Instance.m_skillController.switchSkillType(index, ELearnSkillType.eLevel, false);
		// With the slots emptied, the press handlers stop, and a further click passes -1 to
		// switchSkillType, which returns early.
		for(int i = 0;i < 3;i ++)
		{
			skillObject[i] = null;
		}
		resetSkillShow();
		// Spends one queued pick: with skillCount at 2, this pick leaves 1 and spins again.
		if(skillCount > 0)
		{
			skillCount --;
			slotMachine.Spin();
		}
	}
	
	public void resetSkillShow()
	{
		for(int i = 0;i < skillShow.Length;i++)
		{
			skillShow[i] = -1;
		}
	}
	
	/// <summary>
	/// index must be 0, 1 or 2; any other value throws IndexOutOfRangeException.
	/// </summary>
	public void addSkill(int index, int type)
	{
		skillShow[index] = type;
	}
	
	public void addSkillObject(int index, GameObject obj)
	{
		skillObject[index] = obj;
	}
	
	public LitJson.JsonData getMySkillList()
	{
		return m_mySkill;
	}
	
	/// <summary>
	/// With no player, returns before changing anything, so skillCount and m_mySkill keep their
	/// values. Otherwise it zeroes the queue, rebinds the player components, empties the
	/// controller's current skills, resets m_mySkill to a single -1 and empties the slots.
	/// </summary>
	public void reset()
	{
		if (Singleton<GameValues>.Instance.player == null)
		{
			return;
		}
		skillCount = 0;
		m_playerEvent = Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>();
		m_arrowEvent = Singleton<GameValues>.Instance.player.GetComponent<ArrowEvent>();
		Singleton<GameValues>.Instance.m_skillController.m_currentSkillList.Clear();
		m_mySkill.Clear();
		m_mySkill.Add (-1);
		resetSkillShow();
		if(Singleton<GameValues>.Instance.OnNet == false)
		{
			// Cancelling first means repeated resets within 0.3 s leave only one pending spin.
			CancelInvoke("spin");
			Invoke("spin", 0.3f);
		}
		// Joystick speed is set to the player's moveSpeed on both axes, and the player's speed is
		// then read back from its x component.
		Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed = Vector2.one * Singleton<GameValues>.Instance.m_playerEvent.moveSpeed;
		m_playerEvent.setSpeed(Singleton<GameValues>.Instance.moveJoy.GetComponent<EasyJoystick>().speed.x);
	}
	
	/// <summary>
	/// Called by name from reset; does nothing while getIsFirstGame is true. On guide step three it
	/// blocks input by hiding both joysticks and showing maskPanel, which GuideSkillClick undoes on
	/// the pick.
	/// </summary>
	void spin()
	{
		if (!Singleton<UserDataManager>.Instance.getIsFirstGame())
		{
			if(Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepThird)
			{
				Singleton<GameValues>.Instance.moveJoy.SetActive(false);
				Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
				Singleton<GameValues>.Instance.maskPanel.SetActive(true);
			}
			// Uses SkillObject/Panel/SlotMachine, a different path from onStart's, only when the
			// reference is unset.
			if(slotMachine == null)
			{
				slotMachine = SkillObject.transform.Find("Panel").transform.Find("SlotMachine").GetComponent<SlotMachine>();
			}
			slotMachine.Spin();
		}
	}
	
	/// <summary>
	/// Closes the panel and drops queued picks, press state and offered ids. Unlike reset, it keeps
	/// m_mySkill, the player references and the controller's list, and schedules no spin.
	/// </summary>
	public void clear()
	{
		QualifyingNetManager.Instance.DebugLog("SkillManager", "clear");
		Singleton<EnemyManager>.Instance.isShowingMachine = false;
		SkillObject.SetActive(false);
		Singleton<GuideManager>.Instance.removeChooseSkillLabel();
		skillCount = 0;
		for(int i = 0;i < 3;i ++)
		{
			skillPress[i] = false;
		}
		resetSkillShow();
	}
	
	/// <summary>
	/// m_SkillList is loaded only when empty, so it survives later calls, while the mask and
	/// content tables are replaced by LoadSkill's results on every call.
	/// </summary>
	public void initCSV()
	{
		m_SkillMask.Clear();
		m_skillContent.Clear();
		if (m_SkillList.Count == 0)
		{
			m_SkillList = LoadSkill.getSkillDictionary("CSV/skill");
		}
		m_SkillMask = LoadSkill.getSkillMask("CSV/skillmask");
		m_skillContent = LoadSkill.getSkillContentt("CSV/skillcontent");;
		Singleton<MonsterManager>.Instance.updateMonsterList(LoadSkill.getMonstersDictionary());
		m_AISkillList = LoadSkill.getAISkill();
	}
	
	/// <summary>
	/// The limited 5v5, team and one modes and qualifying use the fixed CSV/5v5/skillweight table;
	/// any other mode gets its path from AgeManager. Offline play in AB test group 2 loads
	/// getExpDictionaryb, and every other case loads getExpDictionary.
	/// </summary>
	public void updateWeightCSV()
	{
		m_skillWeight.Clear();
		string path = string.Empty;
		EModeType mode = GameLogic.ModeManager.getModeType();
		if (mode == EModeType.e5V5Limited || mode == EModeType.eTeamLimited || mode ==EModeType.eOneLimited || mode == EModeType.eQualifying)
		{
			path = "CSV/5v5/skillweight";
		}
		else
		{
			path = Singleton<AgeManager>.Instance.getSkillWeightPath();
		}
		m_skillWeight = LoadSkill.getSkillWeight(path);;
		if(Singleton<GameValues>.Instance.OnNet == false && Singleton<NativeDataManager>.Instance.getABTest() == 2)
		{
			Singleton<LevelManager>.Instance.m_expList = LoadSkill.getExpDictionaryb();
		}else{
			Singleton<LevelManager>.Instance.m_expList = LoadSkill.getExpDictionary();
		}
	}
}
