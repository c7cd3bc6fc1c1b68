/// <summary>
/// Pet that, when a target is in range, shoots four arrows along the diagonals of its aim.
/// </summary>
public class BabyOblique : BabyShooter
{
    protected override ESkillType petType { get { return ESkillType.Pet_ObliqueBaby; } }
    protected override ESkillType arrowType { get { return ESkillType.Normal; } }

    protected override void fire(float angle)
    {
        for (int i = 0; i < 4; i++)
        {
            createArrow(angle + 45 + i * 90);
        }
    }
}
