/*
 * Holds four float bounds, a minimum and maximum on each axis.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BlankData
{
  public float minx;

  public float maxx;

  public float miny;

  public float maxy;
}
