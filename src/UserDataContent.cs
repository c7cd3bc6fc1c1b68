/*
 * User data for upload and download. UserDataContent and its SendUserDataContent subclass are
 * serialized for sending. RecvGameDataContent turns comma-separated unlock strings into integer id
 * lists. QualifyingRewardCfg holds reward tiers by minimum score, with amounts kept as strings.
 */
using System.Collections.Generic;

/// <summary>
/// User data content.
/// 用于http上传，下载用户基本信息，现阶段都是同道具对应
/// Wed Jul  1 17:37:59 2015
/// </summary>
public class UserDataContent : Serialize
{
	public int coin = 0;//游戏币
	public int diamond = 0;//钻石
	public int isNewUser;//是否是新用户0不是 1是
    public int currentSkinId = -1;//当前使用的皮肤id
    public int currentResSkinId = -1;//当前皮肤的资源id
    public int finalScore = 0;
	public ServerUserArenaData arenaData;//关卡数据
    public SkinData[] skinData;
}

public class SendUserDataContent : UserDataContent
{
	public int idType;
	public int timeZone;//设备上的时区，使用int类型
	public int channelId;//渠道号
	public int userId = -1;//用户uid
    public string deviceId = string.Empty;//设备id

    public string oldHardid = string.Empty; 	//设备旧版唯一标识信息封
}

public class RecvGameDataContent
{
    public int coin = 0;
    public int diamond = 0;
    public string arenaList = string.Empty;
    public string skinList = string.Empty;

    private List<int> m_listUnlockArenaId = new List<int>();
    private List<int> m_listUnlockSkinId = new List<int>();

    /// <summary>
    /// Clears both lists, then splits each non-empty string on commas and passes every piece to
    /// int.Parse; for example, arenaList "1,3,4" gives [1, 3, 4]. An empty piece, as in "1,,2",
    /// makes int.Parse throw a FormatException and leaves the list only partly filled.
    /// </summary>
    public void parse()
    {
        m_listUnlockArenaId.Clear();
        m_listUnlockSkinId.Clear();
        if (arenaList != null && arenaList != string.Empty)
        {
            string[] arenaStr = arenaList.Split(',');
            for (int i = 0; i < arenaStr.Length; i++)
            {
                m_listUnlockArenaId.Add(int.Parse(arenaStr[i]));
            }
        }
        if (skinList != null && skinList != string.Empty)
        {
            string[] skinStr = skinList.Split(',');
            for (int i = 0; i < skinStr.Length; i++)
            {
                m_listUnlockSkinId.Add(int.Parse(skinStr[i]));
            }
        }
    }

    /// <summary>
    /// parse() runs again on every call and rebuilds the same lists from the current strings.
    /// </summary>
    public List<int> getUnlockArenaList()
    {
        parse();
        // Returns the internal list, not a copy. A reference a caller keeps is cleared and
        // refilled by the next parse or get call.
        return m_listUnlockArenaId;
    }

    public List<int> getUnlockSkinList()
    {
        parse();
        return m_listUnlockSkinId;
    }

}

public class QualifyingRewardCfg
{
    public int minScore = 0;
    public List<RewardData> rewards = null;

    public class RewardData
    {
        public string type = null;
        public string coinNum = null;
        public string diamondNum = null;
        public string skinIds = null;
    }
}
