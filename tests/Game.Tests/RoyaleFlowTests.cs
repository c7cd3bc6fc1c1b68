using System;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

// The battle royale's prefabs (not in the project) with the scripts and children the code looks up:
// the escape manager, the gas tips, the kill board and its rows, the gas circle, the minimap, the
// result panel.
static class RoyaleKit
{
    static GameObject Load(string path, bool typed = false) { return typed ? Resources.Load<GameObject>(path) : (GameObject)Resources.Load(path); }

    public static void Prefabs()
    {
        // On the match's own prefabs (MatchKit), the minimap's gas flag tweens.
        GameObject fog = Parts.Child(Parts.Load("prefab/UI/minimap_new"), "scale/fogFlag");
        if (fog.GetComponent<TweenScale>() != null) return;
        fog.AddComponent<TweenScale>();
        Load("prefab/Escape/EscapeManager").AddComponent<Escape>();
        GameObject tips = Load("prefab/Escape/EscapeTips");
        tips.AddComponent<UILabel>();
        tips.AddComponent<TweenColor>();
        tips.AddComponent<EscapeTipsController>();
        Load("prefab/Escape/killBoard").AddComponent<KillBoardControl>();
        GameObject row = Load("prefab/Escape/killBoardInfo", true);
        foreach (string c in new[] { "jian", "kulou" }) Parts.Child(row, c).AddComponent<UISprite>();
        foreach (string c in new[] { "Label1", "Label2" }) Parts.Child(row, c).AddComponent<UILabel>();
        GameObject circle = Load("Effect/danger");
        foreach (string c in new[] { "smoke", "kulou" }) Parts.Child(circle, c).AddComponent<ParticleSystem>();
        Parts.Child(circle, "sphere").AddComponent<SphereCollider>();
        circle.AddComponent<CircleController>();
        Parts.Wire<UIBattleRoyaleOverPanel>(Load("UIPanels/BattleRoyaleOverPanel"));
    }

    // In a royale match with the hero made: the minimap shown and the gas started, as onCreateHeros does.
    public static void Match(bool open = true)
    {
        ResultKit.Boot();
        Online.Prefabs();
        MatchKit.Scene();
        Prefabs();
        if (!open) return;
        Online.OpenSocket(EModeType.eBattleRoyale);
        EscapeConfig.toxicSmogInfos = NetClassData.getToxicSmogInfos(JsonMapper.ToObject(
            "{\"toxicSmog\":[{\"type\":0,\"st\":0,\"wt\":45,\"radius\":90},{\"type\":1,\"st\":45,\"wt\":15,\"radius\":50},{\"type\":0,\"st\":60,\"wt\":40,\"radius\":50},{\"type\":1,\"st\":100,\"wt\":10,\"radius\":35}]}"));
        MiniMapManager.Instance.ShowMap();
        NGUITools.AddChild(GameValues.Instance.UIRoot, Resources.Load("prefab/Escape/EscapeManager") as GameObject);
        GameLogic.Escape.StartFog();
    }
}

public class RoyaleFlowTests : IDisposable
{
    public void Dispose() { Online.Close(); }

    [Fact]
    public void TheFrameMovesTheGasCircleAndFillsTheKillBoard()
    {
        RoyaleKit.Match();
        Frame.Head().Hero(1, "Me", 0, 0, 100, 2, true).Mark('U', '#').Bytes(1).I16(1200).I16(-500).I16(4500)
            .Bytes(0x11, 0x12, 2).I64(3).Name("Bob").Bytes(1).I64(4).Name("Eve").I64(1).Name("Me").Bytes(5).Bytes(0, 0).Send();
        // NetManager.onUpdate runs this each frame of the match.
        BattleManager.Instance.onEnemysMove();
        Transform circle = GameLogic.Escape.circleController.transform;
        Assert.Equal((12f, 4f, -5f), (circle.localPosition.x, circle.localPosition.y, circle.localPosition.z));
        Assert.Equal(45f, circle.Find("sphere").GetComponent<SphereCollider>().radius);
        Assert.Equal(0.5f, MiniMapManager.Instance.fogFlag.transform.localScale.x, 3);
        GameRun.Frames(2);
        UILabel[] rows = GameLogic.Escape.killBoradController.GetComponentsInChildren<UILabel>();
        Assert.Equal(new[] { "Eve", "Bob", LanguageManager.Instance.getLanguageByTID("broadcast_kill_poison"), "Me" }, rows.Select(l => l.text));
        Transform[] info = GameLogic.Escape.killBoradController.transform.Cast<Transform>().ToArray();
        Assert.Equal((true, false, false, true), (info[0].Find("jian").gameObject.activeSelf, info[0].Find("kulou").gameObject.activeSelf,
            info[1].Find("jian").gameObject.activeSelf, info[1].Find("kulou").gameObject.activeSelf));
    }

    // The tips count down the calm stage, warn while the gas spreads, and say it has spread at the end.
    [Theory]
    [InlineData(20, "broadcast_gas_spread_1", 25)]
    [InlineData(50, "broadcast_gas_spread_2", -1)]
    [InlineData(400, "broadcast_gas_spread_3", -1)]
    public void GasTipsFollowTheStageOfTheCircle(int seconds, string text, int countdown)
    {
        RoyaleKit.Match();
        TempNetData.Instance.serverTime = 1000000;
        TempNetData.Instance.BattleRoyaleStartTime = 1000000 - seconds * 1000;
        EngineLoop.Step(0.6f);
        string expected = LanguageManager.Instance.getLanguageByTID(text);
        if (countdown >= 0) expected = string.Format(expected, countdown);
        Assert.Equal(expected, GameLogic.Escape.escapeTipsController.GetComponent<UILabel>().text);
    }
}
