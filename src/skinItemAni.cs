/*
 * Flips a skin card in two tween halves. Clicking the card or either info child starts a
 * TweenScale that squeezes x from 1 to 0. When it finishes, TurnAniCallBack swaps the front and
 * back children, moves the name label and tweens x back from 0 to 1. It clears the finish callback
 * first, so the second half does not flip the card again.
 */
using UnityEngine;

public class skinItemAni : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
        GameObject obj1 = transform.FindChild("front").FindChild("info").gameObject;
        GameObject obj2 = transform.FindChild("front").FindChild("info_christmas").gameObject;
        UIEventListener.Get(gameObject).onClick = TurnItemButtonCallBack;
        UIEventListener.Get(obj1).onClick = TurnItemButtonCallBack;
        UIEventListener.Get(obj2).onClick = TurnItemButtonCallBack1;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void TurnItemButtonCallBack(GameObject obj)
    {
        // A click during a flip is ignored: x below 1 with y above 0 means a tween is running.
        if (transform.localScale.x < 1.0f && transform.localScale.y > 0.0f)
        {
            return;
        }
        // A click on the card itself flips it only while the back is showing; the info button
        // flips it from the front too.
        if(obj.name != "info")
        {
            bool isFront = transform.FindChild("front").gameObject.activeSelf;
            if (isFront)
            {
                return;
            }
        }
        TweenScale ts = transform.GetComponent<TweenScale>();
        ts.enabled = true;
        ts.from = new Vector3(1, 1, 1);
        ts.to = new Vector3(0, 1, 1);
        // Replaces any earlier finish callback, so one flip triggers one swap.
        ts.SetOnFinished(TurnAniCallBack);
        ts.ResetToBeginning();
    }
    public void TurnItemButtonCallBack1(GameObject obj)
    {
        if (transform.localScale.x < 1.0f && transform.localScale.y > 0.0f)
        {
            return;
        }
        // Same rule for the second info child.
        if (obj.name != "info_christmas")
        {
            bool isFront = transform.FindChild("front").gameObject.activeSelf;
            if (isFront)
            {
                return;
            }
        }
        TweenScale ts = transform.GetComponent<TweenScale>();
        ts.enabled = true;
        ts.from = new Vector3(1, 1, 1);
        ts.to = new Vector3(0, 1, 1);
        ts.SetOnFinished(TurnAniCallBack);
        ts.ResetToBeginning();
    }
    public void TurnAniCallBack()
    {
        // Returns if the scale is already back at 1.
        if (transform.localScale.x >= 1.0f)
        {
            return;
        }
        TweenScale ts = transform.GetComponent<TweenScale>();
        ts.from = new Vector3(0, 1, 1);
        ts.to = new Vector3(1, 1, 1);
        ts.enabled = true;
        ts.onFinished.Clear();
        ts.ResetToBeginning();
        bool isFront = transform.FindChild("front").gameObject.activeSelf;
        Transform name = transform.FindChild("name");
        // The name sits at x 0 once the back is shown and at -25 once the front is shown.
        name.localPosition = new Vector3(isFront ? 0 : -25, name.localPosition.y, name.localPosition.z);
        transform.FindChild("front").gameObject.SetActive(!isFront);
        transform.FindChild("back").gameObject.SetActive(isFront);
    }
}
