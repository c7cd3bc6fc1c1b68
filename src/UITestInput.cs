/*
 * Debug text field, hidden unless Debugger.ifShowSkill is set; its callback parses the typed text
 * as a skill id and switches the skill controller to that skill.
 */
using UnityEngine;

public class UITestInput : MonoBehaviour {
	[SerializeField]
	UIInput input;
	// Use this for initialization
	void Start () {
		if(!Debugger.ifShowSkill)
		{
			gameObject.SetActive(false);
		}

		input.characterLimit = 40;
	}
	
	// Update is called once per frame
	void Update () {
	}


	public void buttoncallback()
	{
		if(Singleton<GameValues>.Instance.m_skillController!=null)
		{
			string skillid=input.value;
			int skillID = -1;
			if(int.TryParse(skillid,out skillID))
			{
				Singleton<GameValues>.Instance.m_skillController.switchSkillType(skillID,ELearnSkillType.eLevel,false);
			}
			// Cleared even when parsing fails.
			input.value = string.Empty;
		}

	}
}
