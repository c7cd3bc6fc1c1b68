/// <summary>
/// ArrowController.setState takes this state; BabyShooter starts its shots in Move.
/// </summary>
public enum EArrowControl
{
    Move = 0,
    Stand = 1,
}
