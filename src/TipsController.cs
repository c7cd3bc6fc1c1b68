/*
 * Fills one tip created by TipsManager, either a skill tip through setSkill or a defeat tip
 * through setDefeated, and records its kind in type. onFinish raises eEventTipsSkill or
 * eEventTipsDefeat based only on type. TipsManager uses that event to dequeue the head of the
 * matching queue and show the next tip, so type must match the queue the tip came from.
 */
using UnityEngine;

public class TipsController : MonoBehaviour
{

    public UILabel label;
    public UILabel label1;
    public UISprite sprite;
    /// <summary>
    /// Set to 1 by setSkill and 2 by setDefeated. Before either is called it is 0, which onFinish
    /// treats as a defeat.
    /// </summary>
    int type;
    float destroyTime = 5f;
    float fadeOutTime = 0.5f;

    /// <summary>
    /// Extra width added to the label width when sizing the background sprite.
    /// </summary>
    int addwidth = 220;

    // Use this for initialization
    void Start()
    {
    }

    public void setDefeated(string name1, string name2)
    {
        type = 2;
        // With no player, the tip reports itself finished at once as a defeat, so the defeat queue
        // moves on. It then hides its label by making the colour fully transparent.
        if (!Singleton<GameValues>.Instance.player)
        {
            onFinish();
            label.color = new Color(0, 0, 0, 0);
            return;
        }
        // name2 appears in both messages, wrapped in NGUI colour markup. When name1 is the
        // player's object name, the text reads as the player defeating name2; otherwise name2 is
        // shown as defeating the player.
        if (name1 == Singleton<GameValues>.Instance.player.transform.name)
        {
            // 你战胜了XX
            label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("you_defeat") + " [1abcf1]" + name2 + "[-]";
        }
        else
        {
            label.text = "[1abcf1]" + name2 + "[-] " + Singleton<LanguageManager>.Instance.getLanguageByTID("defeat_you");
        }
        sprite.width = label.width + addwidth;
    }

    /// <summary>
    /// type is set before the skill id is checked, so onFinish on a tip with an unknown skill id
    /// still reports a skill event.
    /// </summary>
    public void setSkill(int skillId)
    {
        type = 1;
        if (!Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(skillId))
            return;
        SkillData skillData = Singleton<SkillManager>.Instance.m_SkillList[skillId];
        if (skillData == null)
            return;

        int contentId = Singleton<SkillManager>.Instance.m_SkillList[skillId].ContentID;
        string des = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_des_" + contentId);

        // An empty translation is only logged with its key, and the tip is still shown.
        if (des == string.Empty)
        {
            Singleton<TestManager>.Instance.showLog("skill_content_des_" + contentId);
        }

        label.text = des;
        // The width test measures the bare description, before the title is added. Example: label
        // width 900 with GameConfigs.width 1000 gives a ratio of 1.5. A 60-character description
        // then splits at index 40: the title plus the first 40 characters go on label, the other
        // 20 on label1, and the background height is set to 59.
        if (label.width > GameConfigs.width * 0.6f)
        {
            float width = label.width / (GameConfigs.width * 0.6f);
            int index = (int)(des.Length / width);
            label1 = transform.Find("Label").GetComponent<UILabel>();
            label1.gameObject.SetActive(true);
            string a = des.Substring(0, index);
            string str1 = des.Substring(index);
            label.text = "[1abcf1]" + Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + contentId) + "[-]:" + a;
            label1.text = str1;
            sprite.width = label.width + addwidth;
            sprite.height = 59;
        }
        else
        {
            label.text = "[1abcf1]" + Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + contentId) + "[-]:" + des;
            sprite.width = label.width + addwidth;
        }
    }

    public void onFinish()
    {
        if (type == 1)
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventTipsSkill, null);
        else
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventTipsDefeat, null);
    }

    // Update is called once per frame
    void Update()
    {
    }

}
