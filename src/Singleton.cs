using UnityEngine;

/// <summary>
/// Base of the managers that exist once. Instance returns the component already made (a subclass
/// registers itself when it is constructed, other types are looked up in the scene) or creates it
/// on a new GameObject named after T, which is kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    protected Singleton()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
    }

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                _instance = go.AddComponent<T>();
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }
}
