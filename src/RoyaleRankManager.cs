/*
 * Shows how many players are still alive in battle-royale mode. initView must run first so that
 * the label exists. updateAliveCount stores the count as this player's rank, shows it, and ends
 * the game once a single player remains.
 */
using System;
using UnityEngine;

public class RoyaleRankManager : MonoBehaviour
{
  private UILabel Label;

  private ScoreData m_onlineMe = new ScoreData();

  private bool isHeteromorphism = false;

  private Vector3 startPos;

  public ScoreData MeItem
  {
    get
    {
      return this.m_onlineMe;
    }
  }

  private void Start()
  {
    this.startPos = base.gameObject.transform.localPosition;
    // When isHeteromorphism reports true, the panel is shifted 40 units left of its starting
    // position.
    this.isHeteromorphism = Singleton<AndroidNativeUtils>.Instance.isHeteromorphism();
    bool flag = this.isHeteromorphism;
    if (flag)
    {
      base.gameObject.transform.localPosition = new Vector3(this.startPos.x - 40f, this.startPos.y, this.startPos.z);
    }
  }

  private void Awake()
  {
  }

  public void updateAliveCount()
  {
    this.m_onlineMe.rank = Singleton<TempNetData>.Instance.EscapeAlivePlayer;
    bool flag = this.Label != null;
    if (flag)
    {
      this.Label.text = Singleton<TempNetData>.Instance.EscapeAlivePlayer.ToString();
    }
    // When one player is left, the socket task loop stops and the battle-royale game-over runs.
    bool flag2 = Singleton<TempNetData>.Instance.EscapeAlivePlayer == 1;
    if (flag2)
    {
      Singleton<NetManager>.Instance.quitTaskLoop(NetConfig.SocketName);
      GameConfigs.GameOver(GameConfigs.GameOverType.GameOver_BattleRoyale);
    }
  }

  public void initView()
  {
    this.Label = base.transform.FindChild("rank5v5/Label_info").GetComponent<UILabel>();
    // The scale follows screen width against a 1280 reference, so a width of 1920 gives 1.5.
    base.transform.localScale = Vector3.one * (float)GameConfigs.width / 1280f;
  }

  public void removeView()
  {
    UnityEngine.Object.Destroy(base.gameObject);
  }
}
