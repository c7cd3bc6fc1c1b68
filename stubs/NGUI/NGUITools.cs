// Stand-in for the NGUI kit: NGUITools, helpers for adding, activating and destroying UI objects.
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject("GameObject");
        Attach(parent, go);
        return go;
    }

    // Instantiates the prefab and puts it under the parent with a reset local transform.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static T AddWidget<T>(GameObject go, int depth) where T : UIWidget
    {
        GameObject child = AddChild(go);
        child.name = typeof(T).Name;
        T w = child.AddComponent<T>();
        w.depth = depth;
        return w;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        if (go == null) return;
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++) t.GetChild(i).gameObject.SetActive(state);
    }

    // Detaches first, so the parent no longer counts the object during the rest of this frame.
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static void DestroyChildren(Transform t)
    {
        if (t == null) return;
        while (t.childCount > 0) Destroy(t.GetChild(0).gameObject);
    }
}
