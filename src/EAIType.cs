/// <summary>
/// Three AI levels numbered 0 to 2; Common is the default value.
/// </summary>
public enum EAIType
{
    Common = 0,
    Middle = 1,
    Heigh = 2,
}
