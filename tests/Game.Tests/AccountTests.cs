/*
 * Tests of account start-up against the local game server: a first boot that registers and syncs,
 * a second start that keeps the saved account, and a register that fails. Each test boots through
 * GameRun, runs frames until PfKit.Until sees the wanted state, then checks two things: the
 * requests recorded in GameServer.Server.Received and the values held by the manager singletons.
 * Server settings a test puts in place are removed in a finally block, so later tests get the
 * defaults again.
 */
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class AccountTests
{
    // A later start of the same install: the saved settings stay.
    static void Restart()
    {
        EngineLoop.Quit();
        EngineLoop.Reset();
        UIManager.PopAll();
        // Clearing the server's log before the new start means Sent only sees this start's
        // requests, so a REGISTER found afterwards could only come from the restart.
        GameServer.Server.Received.Clear();
        MainScene.Register();
        SceneManager.LoadScene("EmptyScene");
        GameRun.Frames(30);
    }

    static bool Sent(NetConfig.HttpTaskType type)
    {
        // The log is locked because the server records requests on its own threads; an entry
        // matches only if its key is the enum's integer value, for example "/arrow/operation key="
        // followed by that number.
        lock (GameServer.Server.Received) return GameServer.Server.Received.Contains("/arrow/operation key=" + (int)type);
    }

    [Fact]
    public void BootRegistersLoadsTheConfigAndSyncs()
    {
        GameServer.Server.Settings["config"] = System.Text.Json.Nodes.JsonNode.Parse(
            "{\"version\":3,\"skillDatas\":[],\"homeModeRun\":1,\"reliveLevel\":4,\"relivePrice\":\"6,12\",\"battleRoyaleCDTime\":30}");
        try
        {
            GameRun.Boot();
            // Both conditions are needed because the config reply can land after the sync
            // finishes; waiting only for the sync could still read the old config version.
            PfKit.Until(() => UserDataManager.Instance.UserSynchroizedType == UserSynchroizedType.SynchronizedFinish
                && NativeDataManager.Instance.getGameConfigVersion() == 3);
        }
        finally { GameServer.Server.Settings.Remove("config"); }
        Assert.True(Sent(NetConfig.HttpTaskType.HttpTaskType_REGISTER) && Sent(NetConfig.HttpTaskType.HttpTaskType_SyncData));
        Assert.Equal(UserDataManager.Instance.UserId, NativeDataManager.Instance.getUserId());
        Assert.Equal(4, TempNetData.Instance.ReliveLevel);
        // The server sent relivePrice "6,12", and the expected price 6 is the first of the two
        // comma-separated values.
        Assert.Equal(6, TempNetData.Instance.getRelivePriceByIndex());
        Assert.True(UserDataManager.Instance.getArenaUnlock(EArenaType.eLow));
    }

    [Fact]
    public void ASecondStartKeepsTheSavedAccountAndScores()
    {
        GameRun.Boot();
        int id = UserDataManager.Instance.UserId;
        NativeDataManager.Instance.saveOfflineBestScore(120);
        NativeDataManager.Instance.saveOnlineBestScore(80);
        // The restart's check that bgAudioSource is muted relies on this toggle having been saved
        // before the restart.
        SoundManager.Instance.changeMusic();
        Restart();
        PfKit.Until(() => UserDataManager.Instance.UserSynchroizedType == UserSynchroizedType.SynchronizedFinish);
        Assert.Equal(id, UserDataManager.Instance.UserId);
        Assert.False(Sent(NetConfig.HttpTaskType.HttpTaskType_REGISTER));
        Assert.Equal(120, UserDataManager.Instance.OfflineBestScore);
        Assert.Equal(80, UserDataManager.Instance.OnlineBestScore);
        Assert.True(SoundManager.Instance.bgAudioSource.mute);
    }

    [Fact]
    public void AFailedRegisterLeavesTheAccountUnsynced()
    {
        GameRun.Frames(0);
        string url = NetConfig.HttpUrl;
        // Port 1 on the loopback address passes the WWW stub's loopback check, but no server
        // listens there, so the register request fails with an error.
        NetConfig.HttpUrl = "http://127.0.0.1:1";
        try
        {
            GameRun.Boot();
            // A failed register never reaches SynchronizedFinish, so the wait is only for the
            // local sync to stop.
            PfKit.Until(() => !UserDataManager.Instance.localSyncDataIng);
        }
        finally { NetConfig.HttpUrl = url; }
        Assert.Equal(UserSynchroizedType.NoSynchronized, UserDataManager.Instance.UserSynchroizedType);
        // An id of -1 and a false register flag are what a failed register is expected to leave
        // behind.
        Assert.Equal(-1, NativeDataManager.Instance.getUserId());
        Assert.False(NativeDataManager.Instance.getRegisterFlag());
    }
}
