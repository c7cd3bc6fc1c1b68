/// <summary>
/// Three close kinds numbered 0 to 2; E_Type_None is the default value.
/// </summary>
public enum CloseType
{
    E_Type_None = 0,
    E_Type_Pause = 1,
    E_Type_Exit_Game = 2,
}
