// Sent to the server as eatObjType: the object types of FoodsManager.getListByType (5 is a skill pickup).
public enum EEatType
{
    EXP = 1,
    HP = 2,
    EXP2 = 3,
    HP2 = 4,
    CHEST = 6,
}
