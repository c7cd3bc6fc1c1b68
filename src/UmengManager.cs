using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {

	bool isPause = false;
	void Start () {
		DontDestroyOnLoad (transform.gameObject);
		Analytics.onResume (Analytics.AppKey, Analytics.ChannelId);
	}
	
	/// <summary>
	/// OnApplicationPause reads the paused argument and reports a resume only after a real pause.
	/// </summary>
	void OnApplicationPause (bool paused) {
		if (paused){
			Analytics.onPause ();

		}else if (isPause){
			Analytics.onResume (Analytics.AppKey, Analytics.ChannelId);
		}
		isPause = paused;
	}
	void OnApplicationQuit () {
		Analytics.onKillProcess ();
		
	}
}
