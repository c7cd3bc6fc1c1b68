/// <summary>
/// Three animation states numbered 0 to 2; eStand is the default value.
/// </summary>
public enum EAnimationState
{
    eStand = 0,
    eRun = 1,
    eShoot = 2,
}
