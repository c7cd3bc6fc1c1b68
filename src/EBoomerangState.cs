/// <summary>
/// Two boomerang directions; Forward is 0, so it is the default.
/// </summary>
public enum EBoomerangState
{
    Forward = 0,
    Backward = 1,
}
