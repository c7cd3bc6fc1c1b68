/// <summary>
/// Pet that shoots homing arrows at the nearest target in range.
/// </summary>
public class BabyTrack : BabyShooter
{
    protected override ESkillType petType { get { return ESkillType.Pet_TrackBaby; } }
    protected override ESkillType arrowType { get { return ESkillType.Change_Track; } }
}
