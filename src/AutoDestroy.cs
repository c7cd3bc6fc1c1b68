using UnityEngine;

/// <summary>
/// Destroys its object destroyTime seconds after Start. With fadeOut the object fades to
/// transparent over the last fadeTime seconds first.
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    public float destroyTime = 3f;
    public bool fadeOut = true;
    private const float fadeTime = 0.5f;

    // Read in Start, so callers may set the fields right after AddComponent.
    void Start()
    {
        if (fadeOut)
        {
            Invoke("fade", Mathf.Max(0f, destroyTime - fadeTime));
        }
        Invoke("des", destroyTime);
    }

    private void fade()
    {
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.from = 1f;
        ta.to = 0f;
        ta.delay = 0;
        ta.duration = Mathf.Min(fadeTime, destroyTime);
        ta.PlayForward();
    }

    private void des()
    {
        Destroy(gameObject);
    }
}
