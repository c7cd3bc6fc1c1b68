/*
 * Offline-notice popup. Start looks up its content label, confirm label and confirm button by path
 * under "bg", replacing any inspector values. It then fills the labels with localized text, and
 * pressing confirm pops the top UI.
 */
using UnityEngine;

public class NetBadTips : MonoBehaviour
{
	public UILabel Label_Content;
	public UILabel Label_Confirm;
	public UIButton Button_Confirm;
	
	// Use this for initialization
	void Start ()
	{
		// These paths must match the prefab hierarchy, because Find returns null for a missing
		// child.
		Label_Content = gameObject.transform.Find("bg/Label_offline").GetComponent<UILabel>();
		//确认按钮
		Label_Confirm = gameObject.transform.Find ("bg/ok/Label_Confirm").GetComponent<UILabel>();
		Button_Confirm = gameObject.transform.Find ("bg/ok").GetComponent<UIButton>();
		
		UIEventListener.Get(Button_Confirm.gameObject).onClick = _onConformBtnClicked;
		
		_initLanguage();
	}
	
	
	void _initLanguage()
	{
		Label_Content.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("netbad_content");
		Label_Confirm.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_confirm");
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void _onConformBtnClicked(GameObject obj)
	{
		UIManager.PopUI();
	}
}
