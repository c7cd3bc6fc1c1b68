using UnityEngine;

public class PanelScaler : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Scales against a 1280-wide reference, enlarged 1.3 times; width 1920 gives 1.5 × 1.3 =
        // 1.95.
        transform.localScale = transform.localScale * (float)(GameConfigs.width / 1280f)* 1.3f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
