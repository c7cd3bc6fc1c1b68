/*
 * On start, scales the object uniformly by the smaller of width/1280 and height/720; for example,
 * 1920x1080 gives 1.5. It then places the object at the top edge, 63 scaled units right of the
 * left edge, at z 1.
 */
using UnityEngine;

public class Team5V5KilledNum : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        float scaleW = GameConfigs.width;
        float scaleH = GameConfigs.height;

        float ratioNumW = scaleW / 1280f;
        float ratioNumH = scaleH / 720f;
        float ratio = Mathf.Min(ratioNumW, ratioNumH);
        transform.localScale = Vector3.one * ratio;
        transform.localPosition = new Vector3(-GameConfigs.width / 2f + 63 * ratio, GameConfigs.height / 2f, 1);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
