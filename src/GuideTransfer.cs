/*
 * Acts as the guide's exit trigger: while the guide is at StepSecond, the first collider entering
 * it is destroyed and shootOver is called, once per instance.
 */
using UnityEngine;

/* 测试场景传送门 */
public class GuideTransfer : MonoBehaviour 
{
	private bool isOver;
	
	void Start ()
	{

	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.transform == null)
		{
			return;
		}

		if (Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepSecond)
		{
			if(!isOver)
			{	
				Destroy(other.gameObject);
				Singleton<GuideManager>.Instance.shootOver();
				isOver = true;
			}
			return;
		}
	}
}
