/// <summary>
/// Exp is 1 and HP is 2, the same numbers as EEatType.EXP and EEatType.HP.
/// </summary>
public enum EFoodType
{
    Exp = 1,
    HP = 2,
}
