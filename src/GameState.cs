/// <summary>
/// Game stages numbered from 1, the later members taking 2 through 5.
/// </summary>
public enum GameState
{
    E_Game_Node = 1,
    E_Game_In_Start,
    E_Game_Paring,
    E_Game_Reconnecting,
    E_Game_In_Game,
}
