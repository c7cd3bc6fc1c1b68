/**
 * @brief Singleton for QualifyingData
 */

using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Qualifying;

/// <summary>
/// Singleton that holds qualifying session state and two tables parsed from JSON: the rank
/// thresholds read by GetSegment and GetScoreRate, and the rewards.
/// </summary>
public class QualifyingDataManager : Singleton<QualifyingDataManager>
{
    /// <summary>
    /// 队伍唯一 Id.
    /// </summary>
    public string TeamId { get; set; }

    public bool IsReceiveNet;

    /// <summary>
    /// In-memory copy of the saved PlayerPrefs value, so repeated reads and unchanged saves skip
    /// PlayerPrefs.
    /// </summary>
    private string _cacheData;

    public bool IsSeasonReward;

    public int WinKilledNumber;

    /// <summary>
    /// Seconds until qualifying opens. QualifyingEnterComponent counts this value down in place,
    /// once per second.
    /// </summary>
    public long OpenTime;

    public int RoomId;

    public long StartMatchTime;

    /// <summary>
    /// 参与天梯赛的总人数
    /// </summary>
    public int QualifyingUserCount;

    //天梯比赛倒计时，结束的时候变为匹配倒计时
    public int CountDownTime;

    /// <summary>
    /// 天梯赛段位表
    /// </summary>
    public List<List<int>> StaticRankData { get; private set; }

    /// <summary>
    /// 天梯赛奖励表
    /// </summary>
    public List<QualifyingRewardInfo> StaticRewardInfo { get; private set; }

    /// <summary>
    /// Qualifyings the current client status.
    /// </summary>
    public QualifyingClientStatus CurClientStatus;

    public void Reset()
    {

    }

    public void SaveData(string json)
    {
        // A write is skipped only when json equals the data last saved or loaded.
        if (this._cacheData != json)
        {
            PlayerPrefs.SetString("QUALIFYING_SAVE_DATA_KEY", json);
            this._cacheData = json;
        }
    }

    public string GetSaveData()
    {
        if (string.IsNullOrEmpty(this._cacheData))
        {
            // An empty cache, including an empty saved string, causes a reread on every call.
            // PlayerPrefs.GetString returns "" when the key is absent.
            this._cacheData = PlayerPrefs.GetString("QUALIFYING_SAVE_DATA_KEY");
        }

        return this._cacheData;
    }

    /// <summary>
    /// 解析天梯赛段位表
    /// </summary>
    /// <param name="jsonStr"></param>
    public void ParseQualifyingRankData(string jsonStr)
    {
        // Null or empty input keeps the previous table.
        if (string.IsNullOrEmpty(jsonStr))
        {
            return;
        }

        // Each inner list holds the ascending lower bounds of one segment's sections. The loop
        // appends an upper bound so that each adjacent pair forms a half-open range. For example,
        // [[0,100,200],[300,400]] becomes [[0,100,200,300],[300,400,Int32.MaxValue]].
        this.StaticRankData = JsonMapper.ToObject<List<List<int>>>(jsonStr);
        for (int i = 0; i < this.StaticRankData.Count; i++)
        {
            var item = this.StaticRankData[i];
            if (i == this.StaticRankData.Count - 1)
            {
                item.Add(Int32.MaxValue);
            }
            else
            {
                item.Add(this.StaticRankData[i + 1][0]);
            }
        }
    }

    /// <summary>
    /// 解析天梯赛奖励表
    /// </summary>
    /// <param name="jsonStr"></param>
    public void ParseQualifyingRewardData(string jsonStr)
    {
        // The list is created once and only appended to, so each call adds its entries after those
        // already parsed.
        if (this.StaticRewardInfo == null)
        {
            this.StaticRewardInfo = new List<QualifyingRewardInfo>();
        }

        var list = JsonMapper.ToObject<List<QualifyingRewardJson>>(jsonStr);
        for (int i = 0; i < list.Count; i++)
        {
            // Reward groups are flattened into one list, and a group's minScore is not kept.
            var json = list[i].rewards;
            for (int j = 0; j < json.Count; j++)
            {
                var item = json[j];
                // The integer string is cast to RewardType, and only the matching amount field is
                // parsed. An unlisted type yields a record with 0 and no skins.
                Qualifying.RewardType type = (Qualifying.RewardType)int.Parse(item.type);
                int num = 0;
                List<int> skinIds = new List<int>();
                switch (type)
                {
                    case Qualifying.RewardType.NONE:
                        break;
                    case Qualifying.RewardType.COIN:
                        num = int.Parse(item.coinNum);
                        break;
                    case Qualifying.RewardType.DIAMOND:
                        num = int.Parse(item.diamondNum);
                        break;
                    case Qualifying.RewardType.SKIN:
                        string[] ids = item.skinIds.Split('|');
                        for (int f = 0; f < ids.Length; f++)
                        {
                            skinIds.Add(int.Parse(ids[f]));
                        }

                        break;
                    default:
                        break;
                }

                this.StaticRewardInfo.Add(new QualifyingRewardInfo(type, num, skinIds));
            }
        }
    }

    /// <summary>
    /// 根据积分获取段位数据
    /// </summary>
    /// <returns></returns>
    public QualifyingRankData GetSegment(int score)
    {
        int segment = 0;
        int section = 0;
        int index = 0;
        // Requires StaticRankData to be parsed. With ascending bounds at most one pair matches,
        // even though the inner break leaves the outer loop running. A score below the first bound
        // matches nothing and returns all zeros.
        for (int i = 0; i < this.StaticRankData.Count; i++)
        {
            var sqItem = this.StaticRankData[i];
            for (int j = 0; j < sqItem.Count - 1; j++)
            {
                if (sqItem[j] <= score && score < sqItem[j + 1])
                {
                    segment = i + 1;
                    section = j + 1;
                    // With the example table, score 150 gives segment 1, section 2 and index 4 - 2
                    // = 2. Score 250 gives section 3 and index 1, so index counts down toward the
                    // top section.
                    index = sqItem.Count - section;
                    break;
                }
            }
        }

        return new QualifyingRankData(segment, section, score, index);
    }

    /// <summary>
    /// 获取积分先对于段位的比例
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public float GetScoreRate(QualifyingRankData data)
    {
        // Requires a segment of at least 1, that is, a score that GetSegment matched.
        var item = this.StaticRankData[(int)data.segment - 1];
        float rate = 0;
        // In LEGEND's last section the rate stays 0, because that section's upper bound is the
        // value appended during parsing.
        if (data.segment == Segment.LEGEND && data.section == item.Count - 1)
        {
        }
        else
        {
            // Gives the position within the section: score 150 between 100 and 200 gives 0.5. The
            // result is clamped to the range 0 to 1 below.
            rate = (float)(data.scroe - item[data.section - 1]) / (float)(item[data.section] - item[data.section - 1]);
        }

        if (rate > 1)
        {
            rate = 1;
        }

        if (rate < 0)
        {
            rate = 0;
        }

        return rate;
    }
}
