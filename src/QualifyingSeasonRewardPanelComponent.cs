/*
 * Runs the season reward chest. Clicking the box asks the server for the season reward, and the
 * response handler opens the chest, builds one display item per reward (gold, diamond, each
 * granted hero skin), lays them out in a row and reveals them one by one through the ShowCard
 * coroutine. The handler also writes the new coin, diamond and score totals into UserDataManager,
 * unlocks the granted skins and raises refresh events. It subscribes to the reward response in
 * Start, unsubscribes in OnDestroy, and tells the owning info panel to start its next-button
 * timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QualifyingSeasonRewardPanelComponent : MonoBehaviour
{
    [SerializeField]
    [Tooltip("翻牌间隔时间")]
    private float _intervals;

    [SerializeField]
    [Tooltip("隐藏宝箱时间")]
    private float _hideBoxTime;

    [Tooltip("宝箱打开粒子节点")]
    [SerializeField]
    private GameObject _particleNode;

    [SerializeField]
    [Tooltip("宝箱节点")]
    private GameObject _boxNode;

    [SerializeField]
    [Tooltip("金币节点")]
    private GameObject _goldNode;

    [Tooltip("宝石节点")]
    [SerializeField]
    private GameObject _diamondNode;

    [SerializeField]
    [Tooltip("金币数")]
    private UILabel _glod;

    [Tooltip("宝石数")]
    [SerializeField]
    private UILabel _diamond;

    [SerializeField]
    [Tooltip("宝箱动画组件")]
    private Animation _boxAnimationComponent;

    [SerializeField]
    [Tooltip("普通英雄预制体")]
    private GameObject _normalHeroCardPrefab;

    [SerializeField]
    [Tooltip("超级英雄预制体")]
    private GameObject _superHeroCardPrefab;

    [Tooltip("界面关闭按钮")]
    [SerializeField]
    private GameObject _closeButtonNode;

    [SerializeField]
    private QualifyingInfoPanelComponent _qualifyingInfoPanelComponent;

    /// <summary>
    /// X offsets are indexed by card count minus one. One card sits at 0; four cards sit at -480,
    /// -160, 160 and 480. More than four rewards are centred using the four-card spacing.
    /// </summary>
    private int[][] POS_X = new int[][] { new int[1], new int[] { -200, 200 }, new int[] { -350, 0, 350 }, new int[] { -480, -160, 160, 480 } };

    /// <summary>
    /// Set on the first successful response so a repeated response does not open the chest or build
    /// items again.
    /// </summary>
    private bool isClick = false;

    void Start()
    {
        QualifyingNetManager.Instance.SeasonRewardHandle += S2C_SeasonRewardHandle;
    }

    void OnDestroy()
    {
        QualifyingNetManager.Instance.SeasonRewardHandle -= S2C_SeasonRewardHandle;
    }

    public void OnCliclBox()
    {
        // The request is sent only when a particle node is assigned.
        if (_particleNode != null)
        {
            QualifyingNetManager.Instance.C2S_SeasonReward();
        }
    }

    public void OnClickClose()
    {
        _qualifyingInfoPanelComponent.RemoveSelf();
    }

    private void S2C_SeasonRewardHandle(QualifyingNetConfig.SeasonRewardBase netData)
    {
        // Any nonzero code shows the close button and leaves the chest closed; isClick stays
        // false, so another box click can retry.
        if (netData.code != 0)
        {
            _closeButtonNode.SetActive(true);
            return;
        }

        if (isClick == true)
        {
            return;
        }

        isClick = true;
        if (_qualifyingInfoPanelComponent != null)
        {
            _qualifyingInfoPanelComponent.StartShowNext();
        }

        _boxAnimationComponent.Play("open");
        // HideBox runs after _hideBoxTime seconds, removing the chest while the reward items
        // remain.
        Invoke("HideBox", _hideBoxTime);
        _particleNode.SetActive(true);
        List<SkinItemConfig> heroConfigItemList = ConditionManager.Instance.getSkinConfigItem();
        Dictionary<int, SkillData> skillDic = LoadSkill.getSkillDictionary("CSV/skill");
        List<GameObject> shoeTmpeItemList = new List<GameObject>();
        // Maps skinId strings to configs so the comma-separated skin ids from the server can be
        // matched; Dictionary.Add throws on a duplicate skinId.
        Dictionary<string, SkinItemConfig> heroTmpeDictionary = new Dictionary<string, SkinItemConfig>();
        for(int i = 0; i < heroConfigItemList.Count; i++)
        {
            heroTmpeDictionary.Add(heroConfigItemList[i].skinId, heroConfigItemList[i]);
        }
        QualifyingNetConfig.SeasonRewardData data = netData.data;
        UserDataManager.Instance.QualifyingScore = data.score;
        if (data.coin > 0)
        {
            // Hidden now so ShowCard can reveal it in turn with the other items.
            _goldNode.SetActive(false);
            // The server's coin value is treated as the new total: the label shows its difference
            // from the stored CoinNum, e.g. stored 1000 and server 1500 shows 500. This must run
            // before CoinNum is overwritten with data.coin below.
            _glod.text = (data.coin - UserDataManager.Instance.CoinNum).ToString();
            QualifyingNetManager.Instance.DebugLog("data.coin", data.coin.ToString());
            QualifyingNetManager.Instance.DebugLog("UserDataManager.Instance.CoinNum", UserDataManager.Instance.CoinNum.ToString());
            shoeTmpeItemList.Add(_goldNode);
        }
        if (data.diamond > 0)
        {
            _diamondNode.SetActive(false);
            // Same difference rule as gold, against the stored DiamondNum.
            _diamond.text = (data.diamond - UserDataManager.Instance.DiamondNum).ToString();
            QualifyingNetManager.Instance.DebugLog("data.diamond", data.diamond.ToString());
            QualifyingNetManager.Instance.DebugLog("UserDataManager.Instance.DiamondNum", UserDataManager.Instance.DiamondNum.ToString());
            shoeTmpeItemList.Add(_diamondNode);
        }
        if (string.IsNullOrEmpty(data.skin) == false)
        {
            // E.g. "1001,2003" gives two skin ids; ids missing from the config are skipped.
            string[] skins = data.skin.Split(',');
            for (int i = 0; i < skins.Length; i++)
            {
                SkinItemConfig curHero;
                if(heroTmpeDictionary.TryGetValue(skins[i], out curHero))
                {
                    GameObject go = null;
                    // skinType 1 uses the normal card prefab and 2 the super one; any other type
                    // produces no card.
                    if (curHero.skinType == 1)
                    {                        
                        go = NGUITools.AddChild(gameObject, _normalHeroCardPrefab);
                    }
                    else if (curHero.skinType == 2)
                    {                        
                        go = NGUITools.AddChild(gameObject, _superHeroCardPrefab);
                    }
                    if(go == null)
                    {
                        continue;
                    }
                    QualifyingSeasonHeroCardComponent qualifyingSeasonHeroCardComponent = go.transform.GetComponent<QualifyingSeasonHeroCardComponent>();
                    if (qualifyingSeasonHeroCardComponent == null)
                    {
                        continue;
                    }
                    List<string> skillIconList = new List<string>();
                    string[] skillIds = curHero.skillIds.Split(';');
                    for(int j = 0; j < skillIds.Length; j++)
                    {
                        int skillId = int.Parse(skillIds[j]);
                        SkillData curSkillData = skillDic[skillId];
                        if(curSkillData != null)
                        {
                            skillIconList.Add(curSkillData.icon);
                        }
                        
                    }
                    // The card name uses the key "skin_name_" plus the config id, not the skinId.
                    qualifyingSeasonHeroCardComponent.Refresh(Utils.GetHeroIconName(curHero.skinId), LanguageManager.Instance.getLanguageByTID("skin_name_" + curHero.id), skillIconList, curHero.hp);
                    shoeTmpeItemList.Add(go);
                    // Hidden until ShowCard activates it.
                    go.SetActive(false);
                    UserDataManager.Instance.setUnlockSkinId(int.Parse(curHero.skinId), true);
                }

            }
        }
        for(int i = 0; i < shoeTmpeItemList.Count; i++)
        {
            Vector3 localPos = shoeTmpeItemList[i].transform.localPosition;
            // For up to four items, x comes from the POS_X row for that count; beyond that,
            // spacing is the gap between the first two four-card positions, 320. E.g. five items:
            // i=0 gives (0-2)*320 = -640, then -320, 0, 320, 640. With zero items the loop never
            // runs, so POS_X[-1] is never read.
            localPos.x = shoeTmpeItemList.Count <= POS_X.Length ? POS_X[shoeTmpeItemList.Count - 1][i]
                : (i - (shoeTmpeItemList.Count - 1) * 0.5f) * (POS_X[POS_X.Length - 1][1] - POS_X[POS_X.Length - 1][0]);
            localPos.y = -40;
            shoeTmpeItemList[i].transform.localPosition = localPos;
        }
        // Items appear in list order: gold, diamond, then heroes in server order.
        StartCoroutine(ShowCard(shoeTmpeItemList));

        // Totals are overwritten only after the labels have used the old values for their
        // differences.
        UserDataManager.Instance.CoinNum = data.coin;
        UserDataManager.Instance.DiamondNum = data.diamond;
        UserDataManager.Instance.QualifyingScore = data.score;
        EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshHomeGlodAndDiamond, null);
        EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshQualifyingOpenTime, null);
        LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_QUALIFYING_SEASON_REWARD, data.diamond);
    }

    IEnumerator ShowCard(List<GameObject> itemList)
    {
        int count = itemList.Count;
        // Each item appears and then waits _intervals seconds, so n items finish after about
        // n*_intervals seconds.
        for(int i = 0; i < count; i++)
        {
            itemList[i].SetActive(true);
            yield return new WaitForSeconds(_intervals);
        }
        yield return null;
    }

    private void HideBox()
    {
        _boxNode.SetActive(false);
    }
}
