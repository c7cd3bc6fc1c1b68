/// <summary>
/// Six arrow directions numbered 0 to 5; Forward is the default value.
/// </summary>
public enum EArrowDirectionType
{
    Forward = 0,
    Backward = 1,
    Up = 2,
    Down = 3,
    ForwardUp = 4,
    ForwardDown = 5,
}
