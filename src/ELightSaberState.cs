/// <summary>
/// Three states numbered 0 to 2; None is the default value.
/// </summary>
public enum ELightSaberState
{
    None = 0,
    Forward = 1,
    Backward = 2,
}
