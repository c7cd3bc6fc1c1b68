// Stand-in for the NGUI kit: value controls (UIToggle, UISlider, UIInput, UIPopupList) that run their change lists.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    static readonly List<UIToggle> sList = new List<UIToggle>();

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool mValue, mApplied;

    // Until the first frame has passed, the toggle shows startsActive (scripts may still set it in their Start).
    public bool value
    {
        get { return mApplied ? mValue : startsActive; }
        set { Set(value, true); }
    }

    void OnEnable() { if (!sList.Contains(this)) sList.Add(this); }
    void OnDisable() { sList.Remove(this); }
    void Update() { if (!mApplied) Set(startsActive, false); }

    void OnClick()
    {
        if (!enabled) return;
        Set(group == 0 || optionCanBeNone ? !value : true, true);
    }

    void Set(bool state, bool notify)
    {
        bool old = value;
        mApplied = true;
        mValue = state;
        if (old == state) return;
        if (state && group != 0)
            foreach (UIToggle t in sList.ToArray())
                if (t != this && t.group == group && t.value) t.Set(false, notify);
        if (!notify || current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public string defaultText = "";
    public int characterLimit;
    [SerializeField] string mValue = "";
    bool mSelected;

    /// <summary>
    /// Setting this only stores the flag here, unlike NGUI, where it also selects or deselects the
    /// input through UICamera.
    /// </summary>
    public bool isSelected { get { return mSelected; } set { mSelected = value; } }

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) return;
            mValue = v;
            Run(onChange);
        }
    }

    void Run(List<EventDelegate> list)
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = null; }
    }
}

/// <summary>
/// With no OnClick here a tap opens no list, unlike NGUI's UIPopupList, which shows its items on
/// click and sets value from the one chosen.
/// </summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (value == mSelectedItem) return;
            mSelectedItem = value;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }

    void Start()
    {
        if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
    }
}
