/// <summary>
/// Three attack kinds numbered 0 to 2; eNormal is the default value.
/// </summary>
public enum EAttackType
{
    eNormal = 0,
    eXuliActive = 1,
    eXuliAuto = 2,
}
