/// <summary>
/// Pet that throws crescent blades at the nearest target in range.
/// </summary>
public class BabySickle : BabyShooter
{
    protected override ESkillType petType { get { return ESkillType.Pet_SickleBaby; } }
    protected override ESkillType arrowType { get { return ESkillType.Change_Sickle; } }
}
