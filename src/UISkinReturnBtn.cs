using UnityEngine;

/*
 * 皮肤返回按钮ui
 */
public class UISkinReturnBtn : MonoBehaviour {

    void Start()
    {
        // _scale is computed but not applied here, since the button is reset to its original size.
        float _scaleW = (float)GameConfigs.width / 1280.0f;
        float _scaleH = (float)GameConfigs.height / 720.0f;
        float _scale = Mathf.Min(_scaleW, _scaleH);

        //规范原大小ui缩放
        transform.localScale = Vector3.one;

    }

    // Update is called once per frame
    void Update () {
	
	}
}
