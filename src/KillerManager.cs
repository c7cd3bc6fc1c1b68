/*
 * Killer kinds numbered 1 to 5, plus a value-type record of toxic smog parameters.
 */
using LitJson;
using UnityEngine;

public enum KillerType
{
    ePlayer = 1,            // 玩家
    eMonster = 2,           // 怪物
    eSpike = 3,             // 尖刺
    eCircularSaw = 4,       // 圆圆锯子
    eToxicSmog = 5,         // 毒雾
}

public struct ToxicSmogInfo
{
    public byte type;
    public int sTime;
    public int wTime;
    public float radius;
}
