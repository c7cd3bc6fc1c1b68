public enum OPTYPRE
{
    OPTypr_Join = 1,
    OPTypr_Exit = 2,
    OPTypr_KICKOFF = 3,
}
