/*
 * Scales the title by screen height over 720 but never past the fixed factor, and scales
 * UIButtonScale sizes to match.
 */
using UnityEngine;

public class UIStartTitleScaler : MonoBehaviour
{
	// Use this for initialization
    void Start() {
        float designScaleX = 1.64102563f;     //  实际缩放倍  1.6410256410四舍五入
         float width = GameConfigs.width;
        float height = GameConfigs.height;
        
        float designHeight = 720.0f;
        float scaleY = height / designHeight;

        // Height 1080 gives 1.5, below the cap; height 1440 gives 2, so the cap is used.
        float scale = Mathf.Min(designScaleX,scaleY);
        transform.localScale = Vector3.one*scale;
        
        UIButtonScale script = this.GetComponent<UIButtonScale>();
        if (script)
        {
            script.hover = script.hover * scale;
            script.pressed = script.pressed * scale;
        }
    }
	
	// Update is called once per frame
	void Update () {
	}
}
