/*
 * Holds a character's combat stats as public fields: hit, range, hit interval, arrow speed,
 * rebound count, crit rate and vampire ratio, plus the arrow skill types. The static fields give
 * defaults such as hitInit 25, distanceInit 8 and a 0.5 hit interval. The replyHP and replyExp
 * multipliers start at 1. Start and Update do nothing.
 */
using UnityEngine;

public class PlayerDatas : MonoBehaviour
{
    public int shieldCount = 0;
    public int ShurikenCount = 0;
    public float replyHP = 1f;
    public float replyExp = 1;
    public float defenceRatio = 1f;
    public static float defenceInit;
    public static float HitInterInit = 0.5f;
    public static float hitSpeedInit = 1.5f;
    public static float distanceInit = 8f;
    public static float hitInit = 25f;
    public static string arrowDefaultPath = "prefab/arrow/arrow";
    private string arrowPath = "prefab/arrow/arrow";

    public float hit = 0;
    //射程
    public float distance = 0f;
    public float defence = 0f;
    //攻击间
    public float hitInter = 0f;
    //飞行速度
    public float hitSpeed = 0f;

    public bool arrowThroughWall = false;
    //反弹次数
    public int reboundCount = 0;
    //防闪避
    public bool staticMiss = false;
    //暴击率
    public float critRate = 0f;
    //吸血比例
    public float vampireRatio = 0f;
    public float reboundHitRatio = 0f;
    public ESkillType arrowType;
    public float radialTime = 0;
    //箭的图片替换显示
    public ESkillType arrowImageType;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

}
