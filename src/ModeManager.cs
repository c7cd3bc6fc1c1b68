/*
 * Holds a scene's game mode and registers itself with GameLogic on Start, which is how code such
 * as GameLogic.ModeManager reaches it.
 */
using UnityEngine;

public enum EModeType
{
    eOneUnlimited,
    eTeamUnlimited,
    e5V5Limited,
    eQualifying,
    eOneRoom,
    eTeamRoom,
    eOneFriendship,
    eTeamFriendship,
    eOneUnlimitedNew,
    eOneUnlimitedRoomNew,
    eBattleRoyale,
    eOneLimited,
    eTeamLimited
}

/// <summary>
/// 关卡模式管理器
/// </summary>
public class ModeManager : MonoBehaviour 
{
    /// <summary>
    /// 游戏模式类型
    /// </summary>
    [SerializeField]
    [Header("游戏模式")]
    private EModeType modeType = EModeType.eOneUnlimited;

    void Start()
    {
        GameLogic.SetModeManager(this);
    }
	
    //获取模式类型
    public EModeType getModeType()
    {
        return modeType;
    }

    //设置模式的类型
    public void setModeType(EModeType type)
    {
        modeType = type;
    }

    /// <summary>
    /// 判断当前模式是否属于限时模式
    /// </summary>
    /// <returns></returns>
    public bool getModeLimited()
    {
        // Only eOneRoom, eTeamRoom, eOneFriendship, eTeamFriendship, eOneLimited and eTeamLimited
        // count as limited; e5V5Limited is among the modes that return false.
        return modeType != EModeType.eOneUnlimited && modeType != EModeType.eTeamUnlimited && modeType != EModeType.e5V5Limited && modeType!=EModeType.eOneUnlimitedNew && modeType != EModeType.eOneUnlimitedRoomNew && modeType != EModeType.eBattleRoyale &&modeType!=EModeType.eQualifying;
    }
}
