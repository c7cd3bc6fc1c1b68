using UnityEngine;

/// <summary>
/// Destroys this warning when eEventUIWarningEnd is dispatched.
/// </summary>
public class UIWarningController : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    EventDispatcher.instance.AddEventListener( EventNameList.eEventUIWarningEnd , onCallBack);
	}

    private void onCallBack(object data)
    {
        GameObject.Destroy(this.gameObject);
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Removing the listener here keeps the dispatcher from calling back into a destroyed object.
    /// </summary>
    void OnDestroy()
    {
		EventDispatcher.instance.RemoveEventListener (EventNameList.eEventUIWarningEnd , onCallBack);
    }
}
