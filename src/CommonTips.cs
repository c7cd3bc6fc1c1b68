/*
 * Shows a tip dialog with one centered button or a left and right pair, and reports which button
 * was pressed. Start wires all three buttons to click handlers; SetTips fills the text, shows the
 * needed buttons and stores the callback those handlers invoke.
 */
using UnityEngine;

public class CommonTips : MonoBehaviour {
	public delegate void ClickEventHandler(TpisClickType clickType);
	/// <summary>
	/// Set by SetTips; each click handler passes its TpisClickType here and does nothing while this
	/// is null.
	/// </summary>
	public ClickEventHandler clickEventHandler = null;
	public UILabel tipsLable;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject centerButton;

	TipsType mTipsType = TipsType.SINGLE_BUTTON;

	void Start () {
		initTips ();
	}

	void Update () {}

	public void SetDoubleButtonText(string leftlText, string rightText) {
		// Both buttons need children named as below, or the lookup fails with an exception.
		UILabel conLable = rightButton.transform.FindChild("Label_Confirm").GetComponent<UILabel>();
		conLable.text = rightText;

		UILabel cancelLable = leftButton.transform.FindChild("Label_Cancel").GetComponent<UILabel>();
		cancelLable.text = leftlText;
	}

	public void SetSingleButtonText(string centerText){
		UILabel conLable = centerButton.transform.FindChild("Label_Confirm").GetComponent<UILabel>();
		conLable.text = centerText;
	}

	/// <summary>
	/// Only activates buttons and hides none, so any button shown earlier stays visible. The new
	/// handler replaces the previous one.
	/// </summary>
	public void SetTips(TipsType type, string text, ClickEventHandler clickEvent){
		mTipsType = type;
		tipsLable.text = text;
		if (type == TipsType.SINGLE_BUTTON) {
			centerButton.SetActive(true);
		}else if (type == TipsType.DOUBLE_BUTTON) {
			rightButton.SetActive(true);
			leftButton.SetActive(true);
		}
		clickEventHandler = clickEvent;
	}

	void initTips(){
		// Assigning onClick rather than adding keeps one handler per button.
		UIEventListener.Get(leftButton.gameObject).onClick = OnLeftButton;
		UIEventListener.Get(rightButton.gameObject).onClick = OnRightButton;
		UIEventListener.Get(centerButton.gameObject).onClick = OnCenterButton;
	}


	public void OnRightButton(GameObject obj){
		if (clickEventHandler != null) {
			clickEventHandler(TpisClickType.RIGHT_BUTTON);
		}
	}

	public void OnCenterButton(GameObject obj){
		if (clickEventHandler != null) {
			clickEventHandler(TpisClickType.CENTER_BUTTON);
		}
	}

	public void OnLeftButton(GameObject obj){
		if (clickEventHandler != null) {
			clickEventHandler(TpisClickType.LEFT_BUTTON);
		}
	}
}
