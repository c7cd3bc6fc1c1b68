/*
 * Sizes a poison-circle effect made of two particle systems ("smoke" and "kulou") and a sphere
 * collider. Awake caches each system's shape and emission rate, records their starting radius and
 * rate as a baseline, and applies the initial 400 radius. refreshSmogByData is the entry point for
 * server data: it moves the circle, resizes it through UpdateSphere and passes the radius to the
 * minimap. ComputerRedius derives a radius from server time and the EscapeConfig schedule, and
 * writes the current and upcoming circle values into TempNetData.
 */
using UnityEngine;

public class CircleController : MonoBehaviour
{
  /// <summary>
  /// ShapeModule writes straight through to its particle system, so setting its radius later takes
  /// effect without reassigning it.
  /// </summary>
  private ParticleSystem.ShapeModule smokeShape;

  /// <summary>
  /// MinMaxCurve is a plain value, so changes to it only apply once it is assigned back to the
  /// emission module's rate.
  /// </summary>
  private ParticleSystem.MinMaxCurve smokeEmitParams;

  private ParticleSystem.ShapeModule kuluoShape;

  private ParticleSystem.MinMaxCurve kuluoEmitParams;

  /// <summary>
  /// The base radius and base rate captured in Awake are the reference that UpdateSphere scales the
  /// emission from.
  /// </summary>
  private float smokeShapeBaseRadius;

  private float smokeEmitBaseMaxNum;

  private float kuluoShapeBaseRadius;

  private float kuluoEmitBaseMaxNum;

  private SphereCollider sphere;

  private float currentRadius = 400f;

  private float lastRadius = 160f;

  private float percent;

  private float smokeDamage = -10f;

  private float x;

  private float z;

  private bool isBegin;

  private float lastUpdateTime;

  private void Awake()
  {
    this.smokeShape = base.transform.Find("smoke").GetComponent<ParticleSystem>().shape;
    this.smokeEmitParams = base.transform.Find("smoke").GetComponent<ParticleSystem>().emission.rate;
    this.kuluoShape = base.transform.Find("kulou").GetComponent<ParticleSystem>().shape;
    this.kuluoEmitParams = base.transform.Find("kulou").GetComponent<ParticleSystem>().emission.rate;
    this.smokeShapeBaseRadius = this.smokeShape.radius;
    this.smokeEmitBaseMaxNum = this.smokeEmitParams.constant;
    this.kuluoShapeBaseRadius = this.kuluoShape.radius;
    this.kuluoEmitBaseMaxNum = this.kuluoEmitParams.constant;
    // All cached values must be read before this call, because UpdateSphere divides by the base
    // radii.
    this.sphere = base.transform.Find("sphere").GetComponent<SphereCollider>();
    this.UpdateSphere(this.currentRadius);
  }

  /// <summary>
  /// Intervals are (escapeTime[i], escapeTime[i+1]] in whole seconds. An even i is a hold at
  /// somkeRadius[i/2]; an odd i shrinks toward the next radius. At 30 s, i=0 returns 90 and stores
  /// circleRadius 50, scaleTime 0 and next 35. At 52 s, i=1 gives (52-45)/15 of the way from 90 to
  /// 50, which is about 71.3, and stores 35, 15 and 25.
  /// </summary>
  private float ComputerRedius()
  {
    if (Singleton<TempNetData>.Instance.serverTime >= Singleton<TempNetData>.Instance.circleEndTime)
    {
      Singleton<TempNetData>.Instance.circleRadius = EscapeConfig.smokeEndRadius;
      Singleton<TempNetData>.Instance.circleScaleTime = 0f;
      return EscapeConfig.smokeEndRadius;
    }
    if (Singleton<TempNetData>.Instance.serverTime <= Singleton<TempNetData>.Instance.circleStartTime)
    {
      Singleton<TempNetData>.Instance.circleRadius = EscapeConfig.smokeStartRadius;
      Singleton<TempNetData>.Instance.circleScaleTime = 0f;
      return EscapeConfig.smokeStartRadius;
    }
    long num = Singleton<TempNetData>.Instance.serverTime - Singleton<TempNetData>.Instance.circleStartTime;
    // The cast applies to num before the division, so the elapsed milliseconds are truncated to
    // int and then floored to seconds.
    int num2 = (int)num / 1000;
    for (int i = 0; i < EscapeConfig.escapeTime.Length - 1; i++)
    {
      if (num2 > EscapeConfig.escapeTime[i] && num2 <= EscapeConfig.escapeTime[i + 1])
      {
        int num3 = Mathf.FloorToInt((float)(i / 2));
        float num4 = EscapeConfig.somkeRadius[num3];
        bool flag = i % 2 != 0;
        if (flag)
        {
          float num5 = (float)(num2 - EscapeConfig.escapeTime[i]);
          float num6 = EscapeConfig.somkeTweenTime[num3 + 1];
          float num7 = num5 / num6;
          float num8 = num4 - EscapeConfig.somkeRadius[num3 + 1];
          // Linear interpolation: the fraction of the tween time elapsed times the radius drop,
          // subtracted from the phase's start radius.
          num4 -= num8 * num7;
          bool flag2 = num3 + 2 < EscapeConfig.somkeRadius.Length;
          if (flag2)
          {
            Singleton<TempNetData>.Instance.circleRadius = EscapeConfig.somkeRadius[num3 + 2];
            Singleton<TempNetData>.Instance.circleScaleTime = EscapeConfig.somkeTweenTime[num3 + 1];
            bool flag3 = num3 + 3 < EscapeConfig.somkeRadius.Length;
            if (flag3)
            {
              Singleton<TempNetData>.Instance.circleRadiusNext = EscapeConfig.somkeRadius[num3 + 3];
            }
            else
            {
              Singleton<TempNetData>.Instance.circleRadiusNext = 0f;
            }
          }
        }
        else
        {
          bool flag4 = num3 + 1 < EscapeConfig.somkeRadius.Length;
          if (flag4)
          {
            Singleton<TempNetData>.Instance.circleRadius = EscapeConfig.somkeRadius[num3 + 1];
            Singleton<TempNetData>.Instance.circleScaleTime = EscapeConfig.somkeTweenTime[num3];
            // In the first hold, "next" skips ahead by two entries. In later holds it repeats
            // circleRadius.
            bool flag5 = num3 == 0;
            if (flag5)
            {
              Singleton<TempNetData>.Instance.circleRadiusNext = EscapeConfig.somkeRadius[num3 + 2];
            }
            else
            {
              Singleton<TempNetData>.Instance.circleRadiusNext = EscapeConfig.somkeRadius[num3 + 1];
            }
          }
        }
        return num4;
      }
    }
    // Reached when the elapsed seconds fall in no interval, such as 0 s (the first interval
    // excludes 0) or beyond the last boundary of 310.
    Singleton<TempNetData>.Instance.circleRadius = EscapeConfig.smokeStartRadius;
    return EscapeConfig.smokeStartRadius;
  }

  private void Update()
  {
  }

  public void refreshSmogByData(ToxicSmog smogData)
  {
    base.transform.localPosition = new Vector3(smogData.x, base.transform.localPosition.y, smogData.y);
    this.UpdateSphere(smogData.radius);
    Singleton<MiniMapManager>.Instance.setFogRadius(smogData.radius);
  }

  public void Begin()
  {
    base.gameObject.SetActive(true);
  }

  public void Stop()
  {
    this.isBegin = false;
    base.StopAllCoroutines();
  }

  /// <summary>
  /// Both particle shapes and the collider take the same radius. The emission rate grows linearly
  /// with the radius at half the baseline per base radius: with a base radius of 10 and a base rate
  /// of 100, a radius of 40 gives 40/10*0.5*100 = 200.
  /// </summary>
  private void UpdateSphere(float radius)
  {
    this.smokeShape.radius = radius;
    this.smokeShape.length = 60f;
    this.kuluoShape.radius = radius;
    this.kuluoShape.length = 60f;
    this.sphere.radius = radius;
    float constant = radius / this.smokeShapeBaseRadius * 0.5f * this.smokeEmitBaseMaxNum;
    this.smokeEmitParams.constant = constant;
    // A fresh EmissionModule is fetched so that the edited rate curve can be assigned back to the
    // system.
    ParticleSystem.EmissionModule smokeEmission = base.transform.Find("smoke").GetComponent<ParticleSystem>().emission;
    smokeEmission.rate = this.smokeEmitParams;
    float constant2 = radius / this.kuluoShapeBaseRadius * 0.5f * this.kuluoEmitBaseMaxNum;
    this.kuluoEmitParams.constant = constant2;
    ParticleSystem.EmissionModule kuluoEmission = base.transform.Find("kulou").GetComponent<ParticleSystem>().emission;
    kuluoEmission.rate = this.kuluoEmitParams;
    this.lastRadius = radius;
  }
}
