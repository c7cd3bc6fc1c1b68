/// <summary>
/// Two values; No is 0 and therefore the default value.
/// </summary>
public enum ETrackState
{
    No = 0,
    Yes = 1,
}
