using UnityEngine;

public class SkillScaler : MonoBehaviour {
    public int index;
    
	// Use this for initialization
	void Start () {
        float ratio = GameConfigs.width / 1280f * 1.3f;
        // Items are spaced 150 reference units apart; at width 1280, ratio is 1.3 and index 2
        // gives x = 390.
        float x = index * 150 * ratio;
        transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        transform.localScale = new Vector3(ratio, ratio, ratio);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnClick()
    {
        
    }
}
