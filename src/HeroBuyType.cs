/*
 * Hero purchase kinds with explicit values 0 through 5, where NONE is 0.
 */
using LitJson;
using UnityEngine;

public enum HeroBuyType
{
    NONE = 0,
    GOLD = 1,
    DIAMOND = 2,
    FIRSTCHARGE = 3,
    LIMITTIME = 4,
    CHRISTMAS_LOGIN = 5,
}
