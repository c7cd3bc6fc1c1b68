/// <summary>
/// Response shapes for video-ad countdown and diamond operation results, each wrapping its payload
/// in a data field of a ServerDataBaseContent subclass.
/// </summary>
public class VedioAdCountDown : ServerDataBaseContent
{
    public VedioData data;
}

public class DiamondOperate : ServerDataBaseContent
{
    public OperateBackData data;
}

public class OperateBackData
{
    public int op_code;
    public int diamond;
    public int coin;
    public string pid;

    public int operateType;
    public long utc;
}

public class VedioData
{
    public int a_times;
    public int diamond;
    public long utc;
}
