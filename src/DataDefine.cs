/*
 * Declares an empty class and BattleData, a plain battle-result holder.
 */
using UnityEngine;

public class DataDefine
{
}

public class BattleData
{
    public int runTime;
    public int peopleNum;
    public bool theLastOne;
}
