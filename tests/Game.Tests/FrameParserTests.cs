/*
 * Builds battle frames byte by byte with the chained Frame builder and checks what
 * NetByteClassData.getHerosListNew reads from them. Frames then go through NetManager and the
 * engine loop to check enemy movement and the error-code path home. The last test checks
 * TimeHelper's list of ad times and its epoch formatting. Each test runs on a fresh instance, and
 * xUnit calls Dispose after it, so Online.Close always resets the socket state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

// Builds battle socket frames as the server sends them: little-endian numbers, NUL-ended names.
public class Frame
{
    /// <summary>
    /// Bytes pile up in append order; every builder method returns this, so one expression can lay
    /// out a whole frame.
    /// </summary>
    readonly List<byte> b = new List<byte>();
    public Frame Bytes(params byte[] x) { b.AddRange(x); return this; }
    public Frame Mark(char a, char c) { return Bytes((byte)a, (byte)c); }
    /// <summary>
    /// The int is cast to short first, so only values from -32768 to 32767 keep their value; 1234
    /// and -250 fit.
    /// </summary>
    public Frame I16(int v) { return Bytes(BitConverter.GetBytes((short)v)); }
    public Frame I32(int v) { return Bytes(BitConverter.GetBytes(v)); }
    public Frame I64(long v) { return Bytes(BitConverter.GetBytes(v)); }
    public Frame F32(float v) { return Bytes(BitConverter.GetBytes(v)); }
    /// <summary>
    /// Writes the UTF-8 bytes and then one 0 byte, so "Ann" takes four bytes.
    /// </summary>
    public Frame Name(string s) { Bytes(Encoding.UTF8.GetBytes(s)); return Bytes(0); }
    public byte[] ToArray() { return b.ToArray(); }

    // "Da", code, server time, upload time.
    public static Frame Head(byte code = 0) { return new Frame().Mark('D', 'a').Bytes(code).I64(5000).I64(4000); }

    // One hero entity; the royale modes add the type byte and the revive flag.
    public Frame Hero(long eid, string nick, int x, int y, float hp, byte skin, bool royale)
    {
        // The third byte is the entity kind; 0 is read as a hero, and the object test below writes
        // 1 there.
        Bytes(0x45, 0x6e, 0).I64(eid);
        if (royale) Bytes(1);
        // Level 3, user id 77 and the skin byte at the end are the values that
        // HeroFrameReadsEachField reads back.
        I16(x).I16(y).F32(hp).F32(0).I32(77).Name(nick).Bytes(3).I32(40).I16(100).Bytes(1).I64(9).I16(2).I16(1).Bytes(skin);
        if (royale) Bytes(1);
        // Writes a buff block with a count of 1, whose first entry carries skill id 12.
        return Mark('b', 'u').Bytes(1).I16(12).I64(8000);
    }

    // Hands the frame to the server stand-in's battle side, which sends it to the clients of the player's room.
    public void Hand() { GameServer.Battle.Hand(TempNetData.Instance.roomId, ToArray()); }

    // Feeds the frame to NetManager as the network library hands received data on.
    public void Send()
    {
        byte[] a = ToArray();
        ((SocketListener)NetManager.Instance).onSocketRecieveData("socket", a, a.Length, 4200);
    }
}

public class FrameParserTests : IDisposable
{
    public void Dispose() { Online.Close(); }

    [Theory]
    [InlineData(EModeType.eOneUnlimited, false)]
    [InlineData(EModeType.eBattleRoyale, true)]
    public void HeroFrameReadsEachField(EModeType mode, bool royale)
    {
        // Must come before the parse, because the mode decides whether the type byte and the
        // revive flag are read.
        GameLogic.ModeManager.setModeType(mode);
        byte[] a = Frame.Head().Hero(7, "Ann", 1234, -250, 55.5f, 0, royale).Mark('s', 'l').ToArray();
        int end = 0;
        HerosList list = NetByteClassData.getHerosListNew(a, a.Length, ref end);
        SocketHeroData h = list.heros[7];
        Assert.Equal(0, list.codeData.code);
        Assert.Equal(4000, list.upTimestamp);
        // Coordinates travel as hundredths of a unit: 1234 becomes 12.34 and -250 becomes -2.5.
        Assert.Equal((12.34f, -2.5f, 55.5f, 77, "Ann", 3, 1), (h.point.x, h.point.y, h.hp, h.userId, h.nickName, h.level, h.skinId));
        Assert.Equal(royale ? 1 : 0, h.type);
        Assert.Equal(royale, h.bReliveFlag);
        Assert.Equal(12, h.buffs[0].skillId);
        // The trailing 's','l' mark is left unread, so end points two bytes before the array's
        // end.
        Assert.Equal(a.Length - 2, end);
    }

    [Fact]
    public void KillBroadcastNamesCarryNoPadding()
    {
        GameLogic.ModeManager.setModeType(EModeType.eBattleRoyale);
        // A count of 2 kills follows the marker. The first kill (eid 3 "Bob", type 1) carries the
        // attacker eid 4 "Eve". The type-5 kill of "Cy" has no attacker fields, and two zero bytes
        // end the frame.
        byte[] a = Frame.Head().Bytes(0x11, 0x12, 2).I64(3).Name("Bob").Bytes(1).I64(4).Name("Eve").I64(5).Name("Cy").Bytes(5).Bytes(0, 0).ToArray();
        int end = 0;
        List<KillBroadCast> kills = NetByteClassData.getHerosListNew(a, a.Length, ref end).killBroadCasts;
        Assert.Equal(("Bob", 1, 4L, "Eve"), (kills[0].nameDeath, kills[0].type, kills[0].eidAtt, kills[0].nameAtt));
        Assert.Equal(("Cy", 5), (kills[1].nameDeath, kills[1].type));
    }

    [Fact]
    public void AnObjectEntityWithoutFoodSyncDoesNotHideTheHeroAfterIt()
    {
        GameLogic.ModeManager.setModeType(EModeType.eOneUnlimited);
        GameValues.Instance.isUpdateNetFood = false;
        // The object entity (kind 1) must be skipped whole while food sync is off, or the hero
        // after it would be read from the wrong offset.
        byte[] a = Frame.Head().Bytes(0x45, 0x6e, 1).I16(4).Bytes(1).I16(300).I16(-200).Hero(7, "Ann", 0, 0, 50, 1, false).Mark('s', 'l').ToArray();
        int end = 0;
        HerosList list = NetByteClassData.getHerosListNew(a, a.Length, ref end);
        Assert.Equal("Ann", list.heros[7].nickName);
        Assert.Empty(list.objs);
    }

    // A hero's frames queue points 0.1 and 1.1 units on; at the base speed (1/6 unit a frame) it
    // reaches the first mid-frame and goes on toward the second only by what is left of that frame.
    [Fact]
    public void AnEnemyPastAWaypointGoesOnOnlyByTheFramesLeftover()
    {
        MatchKit.Home();
        Online.OpenSocket(EModeType.eOneUnlimited);
        TempNetData.Instance.gameState = GameState.E_Game_In_Game;
        // This first frame makes the enemy, and two frames let the loop build it before its
        // EnemyMove is fetched.
        Frame.Head().Hero(2, "Bo", 0, 0, 100, 1, false).Bytes(0, 0).Send();
        GameRun.Frames(2);
        EnemyMove bo = EnemyManager.Instance.enemyDic[2];
        foreach (int x in new[] { 0, 10, 110 }) Frame.Head().Hero(2, "Bo", x, 0, 100, 1, false).Bytes(0, 0).Send();
        Online.FramesUntil(() => bo.transform.position.x > 0, 3);
        // The check uses four decimal places, so a step of the full 0.1 or beyond it fails.
        Assert.Equal(1 / 6f, bo.transform.position.x, 4);
    }

    [Fact]
    public void AnErrorCodeFrameSendsThePlayerHome()
    {
        GameRun.Boot();
        Online.OpenSocket(EModeType.eOneUnlimited);
        // A frame holding only the mark, shorter than a head, must leave the match running.
        new Frame().Mark('D', 'a').Send();
        Assert.True(TempNetData.Instance.isInGame);
        // Code 9 is a non-zero code: nothing may be cached, and after two frames the start screen
        // is on top.
        Frame.Head(9).Send();
        Assert.Empty(Online.Cached());
        GameRun.Frames(2);
        Assert.Equal(UIType.UI_Start, UIManager.GetStackTopUIType());
        Assert.False(TempNetData.Instance.isInGame);
    }

    [Fact]
    public void TimeHelperKeepsTheLastSixAdTimes()
    {
        GameRun.Boot();
        // With nothing saved, the result is just the new time.
        Assert.Equal("7", TimeHelper.getVedioTime("7"));
        NativeDataManager.Instance.saveSixVedioUtctime("1#2#3#4#5#6");
        // Times are kept '#'-joined; with six saved, the oldest ("1") drops so only six remain.
        Assert.Equal("2#3#4#5#6#7", TimeHelper.getVedioTime("7"));
        NativeDataManager.Instance.saveSixVedioUtctime("1#2");
        Assert.Equal("1#2#7", TimeHelper.getVedioTime("7"));
        // GetTime reads the string as seconds since the Unix epoch and formats it in local time.
        Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 10, DateTimeKind.Utc).ToLocalTime().ToString("yyyy-MM-dd HH:mm"), TimeHelper.GetTime("10"));
    }
}
