#region Header
/**
 * ExporterFunc.cs
 *   Delegate type for exporters, must be specialized for a given type at
 *   runtime.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// The non-generic form takes the value as object; the generic form takes it already typed as
    /// T.
    /// </summary>
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
