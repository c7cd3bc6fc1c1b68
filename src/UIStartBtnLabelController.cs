/*
 * Moves a button's label with the button's press state. Start caches this object's UIButton and
 * the label's initial local position. Update then places the label at start plus offset while the
 * button is pressed and back at start when it is normal or disabled.
 */
using UnityEngine;

public class UIStartBtnLabelController : MonoBehaviour {
    //此脚本控制字体同步按钮效果
    private UIButtonColor.State _btnState;
    private UIButton _btn;
    public GameObject obj;//按钮里的字体
    public Vector3 offset = new Vector3(0, -6, 0);
    private Vector3 startPos;

	// Use this for initialization
	void Start () {
        _btn = this.gameObject.GetComponent<UIButton>();
        startPos = obj.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {

        if (_btn && obj)
        {
            switch (_btn.state)
            {
                case UIButtonColor.State.Pressed:
                    obj.transform.localPosition = startPos + offset;
                    break;
                // Hover leaves the label where it is, so going from pressed straight to hover
                // keeps it shifted until the state becomes normal or disabled.
                case UIButtonColor.State.Hover:
                    break;
                case UIButtonColor.State.Normal:
                case UIButtonColor.State.Disabled:
                    obj.transform.localPosition = startPos;
                    break;
            }
        }

        
	}
}
