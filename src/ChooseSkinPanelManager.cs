/*
 * Builds and runs the skin-selection panel, which has two tabs: skinType 1 skins go in NormalGrid
 * and skinType 2 skins go in SuperGrid. Start resolves the UI, loads the skin and skill tables,
 * sets up the header and the "new" badge, wires the clicks, and then starts one coroutine per tab.
 * Each coroutine filters and orders the configs, then spawns a prefab per skin, naming it with a
 * number that encodes its list position and config id. Later handlers decode that name to find the
 * config, and switching tabs re-sorts and renames the existing items instead of rebuilding them.
 * setSkinItemIsSelect is the one place that sets an item's buttons and backgrounds, and it writes
 * the chosen skin into UserDataManager. Purchases go through CommonHttpManager, whose callbacks
 * select the item remembered in touchSkinObj.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

//皮肤主面板的显示脚本
public class ChooseSkinPanelManager : MonoBehaviour
{
    /// <summary>
    /// These values are passed to TeamTipsSelected.setTips to choose the dialog text. showBuyBoard
    /// uses 5 and 6 when gold or diamonds are short, and OnPurchaseButtonClick uses 7 for the
    /// purchase confirmation.
    /// </summary>
    private const int GoldNotEnoughTipsMode = 5;
    private const int DiamondNotEnoughTipsMode = 6;
    private const int SkinBuyTipsMode = 7;

    /// <summary>
    /// Read once, at the end of Start. When true, Start clears it and opens tab 2. filterNewHero
    /// sets it when none of the passed ids is a type 1 skin, so setNewHeroInfo has to run before
    /// Start for this to matter.
    /// </summary>
    public bool isSuper;
    private UILabel titleLabel;
    private UISprite titleNormalBg;
    private UISprite titleSuperBg;
    private GameObject closeButton;
    private UIGrid gridNormal;
    private UIGrid gridSuper;
    private GameObject titleBar1;
    private GameObject titleBar2;
    private UILabel goldLabel;
    private UILabel diamondLabel;
    /// <summary>
    /// The item whose skin is currently chosen. setSkinItemIsSelect sets it on select, and every
    /// new selection first deselects it.
    /// </summary>
    private GameObject currentSkinObj;
    /// <summary>
    /// The item whose gold or diamond unlock request is in flight; the response handlers select it
    /// on success.
    /// </summary>
    private GameObject touchSkinObj;
    /// <summary>
    /// Scratch list for the open tab, refilled by refreshScrollViewWithType. resetGridItemInfo
    /// reads it by position, so its order becomes the new list order.
    /// </summary>
    private List<SkinItemConfig> curTabSkinDataList = new List<SkinItemConfig>();
    /// <summary>
    /// 1 means type 1 skins and NormalGrid, 2 means type 2 skins and SuperGrid. The value is
    /// compared directly with SkinItemConfig.skinType when filtering.
    /// </summary>
    private int curSkinTab = 1;
    /// <summary>
    /// Item names are initValueSort + listIndex * initIndexSort + id, and decoding takes name %
    /// initIndexSort, so config ids must stay below 1e6. Example: listIndex 3 and id 42 give
    /// 1003000042, and 1003000042 % 1000000 = 42. While listIndex is under 1000 every name has ten
    /// digits, so comparing names as text follows listIndex order. listIndex must not exceed 1147
    /// or the int sum passes int.MaxValue.
    /// </summary>
    private int initValueSort = 1000000000; //大小为1e9
    private int initIndexSort = 1000000; //大小为1e6

    private List<SkinItemConfig> skinListCoinfigData;
    private Dictionary<int, SkillData> skillConfigItem;
    /// <summary>
    /// Per type, the new skin id with the smallest skinIndex among the ids given to setNewHeroInfo.
    /// The index fields exist only for that comparison, and 0 in an id field means none found.
    /// </summary>
    private int m_nNewNormalHeroId;
    private int m_nNewNormalHeroIndex;
    private int m_nNewSuperHeroId;
    private int m_nNewSuperHeroIndex;
    /// <summary>
    /// When true, createSkinGrid works out how far to scroll each tab so the new skin is in view.
    /// </summary>
    private bool m_bShowNewHero;
    /// <summary>
    /// Offsets are counted in rows of four items; refreshGrid moves 420 units per row, and 0 leaves
    /// the list at the top.
    /// </summary>
    private float m_fNormalScroviewOffset;
    private float m_fSuperScroviewOffset;
    /// <summary>
    /// Keyed by int.Parse(skinId), not by config id, because RefreshActivitesHero looks items up by
    /// BuyHeroActivitiesDataManager.HeroID. Two configs sharing a skinId would make Add throw.
    /// </summary>
    private Dictionary<int, GameObject> _skinItemDic = new Dictionary<int, GameObject>();//记录item

    void Start () {
        // 订阅
        EventDispatcher.instance.AddEventListener(EventNameList.eEventBuyHeroActivities_BuySuccsee, RefreshHero);

        // 英雄界面展示
        UmengUtils.m_builder.SendMessageByID(GAEventType.SHOW_HERO_INTERFACE);
        // Must run first, because every later step uses the labels, grids and title bars it
        // resolves.
        initViewControl();
        // The table may already be loaded when setNewHeroInfo ran before Start.
        if (skinListCoinfigData == null)
        {
            skinListCoinfigData = Singleton<ConditionManager>.Instance.getSkinConfigItem();
        }
        if(skillConfigItem == null)
        {
            // Skill data keyed by skill id; initSkinItem skips a skin's skill ids that are not in
            // this table.
            skillConfigItem = LoadSkill.getSkillDictionary("CSV/skill");
        }
        
        titleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("panel_title_hero");
            
        // The "titlebg_off" children of both bars are the tab click targets wired below, while
        // "titlebg_on" is the highlight the tab handlers toggle.
        GameObject titleNormalOnBg = titleBar1.transform.FindChild("titlebg_off").gameObject;
        GameObject titleSuperOnBg = titleBar2.transform.FindChild("titlebg_off").gameObject;
        //new label
        Transform newLabelBg = titleBar2.transform.FindChild("redot");

        // The panel opens on tab 1, so tab 2's highlight starts hidden.
        GameObject titleSuperOffBg = titleBar2.transform.FindChild("titlebg_on").gameObject;
        titleSuperOffBg.SetActive(false);
        goldLabel.text = Singleton<UserDataManager>.Instance.CoinNum.ToString();
        diamondLabel.text = Singleton<UserDataManager>.Instance.DiamondNum.ToString();
        // Opening the panel marks tab 1 as seen in NativeDataManager.
        Singleton<NativeDataManager>.Instance.showNewSkinTabOver(1);
        int newSuperHeroId = 0;
        // Looks for the first type 2 skin flagged new that the player has not unlocked. Tab 2
        // shows the "new" badge only when such a skin exists and NativeDataManager still flags tab
        // 2; otherwise the badge is hidden.
        foreach (SkinItemConfig obj in skinListCoinfigData)
        {
            if (obj.skinType == 2 && obj.skinNew == 1 && Singleton<UserDataManager>.Instance.getIsUnlockSkinId(obj.id) == false)
            {
                newSuperHeroId = obj.id;
                break;
            }
        }

        if (newSuperHeroId != 0)
        {
            if (Singleton<NativeDataManager>.Instance.isShowNewSkinTab(2))
            {
                newLabelBg.FindChild("lebel").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("hero_panel_tag_new");
            }
            else
            {
                newLabelBg.gameObject.SetActive(false);
            }
        }
        else
        {
            newLabelBg.gameObject.SetActive(false);
        }

        // 关闭
        UIEventListener.Get(this.closeButton.gameObject).onClick = this.ButtonClose;

        // The tab handlers ignore their GameObject argument, which is why Start can call
        // superBarClick with null.
        UIEventListener.Get(titleNormalOnBg).onClick = this.normalBarClick;
        UIEventListener.Get(titleSuperOnBg).onClick = this.superBarClick;
        // Both grids start filling here, and later items appear over following frames because
        // createSkinGrid yields.
        initSkinInfo();


        // The flag is consumed, then the tab switch runs as if clicked. superBarClick returns
        // early only when curSkinTab is already 2.
        if (this.isSuper)
        {
            this.isSuper = false;
            this.superBarClick(null);
        }

    }

    void OnDestroy()
    {
        // Pairs with the listener added in Start so a destroyed panel stops receiving
        // purchase-success events.
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventBuyHeroActivities_BuySuccsee, RefreshHero);
    }

    // 刷新英雄界面
    void RefreshHero(object obj)
    {
        // The event payload is ignored; the purchased hero id is read from
        // BuyHeroActivitiesDataManager instead.
        RefreshActivitesHero(Singleton<BuyHeroActivitiesDataManager>.Instance.HeroID);
    }

    /// <summary>
    /// Records whether to scroll to new skins and, if so, resolves which ones. The ids are only
    /// examined when the flag is true and the list is not null.
    /// </summary>
    public void setNewHeroInfo(List<int> heros, bool bShowNewHero = false)
    {
        m_bShowNewHero = bShowNewHero;
        if (bShowNewHero && null != heros)
        {
            filterNewHero(heros);
        }
    }

    private void filterNewHero(List<int> heros)
    {
        // Maps config id to config for the lookups below; duplicate ids in the skin table would
        // make Dictionary.Add throw.
        Dictionary<int, SkinItemConfig> TmpskinListCoinfigData = new Dictionary<int, SkinItemConfig>();

        if (skinListCoinfigData == null)
        {
            skinListCoinfigData = Singleton<ConditionManager>.Instance.getSkinConfigItem();
        }

        foreach (SkinItemConfig obj in skinListCoinfigData)
        {
            TmpskinListCoinfigData.Add(obj.id, obj);
        }

        //从新的皮肤中找到新普通英雄ID和新传奇英雄ID
        for (int i = 0; i < heros.Count; i++)
        {
            // Ids not present in the skin table are ignored.
            if (TmpskinListCoinfigData.ContainsKey(heros[i]))
            {
                // For each type it keeps the id with the smallest skinIndex. Example: new type 1
                // ids with skinIndex 7 and 3 leave the one with 3 in m_nNewNormalHeroId.
                if (TmpskinListCoinfigData[heros[i]].skinType == 1)
                {
                    //普通
                    if (m_nNewNormalHeroId == 0)
                    {
                        m_nNewNormalHeroId = heros[i];
                        m_nNewNormalHeroIndex = TmpskinListCoinfigData[heros[i]].skinIndex;
                    }
                    else if (TmpskinListCoinfigData[heros[i]].skinIndex < m_nNewNormalHeroIndex)
                    {
                        m_nNewNormalHeroId = heros[i];
                        m_nNewNormalHeroIndex = TmpskinListCoinfigData[heros[i]].skinIndex;
                    }
                }
                else
                {
                    //传奇
                    if (m_nNewSuperHeroId == 0)
                    {
                        m_nNewSuperHeroId = heros[i];
                        m_nNewSuperHeroIndex = TmpskinListCoinfigData[heros[i]].skinIndex;
                    }
                    else if (TmpskinListCoinfigData[heros[i]].skinIndex < m_nNewSuperHeroIndex)
                    {
                        m_nNewSuperHeroId = heros[i];
                        m_nNewSuperHeroIndex = TmpskinListCoinfigData[heros[i]].skinIndex;
                    }
                }
            }
        }
        //如果目前只有新的传说英雄，却选择了普通英雄列表，则自动跳到传奇英雄列表
        if (m_nNewNormalHeroId == 0)
        {
            // No new type 1 skin was passed in, so Start will open tab 2.
            isSuper = true;
        }

        // curSkinTab is still 1 unless a tab handler has already run.
        if (curSkinTab == 1 && m_nNewNormalHeroId != 0)
        {
            // If the table has any type 1 skin flagged new and tab 1 is still flagged, tab 1 is
            // marked as seen.
            int newNormalSkinID = 0;
            foreach (SkinItemConfig obj in skinListCoinfigData)
            {
                if (obj.skinType == 1 && obj.skinNew == 1)
                {
                    newNormalSkinID = obj.id;
                    break;
                }
            }
            if (newNormalSkinID != 0)
            {
                if (Singleton<NativeDataManager>.Instance.isShowNewSkinTab(1))
                {
                    Singleton<NativeDataManager>.Instance.showNewSkinTabOver(1);
                }
            }

            // In both branches m_nNewSuperHeroId is replaced by the first type 2 entry flagged new
            // in table order, when one exists. This replaces the smallest-skinIndex choice made
            // above; when there is no such entry, the earlier value stays.
            foreach (SkinItemConfig obj in skinListCoinfigData)
            {
                if (obj.skinType == 2 && obj.skinNew == 1)
                {
                    m_nNewSuperHeroId = obj.id;
                    break;
                }
            }
        }
        else
        {
            foreach (SkinItemConfig obj in skinListCoinfigData)
            {
                if (obj.skinType == 2 && obj.skinNew == 1)
                {
                    m_nNewSuperHeroId = obj.id;
                    break;
                }
            }
        }
    }
    private void initViewControl()
    {
        // All panel content sits under "ScaleContainer", which is shifted vertically for the
        // screen height.
        Transform viewRoot = this.transform.FindChild("ScaleContainer");
        float offY = 0;

        // GameConfigs.height divided by the x scale gives the height in panel units, and half of
        // the excess over 720 is added. Example: height 800 at scale 1 gives offY (800 - 720) / 2
        // = 40, so the root moves up 40.
        offY = (GameConfigs.height / transform.localScale.x - 720f) / 2;

        viewRoot.localPosition = new Vector3(viewRoot.localPosition.x, viewRoot.localPosition.y + offY, 0);

        // These paths must match the prefab hierarchy; a missing child makes FindChild return null
        // and the chained call throw.
        titleLabel = viewRoot.FindChild("title").GetComponent<UILabel>();
        titleNormalBg = viewRoot.Find("titlebg_bg").GetComponent<UISprite>();
        titleSuperBg = viewRoot.Find("titlebg_bg2").GetComponent<UISprite>();
        closeButton = viewRoot.FindChild("Return").gameObject;
        gridNormal = viewRoot.FindChild("NormalScroll").FindChild("NormalGrid").GetComponent<UIGrid>();
        gridSuper = viewRoot.FindChild("SuperScroll").FindChild("SuperGrid").GetComponent<UIGrid>();
        titleBar1 = viewRoot.FindChild("titlebar").gameObject;
        titleBar2 = viewRoot.FindChild("titlebar2").gameObject;
        goldLabel = viewRoot.FindChild("Num_gold").FindChild("gold_label").GetComponent<UILabel>();
        diamondLabel = viewRoot.FindChild("Num_diamond").FindChild("diamond_label").GetComponent<UILabel>();
    }
    private void initSkinInfo()
    {
        // Each scroll panel is clipped to 1160 wide and the screen height minus 120. Example:
        // height 800 at scale 1 gives viewHeight 680 and clipOffset y -(680 - 600) / 2 = -40, so
        // the extra height over 600 is split around the 600-unit layout.
        float viewHeight = GameConfigs.height / transform.localScale.x - 120f;
        UIPanel normalPanel = gridNormal.transform.parent.gameObject.GetComponent<UIPanel>();
        normalPanel.baseClipRegion = new Vector4(0f, 0f, 1160f, viewHeight);
        normalPanel.clipOffset = new Vector2(0f, -(viewHeight - 600f) / 2f);
        UIPanel superPanel = gridSuper.transform.parent.gameObject.GetComponent<UIPanel>();
        superPanel.baseClipRegion = new Vector4(0f, 0f, 1160f, viewHeight);
        superPanel.clipOffset = new Vector2(0f, -(viewHeight - 600f) / 2f);
        
        // Only the open tab's grid is active.
        gridNormal.gameObject.SetActive(curSkinTab == 1 ? true : false);
        gridSuper.gameObject.SetActive(curSkinTab == 1 ? false : true);

        // A coroutine runs synchronously up to its first yield, so each grid's first items exist
        // before initSkinInfo returns.
        StartCoroutine(createSkinGrid(1));
        StartCoroutine(createSkinGrid(2));
    }

    //创建皮肤选中UI目前使用的协程
    //heroType:1表示普通皮肤，2表示传奇皮肤
    IEnumerator createSkinGrid(int heroType)
    {
        // Keeps only configs whose skinType matches heroType, in table order.
        List<SkinItemConfig> TabSkinDataList = new List<SkinItemConfig>();
        foreach (SkinItemConfig item in skinListCoinfigData)
        {
            if (item.skinType == heroType)// 筛选 普通/传奇
            {
                TabSkinDataList.Add(item);
            }
        }
        //筛选完排序，已购买的放前面，然后按index从小到大
        TabSkinDataList.Sort((x, y) =>
        {
            // Unlocked skins sort before locked ones, and ties are broken by skinIndex ascending.
            // getIsUnlockSkinId is queried on every comparison.
            bool xIsUnlockSkinId = Singleton<UserDataManager>.Instance.getIsUnlockSkinId(x.id);
            bool yIsUnlockSkinId = Singleton<UserDataManager>.Instance.getIsUnlockSkinId(y.id);
            if (xIsUnlockSkinId == yIsUnlockSkinId)
            {
                return x.skinIndex.CompareTo(y.skinIndex);
            }
            else
            {
                if (xIsUnlockSkinId)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        });
        // FrontNewHeroInList then regroups the list in place, so the final order is the activity
        // group, then owned, then not owned, each ordered by skinNew descending.
        FrontNewHeroInList(TabSkinDataList);
        if (m_bShowNewHero)
        {
            // After the loop, index is the 1-based position of this tab's new skin. If that skin
            // is not in the list, the loop runs to the end and index equals Count.
            IEnumerator<SkinItemConfig> it = TabSkinDataList.GetEnumerator();
            int index = 0;
            while (it.MoveNext())
            {
                index++;
                int nHeroId = (heroType == 1 ? m_nNewNormalHeroId : m_nNewSuperHeroId);
                if (it.Current.id == nHeroId)
                {
                    break;
                }
            }
            // Turns a 1-based position into a row of four. Positions 1–4 give row 0 and 5–8 give
            // row 1; for example 8 becomes 7 and 7 / 4 = 1, and 9 / 4 = 2. An empty list gives 0,
            // then -1, and -1 / 4 = 0 under C# truncation.
            index = (index % 4 == 0 ? index - 1 : index);
            if (heroType == 1)
            {
                m_fNormalScroviewOffset = (float)(index / 4);
            }
            else
            {
                m_fSuperScroviewOffset = (float)(index / 4);
            }
        }
        // Ensures the mid-build layout and pause happen once per grid.
        bool bIsFirst = false;
        if (gridNormal && gridSuper)
        {
            for (int i = 0; i < TabSkinDataList.Count; i++)
            {

                // When i reaches 8, the first eight items are laid out and the coroutine yields.
                // It waits half a second when the open tab has no scroll offset, otherwise a
                // single frame, and the remaining items are created afterwards. The wait depends
                // on curSkinTab, not on heroType.
                if (i % 8 == 0 && i != 0 && bIsFirst == false)
                {
                    if (heroType == 1)
                    {
                        refreshGrid(gridNormal);
                    }
                    else
                    {
                        refreshGrid(gridSuper);
                    }
                    bIsFirst = true;
                    if (curSkinTab == 1)
                    {
                        if (m_fNormalScroviewOffset == 0)
                        {
                            yield return new WaitForSeconds(0.5f);
                        }
                        else
                        {
                            yield return true;
                        }
                    }
                    else
                    {
                        if (m_fSuperScroviewOffset == 0)
                        {
                            yield return new WaitForSeconds(0.5f);
                        }
                        else
                        {
                            yield return true;
                        }
                    }
                }
                // i is both the position in the sorted list and the listIndex encoded into the
                // item's name.
                initSkinItem(i, heroType, TabSkinDataList[i]);
            }
            //生成空皮肤框，以对齐底部
            int iNullCount = TabSkinDataList.Count % 4;
            for (int i = TabSkinDataList.Count; i < TabSkinDataList.Count + iNullCount; i++)
            {
                initNullSkinItem(i, heroType);
            }
        }

        // Clears only this coroutine's local list; the items already created are not affected.
        TabSkinDataList.Clear();
        // Final layout of the grid, which also applies the stored row offset for the open tab.
        if (heroType == 1)
        {
            refreshGrid(gridNormal);
        }
        else
        {
            refreshGrid(gridSuper);
        }
    }

    private void FrontNewHeroInList(List<SkinItemConfig> TabSkinDataList)
    {
        // Splits the list into three groups: activity skins, owned skins and not-owned skins.
        List<SkinItemConfig> SkinOwn = new List<SkinItemConfig>();
        List<SkinItemConfig> SkinNotOwn = new List<SkinItemConfig>();
        List<SkinItemConfig> SkinActivitesOwn = new List<SkinItemConfig>();

        IEnumerator<SkinItemConfig> itr = TabSkinDataList.GetEnumerator();
        // IsOpen admits buy 4 entries into the activity group and mSaleActiveOpen admits buy 5
        // entries. Those entries go there whether or not they are unlocked; every other entry is
        // split by unlock state.
        bool isSkinSaleTimeOut = Singleton<BuyHeroActivitiesDataManager>.Instance.IsOpen;
        while (itr.MoveNext())
        {
            if (isSkinSaleTimeOut && itr.Current.buy == 4)
            {
                SkinActivitesOwn.Add(itr.Current);
            }
            else if (Singleton<UserDataManager>.Instance.mSaleActiveOpen && itr.Current.buy == 5)
            {
                SkinActivitesOwn.Add(itr.Current);
            }
            else if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itr.Current.id))
            {
                SkinOwn.Add(itr.Current);
            }
            else
            {
                SkinNotOwn.Add(itr.Current);
            }

        }
        // The caller's list is cleared and refilled in place, so the caller sees the new order
        // without a return value.
        TabSkinDataList.Clear();
        if (isSkinSaleTimeOut || Singleton<UserDataManager>.Instance.mSaleActiveOpen)
        {
            // Each group is ordered by skinNew descending, putting skins flagged new ahead of the
            // rest.
            SkinActivitesOwn.Sort((x, y) =>
            {
                return y.skinNew.CompareTo(x.skinNew);
            });
        }

        SkinOwn.Sort((x, y) =>
        {
            return y.skinNew.CompareTo(x.skinNew);
        });
        SkinNotOwn.Sort((x, y) =>
        {
            return y.skinNew.CompareTo(x.skinNew);
        });
        // Without either gate the activity group is already empty, because adding to it needs the
        // same flags.
        if (isSkinSaleTimeOut || Singleton<UserDataManager>.Instance.mSaleActiveOpen)
        {
            IEnumerator<SkinItemConfig> it = SkinActivitesOwn.GetEnumerator();
            while (it.MoveNext())
            {
                TabSkinDataList.Add(it.Current);
            }
        }
        {
            IEnumerator<SkinItemConfig> it = SkinOwn.GetEnumerator();
            while (it.MoveNext())
            {
                TabSkinDataList.Add(it.Current);
            }
        }
        {
            IEnumerator<SkinItemConfig> it = SkinNotOwn.GetEnumerator();
            while (it.MoveNext())
            {
                TabSkinDataList.Add(it.Current);
            }
        }

        SkinOwn.Clear();
        SkinNotOwn.Clear();
    }
    private void refreshScrollViewWithType()
    {
        // Switches the visible grid and header background to curSkinTab, then reorders the
        // existing items of that grid instead of creating new ones.
        gridNormal.gameObject.SetActive(curSkinTab == 1 ? true : false);
        gridSuper.gameObject.SetActive(curSkinTab == 1 ? false : true);
        UIGrid type_grid = null;
        titleNormalBg.gameObject.SetActive(curSkinTab == 1 ? true : false);
        titleSuperBg.gameObject.SetActive(curSkinTab == 1 ? false : true);
        // The title text follows the tab: the hero key for tab 1 and the legend hero key for tab
        // 2.
        if (curSkinTab == 1)
        {
            type_grid = gridNormal;
            titleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("panel_title_hero");
        }
        else
        {
            type_grid = gridSuper;
            titleLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("panel_title_legendhero");
        }

        // Uses the same filter and ordering as createSkinGrid, so both paths produce the same list
        // order for a tab.
        curTabSkinDataList.Clear();
        foreach (SkinItemConfig item in skinListCoinfigData)
        {
            if (item.skinType == curSkinTab)// 筛选 普通/传奇
            {
                curTabSkinDataList.Add(item);
            }
        }


        curTabSkinDataList.Sort((x, y) =>
         {
             bool xIsUnlockSkinId = Singleton<UserDataManager>.Instance.getIsUnlockSkinId(x.id);
             bool yIsUnlockSkinId = Singleton<UserDataManager>.Instance.getIsUnlockSkinId(y.id);
             if (xIsUnlockSkinId == yIsUnlockSkinId)
             {
                 return x.skinIndex.CompareTo(y.skinIndex);
             }
             else
             {
                 if(xIsUnlockSkinId)
                 {
                     return -1;
                 }
                 else
                 {
                     return 1;
                 }
             }
         });

        FrontNewHeroInList(curTabSkinDataList);
        // Each call to resetGridItemInfo scans every child of the grid, so this pass touches list
        // size times child count items.
        if (type_grid)
        {
            for (int i = 0; i < curTabSkinDataList.Count; i++)
            {
                resetGridItemInfo(i, type_grid.transform);
            }
        }
        // Lays the grid out by the new names and applies the tab's row offset.
        refreshGrid(type_grid);
    }
    private void refreshGrid(UIGrid grid)
    {
        // The grid's parent must carry both a UIScrollView and a UIPanel.
        UIScrollView scrol = grid.transform.parent.GetComponent<UIScrollView>();
        scrol.ResetPosition();
        // 滚到左侧
        scrol.SetDragAmount(1, 0, true);
        
        // Repositions immediately, so items take their places this frame.
        grid.repositionNow = true;
        grid.Reposition();

        // The offset is chosen by curSkinTab, not by which grid was passed in.
        float nOffset = curSkinTab == 1 ? m_fNormalScroviewOffset : m_fSuperScroviewOffset;

        //Y坐标往上挪动
        Vector2 panelClipOffset = scrol.GetComponent<UIPanel>().clipOffset;
        Vector3 localPosition = scrol.transform.localPosition;
        // The panel transform moves up while its clipOffset moves down by the same amount, so the
        // clip window stays where it is on screen and the content scrolls. Example: an offset of 2
        // rows scrolls 840 units.
        scrol.transform.localPosition = new Vector3(localPosition.x, localPosition.y + nOffset * 420, localPosition.z);
        scrol.GetComponent<UIPanel>().clipOffset = new Vector2(panelClipOffset.x, panelClipOffset.y - nOffset * 420);
    }
    private void resetGridItemInfo(int listIndex, Transform gridTrans)
    {
        // listIndex is the item's new position in curTabSkinDataList.
        SkinItemConfig itemConfig = curTabSkinDataList[listIndex];
        int count = gridTrans.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform item = gridTrans.GetChild(i);
            int tId = 0;
            // A name that fails to parse leaves tId at 0, and placeholder names also decode to 0.
            int.TryParse(item.name, out tId);
            tId = tId % initIndexSort;
            if (tId == itemConfig.id)
            {
                // Returns the item to its front face at full scale, with the name label at x -25.
                item.FindChild("front").gameObject.SetActive(true);
                item.FindChild("back").gameObject.SetActive(false);
                Transform name = item.FindChild("name");
                name.localPosition = new Vector3(-25, name.localPosition.y, name.localPosition.z);
                item.localScale = new Vector3(1f, 1f, 1f);
                // Rewrites the encoded position to the new list index. The id part is unchanged,
                // so getSkinItemConfigByName still resolves the item.
                item.name = (this.initValueSort + listIndex * initIndexSort + itemConfig.id).ToString();
            }
        }
    }

    private void onClickFirstChargeBtn(GameObject obj)
    {

        UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_HERO_FIRSTPAY_ICON);
        // Without a network connection it only shows the weak-signal tip and sends no request.
        if (!DeviceHelper.isNetworkReady())
        {
            Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0.0f, Screen.height / 10f * 2.0f, 0.0f), false);
            return;
        }
        // The loading indicator stays up until the callback below hides it.
        UIManager.showLoading(true);
        FirstChargeRewardUpLoadData request = new FirstChargeRewardUpLoadData();
        request.userId = Singleton<UserDataManager>.Instance.UserId;
        Singleton<NetManager>.Instance.call(NetConfig.HttpTaskType.HttpTaskType_FirstCharge, request, (NetData netData) =>
        {
            // The timing and URL for netData._key are read for the report before
            // RemoveRegisterHttpTime drops them, so these two calls must stay in this order.
            Singleton<ReportServer>.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_FirstCharge, netData._errorCode,
                Singleton<NetManager>.Instance.httpRequestTime[netData._key], Singleton<NetManager>.Instance.m_dicHttpUrls[netData._key]);
            Singleton<NetManager>.Instance.RemoveRegisterHttpTime(netData._key);
            // Hidden on every response, whether it succeeded or failed.
            UIManager.showLoading(false);
            if (netData._isSuccess)
            {
                FirstChargeRewardRecvContent content = LitJson.JsonMapper.ToObject<FirstChargeRewardRecvContent>(netData._data);
                // A transport success with a non-zero code does nothing further.
                if (content.code == 0) // success
                {
                    // Closes this panel before the first-charge panel opens; setFromeUIType tells
                    // that panel it was opened from here.
                    UIManager.PopUI();
                    // Passes the new type 2 skin id, when there is one, to
                    // NativeDataManager.showNewSkinTabOver.
                    if (m_nNewSuperHeroId != 0)
                    {
                        Singleton<NativeDataManager>.Instance.showNewSkinTabOver(m_nNewSuperHeroId);
                    }
                    // Refreshes the gold and diamond display on the start UI.
                    StartUIShow();
                    UIClass ui = UIManager.CreateUI(UIType.UI_FirstCharge);
                    if (ui != null && ui.obj != null)
                    {
                        UIFirstChargePanel panel = ui.obj.GetComponent<UIFirstChargePanel>();
                        if (panel != null)
                        {
                            panel.setDataToPanel(content.data);
                            panel.setFromeUIType(UIType.UI_ChooseSkinPanel);
                        }
                    }
                }
            }
        });
    }
    //选择皮肤按钮的回调函数
    public void selectSkinItemButtonCallback(GameObject obj)
    {
        Singleton<AudioManager>.Instance.playButton();
        // Buttons sit two levels below the item root (item/front/button), so parent.parent is the
        // item whose name encodes the config id.
        GameObject gobj = obj.transform.parent.parent.gameObject;
        SkinItemConfig itemConfig = getSkinItemConfigByName(gobj.name);
        if (itemConfig == null || gobj == null)
        {
            return;
        }
        // An unlocked skin is simply selected, with the previous selection cleared first.
        if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
        {
            if (currentSkinObj != null)
            {
                setSkinItemIsSelect(currentSkinObj, false);
            }
            setSkinItemIsSelect(gobj, true);
        }
        else
        {
            // buy 1 and buy 2 send an unlock request with the config price. touchSkinObj is set
            // right after the request is issued, and the response handler later selects it.
            if (itemConfig.buy == 1)//金币购买
            {
                Singleton<CommonHttpManager>.Instance.unlockGoldSkinRequest(itemConfig.id, itemConfig.skinPrice, goldSkinResponce);
                touchSkinObj = gobj;
            }
            else if (itemConfig.buy == 2)//钻石
            {
                Singleton<CommonHttpManager>.Instance.unlockDiamondSkinRequest(itemConfig.id, itemConfig.skinPrice, diamondSkinResponce);
                touchSkinObj = gobj;
            }
            else if (itemConfig.buy == 4)//限时英雄
            {
                // buy 4 opens the activity purchase panel, flagged as opened by the player's own
                // action.
                Singleton<BuyHeroActivitiesDataManager>.Instance.IsInitiative = true;
                UIManager.CreateUI(UIType.UI_BuyHeroActivities);
            }
            else if (Singleton<UserDataManager>.Instance.mSaleActiveOpen)
            {
                // Other buy values open the sale panel while mSaleActiveOpen is set, closing this
                // panel first if it is registered.
                if(UIManager.GetUI(UIType.UI_ChooseSkinPanel) != null)
                {
                    UIManager.PopUI(UIType.UI_ChooseSkinPanel);
                }
                UIManager.CreateUI(UIType.UI_ChristmasPanel);
            }
            else
            {
                // Reached only for locked skins whose buy value matches none of the branches above
                // while the sale is closed.
                Debugger.LogError("selectSkinItemButtonCallback item buy type error");
            }
        }
    }
    public void goldSkinResponce(bool bSuccess, int errorCode)
    {
        // The label is refreshed before the result is checked, so it shows whatever balance
        // UserDataManager holds after the request.
        goldLabel.text = Singleton<UserDataManager>.Instance.CoinNum.ToString();
        if (bSuccess)
        {
            // On success the unlocked item becomes the selection, and setSkinItemIsSelect clears
            // touchSkinObj.
            if (currentSkinObj != null)
            {
                setSkinItemIsSelect(currentSkinObj, false);
            }
            if (touchSkinObj != null)
            {
                setSkinItemIsSelect(touchSkinObj, true);
            }
        }
        else
        {
            // errorCode -1 opens the gold shortage dialog; any other failure code is shown as a
            // weak-signal tip.
            if (errorCode == -1)
            {
                showBuyBoard(0);
            }
            else//网络错误
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0.0f, Screen.height / 10f * 2.0f, 0.0f), false);
            }
        }
    }
    public void diamondSkinResponce(bool bSuccess, int errorCode)
    {
        // Same flow as goldSkinResponce, for diamonds.
        diamondLabel.text = Singleton<UserDataManager>.Instance.DiamondNum.ToString();
        if (bSuccess)
        {
            if (currentSkinObj != null)
            {
                setSkinItemIsSelect(currentSkinObj, false);
            }
            if (touchSkinObj != null)
            {
                setSkinItemIsSelect(touchSkinObj, true);
            }
        }
        else
        {
            if (errorCode == -1)
            {
                // On a diamond shortage it also records a flag in NativeDataManager via
                // SetPurchaseNotEnough.
                showBuyBoard(1);
                Singleton<NativeDataManager>.Instance.SetPurchaseNotEnough(true);
            }
            else//网络错误
            {
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("server_tips_signal_weak"), new Vector3(0.0f, Screen.height / 10f * 2.0f, 0.0f), false);
            }
        }
    }

    private void showBuyBoard(int type)//0:gold 1:diamond
    {
        // type 0 picks the gold dialog and gold store; any other value picks diamonds.
        int tipsMode = GoldNotEnoughTipsMode;
        UIType uiType = UIType.UI_GlodCoinStore;
        if (type == 0)
        {
            tipsMode = GoldNotEnoughTipsMode;
            uiType = UIType.UI_GlodCoinStore;
        }
        else
        {
            tipsMode = DiamondNotEnoughTipsMode;
            uiType = UIType.UI_DiamondStore;
        }
        // The dialog's component must be on the created UI object, otherwise nothing is wired.
        UIClass tmpUI = UIManager.CreateUI(UIType.UI_TeamSelectTips);
        TeamTipsSelected ways = tmpUI.obj.GetComponent<TeamTipsSelected>();
        if (ways)
        {
            ways.setTips(tipsMode);
            // The callback captures uiType. Button 1 closes the dialog and opens that store,
            // tagged as coming from this panel, and other buttons do nothing here.
            ways.setButtonCallback(delegate (int mode, int button)
            {
                if (button == 1)
                {
                    UIManager.PopUI();
                    UIClass uiC = UIManager.CreateUI(uiType);
                    StorePanelManager spm = uiC.obj.GetComponent<StorePanelManager>();
                    if (spm)
                    {
                        spm.SetFromType(UIType.UI_ChooseSkinPanel, null);
                    }
                }
            });
        }
    }
    //关闭按钮回调函数
    public void ButtonClose(GameObject obj)
    {
        // Other listeners are told to refresh the skin shop red dot before this panel is popped.
        EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshSkinShopRedDot, null);
        Debugger.Log("move finished");
        UIManager.PopUI();
        // Updates the currency display on the start UI after closing.
        StartUIShow();
    }
    private SkinItemConfig getSkinItemConfigByName(string name)
    {
        int id;
        // A name that fails to parse yields 0, and decoding keeps only the last six digits.
        int.TryParse(name, out id);
        id = id % initIndexSort;
        // Linear scan that returns the first config with a matching id, or null when none matches.
        for (int i = 0; i < skinListCoinfigData.Count; i++)
        {
            SkinItemConfig itemConfig = skinListCoinfigData[i];
            if (id == itemConfig.id)
            {
                return itemConfig;
            }
        }
        return null;

    }
    //创建皮肤UI的函数
    private void initSkinItem(int listIndex, int heroType, SkinItemConfig itemConfig)
    {
        // heroType 1 builds into NormalGrid; any other value builds into SuperGrid.
        UIGrid grid = null;
        if (heroType == 1)
        {
            grid = gridNormal;
        }
        else
        {
            grid = gridSuper;
        }
        // Loads the item prefab on every call and parents it to the grid through
        // NGUITools.AddChild.
        GameObject skinItemObject = NGUITools.AddChild(grid.gameObject, Resources.Load("prefab/Skins/item_skin") as GameObject);
        // The name carries listIndex and the config id (see initValueSort).
        skinItemObject.name = (this.initValueSort + listIndex * initIndexSort + itemConfig.id).ToString();
        _skinItemDic.Add(int.Parse(itemConfig.skinId), skinItemObject);
        Transform frontObj = skinItemObject.transform.FindChild("front");
        UILabel nameLabel = skinItemObject.transform.FindChild("name").gameObject.GetComponent<UILabel>();
        UISprite skinSp = frontObj.FindChild("herosprite").gameObject.GetComponent<UISprite>();
        UILabel hpLabel = frontObj.FindChild("hps").gameObject.GetComponent<UILabel>();
        Transform skillIconGrid = frontObj.FindChild("skills");
        Transform buyButtonGold = frontObj.FindChild("choose_gold");
        Transform buyButtonDiamond = frontObj.FindChild("choose_diamond");
        Transform okButton = frontObj.FindChild("choose_ok");
        Transform selectButton = frontObj.FindChild("choose_select");
        Transform firstPaiButton = frontObj.FindChild("choose_firstpay");
        UILabel labelFirstCharge = firstPaiButton.transform.FindChild("button_pay").gameObject.GetComponent<UILabel>();
        UILabel goldNumLabel = buyButtonGold.FindChild("coinIcon").gameObject.transform.FindChild("coinNum").GetComponent<UILabel>();
        UILabel diamondNumLabel = buyButtonDiamond.FindChild("coinIcon").gameObject.transform.FindChild("coinNum").GetComponent<UILabel>();
        UILabel selectButtonLabel = selectButton.FindChild("button_select").GetComponent<UILabel>();
        UILabel desLabel = frontObj.FindChild("des").gameObject.GetComponent<UILabel>();

        //设置新英雄角标
        Transform redot = frontObj.transform.FindChild("redot");
        // The "new" badge is shown only for skins flagged new that the player has not unlocked.
        if (itemConfig.skinNew == 1)
        {
            redot.FindChild("lebel").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("hero_panel_tag_new");
            redot.gameObject.SetActive(!Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id));
        }
        else
        {
            redot.gameObject.SetActive(false);
        }
        // Name and description text come from keys built from the config id, while the hero sprite
        // comes from skinId.
        nameLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_name_{0}", itemConfig.id));
        skinSp.spriteName = string.Format("char_{0}", itemConfig.skinId);
        // Both price labels get the same price; setSkinItemIsSelect decides which button is
        // visible.
        goldNumLabel.text = itemConfig.skinPrice.ToString();
        diamondNumLabel.text = itemConfig.skinPrice.ToString();
        selectButtonLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID("button_select");
        desLabel.text = Singleton<LanguageManager>.Instance.getLanguageByTID(string.Format("skin_des_{0}", itemConfig.id));

        if (labelFirstCharge != null)
        {
            labelFirstCharge.text = Singleton<LanguageManager>.Instance.getLanguageByTID("hero_panel_firstpay");
        }

        // The ok and select buttons both go to selectSkinItemButtonCallback, which selects the
        // item when the skin is unlocked.
        UIEventListener.Get(okButton.gameObject).onClick = this.selectSkinItemButtonCallback;
        UIEventListener.Get(selectButton.gameObject).onClick = this.selectSkinItemButtonCallback;


        // Purchase buttons open a confirmation dialog first (OnPurchaseButtonClick).
        UIEventListener.Get(buyButtonGold.gameObject).onClick = this.OnPurchaseButtonClick;
        UIEventListener.Get(buyButtonDiamond.gameObject).onClick = this.OnPurchaseButtonClick;

        UIEventListener.Get(firstPaiButton.gameObject).onClick = this.onClickFirstChargeBtn;

        
        hpLabel.text = itemConfig.hp.ToString();
        int skillCount = 0;
        // Skill icons and tips are filled only when the skill table is loaded and the item has a
        // "skills" child.
        if (skillConfigItem != null)
        {
            // skillIds is ';'-separated, and the empty entries left by a trailing or doubled ';'
            // are skipped.
            string[] skillIndexArr = itemConfig.skillIds.Split(';');
            if (skillIconGrid)
            {
                // process counts every non-empty entry, including ids missing from the table, so
                // slot n stays tied to the nth listed skill.
                int process = 0;//当前的技能数
                foreach (string skillIndex in skillIndexArr)
                {
                    if (skillIndex == string.Empty)
                    {
                        continue;
                    }
                    ++skillCount;
                    if (skillConfigItem.ContainsKey(int.Parse(skillIndex)))
                    {
                        SkillData skillTem = skillConfigItem[int.Parse(skillIndex)];
                        Transform skillIcon = skillIconGrid.FindChild("skillicon" + (process + 1));
                        Transform styleBack = skinItemObject.transform.FindChild("back");
                        Transform tips = styleBack.FindChild("info" + (process + 1));
                        tips.gameObject.SetActive(true);
                        Transform tipsTitle = tips.FindChild("name");
                        // Each icon is renamed to its slot number, which skillItemOnPress parses
                        // back with int.Parse.
                        skillIcon.gameObject.name = (process + 1).ToString();
                        skillIcon.GetComponent<UIButton>().normalSprite = skillTem.icon;
                        skillIcon.GetComponent<UISprite>().spriteName = skillTem.icon;
                        tipsTitle.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_title_" + skillTem.ContentID);
                        tips.GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("skill_content_des_" + skillTem.ContentID);
                    }
                    process++;
                }
                // Removes unused slots from the highest down. Example: "12;7" gives process 2 and
                // destroys skillicon3, while no skills destroys skillicon3, 2 and 1. Nothing is
                // removed when process is 3 or more.
                for (int i = 0; i < (3 - process); i++)
                {
                    Transform skillIcon = skillIconGrid.FindChild("skillicon" + (3 - i));
                    NGUITools.Destroy(skillIcon.gameObject);
                }
            }
        }
        // Marks the skin currently stored in UserDataManager; it decides the highlight below and
        // the initial selection at the end.
        bool isCurrentSkin = itemConfig.id == Singleton<UserDataManager>.Instance.getSkinId() ? true : false;
        bool isPlayerCenter = false;
        // Backgrounds alternate by listIndex parity: even items use bg11/bg21 and odd items use
        // bg12/bg22.
        if (listIndex % 2 == 0)
        {
            isPlayerCenter = true;
        }
        //普通英雄背景
        skinItemObject.transform.FindChild("bg14").gameObject.SetActive(heroType == 1 ? true : false);
        skinItemObject.transform.FindChild("bg11").gameObject.SetActive(heroType == 1 ? isPlayerCenter : false);
        skinItemObject.transform.FindChild("bg12").gameObject.SetActive(heroType == 1 ? !isPlayerCenter : false);
        skinItemObject.transform.FindChild("bg13").gameObject.SetActive(false);
        // The hero highlight is shown only on the current skin, using the variant for the item's
        // type.
        frontObj.FindChild("herosprite_bg").gameObject.SetActive(heroType == 1 ? isCurrentSkin : false);

        //皇家英雄背景
        skinItemObject.transform.FindChild("bg24").gameObject.SetActive(heroType == 1 ? false : true);
        // Type 2 items switch on their own background set, with bg23 always on, while the type 1
        // set stays off.
        skinItemObject.transform.FindChild("bg21").gameObject.SetActive(heroType == 1 ? false : isPlayerCenter);
        skinItemObject.transform.FindChild("bg22").gameObject.SetActive(heroType == 1 ? false : !isPlayerCenter);
        skinItemObject.transform.FindChild("bg23").gameObject.SetActive(heroType == 1 ? false : true);
        frontObj.FindChild("herosprite_bg2").gameObject.SetActive(heroType == 1 ? false : isCurrentSkin);

        

        //跨节日活动皮肤设置
        if (itemConfig.buy == 4 && itemConfig.id == 153)
        {
            // Special layout for the config entry with buy 4 and id 153: alternate info block and
            // backgrounds. Unlocked shows the select button; otherwise the activity button and its
            // text appear while IsOpen, and different text appears when closed.
            frontObj.transform.FindChild("info").gameObject.SetActive(false);
            frontObj.transform.FindChild("info_christmas").gameObject.SetActive(true);
            skinItemObject.transform.FindChild("bg_SpringFestival").gameObject.SetActive(true);
            skinItemObject.transform.FindChild("bg_SpringFestival_f").gameObject.SetActive(true);
            skinItemObject.transform.FindChild("front/choose_christmas/button_pay").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("christmas_hero_tid_2");

            if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
            {
                selectButton.gameObject.SetActive(true);
            }
            else
            {
                selectButton.gameObject.SetActive(false);
                if (Singleton<BuyHeroActivitiesDataManager>.Instance.IsOpen)
                {
                    GameObject skinActivitesButton = frontObj.transform.FindChild("choose_christmas").gameObject;
                    skinActivitesButton.SetActive(true);
                    UIEventListener.Get(skinActivitesButton).onClick = this.selectSkinItemButtonCallback;
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("christmas_hero_tid_2");
                }
                else
                {
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_desc_nyear");
                }
            }
        }
        else if (itemConfig.buy == 5 && itemConfig.id == 154)
        {
            // Same pattern for buy 5 and id 154, gated by mSaleActiveOpen instead of IsOpen.
            frontObj.transform.FindChild("info").gameObject.SetActive(false);
            skinItemObject.transform.FindChild("bg_Valentine_f").gameObject.SetActive(true);
            skinItemObject.transform.FindChild("front/choose_christmas/button_pay").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_button");
            skinItemObject.transform.FindChild("bg_Valentine").gameObject.SetActive(true);
            frontObj.transform.FindChild("info_christmas").gameObject.SetActive(true);
            frontObj.transform.FindChild("des").gameObject.SetActive(false);
            if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
            {
                selectButton.gameObject.SetActive(true);
            }
            else
            {
                selectButton.gameObject.SetActive(false);
                if (Singleton<UserDataManager>.Instance.mSaleActiveOpen)
                {
                    GameObject skinActivitesButton = frontObj.transform.FindChild("choose_christmas").gameObject;
                    skinActivitesButton.SetActive(true);
                    UIEventListener.Get(skinActivitesButton).onClick = this.selectSkinItemButtonCallback;
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("christmas_hero_tid_2");
                }
                else
                {
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_desc_valentine");
                }
            }
        }
        else if (itemConfig.buy == 5 && itemConfig.id == 152)
        {
            // For buy 5 and id 152 the activity button stays hidden in both cases, and both cases
            // show the same description key.
            frontObj.transform.FindChild("info").gameObject.SetActive(false);
            skinItemObject.transform.FindChild("bg_christmas").gameObject.SetActive(true);
            skinItemObject.transform.FindChild("front/choose_christmas/button_pay").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("christmas_hero_tid_2");
            skinItemObject.transform.FindChild("bg_christmas_f").gameObject.SetActive(true);
            frontObj.transform.FindChild("info_christmas").gameObject.SetActive(true);
            frontObj.transform.FindChild("des").gameObject.SetActive(false);
            if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
            {
                selectButton.gameObject.SetActive(true);
            }
            else
            {
                selectButton.gameObject.SetActive(false);
                if (Singleton<UserDataManager>.Instance.mSaleActiveOpen)
                {
                    GameObject skinActivitesButton = frontObj.transform.FindChild("choose_christmas").gameObject;
                    skinActivitesButton.SetActive(false);
                    UIEventListener.Get(skinActivitesButton).onClick = this.selectSkinItemButtonCallback;
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_desc");
                }
                else
                {
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_desc");
                }
            }
        }

        // A separate if rather than an else-if, but its id differs from the three above, so at
        // most one special layout applies to an item.
        if (itemConfig.buy == 4 && itemConfig.id == 151)
        {
            frontObj.transform.FindChild("info").gameObject.SetActive(false);
            skinItemObject.transform.FindChild("bg_christmas").gameObject.SetActive(true);
            skinItemObject.transform.FindChild("bg_christmas_f").gameObject.SetActive(true);
            frontObj.transform.FindChild("info_christmas").gameObject.SetActive(true);
            skinItemObject.transform.FindChild("front/choose_christmas/button_pay").GetComponent<UILabel>().text = Singleton<LanguageManager>.Instance.getLanguageByTID("christmas_hero_tid_2");

            if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
            {
                selectButton.gameObject.SetActive(true);
            }
            else
            {
                selectButton.gameObject.SetActive(false);
                if (Singleton<BuyHeroActivitiesDataManager>.Instance.IsOpen)
                {
                    GameObject skinActivitesButton = frontObj.transform.FindChild("choose_christmas").gameObject;
                    skinActivitesButton.SetActive(false);
                    UIEventListener.Get(skinActivitesButton).onClick = this.selectSkinItemButtonCallback;
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_desc");
                }
                else
                {
                    UILabel desLB = frontObj.transform.FindChild("des").GetComponent<UILabel>();
                    desLB.gameObject.SetActive(true);
                    desLB.text = Singleton<LanguageManager>.Instance.getLanguageByTID("login_activity_obtain_desc");
                }
            }
        }

        // Sets the initial button and background state. For the current skin this also writes the
        // skin ids back into UserDataManager.
        setSkinItemIsSelect(skinItemObject, isCurrentSkin);
    }

    private void RefreshActivitesHero(int skinId)
    {
        GameObject _go = null;
        // Ids with no spawned item are ignored.
        if (!_skinItemDic.TryGetValue(skinId, out _go))
        {
            return;
        }
        // Clears the previous selection before selecting the purchased item.
        setSkinItemIsSelect(currentSkinObj, false);

        setSkinItemIsSelect(_go, true);
    }

    private void initNullSkinItem(int listIndex, int heroType)
    {
        UIGrid grid = null;
        if (heroType == 1)
        {
            grid = gridNormal;
        }
        else
        {
            grid = gridSuper;
        }
        GameObject skinItemObject = NGUITools.AddChild(grid.gameObject, Resources.Load("prefab/Skins/item_skin") as GameObject);
        // Placeholders have their skinItemAni disabled and both faces hidden, so they only occupy
        // a grid cell.
        skinItemObject.GetComponent<skinItemAni>().enabled = false;
        // The encoded name has id 0, so decoding a placeholder gives 0.
        skinItemObject.name = (this.initValueSort + listIndex * initIndexSort).ToString();
        skinItemObject.transform.FindChild("front").gameObject.SetActive(false);
        skinItemObject.transform.FindChild("back").gameObject.SetActive(false);

        skinItemObject.transform.FindChild("bg14").gameObject.SetActive(false);
        skinItemObject.transform.FindChild("bg24").gameObject.SetActive(false);

        skinItemObject.transform.FindChild("bg11").gameObject.SetActive(false);
        skinItemObject.transform.FindChild("bg12").gameObject.SetActive(false);
        skinItemObject.transform.FindChild("bg13").gameObject.SetActive(false);

        skinItemObject.transform.FindChild("bg21").gameObject.SetActive(false);
        skinItemObject.transform.FindChild("bg22").gameObject.SetActive(false);
        skinItemObject.transform.FindChild("bg23").gameObject.SetActive(false);

        skinItemObject.transform.FindChild("name").GetComponent<UILabel>().text = string.Empty;
    }
    private void setSkinItemIsSelect(GameObject itemObj, bool isSelect)
    {
        if (itemObj == null)
        {
            Debugger.LogError("setSkinItemIsSelect param is null");
        }
        int curSkinPage = 0;
        // The page comes from the parent grid's name; any other parent leaves 0 and reaches the
        // error log below.
        if (itemObj.transform.parent.name == "NormalGrid")
        {
            curSkinPage = 1;
        }
        else if (itemObj.transform.parent.name == "SuperGrid")
        {
            curSkinPage = 2;
        }
        // The item's index in its UIGrid picks the parity background here, whereas initSkinItem
        // used listIndex.
        int curIndex = itemObj.transform.parent.GetComponent<UIGrid>().GetIndex(itemObj.transform);
        Transform frontObj = itemObj.transform.FindChild("front");
        GameObject normalBackgroundObj = itemObj.transform.FindChild("bg11").gameObject;
        GameObject normalBackgroundObj2 = itemObj.transform.FindChild("bg12").gameObject;
        GameObject normalBackgroundObj3 = itemObj.transform.FindChild("bg13").gameObject;
        GameObject normalHeroBgObj = frontObj.FindChild("herosprite_bg").gameObject;

        GameObject royalBackgroundObj = itemObj.transform.FindChild("bg21").gameObject;
        GameObject royalBackgroundObj2 = itemObj.transform.FindChild("bg22").gameObject;
        GameObject royalBackgroundObj3 = itemObj.transform.FindChild("bg23").gameObject;
        GameObject royalHeroBgObj = frontObj.FindChild("herosprite_bg2").gameObject;

        GameObject buyBtnGold = frontObj.FindChild("choose_gold").gameObject;
        GameObject buyBtnDiamond = frontObj.FindChild("choose_diamond").gameObject;
        GameObject okBtn = frontObj.FindChild("choose_ok").gameObject;
        GameObject selectBtn = frontObj.FindChild("choose_select").gameObject;
        GameObject desLabel = frontObj.FindChild("des").gameObject;
        GameObject firstButton = frontObj.FindChild("choose_firstpay").gameObject;
        Transform redot = frontObj.FindChild("redot");
        if (normalBackgroundObj == null || normalBackgroundObj2 == null || normalBackgroundObj3 == null || normalHeroBgObj == null
            || royalBackgroundObj == null || royalBackgroundObj2 == null || royalBackgroundObj3 == null || royalHeroBgObj == null
            || buyBtnGold == null || buyBtnDiamond == null || okBtn == null || selectBtn == null || desLabel == null || firstButton == null)
        {
            Debugger.LogError("setSkinItemIsSelect initSkinUI error");
        }
        GameObject backgroundObj = null;
        GameObject backgroundObj2 = null;
        GameObject heroBgObj = null;
        // Decoded from the item name, so the name must still hold a valid encoding.
        SkinItemConfig itemConfig = getSkinItemConfigByName(itemObj.name);
        if (itemConfig == null)
        {
            Debugger.LogError("setSkinItemIsSelect config id error" + itemObj.name);
        }



        // buy 4 and buy 5 items use their own selected background and never show the normal or
        // royal hero highlight.
        if (itemConfig.buy == 4)
        {
            frontObj.FindChild("herosprite_bg_SpringFestival").gameObject.SetActive(isSelect);

            okBtn.SetActive(isSelect);
            normalHeroBgObj.SetActive(false);
            royalHeroBgObj.SetActive(false);

            // The select button is toggled only when the skin is unlocked; otherwise it keeps its
            // current state.
            if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
            {
                selectBtn.SetActive(!isSelect);
            }
            // Only selecting hides the activity button, records currentSkinObj and writes the skin
            // ids. This path does not clear touchSkinObj.
            if (isSelect)
            {
                frontObj.FindChild("choose_christmas").gameObject.SetActive(false);
                currentSkinObj = itemObj;
                Singleton<UserDataManager>.Instance.setSkinId(itemConfig.id);
                Singleton<UserDataManager>.Instance.SetSkinResID(int.Parse(itemConfig.skinId));
            }

        }
        else if (itemConfig.buy == 5)
        {
            frontObj.FindChild("herosprite_bg_Valentine").gameObject.SetActive(isSelect);

            okBtn.SetActive(isSelect);
            normalHeroBgObj.SetActive(false);
            royalHeroBgObj.SetActive(false);

            if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
            {
                selectBtn.SetActive(!isSelect);
            }
            if (isSelect)
            {
                frontObj.FindChild("choose_christmas").gameObject.SetActive(false);
                currentSkinObj = itemObj;
                Singleton<UserDataManager>.Instance.setSkinId(itemConfig.id);
                Singleton<UserDataManager>.Instance.SetSkinResID(int.Parse(itemConfig.skinId));
            }
        }
        else
        {
            //根据索引设置选中
            if (curSkinPage == 1)
            {
                // Tab 1 uses bg11 or bg12 by grid parity and bg13 as the selected frame; tab 2
                // uses the bg2x set in the same way.
                backgroundObj = curIndex%2 == 0 ? normalBackgroundObj : normalBackgroundObj2;
                backgroundObj2 = normalBackgroundObj3;
                heroBgObj = normalHeroBgObj;
                normalHeroBgObj.SetActive(isSelect);
            }
            else if (curSkinPage == 2)
            {
                backgroundObj = curIndex%2 == 0 ? royalBackgroundObj : royalBackgroundObj2;
                backgroundObj2 = royalBackgroundObj3;
                heroBgObj = royalHeroBgObj;
                royalHeroBgObj.SetActive(isSelect);
            }
            else
            {
                Debugger.LogError("setSkinItemIsSelect curSkinTab error!");
            }
            // Selected shows the frame and highlight and hides the parity background; deselected
            // does the reverse.
            backgroundObj2.SetActive(isSelect);
            heroBgObj.SetActive(isSelect);
            backgroundObj.SetActive(!isSelect);

            // Selecting leaves only the ok button visible, clears the badge and touchSkinObj, and
            // stores the choice.
            if (isSelect)
            {
                redot.gameObject.SetActive(false);
                currentSkinObj = itemObj;
                touchSkinObj = null;
                okBtn.SetActive(true);
                buyBtnGold.SetActive(false);
                buyBtnDiamond.SetActive(false);
                selectBtn.SetActive(false);
                desLabel.SetActive(false);
                firstButton.SetActive(false);
                heroBgObj.SetActive(isSelect);
                // The persisted choice is written on every select, including the one initSkinItem
                // makes for the current skin.
                Singleton<UserDataManager>.Instance.setSkinId(itemConfig.id);
                Singleton<UserDataManager>.Instance.SetSkinResID(int.Parse(itemConfig.skinId));
                Debugger.Log("panel choose: skinid: " + itemConfig.id + "...." + itemConfig.skinId);
            }
            else
            {
                okBtn.SetActive(false);
                selectBtn.SetActive(false);
                // While deselected, the action shown depends on buy: 0 shows the description, 1
                // the gold button, 2 the diamond button, 3 the first-charge button.
                if (itemConfig.buy == 0)
                {
                    desLabel.SetActive(true);
                    buyBtnGold.SetActive(false);
                    buyBtnDiamond.SetActive(false);
                    firstButton.SetActive(false);
                }
                else if (itemConfig.buy == 1)
                {
                    desLabel.SetActive(false);
                    buyBtnGold.SetActive(true);
                    buyBtnDiamond.SetActive(false);
                    firstButton.SetActive(false);
                }
                else if (itemConfig.buy == 2)
                {
                    desLabel.SetActive(false);
                    buyBtnGold.SetActive(false);
                    buyBtnDiamond.SetActive(true);
                    firstButton.SetActive(false);
                }
                else if (itemConfig.buy == 3)
                {
                    desLabel.SetActive(false);
                    buyBtnGold.SetActive(false);
                    buyBtnDiamond.SetActive(false);
                    firstButton.SetActive(true);
                }
                else
                {
                    Debugger.LogError("setSkinItemIsSelect config buy value error");
                }

                // Ownership overrides the buy layout: unlocked skins show only the select button,
                // without the badge.
                if (Singleton<UserDataManager>.Instance.getIsUnlockSkinId(itemConfig.id))
                {
                    redot.gameObject.SetActive(false);
                    selectBtn.SetActive(true);
                    buyBtnGold.SetActive(false);
                    buyBtnDiamond.SetActive(false);
                    desLabel.SetActive(false);
                    firstButton.SetActive(false);
                }
            }

        }
    }

    private void normalBarClick(GameObject obj)
    {
        // Clicking the tab that is already open does nothing.
        if (curSkinTab == 1)
        {
            return;
        }
        Singleton<NativeDataManager>.Instance.showNewSkinTabOver(1);
        // Resets the other tab's row offset so a later switch does not scroll to its new skin
        // again.
        m_fSuperScroviewOffset = 0;
        this.titleBar1.transform.FindChild("titlebg_on").gameObject.SetActive(true);
        this.titleBar2.transform.FindChild("titlebg_on").gameObject.SetActive(false);
        curSkinTab = 1;
        refreshScrollViewWithType();
    }
    private void superBarClick(GameObject obj)
    {
        if (curSkinTab == 2)
        {
            return;
        }
        // Marks tab 2 as seen and resets tab 1's offset, mirroring normalBarClick.
        Singleton<NativeDataManager>.Instance.showNewSkinTabOver(2);
        m_fNormalScroviewOffset = 0;
        this.titleBar1.transform.FindChild("titlebg_on").gameObject.SetActive(false);
        this.titleBar2.transform.FindChild("titlebg_on").gameObject.SetActive(true);
        curSkinTab = 2;
        // The tab's "new" badge is hidden once the tab has been opened.
        if (titleBar2.transform.FindChild("redot").gameObject.activeInHierarchy)
        {
            titleBar2.transform.FindChild("redot").gameObject.SetActive(false);
        }
        refreshScrollViewWithType();
    }

    private void StartUIShow()
    {
        // Only acts when the start UI exists and has a LoginPanelManager.
        GameObject obj = UIManager.GetUI(UIType.UI_Start);
        if (obj)
        {
            LoginPanelManager lpm = obj.GetComponent<LoginPanelManager>();
            if (lpm)
            {
                lpm.showGoldAndDiamondUI();
            }
        }
    }

    /// <summary>
    /// 技能tips显示回调函数
    /// </summary>
    private void skillItemOnPress(GameObject go, bool state)
    {
        // go.name must be the slot number set in initSkinItem; a non-numeric name makes int.Parse
        // throw.
        int index = int.Parse(go.name);
        Transform tipTrans = go.transform.parent.FindChild("info" + index);
        // Press shows the matching "info" tip under the icon's parent, and release hides it.
        if (state)
        {
            if (tipTrans && !tipTrans.gameObject.activeInHierarchy)
            {
                tipTrans.gameObject.SetActive(true);
            }
        }
        else
        {
            if (tipTrans && tipTrans.gameObject.activeInHierarchy)
            {
                tipTrans.gameObject.SetActive(false);
            }
        }
    }

    public void refreshCoinAndDiamond()
    {
        // Public refresh of both currency labels from UserDataManager.
        goldLabel.text = Singleton<UserDataManager>.Instance.CoinNum.ToString();
        diamondLabel.text = Singleton<UserDataManager>.Instance.DiamondNum.ToString();
    }

    public void OnPurchaseButtonClick(GameObject gameObj)
    {
        UIClass tmpUI = UIManager.CreateUI(UIType.UI_TeamSelectTips);

        TeamTipsSelected tts = tmpUI.obj.GetComponent<TeamTipsSelected>();
        // Same item lookup as selectSkinItemButtonCallback: the button's grandparent is the item
        // root.
        GameObject gobj = gameObj.transform.parent.parent.gameObject;
        SkinItemConfig itemConfig = getSkinItemConfigByName(gobj.name);
        // The dialog receives the config so it can show the price and skin.
        tts.config = itemConfig;
        tts.setTips(SkinBuyTipsMode);


        tts.setButtonCallback(delegate(int mode, int button)
        {
            // The pressed button index plus one is reported as a byte.
            LorvelixUtils.ReportTwoConfirm((byte)(button + 1));//发送二次确认点击信息
            if (button == 0)
            {
                return;
            }
            else
            {
                // Passes the same button on, so the same item is resolved. A locked skin then
                // sends the unlock request that matches its buy value.
                selectSkinItemButtonCallback(gameObj);
            }
        });

    }
}
