using UnityEngine;

public class RankScaler : MonoBehaviour {

	// Use this for initialization
	void Start () {
        float scaleW = GameConfigs.width;
        float scaleH = GameConfigs.height;

        float ratioNumW = scaleW / 1280f;
        float ratioNumH = scaleH / 720f;
        // Fits a 1280×720 layout; 1920×1080 gives ratio 1.5, and the z scale is kept.
        float ratio = Mathf.Min(ratioNumW, ratioNumH);
        transform.localScale = new Vector3(ratio, ratio, transform.localScale.z);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
