/// <summary>
/// Two values starting at 1, so the default of 0 names no member.
/// </summary>
public enum ELearnSkillType
{
    eLevel = 1,
    eMonster = 2,
}
