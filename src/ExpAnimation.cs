/*
 * Animates an experience bar. Play hides the label and starts a 0.05 s repeating tick that adds
 * 0.07 to the slider. Every level except the last fills to 1 and resets to 0, and the last stops
 * at overflow. OverPlay then shows the label and snaps the slider to the exact overflow.
 */
using UnityEngine;

public class ExpAnimation : MonoBehaviour
{
  public UILabel label;

  public int playNums;

  public float overflow;

  public UISlider mUIslider;

  public void Play(int nums, float overflow)
  {
    this.label.gameObject.SetActive(false);
    this.playNums = nums;
    this.overflow = overflow;
    this.mUIslider = base.gameObject.GetComponent<UISlider>();
    base.InvokeRepeating("OnSecondFunction", 0f, 0.05f);
  }

  public void OverPlay()
  {
    this.label.gameObject.SetActive(true);
    bool flag = this.mUIslider == null;
    if (flag)
    {
      this.mUIslider = base.gameObject.GetComponent<UISlider>();
    }
    this.mUIslider.value = this.overflow;
  }

  private void OnSecondFunction()
  {
    bool flag = this.playNums > 0;
    if (flag)
    {
      bool flag2 = this.playNums == 1;
      if (flag2)
      {
        // Steps of 0.07 can overshoot, for example 15 ticks reach 1.05, so OverPlay sets the final
        // value exactly.
        bool flag3 = this.mUIslider.value < this.overflow;
        if (flag3)
        {
          this.mUIslider.value += 0.07f;
        }
        else
        {
          this.playNums--;
        }
      }
      else
      {
        bool flag4 = this.mUIslider.value < 1f;
        if (flag4)
        {
          this.mUIslider.value += 0.07f;
        }
        else
        {
          this.playNums--;
          this.mUIslider.value = 0f;
        }
      }
    }
    else
    {
      base.CancelInvoke("OnSecondFunction");
      this.OverPlay();
    }
  }
}
