/*
 * Ranked reward kinds and segment tiers rising from BRONZE 1 to LEGEND 7, each with NONE as 0.
 */
namespace Qualifying
{
    //排位奖励类型
    public enum RewardType
    {
        NONE = 0,
        COIN = 1,
        DIAMOND = 2,
        SKIN = 3,
    }

    //段位
    public enum Segment
    {
        NONE = 0,
        BRONZE = 1,
        SILVER = 2,
        GOLD = 3,
        PLATINUM = 4,
        DIAMOND = 5,
        GRANDMASTER = 6,
        LEGEND = 7,
    }
}
