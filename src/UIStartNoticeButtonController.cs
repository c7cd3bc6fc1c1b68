/*
 * Scales this button by min(width/1280, height/720), multiplies its UIButtonScale hover and
 * pressed values by the same factor, and places it in the top-right corner, measured from the
 * centre.
 */
using UnityEngine;

/*
 * 公告按钮ui挪动
 */
public class UIStartNoticeButtonController : MonoBehaviour {
    void Start()
    {
        //规范比例缩放
        float _scaleW = (float)GameConfigs.width / 1280.0f;
        float _scaleH = (float)GameConfigs.height / 720.0f;
        // At 1920×1080 the scale is 1.5, giving x = 960 - 75 = 885 and y = 540 - 84 = 456.
        float _scale = Mathf.Min(_scaleW, _scaleH);
        transform.localScale = Vector3.one * _scale;

         //按钮的缩放
        UIButtonScale _customButtonScale = this.GetComponent<UIButtonScale>();
        if (_customButtonScale)
        {
            _customButtonScale.hover = (_customButtonScale.hover * _scale);
            _customButtonScale.pressed = (_customButtonScale.pressed * _scale);
        }

        //需要移动的位置
        this.transform.localPosition = new Vector3(((float)GameConfigs.width / 2) - 50 * _scale, (float)GameConfigs.height / 2 - 56 * _scale, 1.0f);

    }

    // Update is called once per frame
    void Update()
    {

    }
}
