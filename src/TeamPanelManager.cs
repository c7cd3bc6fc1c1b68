/*
 * Runs the team lobby panel, which has a captain slot and four member slots that mirror
 * TeamManager's member list. Start loads the skin configs, creates five blank local member records
 * and wires the slot widgets. Update ticks TeamManager every frame, and every half second it
 * reacts to team state changes and redraws the slots whose userId differs from the local copy.
 * curPlayerNum is kept up to date by updateTeamData and refreshUIAtIndex, and it decides which of
 * two start buttons a captain sees. Back, Escape and kick actions go through confirmation dialogs
 * and TeamManager calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class TeamPanelManager : MonoBehaviour
{
  /// <summary>
  /// Sprite used for empty slots and for skins with no matching config.
  /// </summary>
  private const string defaultHeadIcon = "char_0";

  ///队伍人数提示语
  public UILabel m_labelInfo;
  //单人时,不能开始游戏的按钮
  public UIButton m_btnStart;
  //多人时,可以开始游戏的按钮
  public UIButton m_btnStart2;
  //开始游戏
  public UILabel m_labelStart;
  //开始游戏
  public UILabel m_labelStart2;
  //取消匹配
  public UIButton m_btnBack;
  //team -lable
  public UILabel m_labelTitle;
  //team id
  public UILabel m_labelTeamId;
  //arena name
  public UILabel m_labelArenaName;
  //等待队员加入
  public UILabel m_labelWaitBegin;
  //captain title
  public UILabel m_labelCaptainTag;
  //captain name
  public UILabel m_labelCaptainName;
  //对战队长头像
  public UISprite m_sprCaptainIcon;
  //对战队长头像底板
  public UISprite m_sprCaptainBg;

  //玩家1 踢出按钮
  public UIButton m_btnKickOff_1;
  //玩家1  名字
  public UILabel m_labelKickOff_1;
  //玩家1  名字
  public UILabel m_labelMemberName_1;
  //玩家1  头像
  public UISprite m_sprMemberIcon_1;

  //玩家2 踢出按钮
  public UIButton m_btnKickOff_2;
  //玩家2  名字
  public UILabel m_labelKickOff_2;
  //玩家2 名字
  public UILabel m_labelMemberName_2;
  //玩家2  头像
  public UISprite m_sprMemberIcon_2;

  //玩家3 踢出按钮
  public UIButton m_btnKickOff_3;
  //玩家3  名字
  public UILabel m_labelKickOff_3;
  //玩家3  名字
  public UILabel m_labelMemberName_3;
  //玩家3  头像
  public UISprite m_sprMemberIcon_3;

  //玩家4 踢出按钮
  public UIButton m_btnKickOff_4;
  //玩家4  名字
  public UILabel m_labelKickOff_4;
  //玩家4  名字
  public UILabel m_labelMemberName_4;
  //玩家4  头像
  public UISprite m_sprMemberIcon_4;


  /// <summary>
  /// Widgets of one slot. Index 0 is the captain slot, which has no kick button; indices 1-4 are
  /// the members.
  /// </summary>
  public struct playerUI
  {
    public UILabel nameLabel;
    public UISprite skinIcon;
    public UILabel infoLabel;
    public UIButton kickBtn;

    public playerUI (UILabel nLabel, UISprite sIcon, UILabel iLabel, UIButton kBtn)
    {
      nameLabel = nLabel;
      skinIcon = sIcon;
      infoLabel = iLabel;
      kickBtn = kBtn;
    }
  }

  /// <summary>
  /// Slot widgets in the same index order as localTeamData and TeamManager's member list.
  /// </summary>
  private List<playerUI> playerUIList = new List<playerUI> ();

  /// <summary>
  /// Last member data drawn for each slot, compared by userId against TeamManager's list to find
  /// slots that need redrawing.
  /// </summary>
  private List<TeamMemModel> localTeamData = new List<TeamMemModel> ();

  /// <summary>
  /// Skin configs searched by getSkinCfgByID to turn a member's skinId into a sprite name.
  /// </summary>
  private List<SkinItemConfig> skinConfigList = new List<SkinItemConfig> ();

  private float passingTime;
  /// <summary>
  /// A running total, +1 when a slot gets a user and -1 when it becomes empty; a slot that goes
  /// from one user to another leaves it as it is.
  /// </summary>
  private int curPlayerNum;

  void Start ()
  {
    initData ();
    initUI ();
  }


  private void initData ()
  {
    skinConfigList = LoadSkill.getSkinConfigList ();

    // Five entries, so slot indices 0-4 line up with playerUIList and the server list.
    for (int i = 0; i < 5; i++)
    {
      localTeamData.Add (new TeamMemModel ());
    }
  }

  void initUI ()
  {
    initPlayerUI ();
    initLanguage ();
  }


  void initLanguage ()
  {
    m_labelCaptainTag.text = LanguageManager.Instance.getLanguageByTID ("team_captain");

    // The title is the localized word for team with "ID:" appended; the team id itself goes in
    // m_labelTeamId.
    m_labelTitle.text = LanguageManager.Instance.getLanguageByTID ("team") + "ID:";
    m_labelInfo.text = LanguageManager.Instance.getLanguageByTID ("team_panel_info2");
    m_labelWaitBegin.text = LanguageManager.Instance.getLanguageByTID ("team_panel_wait");
    m_labelStart.text = LanguageManager.Instance.getLanguageByTID("start");
    m_labelStart2.text = LanguageManager.Instance.getLanguageByTID("start");
    //竞技场的场次显示
    m_labelArenaName.text = LanguageManager.Instance.getLanguageByTID (AgeManager.Instance.getArenaTidByType (TeamManager.Instance.RoomType));
    m_labelTeamId.text = TeamManager.Instance.TeamId;


    ArrayList kickOffLabels = new ArrayList ()
     {
       m_labelKickOff_1,m_labelKickOff_2,m_labelKickOff_3,m_labelKickOff_4
     };

    foreach (UILabel label in kickOffLabels)
    {
      // Null labels are skipped, so a slot without a kick label does not stop the rest from being
      // set.
      if (label != null)
        label.text = LanguageManager.Instance.getLanguageByTID ("team_kick");
    }
  }

  void initPlayerUI ()
  {
    // The captain slot uses the captain tag as its info label and has a null kick button, which is
    // why the kick-button loops start at index 1.
    playerUI captain = new playerUI (m_labelCaptainName, m_sprCaptainIcon, m_labelCaptainTag, null);
    playerUI player1 = new playerUI (m_labelMemberName_1, m_sprMemberIcon_1, m_labelKickOff_1, m_btnKickOff_1);
    playerUI player2 = new playerUI (m_labelMemberName_2, m_sprMemberIcon_2, m_labelKickOff_2, m_btnKickOff_2);
    playerUI player3 = new playerUI (m_labelMemberName_3, m_sprMemberIcon_3, m_labelKickOff_3, m_btnKickOff_3);
    playerUI player4 = new playerUI (m_labelMemberName_4, m_sprMemberIcon_4, m_labelKickOff_4, m_btnKickOff_4);

    playerUIList.Add (captain);
    playerUIList.Add (player1);
    playerUIList.Add (player2);
    playerUIList.Add (player3);
    playerUIList.Add (player4);

    // A captain fills their own slot at once from local user data, but is counted in curPlayerNum
    // only when updateTeamData redraws slot 0.
    if (TeamManager.Instance.IsCaptain)
    {
      string name = UserDataManager.Instance.NickName;
      m_labelCaptainName.text = name;
      int skinId = UserDataManager.Instance.GetSkinResID ();
      m_sprCaptainIcon.spriteName = "char_" + skinId;

      this.m_labelWaitBegin.gameObject.SetActive (false);
      this.m_btnStart.gameObject.SetActive (false);
      // m_btnStart2 is the visible start button until curPlayerNum reaches 2, when
      // refreshUIAtIndex swaps in m_btnStart.
      this.m_btnStart2.gameObject.SetActive (true);
    }
    else
    {
      // Non-captains see neither start button, and refreshUIAtIndex never changes this for them.
      m_btnStart.gameObject.SetActive (false);
      m_btnStart2.gameObject.SetActive (false);
    }

    for (int i = 1; i < playerUIList.Count; i++)
    {
      playerUI _player = playerUIList [i];
      _player.nameLabel.gameObject.SetActive (false);
      _player.kickBtn.gameObject.SetActive (false);
      // Each kick button and its parent stay hidden until refreshUIAtIndex finds an occupant the
      // captain may kick.
      _player.kickBtn.transform.parent.gameObject.SetActive (false);

      UIEventListener.Get (_player.kickBtn.gameObject).onClick = OnKickButton;
    }
  }

  private void OnKickButton (GameObject button)
  {
    Singleton<AudioManager>.Instance.playButton();
    // Finds the slot of the pressed button and kicks the userId stored for that same index in
    // localTeamData.
    for (int i = 1; i < playerUIList.Count; i++)
    {
      playerUI _player = playerUIList [i];
      if (_player.kickBtn.gameObject == button)
      {
        int userId = localTeamData [i].userId;
        TeamManager.Instance.kickOffMember (userId);
        Debugger.Log ("kick id :" + userId);
      }
    }
  }
  /// <summary>
  ///  点击开始按钮
  /// </summary>
  public void onClickStartBtn ()
  {
    Singleton<AudioManager>.Instance.playButton();
    TeamManager.Instance.startTeamBattle (false);
  }

  /// <summary>
  /// 点击返回按钮
  /// </summary>
  public void onClickBackBtn ()
  {
    Singleton<AudioManager>.Instance.playButton();
    // The dialog is created before GetUI fetches it. Captains get variant 1 wired to dissolve;
    // others get variant 2 wired to quit.
    UIClass tUI = UIManager.CreateUI (UIType.UI_TeamSelectTips);
    if (TeamManager.Instance.IsCaptain)
    {
      TeamTipsSelected _uicom = UIManager.GetUI (UIType.UI_TeamSelectTips).GetComponent<TeamTipsSelected> ();
      _uicom.setButtonCallback (dissolveCallBack);
      _uicom.setTips (1);

    } else
    {
      TeamTipsSelected _uicom = UIManager.GetUI (UIType.UI_TeamSelectTips).GetComponent<TeamTipsSelected> ();
      _uicom.setButtonCallback (quitCallBack);
      _uicom.setTips (2);
    }
  }

  private void dissolveCallBack (int mode, int button)
  {
    // Button 0 closes the dialog with no action; any other value dissolves the team and pops the
    // top UI.
    if (button == 0)
    {
      return;
    }

    TeamManager.Instance.dissolveTeam ();
    UIManager.PopUI ();
  }

  private void quitCallBack (int mode, int button)
  {
    if (button == 0)
    {
      return;
    }

    // Same as dissolveCallBack, but leaves the team instead of dissolving it.
    TeamManager.Instance.quitTeam ();
    UIManager.PopUI ();
  }

  public void onClickStartGrayBtn ()
  {
    Singleton<AudioManager>.Instance.playButton();
    UIClass mTips = UIManager.CreateUI (UIType.UI_TeamEasyTips);
    Singleton<TipsManager>.Instance.showTeamTips (7);
  }


  void Update ()
  {
    passingTime += Time.deltaTime;
    // The state check and the slot diff run at most twice a second, in that order.
    if (passingTime >= 0.5f)
    {
      passingTime = 0f;

      checkTeamState ();
      updateTeamData ();
    }

    // TeamManager is ticked on every frame, independently of the half-second refresh above.
    TeamManager.Instance.update ();

    // Escape opens the same confirmation as the back button, once per key press.
    if (Input.GetKeyDown (KeyCode.Escape))
    {
      onClickBackBtn ();
    }
  }

  private void checkTeamState ()
  {
    switch (TeamManager.Instance.Team_State)
    {
      case TeamManager.TEAM_STATE.TEAM_STATE_Be_KickOff:
        // A kicked player resets the team data, sees tip 4, and has the team UI popped.
        TeamManager.Instance.reset ();
        Singleton<TipsManager>.Instance.showTeamTips (4);
        UIManager.PopUI (UIType.UI_Team);
        break;
      case TeamManager.TEAM_STATE.TEAM_STATE_End:
      case TeamManager.TEAM_STATE.TEAM_STATE_Dissolve:
        // A captain's panel stays open on End or Dissolve; only members are reset and sent back
        // with tip 5.
        if (!TeamManager.Instance.IsCaptain)
        {
          TeamManager.Instance.reset ();
          Singleton<TipsManager>.Instance.showTeamTips (5);
          UIManager.PopUI ();
        }
        break;
      case TeamManager.TEAM_STATE.TEAM_STATE_HasBegin:
        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
          Singleton<UserDataManager>.Instance.setIsFirstGame();
        }
        TeamManager.Instance.reset ();

        if (Singleton<UserDataManager>.Instance.getIsFirstGame())
        {
          Singleton<UserDataManager>.Instance.setIsFirstGame ();
        }
        // Once the match has begun, every UI is cleared before the socket connection is opened.
        UIManager.PopAll ();
        Singleton<NetManager>.Instance.onConnectSocket ();
        break;
    }
  }

  private void updateTeamData ()
  {
    Debugger.Log ("updateTeamData");
    // Returns at once unless TeamManager reports changed data, so unchanged ticks redraw nothing.
    if (!TeamManager.Instance.DataChanged)
      return;

    Debugger.Log ("Data Change");

    List<TeamMemModel> _teamMembers = TeamManager.Instance.getTeamMembers ();

    // Assumes no more than five members, the size of localTeamData.
    for (int i = 0; i < _teamMembers.Count; i++)
    {
      Debugger.Log ("net uid :" + _teamMembers [i].userId + ", local uid:" + localTeamData [i].userId);

      // Slots are compared by userId only, so a new nick or skin under the same userId is neither
      // copied nor redrawn.
      if (_teamMembers [i].userId != localTeamData [i].userId)
      {
        // A slot going straight from one user to another keeps the count; refreshUIAtIndex adds one.
        if (localTeamData [i].userId > 0 && _teamMembers [i].userId > 0) curPlayerNum--;
        localTeamData [i].userId = _teamMembers [i].userId;
        localTeamData [i].eid = _teamMembers [i].eid;
        localTeamData [i].nick = _teamMembers [i].nick;
        localTeamData [i].leader = _teamMembers [i].leader;
        localTeamData [i].skinId = _teamMembers [i].skinId;
        localTeamData [i].index = _teamMembers [i].index;

        refreshUIAtIndex (i);
      }
    }
  }

  private void refreshUIAtIndex (int refreshIndex)
  {
    Debugger.Log ("refreshUIAtIndex：" + refreshIndex);

    playerUI _memberUI = playerUIList [refreshIndex];
    TeamMemModel _memberDate = localTeamData [refreshIndex];

    Debugger.Log ("data index: " + _memberDate.index + ", eid: " + _memberDate.eid + ", userId: " + _memberDate.userId + ", nick: " + _memberDate.nick + ", skinId: " + _memberDate.skinId);

    // A userId of 0 or less means an empty slot. The name is hidden, the default icon is shown,
    // and one player is taken off the count.
    if (_memberDate.userId <= 0)
    {
      _memberUI.nameLabel.gameObject.SetActive (false);
      _memberUI.skinIcon.spriteName = defaultHeadIcon;
      // Kick buttons are hidden only when the viewer is a captain, since non-captains never have
      // them shown.
      if (TeamManager.Instance.IsCaptain)
      {
        _memberUI.kickBtn.gameObject.SetActive (false);
        _memberUI.kickBtn.transform.parent.gameObject.SetActive (false);
      }
      curPlayerNum--; 
    } else
    {
      _memberUI.nameLabel.text = _memberDate.nick;
      _memberUI.nameLabel.gameObject.SetActive (true);

      SkinItemConfig _skinCfg = getSkinCfgByID (_memberDate.skinId);
      if (_skinCfg != null)
      {
        // The config is found by id, but the sprite name comes from its skinId field; a miss falls
        // back to the default icon.
        _memberUI.skinIcon.spriteName = "char_" + _skinCfg.skinId;
      }
      else
      {
        _memberUI.skinIcon.spriteName = defaultHeadIcon;
      }

      // A kick button is shown only to a captain looking at a non-captain member.
      if (TeamManager.Instance.IsCaptain && !_memberDate.isCaptain ())
      {
        _memberUI.kickBtn.gameObject.SetActive (true);
        _memberUI.kickBtn.transform.parent.gameObject.SetActive (true);
      }

      // For example, if slots 0 and 1 gain users, the count goes 0→1→2 and the captain sees
      // m_btnStart. If slot 1 then empties, it drops to 1 and m_btnStart2 comes back.
      curPlayerNum++;
    }

    if (TeamManager.Instance.IsCaptain)
    {
      // The start-button swap is redone after every slot redraw, using the count as it stands
      // after that redraw.
      if (curPlayerNum >= 2)
      {
        this.m_btnStart.gameObject.SetActive(true);
        this.m_btnStart2.gameObject.SetActive(false);
      }
      else
      {
        this.m_btnStart.gameObject.SetActive(false);
        this.m_btnStart2.gameObject.SetActive(true);
      }
    }
    
  }

  /// <summary>
  /// Linear search on the config id that returns the first match, or null when none matches or the
  /// list is empty.
  /// </summary>
  private SkinItemConfig getSkinCfgByID (int skinID)
  {
    foreach (SkinItemConfig _skin in skinConfigList)
    {
      if (_skin.id == skinID)
      {
        return _skin;
      }
    }

    return null;
  }
}
