/*
 * Static time helpers: formats current and epoch-based times, reads the UTC offset and seconds
 * since 1970. It also keeps a '#'-joined list of video UTC times capped at six entries.
 */
using System;

///<summary>
///时间转换类
///</summary>
public class TimeHelper
{

    public TimeHelper()
    {
    }

    /// <summary>
    /// 正常返回真实一天内秒数
    /// </summary>
    public static int day = 24 * 60 * 60;

    /// <summary>
    /// hour
    /// </summary>
    public static long hour = 60 * 60;

    /// <summary>
    /// 6小时内
    /// </summary>
    public static int day_vedio = 6;

    /// <summary>
    /// str
    /// </summary>
    public static string strSplit = "#";

    ///<summary>
    ///日期转化为字符串 格式为 2012-09-17 10:17
    ///</summary>
    ///<returns> string curTime</returns>
    public static string getCurTimeString()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
    }

    // 时间戳转时间
    public static string GetTime(string timeStamp)
    {
        DateTime dtTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        // Appending seven zeros turns seconds into 100-nanosecond ticks. "5" becomes 50000000
        // ticks, which is 5 seconds.
        long time = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new System.TimeSpan(time);
        string getLastTime = dtTime.Add(toNow).ToString("yyyy-MM-dd HH:mm");
        return getLastTime;
    }

    /// <summary>
    /// 获取当前时区
    /// </summary>
    public static long getUtcHour () {
        return TimeZone.CurrentTimeZone.GetUtcOffset(System.DateTime.Now).Hours;
    }

    /// <summary>
    /// 获取当前UTC时间秒
    /// </summary>
    public static long getUtcSecond () {
        // The cast drops fractional seconds.
        return (long)(DateTime.UtcNow - DateTime.Parse("1970-1-1")).TotalSeconds;
    }

    /// <summary>
    /// 获取插屏广告返回的UTC
    /// </summary>
    /// <returns>The vedio time.</returns>
    /// <param name="utctime">utctime.</param>
    public static string getVedioTime(string utctime)
    {
        var backUtc = string.Empty;
        var oldUtc = Singleton<NativeDataManager>.Instance.getSixVedioUtctime();
        if (!string.IsNullOrEmpty(oldUtc))
        {
            string[] oldArray = oldUtc.Split(TimeHelper.strSplit[0]);
            // With six or more entries, indexes 1-5 are kept and the oldest dropped, so
            // "a#b#c#d#e#f" plus g gives "b#c#d#e#f#g".
            if(oldArray.Length >= day_vedio){
                for (int i = 1; i < day_vedio; i++)
                {
                    if (!string.IsNullOrEmpty(oldArray[i]))
                    {
                        backUtc += oldArray[i] + TimeHelper.strSplit;
                    }
                }
            } else {
                backUtc = oldUtc + TimeHelper.strSplit;
            }
        }
        backUtc = backUtc + utctime;
        return backUtc;
    }

}
