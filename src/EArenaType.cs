/// <summary>
/// Five arena kinds numbered 0 to 4; eALL is the default value.
/// </summary>
public enum EArenaType
{
    eALL = 0,
    eLow = 1,
    eHeigh = 2,
    eHot = 3,
    eDark = 4,
}
