/*
 * Buffers network game data between code that inserts and parses incoming data and code that reads
 * it, with one static lock guarding most access. Hero snapshots (HerosList) are queued by
 * InsertNetData and drained in arrival order by GetNetData. Rank records are parsed from raw byte
 * buffers into the general rank list or the red and blue 5v5 lists, and read back as copies. A
 * separate history of recent snapshots feeds _getExtrapolation, which predicts hero positions from
 * the two newest snapshots. All storage is static, so every instance shares the same lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NetDataCache : Singleton<NetDataCache>
{

    /// <summary>
    /// Shared by every method that touches dataCache, the rank lists or timeTrialEnd.
    /// </summary>
    private static object _lock = new object();
    private static List<HerosList> dataCache = new List<HerosList>();
    private static List<ScoreData> rankListData = new List<ScoreData>();
    private static List<ScoreData> rank5V5BlueListData = new List<ScoreData>();
    private static List<ScoreData> rank5V5RedListData = new List<ScoreData>();
    private static List<ScoreData> rankListDataMainThread = new List<ScoreData>();
    /// <summary>
    /// Snapshot history, newest at index 0, capped at OutTimeCacheThreshold entries by
    /// _insert2OuttimeCache.
    /// </summary>
    private static List<HerosList> outTimeCache = new List<HerosList>();
    private const int OutTimeCacheThreshold = 3;
    /// <summary>
    /// Divisor for the predicted step: extrapolation advances half of the last observed movement.
    /// </summary>
    private const int FastForward = 2;
    private int m_nExtrapolationCount;
    /// <summary>
    /// Stays -1 until setTimeTriaEnd is called.
    /// </summary>
    private static int timeTrialEnd = -1;

    public void GetNetData(List<HerosList> data)
    {
        // Copies the queue into the caller's list, then empties it under the same lock, so each
        // snapshot is handed out once, in insertion order.
        lock (_lock)
        {
            foreach (var mId in dataCache)
            {
                data.Add(mId);
            }
            dataCache.Clear();
        }
    }

    protected void _insert2OuttimeCache(HerosList heroList)
    {
        // Inserting at the front keeps the history newest-first. With four entries, RemoveRange(3,
        // 1) drops the oldest.
        outTimeCache.Insert(0, heroList);
        if (outTimeCache.Count > OutTimeCacheThreshold)
        {
            outTimeCache.RemoveRange(OutTimeCacheThreshold, outTimeCache.Count - OutTimeCacheThreshold);
        }
    }

    /// <summary>
    /// 外推
    /// </summary>
    protected HerosList _getExtrapolation()
    {
        // Cap on per-axis movement: 600/3600 ≈ 0.1667.
        float MoveSpeed = (float)600 / 3600;
        // With no history there is nothing to predict. With one snapshot there is no movement to
        // measure, so that snapshot is returned unchanged.
        if (outTimeCache.Count == 0)
        {
            return null;
        }
        else if (outTimeCache.Count == 1)
        {
            return outTimeCache[0];
        }
        Dictionary<long, SocketHeroData> curHeros = outTimeCache[0].heros;
        Dictionary<long, SocketHeroData> lastHeros = outTimeCache[1].heros;
        // Works on a deep copy, so the cached snapshot keeps its real positions and the result is
        // marked isPolation.
        HerosList polation = (HerosList)outTimeCache[0].DeepCopy();
        polation.isPolation = true;

        foreach (var pair in polation.heros)
        {
            // The local entity is not extrapolated and keeps its position from the newest
            // snapshot.
            if (pair.Key == Singleton<TempNetData>.Instance.entityId)
            {
                continue;
            }

            // Heroes missing from the previous snapshot keep their current point.
            if (lastHeros.ContainsKey(pair.Key))
            {
                Point point0 = pair.Value.point;
                Point point1 = lastHeros[pair.Key].point;

                Point dstPoint = new Point();
                float deltaX = point0.x - point1.x;
                float deltaY = point0.y - point1.y;
                // A delta above MoveSpeed advances MoveSpeed/2. Any other delta, including
                // negative ones, advances delta/2. Example: deltaX 0.3 gives +0.0833, and deltaX
                // 0.1 gives +0.05.
                dstPoint.x = point0.x + (deltaX > MoveSpeed ? MoveSpeed / FastForward : deltaX / FastForward);
                dstPoint.y = point0.y + (deltaY > MoveSpeed ? MoveSpeed / FastForward : deltaY / FastForward); ;
                pair.Value.point = dstPoint;

                if (Debugger.ifLog)
                {
                    Debugger.Log("[]==_getExtra 2 point0 = (" + point0.x + ", " + point0.y
                                                            + "), point1 = (" + point1.x + ", " + point1.y
                                                            + "), polation = (" + pair.Value.point.x + ", " + pair.Value.point.y
                                                            + "), entityId = " + pair.Key);
                }
            }
        }

        return polation;
    }

    public void setTimeTriaEnd(int end)
    {
        lock (_lock)
        {
            timeTrialEnd = end;
        }
    }

    public int getTimeTriaEnd()
    {
        int retVal = -1;
        lock (_lock)
        {
            retVal = timeTrialEnd;
        }
        return retVal;
    }

    /// <summary>
    /// Parses count records starting at skipIdx and leaves skipIdx just past the last record. Each
    /// record is an int32 eid, a zero-terminated UTF-8 name, an int32 icon and an int32 killed.
    /// </summary>
    public void update5V5RankData(byte[] buffer, ref int skipIdx, int count)
    {
        lock (_lock)
        {
            if (rank5V5BlueListData != null)
            {
                rank5V5BlueListData.Clear();
            }
            if (rank5V5RedListData != null)
            {
                rank5V5RedListData.Clear();
            }
        }
        for (int i = 0; i < count; i++)
        {
            ScoreData data = new ScoreData();

            data.eid = BitConverter.ToInt32(buffer, skipIdx);
            skipIdx += 4;

            int nameLen = 0;
            // tempNameBuffer comes from TempNetData and is reused for every name, so its first 100
            // bytes are zeroed before each read.
            for (int j = 0; j < 100; j++)
            {
                Singleton<TempNetData>.Instance.tempNameBuffer[j] = 0;
            }


            // Reads at most 100 name bytes. The zero terminator is consumed only if it appears
            // within those 100 bytes.
            for (int j = 0; j < 100; j++)
            {
                if (buffer[skipIdx] == 0)
                {
                    skipIdx += 1;
                    break;
                }
                Singleton<TempNetData>.Instance.tempNameBuffer[nameLen] = buffer[skipIdx];
                nameLen += 1;
                skipIdx += 1;
            }

            data.name = Encoding.GetEncoding("UTF-8").GetString(Singleton<TempNetData>.Instance.tempNameBuffer, 0, nameLen);

            data.icon = BitConverter.ToInt32(buffer, skipIdx);
            skipIdx += 4;
            data.killed = BitConverter.ToInt32(buffer, skipIdx);
            skipIdx += 4;
            // A record that is neither red nor blue by eid is parsed but not stored.
            if (Utils.isRed(data.eid))
            {
                lock (_lock)
                {
                    rank5V5RedListData.Add(data);
                }
            }
            else if (Utils.isBlue(data.eid))
            {
                lock (_lock)
                {
                    rank5V5BlueListData.Add(data);
                }
            }
        }
    }

    /// <summary>
    /// Parses count records like update5V5RankData, with a one-byte rank after eid. The fields
    /// after the name depend on the current mode, which is checked for each record.
    /// </summary>
    public void updateRankData(byte[] buffer, ref int skipIdx, int count)
    {
        // This clear runs under the same lock that readers take to copy rankListData.
        lock (_lock)
        {
            if (rankListData != null)
            {
                rankListData.Clear();
            }
        }

        for (int i = 0; i < count; i++)
        {
            ScoreData data = new ScoreData();

            data.eid = BitConverter.ToInt32(buffer, skipIdx);
            skipIdx += 4;
            data.rank = (int)buffer[skipIdx];
            skipIdx += 1;

            int nameLen = 0;
            for (int j = 0; j < 100; j++)
            {
                Singleton<TempNetData>.Instance.tempNameBuffer[j] = 0;
            }


            for (int j = 0; j < 100; j++)
            {
                if (buffer[skipIdx] == 0)
                {
                    skipIdx += 1;
                    break;
                }
                Singleton<TempNetData>.Instance.tempNameBuffer[nameLen] = buffer[skipIdx];
                nameLen += 1;
                skipIdx += 1;
            }

            data.name = Encoding.GetEncoding("UTF-8").GetString(Singleton<TempNetData>.Instance.tempNameBuffer, 0, nameLen);
            // eOneLimited records end with icon and killed, which is 8 bytes after the name.
            if (GameLogic.ModeManager.getModeType() == EModeType.eOneLimited) //1v1
            {
                data.icon = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
                data.killed = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
            }
            else if (GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedNew || GameLogic.ModeManager.getModeType() == EModeType.eOneUnlimitedRoomNew || GameLogic.ModeManager.getModeType() == EModeType.eBattleRoyale)
            {
                data.score = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
                data.icon = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
                data.killed = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
                data.killMonsterNum = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
            }
            else
            {
                // Every other mode ends with score and icon, which is 8 bytes after the name.
                data.score = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
                data.icon = BitConverter.ToInt32(buffer, skipIdx);
                skipIdx += 4;
            }

            lock (_lock)
            {
                rankListData.Add(data);
            }
        }
    }

    /// <summary>
    /// Returns the same list instance on every call, refilled from rankListData. A caller holding
    /// an earlier result sees it cleared and refilled by the next call.
    /// </summary>
    public List<ScoreData> getRankList()
    {
        if (rankListDataMainThread != null)
        {
            rankListDataMainThread.Clear();
        }
        lock (_lock)
        {
            foreach (var itm in rankListData)
            {
                rankListDataMainThread.Add(itm);
            }
        }
        return rankListDataMainThread;
    }


    public List<ScoreData> getRank5V5BlueList()
    {
        // A new list is built on each call, so callers can modify it without affecting the cache.
        List<ScoreData> tmpData = new List<ScoreData>();
        lock (_lock)
        {
            foreach (var itm in rank5V5BlueListData)
            {
                tmpData.Add(itm);
            }
        }

        return tmpData;
    }


    public List<ScoreData> getRank5V5RedList()
    {
        List<ScoreData> tmpData = new List<ScoreData>();
        lock (_lock)
        {
            foreach (var itm in rank5V5RedListData)
            {
                tmpData.Add(itm);
            }
        }

        return tmpData;
    }

    /// <summary>
    /// Appends a snapshot for GetNetData to drain. Always returns true.
    /// </summary>
    public bool InsertNetData(HerosList data)
    {
        lock (_lock)
        {
            dataCache.Add(data);
        }

        return true;
    }

    /// <summary>
    /// 移除NetData，创建新房间的时候必须必须执行
    /// </summary>
    public void clearNetData()
    {
        dataCache.Clear();
    }

    /// <summary>
    /// 移除RankData，创建新房间的时候必须执行
    /// </summary>
    public void clearRankData()
    {
        // Empties all three rank lists under the lock so readers never copy a list while it is
        // being cleared.
        lock (_lock)
        {
            if (rankListData.Count > 0)
            {
                rankListData.Clear();
            }
            if (rank5V5BlueListData.Count > 0)
            {
                rank5V5BlueListData.Clear();
            }
            if (rank5V5RedListData.Count > 0)
            {
                rank5V5RedListData.Clear();
            }
        }
    }
}
