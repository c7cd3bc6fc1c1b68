/*
 * Scales the object by GameConfigs.height / 500, e.g. 1000 gives 2.
 */
using UnityEngine;

public class LabelScaler : MonoBehaviour
{
    void Start()
    {
        float height = GameConfigs.height;
        transform.localScale = Vector3.one * height / 500;
    }

    void Update()
    {
    }
}
