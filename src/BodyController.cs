/*
 * Exposes four inspector-assigned GameObject references and an empty Hitted method.
 */
using UnityEngine;

public class BodyController : MonoBehaviour
{

    public GameObject HeadMask;
    public GameObject HandMask;
    public GameObject EffectMask;
    public GameObject TrailMask;

    public void Hitted()
    {
    }
}
