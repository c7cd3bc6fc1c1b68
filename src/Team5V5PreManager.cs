/*
 * Drives the 5v5 pre-match screen. It shows the five team slots, lets the local player pick one of
 * their unlocked skins, and reacts to the team state held by Team5v5Manager. Awake fills the slot
 * list. Start then finds the labels, builds the skin grid and draws the team. After that, Update
 * ticks the manager every frame, redraws the slots every half second and switches screens when the
 * state changes. When the state reaches CountDown, a ten-second coroutine runs once, and after it
 * ends skin clicks are ignored. A local skin pick sets a flag so the periodic redraw stops
 * replacing the player's own avatar with the server's skin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Team5V5PreManager : MonoBehaviour
{
  public GameObject gridRoot;//技能列表gridRoot

  //玩家对象的引用
  public GameObject Player1;
  public GameObject Player2;
  public GameObject Player3;
  public GameObject Player4;
  public GameObject Player5;

  /// <summary>
  /// Slot object of the local user. updateTeamData sets it from the index the user holds in the
  /// team list, and setMainPlayerUI reads it.
  /// </summary>
  private GameObject mPlayer; //玩家本人对象

  /// <summary>
  /// Slot objects in Player1..Player5 order, so entry i of Team5v5Manager's member list is drawn
  /// into entry i here.
  /// </summary>
  private List<GameObject> mPlayerList;

  /// <summary>
  /// Seconds since the last slot redraw; Update resets it to 0 after each half-second refresh.
  /// </summary>
  private float passingTime = 0f;

  /// <summary>
  /// Resolves to the same Label_Wait object as mBattleWait; CountDown hides the label through this
  /// field.
  /// </summary>
  private Transform battleWait;
  private Transform mBattleWait;
  private Transform mBattleCountDown;

  private UILabel fronTime;
  private UILabel backgroundTime;

  /// <summary>
  /// Set on the first local skin pick. From then on setMainPlayerUI keeps the chosen avatar instead
  /// of the server's skinId.
  /// </summary>
  private bool isMainSkinLocalSelect = false;
  private GameObject closeButton;

  /// <summary>
  /// Makes StartCountDown start the coroutine once, even though Update calls it on every frame in
  /// CountDown state.
  /// </summary>
  private bool isStartCountDown = false;

  private GameObject mAvatorMe;

  private GameObject mSelectSkillItem = null;

  /// <summary>
  /// Set when the countdown shows 1; OnSkillItemClick ignores every click after that.
  /// </summary>
  private bool isCounDownOver = false;

  //皮肤列表配置
  private List<SkinItemConfig> skinListCoinfigData;
  /// <summary>
  /// Holds every skin config and serves all id lookups in getSkinItemConfigByName, while
  /// skinListCoinfigData keeps only the unlocked ones that get grid items.
  /// </summary>
  private List<SkinItemConfig> localSkinList;

  /// <summary>
  /// Seconds since the screen started. It is never reset on state changes and is used to delay
  /// showing the cancel button.
  /// </summary>
  private float canCanelPair;
  private bool isCanCancel;

  //是否上报时间
  private bool isReportPairEnemyTeamTime = false;
  /// <summary>
  /// Counts seconds from screen start until the first frame in CountDown state, then is sent once
  /// to analytics.
  /// </summary>
  private float pairEnemyTeamTime = 0.0f;

  /// <summary>
  /// Latches the switch back to the team panel so the pops and the tip happen only once.
  /// </summary>
  private bool isReturnPairMember = false;

  /// <summary>
  /// 技能选择图
  /// </summary>
  List<GameObject> skinItemsList = new List<GameObject>();

  void Awake()
  {
    // Awake runs before Start, so the slot list exists when Start's updateTeamData indexes into
    // it.
    initData();
  }

  void Start()
  {
    initView ();
    // Must run before updateTeamData because it loads localSkinList; without it every skin lookup
    // returns null and no avatar sprite is set.
    setSkinListViewData();
    updateTeamData();
    passingTime = 0f;
  }

  private void initView()
  {
    battleWait = this.transform.FindChild ("scaleContainer").FindChild ("bg").FindChild ("Label_Wait");
    mBattleCountDown = this.transform.FindChild ("scaleContainer").FindChild ("bg").FindChild ("Label_Time");

    fronTime = mBattleCountDown.FindChild ("time").GetComponent <UILabel > ();
    backgroundTime = mBattleCountDown.FindChild ("time").FindChild ("time_bg").GetComponent <UILabel > ();

    closeButton = this.transform.FindChild ("scaleContainer").FindChild ("Return").gameObject;
    // The Return button opens the cancel-matching dialog. Update keeps the button hidden or shown
    // depending on state and elapsed time.
    UIEventListener.Get (closeButton).onClick = this.onCancelPair;

    //语言
    var titleLable = this.transform.FindChild ("scaleContainer").FindChild ("bg").FindChild ("Label_Title").GetComponent <UILabel > ();
    titleLable.text = LanguageManager.Instance.getLanguageByTID ("team_play");

    //等待中
    this.mBattleWait = this.transform.FindChild ("scaleContainer").FindChild ("bg").FindChild ("Label_Wait");
    var mWitForPairTime = this.mBattleWait.GetComponent<UILabel> ();
    mWitForPairTime.text = LanguageManager.Instance.getLanguageByTID ("matching_5v5");
    //匹配完成
    this.mBattleCountDown = this.transform.FindChild ("scaleContainer").FindChild ("bg").FindChild ("Label_Time");
    var mCoundDown = this.mBattleCountDown.GetComponent<UILabel> ();
    mCoundDown.text = LanguageManager.Instance.getLanguageByTID("matching_complete");
  }

  private void initData()
  {
    this.mPlayerList = new List<GameObject>();
    this.mPlayerList.Add(this.Player1);
    this.mPlayerList.Add(this.Player2);
    this.mPlayerList.Add(this.Player3);
    this.mPlayerList.Add(this.Player4);
    this.mPlayerList.Add(this.Player5);
  }

  // Update is called once per frame
  void Update()
  {
    canCanelPair += Time.deltaTime;
    // The cancel button appears once matching the enemy team has gone on past 10 seconds of screen
    // life. isCanCancel stops the check from re-enabling it on every frame.
    if (Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Enemy && canCanelPair > 10 && !isCanCancel)
    {
      isCanCancel = true;
      closeButton.SetActive(true);
    }


    // The team manager is ticked from here on every frame while this screen exists.
    Singleton<Team5v5Manager>.Instance.update();
    passingTime += (Time.deltaTime);
    // Redraws at most twice a second. For example, at 60 fps the redraw comes roughly every 31
    // frames.
    if (passingTime > 0.5f)
    {
      this.updateTeamData();
      passingTime = 0.0f;
    }

    if (!isReportPairEnemyTeamTime)
    {
      pairEnemyTeamTime += Time.deltaTime;
    }


    if (Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_CountDown)
    {
      if (!isReportPairEnemyTeamTime)
      {
        isReportPairEnemyTeamTime = true;
				// The "f2" format gives two decimals, so 12.3456 seconds is sent as "12.35"; the
				// flag above stops the timer and keeps it to one report.
				UmengUtils.m_builder.SendMessageByID(GAEventType.MATCH_5v5_OTHER_TEAM_TIME, pairEnemyTeamTime.ToString ("f2"));
      }

      // Hidden on every CountDown frame, so a cancel button shown earlier cannot be pressed during
      // the countdown.
      closeButton.SetActive(false);
      StartCountDown();
    }

    if (!isReturnPairMember)
    {
      if (Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STARE_RETURN_Concentrate
        || Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_STOP
        || Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_Pairing_Mate
        || Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STARE_CancelPair)
      {
        // Set before the UI calls, so this branch runs once even while the state stays in one of
        // these four values.
        isReturnPairMember = true;
        // The tips dialog may be on top of this screen, so it is popped first; only then can this
        // screen be seen on top and popped.
        if (UIManager.GetStackTopUIType() == UIType.UI_TeamSelectTips)
        {
          UIManager.PopUI();
        }

        if (UIManager.GetStackTopUIType() == UIType.UI_Team5V5Pre)
        {
          UIManager.PopUI();
        }

        UIManager.CreateUI(UIType.UI_Team5V5Panel);
        Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("other_player_leave_tips"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
      }
    }

    if (Singleton<Team5v5Manager>.Instance.Team_State == Team5v5Manager.TEAM_STATE.TEAM_STATE_End)
    {
      // Hides the loading overlay that the end of CountDown turned on, before going back to the
      // start screen.
      UIManager.showLoading(false);
      if (UIManager.GetStackTopUIType() == UIType.UI_TeamSelectTips)
      {
        UIManager.PopUI();
      }
      if (UIManager.GetStackTopUIType() == UIType.UI_Team5V5Pre)
      {
        UIManager.PopUI();
      }
      UIManager.CreateUI(UIType.UI_Start);
      Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("end_of_5v5_tips"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
    }
  }

  private void updateTeamData()
  {
    List<TeamMemModel> listTeamDat = Singleton<Team5v5Manager>.Instance.getTeamMembers();
    // Assumes at most five members, since index i goes straight into mPlayerList.
    for (int i = 0, j = listTeamDat.Count; i < j; i++)
    {
      if (listTeamDat[i].userId != Singleton<UserDataManager>.Instance.UserId)
      {
        refreshTeamSkin(i, listTeamDat[i]);
      }
      else
      {
        // The local user's slot is remembered so that setMainPlayerUI and refreshMainAvator draw
        // into it.
        this.mPlayer = this.mPlayerList[i];
        setMainPlayerUI(listTeamDat[i]);
      }
    }
  }

  /// <summary>
  /// 设置玩家本人的界面
  /// </summary>
  /// <param name="model"></param>
  private void setMainPlayerUI(TeamMemModel model)
  {
    this.mAvatorMe = this.mPlayer.transform.FindChild("avator_me").gameObject;
    GameObject mAvator = this.mPlayer.transform.FindChild("avator").gameObject;

    mAvatorMe.SetActive(true);
    mAvator.SetActive(false);

    // Once the player has picked a skin locally, the server's skinId is no longer applied to their
    // own avatar.
    if (!isMainSkinLocalSelect)
    {
      refreshMainAvator("" + model.skinId);
    }

    var y = this.mPlayer.transform.FindChild ("char_bg").gameObject;
    y.SetActive (true);

    UILabel mPlayerName = this.mPlayer.transform.FindChild("Label_Name").GetComponent<UILabel>();
    // Name tinted blue (0, 148, 255 in 8-bit terms) to mark the local player.
    mPlayerName.color = new Color(0, 148f / 255f, 1);
    mPlayerName.text = model.nick;
  }

  /// <summary>
  /// 设置玩家本人头像
  /// </summary>
  /// <param name="avatorId"></param>
  private void refreshMainAvator(string avatorId)
  {
    // avatorId is a config id, not a sprite id. For example, "3" finds the config whose id is 3,
    // and that config's skinId, say "12", gives sprite "char_12". An unknown id leaves the sprite
    // as it was.
    SkinItemConfig config = getSkinItemConfigByName(avatorId);
    if (config == null)
    {
      return;
    }

    if (mAvatorMe != null)
    {
      UISprite mAvatorSpirte = this.mAvatorMe.GetComponent<UISprite>();
      mAvatorSpirte.spriteName = string.Format("char_{0}", config.skinId);
    }
  }

  /// <summary>
  /// 刷新队友头像
  /// </summary>
  /// <param name="index"></param>
  /// <param name="model"></param>
  private void refreshTeamSkin(int index, TeamMemModel model)
  {
    GameObject mPlayer = mPlayerList[index];
    GameObject mAvator = mPlayer.transform.FindChild("avator").gameObject;
    UISprite mAvatorSpirte = mAvator.GetComponent<UISprite>();

    // Teammates' sprites are looked up by config id like the local avatar's, but a miss falls back
    // to "char_0" here.
    SkinItemConfig config = getSkinItemConfigByName(""+model.skinId);
    if (config != null)
    {
      mAvatorSpirte.spriteName = string.Format("char_{0}", config.skinId);
    }
    else
    {
      mAvatorSpirte.spriteName = "char_0";
    }

    UILabel mPlayerName = mPlayer.transform.FindChild("Label_Name").GetComponent<UILabel>();
    mPlayerName.text = model.nick;
  }

  private void setSkinListViewData()
  {
    // The unlocked-skin list is built only on the first call and reused afterwards.
    if (skinListCoinfigData == null)
    {
      skinListCoinfigData = new List<SkinItemConfig>();
      localSkinList = Singleton<ConditionManager>.Instance.getSkinConfigItem();
      for (int j = 0; j < localSkinList.Count; j++)
      {
        if (Singleton<UserDataManager>.Instance .getIsUnlockSkinId (localSkinList [j].id))
        {
          skinListCoinfigData.Add(localSkinList[j]);
        }
      }
    }

    // Without a grid root, no items are created, but the skin lists above are still loaded for
    // lookups.
    if (gridRoot)
    {
      bool odd = true;  //索引是否是偶数
      bool oddItem = false;  //同行是否是奇数
      //生成技能选择列表
      for (int i = 0; i < skinListCoinfigData.Count; i++)
      {
        SkinItemConfig config = skinListCoinfigData[i];
        // Configs without a skinId get no grid item, but they still advance i, which shifts the
        // row colouring below.
        if (string.IsNullOrEmpty (config.skinId))
        {
          continue;
        }
        //生成子对象  [item_char]
        var itemSkill = NGUITools.AddChild(gridRoot, Resources.Load("prefab/Skins/item_skill") as GameObject) as GameObject;
        // The item is named after the config id, so OnSkillItemClick and refreshMainAvator can
        // read the id back from the name.
        itemSkill.name = config.id.ToString ();

        // The skin already stored for the user starts selected and becomes mSelectSkillItem.
        if (Singleton<UserDataManager>.Instance.getSkinId() == config.id)
        {
          mSelectSkillItem = itemSkill;
          itemSkill.transform.FindChild("herosprite").FindChild("Select").gameObject.SetActive(true);
        }

        var sp = itemSkill.transform.FindChild("herosprite").GetComponent<UISprite>();
        if (sp) sp.spriteName = string.Format("char_{0}", config.skinId);


        var container = itemSkill.transform.FindChild ("herosprite");
        if (!string.IsNullOrEmpty(config.skillIds))
        {
          // skillIds holds ';'-separated skill ids filled into the buttons in reverse. For
          // "5;8;9", id 5 goes to Button_skills3, 8 to Button_skills2 and 9 to Button_skills1.
          string[] skillsStrArray = config.skillIds.Split(new char[] { ';' });

          for (int j = 0; j < skillsStrArray.Length; j++)
          {
            Transform _skillButton = container.FindChild("Button_skills" + (skillsStrArray.Length - j));
            _skillButton.gameObject.SetActive(true);
            UISprite _skillIconSprite = _skillButton.GetComponent<UISprite>();

            // The parsed id is used directly as the key into SkillManager's skill list.
            int _skillID = int.Parse(skillsStrArray[j]);
            _skillIconSprite.spriteName = SkillManager.Instance.m_SkillList[_skillID].icon;

            // The button is renamed to its skill id so OnSkillNoticeClick can parse it back.
            _skillButton.gameObject.name = _skillID.ToString();
            UIEventListener.Get(_skillButton.gameObject).onClick = OnSkillNoticeClick;
          }
        }

        UISprite bg = itemSkill.transform.FindChild("herosprite/bg").GetComponent<UISprite>();
        // Every fourth i flips the starting colour, and within a group of four the colours
        // alternate. So i 0-3 get light blue, pale, light blue, pale; i 4-7 get pale, light blue,
        // pale, light blue; and i 8 starts with light blue again.
        if (i % 4 == 0)
        {
          oddItem = odd;
          odd = !odd;
        }

        if (oddItem)
        {
          bg.color = new Color(176 / 255.0F, 207 / 255.0F, 1);
          oddItem = false;
        }
        else
        {
          bg.color = new Color(219 / 255.0F, 233 / 255.0F, 253 / 255.0F);
          oddItem = true;
        }


        UIEventListener.Get(itemSkill).onClick = OnSkillItemClick;
        skinItemsList.Add(itemSkill);
      }

      //如果内容超过了12个才可以滚动显示
      if (skinItemsList.Count > 12)
      {
        // Only items with UIDragScrollView enabled pass drags on to the scroll view, so with 12 or
        // fewer items the grid stays fixed.
        for (int i = 0; i < skinItemsList.Count; i++)
        {
          UIDragScrollView _item = skinItemsList[i].GetComponent<UIDragScrollView>();
          _item.enabled = true;
        }
      }
    }
  }

  /// <summary>
  /// 选中皮肤
  /// </summary>
  /// <param name="skillObject"></param>
  public void OnSkillItemClick(GameObject skillObject)
  {
    if (isCounDownOver)
    {
      Debugger.Log("OnSkillItemClick countdown over");
      return;
    }

    // Item names are config ids, so clicking the skin that is already selected does nothing.
    if (mSelectSkillItem != null && mSelectSkillItem.name == skillObject.name)
    {
      Debugger.Log("has select this skill: " + skillObject.name);
      return;
    }

    if (mSelectSkillItem != null)
      mSelectSkillItem.transform.FindChild("herosprite").FindChild("Select").gameObject.SetActive(false);

    mSelectSkillItem = skillObject;
    skillObject.transform.FindChild("herosprite").FindChild("Select").gameObject.SetActive(true);


    // Sets the flag so updateTeamData no longer overwrites the chosen avatar with the server's
    // skin.
    isMainSkinLocalSelect = true;
    refreshMainAvator(this.mSelectSkillItem.name);

    // setSkinId stores the config id, taken from the item name, while SetSkinResID stores the
    // config's sprite skinId. The second call is skipped when no config matches.
    Singleton<UserDataManager>.Instance.setSkinId(int.Parse(this.mSelectSkillItem.name));

    SkinItemConfig config = getSkinItemConfigByName(this.mSelectSkillItem.name);
    if (config != null)
    {
      Singleton<UserDataManager>.Instance.SetSkinResID(int.Parse(config.skinId));
    }

		// The analytics tag is "skin_" plus the config id, for example "skin_3".
		string itemId = "skin_" + mSelectSkillItem.name;
		UmengUtils.m_builder.SendMessageByID (GAEventType.SELECT_5V5_ROLE, itemId);
  }

  /// <summary>
  /// 该事件改变技能显示内容 
  /// </summary>
  /// <param name="skillObj"></param>
  public void OnSkillNoticeClick(GameObject skillObj)
  {
    Debugger.Log("kovo OnSkillNoticeClick: " + skillObj);

    // Returns without showing anything when the name is empty or "-1"; any other name must parse
    // as an int skill id.
    if (string.IsNullOrEmpty (skillObj.name))
    {
      return;
    }

    if (skillObj.name == "-1")
    {
      return;
    }

    int skillId = int.Parse(skillObj.name);
    // The skill's ContentID picks the description text, for example ContentID 4 reads the language
    // entry "skill_content_des_4".
    int contentID = SkillManager.Instance.m_SkillList[skillId].ContentID;
    string content = LanguageManager.Instance.getLanguageByTID("skill_content_des_" + contentID);

    // The notice panel is a sibling of the button under herosprite. It is shown at once and hidden
    // again after one second by SetNoticeDismiss.
    Transform noticeView = skillObj.transform.parent.FindChild("notice");
    Transform label = noticeView.FindChild("Label");
    label.GetComponent<UILabel>().text = content;
    noticeView.gameObject.SetActive(true);

    StartCoroutine(SetNoticeDismiss(noticeView) );
  }

  private IEnumerator SetNoticeDismiss(Transform noticeView)
  {
    yield return new WaitForSeconds(1);
    noticeView.gameObject.SetActive(false);
  }

  private SkinItemConfig getSkinItemConfigByName(string name)
  {
    // Returns null when localSkinList is missing or empty, which is the case until
    // setSkinListViewData has run.
    if (localSkinList != null && localSkinList.Count > 0)
    {
      for (int i = 0; i < localSkinList.Count; i++)
      {
        SkinItemConfig config = localSkinList[i];
        // Compares against the id rendered as text, so "03" would not match id 3.
        if (name == ("" + config.id))
        {
          return config;
        }
      }
    }

    return null;
  }

  /// <summary>
  /// 取消匹配被按下
  /// </summary>
  /// <param name="obj"></param>
  public void onCancelPair(GameObject obj)
  {
    Debugger.Log("onCancelPair");
    UIClass mTips = UIManager.CreateUI(UIType.UI_TeamSelectTips);
    TeamTipsSelected tipsSelected = mTips.obj.GetComponent<TeamTipsSelected>();
    // The tips dialog is shown in variant 2. A button value of 0 closes it with no action; any
    // other value asks to quit the team and shows loading until quitPairResult hides it.
    tipsSelected.setTips(2);
    tipsSelected.setButtonCallback(delegate(int mode, int button)
        {
          if (button == 0)
          {
            return;
          }
          Singleton<Team5v5Manager>.Instance.quitTeam(this.quitPairResult);

          UIManager.showLoading(true);
        }
      );
  }

  private void quitPairResult(bool bSuccess, Team5v5Manager.ERROR_CODE code)
  {
    // Loading is hidden whether or not the quit succeeded. On failure, this screen stays as it is
    // and only the code is logged.
    UIManager.showLoading(false);
    if (bSuccess)
    {
      Debugger.Log("cancelPairResult success");

      UmengUtils.m_builder.SendMessageByID(GAEventType.MATCH_OTRER_TEAM_5v5_CANCEL);

      // On success, StartPair is cleared, this screen is popped if on top, the start screen is
      // created, and the manager is reset.
      Singleton<Team5v5Manager>.Instance.StartPair = false;
      if (UIManager.GetStackTopUIType() == UIType.UI_Team5V5Pre)
      {
        UIManager.PopUI();
      }
      UIManager.CreateUI(UIType.UI_Start);

      Singleton<Team5v5Manager>.Instance.reset();
    }
    else
    {
      Debugger.Log("cancel pair fail code is " + code);
    }
  }

  void OnDestroy()
  {
    StopCoroutine(CountDown());
  }

  private void StartCountDown()
  {
    // Update calls this on every CountDown frame, so the flag makes the coroutine start only once.
    if (isStartCountDown)
    {
      return;
    }
    isStartCountDown = true;

    Debugger.Log("kovo start CountDown");
    StartCoroutine(CountDown());
  }

  private IEnumerator CountDown()
  {
    // These locals shadow the fields of the same names.
    UILabel fronTime = mBattleCountDown.FindChild("time").GetComponent<UILabel>();
    UILabel backgroundTime = mBattleCountDown.FindChild("time").FindChild("time_bg").GetComponent<UILabel>();
    int countDown = 10;
    // Each step waits a second before showing i, so 10 appears after 1 s, 1 after 10 s, and the
    // panel hides at 11 s.
    for (int i = countDown; i > 0; i--)
    {
      yield return new WaitForSeconds(1);
      fronTime.text = i + "";
      backgroundTime.text = i + "";

      if (i == countDown)
      {
        // On the first step (i == 10), the wait label is swapped for the countdown label.
        battleWait.gameObject.SetActive(false);
        mBattleCountDown.gameObject.SetActive(true);
      }

      if (i == 1)
      {
        // Set when 1 is shown, one second before the panel hides and loading appears; skin clicks
        // stop from here on.
        this.isCounDownOver = true;
        yield return new WaitForSeconds(1);
        mBattleCountDown.gameObject.SetActive(false);

        UIManager.showLoading(true);
      }
    }
  }
}
