// Stand-in for the NGUI kit: layout and scrolling parts (UIGrid, UIScrollView, UIDragScrollView, UISpriteAnimation, UIPlayTween).
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    public int GetIndex(Transform trans) => GetChildList().IndexOf(trans);

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // Lays the children out cell by cell: along x (Horizontal) or down y (Vertical), maxPerLine to a line.
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            int x = arrangement == Arrangement.Horizontal ? along : across;
            int y = arrangement == Arrangement.Horizontal ? across : along;
            Vector3 p = list[i].localPosition;
            list[i].localPosition = new Vector3(cellWidth * x, y == 0 ? 0f : -cellHeight * y, p.z);
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    bool mStarted;
    Vector3 mStartPos;
    Vector2 mStartClip;

    void Remember()
    {
        if (mStarted) return;
        mStarted = true;
        mStartPos = transform.localPosition;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null) mStartClip = p.clipOffset;
    }

    void Awake() { Remember(); }

    // Back to the start of the content: the view's own position and its panel's clip offset as they began.
    public void ResetPosition()
    {
        Remember();
        transform.localPosition = mStartPos;
        UIPanel p = GetComponent<UIPanel>();
        if (p != null) p.clipOffset = mStartClip;
    }

    // No content bounds without drawing: nothing to move.
    public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;
    public bool snap = true;

    public void Play() { enabled = true; }
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public bool includeChildren;
    public int tweenGroup;

    // Plays the target's tweens of this group.
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        foreach (UITweener tw in tweens)
            if (tw.tweenGroup == tweenGroup) tw.Play(forward);
    }

    void OnClick() { if (enabled) Play(true); }
}
