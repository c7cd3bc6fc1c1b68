// pairType sent with the game-over gift: the mode numbers that pairing uses (e5V5Limited 2, battle royale 9).
public enum PairType
{
    Standalone = -1,
    Unlimited = 0,
    Limited55 = 2,
    BattleRoyale = 9,
}
