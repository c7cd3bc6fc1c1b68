/*
 * Adds a pooled shadow under an obstacle when it starts and gives every child sprite the
 * obstacle's tag.
 */
using UnityEngine;
public class ObstacleAdder : MonoBehaviour
{
	private float scaleX;
	private float scaleY;

	void Start()
	{
		scaleX = this.transform.localScale.x;
		scaleY = this.transform.localScale.y;
        GameObject yinObj = ObjectPool.Instance.GetObjectByName("prefab/Obstacle/yinying");
        yinObj.transform.parent = transform;
		yinObj.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
		// A local y of 2/scaleY cancels the obstacle's own y scale, so scaleY 4 gives 0.5 and the
		// shadow keeps height 2 in the obstacle's parent space.
		yinObj.transform.localScale = new Vector3(5,2/scaleY,1);
        if (scaleX > scaleY)
        {
        	yinObj.transform.localPosition = new Vector3(0,-0.7f,-0.1f);
		}else
		{
			 yinObj.transform.localPosition = new Vector3(0,-0.52f,-0.05f);
		}

		//change the tag 

		SpriteRenderer[] srList = transform.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < srList.Length; i++)
		{
			srList[i].transform.tag = transform.tag;
		}
	}

	void Update()
	{
	}

}
