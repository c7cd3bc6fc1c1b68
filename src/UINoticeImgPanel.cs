/*
 * Shows an image notice. Start finds the UINoticePanel two parents up, loads the sprite from
 * Resources at "Image/" plus imgId, draws the button's unclaimed state and reports the view. If
 * imgContent is null, Start stops before any of this. ShowButton shows the button only when
 * imgContent.button is 2. It then wires btnType 2 to open btnUrl and btnType 3 to jump to panel
 * btnPageId, each reporting the click first.
 */
using UnityEngine;

public class UINoticeImgPanel : MonoBehaviour {
    [HideInInspector]
    public AnnounceContent imgContent;
    public GameObject btnObj;
    public SpriteRenderer img;
    public UILabel btnLabel;
    public int panelId;

    private UINoticePanel noticePanel;

    private Sprite sp;    

    // Use this for initialization
	void Start () {
        if (imgContent == null)
            return;
        noticePanel = transform.parent.parent.GetComponent<UINoticePanel>();      
        // Example: imgId 5 loads "Image/5". Resources.Load returns null when no sprite is at that
        // path, which leaves img without a sprite.
        sp = Resources.Load<Sprite>("Image/" + imgContent.imgId);
        img.sprite = sp;
        // Only button type 2 has a button; ShowButton hides it for other types. Its initial
        // unclaimed state is drawn here, and claim status can later call ShowButton(true).
        ShowButton(false);
        LorvelixUtils.ReportNoticePanel(1, panelId, 0);
    }

    public void ShowButton(bool isReceive)
    {
        if (imgContent == null)
            return;
        if (imgContent.button == 2)
        {
            btnObj.SetActive(true);
            btnLabel.text = imgContent.btnDocName;
            // In the claimed state the button is disabled, its text replaced, and it returns
            // before any click handler is assigned.
            if (isReceive)
            {
                btnObj.transform.GetComponent<UIButton>().isEnabled = false;
                btnLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("card_reward_collected"); 
                return;
            }
            // Any other btnType leaves the button visible, but no click handler is assigned here.
            switch (imgContent.btnType)
            {
                case 2:
                    UIEventListener.Get(btnObj).onClick = (GameObject gameObj) =>
                    {
                        if (imgContent.btnUrl != null)
                        {
                            LorvelixUtils.ReportNoticePanel(2, panelId, 0);
                            Application.OpenURL(imgContent.btnUrl);
                        }
                    };
                    break;
                case 3:
                    UIEventListener.Get(btnObj).onClick = (GameObject gameObj) =>
                    {
                        LorvelixUtils.ReportNoticePanel(2, panelId, 0);
                        UINoticePanel.JumpToConcretePanel(imgContent.btnPageId);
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
