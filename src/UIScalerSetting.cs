/*
 * Scales this object by screen height over 720, shifts it sideways to offset the growth of a
 * 650-wide container, and scales UIButtonScale sizes to match.
 */
using UnityEngine;

public class UIScalerSetting : MonoBehaviour {

    private float _container1Width = 650.0f;

	// Use this for initialization
	void Start () {
	    
        float height = GameConfigs.height;
        float width = GameConfigs.width;
	    float designHeight = 720.0f;
	    float scaleY = height / designHeight;

        transform.localScale = Vector3.one * scaleY;


        


        // At 1920 by 1080, scaleY is 1.5, so posX = 320 - 325 = -5; at 1280 by 720 it is 0.
        float posX = (width - 1280.0f)/2 - (_container1Width*scaleY - _container1Width );
        transform.localPosition = new Vector3(posX,0,0);


        UIButtonScale script = GetComponent<UIButtonScale>();
        if (script)
        {
            script.hover = script.hover * scaleY;
            script.pressed = script.pressed * scaleY;
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
