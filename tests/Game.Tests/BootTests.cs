/*
 * Boots a fresh install, then checks that the start screen tops the UI stack, the user has a
 * nonzero id, and an operation request reached the server.
 */
using System.Linq;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootReachesTheHomeScreenAndRegisters()
    {
        GameRun.Boot();
        Assert.Equal(UIType.UI_Start, UIManager.m_stack.Peek().type);
        Assert.NotEqual(0, UserDataManager.Instance.UserId);
        Assert.Contains(GameServer.Server.Received, r => r.StartsWith("/arrow/operation"));
    }
}
