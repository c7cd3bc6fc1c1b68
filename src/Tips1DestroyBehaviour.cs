/*
 * A floating tip that fades out one second after it appears and then removes itself. Start
 * launches NormalBehaviour, which calls OnFadeOut; the fade tween's finish runs OnFinish, which
 * unregisters the tip from TipsManager and destroys its object. OnUpdatePos turns on an upward
 * drift in Update, and if it is set before the fade begins, the fade also uses a slower early
 * curve.
 */
using UnityEngine;
using System.Collections;

public class Tips1DestroyBehaviour : MonoBehaviour
{
    private TweenAlpha tweenAlpha;
    private bool isFaded = false;
    private bool canMove = false;

    private Vector3 startPos;

    private Transform mTransform;

	// Use this for initialization
    private void Start () {

	    startPos = transform.localPosition;

	    mTransform = transform;

        StartCoroutine(NormalBehaviour());

    }

    public void OnFadeOut()
    {
        if (!isFaded)
        {
            isFaded = true;
            tweenAlpha = gameObject.AddComponent<TweenAlpha>();
            tweenAlpha.from = 1.0f;
            tweenAlpha.to = 0.0f;
            tweenAlpha.delay = 0.0f;
            tweenAlpha.duration = 1.0f;
            // With drift on, the curve reaches only 0.2 at a fifth and 0.3 at half of the second,
            // so the tip stays mostly visible while it rises.
            if (canMove)
            {
                tweenAlpha.animationCurve = AnimationCurve.EaseInOut(0.0f, 0.0f, 1f, 1f);
                tweenAlpha.animationCurve.AddKey(0.2f, 0.2f);
                tweenAlpha.animationCurve.AddKey(0.5f, 0.3f);
            }
            tweenAlpha.PlayForward();
            EventDelegate.Add(tweenAlpha.onFinished, OnFinish);
        }
        else
        {
            // A repeated call does not restart the fade; it only schedules OnFinish again one
            // second later.
            Invoke("OnFinish",1.0f);
        }
    }

    private void OnFinish()
    {
        Singleton<TipsManager>.Instance.Remove(this);
        Destroy(gameObject);
    }

	// Update is called once per frame
	void Update ()
	{
	    if (canMove)
	    {
	        // Rises at 80 units per second until it is 40 above its start position, then at half
	        // that speed.
	        if(mTransform.localPosition.y <= startPos.y + 40.0f)
            {
                transform.localPosition += Vector3.up * Time.deltaTime * 80.0f;
            }
            else
            {
                transform.localPosition += Vector3.up * Time.deltaTime * 40.0f;
            }
	    }
	}
    IEnumerator NormalBehaviour()
    {
        yield return new WaitForSeconds(1.0f);
        OnFadeOut();
    }

    public void OnUpdatePos()
    {
        canMove = true;
    }
}
