/*
 * Scales this element uniformly so a 1280 by 720 layout fits the screen, and scales any
 * UIButtonScale hover and press sizes by the same factor.
 */
using UnityEngine;

public class UIScaler : MonoBehaviour
{
	// Use this for initialization
    void Start() {
        float width = GameConfigs.width;
        float height = GameConfigs.height;
        
        float designWidth = 1280.0f;
        float designHeight = 720.0f;
        float scaleX = width/designWidth;
        float scaleY = height/designHeight;

        // At 2340 by 1080, scaleX is about 1.83 and scaleY is 1.5, so 1.5 is used and the layout
        // fits the height.
        float scale = Mathf.Min(scaleX,scaleY);
        transform.localScale = Vector3.one*scale;
        
        UIButtonScale script = this.GetComponent<UIButtonScale>();
        if (script)
        {
            script.hover = script.hover*scale;
            script.pressed = script.pressed*scale;
        }
    }
	
	// Update is called once per frame
	void Update () {
	}
}
