/*
 * Fills the update notice panel from the reply UpdateTipsManager stored and wires its two buttons.
 * Closing pops the panel and, when the start screen has a LoginPanelManager and the notice service
 * is started, opens the notice. Updating reports the click and opens the reply's download link.
 */
using UnityEngine;

public class UpdateTipsController : MonoBehaviour 
{
    public UpdateTipsContent panelContent;
    private UILabel title;
    private UILabel content;
    private UILabel goToUpdate;
    private UIButton closeButton;
    private UIButton updateButton;

	void Start () 
    {
        // Without a stored reply, the labels keep their defaults, the buttons get no handlers, and
        // panelContent is not set here.
        if (Singleton<UpdateTipsManager>.Instance.ReturnData == null || Singleton<UpdateTipsManager>.Instance.ReturnData.data == null)
        {
            return;
        }

        panelContent = Singleton<UpdateTipsManager>.Instance.ReturnData.data;
        title = transform.Find("bg/Label_Title").GetComponent<UILabel>();
        title.text = panelContent.title;
        content = transform.Find("bg/Scroll View/Label_text").GetComponent<UILabel>();
        content.text = panelContent.content;
        goToUpdate = transform.Find("bg/Ok/Label_Confirm").GetComponent<UILabel>();
        goToUpdate.text = Singleton<LanguageManager>.Instance.getLanguageByTID("board_button_2");

        closeButton = transform.Find("bg/Return").GetComponent<UIButton>();
        UIEventListener.Get(closeButton.gameObject).onClick = OnCloseClick;
        updateButton = transform.Find("bg/Ok").GetComponent<UIButton>();
        UIEventListener.Get(updateButton.gameObject).onClick = OnUpdateClick;
	}

    public void OnCloseClick(GameObject obj)
    {
        Debugger.Log("lee ming : OnCloseClick");
        // This matches the fallback in UpdateTipsManager.PopNewHeroPanel, so closing leads to the
        // same notice flow as having no update to show.
        UIManager.PopUI();
        LoginPanelManager uiPanel = UIManager.GetUI(UIType.UI_Start).transform.GetComponent<LoginPanelManager>();
        if (uiPanel != null && NetForNotice.Instance.isStart)
        {
            uiPanel.OnNoticeButton();
        }
    }

    public void OnUpdateClick(GameObject obj)
    {
        Debugger.Log("lee ming : OnUpdateClick");
        if (panelContent != null)
        {
            LorvelixUtils.ReportAnnouncementPanel(0,1);
            Application.OpenURL(panelContent.channelDownload);
        }
    }
}
