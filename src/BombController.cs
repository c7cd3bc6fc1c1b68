/*
 * Forwards trigger contacts from a child collider to the ArrowController on its parent or
 * grandparent, and passes bomb animation callbacks up the same way.
 */
using UnityEngine;

public class BombController : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        // A child named bomb passes on only wall contacts and ignores every other contact.
        if (transform.name == "bomb")
        {
            if (other.CompareTag(SceneTag.str_Wall) || other.CompareTag(SceneTag.str_Walls))
            {
                if (transform.parent.GetComponent<ArrowController>())
                {
                    transform.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
                }
            }
            return;
        }

        // Other children try the parent's ArrowController first, then the grandparent's.
        if (transform.parent.GetComponent<ArrowController>())
        {
            transform.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
        }
        else if (transform.parent.parent.GetComponent<ArrowController>())
        {
            transform.parent.parent.GetComponent<ArrowController>().OnTriggerEnter(other);
        }
    }

    void Start()
    {

    }

    public void onBombCallBack()
    {

    }
    public void onBombCircleCallBack()
    {
        // The circle callback expects the ArrowController on the parent; the cross callback
        // expects it on the grandparent.
        transform.parent.GetComponent<ArrowController>().onBombCircleCallBack();
    }
    public void onBombCrossCallBack()
    {
        transform.parent.parent.GetComponent<ArrowController>().onBombCrossCallBack();
    }
}
