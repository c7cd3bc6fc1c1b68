#region Header
/**
 * ImporterFunc.cs
 *   Delegate type for importers, must be specialized at runtime for a given
 *   type of data.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Takes a raw input and returns the converted value; the generic form fixes both types.
    /// </summary>
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
