/// <summary>
/// Pet that throws spinning stars at the nearest target in range.
/// </summary>
public class BabyShuriken : BabyShooter
{
    protected override ESkillType petType { get { return ESkillType.Pet_Shuriken; } }
    protected override ESkillType arrowType { get { return ESkillType.Change_Shuriken; } }
}
