/*
 * Plain holder for a named message, the Component that sent it and optional data; the two-argument
 * constructor sets the data to null.
 */
using UnityEngine;

public class Notification
{
    public Component sender;
    public string name;
    public object data;

    public Notification(Component aSender, string aName)
    {
        sender = aSender; name = aName; data = null;
    }

    public Notification(Component aSender, string aName, object aData)
    {
        sender = aSender; name = aName; data = aData;
    }
}
