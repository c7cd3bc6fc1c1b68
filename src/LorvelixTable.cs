/// <summary>
/// Groups string keys as public static fields whose values all begin with one shared prefix. These
/// are mutable statics, not const, so any code can reassign them at run time, and every later read
/// sees the change. Field names and values do not always match: ARROWIO_RELIVE holds
/// arrowio_revive, ARROWIO_QUALIFYING_MATCH_TIME holds arrowio_ranking_begin, and
/// ARROWIO_CHRISTMAS_LOGIN holds arrowio_login_activity. Search by value as well as by name before
/// changing one.
/// </summary>
public class LorvelixTable
{
    public static string ARROWIO_GAMES_INNERPUSH = "arrowio_games_innerpush";
    public static string ARROWIO_GAMES_TAB = "arrowio_tabshow";
    public static string ARROWIO_GAMES_SKILL_OPERATION = "arrowio_skill_operation";
    public static string ARROWIO_GAME_REAARD = "arrowio_game_reward";

    public static string ARROWIO_HERO_USE = "arrowio_hero_use";
    public static string ARROWIO_HERO_HAVE = "arrowio_hero_have";
    public static string ARROWIO_UPDATE_BOARD = "arrowio_update_board";
    public static string ARROWIO_RELIVE = "arrowio_revive";
    public static string ARROWIO_DIAMOND_USE = "arrowio_diamond_use";
    public static string ARROWIO_DIAMOND_GET = "arrowio_diamond_get";
    public static string ARROWIO_CONFIRM = "arrowio_confirm";       //点击公告
    public static string ARROWIO_NOTICE = "arrowio_notice";         //公告曝光
    public static string ARROWIO_BATTLE_ROYALE_ENTER = "arrowio_battle_royale_enter"; //大逃杀进入
    public static string ARROWIO_BATTLE_ROYALE_FINISH = "arrowio_battle_royale_finish"; //大逃杀结算
    public static string ARROWIO_NEWUSER_GUIDE = "arrowio_newuser_guide";   //新手引导
    public static string ARROWIO_QUALIFYING_MATCH_TIME = "arrowio_ranking_begin";   //每一局天梯匹配耗时
    public static string ARROWIO_QUALIFYING_SCORE = "arrowio_ranking_end";   //每一局天梯的积分变化情况（加分/扣分/积分上下限）
    public static string ARROWIO_GAMEPLAY_DURATION = "arrowio_gameplay_duration";   //每一局游戏的平均时长（启动/退出时间）
    public static string ARROWIO_CHRISTMAS_LOGIN = "arrowio_login_activity";   //点击圣诞活动登录
    public static string ARROWIO_CHRISTMAS_HERO_2 = "arrowio_christmas_hero_2";   //点击碰撞英雄
}
