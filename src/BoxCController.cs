/*
 * Turns off this object's box and sphere colliders BoxDisableTime seconds after Start, so contacts
 * register only during that first window.
 */
using UnityEngine;

public class BoxCController : MonoBehaviour
{
    public float BoxDisableTime = 0.5f;

    void Start()
    {
        Invoke("boxdisabled", BoxDisableTime);
    }

    void boxdisabled()
    {
        BoxCollider bCollider = GetComponent<BoxCollider>();
        if (bCollider != null)
        {
            bCollider.enabled = false;
        }
        SphereCollider sCollider = GetComponent<SphereCollider>();
        if (sCollider != null)
        {
            sCollider.enabled = false;
        }

    }

    void Update()
    {

    }
}
