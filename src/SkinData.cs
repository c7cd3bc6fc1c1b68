/// <summary>
/// 皮肤数据，包含id和该id的皮肤是否解锁，用于序列化在本地
/// </summary>
public class SkinData : Serialize
{
    /// <summary>
    /// Outgoing and local form of a skin; unlock is an int flag, not a bool.
    /// </summary>
    public int id;//皮肤id
    public int unlock;//皮肤是否解锁
}
