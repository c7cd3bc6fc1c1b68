/// <summary>
/// Two arrow states; Enable is 0, so a default value means Enable.
/// </summary>
public enum EArrowState
{
    Enable = 0,
    Disable = 1,
}
