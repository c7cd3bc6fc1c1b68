/*
 * Schedules or cancels one local notification based on a cloud switch. onStart defers
 * initNewOneUnlimitedPush by five seconds. That method reads a JSON config from DeviceHelper and
 * acts on new_one_unlimited_push_open: when it is 0, the notification under the fixed id is
 * cancelled; otherwise the notification is scheduled for the config's start time, provided that
 * time is still ahead.
 */
using LitJson;
using System;
using UnityEngine;

/// <summary>
/// 新大乱斗推送消息管理
/// </summary>
public class PushManager : Singleton<PushManager>
{

    /// <summary>
    /// setNoticeBoard and cancelNoticeBoard both use this id, so they address the same
    /// notification.
    /// </summary>
    private const int NEW_ONEUNLIMITED_PUSH_ID = 1493886789;
    private const string SECTION_NEW_ONEUNLIMITED_PUSH_SWITCH = "section_newOneUnlimitedPushSwitch";

    public void onStart()
    {
        // Invoke calls the method by name, so renaming initNewOneUnlimitedPush breaks the call
        // without a compile error.
        Invoke("initNewOneUnlimitedPush", 5);
    }

    private void initNewOneUnlimitedPush()
    {
        string data = DeviceHelper.getCloudData(2, SECTION_NEW_ONEUNLIMITED_PUSH_SWITCH);
        Debugger.Log("sam : 新大乱斗云端下发推送数据为：" + data);

        // Empty or non-JSON cloud data returns early and leaves any earlier schedule untouched.
        if (data == string.Empty)
        {
            Debugger.Log("sam : 新大乱斗云端数据为空！");
            return;
        }

        if (!JsonCheck.IsJson(data))
        {
            Debugger.Log("sam : 新大乱斗云端数据格式错误！");
            return;
        }

        NewOneUnLimitedPushConfig configData = JsonMapper.ToObject<NewOneUnLimitedPushConfig>(data);
        if (configData != null)
        {
            if (configData.new_one_unlimited_push_open == 0)
            {
                DeviceHelper.cancelNoticeBoard(NEW_ONEUNLIMITED_PUSH_ID);
            }
            else
            {
                DateTime dt1971 = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                DateTime dtNow = DateTime.Parse(DateTime.Now.ToString());
                TimeSpan toNow = dtNow.Subtract(dt1971);
                string timeStamp = toNow.Ticks.ToString();
                // The value is ticks since the Unix epoch converted to local time, with the last
                // seven digits dropped. A tick is 100 ns, so the result is whole seconds; for
                // example, 123456789012345678 ticks become 12345678901.
                timeStamp = timeStamp.Substring(0, timeStamp.Length - 7);

                Debugger.Log("sam : timeStamp is " + timeStamp + " new_one_unlimited_push_starttime is " + configData.new_one_unlimited_push_starttime);
                long timeStampCol = long.Parse(timeStamp);

                long cloudTime = long.Parse(configData.new_one_unlimited_push_starttime.ToString());
                // Start time minus now gives seconds, and multiplying by 1000 gives milliseconds;
                // a start 60 seconds ahead gives 60000.
                long deltaTime = (cloudTime - timeStampCol) * 1000;
                // A start time that is now or already past schedules nothing, and it does not
                // cancel an earlier schedule.
                if (deltaTime <= 0)
                {
                    return;
                }
                Debugger.Log("sam : delta time is " + deltaTime);
                string title = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_openonline");
                string text = Singleton<LanguageManager>.Instance.getLanguageByTID("tips_notification");
                DeviceHelper.setNoticeBoard(NEW_ONEUNLIMITED_PUSH_ID, title, text, deltaTime);
            }
        }
    }
}
