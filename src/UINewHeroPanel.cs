/*
 * Fills a two-hero announcement panel with localized text and handles its buttons. Start builds
 * each hero's name key from "skin_name_" plus the hero ID. It resolves each skill's title and
 * description through the skill table's ContentID for the fixed skill IDs. Both exit handlers
 * record through NativeDataManager that the panel was shown, then pop it. The close handler may
 * then open the notice board, while the shop handler opens the skin panel preloaded with the two
 * hero IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class UINewHeroPanel : MonoBehaviour
{
    public UILabel m_labelHeroName1;
    public UILabel m_labelHeroName2;
    public UILabel m_labelTitle;
    public UILabel m_labelGoToBuy;

    public UILabel m_labelSkillContent1;
    public UILabel m_labelSkillContent2;

    public UILabel m_labelSkillTitle1;
    public UILabel m_labelSkillTitle2;

    /// <summary>
    /// 后羿是184 伽罗186
    /// </summary>
    int m_nHero_1_SkillId = 184;
    int m_nHero_2_SkillId = 186;

    /// <summary>
    /// These IDs feed both the "skin_name_" lookups in Start and the list handed to the skin panel
    /// in onGoToHeroShop, so changing one changes both.
    /// </summary>
    int m_nHeroId_1 = 147;//后羿147
    int m_nHeroId_2 = 146;//伽罗146

    void Start()
    {
        if (m_labelHeroName1 != null)
        {
            m_labelHeroName1.text = LanguageManager.Instance.getLanguageByTID("skin_name_" + m_nHeroId_1);
        }
        if (m_labelHeroName2 != null)
        {
            m_labelHeroName2.text = LanguageManager.Instance.getLanguageByTID("skin_name_" + m_nHeroId_2);
        }

        if (m_labelTitle != null)
        {
            string sTitle = LanguageManager.Instance.getLanguageByTID("board_title_1");
            if (Debugger.ifLog)
            {
                Debugger.Log("kai : new hero title is " + sTitle);
            }
            m_labelTitle.text = sTitle;
        }
        if (m_labelGoToBuy != null)
        {
            string sBuy = LanguageManager.Instance.getLanguageByTID("not_enough_button_buy");
            if (Debugger.ifLog)
            {
                Debugger.Log("kai : buy btn text is " + sBuy);
            }
            m_labelGoToBuy.text = sBuy;
        }

        // A content ID stays 0 when the skill table has no row for its skill ID, and the lookups
        // below then use keys such as "skill_content_des_0" and "skill_content_title_0".
        int nSkillContentID_1 = 0;
        int nSkillContentID_2 = 0;
        Dictionary<int, SkillData> dicTemp = LoadSkill.getSkillDictionary("CSV/skill");
        if (dicTemp.ContainsKey(m_nHero_1_SkillId))
        {
            nSkillContentID_1 = dicTemp[m_nHero_1_SkillId].ContentID;
        }
        if (dicTemp.ContainsKey(m_nHero_2_SkillId))
        {
            nSkillContentID_2 = dicTemp[m_nHero_2_SkillId].ContentID;
        }

        if (m_labelSkillContent1 != null)
        {
            string sSkillContent = LanguageManager.Instance.getLanguageByTID("skill_content_des_" + nSkillContentID_1);
            m_labelSkillContent1.text = sSkillContent;
        }
        if (m_labelSkillTitle1 != null)
        {
            string sSkillTitle = LanguageManager.Instance.getLanguageByTID("skill_content_title_" + nSkillContentID_1);
            m_labelSkillTitle1.text = sSkillTitle;
        }

        if (m_labelSkillContent2 != null)
        {
            string sSkillContent = LanguageManager.Instance.getLanguageByTID("skill_content_des_" + nSkillContentID_2);
            m_labelSkillContent2.text = sSkillContent;
        }
        if (m_labelSkillTitle2 != null)
        {
            string sSkillTitle = LanguageManager.Instance.getLanguageByTID("skill_content_title_" + nSkillContentID_2);
            m_labelSkillTitle2.text = sSkillTitle;
        }
    }

    public void onClickCloseBtn()
    {
        NativeDataManager.Instance.setTwoNewHeros145PanelShow();
        UIManager.PopUI();

        // 公告按钮
        LoginPanelManager panelStart = UIManager.GetUI(UIType.UI_Start).transform.GetComponent<LoginPanelManager>();
        // The notice board opens only when the start UI carries a LoginPanelManager and
        // NetForNotice reports isStart; otherwise closing just returns to whatever UI is beneath.
        if (panelStart != null && NetForNotice.Instance.isStart)
        {
            panelStart.OnNoticeButton();
        }
    }

    public void onGoToHeroShop()
    {
        NativeDataManager.Instance.setTwoNewHeros145PanelShow();
        UIManager.PopUI();
        LorvelixUtils.ReportAnnouncementPanel(0,2);//战报 -- 跳转到英雄商城
        UIClass ui = UIManager.CreateUI(UIType.UI_ChooseSkinPanel);
        // CreateUI may return null, and then the hero list is not passed on; otherwise the skin
        // panel receives both hero IDs in field order, with true as the second argument.
        if (ui != null)
        {
            ChooseSkinPanelManager scriptChooseHero = ui.obj.GetComponent<ChooseSkinPanelManager>();
            List<int> listHeroID = new List<int>();
            listHeroID.Add(m_nHeroId_1);
            listHeroID.Add(m_nHeroId_2);
            scriptChooseHero.setNewHeroInfo(listHeroID, true);
        }
    }

    public void onClickTips1()
    {
        if (m_labelSkillContent1 != null)
        {
            // Each click flips the description label between shown and hidden, so the tip acts as
            // a toggle rather than a one-way reveal.
            m_labelSkillContent1.gameObject.SetActive(!m_labelSkillContent1.gameObject.activeSelf);
        }
    }

    public void onClickTips2()
    {
        if (m_labelSkillContent2 != null)
        {
            m_labelSkillContent2.gameObject.SetActive(!m_labelSkillContent2.gameObject.activeSelf);
        }
    }
}
