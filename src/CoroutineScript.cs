/*
 * Starts coroutines on its own GameObject; DestroyCoroutine destroys that whole GameObject, which
 * stops them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CoroutineScript : MonoBehaviour
{
    public Coroutine CreateCoroutine(IEnumerator routine)
    {
        return StartCoroutine(routine);
    }

    public void DestroyCoroutine()
    {
        GameObject.Destroy(gameObject);
    }
}
