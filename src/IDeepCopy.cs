/// <summary>
/// Contract for returning a copy as object, which callers must cast.
/// </summary>
public interface IDeepCopy
{
    object DeepCopy();
}
