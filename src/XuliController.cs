using UnityEngine;
using UnityEngine.UI;

public class XuliController : MonoBehaviour {
	
	private xuliover callback;
	public Animator ani;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setCallBackAndTime (xuliover _callback, float _time)
	{
		callback = _callback;
		// Anything taking 0.583 s at speed 1 now takes _time seconds; e.g. _time 1.166 gives speed
		// 0.5.
		ani.speed = 0.583f / _time;
	}
	
	public void xuliOver ()
	{
		if (callback != null)
		{
			callback();
		}
	}
	
	public delegate void xuliover ();
}
