using UnityEngine;

/// <summary>
/// 新用户求生推送
/// </summary>
public class NewOneUnLimitedPushConfig {
    /// <summary>
    /// 是否开启新用户求生推送，1开启，0关闭
    /// </summary>
    public int new_one_unlimited_push_open;
    /// <summary>
    /// 根据登陆时间隔多久后执行
    /// </summary>
    public int new_one_unlimited_push_starttime;

}
