/*
 * Scales the bar by the smaller of width/1136 and height/640 and pins it near the top. At 1136x640
 * it sits at y = 320 - 18 - 5 = 297.
 */
using UnityEngine;

public class ExpScaler : MonoBehaviour
{
  private void Start()
  {
    float num = (float)GameConfigs.width;
    float num2 = (float)GameConfigs.height;
    float num3 = num / 1136f;
    float num4 = num2 / 640f;
    float num5 = Mathf.Min(num3, num4);
    base.transform.localScale = new Vector3(num5, num5, base.transform.localScale.z);
    base.transform.localPosition = new Vector3(0f, num2 / 2f - 18f * num5 - 5f, base.transform.localPosition.z);
  }

  private void Update()
  {
  }
}
