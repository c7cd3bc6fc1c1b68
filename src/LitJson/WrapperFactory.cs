#region Close
/**
 * WrapperFactory.cs
 *   Used to create wrapper implementations for interfaces
 **/
#endregion




namespace LitJson
{
    /**
     * Points to a function that returns a new wrapper instance
     *
     */
    public delegate IJsonWrapper WrapperFactory();
}
