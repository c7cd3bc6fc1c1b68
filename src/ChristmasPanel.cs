using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ChristmasPanel : MonoBehaviour {
    public static ChristmasPanel Instance = null;

    //预设体中的对象
    private UILabel m_TitleLbl;
    private UILabel m_ActivityTimeLbl;
    private UILabel m_CurrentDaysLbl;
    private UILabel m_ActivityDescLbl;
    private UIButton m_CloseBtn;

    //签到
    private UIPanel m_RewardDragObj;
    private GameObject m_DeerObj;
    private GameObject m_DeerCoinObj;
    private UISprite m_LoginProgressSp;
    private Transform m_Reward1;
    private Transform m_Reward2;
    private Transform m_Reward3;
    public List<DayReward> m_CristmasDayRewardsObj = new List<DayReward>();
    private List<CristmasReward> m_CristmasTotalRewardsObj = new List<CristmasReward>();
    private int m_ActivityDaysNum = 20;//活动持续天数
    private float m_IntervalTime = 10f;//鹿移动速度
    private UISprite m_PlayerCoinSp;
    private UISprite m_PlayerDiamondSp;
    private UILabel m_PlayerCoinLbl;
    private UILabel m_PlayerDiamondLbl;
    private GameObject m_HeroIconObj;
    private GameObject m_HeroAniObj;

    private int m_LoginNum = 1;//累积登陆天数
    private int m_CurrentDayNum = 1;//当前天数
    private bool m_CurrentDayRewardGetFlag = false;
    private List<float> m_PointXList = new List<float>() {
        -320f,
        -205f,
        -15f,
        175f,
        365f,
        555f,
        745f,
        935f,
        1125f,
        1315f,
        1505f,
        1695f,
        1885f
    };
    float m_TweenDuration = 1f;
    public List<SkinItemConfig> skinListCoinfigData { get; private set; }
    public Dictionary<int, SkillData> skillConfigItem { get; private set; }
    private ChristmasActivityData m_ChristmasData;
    private Dictionary<int, ChristmasActivityData.EveryDayLoginLog> m_EveryDayRewardStateDict = new Dictionary<int, ChristmasActivityData.EveryDayLoginLog>();
    private static int flushTime = 0;

    /// <summary>
    /// 解析服务端返回数据
    /// </summary>
    public static void ResolveServerData() {
        ChristmasActivityData data = Singleton<UserDataManager>.Instance.ChristmasRecvData.data;
        flushTime = data.saleActiveResource.flushTime;
        int diffDays = data.saleActiveUser.diffDays;
        int loginCount = data.saleActiveUser.loginCount;
        foreach (ChristmasActivityData.EveryDayLoginLog log in data.everyDayLoginLog) {
            log.diffDays = GetDays4ActivityTimeStamp(data.saleActiveResource.startTime, log.created, 0);
            if (log.receive == 1) {
                log.clientGetState = (int)RewardGetTypeEnum.Geted;
            } else if (log.diffDays < diffDays) {
                log.clientGetState = (int)RewardGetTypeEnum.UnableGet;
            } else if (log.diffDays == diffDays) {
                log.clientGetState = (int)RewardGetTypeEnum.CanGet;
            } else {
                log.clientGetState = (int)RewardGetTypeEnum.UnableGet;
            }
        }
        foreach (ChristmasActivityData.TotalLoginLog log in data.totalLoginLog) {
            if (log.receive == 1) {
                log.clientGetState = (int)RewardGetTypeEnum.Geted;
            } else if (log.receive == 0) {
                if (loginCount >= log.totalDays) {
                    log.clientGetState = (int)RewardGetTypeEnum.CanGet;
                } else {
                    log.clientGetState = (int)RewardGetTypeEnum.UnableGet;
                }
            }
        }
    }

    public static bool CheckIsHaveReward() {
        if (Singleton<UserDataManager>.Instance.ChristmasRecvData == null || Singleton<UserDataManager>.Instance.ChristmasRecvData.data == null)
            return false;
        ResolveServerData();
        ChristmasActivityData data = Singleton<UserDataManager>.Instance.ChristmasRecvData.data;
        int loginCount = data.saleActiveUser.loginCount;//总的登陆天数
        int diffDays = data.saleActiveUser.diffDays;//第几天登陆
        foreach (ChristmasActivityData.EveryDayLoginLog log in data.everyDayLoginLog) {
            if (log.clientGetState == (int)RewardGetTypeEnum.CanGet) {
                return true;
            }
        }
        List<ChristmasTotleAwardConfig> temp = Singleton<UserDataManager>.Instance.mTotalLoginAwardConfig;

        foreach (ChristmasTotleAwardConfig config in temp) {
            ChristmasActivityData.TotalLoginLog log = GetTotalLoginLog(config.total);
            if (log != null) {
                if (log.receive == 0 && loginCount >= config.total) {
                    return true;
                }
            } else {
                if (loginCount >= config.total) {
                    return true;
                }
            }
        }
        return false;
    }

    public static void CheckDataAndOpenUI() {
        if (Singleton<UserDataManager>.Instance.ChristmasRecvData == null || Singleton<UserDataManager>.Instance.ChristmasRecvData.data == null)
            return;
        ResolveServerData();
        if (CheckIsHaveReward()) {
            if (Singleton<UserDataManager>.Instance.getIsFirstGame())
                return;
            if ((int)Singleton<GuideManager>.Instance.guideStep != 0)
                return;//在引导的时候不弹出
            if (UIManager.GetUI(UIType.UI_ChristmasPanel) != null) {
                UIManager.PopUI(UIType.UI_ChristmasPanel);
            }
            UIManager.CreateUI(UIType.UI_ChristmasPanel);
        }
    }

    /// <summary>
    /// 根据累计登陆时间获取领取状态
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    private static ChristmasActivityData.TotalLoginLog GetTotalLoginLog(int day) {
        ChristmasActivityData data = Singleton<UserDataManager>.Instance.ChristmasRecvData.data;
        if (data.totalLoginLog == null)
            return null;
        foreach (ChristmasActivityData.TotalLoginLog log in data.totalLoginLog) {
            if (log.totalDays == day) {
                return log;
            }
        }
        return null;
    }

    /// <summary>
    /// 根据每日登陆时间获取领取状态
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    private static ChristmasActivityData.EveryDayLoginLog GetEveryDayLog(int day) {
        ChristmasActivityData data = Singleton<UserDataManager>.Instance.ChristmasRecvData.data;
        if (data.everyDayLoginLog == null)
            return null;
        ChristmasActivityData.EveryDayLoginLog returnData = null;
        foreach (ChristmasActivityData.EveryDayLoginLog log in data.everyDayLoginLog) {
            if (log.diffDays == day) {
                returnData = log;
                break;
            }
        }
        return returnData;
    }

    // Use this for initialization
    void Start() {
        if (Singleton<UserDataManager>.Instance.ChristmasRecvData == null || Singleton<UserDataManager>.Instance.ChristmasRecvData.data == null) {
            CloseHandler(null);
            return;
        }
        ResolveServerData();
        m_ChristmasData = Singleton<UserDataManager>.Instance.ChristmasRecvData.data;
        long startTime = m_ChristmasData.saleActiveResource.startTime;
        flushTime = m_ChristmasData.saleActiveResource.flushTime;
        long endTime = m_ChristmasData.saleActiveResource.endTime;

        Instance = this;

        if (skinListCoinfigData == null) {
            skinListCoinfigData = Singleton<ConditionManager>.Instance.getSkinConfigItem();
        }
        if (skillConfigItem == null) {
            skillConfigItem = LoadSkill.getSkillDictionary("CSV/skill");
        }
        SetMainDiamodCoinVisible(false);
        m_TitleLbl = transform.FindChild("scaleContainer/title").GetComponent<UILabel>();
        m_ActivityTimeLbl = transform.FindChild("scaleContainer/label_time").GetComponent<UILabel>();
        m_CurrentDaysLbl = transform.FindChild("scaleContainer/label_day").GetComponent<UILabel>();
        m_ActivityDescLbl = transform.FindChild("scaleContainer/label_info").GetComponent<UILabel>();
        m_CloseBtn = transform.FindChild("scaleContainer/Return").GetComponent<UIButton>();

        m_RewardDragObj = transform.FindChild("scaleContainer/listScroll").GetComponent<UIPanel>();
        m_DeerObj = transform.FindChild("scaleContainer/listScroll/reward/reward_Reindeer").gameObject;
        m_DeerCoinObj = transform.FindChild("scaleContainer/listScroll/reward/reward_Reindeer/reward_gold").gameObject;
        m_LoginProgressSp = transform.FindChild("scaleContainer/listScroll/reward/reward_progress").GetComponent<UISprite>();
        m_Reward1 = transform.FindChild("scaleContainer/item_1");
        m_Reward2 = transform.FindChild("scaleContainer/item_2");
        m_Reward3 = transform.FindChild("scaleContainer/item_3");

        m_PlayerCoinLbl = transform.FindChild("MoveContainer/Num_gold/gold_label").GetComponent<UILabel>();
        m_PlayerDiamondLbl = transform.FindChild("MoveContainer/Num_diamond/diamond_label").GetComponent<UILabel>();
        m_PlayerCoinSp = transform.FindChild("MoveContainer/Num_gold/gold_sprite").GetComponent<UISprite>();
        m_PlayerDiamondSp = transform.FindChild("MoveContainer/Num_diamond/diamond_sprite").GetComponent<UISprite>();
        m_HeroIconObj = transform.FindChild("MoveContainer2/skin").gameObject;
        m_HeroIconObj.SetActive(true);
        StartCoroutine("SetSkinActive");
        m_HeroAniObj = transform.FindChild("scaleContainer/hero_ani").gameObject;
        m_HeroAniObj.SetActive(false);

        setPanelGlod();
        setPanelDiamond();

        m_CristmasTotalRewardsObj.Clear();
        for (int i = 1; i <= m_ActivityDaysNum; i++) {
            Transform item = transform.FindChild("scaleContainer/listScroll/reward/reward_box" + i.ToString());
            if (item == null) {
                Debug.LogError("scaleContainer/listScroll/reward/reward_box" + i.ToString());
                continue;
            }
            DayReward rewardItem = new DayReward(item, i);
            m_CristmasDayRewardsObj.Add(rewardItem);
        }

        m_CristmasTotalRewardsObj.Clear();
        m_CristmasTotalRewardsObj.Add(new CristmasReward(m_Reward1));
        m_CristmasTotalRewardsObj.Add(new CristmasReward(m_Reward2));
        m_CristmasTotalRewardsObj.Add(new CristmasReward(m_Reward3));

        RegisterEvent();
        InitUI();
        InitData();
        m_ActivityTimeLbl.text = Singleton<LanguageManager>.Instance.getLanguageByTID("xmas_login_activity_time") + "[FFF818FF]" + DateTime.Parse(Singleton<UserDataManager>.Instance.mChristmasActivityStartTime).ToString("yyyy.MM.dd") + "-" + DateTime.Parse(Singleton<UserDataManager>.Instance.mChristmasActivityEndTime).ToString("yyyy.MM.dd");

    }

    IEnumerator SetSkinActive() {
        yield return 0;
        m_HeroIconObj.gameObject.SetActive(false);
    }

    static DateTime TimeStamp2Date(long stamp) {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        DateTime date = startTime.AddMilliseconds(stamp);
        return date;
    }

    static int GetDays4ActivityTimeStamp(long startTime, long timeStamp, int updateTime) {
        int startDays = TimeStamp2Date(timeStamp).DayOfYear - (TimeStamp2Date(timeStamp).Date - TimeStamp2Date(startTime).Date).Days;
        int days = 0;
        DateTime endDate = TimeStamp2Date(timeStamp);
        if (endDate.Hour > updateTime) {
            days = endDate.DayOfYear - startDays + 1;
        } else {
            days = endDate.DayOfYear - 1 - startDays + 1;
        }
        return days;
    }

    private void InitData() {
        m_EveryDayRewardStateDict.Clear();
        m_CurrentDayNum = m_ChristmasData.saleActiveUser.diffDays;
        m_LoginNum = m_ChristmasData.saleActiveUser.loginCount;
        List<int> days = new List<int>();
        int zeroIndex = 0;
        foreach (ChristmasActivityData.EveryDayLoginLog log in m_ChristmasData.everyDayLoginLog) {
            if (!m_EveryDayRewardStateDict.ContainsKey(log.diffDays)) {
                days.Add(log.diffDays);
                zeroIndex = log.diffDays > zeroIndex ? log.diffDays : zeroIndex;
                m_EveryDayRewardStateDict.Add(log.diffDays, log);
            }
        }
        days.Remove(zeroIndex);
        days.Sort();
        days.Reverse();

        InitTotalRewardsUI();
        InitEveryDayRewardUI();

        ChristmasActivityData.EveryDayLoginLog tempData = m_EveryDayRewardStateDict.ContainsKey(m_CurrentDayNum) ? m_EveryDayRewardStateDict[m_CurrentDayNum] : null;
        if (tempData != null && tempData.receive == 0) {
            if (days.Count > 0)
                SetActivityDays(days[0]);
            else
                SetActivityDays(0);
            JsonObject autojson = new JsonObject();
            autojson.encode("userId", Singleton<UserDataManager>.Instance.UserId);
            autojson.encode("opType", m_CurrentDayNum);
            autojson.encode("hardId", DeviceHelper.getDeviceId());
            autojson.encode("channelId", NetForNotice.Instance.GetChannel());
            autojson.encode("type", 0);
            string r = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_ChristmasActivityGetReward, autojson, string.Empty, RecvGetDaysReward);
        } else {
            SetActivityDays(m_CurrentDayNum);
        }
    }

    //自动领取当天的登陆奖励
    private void RecvGetDaysReward(NetData netData) {
        if (netData._isSuccess && netData._data.Length > 0) {
            GetChristmasRewardReturnData data = LitJson.JsonMapper.ToObject<GetChristmasRewardReturnData>(netData._data);
            if (data.code == 0) {
                if (data.data.type == 3) {
                    LorvelixUtils.ReportHaveHeroNew(data.data.heroId);
                } else if (data.data.type == 2) {
                    LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_CHRISTMAS_REWARD_TOTAL_REWARD, data.data.count);
                }
                LorvelixUtils.ReportCristmasDayReward(0, data.data.type, data.data.count);
                AddReward(data.data);
                SetActivityDays(data.data.optype, true, data.data);
                Singleton<UserDataManager>.Instance.ChristmasRecvData.data.everyDayLoginLog = data.data.everyDayLoginLog;
                ResolveServerData();
            } else if (data.code == -101) {
                Singleton<UserDataManager>.Instance.mSaleActiveOpen = false;
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("xmas_login_finish_tips"), new Vector3(0f, Screen.height / 10f * 2f, 0f));
                SetActivityDays(m_CurrentDayNum);
                Debug.LogError(data.message);
            } else {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("get_reward_failed"), new Vector3(0f, Screen.height / 10f * 2f, 0f));
                SetActivityDays(m_CurrentDayNum);
                Debug.LogError(data.message);
            }
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventChristmasUpdate, null);
        }
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    /// <param name="data"></param>
    public void AddReward(GetChristmasRewardReturnData.GetRewardReturnDataClass data) {
        if (data == null)
            return;
        if (data.type == (int)RewardTypeEnum.Coin) {
            //金币
            if (data.count > 0)
                Singleton<UserDataManager>.Instance.addCoin(data.count);
        } else if (data.type == (int)RewardTypeEnum.Diamond) {
            //钻石
            if (data.count > 0)
                Singleton<UserDataManager>.Instance.DiamondNum = Singleton<UserDataManager>.Instance.DiamondNum + data.count;
        } else if (data.type == (int)RewardTypeEnum.Hero) {
            //英雄
#if UNITY_IOS
            if (Singleton<DataManager>.Instance.isNeedReview) {
                if (Singleton<UserDataManager>.Instance.getSkinIdAll(data.awardId) == -1) {
                    return;
                }
            }
#endif
            Singleton<UserDataManager>.Instance.setUnlockSkinId(data.heroId, true);
        }
    }

    private void InitEveryDayRewardUI() {
        List<ChristmasDayAwardConfig> temp = Singleton<UserDataManager>.Instance.mEveryDayLoginAwardConfig;
        DayReward item;
        for (int i = 0; i < temp.Count; i++) {
            if (i < m_CristmasDayRewardsObj.Count) {
                item = m_CristmasDayRewardsObj[i];
                item.gameObject.SetActive(true);
                item.SetRewardData(temp[i]);
                item.SetState(GetEveryDayLog(i + 1));
            }
        }
        for (int j = m_CristmasDayRewardsObj.Count - 1; j > temp.Count - 1; j--) {
            m_CristmasDayRewardsObj[j].gameObject.SetActive(false);
        }
    }

    private void InitTotalRewardsUI() {
        List<ChristmasTotleAwardConfig> temp = Singleton<UserDataManager>.Instance.mTotalLoginAwardConfig;

        CristmasReward item;
        Vector3 pos = m_CristmasTotalRewardsObj[1].transform.localPosition;
        if (temp.Count == 1) {
            pos.x = 0;
            m_CristmasTotalRewardsObj[0].transform.localPosition = pos;
        } else if (temp.Count == 2) {
            pos.x = -160f;
            m_CristmasTotalRewardsObj[0].transform.localPosition = pos;
            pos.x = 160f;
            m_CristmasTotalRewardsObj[1].transform.localPosition = pos;
        } else {
            pos.x = -240f;
            m_CristmasTotalRewardsObj[0].transform.localPosition = pos;
            pos.x = 0;
            m_CristmasTotalRewardsObj[1].transform.localPosition = pos;
            pos.x = 240f;
            m_CristmasTotalRewardsObj[2].transform.localPosition = pos;
        }
        for (int i = 0; i < temp.Count; i++) {
            if (i < m_CristmasTotalRewardsObj.Count) {
                item = m_CristmasTotalRewardsObj[i];
                item.gameObject.SetActive(true);
                item.SetRewardData(temp[i]);
                item.SetState(GetTotalLoginLog(temp[i].total));
            }
        }
        for (int j = m_CristmasTotalRewardsObj.Count - 1; j > temp.Count - 1; j--) {
            m_CristmasTotalRewardsObj[j].gameObject.SetActive(false);
        }
    }

    void OnDestroy() {
        SetMainDiamodCoinVisible(true);
        UnregisterEvent();
    }

    //绑定界面事件
    private void RegisterEvent() {
        UIEventListener.Get(m_CloseBtn.gameObject).onClick = CloseHandler;
    }

    private void UnregisterEvent() {

    }

    public class DayReward {
        public GameObject gameObject;//自己
        public Transform transform;//自己的Trans
        public int index = 0;//序号
        public GameObject m_BoxOpenObj;//开箱子的宝箱
        public GameObject m_BoxDisableObj;//不能领取时的宝箱
        public GameObject m_BoxCloseObj;//可领取但未开启宝箱
        public UISpriteAnimation m_BoxEffect;//宝箱开启时动画
        public ChristmasDayAwardConfig mData;
        public UILabel m_TimeLbl;//当前是第几天
        public UISprite m_TimeBg;//时间条背景
        public GameObject m_TipsObj;//tips
        public UILabel m_TipsLbl;//tips次数
        public UISprite m_TipsSp;//tips图标

        public DayReward(Transform item, int index) {
            this.gameObject = item.gameObject;
            this.transform = item;
            this.index = index;
            m_BoxOpenObj = item.FindChild(string.Format("reward_box{0}_open", index.ToString())).gameObject;
            m_BoxDisableObj = item.FindChild(string.Format("reward_box{0}_disable", index.ToString())).gameObject;
            m_BoxCloseObj = item.FindChild(string.Format("reward_box{0}_close", index.ToString())).gameObject;
            m_BoxEffect = item.FindChild(string.Format("reward_box{0}_fx", index.ToString())).GetComponent<UISpriteAnimation>();
            m_TimeLbl = item.FindChild("reward_time").GetComponent<UILabel>();
            m_TimeBg = item.FindChild("reward_time/sprite").GetComponent<UISprite>();
            m_TipsObj = item.FindChild("tips").gameObject;
            m_TipsLbl = item.FindChild("tips/reward_coin").GetComponent<UILabel>();
            m_TipsSp = item.FindChild("tips/sprite").GetComponent<UISprite>();

            m_TipsObj.SetActive(false);
            m_BoxEffect.gameObject.SetActive(false);
            UIEventListener.Get(gameObject).onPress = delegate (GameObject go, bool state) {
                m_TipsObj.SetActive(state);
            };
        }

        public void SetRewardData(ChristmasDayAwardConfig data) {
            this.mData = data;
            if (data.type == (int)RewardTypeEnum.Diamond) {
                m_TipsSp.spriteName = "gem";
            } else {
                m_TipsSp.spriteName = "coin";
            }
            m_TipsLbl.text = data.num.ToString();
            m_TimeLbl.text = DateTime.Parse(data.day).ToString("MM-dd");
            m_TimeBg.color = index <= Singleton<UserDataManager>.Instance.ChristmasRecvData.data.saleActiveUser.diffDays ? new Color(131f / 255f, 176f / 255f, 244f / 255f) : new Color(168f / 255f, 168f / 255f, 168f / 255f);
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="state"></param>
        public void SetState(ChristmasActivityData.EveryDayLoginLog state) {
            if (state == null) {
                m_BoxOpenObj.SetActive(false);
                m_BoxDisableObj.SetActive(true);
                m_BoxCloseObj.SetActive(false);
            } else {
                m_BoxOpenObj.SetActive(state.clientGetState == (int)RewardGetTypeEnum.Geted);
                m_BoxDisableObj.SetActive(state.clientGetState == (int)RewardGetTypeEnum.UnableGet);
                m_BoxCloseObj.SetActive(state.clientGetState == (int)RewardGetTypeEnum.CanGet);
            }
        }

        public void PlayCoinAnim() {
            m_BoxEffect.gameObject.SetActive(true);
            m_BoxEffect.Play();
            m_BoxOpenObj.SetActive(true);
            m_BoxDisableObj.SetActive(false);
            m_BoxCloseObj.SetActive(false);

        }
    }

    public class CristmasReward {
        public GameObject gameObject;//自己
        public Transform transform;//自己的Trans
        public UILabel m_NameLbl;//名称
        public UILabel m_DayLbl;//累积登陆
        public UIButton m_ButtonOk;//领取按钮可用
        public UISprite m_ButtonComplete;//领取按钮已领取图标
        public UISprite m_ButtonDisable;//领取按钮不可用
        public GameObject m_RewardHeroObj;//奖励英雄
        public GameObject m_RewardCoinObj;//奖励金币
        public GameObject m_RewardDiamondObj;//奖励钻石
        public UISprite m_HeroIconSp;
        public UILabel m_HeroHpLbl;//英雄血量
        public List<UISprite> m_SkillIcons = new List<UISprite>();//英雄技能
        public UILabel m_CountLbl;//金币和钻石数量
        private GameObject m_TipsObj;//tips

        private ChristmasTotleAwardConfig mData;

        public CristmasReward(Transform item) {
            this.gameObject = item.gameObject;
            this.transform = item;
            m_NameLbl = item.transform.FindChild("name").GetComponent<UILabel>();
            m_DayLbl = item.transform.FindChild("label_day").GetComponent<UILabel>();
            m_ButtonOk = item.transform.FindChild("button_ok").GetComponent<UIButton>();
            m_ButtonComplete = item.transform.FindChild("button_complete").GetComponent<UISprite>();
            m_ButtonDisable = item.transform.FindChild("button_disable").GetComponent<UISprite>();
            m_RewardHeroObj = item.transform.FindChild("hero").gameObject;
            m_RewardCoinObj = item.transform.FindChild("gold").gameObject;
            m_RewardDiamondObj = item.transform.FindChild("diamond").gameObject;
            m_HeroIconSp = item.transform.FindChild("hero/herosprite").GetComponent<UISprite>();
            m_HeroHpLbl = item.transform.FindChild("hero/hps").GetComponent<UILabel>();
            m_CountLbl = item.transform.FindChild("count").GetComponent<UILabel>();
            m_TipsObj = item.transform.FindChild("tips").gameObject;
            m_TipsObj.SetActive(false);
            for (int i = 1; i <= 3; i++) {
                UISprite spr = item.transform.FindChild("hero/skills/skillicon" + i.ToString()).GetComponent<UISprite>();
                m_SkillIcons.Add(spr);
            }

            UIEventListener.Get(m_ButtonOk.gameObject).onClick = GetReward;
            UIEventListener.Get(m_RewardHeroObj).onPress = delegate (GameObject go, bool state) {
                m_TipsObj.SetActive(state);
            };
        }

        public void SetRewardData(ChristmasTotleAwardConfig data) {
            this.mData = data;
            int type = data.type;
            m_RewardHeroObj.SetActive(type == (int)ChristmasPanel.RewardTypeEnum.Hero);
            m_RewardDiamondObj.SetActive(type == (int)ChristmasPanel.RewardTypeEnum.Diamond);
            m_RewardCoinObj.SetActive(type == (int)ChristmasPanel.RewardTypeEnum.Coin);
            m_DayLbl.text = string.Format(Singleton<LanguageManager>.Instance.getLanguageByTID("nyear_login_addupcount_desc"), mData.total);
            if (type == (int)ChristmasPanel.RewardTypeEnum.Hero) {
                initHeroItem(data.heroId);
            } else if (type == (int)ChristmasPanel.RewardTypeEnum.Diamond) {
                InitDiamondItem(data.num);
            } else {
                InitCoinItem(data.num);
            }
        }

        private void InitCoinItem(int num) {
            m_NameLbl.text = Singleton<LanguageManager>.Instance.getLanguageByTID("Golden");
            m_CountLbl.text = num.ToString();
        }

        private void InitDiamondItem(int num) {
            m_NameLbl.text = Singleton<LanguageManager>.Instance.getLanguageByTID("result_reward_diamond");
            m_CountLbl.text = num.ToString();
        }

        public void initHeroItem(int id) {
            SkinItemConfig data = null;
            foreach (SkinItemConfig skinItemConfig in ChristmasPanel.Instance.skinListCoinfigData) {
                if (skinItemConfig.id == id) {
                    data = skinItemConfig;
                    break;
                }
            }
            m_NameLbl.text = Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_name_{0}", data.id));
            m_HeroIconSp.spriteName = string.Format("char_{0}", data.skinId);
            m_HeroHpLbl.text = data.hp.ToString();
            m_CountLbl.text = string.Empty;

            if (ChristmasPanel.Instance.skillConfigItem != null) {
                string[] ids = data.skillIds.Split(new char[] { ';' });
                int j = 0;
                foreach (string skillId in ids) {
                    if (skillId == string.Empty) {
                        continue;
                    }
                    if (ChristmasPanel.Instance.skillConfigItem.ContainsKey(int.Parse(skillId))) {
                        SkillData skillConfig = ChristmasPanel.Instance.skillConfigItem[int.Parse(skillId)];
                        m_SkillIcons[j].gameObject.SetActive(true);
                        m_SkillIcons[j].GetComponent<UIButton>().normalSprite = skillConfig.icon;
                        m_SkillIcons[j].spriteName = skillConfig.icon;
                        Transform container = m_TipsObj.transform.FindChild("info" + (j + 1));
                        if (container != null) {
                            NGUITools.SetActive(container.gameObject, true);
                            container.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_des_" + skillConfig.ContentID);
                            container.FindChild("name").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + skillConfig.ContentID);
                        }
                    }
                    j++;
                }
                for (int i = 0; i < 3 - j; i++) {
                    m_SkillIcons[3 - i - 1].gameObject.SetActive(false);

                }
                for (int i = 3; i > j; i--) {
                    NGUITools.SetActive(m_TipsObj.transform.FindChild("info" + i).gameObject, false);

                }
            }
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        /// <param name="state"></param>
        public void SetState(ChristmasActivityData.TotalLoginLog data) {
            ChristmasActivityData mData = Singleton<UserDataManager>.Instance.ChristmasRecvData.data;
            if (data == null) {
                m_ButtonComplete.gameObject.SetActive(false);
                m_ButtonOk.gameObject.SetActive(mData.saleActiveUser.loginCount >= this.mData.total);
                m_ButtonDisable.gameObject.SetActive(mData.saleActiveUser.loginCount < this.mData.total);
            } else {
                m_ButtonComplete.gameObject.SetActive(data.clientGetState == (int)RewardGetTypeEnum.Geted);
                m_ButtonOk.gameObject.SetActive(data.clientGetState == (int)RewardGetTypeEnum.CanGet);
                m_ButtonDisable.gameObject.SetActive(data.clientGetState == (int)RewardGetTypeEnum.UnableGet);
            }
        }

        public void GetReward(GameObject go) {
            //请求总累计登陆中的指定天的奖励
            JsonObject autojson = new JsonObject();
            autojson.encode("userId", Singleton<UserDataManager>.Instance.UserId);
            autojson.encode("opType", mData.total);
            autojson.encode("channelId", NetForNotice.Instance.GetChannel());
            autojson.encode("hardId", DeviceHelper.getDeviceId());
            autojson.encode("type", 1);
            string r = Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_ChristmasActivityGetReward, autojson, string.Empty, RecvData);
        }

        public void RecvData(NetData netData) {
            if (netData._isSuccess && netData._data.Length > 0) {
                GetChristmasRewardReturnData data = LitJson.JsonMapper.ToObject<GetChristmasRewardReturnData>(netData._data);
                if (data.code == 0) {
                    LorvelixUtils.ReportCristmasDayReward(data.data.optype, data.data.type, data.data.count);
                    ChristmasPanel.Instance.AddReward(data.data);
                    Singleton<UserDataManager>.Instance.ChristmasRecvData.data.totalLoginLog = data.data.totalLoginLog;
                    ResolveServerData();
                    EventDispatcher.instance.InvokeEvent(EventNameList.eEventChristmasUpdate, null);
                    if (data.data.type == 3) {
                        LorvelixUtils.ReportHaveHeroNew(data.data.heroId);
                    } else if (data.data.type == 2) {
                        LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_CHRISTMAS_REWARD_TOTAL_REWARD, data.data.count);
                    }
                    if (ChristmasPanel.Instance != null) {
                        ChristmasPanel.Instance.InitTotalRewardsUI();
                        if (data.data.type == (int)ChristmasPanel.RewardTypeEnum.Hero) {
                            Singleton<UserDataManager>.Instance.setUnlockSkinId(data.data.heroId, true);
                            ChristmasPanel.Instance.m_HeroIconObj.SetActive(true);
                            GameObject goInstantiate = UnityEngine.Object.Instantiate(ChristmasPanel.Instance.m_HeroAniObj);
                            goInstantiate.transform.parent = ChristmasPanel.Instance.transform.FindChild("AnimPanel");
                            goInstantiate.transform.localScale = Vector3.one;
                            goInstantiate.transform.localRotation = Quaternion.identity;
                            goInstantiate.name = "heroAnim";
                            goInstantiate.transform.position = transform.position;

                            SkinItemConfig _skinItemConfig = null;
                            foreach (SkinItemConfig skinItemConfig in ChristmasPanel.Instance.skinListCoinfigData) {
                                if (skinItemConfig.id == mData.heroId) {
                                    _skinItemConfig = skinItemConfig;
                                    break;
                                }
                            }
                            goInstantiate.transform.FindChild("hero/hps").GetComponent<UILabel>().text = _skinItemConfig.hp.ToString();
                            goInstantiate.transform.FindChild("hero/herosprite").GetComponent<UISprite>().spriteName = string.Format("char_{0}", _skinItemConfig.skinId);
                            if (ChristmasPanel.Instance.skillConfigItem != null) {
                                string[] ids = _skinItemConfig.skillIds.Split(new char[] { ';' });
                                int j = 0;
                                foreach (string skillId in ids) {
                                    if (skillId == string.Empty) {
                                        continue;
                                    }
                                    if (ChristmasPanel.Instance.skillConfigItem.ContainsKey(int.Parse(skillId))) {
                                        SkillData skillConfig = ChristmasPanel.Instance.skillConfigItem[int.Parse(skillId)];
                                        UISprite skillIcon = goInstantiate.transform.FindChild("hero/skills/skillicon" + (j + 1).ToString()).GetComponent<UISprite>();
                                        skillIcon.gameObject.SetActive(true);
                                        skillIcon.spriteName = skillConfig.icon;
                                    }
                                    j++;
                                }
                                for (int i = 0; i < 3 - j; i++) {
                                    UISprite skillIcon = goInstantiate.transform.FindChild("hero/skills/skillicon" + (3 - i).ToString()).GetComponent<UISprite>();
                                    skillIcon.gameObject.SetActive(false);
                                }
                            }


                            goInstantiate.SetActive(true);
                            TweenPosition tweenPos = goInstantiate.GetComponent<TweenPosition>();
                            tweenPos.worldSpace = true;
                            tweenPos.from = transform.position;
                            tweenPos.to = ChristmasPanel.Instance.m_HeroIconObj.transform.position;
                            tweenPos.PlayForward();

                            EventDelegate.Set(tweenPos.onFinished, delegate () {
                                UnityEngine.Object.Destroy(goInstantiate);
                                ChristmasPanel.Instance.m_HeroIconObj.SetActive(false);
                            });
                            return;
                        } else {
                            ChristmasPanel.Instance.StartCoroutine(ChristmasPanel.Instance.RewardTweenAni(data.data, transform));
                        }

                    }
                } else if (data.code == -101) {
                    Singleton<UserDataManager>.Instance.mSaleActiveOpen = false;
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("xmas_login_finish_tips"), new Vector3(0f, Screen.height / 10f * 2f, 0f));
                    Debug.LogError(data.message);
                } else {
                    Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("get_reward_failed"), new Vector3(0f, Screen.height / 10f * 2f, 0f));
                    Debug.LogError(data.message);
                }
                EventDispatcher.instance.InvokeEvent(EventNameList.eEventChristmasUpdate, null);
            }
        }
    }

    public enum RewardGetTypeEnum {
        UnableGet = 1,//1还未达到条件
        CanGet,//2已满足条件可以领取
        Geted,//3已领取
        OverTime//4已过期
    }
    public enum RewardTypeEnum {
        Coin = 1,//金币
        Diamond = 2,//钻石
        Hero = 3,//英雄
    }

    private void InitUI() {
        m_TitleLbl.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_desc_valentine_1");
        m_CurrentDaysLbl.text = string.Format(Singleton<LanguageManager>.Instance.getLanguageByTID("nyear_login_daycount_desc"), m_ChristmasData.saleActiveUser.loginCount);
        m_ActivityDescLbl.text = Singleton<LanguageManager>.Instance.getLanguageByTID("nyear_login_activity_desc");
    }

    //设置活动进度条
    private void SetActivityDays(int num, bool isTween = false, GetChristmasRewardReturnData.GetRewardReturnDataClass data = null) {

        m_DeerCoinObj.SetActive(true);
        if (num <= 5) {
            m_RewardDragObj.transform.localPosition = new Vector3(-376f, 54f, 0f);
            m_RewardDragObj.clipOffset = new Vector3(376f, 0f, 0f);
        } else if (num > 5 && num <= 10) {
            m_RewardDragObj.transform.localPosition = new Vector3(-1336f, 54f, 0f);
            m_RewardDragObj.clipOffset = new Vector3(1336f, 0f, 0f);
        } else if (num > 10 && num <= 15) {
            m_RewardDragObj.transform.localPosition = new Vector3(-2279f, 54f, 0f);
            m_RewardDragObj.clipOffset = new Vector3(2279f, 0f, 0f);
        } else {
            m_RewardDragObj.transform.localPosition = new Vector3(-3209f, 54f, 0f);
            m_RewardDragObj.clipOffset = new Vector3(3209f, 0f, 0f);
        }
        if (num > m_ActivityDaysNum)
            num = m_ActivityDaysNum;
        else if (num < 0)
            num = 0;
        float progress = num <= 0 ? 0f : (float)(num - 1) / (float)(m_ActivityDaysNum - 1);
        Vector3 targetPos = m_DeerObj.transform.localPosition;
        if (isTween) {
            if (num <= 0 || data == null)
                return;

            List<ChristmasDayAwardConfig> temp = Singleton<UserDataManager>.Instance.mEveryDayLoginAwardConfig;
            if (temp.Count < num)
                return;
            m_LoginProgressSp.fillAmount = progress;
            m_CristmasDayRewardsObj[num - 1].PlayCoinAnim();
            StartCoroutine(RewardTweenAni(data, m_CristmasDayRewardsObj[num - 1].transform));
        } else {
            m_DeerObj.transform.localPosition = targetPos;
            m_LoginProgressSp.fillAmount = progress;
        }

    }

    private void setPanelGlod() {
        m_PlayerCoinLbl.text = Singleton<UserDataManager>.Instance.CoinNum.ToString();
    }

    private void setPanelDiamond() {
        m_PlayerDiamondLbl.text = Singleton<UserDataManager>.Instance.DiamondNum.ToString();
    }

    private IEnumerator RewardTweenAni(GetChristmasRewardReturnData.GetRewardReturnDataClass data, Transform fromTrans) {
        string animPath = string.Empty;
        Transform toTrans = null;
        if (data.type == (int)RewardTypeEnum.Hero)
            yield break;
        if (data.type == (int)RewardTypeEnum.Diamond) {
            animPath = "prefab/Animator/diamond_ani";
            toTrans = m_PlayerDiamondSp.transform;
        } else {
            animPath = "prefab/Animator/gold_ani";
            toTrans = m_PlayerCoinSp.transform;
        }
        GameObject animContainer = gameObject.transform.FindChild("AnimPanel").gameObject;
        GameObject animRootView = NGUITools.AddChild(animContainer, Resources.Load(animPath) as GameObject);
        animRootView.transform.position = fromTrans.position;
        int len = data.count >= animRootView.transform.childCount ? animRootView.transform.childCount : data.count;
        float duration = 0f;
        for (int i = 0; i < len; i++) {
            GameObject animChild = animRootView.transform.GetChild(i).gameObject;
            TweenTransform tweenTrans = animChild.GetComponent<TweenTransform>();
            TweenAlpha tweenAlpha = animChild.GetComponent<TweenAlpha>();
            tweenTrans.to = toTrans;
            duration = tweenTrans.duration + tweenTrans.delay > duration ? tweenTrans.duration + tweenTrans.delay : duration;
            animChild.SetActive(true);
            if (tweenAlpha) {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }
            EventDelegate.Set(tweenTrans.onFinished, delegate () {
                DestroyObject(animChild);
                if (fromTrans != null) {
                    Transform lightObj = fromTrans.FindChild(fromTrans.name + "_fx");
                    if (lightObj != null) {
                        lightObj.gameObject.SetActive(false);
                    }
                }
            });
        }
        DestroyObject(animRootView, duration + 0.2f);
        yield return new WaitForSeconds(duration);
        StartCoroutine(PlayAutoNum(data));
    }

    private IEnumerator PlayAutoNum(GetChristmasRewardReturnData.GetRewardReturnDataClass data) {
        int currentNum = 0;
        UILabel lbl = m_PlayerCoinLbl;
        if (data.type == (int)RewardTypeEnum.Diamond) {
            lbl = m_PlayerDiamondLbl;
            currentNum = int.Parse(m_PlayerDiamondLbl.text);
        } else {
            currentNum = int.Parse(m_PlayerCoinLbl.text);
        }
        int tempNum = 0;
        float timer = 1.5f;
        int runCounts = (int)(timer / Time.deltaTime);
        int runAdd = 0;
        if (data.count <= runCounts) {
            runAdd = 1;
            runCounts = data.count;
        } else {
            runAdd = data.count / runCounts;
        }
        while (timer >= 0 && tempNum < runCounts) {
            yield return 0;
            tempNum++;
            currentNum += runAdd;
            lbl.text = currentNum.ToString();
            int yu = data.count % runCounts;
            if (yu > 0 && tempNum == runCounts - 1) {
                currentNum += yu;
                lbl.text = currentNum.ToString();
            }
            timer -= Time.deltaTime;
        }
        if (data.type == (int)RewardTypeEnum.Diamond) {
            lbl.text = Singleton<UserDataManager>.Instance.DiamondNum.ToString();
        } else {
            lbl.text = Singleton<UserDataManager>.Instance.CoinNum.ToString();
        }
        PlayAddNumAnimation(data);
    }

    private void PlayAddNumAnimation(GetChristmasRewardReturnData.GetRewardReturnDataClass data) {
        Transform moveContainerTrans = gameObject.transform.FindChild("MoveContainer");
        GameObject targetObj = null;
        if (data.type == (int)RewardTypeEnum.Diamond) {
            targetObj = moveContainerTrans.FindChild("Num_diamond/diamond").gameObject;
        } else {
            targetObj = moveContainerTrans.FindChild("Num_gold/gold").gameObject;
        }
        if (targetObj != null) {
            UILabel temp_numLbl = targetObj.transform.FindChild("Number").GetComponent<UILabel>();
            temp_numLbl.text = data.count.ToString();
            targetObj.gameObject.SetActive(true);
            TweenPosition tweenPos = targetObj.GetComponent<TweenPosition>();
            TweenAlpha tweenAlpha = targetObj.GetComponent<TweenAlpha>();
            if (tweenPos) {
                tweenPos.ResetToBeginning();
                tweenPos.PlayForward();
                EventDelegate.Set(tweenPos.onFinished, delegate () {
                    targetObj.gameObject.SetActive(false);
                });
            }
            if (tweenAlpha) {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }
        }
    }

    private void CloseHandler(GameObject go) {
        UIManager.PopUI();
    }

    //主界面金币和钻石显示与隐藏
    private void SetMainDiamodCoinVisible(bool isShow) {
        GameObject goStartUI = UIManager.GetUI(UIType.UI_Start);
        if (goStartUI) {
            LoginPanelManager panelScp = goStartUI.GetComponent<LoginPanelManager>();
            if (panelScp) {
                if (isShow) {
                    panelScp.showGoldAndDiamondUI();
                } else {
                    panelScp.hideGoldAndDiamondUI();
                }
            }
        }
    }
}
