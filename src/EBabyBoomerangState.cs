/// <summary>
/// Four pet boomerang states numbered 0 to 3; None is the default.
/// </summary>
public enum EBabyBoomerangState
{
    None = 0,
    Shoot = 1,
    Move = 2,
    MoveEnd = 3,
}
