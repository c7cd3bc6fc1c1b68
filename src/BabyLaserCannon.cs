/// <summary>
/// Pet that fires laser beams at the nearest target in range.
/// </summary>
public class BabyLaserCannon : BabyShooter
{
    protected override ESkillType petType { get { return ESkillType.Pet_LaserCannonBaby; } }
    protected override ESkillType arrowType { get { return ESkillType.Change_LaserCannon; } }
}
