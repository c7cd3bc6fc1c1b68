/*
 * Scales the object evenly to fit a 1136×640 layout using the smaller axis ratio and places it
 * near the top-right, keeping z. For example, 2272×1280 gives scale 2 at (1056, 300).
 */
using UnityEngine;

public class ExitButtonScaler : MonoBehaviour {
	void Start () {
        float width=GameConfigs.width;
        float height=GameConfigs.height;
        float scaleX=width/1136f;
        float scaleY=height/640f;
        float scale=Mathf.Min(scaleX,scaleY);
        transform.localScale=new Vector3(scale,scale,transform.localScale.z);
        transform.localPosition=new Vector3(width/2-40*scale,height/2-170*scale,transform.localPosition.z);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
