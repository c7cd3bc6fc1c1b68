/// <summary>
/// 上传解锁皮肤的数据
/// </summary>
public class UnlockSkinData : Serialize
{
    /// <summary>
    /// Upload body for a single skin unlock.
    /// </summary>
    public int skinId = 0;//解锁皮肤的skinId
}
