using UnityEngine;

public class GuideController : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Turns the "pp" skin attached by GameValues to face the other way, 180 degrees about y.
        Transform m_skin = transform.Find("pp");
        if(m_skin)
            m_skin.localRotation = Quaternion.Euler(0, 180, 0);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
