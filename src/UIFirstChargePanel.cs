/*
 * Shows a first-purchase reward, made up of a skin and a diamond count, either as an offer or as a
 * confirmation after purchase. m_emFirstChargePanelType picks the title and button texts. In the
 * success mode, initUI reloads the skin and diamonds that setDataToPanel saved in TempNetData.
 * initHeroUI finds the skin's config and fills the HP, name and skill icons. The buttons close
 * this panel and either reopen the calling UI or open the diamond store, using m_emFromUI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class UIFirstChargePanel : MonoBehaviour
{
    public enum FirstChargePanelType
    {
        FirstChargePanel_Charge   = 1,
        FirstChargePanel_ChargeSuc      = 2,
    };

    public UILabel m_labelTitle;
    public UISprite m_sprHero;
    public UILabel m_labelDiamondNum;
    public UIButton m_btnCharge;
    public UIButton m_btnReturn;

    public UILabel m_labelBtnText;
    public UILabel m_labelHeroName;
    public UILabel m_labelHp;
    public UILabel m_labelSkillTips;
    public UILabel m_labelSkillName;

    public List<UIFirstChargePanelSkillIcon> m_skillIconList;

    public FirstChargePanelType m_emFirstChargePanelType = FirstChargePanelType.FirstChargePanel_Charge;
    /// <summary>
    /// The default value means there is no caller to reopen; onButtonReturn then only closes this
    /// panel.
    /// </summary>
    public UIType m_emFromUI = UIType.UI_FirstCharge;

    /// <summary>
    /// Starting skin id, replaced by setDataToPanel or, in the success mode, by the value stored in
    /// TempNetData.
    /// </summary>
    private int m_nSkinId = 137;

    // Use this for initialization
    void Start()
    {
        initUI();
    }

    void initUI()
    {
        if(m_labelTitle != null)
        {
            // The panel type picks both the title key here and the button key below.
            string strTid = (m_emFirstChargePanelType == UIFirstChargePanel.FirstChargePanelType.FirstChargePanel_Charge) ? "firstpay_title" : "tips_newherorequired";
            m_labelTitle.text = Singleton<LanguageManager>.Instance.getLanguageByTID(strTid);
        }

        if (m_labelBtnText != null)
        {
            string strTid = (m_emFirstChargePanelType == UIFirstChargePanel.FirstChargePanelType.FirstChargePanel_Charge) ? "firstpay_pay" : "botton_makesure";
            m_labelBtnText.text = Singleton<LanguageManager>.Instance.getLanguageByTID(strTid);
        }

        if (m_labelSkillTips != null)
            m_labelSkillTips.gameObject.SetActive(false);

        if (m_emFirstChargePanelType == UIFirstChargePanel.FirstChargePanelType.FirstChargePanel_ChargeSuc)
        {
            // Only the success mode loads the hero here; the charge mode waits for setDataToPanel
            // to supply the data.
            m_nSkinId = Singleton<TempNetData>.Instance.m_nFirstChargeRewardSkinId;
            m_labelDiamondNum.text = Singleton<TempNetData>.Instance.m_nFirstChargeRewardDiamond.ToString();
            initHeroUI(); 
        }
    }

    public void initHeroUI()
    {
        List<SkinItemConfig> skincfgs = Singleton<ConditionManager>.Instance.getSkinConfigItem();

        SkinItemConfig skinConfig = null;

        foreach (SkinItemConfig skinCfg in skincfgs)
        {
            if (skinCfg.id == m_nSkinId)
            {
                skinConfig = skinCfg;
                break;
            }
        }

        if (skinConfig != null)
        {
            if (m_labelHp != null)
                m_labelHp.text = skinConfig.hp.ToString();

            if (m_labelHeroName != null)
            {
                m_labelHeroName.text = Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_name_{0}", skinConfig.id));
            }
            
            // skillIds is separated by ';'. For example, "11;12;" splits into "11", "12" and an
            // empty entry, which is skipped.
            string[] skillIds = skinConfig.skillIds.Split(';');

           Dictionary<int, SkillData> skillDic = LoadSkill.getSkillDictionary("CSV/skill");

            int length = 0;
            
            // Walks the ids from last to first, so "11;12" puts 12 on icon 0 and 11 on icon 1.
            for (int i = skillIds.Length - 1; i >= 0; i--)
            {
                // skill id string
                string strSkillID = skillIds[i];

                // empty skill ?
                if (strSkillID == string.Empty)
                {
                    continue;
                }                
                int actSkillId = int.Parse(strSkillID);
                // check exist ?
                if (skillDic.ContainsKey(actSkillId))
                {
                    SkillData skillData = skillDic[actSkillId];
                    // Ids beyond the number of icons are ignored.
                    if (skillData != null && length < m_skillIconList.Count)
                    {
                        UIFirstChargePanelSkillIcon skill_icon = m_skillIconList[length];

                        skill_icon.SkillID = actSkillId;
                        string des = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_des_" + skillData.ContentID);
                        string title = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + skillData.ContentID);
                        skill_icon.RefreshSkillIcon(skillData.icon, des, title);
                    }
                }
                // length also advances for ids missing from the skill table, which leaves that
                // icon as it was; empty entries do not advance it.
                length++;
            }

        }
    }

    public void onButtonReturn()
    {
        // The caller is read before PopUI and then reopened unless it is the default
        // UI_FirstCharge.
        UIType temp = m_emFromUI;
        UIManager.PopUI();
        if (m_emFromUI != UIType.UI_FirstCharge)
        {
            UIManager.CreateUI(temp);
        }
    }

    public void onButtonCharge()
    {
        // The caller is passed on to the diamond store, so the store knows where it was opened
        // from.
        UIType temp = m_emFromUI;
        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_FIRSTPAY_GOTOPAY_ICON);
        UIManager.PopUI();
        UIClass storeUI = UIManager.CreateUI(UIType.UI_DiamondStore);
        StorePanelManager storeMgr = storeUI.obj.GetComponent<StorePanelManager>();
        storeMgr.SetFromType(temp, null);
    }

    public void onClickSkillBtn()
    {
        if (m_labelSkillTips != null)
            m_labelSkillTips.gameObject.SetActive(!m_labelSkillTips.gameObject.activeSelf);
    }

    public void setDataToPanel(FirstChargeRewardRecvData data)
    {
        m_labelDiamondNum.text = data.diamond.ToString();
        // A skinId of 12 sets the hero sprite to "char_12". The data is also saved in TempNetData
        // so the success mode can show it again.
        m_sprHero.spriteName = "char_" + data.skinId;
        m_nSkinId = data.skinId;
        Singleton<TempNetData>.Instance.m_nFirstChargeRewardSkinId = m_nSkinId;
        Singleton<TempNetData>.Instance.m_nFirstChargeRewardDiamond = data.diamond;
        initHeroUI();
    }

    public void setFromeUIType(UIType emType = default(UIType))
    {
        m_emFromUI = emType;
    }
}
