// Stand-in for the Unity engine: uGUI raycasting and the event system; no UI is hit.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public class EventSystem : Behaviour
    {
        static EventSystem s_Current, s_Detached;
        // The one set by a caller, else any in the scene, else a detached one (it hits nothing either way).
        public static EventSystem current
        {
            get => s_Current != null ? s_Current : (EventSystem)FindObjectOfType(typeof(EventSystem)) ?? (s_Detached ??= new EventSystem());
            set => s_Current = value;
        }
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
