using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {

	bool isPause = true;
	void Start () {
		DontDestroyOnLoad (transform.gameObject);
		Analytics.onResume (Analytics.AppKey, Analytics.ChannelId);
	}
	
	/// <summary>
	/// OnApplicationPause alternates pause and resume on each call and never reads the paused
	/// argument, so it assumes calls always come in strict pairs.
	/// </summary>
	void OnApplicationPause () {
		if (isPause){
			Analytics.onPause ();

		}else{
			Analytics.onResume (Analytics.AppKey, Analytics.ChannelId);
		}
		isPause = !isPause;
	}
	void OnApplicationQuit () {
		Analytics.onKillProcess ();
		
	}
}
