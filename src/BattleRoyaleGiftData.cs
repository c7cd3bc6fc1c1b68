/// <summary>
/// Holds three plain fields, isHave, gold and session, and has no logic of its own.
/// </summary>
public class BattleRoyaleGiftData 
{
    public int isHave;
    public int gold;
    public string session;
}
