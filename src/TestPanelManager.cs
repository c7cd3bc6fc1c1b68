using UnityEngine;

/// <summary>
/// Minimal debug panel that shows one log string and can close itself.
/// </summary>
public class TestPanelManager : MonoBehaviour {

    public UILabel label;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnCloseButton()
    {
        Destroy(gameObject);
    }

    public void Log(string log)
    {
        // Each call replaces the previous text instead of appending to it.
        label.text = log;
    }

}
