/*
 * Shows one skill's icon, name and description, plus a tips popup that opens on click and closes
 * on the next touch event from EventDispatcher. The touch listener is added in Start and removed
 * in OnDestroy. The isShowTips flag is set by OnClick and cleared by OnTouch, so the touch handler
 * does nothing unless the popup is open.
 */
using UnityEngine;

public class UIFirstChargePanelSkillIcon : MonoBehaviour
{

    public int SkillID
    {
        get;
        set;
    }

    [SerializeField]
    private UISprite SkillIcon;

    [SerializeField]
    private UISprite Tips;

    [SerializeField]
    private UILabel SkillName;

    [SerializeField]
    private UILabel SkillInfo;

    [SerializeField]
    private UICamera Camera;

    void Start()
    {
        EventDispatcher.instance.AddEventListener(EventNameList.eEventOnTouch, OnTouch);
    }

    void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventOnTouch, OnTouch);
    }

    bool isShowTips = false;
    void OnTouch(object data)
    {
        if (isShowTips)
        {
            isShowTips = false;
            NGUITools.SetActive(Tips.gameObject, false);
        }
    }

    public void SetVisible(bool isVisible)
    {
        if (SkillIcon == null)
        {
            return;
        }
        // Returns early when the icon already has the requested state, so repeated calls leave
        // enabled untouched.
        if (SkillIcon.enabled == isVisible)
        {
            return;
        }
        SkillIcon.enabled = isVisible;
    }

    public void RefreshSkillIcon(string spriteName, string skillInfo, string skillName)
    {
        SetVisible(true);
        if (SkillIcon != null) SkillIcon.spriteName = spriteName;
        if (skillInfo != null) SkillInfo.text = skillInfo;
        if (skillName != null) SkillName.text = skillName;
    }

    public void OnClick()
    {
        if (Tips == null)
        {
            return;
        }
        // The popup's children are activated as well as its root, so the whole tip hierarchy
        // appears and not only the root object.
        NGUITools.SetActiveChildren(Tips.gameObject, true);
        NGUITools.SetActive(Tips.gameObject, true);
        isShowTips = true;
    }
}
