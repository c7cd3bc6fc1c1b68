// Stand-in for the NGUI kit: UIEventListener (per-object input delegates) and UICamera (input source; no rendering).
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public object parameter;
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
    void OnPress(bool isPressed) { onPress?.Invoke(gameObject, isPressed); }
    void OnDragOver(GameObject draggedObject) { onDragOver?.Invoke(gameObject); }
    void OnDragOut(GameObject draggedObject) { onDragOut?.Invoke(gameObject); }
}

// The kit's input camera. Here it draws and raycasts nothing: Click/Press/DragOver/DragOut (stand-in only)
// deliver a touch to an object the way a tap on it would.
public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;
    public static GameObject currentTouchObject;

    // A disabled button (its collider off) or an inactive object receives no touch.
    static bool Touchable(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.mClickable) return false;
        return true;
    }

    static bool Send(GameObject go, string message, object arg)
    {
        if (!Touchable(go)) return false;
        GameObject prev = currentTouchObject;
        currentTouchObject = go;
        try { go.SendMessage(message, arg); }
        finally { currentTouchObject = prev; }
        return true;
    }

    public static bool Click(GameObject go) => Send(go, "OnClick", null);
    public static bool Press(GameObject go, bool pressed) => Send(go, "OnPress", pressed);
    public static bool DragOver(GameObject go, GameObject dragged = null) => Send(go, "OnDragOver", dragged);
    public static bool DragOut(GameObject go, GameObject dragged = null) => Send(go, "OnDragOut", dragged);

    // Press, release and click, as a full tap does.
    public static bool Tap(GameObject go)
    {
        if (!Press(go, true)) return false;
        Press(go, false);
        return Click(go);
    }
}
