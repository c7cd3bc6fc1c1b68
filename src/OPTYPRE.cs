/// <summary>
/// Operation kinds are numbered from 1, so the enum's default value 0 matches no member.
/// </summary>
public enum OPTYPRE
{
    OPTypr_Join = 1,
    OPTypr_KICKOFF = 2,
    OPTypr_Exit = 3,
}
