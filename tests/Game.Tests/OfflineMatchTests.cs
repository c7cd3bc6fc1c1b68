/*
 * Starts offline matches on a booted client whose match prefabs are only placeholders.
 * MatchKit.Home boots and runs Scene, which adds to those placeholders the components and children
 * the match code looks up. HomePanel adds an offline button and a name input to the home panel,
 * and StartOffline presses the button. One test then drives the match through the joysticks, the
 * level-up slot machine and reflection on private fields to check that the player moves, learns a
 * skill and shoots. The other checks that random9 fills the ninth slot from a pool that holds only
 * weapons.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The match's prefabs are not in the project: MatchKit builds the least the code looks up on the
// blank placeholders that Resources.Load gives (fresh after each boot).
static class MatchKit
{
    /// <summary>
    /// Private instance fields, read and set by reflection on ArrowController, SlotMachine,
    /// SingleRanking and SkillManager.
    /// </summary>
    public const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;

    // Boots to the home screen with the match prefabs built and the tutorial already done.
    public static void Home(bool firstGame = false)
    {
        GameRun.Boot();
        Scene();
        if (!firstGame) UserDataManager.Instance.setIsFirstGame();
    }

    // The home panel's offline button, as the panel's prefab joins it to OnOfflineButton.
    public static void StartOffline(string nick = "Tester")
    {
        LoginPanelManager panel = HomePanel();
        panel.inputItem.value = nick;
        UICamera.Click(panel.offlineButton.gameObject);
        GameRun.Frames(2);
    }

    /// <summary>
    /// Arrows are matched to a fighter through ArrowController's private parentPlayer field, so one
    /// shooter's arrows are picked out from all those under ArrowObjects.
    /// </summary>
    public static ArrowController[] ArrowsOf(GameObject fighter) => GameValues.Instance.ArrowObjects.GetComponentsInChildren<ArrowController>()
        .Where(a => (Transform)typeof(ArrowController).GetField("parentPlayer", Flags).GetValue(a) == fighter.transform).ToArray();

    public static void Fighters()
    {
        // The player prefab with its child paths; the tag, rigidbody, controllers and colliders
        // are what the match code looks up on it, and box_eat also carries the EatController.
        GameObject p = Parts.Load("player/player0", "yinying/arrow", "jiantou", "rotateDun", "rotateSh", "HP", "name");
        p.tag = "Player";
        p.AddComponent<Rigidbody>();
        p.AddComponent<PlayerEvent>();
        p.AddComponent<ArrowEvent>();
        p.AddComponent<SkillController>();
        p.AddComponent<HPController>();
        p.AddComponent<CheckController>();
        p.AddComponent<BoxCollider>();
        Parts.Child(p, "box_obstacle").AddComponent<BoxCollider>();
        Parts.Child(p, "box_blankground").AddComponent<BoxCollider>();
        GameObject eat = Parts.Child(p, "box_eat");
        eat.AddComponent<BoxCollider>();
        eat.AddComponent<EatController>();
        // Body prefabs for every configured skin, some fixed skin ids and every monster skin;
        // Union drops repeated paths, so each prefab is loaded and given its components once.
        var skins = LoadSkill.getSkinConfigList().Select(s => "player/skin/pp" + s.id).Union(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 10, 13, 19 }.Select(i => "player/skin/pp" + i));
        foreach (string path in skins.Union(LoadSkill.getMonstersDictionary().Select(m => "monster/mm" + m.skinId)))
        {
            BodyController body = Parts.Load(path).AddComponent<BodyController>();
            body.gameObject.AddComponent<Animation>();
            body.HeadMask = Parts.Child(body.gameObject, "HeadMask");
            body.HandMask = Parts.Child(body.gameObject, "HandMask");
            body.EffectMask = Parts.Child(body.gameObject, "EffectMask");
            body.TrailMask = Parts.Child(body.gameObject, "TrailMask");
        }
    }

    public static void Scene()
    {
        Fighters();
        // The player's death destroys GameValues.joyparent, so the sticks can't sit under it.
        GameValues.Instance.moveJoy.transform.SetParent(null, false);
        GameValues.Instance.arrowJoy.transform.SetParent(null, false);
        Parts.Wire<HpSlider>(Parts.Load("prefab/UI/blood")).Texture_Fg.mainTexture = new Texture2D(4, 4);
        // One arrow prefab for each path a skill type maps to, plus the plain arrow; null paths
        // are skipped, and Distinct keeps a prefab shared by several skills from getting a second
        // ArrowController.
        foreach (string arrow in Enum.GetValues<ESkillType>().Select(Utils.getArrowPath).Append("prefab/arrow/arrow").Where(a => a != null).Distinct())
            Parts.Load(arrow, "arrow").AddComponent<ArrowController>().gameObject.AddComponent<BoxCollider>();
        Parts.Wire<TipsController>(Parts.Load("prefab/Tips/tips"));
        GameObject tip = Parts.Load("prefab/Tips/tips1");
        tip.AddComponent<UILabel>();
        tip.AddComponent<Tips1DestroyBehaviour>();
        Parts.Child(tip, "bg").AddComponent<UISprite>();
        GameValues v = GameValues.Instance;
        foreach (GameObject food in new[] { v.ExpObj, v.Exp2Obj, v.HPObj, v.HP2Obj, v.ChestObj })
            food.AddComponent<FoodsController>().gameObject.AddComponent<BoxCollider>();
        Parts.Child(GameValues.Instance.UIRoot, "HpSliderPanel");
        Parts.Child(GameValues.Instance.UIRoot, "Camera").AddComponent<Camera>();
        GameObject map = Parts.Load("prefab/UI/minimap_new", "scale/me", "scale/first", "scale/1", "scale/2", "scale/3", "scale/4", "scale/5");
        map.AddComponent<UISprite>();
        Parts.Child(map, "scale/fogFlag").AddComponent<UISprite>();
        Parts.Child(map, "scale/securityAreaFlag").AddComponent<UISprite>();
        // includeInactive is true because the skill object holding the machine can be inactive;
        // the test checks that it is hidden after a pick.
        SlotMachine slot = SkillManager.Instance.SkillObject.GetComponentInChildren<SlotMachine>(true);
        slot.cellItemPrefab = EngineLoop.MakePrefab(new GameObject("tile"));
        slot.cellItemPrefab.AddComponent<Tile>();
        typeof(SlotMachine).GetField("unknown", Flags).SetValue(slot, Enumerable.Range(1, 3).Select(i => Parts.Child(slot.gameObject, "unknown" + i)).ToList());
        GameObject rank = Parts.Load("UIPanels/BattleRankingList/rank");
        // Six ranking rows, each a label with Label1 and Label2 children, are set into
        // SingleRanking's private m_rankList.
        var rows = Enumerable.Range(0, 6).Select(i => Parts.Child(rank, "row" + i).AddComponent<UILabel>()).ToList();
        rows.ForEach(r => { Parts.Child(r.gameObject, "Label1").AddComponent<UILabel>(); Parts.Child(r.gameObject, "Label2").AddComponent<UILabel>(); });
        typeof(SingleRanking).GetField("m_rankList", Flags).SetValue(rank.AddComponent<SingleRanking>(), rows);
    }

    public static LoginPanelManager HomePanel()
    {
        LoginPanelManager panel = PfKit.Home();
        GameObject panelObj = panel.gameObject;
        panel.offlineButton = Parts.Child(panelObj, "offline").AddComponent<UIButton>();
        // The delegate names OnOfflineButton on this panel, so a click runs the home screen's own
        // handler.
        panel.offlineButton.onClick.Add(new EventDelegate(panel, "OnOfflineButton"));
        panel.inputItem = Parts.Child(panelObj, "input").AddComponent<UIInput>();
        return panel;
    }
}

public class OfflineMatchTests
{
    [Fact]
    public void OfflineButtonStartsAMatchThatThePlayerPlays()
    {
        MatchKit.Home();
        MatchKit.StartOffline("Tester");
        GameValues v = GameValues.Instance;
        Assert.Equal("Tester", v.player.name);
        Assert.True(TempNetData.Instance.isInGame);
        // Eight live bots; destroyed entries fail the ai check, and entries without an
        // AIController are not counted.
        Assert.Equal(8, AIManager.Instance.m_AIList.Count(ai => ai && ai.GetComponent<AIController>()));
        Assert.True(v.ExpObjects.transform.childCount > 0 && v.HPObjects.transform.childCount > 0);
        Assert.Equal(1, v.ObstacleObjects.transform.childCount);

        EasyJoystick.Move("MoveJoy", new Vector2(1, 0));
        // Pushing the move stick right gives the player a positive x velocity at once, with no
        // frame between.
        Assert.True(v.player.GetComponent<Rigidbody>().velocity.x > 0);
        EasyJoystick.Release("MoveJoy");

        // 2.5 s of engine time with frames between brings the first level-up and opens the slot
        // machine.
        EngineLoop.Step(0.5f);
        GameRun.Frames(2);
        EngineLoop.Step(2f);
        GameRun.Frames(2);
        Assert.True(v.canChooseSkill);
        // The machine's pick is random; a stat skill keeps the player's plain arrow for the shot below.
        ((int[])typeof(SkillManager).GetField("skillShow", MatchKit.Flags).GetValue(SkillManager.Instance))[0] = (int)ESkillType.Ability_AddHit1;
        // Pressing the first slot learns the forced skill: exactly one learned skill, and the
        // machine closes.
        UICamera.Click(SkillManager.Instance.skill[0].obj);
        Assert.Single(v.m_skillController.m_learnSkillList);
        Assert.False(SkillManager.Instance.SkillObject.activeSelf);

        // Arrows are counted first; a one-frame push of the aim stick up, then a release and three
        // frames, must add at least one more.
        int arrows = MatchKit.ArrowsOf(v.player).Length;
        EasyJoystick.Move("ArrowJoy", new Vector2(0, 1));
        GameRun.Frames(1);
        EasyJoystick.Release("ArrowJoy");
        GameRun.Frames(3);
        Assert.True(MatchKit.ArrowsOf(v.player).Length > arrows);
    }

    [Fact]
    public void SlotMachineWithOnlyWeaponsLeftStillFillsTheLastSlot()
    {
        // A player whose pool holds only weapons opens the slot machine: the ninth slot shows a
        // weapon instead of the game freezing.
        MatchKit.Home();
        MatchKit.StartOffline();
        SkillController sc = GameValues.Instance.m_skillController;
        int[] weapons = new[] { ESkillType.Change_FireBall, ESkillType.Change_Sickle, ESkillType.Change_Shuriken, ESkillType.Change_Wave,
            ESkillType.Change_Dumbbell, ESkillType.Change_BombCircle, ESkillType.Change_BombCross, ESkillType.Change_RotateBall,
            ESkillType.Change_LaserCannon, ESkillType.Change_BigArrow, ESkillType.Change_Track, ESkillType.Change_Sputter }
            .Select(t => (int)t).Where(SkillManager.Instance.m_SkillList.ContainsKey).ToArray();
        Assert.True(weapons.Length > 9);
        sc.m_currentSkill = weapons.ToList();
        // random9 runs on a worker thread with a 5 s limit, so a loop that never ends fails the
        // test instead of hanging the run.
        Assert.True(System.Threading.Tasks.Task.Run(sc.random9).Wait(5000));
        // Index 8 is the ninth slot, which must hold one of the weapons.
        Assert.Contains(sc.m_ran9[8], weapons);
    }
}
