/*
 * Runs a two-tab store panel that works in one of two modes: a diamond store for real-money
 * products and a gold store where coins are bought with diamonds. Start calls initStore, which
 * fills titles and balances and then either asks DeviceHelper for products or builds the gold
 * items at once; setDiamondData later builds the diamond items with their prices. Coin purchases
 * and free-video rewards go to the server through operateDiamond, and OnOperateDiamondResponse
 * routes the reply by operateType to handlers that animate the gain and write balances into
 * UserDataManager. The free-video item is driven by objFreeVedio, objFreeVedioType and
 * numFreeVedio, which are refreshed from the server and by a one-second InvokeRepeating countdown.
 * initStore reads mStoreType and mFrom, so SetStoreType and SetFromType shape the first layout
 * only if they run before Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StorePanelManager : MonoBehaviour
{
    /// <summary>
    /// When true at Start, the panel opens on the second tab once, and the flag is cleared so later
    /// code does not see it again.
    /// </summary>
    public bool isChangePanel;

    /// <summary>
    /// Chooses diamond or gold mode for initStore, OnItemBuyClick and the three animation methods;
    /// any other value builds no items and plays no balance animation.
    /// </summary>
    private UIType mStoreType;

    /// <summary>
    /// Parent of the first tab's items; setDiamondData and setGlodData need a UIGrid on it and a
    /// UIScrollView on its parent.
    /// </summary>
    public GameObject gridRoot;
    /// <summary>
    /// Parent of the second tab's items (isShow 2); refreshWeekCardById looks for week and
    /// permanent cards only under this root.
    /// </summary>
    public GameObject gridRoot1;
    public GameObject closeButton;
    /// <summary>
    /// Tab toggles; OnBarValueChange shows the grids according to toggle alone, while toggle1 only
    /// sets the second title's colour.
    /// </summary>
    public UIToggle toggle;
    public UIToggle toggle1;
    GameObject noticeLabel;

    /// <summary>
    /// Balance widgets found under MoveContainer in initStore; every method that reads them needs
    /// initStore to have run first.
    /// </summary>
    Transform mDiamondNum;
    Transform mGlodNum;
    UILabel barLabel;
    UILabel barLabel1;

    /// <summary>
    /// Screen to return to on exit; mParam is handed unchanged to the relive panel when mFrom is
    /// UI_RelivePanel.
    /// </summary>
    UIType mFrom;
    object mParam;

    /// <summary>
    /// Balances confirmed by a coin purchase, with -1 meaning none yet; OnStoreExit writes them
    /// back so they are kept even if the count-up coroutine is cut short when the panel closes.
    /// </summary>
    private int mSycDiamond = -1;
    private int mSycCoin = -1;

    /// <summary>
    /// Diamond items in creation order, holding only items that were shown; each is named by its
    /// product id, and that name is what the click handlers match.
    /// </summary>
    private List<GameObject> mDiamondItemsList = new List<GameObject>();
    /// <summary>
    /// Index-aligned with mGlodConfigList because setGlodData adds one item per config entry;
    /// PurchaseCoinSuccess depends on this to use one index in both lists.
    /// </summary>
    private List<GameObject> mGlodItemsList = new List<GameObject>();

    private List<DiamondItemData> mDiamondConfigList = null;
    private List<GlodItemData> mGlodConfigList = null;

    /// <summary>
    /// operateType codes sent by operateDiamond; the server echoes them back, and
    /// OnOperateDiamondResponse routes its reply by comparing against these two values.
    /// </summary>
    private int DIAMOND_FREE_AD = 1001;
    private int DIAMOND_BUY_COIN = 2001;

    /// <summary>
    /// The item whose buttons the free-video states control; while it is null, sychVedioCountDown,
    /// switchVedioState and OnVideoAdComplete do nothing. If several type-1 items are built, the
    /// last one built wins.
    /// </summary>
    private GameObject objFreeVedio;
    /// <summary>
    /// Current free-video state; OnPurchaseByAd acts only in UI_TYPE_SEEVEDIO.
    /// </summary>
    private FreeAdType objFreeVedioType = FreeAdType.UI_TYPE_NOVEDIO;

    /// <summary>
    /// Free videos left today as the server reported, or -1 before the first reply.
    /// </summary>
    private int numFreeVedio = -1;

    /// <summary>
    /// Server time in seconds, after division of the millisecond value in the reply by 1000.
    /// </summary>
    private long utctimeFromServer = -1;
    /// <summary>
    /// When set, closing the store opens the first-charge panel instead of the normal exit path.
    /// </summary>
    private bool m_bFirstChargeFlag = false;
    public void setFirstChargeFlag(bool bFirstChargeFlag){
        m_bFirstChargeFlag = bFirstChargeFlag;
    }

    /// <summary>
    /// Seconds left until the next multiple of TimeHelper.day in server time; updateCountDown
    /// lowers it by one per tick.
    /// </summary>
    private long countSecond = 0;
    /// <summary>
    /// Set by switchVedioState to the current video item's Lock_button; updateCountDown reads it,
    /// so a state switch has to come before the countdown starts.
    /// </summary>
    private Transform lock_button;

    void Start()
    {
        initStore();
        // Reports an entry event for the login-video ad scene every time the panel starts,
        // whichever mode it is in.
        LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, LorvelixUtils.ADS_ARCHIVE_ACT.ADS_ARCHIVE_ENTRY);

        // Flips to the second tab after initStore has set the grids, then calls OnBarValueChange
        // to swap the grids and recolour both titles.
        if (isChangePanel)
        {
            isChangePanel = false;

            toggle1.value = true;
            toggle.value = false;
            this.OnBarValueChange();
        }
    }

    void Update()
    {

    }

    public void SetStoreType(UIType storeType)
    {
        mStoreType = storeType;
    }

    /// <summary>
    /// Opening from UI_Start selects the second tab; any other source selects the first, and each
    /// grid is shown to match its toggle.
    /// </summary>
    public void SetFromType(UIType fromType, object param = null)
    {
        mFrom = fromType;
        mParam = param;
        toggle.value = mFrom == UIType.UI_Start ? false : true;
        toggle1.value = mFrom == UIType.UI_Start ? true : false;
        gridRoot.SetActive(toggle.value);
        gridRoot1.SetActive(toggle1.value);
    }

    /// <summary>
    /// Builds the panel once the title labels and balance widgets are found; every FindChild path
    /// here has to exist in the prefab, or the chained calls throw NullReferenceException.
    /// </summary>
    void initStore()
    {
        // Hides the home screen's balance display while the store is open; OnStoreExit and
        // OnCloseButton turn it back on.
        SetMainDiamodCoinVisible(false);

        // The close button goes through OnCloseButton, which may open the first-charge panel
        // before the normal exit.
        UIEventListener.Get(closeButton.gameObject).onClick = OnCloseButton;

        // Both title bars are looked up here because the gold branch below hides the second and
        // moves the first into its place.
        Transform titleTransform = gameObject.transform.FindChild("ScaleContainer");
        barLabel = titleTransform.FindChild("titlebar").FindChild("title").gameObject.GetComponent<UILabel>();
        barLabel1 = titleTransform.FindChild("titlebar1").FindChild("title").gameObject.GetComponent<UILabel>();
        GameObject beginToggle = titleTransform.FindChild("titlebar").gameObject;
        GameObject endToggle = titleTransform.FindChild("titlebar1").gameObject;

        // Default tab titles; each mode branch below replaces barLabel's text.
        barLabel.text = LanguageManager.Instance.getLanguageByTID("recharge_title");
        barLabel1.text = LanguageManager.Instance.getLanguageByTID("supercard_title");

        Transform moveContainerTransform = gameObject.transform.FindChild("MoveContainer");
        mDiamondNum = moveContainerTransform.FindChild("Num_diamond");
        mGlodNum = moveContainerTransform.FindChild("Num_gold");

        // Shows the balances held in UserDataManager now; later purchases update them again
        // through StartRewardAddAnim.
        setPanelDiamond();
        setPanelGlod();

        // Diamond mode needs a network and, on the GP channel, the market app; when one is
        // missing, a notice is shown and the method returns with no product request, so
        // setDiamondData has nothing to answer.
        if (mStoreType == UIType.UI_DiamondStore)
        {
            barLabel.text = LanguageManager.Instance.getLanguageByTID("buy_gems_title");
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                string notice = LanguageManager.Instance.getLanguageByTID("no_network_connection");
                setNotice(notice);
                return;
            }
            // Reapplies the same tab choice as SetFromType, based on the current mFrom.
            toggle.value = mFrom == UIType.UI_Start ? false : true;
            toggle1.value = mFrom == UIType.UI_Start ? true : false;
            gridRoot.SetActive(toggle.value);
            gridRoot1.SetActive(toggle1.value);
            if (UmengUtils.m_channel == ChannelType.GP && !AndroidNativeUtils.Instance.isExistGoogleMarket())
            {
                string notice = LanguageManager.Instance.getLanguageByTID("check_order_fail_no_googleplay");
                setNotice(notice);
                return;
            }
            // Loading stays on until setDiamondData builds the items, or until OnStoreExit hides
            // it.
            UIManager.showLoading(true);
            UIManager.setLoadingResquestType("901");
            DeviceHelper.CMPRequestProducts();
        }
        else if (mStoreType == UIType.UI_GlodCoinStore)
        {
            // Gold items need no server round trip; a single tab is kept, with the first title
            // moved into the second title's slot and given its colour.
            setGlodData();
            barLabel.text = LanguageManager.Instance.getLanguageByTID("buy_coins_title");
            barLabel.color = barLabel1.color;
            endToggle.SetActive(false);
            beginToggle.transform.localPosition = endToggle.transform.localPosition;
            gridRoot1.SetActive(false);
            gridRoot.SetActive(true);
        }
    }
    /// <summary>
    /// Only the diamond label is refreshed; card visibility is not touched here.
    /// </summary>
    public void refreshDiamondAndCardState()
    {
        setPanelDiamond();
    }

    /// <summary>
    /// Copies DiamondNum into diamond_label; the found MoveContainer transform is not used by the
    /// rest of the method.
    /// </summary>
    void setPanelDiamond()
    {
        Transform moveContainerTransform = this.transform.FindChild("MoveContainer");
        UILabel diamond = mDiamondNum.FindChild("diamond_label").GetComponent<UILabel>();
        diamond.text = UserDataManager.Instance.DiamondNum.ToString();
        Debugger.Log("setPanelDiamond:" + diamond.text);
    }

    /// <summary>
    /// Copies CoinNum into gold_label under mGlodNum, in the same way setPanelDiamond does for
    /// diamonds.
    /// </summary>
    void setPanelGlod()
    {
        Transform moveContainerTransform = this.gameObject.transform.FindChild("MoveContainer");
        UILabel glod = mGlodNum.FindChild("gold_label").GetComponent<UILabel>();
        glod.text = UserDataManager.Instance.CoinNum.ToString();
    }

    /// <summary>
    /// purchasePrice maps product id to price text; ids missing from it keep the prefab's button
    /// text. Each call adds new children to both grids and appends them to mDiamondItemsList.
    /// </summary>
    public void setDiamondData(Dictionary<string, string> purchasePrice)
    {
        // Also stored for later id lookups by getDiamondItemDataById and getStoreDataByID, so
        // those need this method to have run.
        mDiamondConfigList = StoreDataManager.Instance.getDiamondDataList();
        UIManager.showLoading(false);
        // If either grid is missing, nothing is built, but loading has already been hidden.
        if (gridRoot && gridRoot1)
        {
            for (int i = 0, length = mDiamondConfigList.Count; i < length; i++)
            {
                DiamondItemData itemData = mDiamondConfigList[i];
                GameObject sellItem = null;
                // cardType 1 uses the plain diamond prefab; every other cardType uses the activity
                // prefab.
                string sellPrefabPath = (itemData.cardType == 1) ? "prefab/item_diamond" : "prefab/item_activity";
                // isShow picks the tab: 1 puts the item on the first tab, 2 on the second, and any
                // other value skips the config entry.
                if (itemData.isShow == 1)
                {
                    sellItem = NGUITools.AddChild(gridRoot, Resources.Load(sellPrefabPath) as GameObject);
                }
                else if (itemData.isShow == 2)
                {
                    sellItem = NGUITools.AddChild(gridRoot1, Resources.Load(sellPrefabPath) as GameObject);
                }
                else
                    continue;

                if (sellItem == null)
                    continue;

                // The product id becomes the object name, which is the key used by OnItemBuyClick,
                // PurchaseDiamondSuccess and refreshWeekCardById.
                sellItem.name = itemData.id;

                // An item with a cardType other than 1 or 2 is still added to the list, but it
                // keeps the prefab's default state.
                if (itemData.cardType == 1)
                {
                    initDiamondCard(sellItem, itemData, purchasePrice);
                }
                else if (itemData.cardType == 2)
                {
                    initWeekCard(sellItem, itemData, purchasePrice);
                }

                mDiamondItemsList.Add(sellItem);
            }

            // Repositioning runs after all children exist, so the grids lay them out in one pass;
            // ResetPosition moves each scroll view back to its start.
            gridRoot.GetComponent<UIGrid>().Reposition();
            gridRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();

            gridRoot1.GetComponent<UIGrid>().Reposition();
            gridRoot1.transform.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Fills a plain diamond item, then wires its buttons according to itemData.type.
    /// </summary>
    void initDiamondCard(GameObject sellItem, DiamondItemData itemData, Dictionary<string, string> purchasePrice)
    {
        // A non-empty zhekou is formatted into the buy_label_discount text; an empty one leaves
        // the discount label as the prefab has it.
        if (!string.IsNullOrEmpty(itemData.zhekou))
        {
            GameObject zhekouLabel = sellItem.transform.FindChild("zhekou_count").gameObject;
            zhekouLabel.SetActive(true);
            UILabel label = zhekouLabel.GetComponent<UILabel>();
            label.text = string.Format(LanguageManager.Instance.getLanguageByTID("buy_label_discount"), itemData.zhekou);
        }

        // Tag 1 and tag 2 set both text and background colour; any other non-zero tag shows the
        // tag with the prefab's text.
        if (itemData.tag != 0)
        {
            GameObject tagSp = sellItem.transform.FindChild("item_tag").gameObject;
            tagSp.SetActive(true);
            UILabel tagText = tagSp.transform.FindChild("Label").GetComponent<UILabel>();
            UISprite tagBg = tagSp.transform.FindChild("Sprite").GetComponent<UISprite>();
            if (itemData.tag == 1)
            {
                tagText.text = LanguageManager.Instance.getLanguageByTID("buy_label_hot");
                tagBg.color = new Color(0.05f, 0.61f, 0.33f, 1);
            }
            else if (itemData.tag == 2)
            {
                tagText.text = LanguageManager.Instance.getLanguageByTID("buy_label_free");
                tagBg.color = new Color(0.83f, 0.36f, 0.003f, 1);
            }
        }

        UISprite diamondCountHint = sellItem.transform.FindChild("sell_bg").gameObject.GetComponent<UISprite>();
        if (diamondCountHint)
        {
            // picId is parsed as an integer, so "03" gives sprite "gem3", and a non-numeric value
            // throws FormatException.
            diamondCountHint.spriteName = "gem" + int.Parse(itemData.picId);
        }
        UILabel sellLabel = sellItem.transform.FindChild("sell_count").gameObject.GetComponent<UILabel>();
        sellLabel.text = itemData.count.ToString();

        Transform buyButton = sellItem.transform.FindChild("Buy_button");
        UILabel diamondCostCount = buyButton.FindChild("btn_text").gameObject.GetComponent<UILabel>();

        // set purchas price
        if (purchasePrice != null && purchasePrice.ContainsKey(itemData.id))
        {
            // The price text from the product request replaces the button label, so it is shown as
            // formatted there.
            diamondCostCount.text = purchasePrice[itemData.id];
        }

        // Offline, Free_button and Lock_button are toggled only in the type 0 branch here; for
        // type 1 the buttons are set later by switchVedioState.
        Transform offlineText = sellItem.transform.FindChild("Offline");
        Transform freeButton = sellItem.transform.FindChild("Free_button");
        if (freeButton != null)
        {
            UILabel freeBtnText = freeButton.FindChild("btn_text").gameObject.GetComponent<UILabel>();
            if (freeBtnText != null)
            {
                freeBtnText.text = LanguageManager.Instance.getLanguageByTID("buy_label_free");
            }
        }

        // This local hides the field of the same name; switchVedioState is what sets the field.
        Transform lock_button = sellItem.transform.FindChild("Lock_button");

        // Type 0 is a normal paid item; type 1 is the free-video slot, which records the item and
        // asks the server for the remaining count; other types leave the buttons as the prefab has
        // them.
        if (itemData.type == 0)
        {
            offlineText.gameObject.SetActive(false);
            freeButton.gameObject.SetActive(false);
            lock_button.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(true);
            UIEventListener.Get(buyButton.gameObject).onClick = OnItemBuyClick;
        }
        else if (itemData.type == 1)
        {
            objFreeVedio = sellItem;
            UIEventListener.Get(freeButton.gameObject).onClick = OnPurchaseByAd;
            sychVedioCountDown();
        }
    }

    /// <summary>
    /// Fills a week or permanent card; the Buy and Get handlers are wired once here, and
    /// refreshWeekCard then decides which button is visible.
    /// </summary>
    void initWeekCard(GameObject sellItem, DiamondItemData itemData, Dictionary<string, string> purchasePrice)
    {
        // Several of these lookups are not read again here, but any missing child still throws
        // during the lookup.
        UISprite diamondCountHint = sellItem.transform.FindChild("sell_bg").GetComponent<UISprite>();
        GameObject obj_Buy_button = sellItem.transform.FindChild("Buy_button").gameObject;
        GameObject obj_Free_button = sellItem.transform.FindChild("Free_button").gameObject;
        GameObject obj_Get_button = sellItem.transform.FindChild("Get_button").gameObject;
        UILabel buy_btn_text_label = obj_Buy_button.transform.FindChild("btn_text").GetComponent<UILabel>();
        UILabel free_btn_text_label = obj_Free_button.transform.FindChild("btn_text").GetComponent<UILabel>();
        UILabel get_btn_text_label = obj_Get_button.transform.FindChild("btn_text").GetComponent<UILabel>();

        UILabel name_label = sellItem.transform.FindChild("name").GetComponent<UILabel>();
        UILabel description1_label = sellItem.transform.FindChild("description1").GetComponent<UILabel>();
        UILabel sellLabel = sellItem.transform.FindChild("sell_count").GetComponent<UILabel>();
        UILabel info1_label = sellItem.transform.FindChild("info1").GetComponent<UILabel>();
        UILabel info2_label = sellItem.transform.FindChild("info2").GetComponent<UILabel>();
        UILabel free_times = free_btn_text_label.transform.FindChild("times").GetComponent<UILabel>();

        UISprite diamondCountHint2 = sellItem.transform.FindChild("sell_bg").gameObject.GetComponent<UISprite>();
        // set purchas price
        if (purchasePrice != null && purchasePrice.ContainsKey(itemData.id))
        {
            buy_btn_text_label.text = purchasePrice[itemData.id];
        }

        diamondCountHint2.spriteName = "gem" + int.Parse(itemData.picId);

        free_btn_text_label.text = LanguageManager.Instance.getLanguageByTID("buy_label_free");
        get_btn_text_label.text = LanguageManager.Instance.getLanguageByTID("firstpay_get_reward");
        sellLabel.text = itemData.count.ToString();

        UIEventListener.Get(obj_Buy_button).onClick = OnItemBuyClick;
        UIEventListener.Get(obj_Get_button).onClick = OnItemGetClick;

        // itemData.type chooses the card's branch in refreshWeekCard: 1 free video, 2 week card, 3
        // permanent card.
        refreshWeekCard(itemData.type, sellItem);
    }

    /// <summary>
    /// Re-derives one card's visible state; refreshWeekCardById calls it again after a purchase or
    /// claim.
    /// </summary>
    void refreshWeekCard(int type, GameObject sellItem)
    {
        UISprite diamondCountHint = sellItem.transform.FindChild("sell_bg").GetComponent<UISprite>();
        GameObject obj_Buy_button = sellItem.transform.FindChild("Buy_button").gameObject;
        GameObject obj_Free_button = sellItem.transform.FindChild("Free_button").gameObject;
        GameObject obj_Get_button = sellItem.transform.FindChild("Get_button").gameObject;
        UILabel buy_btn_text_label = obj_Buy_button.transform.FindChild("btn_text").GetComponent<UILabel>();
        UILabel free_btn_text_label = obj_Free_button.transform.FindChild("btn_text").GetComponent<UILabel>();
        UILabel get_btn_text_label = obj_Get_button.transform.FindChild("btn_text").GetComponent<UILabel>();

        UILabel name_label = sellItem.transform.FindChild("name").GetComponent<UILabel>();
        UILabel description1_label = sellItem.transform.FindChild("description1").GetComponent<UILabel>();
        UILabel sellLabel = sellItem.transform.FindChild("sell_count").GetComponent<UILabel>();
        UILabel info1_label = sellItem.transform.FindChild("info1").GetComponent<UILabel>();
        UILabel info2_label = sellItem.transform.FindChild("info2").GetComponent<UILabel>();
        UILabel free_times = free_btn_text_label.transform.FindChild("times").GetComponent<UILabel>();

        UISprite diamondCountHint2 = sellItem.transform.FindChild("sell_bg").gameObject.GetComponent<UISprite>();

        // Everything is hidden first, so each branch below turns on only what its state needs, and
        // a state that no branch matches leaves the card blank.
        obj_Free_button.SetActive(false);
        obj_Buy_button.SetActive(false);
        obj_Get_button.SetActive(false);

        sellLabel.gameObject.SetActive(false);
        info1_label.gameObject.SetActive(false);
        info2_label.gameObject.SetActive(false);
        description1_label.gameObject.SetActive(false);

        if (type == 1)
        {
            // Type 1 turns this card into the free-video slot and starts the same server sync as a
            // type-1 diamond item.
            name_label.text = LanguageManager.Instance.getLanguageByTID("diamond_free");
            sellLabel.gameObject.SetActive(true);

            obj_Free_button.SetActive(true);
            objFreeVedio = sellItem;
            UIEventListener.Get(obj_Free_button).onClick = OnPurchaseByAd;
            sychVedioCountDown();
        }
        else if (type == 2)
        {
            // Title and description text ids are built from the product id, for example
            // "common_weekly_card_title".
            name_label.text = LanguageManager.Instance.getLanguageByTID(sellItem.name + "_title");
            description1_label.text = LanguageManager.Instance.getLanguageByTID(sellItem.name + "_desc");
            // Branches are checked in order: a reward ready to claim, then days remaining, then
            // all days claimed (remaining 0), then not owned (remaining -1). For example, a common
            // card with no claimable reward and remaining 3 lands in the second branch and shows
            // the remaining-days text formatted with 3.
            if ((NativeDataManager.Instance.getWeekCardCommon() != 0 && sellItem.name == "common_weekly_card") ||
                (NativeDataManager.Instance.getWeekCardAdvance() != 0 && sellItem.name == "senior_weekly_card")
                )
            {
                // The claim button shows weekCardcount, the amount a single claim adds, not the
                // purchase count.
                DiamondItemData temp = getDiamondItemDataById(sellItem.name);
                if (temp != null)
                {
                    sellLabel.text = temp.weekCardcount.ToString();
                }
                Debugger.Log("weekCard can reward id:" + sellItem.name);
                obj_Get_button.SetActive(true);
                sellLabel.gameObject.SetActive(true);
            }
            else if ((NativeDataManager.Instance.getWeekCardCommonRemain() > 0 && sellItem.name == "common_weekly_card") ||
                     (NativeDataManager.Instance.getWeekCardAdvanceRemain() > 0 && sellItem.name == "senior_weekly_card")
                    )
            {
                Debugger.Log("weekCard can not reward id:" + sellItem.name);
                // The starting 1 is always replaced, since this branch is entered only for the two
                // week-card names.
                int remainder = 1;
                if (sellItem.name == "common_weekly_card")
                {
                    remainder = NativeDataManager.Instance.getWeekCardCommonRemain();
                }
                else if (sellItem.name == "senior_weekly_card")
                {
                    remainder = NativeDataManager.Instance.getWeekCardAdvanceRemain();
                }
                info1_label.gameObject.SetActive(true);
                info2_label.gameObject.SetActive(true);
                description1_label.gameObject.SetActive(true);
                info1_label.text = LanguageManager.Instance.getLanguageByTID("card_reward_collected");
                string text2 = LanguageManager.Instance.getLanguageByTID("card_remain_days");
                text2 = string.Format(text2, remainder);
                info2_label.text = text2;
            }
            else if ((NativeDataManager.Instance.getWeekCardCommonRemain() == 0 && sellItem.name == "common_weekly_card") ||
                     (NativeDataManager.Instance.getWeekCardAdvanceRemain() == 0 && sellItem.name == "senior_weekly_card")
                    )
            {
                // Remaining 0 means every day's reward was claimed, and the card is shown as
                // buyable again the next day.
                Debugger.Log("weekCard last can not reward id:" + sellItem.name);
                info1_label.gameObject.SetActive(true);
                info2_label.gameObject.SetActive(true);
                description1_label.gameObject.SetActive(true);
                info1_label.text = LanguageManager.Instance.getLanguageByTID("card_reward_collected_all");
                info2_label.text = LanguageManager.Instance.getLanguageByTID("card_buyable_tomorrow");
            }
            else if ((NativeDataManager.Instance.getWeekCardCommonRemain() == -1 && sellItem.name == "common_weekly_card") ||
                     (NativeDataManager.Instance.getWeekCardAdvanceRemain() == -1 && sellItem.name == "senior_weekly_card")
                    )
            {
                // Remaining -1 means the card is not owned, so the purchase count and Buy button
                // are shown.
                Debugger.Log("weekCard can buy id:" + sellItem.name);
                DiamondItemData temp = getDiamondItemDataById(sellItem.name);
                sellLabel.text = temp.count.ToString();
                obj_Buy_button.SetActive(true);
                description1_label.gameObject.SetActive(true);
            }
        }
        else if (type == 3)
        {
            // Type 3 cards are permanent; ownership comes from UserDataManager rather than from
            // NativeDataManager.
            name_label.text = LanguageManager.Instance.getLanguageByTID(sellItem.name + "_title");
            description1_label.text = LanguageManager.Instance.getLanguageByTID(sellItem.name + "_desc");
            // Starts as true, so a name that matches no known card logs an error and is shown as
            // already bought.
            bool haveCard = true;
            if (sellItem.name == "break_through_card")
            {
                haveCard = UserDataManager.Instance.haveBreakThroughCard();
            }
            else if (sellItem.name == "increase_goldencoins_card")
            {
                haveCard = UserDataManager.Instance.haveIncreaseGoldencoinsCard();
            }
            else if (sellItem.name == "increase_luckybox_card")
            {
                haveCard = UserDataManager.Instance.haveIncreaseLuckyboxCard();
            }
            else
            {
                Debugger.LogError("initWeekCard name error");
            }
            description1_label.gameObject.SetActive(true);
            // An owned card shows the bought and permanent texts; otherwise only the Buy button is
            // added to the description.
            if (haveCard)
            {
                Debugger.Log("weekCard can not buy id:" + sellItem.name);
                info1_label.gameObject.SetActive(true);
                info1_label.text = LanguageManager.Instance.getLanguageByTID("card_already_bought");
                info2_label.gameObject.SetActive(true);
                info2_label.text = LanguageManager.Instance.getLanguageByTID("card_permanent_available");
            }
            else
            {
                Debugger.Log("weekCard can buy reward id:" + sellItem.name);
                obj_Buy_button.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Linear search of the config by id that returns the first match, or null if none matches; it
    /// needs setDiamondData to have filled mDiamondConfigList.
    /// </summary>
    DiamondItemData getDiamondItemDataById(string id)
    {
        foreach (DiamondItemData data in mDiamondConfigList)
        {
            if (data.id == id)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Used by initStore when diamond mode cannot proceed; the label is looked up on each call.
    /// </summary>
    void setNotice(string text)
    {
        noticeLabel = this.transform.FindChild("noticeLabel").gameObject;
        noticeLabel.SetActive(true);
        UILabel l = noticeLabel.GetComponent<UILabel>();
        l.text = text;
    }

    /// <summary>
    /// Builds one item_glod item per gold config entry, so mGlodItemsList lines up with
    /// mGlodConfigList index by index.
    /// </summary>
    void setGlodData()
    {
        mGlodConfigList = StoreDataManager.Instance.getGlodDataList();
        gridRoot.SetActive(true);
        if (gridRoot)
        {
            for (int i = 0, length = mGlodConfigList.Count; i < length; i++)
            {
                GlodItemData itemData = mGlodConfigList[i];
                // The id becomes the item name, and OnItemBuyClick matches the clicked button's
                // parent against it.
                GameObject sellItem = NGUITools.AddChild(gridRoot, Resources.Load("prefab/item_glod") as GameObject);
                sellItem.name = itemData.id;

                if (!string.IsNullOrEmpty(itemData.zhekou))
                {
                    GameObject zhekouLabel = sellItem.transform.FindChild("zhekou_count").gameObject;
                    zhekouLabel.SetActive(true);
                    UILabel label = zhekouLabel.GetComponent<UILabel>();
                    label.text = string.Format(LanguageManager.Instance.getLanguageByTID("buy_label_discount"), itemData.zhekou);
                }

                if (itemData.tag != 0)
                {
                    GameObject tagSp = sellItem.transform.FindChild("item_tag").gameObject;
                    tagSp.SetActive(true);
                    UILabel tagText = tagSp.transform.FindChild("Label").GetComponent<UILabel>();
                    UISprite tagBg = tagSp.transform.FindChild("Sprite").GetComponent<UISprite>();
                    if (itemData.tag == 1)
                    {
                        tagText.text = LanguageManager.Instance.getLanguageByTID("buy_label_hot");
                        tagBg.color = new Color(0.05f, 0.61f, 0.33f, 1);
                    }
                    else if (itemData.tag == 2)
                    {
                        tagText.text = LanguageManager.Instance.getLanguageByTID("buy_label_free");
                        tagBg.color = new Color(0.83f, 0.36f, 0.003f, 1);
                    }
                }

                UISprite glodSprite = sellItem.transform.FindChild("sell_bg").gameObject.GetComponent<UISprite>();
                if (glodSprite)
                {
                    // picId is parsed as an integer, so "2" gives sprite "coin2", and a
                    // non-numeric value throws FormatException.
                    glodSprite.spriteName = "coin" + int.Parse(itemData.picId);
                }
                UILabel sellLabel = sellItem.transform.FindChild("sell_count").gameObject.GetComponent<UILabel>();
                sellLabel.text = itemData.count.ToString();

                Transform buyButton = sellItem.transform.FindChild("Buy_button");
                UIEventListener.Get(buyButton.gameObject).onClick = OnItemBuyClick;
                UILabel diamondCostCount = buyButton.FindChild("btn_text").gameObject.GetComponent<UILabel>();

                // Gold items cost diamonds, so the button shows consumeDiamond rather than a price
                // string.
                diamondCostCount.text = itemData.consumeDiamond.ToString();

                mGlodItemsList.Add(sellItem);
            }
        }
    }
    /// <summary>
    /// With the first-charge flag set, closing pops the store and opens UI_FirstChargeSuc, passing
    /// along where the store was opened from; only if that panel object is not created does control
    /// fall through to OnStoreExit.
    /// </summary>
    public void OnCloseButton(GameObject obj)
    {
        bool bFirstCharge = m_bFirstChargeFlag;
        if (bFirstCharge){
            SetMainDiamodCoinVisible(true);
            UIManager.PopUI();
            UIClass uiclass = UIManager.CreateUI(UIType.UI_FirstChargeSuc);
            if(null != uiclass && null != uiclass.obj){
                UIFirstChargePanel storePanelManager = uiclass.obj.GetComponent<UIFirstChargePanel>();
                if(null != storePanelManager){
                    storePanelManager.setFromeUIType(mFrom);
                }
                // Returning here skips OnStoreExit, so pending balance syncs and the return to
                // mFrom are left to the first-charge panel.
                return;
            }
        }
        OnStoreExit();
    }
    /// <summary>
    /// Writes any pending synced balances, hides loading, then leaves the store.
    /// </summary>
    public void OnStoreExit()
    {
        if (mSycCoin != -1)
        {
            Debugger.Log("OnCloseButton sync coin: " + mSycCoin);
            UserDataManager.Instance.CoinNum = mSycCoin;
        }

        if (mSycDiamond != -1)
        {
            Debugger.Log("OnCloseButton sync diamond : " + mSycDiamond);
            UserDataManager.Instance.DiamondNum = mSycDiamond;
        }

        UIManager.showLoading(false);
        // A real source screen other than UI_Start is recreated after the store is popped; opening
        // from UI_Start or with no source just pops the store and restores the home balance
        // display.
        if ((mFrom != UIType.UI_Start) && (mFrom != UIType.UI_Null))
        {
            AudioManager.Instance.playButton();
            UIManager.PopUI();
            UIClass nextUI = UIManager.CreateUI(mFrom);
            // The relive panel gets mParam back through setCountDownTime.
            if (mFrom == UIType.UI_RelivePanel && nextUI != null)
            {
                UIRelivePanel relivePanel = nextUI.obj.GetComponent<UIRelivePanel>();

                if (relivePanel)
                    relivePanel.setCountDownTime(mParam);

            }

        }
        else
        {
            UIManager.PopUI();
            SetMainDiamodCoinVisible(true);
        }
    }
    /// <summary>
    /// Acts only when the UI_Start panel exists and carries a LoginPanelManager; otherwise it does
    /// nothing.
    /// </summary>
    void SetMainDiamodCoinVisible(bool isShow){
        GameObject loginViewGo = UIManager.GetUI(UIType.UI_Start);
        if(null != loginViewGo){
            LoginPanelManager manager = loginViewGo.GetComponent<LoginPanelManager>();
            if(null != manager){
                if (isShow){
                    manager.showGoldAndDiamondUI();
                }else{
                    manager.hideGoldAndDiamondUI();
                }
            }
        }
    }

    /// <summary>
    /// The clicked Get button's parent is the card item, so its name picks the claim type: 1 for
    /// common, 2 for senior.
    /// </summary>
    public void OnItemGetClick(GameObject go)
    {
        // An unknown name logs an error but still requests type 1.
        int type = 1;
        if (go.transform.parent.name == "common_weekly_card")
        {
            type = 1;
        }
        else if (go.transform.parent.name == "senior_weekly_card")
        {
            type = 2;
        }
        else
        {
            Debugger.LogError("get type error");
        }
        // A refused claim comes back with type 0, so the card clicked is handed on instead.
        CommonHttpManager.Instance.weekCardRewardRequest(type, (ok, getType, errorCode) => OnItemGetClickResp(ok, ok ? getType : type, errorCode));
    }
    /// <summary>
    /// Re-evaluates a card after a purchase or claim: week cards as type 2 and permanent cards as
    /// type 3; any other id, such as a diamond pack, changes nothing.
    /// </summary>
    public void refreshWeekCardById(string productId)
    {
        if (productId == null || productId.Equals(string.Empty))
        {
            return;
        }
        if (productId == "common_weekly_card" || productId == "senior_weekly_card")
        {
            // The card must be under gridRoot1, or the chained gameObject access throws.
            GameObject go = gridRoot1.transform.FindChild(productId).gameObject;
            refreshWeekCard(2, go);
        }
        else if (productId == "break_through_card" || productId == "increase_goldencoins_card" || productId == "increase_luckybox_card")
        {
            GameObject go = gridRoot1.transform.FindChild(productId).gameObject;
            refreshWeekCard(3, go);
        }
    }
    /// <summary>
    /// getType 1 or 2 maps back to the card id; any other value returns without a tip or a refresh.
    /// </summary>
    void OnItemGetClickResp(bool bSuccess, int getType, int errorCode)
    {
        string id = string.Empty;
        int addCount = 0;
        if (getType == 1)
        {
            id = "common_weekly_card";
        }
        else if (getType == 2)
        {
            id = "senior_weekly_card";
        }
        else
        {
            return;
        }
        // Needs the card in the loaded diamond config; the lookup returns null if it is missing.
        DiamondItemData temp = getStoreDataByID(id);
        addCount = temp.weekCardcount;
        if (bSuccess)
        {
            // The new balance is computed on the client, for example 100 diamonds plus a
            // weekCardcount of 50 gives 150, and is passed with isBuy false so it is reported as a
            // claim rather than a purchase.
            PurchaseDiamondSuccess(id, UserDataManager.Instance.DiamondNum + addCount, false);
        }
        else
        {
            // On failure the card is redrawn from NativeDataManager's current state after the tip.
            TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("get_reward_failed"), new Vector3(0, Screen.height / 10f * 2f, 0), false);
            refreshWeekCardById(id);
        }
    }
    /// <summary>
    /// Pushes numFreeVedio to the home screen so its video count stays in step with the store.
    /// </summary>
    void refreshLoginPanelVedioCount()
    {
        GameObject loginPanel = UIManager.GetUI(UIType.UI_Start);
        if (loginPanel != null)
        {
            loginPanel.GetComponent<LoginPanelManager>().setVedioAdCount(numFreeVedio);
        }
    }

    /// <summary>
    /// obj is the Buy button, and its parent's name is the product id given by setDiamondData or
    /// setGlodData.
    /// </summary>
    public void OnItemBuyClick(GameObject obj)
    {
        AudioManager.Instance.playButton();

        if (!DeviceHelper.isNetworkReady())
        {
            TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
            return;
        }

        // Diamond purchases go to the native store through DeviceHelper; gold purchases are
        // settled on the server with diamonds.
        if (mStoreType == UIType.UI_DiamondStore)
        {
            // On the TapTap channel, a payment app check has to pass first; if it fails, a fixed
            // tip is shown and no purchase starts.
            if (UmengUtils.m_channel == ChannelType.TapTap && !AndroidNativeUtils.Instance.isWechatInstalled())
            {
                TipsManager.Instance.showTipOnce("需要安装微信才可以进行支付哦！", new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                return;
            }
            for (int i = 0, length = mDiamondItemsList.Count; i < length; i++)
            {
                // Items are matched by name; if no item has the clicked parent's name, nothing is
                // bought.
                if (mDiamondItemsList[i].name == obj.transform.parent.gameObject.name)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_DIAMONDS_BUY_ICON, mDiamondItemsList[i].name);
                    // The loading overlay is skipped on the CN channel and shown on every other
                    // channel.
                    if (UmengUtils.m_channel != ChannelType.CN)
                    {
                        UIManager.showLoading(true);
                    }

                    DeviceHelper.CMPBuyProduct(mDiamondItemsList[i].name);
                    break;
                }
            }
        }
        else if (mStoreType == UIType.UI_GlodCoinStore)
        {

            for (int i = 0, length = mGlodConfigList.Count; i < length; i++)
            {
                if (mGlodConfigList[i].id == obj.transform.parent.gameObject.name)
                {
                    UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_COINS_BUY_ICON, mGlodConfigList[i].id);
                    // The diamond check runs against the local balance before any request; when it
                    // fails, the player is sent to the diamond purchase tips with the gold store
                    // as the return screen.
                    if (mGlodConfigList[i].consumeDiamond > UserDataManager.Instance.DiamondNum)
                    {
                        NativeDataManager.Instance.SetPurchaseNotEnough(true);
                        GamePurchaseManager.GoPurchaseDiamondTips(UIType.UI_GlodCoinStore);
                    }
                    else {
                        string sLog = "buy start:    gold: " + UserDataManager.Instance.CoinNum + " diamond: " + UserDataManager.Instance.DiamondNum;
                        Utils.saveLog(sLog);
                        // Sends the coin purchase to the server, and the balance changes only
                        // after OnOperateDiamondResponse reports success.
                        operateDiamond(DIAMOND_BUY_COIN, mGlodConfigList[i].consumeDiamond, mGlodConfigList[i].id);
                    }
                        
                    break;
                }
            }
           
        }


    }

    /// <summary>
    /// Sends one diamond operation to the server; the reply comes back through
    /// OnOperateDiamondResponse.
    /// </summary>
    public void operateDiamond(int type,int diamondNum,string productId = "")
    {
        Debugger.Log("store begin--sychDiamond");
        // Loading stays on until OnOperateDiamondResponse hides it.
        UIManager.showLoading(true);

        JsonObject json = new JsonObject();
        json.encode("userId", UserDataManager.Instance.UserId);
        json.encode("deviceId", DeviceHelper.getDeviceId());
        json.encode("oldHardid", SystemInfo.deviceUniqueIdentifier);
        json.encode("idType", 0);
        json.encode("operateType", type);
        // A coin purchase sends its product id inside a nested JSON string as "business", with
        // type 0; a free-ad reward sends type 1 and an empty business. Any other operation code
        // sends only the common fields and operateType.
        if (type == DIAMOND_BUY_COIN)
        {
            JsonObject business = new JsonObject();
            business.encode("pid", productId);
            json.encode("business", business.getJsonString());
            json.encode("num", diamondNum);
            json.encode("type", 0);
        }
        else if (type == DIAMOND_FREE_AD)
        {
            json.encode("type", 1);
            json.encode("num", diamondNum);
            json.encode("business", string.Empty);
        }
       

        // The returned URL is only logged.
        string url = NetManager.Instance.call(NetConfig.HttpTaskType.HttpTaskType_OperateDiamond,
            json, "", OnOperateDiamondResponse);
        Debugger.Log("store sychDiamond url: " + url);
    }
    /// <summary>
    /// Handles both coin purchases and free-video rewards, picking between them by the operateType
    /// the server returns.
    /// </summary>
    public void OnOperateDiamondResponse(NetData netData)
    {
        // The timing and URL entries are read by _key before RemoveRegisterHttpTime drops them, so
        // these two calls must stay in this order.
        ReportServer.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_OperateDiamond, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key],
                     NetManager.Instance.m_dicHttpUrls[netData._key]);
        NetManager.Instance.RemoveRegisterHttpTime(netData._key);

        Debugger.Log("store onResponseSychDiamond: " + netData._isSuccess + "data: " + netData._data.ToString());
        UIManager.showLoading(false);

        string sLog = string.Empty;
        // A transport failure shows the no-network tip and changes no balance.
        if (!netData._isSuccess)
        {
            sLog = "buy :  ad dimond or  gold:  net error";
            TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
        }
        else
        {
            DiamondOperate body = LitJson.JsonMapper.ToObject<DiamondOperate>(netData._data);
            // The handlers run before DiamondNum is overwritten, so they still see the old
            // balance. For example, OnConsumeDiamondBack reports 500 - 400 = 100 diamonds used
            // when the balance drops from 500 to 400.
            if (body.data.operateType == DIAMOND_FREE_AD)
            {
                sLog = "buy ad diamond success : old gold: " + UserDataManager.Instance.CoinNum + " old diamond: " + UserDataManager.Instance.DiamondNum  +  " net data: " +  netData._data;
                OnVedioAdDiamondBack(body);
            }
            else if (body.data.operateType == DIAMOND_BUY_COIN)
            {
                sLog = "buy coin success : old gold: " + UserDataManager.Instance.CoinNum + " old diamond: " + UserDataManager.Instance.DiamondNum + " net data: " + netData._data;
                OnConsumeDiamondBack(body);
            }


            // The server's diamond balance replaces the local one whatever code or op_code came
            // back, as long as the request itself succeeded.
            UserDataManager.Instance.DiamondNum = body.data.diamond;
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshHomeGlodAndDiamond, null);
        }

        Utils.saveLog(sLog);
    }
    /// <summary>
    /// Does nothing unless content.code is 0; op_code 0 is success, -1 means not enough gems, and
    /// any other value shows the generic payment-failure tip.
    /// </summary>
    private void OnConsumeDiamondBack(DiamondOperate content)
    {
        if (content.code == 0)
        {
            OperateBackData data = content.data;
            if (data.op_code == 0)
            {
                // The amount used is the old local balance minus the server balance, since
                // DiamondNum has not been updated yet.
                LorvelixUtils.ReportDiamondUse(LorvelixUtils.DIAMOND_USE_TYPE.DIAMOND_USE_TYPE_BUY_COIN, UserDataManager.Instance.DiamondNum - data.diamond);
                PurchaseCoinSuccess(data.pid, data.diamond, data.coin);
            }
            else if (data.op_code == -1)
            {
                TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("gems_not_enough_desc"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
            }
            else
            {
                TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("check_order_fail_pay"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
            }

        }
    }

    /// <summary>
    /// Called for paid packs, week-card claims and free-video rewards; playerDiamond is the final
    /// balance that StartRewardAddAnim writes after the count-up.
    /// </summary>
    public void PurchaseDiamondSuccess(string productId,int playerDiamond,bool isBuy = true)
    {
        // Logs the local and server balances side by side before anything changes.
        string sLog = "buy diamond success:  " + productId +" gold: " + UserDataManager.Instance.CoinNum + " diamond: " + UserDataManager.Instance.DiamondNum + " net diamond:  " + playerDiamond;
        Utils.saveLog(sLog);
        GamePurchaseManager.reportDimondById(productId, playerDiamond, isBuy);

        // The added amount is read back from the item's own sell_count label. For example, an item
        // showing "2" flies two icons and counts up by 2.
        for (int i = 0, length = mDiamondItemsList.Count; i < length; i++)
        {
            if (mDiamondItemsList[i].name == productId)
            {
                GameObject addHint = mDiamondItemsList[i].transform.FindChild("sell_bg").gameObject;
                UILabel sellLabel = mDiamondItemsList[i].transform.FindChild("sell_count").gameObject.GetComponent<UILabel>();
                // An item with an empty label gets no animation, and its balance is then not
                // written by StartRewardAddAnim; OnOperateDiamondResponse still sets DiamondNum on
                // the free-video path.
                if (!string.IsNullOrEmpty(sellLabel.text))
                {
                    int addCount = int.Parse(sellLabel.text);
                    Debugger.Log("addCount: " + addCount);
                    PlayFlyAnim(addHint, addCount);
                    // Coin is passed as -1 so StartRewardAddAnim leaves CoinNum unchanged.
                    StartCoroutine(StartRewardAddAnim(addCount, playerDiamond, -1));
                }

                break;
            }
        }

        // Card data is updated first so that refreshWeekCardById redraws the card from the new
        // state.
        GamePurchaseManager.refreshWeekCardDataById( isBuy, productId);
        refreshWeekCardById(productId);
        refreshLoginPanelVedioCount();
    }

    /// <summary>
    /// After one second, if the product is not the free-video pack and no first charge is recorded
    /// yet, the first charge is marked and the reward skin is unlocked; setting the flag makes the
    /// next close open the first-charge panel.
    /// </summary>
    IEnumerator firstChargeSuc(string productId){
        yield return new WaitForSeconds(1.0f);
        if("free_diamond_2" != productId && !UserDataManager.Instance.HasFirstCharge)
        {
            UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_FIRST_PAY_SUCCESS);
            UmengUtils.m_builder.SendMessageByID(GAEventType.GET_FIRST_PAY_REWARD);
            UserDataManager.Instance.HasFirstCharge = true;
            m_bFirstChargeFlag = true;
            UserDataManager.Instance.setUnlockSkinId(TempNetData.Instance.m_nFirstChargeRewardSkinId, true);
        }
    }

    /// <summary>
    /// Records the server balances as pending syncs, then animates the gain on the matching item.
    /// </summary>
    void PurchaseCoinSuccess(string productId,int playerDiamond,int playerCoin)
    {
        mSycDiamond = playerDiamond;
        mSycCoin = playerCoin;
        Debugger.Log("store PurchaseCoinSuccess: " + productId + " playerDiamond: " + playerDiamond+
                     " playerCoin: "+playerCoin);
        UmengUtils.m_builder.SendMessageByID(GAEventType.BUY_COIN, productId);

        for (int i = 0, length = mGlodConfigList.Count; i < length; i++)
        {
            if (mGlodConfigList[i].id == productId)
            {
                // The same index i is used in mGlodItemsList, which relies on setGlodData having
                // added one item per config entry in order.
                GameObject addHint = mGlodItemsList[i].transform.FindChild("sell_bg").gameObject;
                UILabel sellLabel = mGlodItemsList[i].transform.FindChild("sell_count").gameObject.GetComponent<UILabel>();
                if (!string.IsNullOrEmpty(sellLabel.text))
                {
                    int addCount = int.Parse(sellLabel.text);
                    PlayFlyAnim(addHint, addCount);
                    StartCoroutine(StartRewardAddAnim(addCount, playerDiamond, playerCoin));
                }


                break;
            }
        }
    }

    /// <summary>
    /// Counts the label up first, then writes the real balances, so the shown number ends at the
    /// server value even if the count-up stopped short.
    /// </summary>
    IEnumerator StartRewardAddAnim(int addCount, int playerDiamond, int playerCoin)
    {
        yield return StartCoroutine(this.PlayAutoNum(addCount));

        // A negative value means that currency was not part of this operation and is left
        // unchanged.
        if (playerCoin >= 0)
        {
            Debugger.Log("sync coin: " + playerCoin);
            UserDataManager.Instance.CoinNum = playerCoin;
            setPanelGlod();
        }

        if (playerDiamond >= 0)
        {
            Debugger.Log("sync diamond : " + playerDiamond);
            UserDataManager.Instance.DiamondNum = playerDiamond;
            setPanelDiamond();
        }

        // The floating "+count" appears only after the count-up has finished.
        this.PlayAddNumAnimation(addCount);
    }

    /// <summary>
    /// Counts the active balance label up by addCount over about 1.5 seconds, one step per frame.
    /// </summary>
    IEnumerator PlayAutoNum(int addCount)
    {
        UILabel autoLabel = null;
        int currentNum = 0;
        // The starting value is the balance still held in UserDataManager, because
        // StartRewardAddAnim writes the new balance only after this finishes.
        if (mStoreType == UIType.UI_DiamondStore)
        {
            currentNum = UserDataManager.Instance.DiamondNum;
            autoLabel = mDiamondNum.FindChild("diamond_label").GetComponent<UILabel>();
        }
        else if (mStoreType == UIType.UI_GlodCoinStore)
        {
            currentNum = UserDataManager.Instance.CoinNum;
            autoLabel = mGlodNum.FindChild("gold_label").GetComponent<UILabel>();
        }

        if (autoLabel == null)
            yield return 0;

        int tempNum = 0;
        float timer = 1.5f;
        // runCounts is the number of frames in 1.5 seconds at the current frame time; at 0.02 s
        // per frame it is 75.
        int runCounts = (int)(timer / Time.deltaTime);
        int runAdd;
        // Small gains add 1 per frame for addCount frames. Larger gains split evenly, and the
        // remainder yu is added on the second-to-last frame. For example, 200 over 75 frames gives
        // runAdd 2 and yu 50, and 75 × 2 + 50 = 200.
        if (addCount <= runCounts)
        {
            runAdd = 1;
            runCounts = addCount;
        }
        else
            runAdd = addCount / runCounts;


        // With addCount 0, runCounts becomes 0, so the loop never runs and the modulo inside it is
        // never reached; the loop also stops early once the 1.5 seconds have passed.
        while (timer >= 0 && tempNum < runCounts)
        {
            yield return 0;
            tempNum++;
            currentNum += runAdd;
            autoLabel.text = currentNum.ToString();

            int yu = addCount % runCounts;
            if (yu > 0 && tempNum == runCounts - 1)
            {
                Debugger.Log("yu add : " + yu);
                currentNum += yu;
                autoLabel.text = currentNum.ToString();
            }

            timer -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Flies currency icons from a purchased item to the balance widget of the current mode.
    /// </summary>
    void PlayFlyAnim(GameObject fromObj, int addCount)
    {
        Transform numContainerTs = gameObject.transform.FindChild("MoveContainer");
        Transform toTransform;
        string animPath;
        // Any mode other than diamond uses the gold animation and target.
        if (mStoreType == UIType.UI_DiamondStore)
        {
            animPath = "prefab/Animator/diamond_ani";
            toTransform = mDiamondNum.FindChild("diamond_sprite");
        }
        else
        {
            animPath = "prefab/Animator/gold_ani";
            toTransform = mGlodNum.FindChild("gold_sprite");
        }

        GameObject animPanelGo = gameObject.transform.FindChild("AnimPanel").gameObject;
        // The animation prefab is spawned under AnimPanel at the item's world position.
        GameObject animParent = NGUITools.AddChild(animPanelGo, Resources.Load(animPath) as GameObject);
        animParent.transform.position = fromObj.transform.position;
        int realCount;
        // Gains of 7 or more animate every child of the prefab; smaller gains animate one child
        // per unit, so the prefab needs at least six children.
        if (addCount >= 7)
        {
            realCount = animParent.transform.childCount;
        }
        else
        {
            realCount = addCount;
        }

        Debugger.Log("store anim len: " + realCount);

        for (int i = 0; i < realCount; i++)
        {
            GameObject animChild = animParent.transform.GetChild(i).gameObject;
            TweenTransform tweenTransform = animChild.GetComponent<TweenTransform>();
            TweenAlpha ta = animChild.GetComponent<TweenAlpha>();
            tweenTransform.to = toTransform;

            animChild.SetActive(true);

            if (ta)
            {
                ta.ResetToBeginning();
                ta.PlayForward();
            }

            // Each closure captures the animChild declared in its own iteration, so each finished
            // tween destroys only its own icon.
            EventDelegate.Add(tweenTransform.onFinished, () =>
           {
               Destroy(animChild);
           });
        }

        // The parent is destroyed after 2 seconds, which also removes any icons that were never
        // activated.
        DestroyObject(animParent, 2.0f);
    }

    /// <summary>
    /// Shows the floating "+count" over the current mode's balance and hides it again when its
    /// position tween finishes.
    /// </summary>
    void PlayAddNumAnimation(int count)
    {
        Transform mContainerTransform = gameObject.transform.FindChild("MoveContainer");

        GameObject targetObj = null;
        if (mStoreType == UIType.UI_DiamondStore)
        {
            targetObj = mDiamondNum.FindChild("diamond").gameObject;
        }
        else if (mStoreType == UIType.UI_GlodCoinStore)
        {
            targetObj = mGlodNum.FindChild("gold").gameObject;
        }

        // In any mode other than diamond or gold there is no target, and nothing is shown.
        if (targetObj != null)
        {
            UILabel label = targetObj.transform.FindChild("Number").GetComponent<UILabel>();
            label.text = count.ToString();
            targetObj.gameObject.SetActive(true);
            TweenPosition tweenPosition = targetObj.GetComponent<TweenPosition>();
            TweenAlpha tweenAlpha = targetObj.GetComponent<TweenAlpha>();

            if (tweenPosition)
            {
                tweenPosition.ResetToBeginning();
                tweenPosition.PlayForward();

                // The hide callback is registered on the tween's onFinished list and runs when the
                // position tween ends.
                EventDelegate.Callback callback = new EventDelegate.Callback(() =>
                {
                    targetObj.gameObject.SetActive(false);
                });
                EventDelegate.Add(tweenPosition.onFinished, callback);
            }

            if (tweenAlpha)
            {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }
        }
    }

    /// <summary>
    /// Hooked to the tab toggles; it does nothing while the first toggle is inactive in the
    /// hierarchy.
    /// </summary>
    public void OnBarValueChange()
    {
        if(!toggle.gameObject.activeInHierarchy)
        {
            return;
        }
        // An unselected title is grey (168/255 ≈ 0.66 per channel) and a selected one white; the
        // grids follow the first toggle alone.
        if (!toggle.value)
        {
            barLabel.color = new Color((168.0f / 255), (168.0f / 255), (168.0f / 255));
            gridRoot1.SetActive(true);
            gridRoot.SetActive(false);
        }
        else
        {
            barLabel.color = Color.white;
            gridRoot1.SetActive(false);
            gridRoot.SetActive(true);
        }

        // The second toggle only recolours its own title.
        if (!toggle1.value)
        {
            barLabel1.color = new Color((168.0f / 255), (168.0f / 255), (168.0f / 255));
        }
        else
        {
            barLabel1.color = Color.white;
        }
    }

    /// <summary>
    /// Same search as getDiamondItemDataById but compares with Equals; it returns null if no config
    /// entry has this id.
    /// </summary>
    DiamondItemData getStoreDataByID(string id)
    {
        foreach (DiamondItemData dataItem in mDiamondConfigList)
        {
            if (dataItem.id.Equals(id))
            {
                return dataItem;
            }
        }
        return null;
    }
    /// <summary>
    /// Handles the free-video button; the reward is not granted here, since OnVideoAdComplete
    /// requests it from the server.
    /// </summary>
    public void OnPurchaseByAd(GameObject obj)
    {
        // Without network, the item moves to the offline state before any ad check.
        if (!DeviceHelper.isNetworkReady())
        {
            TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("no_network_connection"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
            switchVedioState(FreeAdType.UI_TYPE_NETFAIL);
            return;
        }
        // Only UI_TYPE_SEEVEDIO can start a video; every other state ignores the click.
        switch (objFreeVedioType)
        {
            case FreeAdType.UI_TYPE_NOVEDIO:
            case FreeAdType.UI_TYPE_COUNTDOWN:
            case FreeAdType.UI_TYPE_NETFAIL:            
                break;
            // The ad has to be ready and showLoginVideo has to return true before the click is
            // reported.
            case FreeAdType.UI_TYPE_SEEVEDIO:
                bool b = AdsManager.Instance.loginVideoIsCanShow();
                if (!b)
                {
                    TipsManager.Instance.showTipOnce(LanguageManager.Instance.getLanguageByTID("ads_free_goldencoins_tips2"), new Vector3(0, GameConfigs.height / 10f * 2f, 0), false);
                    return;
                }

                bool canshow = AdsManager.Instance.showLoginVideo(true);
                Debugger.Log("store showLoginVideo : " + canshow);
                if (!canshow)
                    return;
                LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, LorvelixUtils.ADS_ARCHIVE_ACT.ADS_ARCHIVE_CLICK);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Asks the server for a free-video reward of 2 diamonds, but only while a free-video item
    /// exists.
    /// </summary>
    public void OnVideoAdComplete()
    {
        if (objFreeVedio != null)
        {
            operateDiamond(DIAMOND_FREE_AD, 2);
        }
    }

    /// <summary>
    /// Updates the video state from the reward reply, then animates the gain using the server's
    /// balance.
    /// </summary>
    void OnVedioAdDiamondBack(DiamondOperate content)
    {
        if (content.code == 0)
        {
            Debugger.Log("store numFreeVedio: " + numFreeVedio);
            // A count of 1 or less means this was the last video of the day, so the item switches
            // to the countdown.
            if (numFreeVedio <= 1)
            {
                utctimeFromServer = content.data.utc / 1000;
                // The countdown is the time left to the next multiple of TimeHelper.day in server
                // time. For example, 3600 seconds past such a multiple leaves TimeHelper.day −
                // 3600.
                countSecond = TimeHelper.day - utctimeFromServer % TimeHelper.day;
                switchVedioState(FreeAdType.UI_TYPE_COUNTDOWN);
                // Ticks updateCountDown once a second, starting one second from now, until it
                // cancels itself.
                InvokeRepeating("updateCountDown", 1, 1);
            }
            else
            {
                // numFreeVedio is lowered before switchVedioState, which pushes it to the home
                // screen before the SEEVEDIO case stores num.
                numFreeVedio -= 1;
                switchVedioState(FreeAdType.UI_TYPE_SEEVEDIO, numFreeVedio);
            }
            // The free-video pack's id is passed so that the item's sell_count drives the
            // animation.
            PurchaseDiamondSuccess("free_diamond_2", content.data.diamond);
        }
        else
        {
            switchVedioState(FreeAdType.UI_TYPE_NETFAIL);
        }
    }

    /// <summary>
    /// Asks the server how many free videos remain; the reply goes to onResponseVedioCountDown.
    /// </summary>
    void sychVedioCountDown()
    {
        if (objFreeVedio != null)
        {
            Debugger.Log("store sychVedioCountDown");

            JsonObject json = new JsonObject();
            json.encode("userId", UserDataManager.Instance.UserId);
            json.encode("deviceId", DeviceHelper.getDeviceId());
            json.encode("oldHardid", SystemInfo.deviceUniqueIdentifier);
            json.encode("idType", 0);
            string url = NetManager.Instance.call(NetConfig.HttpTaskType.HttpTaskType_GetVedioCountDown,
                json, "", onResponseVedioCountDown);
            Debugger.Log("sychVedioCountDown url: " + url);
        }
    }
    /// <summary>
    /// Turns the server's remaining count into a video state for the free-video item.
    /// </summary>
    private void onResponseVedioCountDown(NetData netData)
    {
        // The timing entry is read by _key before RemoveRegisterHttpTime drops it.
        ReportServer.Instance.ReportHttp(ReportHttpTaskType.HttpTaskType_GetVedioCountDown, netData._errorCode, NetManager.Instance.httpRequestTime[netData._key],
                   NetManager.Instance.m_dicHttpUrls[netData._key]);
        NetManager.Instance.RemoveRegisterHttpTime(netData._key);

        Debugger.Log("store onResponseVedioCountDown: " + netData._data.ToString());
        // A transport failure leaves the item in the offline state.
        if (!netData._isSuccess)
        {
            switchVedioState(FreeAdType.UI_TYPE_NETFAIL);
            return;
        }
        VedioAdCountDown body = LitJson.JsonMapper.ToObject<VedioAdCountDown>(netData._data);
        if (body.code == 0)
        {
            int times = body.data.a_times;
            // One or more videos left puts the item in the watch state with the count shown; zero
            // or fewer starts the countdown to the next refresh.
            if (times >= 1)
            {
                numFreeVedio = times;
                switchVedioState(FreeAdType.UI_TYPE_SEEVEDIO, times);
                if (AdsManager.Instance.loginVideoIsCanShow())
                {
                    LorvelixUtils.reportAdsArchive(AdsManager.AD_SENCE.SENCE_LOGIN_VIDEO, LorvelixUtils.ADS_ARCHIVE_ACT.ADS_ARCHIVE_SHOW);
                }
            }
            else
            {
                // Same countdown setup as OnVedioAdDiamondBack, here taken from this reply's
                // server time.
                utctimeFromServer = body.data.utc / 1000;
                countSecond = TimeHelper.day - utctimeFromServer % TimeHelper.day;
                switchVedioState(FreeAdType.UI_TYPE_COUNTDOWN);
                InvokeRepeating("updateCountDown", 1, 1);
            }
        }
        else
        {
            switchVedioState(FreeAdType.UI_TYPE_NETFAIL);
        }
    }

    /// <summary>
    /// Sets the free-video item's visible parts for one state; num is only used by
    /// UI_TYPE_SEEVEDIO.
    /// </summary>
    void switchVedioState(FreeAdType state,int num = -1)
    {
        if (objFreeVedio != null)
        {
            Transform buyButton = objFreeVedio.transform.FindChild("Buy_button");
            Transform offlineText = objFreeVedio.transform.FindChild("Offline");
            Transform freeButton = objFreeVedio.transform.FindChild("Free_button");
            // Sets the field read by updateCountDown, so the countdown state has to be entered
            // through here before the timer starts.
            lock_button = objFreeVedio.transform.FindChild("Lock_button");
            objFreeVedioType = state;

            // The home screen gets numFreeVedio as it is before this switch, so callers set
            // numFreeVedio first.
            refreshLoginPanelVedioCount();

            // Every case reads info1 and info2 on the item, so the item prefab needs both
            // children.
            switch (objFreeVedioType)
            {
                // The count is shown inside the free button's times label.
                case FreeAdType.UI_TYPE_SEEVEDIO:                    
                    numFreeVedio = num;
                    freeButton.transform.FindChild("btn_text").FindChild("times").gameObject.SetActive(true);
                    freeButton.transform.FindChild("btn_text").FindChild("times").gameObject.GetComponent<UILabel>().text = num + "";
                    offlineText.gameObject.SetActive(false);
                    freeButton.gameObject.SetActive(true);
                    lock_button.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(false);
                    
                    objFreeVedio.transform.FindChild("info1").gameObject.SetActive(false);
                    objFreeVedio.transform.FindChild("info2").gameObject.SetActive(false);
                    break;
                // The lock button is shown instead of the other buttons; the buy button's text is
                // changed even though it stays hidden.
                case FreeAdType.UI_TYPE_NOVEDIO:
                    offlineText.gameObject.SetActive(false);
                    freeButton.gameObject.SetActive(false);
                    lock_button.gameObject.SetActive(true);
                    buyButton.gameObject.SetActive(false);
                    string loadingTips = LanguageManager.Instance.getLanguageByTID("ads_free_goldencoins_watch_button");
                    buyButton.FindChild("btn_text").gameObject.GetComponent<UILabel>().text = loadingTips;

                    objFreeVedio.transform.FindChild("info1").gameObject.SetActive(false);
                    objFreeVedio.transform.FindChild("info2").gameObject.SetActive(false);
                    break;
                // No button is shown; info1 and info2 carry the finished-today and refresh texts.
                case FreeAdType.UI_TYPE_COUNTDOWN:
                    offlineText.gameObject.SetActive(false);
                    freeButton.gameObject.SetActive(false);
                    lock_button.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(false);

                    objFreeVedio.transform.FindChild("info1").gameObject.SetActive(true);
                    objFreeVedio.transform.FindChild("info2").gameObject.SetActive(true);

                    UILabel info1 = objFreeVedio.transform.FindChild("info1").GetComponent<UILabel>();
                    UILabel info2 = objFreeVedio.transform.FindChild("info2").GetComponent<UILabel>();
                    if (info1)
                    {
                        info1.text = LanguageManager.Instance.getLanguageByTID("video_finish_today");
                    }
                    if (info2)
                    {
                        info2.text = LanguageManager.Instance.getLanguageByTID("video_refresh_time_new");
                    }
                    break;
                // Only the Offline text is shown.
                case FreeAdType.UI_TYPE_NETFAIL:
                    offlineText.gameObject.SetActive(true);
                    freeButton.gameObject.SetActive(false);
                    lock_button.gameObject.SetActive(false);
                    buyButton.gameObject.SetActive(false);
                    objFreeVedio.transform.FindChild("info1").gameObject.SetActive(false);
                    objFreeVedio.transform.FindChild("info2").gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs once a second while the countdown is active; it needs lock_button to have been set by
    /// switchVedioState.
    /// </summary>
    void updateCountDown()
    {
        // The lock button's loading child is hidden on every tick.
        GameObject loadingGo = lock_button.FindChild("loading").gameObject;
        if (loadingGo)
        {
            if (loadingGo.activeSelf)
            {
                loadingGo.SetActive(false);
            }
        }

        // The labels get the same fixed texts on each tick; the number of seconds left is not
        // written into them.
        if (countSecond > 0 && objFreeVedio != null)
        {
            countSecond--;
            UILabel info1 = objFreeVedio.transform.FindChild("info1").GetComponent<UILabel>();
            UILabel info2 = objFreeVedio.transform.FindChild("info2").GetComponent<UILabel>();
            if (info1)
            {
                info1.text = LanguageManager.Instance.getLanguageByTID("video_finish_today");
            }
            if (info2)
            {
                info2.text = LanguageManager.Instance.getLanguageByTID("video_refresh_time_new");
            }
        }
        else if (countSecond <= 0 && objFreeVedio != null)
        {
            // At zero, the timer stops and the server is asked again, which returns the item to
            // the watch state if videos are available again.
            CancelInvoke("updateCountDown");
            sychVedioCountDown();
        }
    }
}
