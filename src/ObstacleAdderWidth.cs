/*
 * Adds a pooled shadow with local scale 5 by 5 under an obstacle when it starts, offset according
 * to its shape.
 */
using UnityEngine;
public class ObstacleAdderWidth : MonoBehaviour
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
		if (scaleX > scaleY)
        {
			yinObj.transform.localScale = new Vector3(5,5,1);
        			yinObj.transform.localPosition = new Vector3(0,-0.7f,0);
		}else
		{
			float yinYOffsetY = -0.07f;
			float det =  (scaleY/3);
			// Dividing by scaleY/3 keeps the offset times scaleY at -0.21, so scaleY 6 gives a
			// local -0.035.
			yinYOffsetY /= det;
			
			yinObj.transform.localScale = new Vector3(5,5,1);

			yinObj.transform.localPosition = new Vector3(0,yinYOffsetY,0);
		}
	}

	void Update()
	{
	}

}
