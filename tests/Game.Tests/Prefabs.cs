using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Builds the least of a prefab the project doesn't hold, on the placeholder that Resources.Load gives (fresh after
// each boot): children by path, and a script's unset widget fields pointed at children named after them.
static class Parts
{
    // Finds or makes the children along the path (an empty path is the root); the last one gets the components it lacks.
    public static GameObject Child(GameObject root, string path, params Type[] components)
    {
        Transform t = root.transform;
        foreach (string name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            Transform next = t.Find(name);
            if (next == null) { next = new GameObject(name).transform; next.SetParent(t, false); }
            t = next;
        }
        foreach (Type c in components) if (t.gameObject.GetComponent(c) == null) t.gameObject.AddComponent(c);
        return t.gameObject;
    }

    // Children by spec, "path:Component:Component" (a component is an engine, NGUI or game type name).
    public static GameObject Build(GameObject root, params string[] specs)
    {
        foreach (string spec in specs)
        {
            string[] pc = spec.Split(':');
            Child(root, pc[0], pc.Skip(1).Select(n => Type.GetType(n + ", Stubs") ?? Type.GetType(n + ", Game")).ToArray());
        }
        return root;
    }

    public static GameObject Load(string path, params string[] specs) => Build((GameObject)Resources.Load(path), specs);

    // The script on the object (added if missing); each unset public widget field (and, with serialized, each
    // [SerializeField] one) a direct child named after the field, with that component.
    public static T Wire<T>(GameObject root, bool serialized = false) where T : Component
    {
        T s = root.GetComponent<T>() ?? root.AddComponent<T>();
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if ((!f.IsPublic && !(serialized && f.GetCustomAttribute<SerializeField>() != null)) || f.GetValue(s) != null) continue;
            if (f.FieldType == typeof(GameObject)) f.SetValue(s, Child(root, f.Name));
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(s, Child(root, f.Name, f.FieldType).GetComponent(f.FieldType));
        }
        return s;
    }

    // The script on the placeholder panel prefab; each unset widget field (public or serialized) becomes a child under
    // its own holder with that component, game scripts there get theirs filled alike, lists of game scripts get five
    // such children.
    public static T Panel<T>(string path) where T : MonoBehaviour
    {
        GameObject prefab = (GameObject)Resources.Load(path);
        T script = prefab.GetComponent<T>();
        if (script != null) return script;
        script = prefab.AddComponent<T>();
        Fill(script);
        return script;
    }

    public static void Fill(Component script)
    {
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type t = f.FieldType;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(script) != null) continue;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && IsGame(t.GetGenericArguments()[0]))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(t);
                for (int i = 0; i < 5; i++) list.Add(Part(script.gameObject, f.Name + i, t.GetGenericArguments()[0]));
                f.SetValue(script, list);
            }
            else if (t == typeof(GameObject)) f.SetValue(script, Child(script.gameObject, f.Name + "Holder/" + f.Name));
            else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(script, Above(script, t) ?? Part(script.gameObject, f.Name, t));
        }
    }

    // A game script that a part's field names and that holds the part (a panel its sub-panel points back at).
    static Component Above(Component script, Type t)
    {
        if (!IsGame(t)) return null;
        for (Transform a = script.transform.parent; a != null; a = a.parent)
            if (a.GetComponent(t) != null) return a.GetComponent(t);
        return null;
    }

    static bool IsGame(Type t) { return t.Assembly == typeof(UIManager).Assembly && typeof(Component).IsAssignableFrom(t); }

    static Component Part(GameObject parent, string name, Type t)
    {
        Component c = Child(parent, name + "Holder/" + name).AddComponent(t);
        if (IsGame(t)) Fill(c);
        return c;
    }
}
