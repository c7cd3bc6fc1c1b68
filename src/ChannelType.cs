/// <summary>
/// Four channel values, CN to Ios, numbered 0 to 3; CN is the default.
/// </summary>
public enum ChannelType
{
    CN = 0,
    GP = 1,
    TapTap = 2,
    Ios = 3,
}
