/*
 * Shared qualifying types and lookups: settlement rank data, reward records, the JSON shapes
 * rewards are read from, and static tables. The tables map a one-based segment value to an icon
 * name, a progress-bar colour and a language tid. QualifyingDataManager fills the rank and reward
 * structures, and QualifyingEnterComponent passes a segment through these lookups to draw its
 * badge.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Qualifying
{
    /// <summary>
    /// 排位赛结算积分数据
    /// </summary>
    public struct QualifyingRankData
    {
        /// <summary>
        /// 段位
        /// </summary>
        public Segment segment;

        /// <summary>
        /// 区间
        /// </summary>
        public int section;

        /// <summary>
        /// The raw score the rank was computed from. GetScoreRate places it between its section's
        /// bounds.
        /// </summary>
        public int scroe;

        /// <summary>
        /// 第几名Top，排名 
        /// </summary>
        public int index;

        /// <summary>
        /// The int is cast to Segment without checks. QualifyingDataManager.GetSegment passes 0
        /// when the score falls in no range.
        /// </summary>
        public QualifyingRankData(int segment, int section, int scroe, int index)
        {
            this.segment = (Segment)segment;
            this.section = section;
            this.scroe = scroe;
            this.index = index;
        }
    }

    /// <summary>
    /// 段位奖励
    /// </summary>
    public struct QualifyingRewardInfo
    {
        /// <summary>
        /// 奖励类型.
        /// </summary>
        public RewardType type;

        /// <summary>
        /// 钻石或金币数量
        /// </summary>
        public int number;

        /// <summary>
        /// 皮肤 ID.
        /// </summary>
        public List<int> skinIds;

        /// <summary>
        /// For coin or diamond rewards, number holds the amount and skinIds is empty. For skin
        /// rewards, number stays 0.
        /// </summary>
        public QualifyingRewardInfo(RewardType type, int number, List<int> skinIds)
        {
            this.type = type;
            this.number = number;
            this.skinIds = skinIds;
        }
    }

    /// <summary>
    /// 天梯赛奖励Json.
    /// </summary>
    public class QualifyingRewardJson
    {
        public int minScore;

        public List<QualifyingRewardInfoJson> rewards;
    }

    /// <summary>
    /// Every field is a string that ParseQualifyingRewardData converts with int.Parse. skinIds
    /// holds ids separated by '|', such as "3|7".
    /// </summary>
    public class QualifyingRewardInfoJson
    {
        public string type;

        public string coinNum;

        public string diamondNum;

        public string skinIds;
    }

    /// <summary>
    /// 配置表
    /// </summary>
    public static class QualifyingConfig
    {
        /// <summary>
        /// 不同段位进度条颜色
        /// </summary>
        private static readonly Color[] _sorceProgressBarColor = new Color[]
        {
            new Color(102f / 255f, 174f / 255f, 1f), new Color(1, 215f / 255f, 54f / 255f), new Color(101f / 255f, 97f / 255f, 1), new Color(113f / 255f, 94f / 255f, 1),
            new Color(1, 203f / 255f, 24f / 255f), new Color(1, 218f / 255f, 40f / 255), new Color(196f / 255f, 1, 36f / 255f),
        };

        public static int TeamNumber = 0;

        /// <summary>
        /// 天梯赛宝箱开启间隔 
        /// </summary>
        public const float QualifyingSettleIntervals = 1;

        /// <summary>
        /// 轮询次数
        /// </summary>
        public const int QualifyingPollingTimes = 3;

        /// <summary>
        /// 段位tid
        /// </summary>
        private static readonly string[] _segmentTid = new[]
        {
            "ranked_grading_bronze", "ranked_grading_silver", "ranked_grading_gold", "ranked_grading_platinum",
            "ranked_grading_diamond", "ranked_grading_master", "ranked_grading_legend"
        };

        public static int ShowCloseButtonCountDown { get; set; }
        public static bool IsOpen { get; set; }

        /// <summary>
        /// 获取段位图标
        /// </summary>
        /// <returns></returns>
        public static string GetSegmentIconName(Segment segment)
        {
            int index = (int)segment;
            // Pads the segment value to two digits, so segment 3 gives "Qualifying03".
            return "Qualifying" + index.ToString("00");
        }

        /// <summary>
        /// 获取积分条进度条颜色
        /// </summary>
        /// <returns></returns>
        public static Color GetSorceProgressBarColor(Segment segment)
        {
            if (segment == Segment.NONE)
            {
                return Color.white;
            }

            // Segments map one-based onto the seven-entry colour table: segment 1 uses the first
            // colour and segment 7 the last.
            int i = (int)segment - 1;
            if (i > _sorceProgressBarColor.Length)
            {
                return Color.white;
            }

            return _sorceProgressBarColor[i];
        }

        public static string GetSegmentTid(Segment segment)
        {
            if (segment == Segment.NONE)
            {
                return "none";
            }

            // Uses the same one-based mapping into the seven tids, so segment 2 gives
            // "ranked_grading_silver".
            int i = (int)segment - 1;
            if (i > _segmentTid.Length)
            {
                return "none";
            }

            return _segmentTid[i];
        }
    }
}
