using UnityEngine;

/// <summary>
/// Debug toggle that shows or hides the skill-test input and flips its own label to match.
/// </summary>
public class UITestMissButton : MonoBehaviour {
	[SerializeField]
	UIButton button;
	[SerializeField]
	UILabel label;
	[SerializeField]
	GameObject input;

	// Use this for initialization
	void Start () {
		if(!Debugger.ifShowSkill)
		{
			gameObject.SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	}


	public void buttoncallback()
	{
		// The label names the action the next press will take, not the current state.
		if (input.activeSelf)
		{
			input.SetActive(false);
			label.text = "显示";
		}
		else
		{
			input.SetActive(true);
			label.text = "隐藏";
		}
	}
}
