/*
 * Sets up one escape round. Awake destroys any Escape already registered with GameLogic, registers
 * this one and runs Init. Init creates the tips label and the kill board under the UI root, and
 * instantiates the danger circle under the game UI, inactive. StartFog later shows the circle, and
 * OnDestroy stops and destroys all three objects.
 */
using System;
using UnityEngine;

public class Escape : MonoBehaviour
{
  public CircleController circleController;

  private GameObject circle;

  public EscapeTipsController escapeTipsController;

  public KillBoardControl killBoradController;

  private void Awake()
  {
    bool flag = GameLogic.Escape != null;
    if (flag)
    {
      // Only one Escape stays registered: an earlier one is destroyed before this one replaces it.
      UnityEngine.Object.Destroy(GameLogic.Escape.gameObject);
    }
    GameLogic.SetEscape(this);
    this.Init();
  }

  private void OnDestroy()
  {
    bool flag = this.circleController != null;
    if (flag)
    {
      this.circleController.Stop();
      UnityEngine.Object.Destroy(this.circleController.gameObject);
    }
    bool flag2 = this.escapeTipsController != null;
    if (flag2)
    {
      UnityEngine.Object.Destroy(this.escapeTipsController.gameObject);
    }
    bool flag3 = this.killBoradController != null;
    if (flag3)
    {
      UnityEngine.Object.Destroy(this.killBoradController.gameObject);
    }
  }

  private void Init()
  {
    GameObject gameObject = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("prefab/Escape/EscapeTips") as GameObject);
    this.escapeTipsController = gameObject.GetComponent<EscapeTipsController>();
    GameObject gameObject2 = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("prefab/Escape/killBoard") as GameObject);
    this.killBoradController = gameObject2.GetComponent<KillBoardControl>();
    this.circle = (UnityEngine.Object.Instantiate(Resources.Load("Effect/danger")) as GameObject);
    this.circleController = this.circle.GetComponent<CircleController>();
    // The circle is placed 4 units up under GameUI and rotated -90 on x, then kept hidden until
    // StartFog.
    this.circle.transform.parent = Singleton<GameValues>.Instance.GameUI.transform;
    this.circle.transform.localPosition = new Vector3(0f, 4f, 0f);
    this.circle.transform.localRotation = Quaternion.Euler(-90f, 180f, 0f);
    this.circle.transform.localScale = Vector3.one;
    this.circle.SetActive(false);
  }

  public void StartFog()
  {
    // StartFog does nothing if Init has not created the circle.
    bool flag = this.circle != null;
    if (flag)
    {
      this.circle.SetActive(true);
      this.circleController.Begin();
    }
  }
}
