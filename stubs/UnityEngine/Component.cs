// Stand-in for the Unity engine: Component, the base of everything attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;
        public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }

        internal void DestroyComponent()
        {
            if (m_Destroyed) return;
            if (this is Behaviour b && m_GameObject != null)
                EngineLoop.ApplyStateChanges(new List<KeyValuePair<Behaviour, bool>> { new KeyValuePair<Behaviour, bool>(b, b.isActiveAndEnabled) }, b);
            if (this is MonoBehaviour mb) EngineLoop.OnDestroyed(mb);
            m_Destroyed = true;
            m_GameObject?.m_Components.Remove(this);
        }
    }
}
