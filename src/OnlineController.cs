/*
 * Toggle that starts from the saved online flag. On click it copies its value into
 * GameValues.OnNet and saves it, but only when the value changed.
 */
using UnityEngine;

public class OnlineController : MonoBehaviour
{


	private UIToggle m_UIToggle = null;
	// Use this for initialization
	void Start ()
	{
		m_UIToggle = this.GetComponent<UIToggle>();
		m_UIToggle.startsActive = Singleton<NativeDataManager>.Instance.getOnline();
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void onClick()
	{
		if (Singleton<GameValues>.Instance.OnNet == m_UIToggle.value)
		{
			return ;
		}

		Singleton<GameValues>.Instance.OnNet = m_UIToggle.value;
		Singleton<NativeDataManager>.Instance.setOnline(Singleton<GameValues>.Instance.OnNet);

	}
}
