/*
 * Shows a text notice: Start writes subjectDocName into content, draws the unclaimed button state
 * and reports the view. The button follows the same rules as the image notice. It is shown only
 * when textContent.button is 2; btnType 2 then opens btnUrl and btnType 3 jumps to panel
 * btnPageId.
 */
using UnityEngine;

public class UINoticeTextPanel : MonoBehaviour {
    [HideInInspector]
    public AnnounceContent textContent;
    public GameObject btnObj;
    public UILabel content;
    public UILabel btnLabel;
    public int panelId;
    
    private UINoticePanel noticePanel;
    // Use this for initialization
	void Start () {
        if (textContent == null)
            return;
        noticePanel = transform.parent.parent.GetComponent<UINoticePanel>();
        content.text = textContent.subjectDocName;
        ShowButton(false);
        LorvelixUtils.ReportNoticePanel(1, panelId, 0);
    }

    private void ShowButton(bool isReceive)
    {
        if (textContent == null)
            return;
        // Any button value other than 2 hides the button.
        if (textContent.button == 2)
        {
            btnObj.SetActive(true);
            btnLabel.text = textContent.btnDocName;
            // A claimed state disables the button and shows the collected text, and returns before
            // any click handler is assigned.
            if (isReceive)
            {
                btnObj.transform.GetComponent<UIButton>().isEnabled = false;
                btnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("card_reward_collected"); 
                return;
            }
            switch (textContent.btnType)
            {
                case 2:
                    UIEventListener.Get(btnObj).onClick = (GameObject gameObj) =>
                    {
                        // A null btnUrl makes the click do nothing, and no report is sent.
                        if (textContent.btnUrl != null)
                        {
                            LorvelixUtils.ReportNoticePanel(2, panelId, 0);
                            Application.OpenURL(textContent.btnUrl);
                        }
                    };
                    break;
                case 3:
                    UIEventListener.Get(btnObj).onClick = (GameObject gameObj) =>
                    {
                        LorvelixUtils.ReportNoticePanel(2, panelId, 0);
                        UINoticePanel.JumpToConcretePanel(textContent.btnPageId);
                    };
                    break;
            }
        }
        else
        {
            btnObj.SetActive(false);
        }
    }
}
