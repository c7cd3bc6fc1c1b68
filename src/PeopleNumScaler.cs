/*
 * On start, scales the object uniformly by the smaller of width/1136 and height/640; for example,
 * a 2272x960 screen gives min(2, 1.5) = 1.5. It then pins the object at the top-left, 60 scaled
 * units in from the left edge and ratio units below the top edge.
 */
using UnityEngine;

public class PeopleNumScaler : MonoBehaviour {

	// Use this for initialization
	void Start () {
        float scaleW = GameConfigs.width;
        float scaleH = GameConfigs.height;

        float ratioNumW = scaleW / 1136f;
        float ratioNumH = scaleH / 640f;
        float ratio = Mathf.Min(ratioNumW, ratioNumH);
        transform.localScale = new Vector3(ratio, ratio, transform.localScale.z);

        transform.localPosition = new UnityEngine.Vector3(-scaleW / 2 + 60 * ratio, scaleH / 2 - ratio, transform.localPosition.z);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
