/*
 * Static tables for the shrinking circle. Each escapeTime entry is a boundary in seconds.
 * CircleController reads somkeRadius[i/2] for interval i, and for odd intervals the matching tween
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

public class EscapeConfig
{
  /// <summary>
  /// Odd-indexed intervals last as long as the paired tween time, for example 45 to 60 is 15
  /// seconds.
  /// </summary>
  public static int[] escapeTime = new int[]
  {
    0,
    45,
    60,
    100,
    110,
    150,
    160,
    200,
    210,
    250,
    255,
    300,
    310
  };

  public static int[] somkeTweenTime = new int[]
  {
    0,
    15,
    10,
    10,
    10,
    5,
    10
  };

  public static float[] somkeRadius = new float[]
  {
    90f,
    50f,
    35f,
    25f,
    15f,
    8f,
    0f
  };

  public static int[] countDownTime = new int[]
  {
    45,
    40,
    40,
    40,
    40,
    45
  };

  public static float smokeStartRadius = 90f;

  public static float smokeEndRadius = 0f;

  public static List<ToxicSmogInfo> toxicSmogInfos;
}
