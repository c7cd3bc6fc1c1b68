/*
 * Per-level AI tuning; AIController indexes each three-slot array by the AI type's integer value.
 */
using UnityEngine;

public class AIAttributeData
{
    public int playerLevel;
    public int[] AIMinLevel = new int[3];
    public int[] AIMaxLevel = new int[3];
    public float findDistance;
    public float findTime;
    public float[] shootTime = new float[3];
    public float[] randomAngle = new float[3];
}
