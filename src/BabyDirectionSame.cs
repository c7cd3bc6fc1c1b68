/// <summary>
/// Pet that shoots in the direction its owner faces whenever the owner shoots. While the owner
/// fires automatically it shoots at the nearest target on its own timer instead.
/// </summary>
public class BabyDirectionSame : BabyShooter
{
    protected override ESkillType petType { get { return ESkillType.Pet_DirectionSameBaby; } }
    protected override ESkillType arrowType { get { return ESkillType.Normal; } }

    protected override bool shootsByTimer()
    {
        return autoShooter;
    }

    public override void OnShoot()
    {
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet)
        {
            return;
        }
        // The owner turns every frame it aims, so shots are still one per interval.
        if (autoShooter || !parentPlayer || UnityEngine.Time.time - shootCurrentTime < shootUpdateTime)
        {
            return;
        }
        shootCurrentTime = UnityEngine.Time.time;
        UnityEngine.Vector2 dir = m_arrowEvent.getLastMove();
        if (dir.x == 0 && dir.y == 0)
        {
            return;
        }
        shoot(Utils.getAngle(dir.x, dir.y));
    }
}
