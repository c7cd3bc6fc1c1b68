/// <summary>
/// 游戏配置返回值
/// </summary>
public class SkillData2 : Serialize
{
    //service返回的数据
    public int type;
    public int ContentID;
    public double ModiHit;//增加伤害，基数一样
    public double ModiDefence;
    public double ModiSpeed;
    public double ModiDistance;
    public double ModiArrowSpeed;
    public double ModiHitInter;//增加伤害间隔
    public double ModiHP;//增加血量
    public double rate;
    public int maxLevel;
    public double value1; //0.在场上所有玩家+ %value1的rate
    public double value2; //0.自己拥有+%value1的rate
    public double value3; //0只影响自己
    public double value4; //0只影响自己

    public double repel;
    public double arrowScale;

    public string icon; 
    public int level;//这个是根据当前皮肤的level进行赋值的


    public string path;//技能的描述文档,这个需要根据服务器的配置进行调整与修改


    /// <summary>
    /// The Modi multipliers except ModiHP, plus rate, repel and arrowScale, start at 1. ModiHP, the
    /// four value fields, maxLevel and ContentID start at 0, level at 1, and path at an empty
    /// string. type and icon keep the language defaults of 0 and null.
    /// </summary>
    public SkillData2()
    {
        this.level = 1;
        this.value1 = 0;
        this.value2 = 0;
        this.value3 = 0;
        this.value4 = 0;
        this.ModiArrowSpeed = 1;
        this.ModiDefence = 1;
        this.ModiDistance = 1;
        this.ModiHit = 1;
        this.ModiHitInter = 1;
        this.ModiHP = 0;
        this.ModiSpeed = 1;
        this.rate = 1;
        this.maxLevel = 0;
        this.repel = 1;
        this.arrowScale = 1;
        this.path = string.Empty;
        this.ContentID = 0;
    }

    /// <summary>
    /// Copies each field of a SkillData into a new SkillData2 one by one, casting type to int. A
    /// field added to either class needs its own line here, or the copy keeps the constructor
    /// default.
    /// </summary>
    public static SkillData2 create(SkillData _data)
    {
        SkillData2 skillData2 = new SkillData2();
        skillData2.type = (int)_data.type;
        skillData2.ContentID = _data.ContentID;
        skillData2.ModiHit = _data.ModiHit;
        skillData2.ModiDefence = _data.ModiDefence;
        skillData2.ModiSpeed = _data.ModiSpeed;
        skillData2.ModiDistance = _data.ModiDistance;
        skillData2.ModiArrowSpeed = _data.ModiArrowSpeed;
        skillData2.ModiHitInter = _data.ModiHitInter;
        skillData2.ModiHP = _data.ModiHP;
        skillData2.rate = _data.rate;
        skillData2.maxLevel = _data.maxLevel;
        skillData2.value1 = _data.value1;
        skillData2.value2 = _data.value2;
        skillData2.value3 = _data.value3;
        skillData2.value4 = _data.value4;
        skillData2.repel = _data.repel;
        skillData2.arrowScale = _data.arrowScale;
        skillData2.icon = _data.icon;
        skillData2.level = _data.level;
        skillData2.path = _data.path;
        return skillData2;
    }
}
public class GameConfigRecvData
{
	public int version = 0;//上一次保存的版本号，
	public SkillData2 [] skillDatas;
    public int homeMode = 1;
    public int homeModeRun = 1;
    public int insertScreenValidTime; //插屏广告在游戏完成多久后可触发
    public int insertScreenInterval;  //提示广告间隔
    /// <summary>
    /// Relive defaults are level 2, one relive per round, ad video index 1 and a reviveTimeout of
    /// 120.
    /// </summary>
    public int reliveLevel = 2;
    public int reliveTimesInOneRound = 1;
    public int reliveByAdVideoIndex = 1;
    /// <summary>
    /// Prices are kept as one comma-separated string, and this class never splits it.
    /// </summary>
    public string relivePrice = "5,10";
    public int reviveTimeout = 120;
    //与service 配置一样的字段
    public int battleRoyaleCDTime;//大逃杀开放时间
}

public class GameConfigRecvContent : ServerDataBaseContent {
	public GameConfigRecvData data;
}
