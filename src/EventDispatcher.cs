using System.Collections.Generic;

/// <summary>
/// Game-wide events by name. Every handler added for a name is called, in the order added, when
/// that name is raised.
/// </summary>
public class EventDispatcher
{
    public delegate void EventHandler(object data);

    public static readonly EventDispatcher instance = new EventDispatcher();

    private Dictionary<EventNameList, List<EventHandler>> m_handlers = new Dictionary<EventNameList, List<EventHandler>>();

    public void AddEventListener(EventNameList name, EventHandler handler)
    {
        List<EventHandler> list;
        if (!m_handlers.TryGetValue(name, out list))
        {
            list = new List<EventHandler>();
            m_handlers.Add(name, list);
        }
        list.Add(handler);
    }

    public void RemoveEventListener(EventNameList name, EventHandler handler)
    {
        List<EventHandler> list;
        if (m_handlers.TryGetValue(name, out list))
        {
            list.Remove(handler);
        }
    }

    /// <summary>
    /// Calls a copy of the list, so a handler may add or remove handlers while it runs.
    /// </summary>
    public void InvokeEvent(EventNameList name, object data = null)
    {
        List<EventHandler> list;
        if (!m_handlers.TryGetValue(name, out list))
        {
            return;
        }
        EventHandler[] handlers = list.ToArray();
        for (int i = 0; i < handlers.Length; i++)
        {
            handlers[i](data);
        }
    }
}
