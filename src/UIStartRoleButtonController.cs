/*
 * Scales this button by min(width/1280, height/720) and multiplies its UIButtonScale hover and
 * pressed values by the same factor; its position is left unchanged.
 */
using UnityEngine;

/*角色按钮ui缩放
 * 
 */
public class UIStartRoleButtonController : MonoBehaviour {

    void Start()
    {
        //规范比例缩放
        float _scaleW = (float)GameConfigs.width / 1280.0f;
        float _scaleH = (float)GameConfigs.height / 720.0f;
        // On 2340×1080 the ratios are 1.83 and 1.5, and the smaller one, 1.5, is applied to all
        // three axes.
        float _scale = Mathf.Min(_scaleW, _scaleH);
        transform.localScale = Vector3.one * _scale;

         //按钮的缩放
        UIButtonScale _customButtonScale = this.GetComponent<UIButtonScale>();
        if (_customButtonScale)
        {
            _customButtonScale.hover = (_customButtonScale.hover * _scale);
            _customButtonScale.pressed = (_customButtonScale.pressed * _scale);
        }

    }

	// Update is called once per frame
	void Update () 
    {
	
	}
}
