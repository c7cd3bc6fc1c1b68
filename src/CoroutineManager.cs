using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour. Each type gets its own CoroutineScript
/// host, kept across scene loads and created on first use.
/// </summary>
public static class CoroutineManager
{
    private static Dictionary<CoroutineManagerType, CoroutineScript> m_hosts = new Dictionary<CoroutineManagerType, CoroutineScript>();

    public static Coroutine CreateCoroutine(CoroutineManagerType type, IEnumerator routine)
    {
        CoroutineScript host;
        if (!m_hosts.TryGetValue(type, out host) || host == null)
        {
            GameObject go = new GameObject("Coroutine_" + type.ToString());
            Object.DontDestroyOnLoad(go);
            host = go.AddComponent<CoroutineScript>();
            m_hosts[type] = host;
        }
        return host.CreateCoroutine(routine);
    }
}
