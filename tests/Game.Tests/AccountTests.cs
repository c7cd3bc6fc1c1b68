using System.Linq;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Shared by the account, settings and network tests.
static class AccountRun
{
    // Runs frames until the condition holds (network replies come on other threads).
    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++) GameRun.Frames(1);
        Assert.True(done());
    }

    // GameRun.Boot after quitting the run before, so that its network thread stops polling the shared
    // network library.
    public static void Boot()
    {
        EngineLoop.Quit();
        GameRun.Boot();
    }

    // A later start of the same install: the saved settings stay.
    public static void Restart()
    {
        EngineLoop.Quit();
        EngineLoop.Reset();
        UIManager.PopAll();
        GameServer.Server.Received.Clear();
        MainScene.Register();
        SceneManager.LoadScene("EmptyScene");
        GameRun.Frames(30);
    }
}

public class AccountTests
{
    static bool Sent(NetConfig.HttpTaskType type)
    {
        lock (GameServer.Server.Received) return GameServer.Server.Received.Contains("/arrow/operation key=" + (int)type);
    }

    [Fact]
    public void BootRegistersLoadsTheConfigAndSyncs()
    {
        GameServer.Server.Settings["config"] = System.Text.Json.Nodes.JsonNode.Parse(
            "{\"version\":3,\"skillDatas\":[],\"homeModeRun\":1,\"reliveLevel\":4,\"relivePrice\":\"6,12\",\"battleRoyaleCDTime\":30}");
        try
        {
            AccountRun.Boot();
            AccountRun.Until(() => UserDataManager.Instance.UserSynchroizedType == UserSynchroizedType.SynchronizedFinish
                && NativeDataManager.Instance.getGameConfigVersion() == 3);
        }
        finally { GameServer.Server.Settings.Remove("config"); }
        Assert.True(Sent(NetConfig.HttpTaskType.HttpTaskType_REGISTER) && Sent(NetConfig.HttpTaskType.HttpTaskType_SyncData));
        Assert.Equal(UserDataManager.Instance.UserId, NativeDataManager.Instance.getUserId());
        Assert.Equal(4, TempNetData.Instance.ReliveLevel);
        Assert.Equal(6, TempNetData.Instance.getRelivePriceByIndex());
        Assert.True(UserDataManager.Instance.getArenaUnlock(EArenaType.eLow));
    }

    [Fact]
    public void ASecondStartKeepsTheSavedAccountAndScores()
    {
        AccountRun.Boot();
        int id = UserDataManager.Instance.UserId;
        NativeDataManager.Instance.saveOfflineBestScore(120);
        NativeDataManager.Instance.saveOnlineBestScore(80);
        AccountRun.Restart();
        AccountRun.Until(() => UserDataManager.Instance.UserSynchroizedType == UserSynchroizedType.SynchronizedFinish);
        Assert.Equal(id, UserDataManager.Instance.UserId);
        Assert.False(Sent(NetConfig.HttpTaskType.HttpTaskType_REGISTER));
        Assert.Equal(120, UserDataManager.Instance.OfflineBestScore);
        Assert.Equal(80, UserDataManager.Instance.OnlineBestScore);
    }

    [Fact]
    public void AFailedRegisterLeavesTheAccountUnsynced()
    {
        GameRun.Frames(0);
        string url = NetConfig.HttpUrl;
        NetConfig.HttpUrl = "http://127.0.0.1:1";
        try
        {
            AccountRun.Boot();
            AccountRun.Until(() => !UserDataManager.Instance.localSyncDataIng);
        }
        finally { NetConfig.HttpUrl = url; }
        Assert.Equal(UserSynchroizedType.NoSynchronized, UserDataManager.Instance.UserSynchroizedType);
        Assert.Equal(-1, NativeDataManager.Instance.getUserId());
        Assert.False(NativeDataManager.Instance.getRegisterFlag());
    }
}
