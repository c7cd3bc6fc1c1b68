/*
 * Handles the results the native Java store layer sends back for in-app purchases, and raises the
 * prompts that lead players to the diamond or coin store. getProductIds builds the JSON list of
 * product ids to query. sendPurchaseInfo receives localized prices, parses them with
 * parsePurchaseJson and passes them to the open diamond store and the activity manager.
 * payCallback turns a purchase status code into a diamond balance update, week-card or activity
 * grants, first-charge rewards, analytics events and a user tip. All state lives in shared
 * singletons such as UserDataManager, NativeDataManager and BuyHeroActivitiesDataManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// A stateless holder of static entry points. The only members that are not public are the
/// status-code constants that payCallback switches on.
/// </summary>
public class GamePurchaseManager
{
    // 支付状态
    // 支付成功
    private const int PAY_SUCESSED = 100;
    // 支付成功，需漏单恢复
    private const int PAY_SUCESSED_RECOVERY = 101;
    // 不消耗渠道支付成功、需要查询用户当前购买商品的列表
    // 支付成功，但某些商品是非消耗型，其完整的支付流程包括消耗的物品查询，消耗操作和购买
    // 查询的过程
    private const int PAY_SUCESSED_NOCONSUME = 102;
    // 支付失败
    private const int PAY_FAILED = 200;
    // 支付失败，网络请求失败
    private const int PAY_FAILED_NETERROR = 201;
    // 支付失败，Tecent返回严重错误
    private const int PAY_FAILED_SEVERERROR = 202;
    // 支付失败，Tecent返回数据错误或者是参数传递错误
    private const int PAY_FAILED_DATAERROR = 203;
    // 支付取消
    private const int PAY_FAILED_CANCEL = 204;
    // 有未完成的订单
    private const int PAY_FAILED_HAS_REMAIN_ORDER = 205;
    // 不支持
    private const int PAY_FAILED_NO_SUPPORT = 400;

    #region JAVA回调
    /**
	 * 内购成功库存回传充值信息
	 */
    public static void payCallback(string arg)
    {
        // Expects a JSON object with an integer "status" and, on success, "count" (the new diamond
        // total), "productId" and "orderId". The loading overlay is hidden before parsing, so it
        // goes away for any input, including null or empty input.
        BuyHeroActivitiesDataManager.DebugLog("payCallback", arg);
        Debugger.Log("payCallback: " + arg);
        UIManager.showLoading(false);
        string tips = null;
        // With a null or empty argument, tips stays null and nothing is shown.
        if (!System.String.IsNullOrEmpty(arg))
        {
            JsonData json_data = JsonMapper.ToObject(arg);
            if (json_data.Contains("status"))
            {
                // The cast expects "status" to be an integer JSON value. A code not listed in the
                // switch leaves tips null, so no message appears.
                int status = (int)json_data["status"];
                switch (status)
                {
                    case PAY_SUCESSED:
                        // A count of -1 means the field was absent. That makes the "count > 0"
                        // branch below skip the balance update.
                        int count = -1;
                        if (json_data.Contains("count"))
                        {
                            count = (int)json_data["count"];
                        }
                        string productId = null;
                        string orderId = null;
                        if (json_data.Contains("productId") && json_data.Contains("orderId"))
                        {
                            productId = json_data["productId"].ToString();
                            // Unlike productId, the order id is taken with ToJson, so a string id
                            // keeps its JSON quoting. It is only checked for emptiness here.
                            orderId = json_data["orderId"].ToJson();
                        }
                        // Exactly one of three handlers runs: the activity product, the diamond
                        // store when it is on top of the UI stack, or a plain balance overwrite
                        // with a tip. The first-charge block below runs after whichever one was
                        // chosen.
                        if (!System.String.IsNullOrEmpty(productId) && !System.String.IsNullOrEmpty(orderId))
                        {
                            GameObject storePanel = UIManager.GetUI(UIType.UI_DiamondStore);
                            // The activity product is matched against
                            // BuyHeroActivitiesDataManager.ProductCode, the same code
                            // sendPurchaseInfo uses to look up its price.
                            if (productId == Singleton<BuyHeroActivitiesDataManager>.Instance.ProductCode)//春节diamond2购买
                            {
                                BuyHeroActivitiesDataManager.DebugLog("payCallback", "BuySuccess");
                                Singleton<BuyHeroActivitiesDataManager>.Instance.BuySuccess();
                            }
                            else if (UIManager.GetStackTopUIType() == UIType.UI_DiamondStore && storePanel != null)
                            {
                                StorePanelManager sm = storePanel.GetComponent<StorePanelManager>();
                                sm.PurchaseDiamondSuccess(productId, count, true);
                                sm.setFirstChargeFlag(!Singleton<UserDataManager>.Instance.HasFirstCharge);
                            }
                            else if (count > 0)
                            {
                                tips = "购买钻石成功！";
                                Singleton<UserDataManager>.Instance.DiamondNum = count;
                            }

                            // First-charge rewards are granted once, because HasFirstCharge is set
                            // to true here. The flag is read again by the store call above and by
                            // reportDimondById, so it must change only after those run.
                            if (!Singleton<UserDataManager>.Instance.HasFirstCharge)
                            {
                                UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_FIRST_PAY_SUCCESS);
                                UmengUtils.m_builder.SendMessageByID(GAEventType.GET_FIRST_PAY_REWARD);
                                Singleton<UserDataManager>.Instance.HasFirstCharge = true;
                                Singleton<UserDataManager>.Instance.setUnlockSkinId(Singleton<TempNetData>.Instance.m_nFirstChargeRewardSkinId, true);

                                // The fixed 120 reported as the first-charge diamond grant matches
                                // the 120 that reportDimondById subtracts when HasFirstCharge is
                                // still false.
                                LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_FIRST_CHARGE, 120);

                                if (productId == Singleton<BuyHeroActivitiesDataManager>.Instance.ProductCode)//春节diamond2购买
                                {
                                    Singleton<UserDataManager>.Instance.DiamondNum = count;
                                    EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshHomeGlodAndDiamond, null);
                                }
                            }
                        }
                        else
                        {
                            // A success status that lacks productId or orderId is shown to the
                            // user as a network failure.
                            tips = LanguageManager.Instance.getLanguageByTID("check_order_fail_internet");
                        }
                        break;
                    case PAY_SUCESSED_RECOVERY:
                        // A recovered (missed) order is processed only when "count" is present.
                        // Without it, no tip is shown and nothing changes.
                        if (json_data.Contains("count"))
                        {
                            int resendCount = (int)json_data["count"];
                            
                            // Umeng
                            UmengUtils.m_builder.SendMessageByID(GAEventType.PAYMENT_RETURN_SUCCESS, Singleton<UserDataManager>.Instance.UserId.ToString());

                            string productId1 = null;
                            if (json_data.Contains("productId"))
                            {
                                productId1 = json_data["productId"].ToString();
                            }
                            // A missing productId leaves productId1 null. That takes the else
                            // branch, where reportDimondById and refreshWeekCardDataById both
                            // return early on null, but the balance is still set to resendCount.
                            if (productId1 == Singleton<BuyHeroActivitiesDataManager>.Instance.ProductCode)//春节diamond2购买
                            {
                                Singleton<BuyHeroActivitiesDataManager>.Instance.BuySuccess();
                            }
                            else
                            {
                                // Must run before DiamondNum is overwritten and before
                                // HasFirstCharge is set below. It reports the gain as the new
                                // total minus the old balance, and subtracts the first-charge
                                // bonus while the flag is still false.
                                reportDimondById(productId1, resendCount, true);
                                Singleton<UserDataManager>.Instance.DiamondNum = resendCount;
                                GameObject storePanel = UIManager.GetUI(UIType.UI_DiamondStore);
                                // 漏单处理
                                refreshWeekCardDataById(true, productId1);
                                if (UIManager.GetStackTopUIType() == UIType.UI_DiamondStore && storePanel != null)
                                {
                                    StorePanelManager sm = storePanel.GetComponent<StorePanelManager>();
                                    sm.refreshDiamondAndCardState();
                                    sm.refreshWeekCardById(productId1);
                                }
                            }

                            // The recovery tip is set for both the activity product and the
                            // diamond or card path.
                            tips = LanguageManager.Instance.getLanguageByTID("check_order_complement_common");
                            // Same first-charge grant as in the success case, except that the
                            // diamond report with 120 is not sent on this path.
                            if (!Singleton<UserDataManager>.Instance.HasFirstCharge)
                            {
                                UmengUtils.m_builder.SendMessageByID(GAEventType.CLICK_FIRST_PAY_SUCCESS);
                                UmengUtils.m_builder.SendMessageByID(GAEventType.GET_FIRST_PAY_REWARD);
                                Singleton<UserDataManager>.Instance.HasFirstCharge = true;

                                Singleton<UserDataManager>.Instance.setUnlockSkinId(Singleton<TempNetData>.Instance.m_nFirstChargeRewardSkinId, true);
                                if (productId1 == Singleton<BuyHeroActivitiesDataManager>.Instance.ProductCode)//春节diamond2购买
                                {
                                    Singleton<UserDataManager>.Instance.DiamondNum = resendCount;
                                    EventDispatcher.instance.InvokeEvent(EventNameList.eEventRefreshHomeGlodAndDiamond, null);
                                }
                            }
                        }
                        break;
                    case PAY_FAILED:
                        tips = LanguageManager.Instance.getLanguageByTID("check_order_fail_pay");
                        UmengUtils.m_builder.SendMessageByID(GAEventType.PAYMENT_FAILED, status.ToString());
                        break;
                    case PAY_FAILED_NETERROR:
                    case PAY_FAILED_SEVERERROR:
                        UmengUtils.m_builder.SendMessageByID(GAEventType.PAYMENT_FAILED, status.ToString());
                        tips = LanguageManager.Instance.getLanguageByTID("check_order_fail_internet");
                        break;
                    case PAY_FAILED_CANCEL:
                        UmengUtils.m_builder.SendMessageByID(GAEventType.PAYMENT_FAILED, status.ToString());
                        tips = LanguageManager.Instance.getLanguageByTID("buy_cancel");
                        break;
                    case PAY_FAILED_HAS_REMAIN_ORDER:
                        UmengUtils.m_builder.SendMessageByID(GAEventType.PAYMENT_FAILED, status.ToString());
                        tips = LanguageManager.Instance.getLanguageByTID("check_lastorder_not_finish");
                        break;
                    case PAY_FAILED_DATAERROR:
                        UmengUtils.m_builder.SendMessageByID(GAEventType.PAYMENT_FAILED, status.ToString());
                        tips = LanguageManager.Instance.getLanguageByTID("check_order_cheated_overseas");

                        // A data error is the only status shown as a modal dialog instead of a
                        // toast. Its single button pops the dialog.
                        UIClass uic_dataError = UIManager.CreateUI(UIType.UI_CommonTips);
                        CommonTips commonTip_dataError = uic_dataError.obj.GetComponent<CommonTips>();

                        commonTip_dataError.SetTips(TipsType.SINGLE_BUTTON, tips, (TpisClickType clickType) =>
                        {
                            if (clickType == TpisClickType.CENTER_BUTTON)
                            {
                                UIManager.PopUI();
                            }
                        });
                        string compfirm_str = LanguageManager.Instance.getLanguageByTID("button_confirm");
                        commonTip_dataError.SetSingleButtonText(compfirm_str);

                        // Returns before the toast at the end, so the same message is not shown
                        // twice.
                        return;
                    // These statuses are accepted with no tip and no state change.
                    case PAY_SUCESSED_NOCONSUME:
                    case PAY_FAILED_NO_SUPPORT:
                        break;
                }
            }
            else
            {
                tips = LanguageManager.Instance.getLanguageByTID("check_order_fail_internet");
            }
        }
        // The toast is placed at the horizontal centre, two tenths of the screen height
        // (GameConfigs.height / 10 * 2) above it.
        if (!System.String.IsNullOrEmpty(tips))
            TipsManager.Instance.showTipOnce(tips, new Vector3(0f, GameConfigs.height / 10f * 2f, 0f), false);
    }
    /* 
     * 刷新周卡数据
     */
    public static void refreshWeekCardDataById(bool isBuy, string productId)
    {
        // A null or empty id is ignored. This lets callers pass a productId that may be absent
        // from the callback.
        if (productId == null || productId.Equals(string.Empty))
        {
            return;
        }

        // On purchase, a weekly card is switched on with 6 remaining days. Any other id is treated
        // as a one-time permanent card.
        if (isBuy)
        {
            if (productId == "common_weekly_card")
            {
                Singleton<NativeDataManager>.Instance.setWeekCardCommon(1);
                // + 6天
                Singleton<NativeDataManager>.Instance.setWeekCardCommonRemain(6);
            }
            else if (productId == "senior_weekly_card")
            {
                Singleton<NativeDataManager>.Instance.setWeekCardAdvance(1);
                // + 6天 
                Singleton<NativeDataManager>.Instance.setWeekCardAdvanceRemain(6);
            }
            else
            {
                // 永久卡只能购买一次 
                int card = Singleton<NativeDataManager>.Instance.getWeekCardPerpetual();
                // int 转为 2进制字符串
                string str = Convert.ToString(card, 2);
                // The permanent cards are kept as bits of one int. Writing it in binary and
                // reading that back as decimal gives one decimal digit per card: units for
                // break_through, tens for golden coins, hundreds for lucky box. Example: stored 5
                // becomes "101", parsed as 101, and buying the golden coins card adds 10, giving
                // 111.
                card = Int32.Parse(str);
                // Each card's digit is added only if the user does not already own that card. An
                // unknown or already-owned product returns here without writing anything.
                if (productId == "break_through_card" && !Singleton<UserDataManager>.Instance.haveBreakThroughCard())
                {
                    card += 1;
                }
                else if (productId == "increase_goldencoins_card" && !Singleton<UserDataManager>.Instance.haveIncreaseGoldencoinsCard())
                {
                    card += 10;
                }
                else if (productId == "increase_luckybox_card" && !Singleton<UserDataManager>.Instance.haveIncreaseLuckyboxCard())
                {
                    card += 100;
                }
                else
                {
                    return;
                }
                // Reads the decimal digits back as a binary number. Continuing the example, 111
                // becomes 7, so bits 0, 1 and 2 are set.
                int co = Convert.ToInt32(card.ToString(), 2);
                Singleton<NativeDataManager>.Instance.setWeekCardPerpetual(co);
            }
        }
        else
        {
            // When isBuy is false, only the weekly card flags are cleared. Their remaining-day
            // counts and the permanent cards are left as they are.
            if (productId == "common_weekly_card")
            {
                Singleton<NativeDataManager>.Instance.setWeekCardCommon(0);
            }
            else if (productId == "senior_weekly_card")
            {
                Singleton<NativeDataManager>.Instance.setWeekCardAdvance(0);
            } 
            // 不处理,无需刷新,
            // 永久卡，点击按钮后,直接提示已有永久卡,事实也确实没有刷新必要
        }
    }
    /**
	 * java获取充值商品信息回调钻石列表
	 */
    public static void sendPurchaseInfo(string purchaseInfo)
    {
        // Logs each comma-separated piece of the raw price list one at a time. The null check is
        // needed because Split runs before the emptiness test below.
        if (purchaseInfo != null)
            foreach(string x in purchaseInfo.Split(','))
                BuyHeroActivitiesDataManager.DebugLog("sendPurchaseInfo", x);

        Debugger.Log("trace sendPurchaseInfo: " + purchaseInfo);
        UIManager.showLoading(false);
        // An empty price list shows a single-button dialog. Confirming it pops the dialog and, if
        // the diamond store is then on top, exits the store.
        if (string.IsNullOrEmpty(purchaseInfo))
        {
            UIClass uic_purchaseinfo = UIManager.CreateUI(UIType.UI_CommonTips);
            CommonTips commonTip_purchaseinfo = uic_purchaseinfo.obj.GetComponent<CommonTips>();
            string tipStr_purchaseinfo = LanguageManager.Instance.getLanguageByTID("check_order_fail_iteminfo");

            commonTip_purchaseinfo.SetTips(TipsType.SINGLE_BUTTON, tipStr_purchaseinfo, (TpisClickType clickType) =>
            {
                if (clickType == TpisClickType.CENTER_BUTTON)
                {
                    UIManager.PopUI();
                    if (UIManager.GetStackTopUIType() == UIType.UI_DiamondStore)
                    {
                        GameObject storePanel = UIManager.GetUI(UIType.UI_DiamondStore);
                        StorePanelManager sm = storePanel.GetComponent<StorePanelManager>();
                        sm.OnStoreExit();
                    }
                    // 没拉取到商品信息 退出店铺界面
                }
            });
            string button_confirm_str = LanguageManager.Instance.getLanguageByTID("button_confirm");
            commonTip_purchaseinfo.SetSingleButtonText(button_confirm_str);
            return;
        }

        // Every success path gets a non-null dictionary from parsePurchaseJson, so the TryGetValue
        // below does not need the null check used above.
        Dictionary<string, string> dic = parsePurchaseJson(purchaseInfo);

        // Prices are passed to the store panel only when it is both on top of the UI stack and
        // still exists.
        GameObject storePanel = UIManager.GetUI(UIType.UI_DiamondStore);
        // 商店面板
        if ( UIManager.GetStackTopUIType() == UIType.UI_DiamondStore && storePanel != null && dic != null)
        {
            Debugger.Log("trace storePanel != null");
            StorePanelManager sm = storePanel.GetComponent<StorePanelManager>();
            // java api获取到的钻石价格表给到钻石界面
            sm.setDiamondData(dic);
        }

        string diamond_2_price;
        // When the activity product's price is in the list, it is stored and an event tells
        // listeners the product data has arrived. This happens whether or not the store is open.
        if (dic.TryGetValue(Singleton<BuyHeroActivitiesDataManager>.Instance.ProductCode, out diamond_2_price))
        {
            Singleton<BuyHeroActivitiesDataManager>.Instance.Price = diamond_2_price;
            EventDispatcher.instance.InvokeEvent(EventNameList.eEventBuyHeroActivities_GetProductData, null);
        }
    }
    /*
     * 准备钻石信息表
     * 
	 * 钻石，周卡，永久卡，商店元宝商品id
	 * 
	 * @return jsns字符串
	 */
    public static string getProductIds()
    {
        // Produces a JSON array of strings: each diamond item id from StoreDataManager in list
        // order, then "nyear_hero_1" last. Because Add is called on a new JsonData, the result is
        // an array.
        List<DiamondItemData> diamondDataList = Singleton<StoreDataManager>.Instance.getDiamondDataList();
        JsonData jsns = new JsonData();

        foreach (DiamondItemData diamondData in diamondDataList) 
        {
            jsns.Add(diamondData.id);
        }

        // The activity product id is appended by hand because it is not part of the diamond item
        // list.
        jsns.Add("nyear_hero_1");

        return jsns.ToJson();
    }
    /*
     * 钻石价格
     * 
     * json字符串 来自java的回调
     * 
	 * @return Dictionary<string, string> key商品id 唯一, value 商品价格, 单位元
	 */
    public static Dictionary<string, string> parsePurchaseJson(string purchaseInfo)
    {
        /* purchaseInfo格式如下，productId对应geProductId传过去的每一个item对应的Id，price是计算出来的本地化的字符串如￥0.10
		[
		  {
		    "productId": "sword_n",
		    "price": "￥0.10"
		  },
		  {
		    "productId": "sword_b",
		    "price": "￥0.10"
		  },
		  {
		    "productId": "arrow_n",
		    "price": "￥0.10"
		  },
		  {
		    "productId": "arrow_b",
		    "price": "￥0.10"
		  },
		  {
		    "productId": "diamond1",
		    "price": "￥0.10"
		  },
		  {
		    "productId": "diamond2",
		    "price": "￥0.10"
		  }
		]
		*/
        JsonData data = JsonMapper.ToObject(purchaseInfo);
        Debugger.Log("trace parsePurchaseJson ToObject: " + data);
        // Each array entry must be an object with string productId and price fields. Entries are
        // not checked before casting.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // A later entry with the same productId overwrites the earlier one. An empty array yields
        // an empty dictionary.
        for (int i = 0, count = data.Count; i < count; i++)
        {
            JsonData entryItem = data[i];
            string productId = (string)entryItem["productId"];
            dic[productId] = (string)entryItem["price"];
        }
        return dic;
    }

    //进入钻石界面前的提示
    public static void GoPurchaseDiamondTips(UIType fromType)
    {
        // The right button goes to the diamond store and the left button only closes the prompt.
        // fromType is passed on to the store through SetFromType.
        UIClass uic = UIManager.CreateUI(UIType.UI_CommonTips);
        CommonTips commonTip = uic.obj.GetComponent<CommonTips>();
        string tipStr = LanguageManager.Instance.getLanguageByTID("gems_not_enough_desc");
        commonTip.SetTips(TipsType.DOUBLE_BUTTON, tipStr, (TpisClickType clickType) =>
        {
            if (clickType == TpisClickType.RIGHT_BUTTON)
            {
                Singleton<AudioManager>.Instance.playButton();
                UIManager.PopUI();
                // If the coin store sat under the prompt, it is popped too, so the diamond store
                // opens in its place rather than on top of it.
                if (UIManager.GetStackTopUIType() == UIType.UI_GlodCoinStore)
                {
                    UIManager.PopUI();
                }
                // 立即购买钻石，还是弹出钻石界面商店
                UIClass uic_store = UIManager.CreateUI(UIType.UI_DiamondStore);
                StorePanelManager storePanel = uic_store.obj.GetComponent<StorePanelManager>();
                storePanel.SetFromType(fromType, null);
            }
            else if (clickType == TpisClickType.LEFT_BUTTON)
            {
                UIManager.PopUI();
            }
        });
        string right = LanguageManager.Instance.getLanguageByTID("not_enough_button_buy");
        string left = LanguageManager.Instance.getLanguageByTID("button_cancel");
        commonTip.SetDoubleButtonText(left, right);
    }

    //进入金币界面前的提示
    public static void GoPurchaseCoinTips()
    {
        // Same two-button prompt as the diamond version. Here, confirming opens the coin store
        // directly on top of whatever was under the prompt.
        UIClass uic = UIManager.CreateUI(UIType.UI_CommonTips);
        CommonTips commonTip = uic.obj.GetComponent<CommonTips>();
        string tipStr = LanguageManager.Instance.getLanguageByTID("coins_not_enough_desc");
        commonTip.SetTips(TipsType.DOUBLE_BUTTON, tipStr, (TpisClickType clickType) =>
        {
            if (clickType == TpisClickType.RIGHT_BUTTON)
            {
                Singleton<AudioManager>.Instance.playButton();
                UIManager.PopUI();
                // 立即购买金币
                UIManager.CreateUI(UIType.UI_GlodCoinStore);
            }
            else if (clickType == TpisClickType.LEFT_BUTTON)
            {
                UIManager.PopUI();
            }
        });
        string right = LanguageManager.Instance.getLanguageByTID("not_enough_button_buy");
        string left = LanguageManager.Instance.getLanguageByTID("button_cancel");
        commonTip.SetDoubleButtonText(left, right);
    }

    /// <summary>
    /// diamondCount is the new total balance, not the gain. The amount reported is that total minus
    /// the current DiamondNum, so this must be called before DiamondNum is updated.
    /// </summary>
    public static void reportDimondById(string productId, int diamondCount, bool isBuy)
    {
        if (productId == null)
        {
            return;
        }
        // The 120-diamond first-charge bonus is removed from the total while HasFirstCharge is
        // still false. Example: total 680, no first charge yet, current balance 500, so 560 - 500
        // = 60 is reported as bought.
        int diamondNum_ = !Singleton<UserDataManager>.Instance.HasFirstCharge ?
            diamondCount - 120 :
            diamondCount;
        // Purchases map "free_diamond_2" to the video source and every other id to buy. Rewards
        // map only the two weekly card ids; for any other reward id, gaEventId stays empty and no
        // diamond report is made.
        string gaEventId = string.Empty;
        if (isBuy)
        {
            if (productId == "free_diamond_2")
            {
                // GA
                gaEventId = GAEventType.CLICK_FREE_DIAMOND_ICON;
                LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_VIDEO, diamondNum_ - Singleton<UserDataManager>.Instance.DiamondNum);
            }
            else
            {
                // GA
                gaEventId = GAEventType.BUY_DIAMOND;
                LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_BUY, diamondNum_ - Singleton<UserDataManager>.Instance.DiamondNum);
            }
        }
        else
        {
            if (productId == "common_weekly_card")
            {
                gaEventId = GAEventType.GET_WEEKCARD_REWARD_NORMAL;
                LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_WEEKCARD_REWARD_NORMAL, diamondNum_ - Singleton<UserDataManager>.Instance.DiamondNum);
            }
            else if (productId == "senior_weekly_card")
            {
                gaEventId = GAEventType.GET_WEEKCARD_REWARD_HIGH;
                LorvelixUtils.ReportDiamondGet(LorvelixUtils.DIAMOND_GET_TYPE.DIAMOND_GET_TYPE_WEEKCARD_REWARD_HIGH, diamondNum_ - Singleton<UserDataManager>.Instance.DiamondNum);
            }
        }
        // The analytics event is sent for every non-null productId, with gaEventId as chosen
        // above.
        UmengUtils.m_builder.SendMessageByID(gaEventId, productId);
    }

    #endregion
}
