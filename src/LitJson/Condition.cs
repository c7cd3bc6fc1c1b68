#region Header
/**
 * Condition.cs
 *   Stores the state of the JsonReader class instance.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Values are implicit from 0 in declaration order and track where a JsonReader currently is.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
