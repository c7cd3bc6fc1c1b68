//免费视频界面状态
public enum FreeAdType
{
    UI_TYPE_NOVEDIO = 0,
    UI_TYPE_SEEVEDIO = 1,
    UI_TYPE_COUNTDOWN = 2,
    UI_TYPE_NETFAIL = 3,
}

//网络入口类型
public enum IntoNetEntranceType
{
    None = 0,
    publicPorted = 1,
    TeamBattle = 2,
    TimeLimited = 3,
    Team5v5 = 4,
    ChooseHero = 5,
    Gold = 6,
    diamond = 7,
    Notice = 8,
    BattleRoyale = 9,
}

//界面层级
public enum PanelOrder
{
    /// <summary>
    /// Gaps of 200 between the upper tiers leave room for values between them, as UI_Start and
    /// UI_Skill use.
    /// </summary>
    UIFrame = 100,
    UI_Start = 101,
    UI_Skill = 102,
    UIDialog = 300,
    UIAlert = 500,
    UITeach = 700,
}

public enum UIMessageType
{
    UI_INVITE_MESSAGE = 0,
    UI_MESSAGE_TIPS = 1,
}

public enum TAB_SENCE
{
    SENCE_SETTING = 1,
    SENCE_FAMILY = 2,
}

/// <summary>
/// Global RewardType, separate from Qualifying.RewardType, which adds NONE = 0 and SKIN.
/// </summary>
public enum RewardType
{
    Coin = 1,
    Diamond = 2,
}

internal enum LanguageButtonEnum
{
    /// <summary>
    /// Numbered 1 to 8 with no zero member, so default(LanguageButtonEnum) matches no language.
    /// </summary>
    English = 1,
    Portuguese = 2,
    Spanish = 3,
    Russian = 4,
    ChineseSimplified = 5,
    ChineseTraditional = 6,
    Japanese = 7,
    Korean = 8,
}
