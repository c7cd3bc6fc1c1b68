// Self, User and Character name the local player, so they equal ePlayer.
public enum EPlayerType
{
    ePlayer = 0,
    eAI = 1,
    eEnemy = 2,
    eMonster = 3,
    Self = ePlayer,
    User = ePlayer,
    Character = ePlayer,
}
