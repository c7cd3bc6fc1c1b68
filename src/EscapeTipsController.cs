/*
 * Shows the gas-warning text at the top of the screen. While in game, it refreshes every half
 * second from the server time and the toxicSmogInfos phases, either counting down, flashing
 * through TweenColor, or reporting full spread.
 */
using UnityEngine;

public class EscapeTipsController : MonoBehaviour
{
  private UILabel Label;

  private Color color;

  private TweenColor tween;

  private int lastTime;

  private float lastUpdateTime;

  private long serverTime;

  private void Awake()
  {
    this.Label = base.GetComponent<UILabel>();
    this.color = this.Label.color;
    // The label's starting colour is kept so that it can be restored after the flashing tween is
    // switched off.
    this.tween = base.GetComponent<TweenColor>();
  }

  private void Update()
  {
    bool flag = !Singleton<TempNetData>.Instance.isInGame;
    if (!flag)
    {
      this.lastUpdateTime += Time.deltaTime;
      bool flag2 = this.lastUpdateTime >= 0.5f;
      if (flag2)
      {
        this.lastUpdateTime = 0f;
        this.refreshCurrentTipsString();
      }
    }
  }

  /// <summary>
  /// The layout is scaled from a 1136x640 reference by the smaller axis ratio. At 1920x1080 the
  /// scale is min(1.69, 1.6875) = 1.6875, and y = 540 - 105*1.6875 ≈ 362.8.
  /// </summary>
  private void Start()
  {
    float num = (float)GameConfigs.width;
    float num2 = (float)GameConfigs.height;
    float num3 = num / 1136f;
    float num4 = num2 / 640f;
    float num5 = Mathf.Min(num3, num4);
    base.transform.localScale = new Vector3(num5, num5, base.transform.localScale.z);
    base.transform.localPosition = new Vector3(0f, num2 / 2f - 105f * num5, base.transform.localPosition.z);
  }

  private void refreshCurrentTipsString()
  {
    bool flag = Singleton<TempNetData>.Instance.serverTime >= Singleton<TempNetData>.Instance.circleEndTime;
    if (flag)
    {
      this.Label.text = Singleton<LanguageManager>.Instance.getLanguageByTID("broadcast_gas_spread_3");
      // Both outside-the-circle-window cases hide the minimap flag, and only the ended case shows
      // a message.
      Singleton<MiniMapManager>.Instance.hideFlag();
    }
    else
    {
      bool flag2 = Singleton<TempNetData>.Instance.serverTime <= Singleton<TempNetData>.Instance.circleStartTime;
      if (flag2)
      {
        this.Label.text = string.Empty;
        Singleton<MiniMapManager>.Instance.hideFlag();
      }
      else
      {
        long num = Singleton<TempNetData>.Instance.serverTime - Singleton<TempNetData>.Instance.circleStartTime;
        int num2 = (int)num / 1000;
        string text = string.Empty;
        // The phase is the first i where sTime[i] < elapsed <= sTime[i+1]. If nothing matches
        // before the last entry, the final pass sets the fully-spread text.
        for (int i = 0; i < EscapeConfig.toxicSmogInfos.Count; i++)
        {
          ToxicSmogInfo toxicSmogInfo = EscapeConfig.toxicSmogInfos[i];
          bool flag3 = i + 1 < EscapeConfig.toxicSmogInfos.Count;
          if (flag3)
          {
            ToxicSmogInfo toxicSmogInfo2 = EscapeConfig.toxicSmogInfos[i + 1];
            bool flag4 = (long)num2 > toxicSmogInfo.sTime && (long)num2 <= toxicSmogInfo2.sTime;
            if (flag4)
            {
              Singleton<MiniMapManager>.Instance.setSecurityRadius(toxicSmogInfo.radius);
              bool flag5 = toxicSmogInfo.type == 0;
              if (flag5)
              {
                // Seconds left in the waiting phase. With sTime 0, wTime 45 and 10 s elapsed, the
                // countdown shows 35.
                num = toxicSmogInfo.wTime - ((long)num2 - toxicSmogInfo.sTime);
                text = string.Format(Singleton<LanguageManager>.Instance.getLanguageByTID("broadcast_gas_spread_1"), num);
                this.tween.enabled = false;
                this.Label.color = this.color;
              }
              else
              {
                text = Singleton<LanguageManager>.Instance.getLanguageByTID("broadcast_gas_spread_2");
                this.tween.enabled = true;
              }
              break;
            }
          }
          else
          {
            text = Singleton<LanguageManager>.Instance.getLanguageByTID("broadcast_gas_spread_3");
          }
        }
        this.Label.text = text;
      }
    }
  }
}
