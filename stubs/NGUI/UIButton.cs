// Stand-in for the NGUI kit: buttons (UIButtonColor, UIButton, UIButtonScale); a tap reaches them through UICamera.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;
    protected State mState = State.Normal;

    public virtual State state { get { return mState; } set { SetState(value); } }

    /// <summary>
    /// This stub only records the state, unlike NGUI's UIButtonColor, which also tweens the
    /// target's color toward the color set for that state.
    /// </summary>
    protected virtual void SetState(State s) { mState = s; }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    // Stands for the button's collider: off, the object gets no touch at all.
    [SerializeField] internal bool mClickable = true;
    [SerializeField] string mNormalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    public bool isEnabled
    {
        get { return enabled && mClickable; }
        set
        {
            mClickable = value;
            SetState(value ? State.Normal : State.Disabled);
        }
    }

    UISprite Sprite => (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();

    public string normalSprite
    {
        get
        {
            if (mNormalSprite == null) { UISprite sp = Sprite; mNormalSprite = sp != null ? sp.spriteName : ""; }
            return mNormalSprite;
        }
        set
        {
            string old = normalSprite;
            mNormalSprite = value;
            UISprite sp = Sprite;
            if (sp != null && (mState == State.Normal || sp.spriteName == old)) sp.spriteName = value;
        }
    }

    protected override void SetState(State s)
    {
        string before = normalSprite;
        base.SetState(s);
        UISprite sp = Sprite;
        if (sp == null) return;
        string name = s == State.Hover ? hoverSprite : s == State.Pressed ? pressedSprite : s == State.Disabled ? disabledSprite : null;
        sp.spriteName = string.IsNullOrEmpty(name) ? before : name;
    }

    void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

/// <summary>
/// Holds the scales only, unlike NGUI's UIButtonScale, which tweens the target to them on hover and
/// press.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
}
