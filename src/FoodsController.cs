/*
 * A food pickup carrying a type, a value (experience or health) and a flag for experience dropped
 * on death. When offline, it asks FoodsManager to remove it on touching an object tagged Wall or
 * Walls.
 */
using UnityEngine;

public class FoodsController : MonoBehaviour
{
  public EFoodType type;

  [SerializeField]
  [Header("经验值 血值")]
  private float value;

  [SerializeField]
  [Header("是否是死亡爆出的经验")]
  private bool isDeadExp;

  private void OnTriggerEnter(Collider other)
  {
    bool flag = other.CompareTag("Wall") || other.CompareTag("Walls");
    if (flag)
    {
      // Online play leaves removal to the network side, so walls only remove food when offline.
      bool flag2 = Singleton<GameValues>.Instance.OnNet;
      if (!flag2)
      {
        Singleton<FoodsManager>.Instance.removeFood(this.type, base.gameObject);
      }
    }
  }

  public void setValue(float _value)
  {
    this.value = _value;
  }

  public float getValue()
  {
    return this.value;
  }

  public void setDeadExp(bool _deadExp)
  {
    this.isDeadExp = _deadExp;
  }

  public bool getIsDeadExp()
  {
    return this.isDeadExp;
  }
}
