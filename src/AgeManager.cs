/*
 * Holds the currently selected arena type and maps it to per-arena data. The arrays below are all
 * indexed by the integer value of EArenaType, with slot 0 serving as a base entry whose path is
 * the plain CSV folder. The path helpers join the chosen arena's CSV folder with a table name, and
 * passing eALL means the current arenaType. Unlock state comes from UserDataManager rather than
 * from these arrays.
 */
using System.Linq;
using System.Text;
using UnityEngine;

// 角力场年龄管理器
public class AgeManager : Singleton<AgeManager>
{
    // 当前角力场类型
    private EArenaType m_emArenaType = EArenaType.eLow;
    // 角力场类型(enum对应)
    private string[] arenaTID = new string[] { string.Empty, "arena_low", "arena_heigh", "arena_hot", "arena_dark" };
    // 角力场默认CSV路径
    public string[] arenaPath = new string[] { "CSV/", "CSV/arena_low/", "CSV/arena_heigh/", "CSV/arena_hot/", "CSV/arena_dark/" };
    // 角力场根据枚举获得对应角力场的颜色
    private Color[] arenaColor = new Color[] {new Color(67f/ 255f, 144f/255f, 254f/ 255f), 
                                              new Color(67f / 255f, 144f / 255f, 254f / 255f),
                                              new Color(105f/ 255f, 178f/255f, 47f/ 255f),
                                              new Color(233f/ 255f, 211f/255f, 62f/ 255f),
                                              new Color(115f / 255f, 67f / 255f, 254f / 255f)};
    // 角力场解锁条件介绍
    private string[] arenaUnlockContent = new string[] { string.Empty, string.Empty, "初级竞技场达到10000分", "高级竞技场达到20000分",
    "火力全开竞技场在线模式击败200个敌人，或离线模式击败400个敌人"};

    public int onNetTimes = 2;

    /// <summary>
    /// One entry per arena slot, read by getArenaTimes through the current arenaType; every entry
    /// is 1 here.
    /// </summary>
    public int[] arenaTimes = { 1, 1, 1, 1, 1 };
    public EArenaType arenaType
    {
        get { return m_emArenaType; }
        set { m_emArenaType = value; }
    }

    // 启动时初始化
    public void OnStart()
    {
    }

    // 获得指定角力场类型技能描述
    public string getSkillContentPath(EArenaType type = EArenaType.eALL)
    {
        // eALL is the default and stands for the current arena; e.g. a type whose value is 1
        // yields CSV/arena_low/skillcontent.
        if (type == EArenaType.eALL)
        {
            type = arenaType;
        }
        return new StringBuilder(arenaPath[((int)type)]).Append("skillcontent").ToString();
    }

    // 获得指定角力场类型技能列表
    public string getSkillListPath(EArenaType type = EArenaType.eALL)
    {
        if (type == EArenaType.eALL)
        {
            type = arenaType;
        }
        return new StringBuilder(arenaPath[((int)type)]).Append("skill").ToString();
    }

    // 获得当前角力场类型技能初始化选择数据路径
    public string getSkillMaskPath()
    {
        return new StringBuilder(arenaPath[((int)arenaType)]).Append("skillmask").ToString();
    }

    // 获得当前角力场类型技能随机获得数据路径
    public string getSkillWeightPath()
    {
        // Offline players in AB test group 2 on the low arena draw skills using the high arena's
        // weight table instead of the low one.
        if (!GameValues.Instance.OnNet && NativeDataManager.Instance.getABTest() == 2 && arenaType == EArenaType.eLow)
        {
            return "CSV/arena_heigh/skillweight";
        }
        return new StringBuilder(arenaPath[((int)arenaType)]).Append("skillweight").ToString();
    }

    // 获得角力场是否解锁
    public bool getArenaUnlock(EArenaType type)
    {
        // Only forwards UserDataManager's answer; none of the arena arrays here are consulted.
        bool res = UserDataManager.Instance.getArenaUnlock(type);

        if (res)
        {
            return true;
        }
        return false;
    }

    // 获得派数量
    public int getArenaTimes()
    {
        // The enum value must lie within 0 to 4, the length of every array indexed here.
        return arenaTimes[(int)arenaType];
    }

    public string getArenaTID()
    {
        return arenaTID[(int)arenaType];
    }

    /// <summary>
    /// Takes a raw slot index into the same table, with no fallback to the current arena.
    /// </summary>
    public string getArenaTidByType(int type)
    {
        return arenaTID[type];
    }

    public string getArenaUnlockContent(int type)
    {
        return arenaUnlockContent[type];
    }

    /// <summary>
    /// Slots 0 and 1 hold the same colour.
    /// </summary>
    public Color getArenaColor(int type)
    {
        return arenaColor[type];
    }
}
