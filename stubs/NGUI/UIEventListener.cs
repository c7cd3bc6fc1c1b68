// Stand-in for the NGUI kit: UIEventListener (per-object input delegates) and UICamera (input source; no rendering).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public VoidDelegate onDragOver;
    public VoidDelegate onDragOut;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }

    void OnClick() { onClick?.Invoke(gameObject); }
}

// The kit's input camera. Here it draws and raycasts nothing: Click (stand-in only) delivers a tap to an object.
public class UICamera : MonoBehaviour
{
    public static GameObject currentTouchObject;

    // A disabled button (its collider off) or an inactive object receives no touch.
    static bool Touchable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.mClickable) return false;
        return true;
    }

    public static bool Click(GameObject go)
    {
        if (!Touchable(go)) return false;
        GameObject prev = currentTouchObject;
        currentTouchObject = go;
        try { go.SendMessage("OnClick", null); }
        finally { currentTouchObject = prev; }
        return true;
    }
}
