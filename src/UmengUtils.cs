/*
 * Defines the string event ids sent to Umeng analytics, along with a MonoBehaviour that starts the
 * Umeng SDK and forwards events and level starts and finishes. Start works out the channel from
 * DeviceHelper, starts Analytics with it, and keeps its GameObject across scene loads, so other
 * code can reach it through the static m_builder set in Awake. Callers pass a GAEventType field to
 * SendMessageByID, and the string value, not the field name, is what the SDK records.
 */
using UnityEngine;

/// <summary>
/// Plain static fields rather than const, so any code can reassign a value at run time.
/// </summary>
public class GAEventType
{
    public static string EACHTIME = "EACHTIME";
    public static string NETEACHTIME = "NETEACHTIME";
    public static string GAMENUMBER = "GAMENUMBER";
    public static string NETGAMENUMBER = "NETGAMENUMBER";
    public static string SCORE = "SCORE";
    public static string NETSCORE = "NETSCORE";
    public static string SKILLOPEN = "SKILLOPEN";
    public static string ERROENET = "ERROENET";
    public static string ERRORCLIENT = "ERRORCLIENT";
    public static string NETDELAY = "NETDELAY";
    public static string CHECKTIME = "CHECKTIME";
    public static string ChHECKPROCESS = "ChHECKPROCESS";
    public static string POPHTTPID = "POPHTTPID";
    /// <summary>
    /// Events under this field are recorded as "FRISTDAYTOPSCORE", its value, since only the string
    /// reaches the SDK.
    /// </summary>
    public static string FRISTDAYAITOPSCORE = "FRISTDAYTOPSCORE";
    public static string FRISTDAYBATTLETOPSCORE = "FRISTDAYBATTLETOPSCORE";
    public static string ARENANEWGAMER = "ARENANEWGAMER";
    public static string Offline_DeadLevel = "Offline_DeadLevel";
    public static string Online_DeadLevel = "Online_DeadLevel";

    /// <summary>
    /// Per-arena count keys, one per arena for offline play and again for online play; the same
    /// four arenas recur in the Unlock keys below.
    /// </summary>
    public static string Offline_low_arena_count_key = "Offline_low_arena";
    public static string Offline_high_arena_count_key = "Offline_high_arena";
    public static string Offline_hot_arena_count_key = "Offline_hot_arena";
    public static string Offline_dark_arena_count_key = "Offline_dark_arena";

    public static string Online_low_arena_count_key = "Online_low_arena";
    public static string Online_high_arena_count_key = "Online_high_arena";
    public static string Online_hot_arena_count_key = "Online_hot_arena";
    public static string Online_dark_arena_count_key = "Online_dark_arena";


    public static string Unlock_low_arena = "Unlock_low_arena";
    public static string Unlock_high_arena = "Unlock_high_arena";
    public static string Unlock_hot_arena = "Unlock_hot_arena";
    public static string Unlock_dark_arena = "Unlock_dark_arena";

    public static string Player_Gold = "Player_Gold";

    public static string LIMITTIMEBAR = "LIMITTIMEBAR";
    public static string LIMITTIMEBARTOUCH = "LIMITTIMEBARTOUCH";

    public static string FLASH_GAME_MODE = "Flash_game_mode";

    public static string ONLINE_PORTED_MODE = "Online_ported_mode";
    
    /// <summary>
    /// The 5v5 keys follow; several values differ from their field names in case or wording, for
    /// example BEGIN_PLAY_5V5 sends "5V5_Began_to_play".
    /// </summary>
    public static string KILL_THE_NUMBER_5V5 = "5v5Kill_the_number";

    public static string ROOM_NUMBER_OF_PLAYERS = "room_number_of_players";//进入5v5房间人数

    public static string AUTO_CANCEL_MATCH_IN_5v5 = "5v5_auto_cancel_match";//匹配玩家队友超时

    public static string BEGIN_PLAY_5V5 = "5V5_Began_to_play";//开发玩5v5

    public static string CLICK_5V5_ENTRANCE = "5V5_entrance";//点击5v5按钮

    public static string QUIT_IN_5V5_PANEL = "5V5_Invite_the_end";//点击返回

    public static string MANUAL_CANCEL_MATCH_IN_5V5 = "5V5_manual_cancel_match";//手动关闭匹配

    public static string MATCH_MATES_IN_5V5 = "5v5_match_otherplayer_time";//匹配队友总时间

    public static string BACK_IN_GAME_5v5 = "5v5_Back_in_game";

    public static string Time_limitKill_the_number = "Time_limitKill_the_number";//限时杀死数

    public static string Time_limit_level = "Time_limit_level";

    public static string INVITE_5V5_MESSAGER = "5V5_faceboob_invitation";

    public static string INVITE_5V5_QQ = "5v5_QQ_invitation";

    public static string INVITE_5V5_WECHAT = "5V5_wechat_invitation";

    public static string INVITE_5V5_SYSTEM = "5V5_System_to_invite";

    public static string MATCH_OTRER_TEAM_5v5_CANCEL = "5v5_Match_other_teams_cancelled";
    public static string MATCH_5v5_OTHER_TEAM_TIME = "5v5_Match_other_team_time";

    public static string SELECT_5V5_ROLE = "5v5_Select_role";
    public static string INVITE_MESSAGETIPS_SHOW = "5V5_Invitations_displayed";
    public static string INVITE_MESSAGETIPS_AGREE = "5v5_Agree_to_invite";
    public static string INVITE_MESSAGETIPS_CANCLE = "5v5_Ignore_the_invitation";
    public static string INVITE_SEND_MESSAGE = "5v5_Teammate_invited_recently";
    public static string game_time_5v5 = "5v5_Game_time";
    public static string INVITE_5V5_OUTSIDE_AGGREE = "5V5_Agree_to_outside_invite";

    /// <summary>
    /// Hero, diamond and gold purchase keys, plus payment outcome keys.
    /// </summary>
    public static string BUY_HERO = "buy_hero";
    public static string BUY_DIAMOND = "buy_diamonds";
    public static string CLICK_FREE_DIAMOND_ICON = "click_free_diamonds_icon";
    public static string BUY_COIN = "buy_goldcoins";
    public static string PAYMENT_FAILED = "payment_failed";
    public static string PAYMENT_RETURN_SUCCESS = "payment_return_success";

    /// <summary>
    /// Gold-reward keys, one per battle mode, each with its own value suffix.
    /// </summary>
    public static string BATTLE_5V5_REWARD = "Get_gold_55";
    public static string BATTLE_ONE_UNLIMIT_ONNET_REWARD = "Get_gold_daluandou";
    public static string BATTLE_OFF_LINE_REWARD = "Get_gold_offline";
    public static string BATTLE_TEAM_REWARD = "Get_gold_team";
    public static string BATTLE_LIMIT_REWARD = "Get_gold_xianshi";

    public static string BATTLE_USE_HERO = "use_hero";
    /// <summary>
    /// Two separate event ids, one for each test group.
    /// </summary>
    public static string ABTest_a = "ABTest_a";
    public static string ABTest_b = "ABTest_b";

    /// <summary>
    /// Interface show events and button click events.
    /// </summary>
    public static string SHOW_HERO_INTERFACE = "show_hero_interface";
    public static string SHOW_HOME_INTERFACE = "show_home_interface";
    public static string CLICK_HOME_HERO_BUTTON = "click_home_hero_button";
    public static string SHOW_BILL_INTERFACE = "show_bill_interface";
    public static string CLICK_BILL_HERO_BUTTON = "click_bill_hero_button";

    /// <summary>
    /// Chest reward click and success events.
    /// </summary>
    public static string CLICK_CHEST_REWARD_SINGLE = "click_chest_reward_single";
    public static string CLICK_CHEST_REWARD_DOUBLE = "click_chest_reward_dubble";
    public static string GET_CHEST_REWARD_SUCCESS = "get_chest_reward_success";

    /// <summary>
    /// Currency icon, first-pay and week-card events.
    /// </summary>
    public static string CLICK_DIAMONDS_ICON = "click_diamonds_icon";
    public static string CLICK_DIAMONDS_BUY_ICON = "click_diamonds_buy_icon";
    public static string CLICK_COINS_ICON = "click_goldcoins_icon";
    public static string CLICK_COINS_BUY_ICON = "click_goldcoins_buy_icon";
    public static string CLICK_FIRSTPAY_ICON = "click_firstpay_icon";
    public static string CLICK_FIRSTPAY_GOTOPAY_ICON = "click_firstpay_gotopay_icon";
    public static string CLICK_HERO_FIRSTPAY_ICON = "click_hero_firstpay_icon";
    public static string CLICK_FIRST_PAY_SUCCESS = "firstpay_success";
    public static string GET_FIRST_PAY_REWARD = "get_firstpay_reward";
    public static string GET_WEEKCARD_REWARD_NORMAL = "get_weekcard_reward_normal";
    public static string GET_WEEKCARD_REWARD_HIGH = "get_weekcard_reward_high";
}
public class UmengUtils : MonoBehaviour
{
    /// <summary>
    /// Static and set in Start, so it holds the enum's default value until Start has run.
    /// </summary>
    public static ChannelType m_channel;
    /// <summary>
    /// Set in Awake; if several UmengUtils exist, the last one to wake wins.
    /// </summary>
    public static UmengUtils m_builder = null;
    private string m_appKey = "YOUR_UMENG_APP_KEY";


    void Awake()
    {
        m_builder = this;
    }

    // Use this for initialization
    void Start()
    {
        // Only the exact, case-sensitive strings "gp" and "taptap" map to their own types, and
        // every other channel becomes CN.
        if (DeviceHelper.getChannel().Equals("gp"))
        {

            m_channel = ChannelType.GP;

        }
        else if (DeviceHelper.getChannel().Equals("taptap"))
        {
            m_channel = ChannelType.TapTap;
        }
        else
        {
            m_channel = ChannelType.CN;
        }
        string mchannel = m_channel.ToString();
        // For CN the raw channel string is reported instead of "CN": a channel "xyz" is sent as
        // "xyz", while "gp" is sent as "GP".
        if (m_channel == ChannelType.CN)
        {
            mchannel = DeviceHelper.getChannel();
        }
        if (Debugger.ifLog)
        {
            Debugger.Log("um channel: " + mchannel);
        }
        // Analytics starts here with the key and the resolved channel, and SetLogEnabled(false)
        // then turns off the SDK's own logging.
        Umeng.Analytics.StartWithAppKeyAndChannelId(m_appKey, mchannel);
        Umeng.Analytics.SetLogEnabled(false);

        // Keeps this object, and so the object m_builder points to, alive across scene loads.
        DontDestroyOnLoad(gameObject);
      
    }

    /// <summary>
    /// Records the event id with no extra value.
    /// </summary>
    public void SendMessageByID(string eventId)
    {
        Umeng.Analytics.Event(eventId);
    }

    /// <summary>
    /// Sends value along with the id, so the event can be broken down by it.
    /// </summary>
    public void SendMessageByID(string eventId, string value)
    {
        Umeng.Analytics.Event(eventId, value);
    }
 

    public void SendStartLevel(int level)
    {
        // Pads single-digit levels to two digits: 7 gives "level-07", 12 gives "level-12", and 100
        // gives "level-100". A negative level such as -3 also takes the padding branch and gives
        // "level-0-3".
        string strLevel = "level-";
        if (level < 10)
            strLevel = strLevel + "0" + level.ToString();
        else
        {
            strLevel += level.ToString();
        }
        Umeng.GA.StartLevel(strLevel);
    }

    public void SendEndLevel(int level)
    {
        // Same name format as SendStartLevel, so a start and its finish share one level string.
        string strLevel = "level-";
        if (level < 10)
            strLevel = strLevel + "0" + level.ToString();
        else
        {
            strLevel += level.ToString();
        }
        Umeng.GA.FinishLevel(strLevel);
    }

}
