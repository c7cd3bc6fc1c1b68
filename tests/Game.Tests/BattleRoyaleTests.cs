using System.Linq;
using UnityEngine;
using Xunit;

public class BattleRoyaleTests : System.IDisposable
{
    public void Dispose() { Online.Close(); }

    [Fact]
    public void LobbyPollsUntilTheRoomThenOpensTheSocket()
    {
        GameRun.Boot();
        Online.Prefabs();
        GameServer.Server.Received.Clear();
        GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
        new GameObject("BattleRoyalePanel").AddComponent<UIBattleRoyalePanel>();
        for (int i = 0; i < 6 && GameLogic.ModeManager.getModeType() != EModeType.eBattleRoyale; i++)
        {
            EngineLoop.Step(2.1f);
            Online.FramesUntil(() => GameServer.Server.Received.Count(r => r.EndsWith("key=80")) > i, 20);
            GameRun.Frames(3);
        }
        Assert.Equal(EModeType.eBattleRoyale, GameLogic.ModeManager.getModeType());
        Assert.Equal(3, GameServer.Server.Received.Count(r => r.EndsWith("key=80")));
        Assert.True(GameValues.Instance.OnNet);
        Online.FramesUntil(() => UIManager.GetStackTopUIType() == UIType.UI_Start);
        Assert.Equal(UIType.UI_Start, UIManager.GetStackTopUIType());
    }
}
