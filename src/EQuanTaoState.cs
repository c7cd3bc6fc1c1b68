/// <summary>
/// Two states; None is 0 and therefore the default value.
/// </summary>
public enum EQuanTaoState
{
    None = 0,
    Forward = 1,
}
