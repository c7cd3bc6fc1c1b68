using UnityEngine;

/// <summary>
/// Scales uniformly from a 1136x640 reference using the smaller ratio, so the popup fits both ways.
/// For example, 1920x1080 gives min(1.69, 1.6875), which is 1.6875.
/// </summary>
public class TipsScaler : MonoBehaviour {

    // Use this for initialization
	void Start () {
        float a = GameConfigs.width;
        float b = GameConfigs.height;
        float scaleWidth = a / 1136.0f;
        float scaleHeight = b / 640.0f;
        float scaleMix = Mathf.Min(scaleWidth,scaleHeight);
        transform.localScale = Vector3.one * scaleMix;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
