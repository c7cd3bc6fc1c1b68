/*
 * Throttles clicks: IsCanClick returns true at most once per two seconds of frame time and
 * restarts the wait on each success.
 */
using UnityEngine;
 
public class MateItemUI : MonoBehaviour
{
    float passingTime = 2.0f;

    void Start()
    {
    }

    void Update()
    {
        passingTime += Time.deltaTime;
    }

    public bool IsCanClick()
    {
        if (passingTime > 2.0f)
        {
            passingTime = 0.0f;
            return true;
        }
        else
        {
            return false;
        }
    }
}
