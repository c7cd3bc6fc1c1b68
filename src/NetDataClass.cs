/*
 * Defines the data types for team and 5v5 matchmaking messages read through LitJson, plus a small
 * builder for outgoing JSON. JsonObject collects key/value pairs into a JsonData and renders them
 * with getJsonString. Each response class combines the key, code and message envelope from
 * TeamBaseContent with a typed data payload. The team data classes build a dictionary of
 * TeamMemModel keyed by user id through write-only properties, and the 5v5 variants mark captains
 * with leader value 2.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class JsonObject
{
    // custom json data
    private JsonData m_jsonData = new JsonData();

    public JsonObject ()
    {
    }

    /// <summary>
    /// Wraps the given data without copying it. With a null argument the scalar encode overloads do
    /// nothing and getJsonString returns null.
    /// </summary>
    public JsonObject (JsonData data)
    {
        m_jsonData = data;
    }

    /// <summary>
    /// Assigning by string key makes the data a JSON object; encoding the same key again replaces
    /// its value.
    /// </summary>
    public void encode (string key, Int32 value)
    {
        if (m_jsonData != null) {
            m_jsonData [key] = value;
        }
    }

    public void encode (string key, UInt32 value)
    {
        if (m_jsonData != null) {
            m_jsonData [key] = value;
        }
    }

    public void encode (string key, Int64 value)
    {
        if (m_jsonData != null) {
            m_jsonData [key] = value;
        }
    }

    public void encode (string key, float value)
    {
        if (m_jsonData != null) {
            m_jsonData [key] = value;
        }
    }

    public void encode (string key, double value)
    {
        if (m_jsonData != null) {
            m_jsonData [key] = value;
        }
    }

    public void encode (string key, string value)
    {
        if (m_jsonData != null) {
            m_jsonData [key] = value;
        }
    }

    public void encode (string key, bool value)
    {
        if (m_jsonData != null) {
            m_jsonData [key] = value;
        }
    }

    /// <summary>
    /// Builds a JSON array, skipping null elements and logging each element's runtime type name.
    /// The key then holds the array text as a string value, so getJsonString emits it quoted and
    /// escaped, e.g. a list of 1 and 2 becomes the string "[1,2]".
    /// </summary>
    public void encode<T> (string key, List<T> values)
    {
        JsonWriter _writer = new JsonWriter ();
        _writer.WriteArrayStart ();

        foreach (T obj in values) {
            if (obj != null) {
                string _objTypeName = obj.GetType ().FullName;
                Debugger.Log (_objTypeName);

                writeToAry (_writer, obj);
            }
        }
		
        _writer.WriteArrayEnd ();
		
        m_jsonData [key] = _writer.ToString ();
    }

    /// <summary>
    /// Chooses the writer overload by the element's runtime type name. Floats are widened to
    /// double, and any type not listed writes nothing, so it is absent from the array.
    /// </summary>
    private void writeToAry<T> (JsonWriter writer, T obj)
    {
        object writeObj = (object)obj;

        if (obj.GetType ().FullName == "System.Int16") {
            writer.Write ((Int16)writeObj);
        } else if (obj.GetType ().FullName == "System.Int32") {
            writer.Write ((Int32)writeObj);
        } else if (obj.GetType ().FullName == "System.Int64") {
            writer.Write ((Int64)writeObj);
        } else if (obj.GetType ().FullName == "System.UInt16") {
            writer.Write ((UInt16)writeObj);
        } else if (obj.GetType ().FullName == "System.UInt32") {
            writer.Write ((UInt32)writeObj);
        } else if (obj.GetType ().FullName == "System.UInt64") {
            writer.Write ((UInt64)writeObj);
        } else if (obj.GetType ().FullName == "System.Single") {
            writer.Write ((Double)(float)writeObj);
        } else if (obj.GetType ().FullName == "System.Double") {
            writer.Write ((Double)writeObj);
        } else if (obj.GetType ().FullName == "System.Boolean") {
            writer.Write ((Boolean)writeObj);
        } else if (obj.GetType ().FullName == "System.String") {
            writer.Write ((String)writeObj);
        } else if (obj.GetType ().FullName == "System.Char") {
            writer.Write ((Char)writeObj);
        } else if (obj.GetType ().FullName == "System.Decimal") {
            writer.Write ((Decimal)writeObj);
        }
    }

    public string getJsonString ()
    {
        if (m_jsonData != null) {
            return m_jsonData.ToJson ();
        }

        return null;
    }
}

/// <summary>
/// Envelope shared by every team response; code stays -1 until a response sets it.
/// </summary>
public class TeamBaseContent
{
    public int key = 0;
    public int code = -1;
    public string message = string.Empty;

    public TeamBaseContent ()
    {
    }
}

public class TeamMemModel
{
    public int skinId = 0;
    public int userId = 0;
    public int eid = 0;
    public int index = 0;
    /// <summary>
    /// 2 marks the captain, as tested by isCaptain; 1 is an ordinary member.
    /// </summary>
    public int leader = 1;
    public string nick = string.Empty;

    public TeamMemModel ()
    {
    }

    public bool isCaptain ()
    {
        if (leader == 2) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Restores the defaults of every field except index, which keeps its value.
    /// </summary>
    public void reset ()
    {
        leader = 1;
        nick = string.Empty;
        skinId = 0;
        userId = 0;
        eid = 0;
    }
}

public class TeamBaseData
{
    public string groupId = string.Empty;
    public long createTime = 0;
    public int leaderUserId = 0;
    public int number = 0;
    public int state = 0;
    private string m_strMembers = string.Empty; // 成员信息

    /// <summary>
    /// Keyed by userId and never cleared here, so each assignment of members adds to earlier
    /// entries.
    /// </summary>
    public Dictionary<int, TeamMemModel> m_mapMembers = new Dictionary<int, TeamMemModel> ();

    public TeamBaseData ()
    {
    }

    /// <summary>
    /// Assigning a JSON member array parses it and adds each non-null entry with a positive userId,
    /// keeping the first entry for a repeated id. For [{"userId":5},{"userId":5},{"userId":0}] the
    /// map gains one entry, keyed 5.
    /// </summary>
    public string members {
        set {
            m_strMembers = value;
            TeamMemModel[] modelList = LitJson.JsonMapper.ToObject<TeamMemModel[]> (m_strMembers);
            foreach (TeamMemModel model in modelList) {
                if ((model != null) && (model.userId > 0) && (!m_mapMembers.ContainsKey (model.userId))) {
                    m_mapMembers.Add (model.userId, model);
                }
            }
        }
    }
}

// 组队协议数据
public class CreateTeamData : TeamBaseData
{
    public CreateTeamData ()
    {
    }
}

public class CreateTeamContent : TeamBaseContent
{
    public CreateTeamData data;

    public CreateTeamContent ()
    {
    }
}

public class TeamDataContent : CreateTeamContent
{
    public TeamDataContent ()
    {
    }
}

public class KickOffData : TeamBaseData
{
    public long updateTime = 0;
    public int roomType = 0;

    public KickOffData ()
    {
    }
}

public class KickOffDataContent : TeamBaseContent
{
    public KickOffData data;

    public KickOffDataContent ()
    {
    }
}

public class JoinTeamData : TeamBaseData
{
    public long updateTime = 0;
    public int roomType = 0;

    public JoinTeamData ()
    {
    }
}

public class JoinTeamContent : TeamBaseContent
{
    public JoinTeamData data;

    public JoinTeamContent ()
    {
    }
}

/// <summary>
/// The payload here is a bare bool flag rather than a team record.
/// </summary>
public class QuitTeamContent : TeamBaseContent
{
    public bool data = false;

    public QuitTeamContent ()
    {
    }
}

public class DissolveTeamContent : TeamBaseContent
{
    public bool data = false;

    public DissolveTeamContent ()
    {
    }
}

public class StartBattleData : TeamBaseData
{
    public StartBattleData ()
    {
    }
}

public class StartBattleContent : TeamBaseContent
{
    public StartBattleData data;

    public StartBattleContent ()
    {
    }
}

public class Team5v5BaseData
{
    public string teamId = string.Empty;
    public long createTime = 0;
    public int leaderUserId = 0;
    public int number = 0;
    public int state = 0;
    public int roomType = 0;
    private string m_strMembers = string.Empty; // 成员信息

    public Dictionary<int, TeamMemModel> m_mapMembers = new Dictionary<int, TeamMemModel> ();

    public Team5v5BaseData ()
    {
    }

    /// <summary>
    /// Also sets each member's leader flag from leaderUserId, so leaderUserId must already hold its
    /// value when members is assigned; if it is still 0, every member gets 1.
    /// </summary>
    public string members {
        set {
            m_strMembers = value;
            TeamMemModel[] modelList = LitJson.JsonMapper.ToObject<TeamMemModel[]> (m_strMembers);
            foreach (TeamMemModel model in modelList) {
                if ((model != null) && (model.userId > 0)) {
                    model.leader = (model.userId == leaderUserId) ? 2 : 1;
                    if (!m_mapMembers.ContainsKey (model.userId)) {
                        m_mapMembers.Add (model.userId, model);
                    }
                }
            }
        }
    }
}

// 组队协议数据
public class Create5v5TeamData : Team5v5BaseData
{
    public Create5v5TeamData ()
    {
    }
}

public class Create5v5TeamContent : TeamBaseContent
{
    public Create5v5TeamData data;

    public Create5v5TeamContent ()
    {
    }
}

public class Team5v5DataContent : Create5v5TeamContent
{
    public Team5v5DataContent ()
    {
    }
}

public class JoinTeam5v5Content : Create5v5TeamContent
{
    public JoinTeam5v5Content ()
    {
    }
}

public class KickOff5v5DataContent : TeamBaseContent
{
    public bool data = false;

    public KickOff5v5DataContent ()
    {
    }
}

// 花式匹配数据
public class Pair5v5TeamItemData
{
    public string teamId = string.Empty;
    public long createTime = 0;
    public int leaderUserId = 0;
    public int number = 0;
    public int state = 0;
    public TeamMemModel[] teamMembers;

    public Pair5v5TeamItemData ()
    {
    }
}

public class Pair5v5TeamData
{
    public int playerCount;
    public long tid;
    public long ttid;
    public int state;
    public Pair5v5TeamItemData[] m_teamList;
    public long countDownTime;
    public int wariDiffTime;
    /// <summary>
    /// Members of all teams together, keyed by userId, so a user listed in two teams is kept once,
    /// from the first team that lists them.
    /// </summary>
    public Dictionary<int, TeamMemModel> m_mapMembers = new Dictionary<int, TeamMemModel> ();

    public Pair5v5TeamData ()
    {
    }

    /// <summary>
    /// Stores the team array, then marks each member 2 when its userId equals its own team's
    /// leaderUserId, else 1. Each team and its teamMembers array must be non-null.
    /// </summary>
    public Pair5v5TeamItemData[] dataList {
        set {
            m_teamList = value;
            foreach (Pair5v5TeamItemData ele in m_teamList) {
                foreach (TeamMemModel model in ele.teamMembers) {
                    if ((model != null) && (model.userId > 0)) {
                        model.leader = (model.userId == ele.leaderUserId) ? 2 : 1;
                        if (!m_mapMembers.ContainsKey (model.userId)) {
                            m_mapMembers.Add (model.userId, model);
                        }
                    }
                }
            }
        }
    }
}

public class Pair5v5TeamContent : TeamBaseContent
{
    public Pair5v5TeamData data;

    public Pair5v5TeamContent ()
    {
    }
}

public class StartPair5v5TeamContent : TeamBaseContent
{
    /// <summary>
    /// The payload here is only a bool flag.
    /// </summary>
    public bool data;

    public StartPair5v5TeamContent ()
    {
    }
}
