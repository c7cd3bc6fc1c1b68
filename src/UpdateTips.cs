/*
 * Update prompt panel. On Start it wires the confirm and cancel buttons and fills its four labels
 * from LanguageManager text ids. Confirm opens GameLogic.UpdateUrl through Application.OpenURL,
 * and cancel pops the top of UIManager's stack.
 */
using UnityEngine;

public class UpdateTips : MonoBehaviour
{
    public UILabel Label_Title;
    public UILabel Label_Content;
    public UILabel Label_Cancel;
    public UILabel Label_Confirm;
    public UIButton Button_Confirm;
    public UIButton Button_Cancel;

    private void Start()
    {
        UIEventListener.Get(Button_Confirm.gameObject).onClick = _onConformBtnClicked;
        UIEventListener.Get(Button_Cancel.gameObject).onClick = _onCancelBtnClicked;
        _initLanguage();
    }

    private void _initLanguage()
    {
        Label_Title.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("update_title");
        Label_Content.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("update_content");
        Label_Cancel.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("update_no");
        Label_Confirm.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("update_yes");
    }
    
  
    void Update()
    {

    }

    void _onConformBtnClicked(GameObject obj)
    {
        Application.OpenURL(GameLogic.UpdateUrl);
    }

    void _onCancelBtnClicked(GameObject obj)
    {
        // Pops whatever is on top of the UI stack, which closes this panel only while it is on
        // top.
        UIManager.PopUI();
    }
}
