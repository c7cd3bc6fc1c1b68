/*
 * Checks gameplay rules, mostly in an offline match started through MatchKit: arrow damage and
 * wall rebounds, shield-first damage, exp carry-over and level-up, skill draws, bot levels per
 * tier, food tiles on the map, the skill tables and an online skill pickup. Most tests call
 * component methods directly, such as OnTriggerEnter, reduceHP and addExp, instead of waiting for
 * physics or play to reach them. The state each test changes is set up at its start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
    /// <summary>
    /// Damage is hit minus defence, clamped to 5..50: 30-10 gives 20, 30-40 gives -10 and is raised
    /// to 5, and 100-0 gives 100 and is cut to 50.
    /// </summary>
    [Theory]
    [InlineData(30f, 10f, 20f)]
    [InlineData(30f, 40f, 5f)]
    [InlineData(100f, 0f, 50f)]
    public void AnArrowHitDealsHitLessDefenceClampedTo5To50(float hit, float defence, float damage)
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        GameObject bot = AIManager.Instance.m_AIList[0];
        PlayerEvent victim = bot.GetComponent<PlayerEvent>();
        // These victim fields are set so that every case starts from the same victim state.
        victim.defence = defence;
        victim.hitted = 1;
        victim.m_decList.Clear();
        bot.GetComponent<SkillController>().level = 1;
        HPController hp = bot.GetComponent<HPController>();
        // With 200 HP, even the largest hit of 50 leaves the bot alive to be measured.
        hp.HP = hp.MaxHP = 200;
        ArrowController ac = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/arrow/arrow"))).GetComponent<ArrowController>();
        ac.setPlayer(GameValues.Instance.player.transform);
        ac.hit = hit;
        // Calls the trigger directly, so no physics step is needed.
        ac.OnTriggerEnter(bot.GetComponent<BoxCollider>());
        Assert.Equal(200 - damage, hp.HP, 3);
    }

    // The rebound skill alone, as the slot machine gives it: one bounce off the first wall, none off the next.
    [Fact]
    public void AnArrowOfTheReboundSkillReboundsOffOneWallAndSticksInTheNext()
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        GameValues.Instance.m_skillController.switchSkillType((int)ESkillType.Special_ReboundWall);
        GameObject wall = new GameObject("wall") { tag = "Wall" };
        wall.AddComponent<BoxCollider>();
        ArrowController ac = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("prefab/arrow/arrow"))).GetComponent<ArrowController>();
        ac.setPlayer(GameValues.Instance.player.transform);
        // A yaw of 30 degrees must come back mirrored as 330 (that is, -30) after the one bounce.
        ac.transform.localRotation = Quaternion.Euler(0, 30, 0);
        ac.OnTriggerEnter(wall.GetComponent<BoxCollider>());
        Assert.Equal(330f, ac.transform.localEulerAngles.y, 3);
        // The second hit leaves the angle at 330 and disables the arrow's collider.
        ac.OnTriggerEnter(wall.GetComponent<BoxCollider>());
        Assert.Equal(330f, ac.transform.localEulerAngles.y, 3);
        Assert.False(ac.GetComponent<BoxCollider>().enabled);
    }

    /// <summary>
    /// The cases imply a max HP of 125. A shield of 10 against 25 damage takes 15 off HP (110). A
    /// shield of 30 absorbs all 25 and keeps 5. A hit of 200 kills at 0 HP. A hit of -50 cannot
    /// raise HP above max.
    /// </summary>
    [Theory]
    [InlineData(10f, 25f, 110f, 0f, false)]
    [InlineData(30f, 25f, 125f, 5f, false)]
    [InlineData(0f, 200f, 0f, 0f, true)]
    [InlineData(0f, -50f, 125f, 0f, false)]
    public void TheShieldTakesDamageFirstAndHpStaysWithinZeroAndMax(float shield, float damage, float hpAfter, float shieldAfter, bool dead)
    {
        GameRun.Boot();
        HPController hp = new GameObject("fighter").AddComponent<HPController>();
        hp.HP = hp.MaxHP;
        hp.currentBlueHP = shield;
        Assert.Equal(dead, hp.reduceHP(damage));
        Assert.Equal(hpAfter, hp.HP);
        Assert.Equal(shieldAfter, hp.currentBlueHP);
    }

    [Fact]
    public void ExpCarriesOverIntoTheNextLevelAndOpensTheSlotMachine()
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        EngineLoop.Step(0.5f);
        GameRun.Frames(1);
        // Hidden first, so the level-up can be seen switching it back on.
        SkillManager.Instance.SkillObject.SetActive(false);
        LevelManager levels = LevelManager.Instance;
        // The exp for levels 1 and 2 reaches level 3 exactly; the extra 3 must carry over as the
        // current exp.
        float need = levels.m_expList[1] + levels.m_expList[2];
        levels.addExp(need + 3);
        Assert.Equal(3, levels.getLevel());
        Assert.Equal(3f, levels.CurrentExp, 3);
        // The total score is ten times all exp gained, truncated to an int.
        Assert.Equal((int)((need + 3) * 10), levels.totalCount);
        Assert.Equal(3, GameValues.Instance.m_skillController.level);
        Assert.True(SkillManager.Instance.SkillObject.activeSelf);
        Assert.Equal(1, SkillManager.Instance.skillCount);
    }

    [Fact]
    public void MonsterDropsAreNeverRerollsAndRareOnesComeFromTheRareTable()
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        SkillController skills = GameValues.Instance.m_skillController;
        // Keeps the first current skill that lies outside the RandomAgain1..5 range.
        int keep = skills.m_currentSkill.First(id => id > (int)ESkillType.Special_RandomAgain5 || id < (int)ESkillType.Special_RandomAgain1);
        skills.m_currentSkill.Clear();
        skills.m_currentSkill.AddRange(new[] { (int)ESkillType.Special_RandomAgain1, keep, (int)ESkillType.Special_RandomAgain2 });
        // With the two rerolls next to it in the list, every one of the 20 draws must return the
        // kept skill.
        for (int i = 0; i < 20; i++) Assert.Equal(keep, skills.getMonsterV1());
        List<int> rare = LoadSkill.getUnusualSkill();
        Assert.Contains(skills.getMonsterV2(), rare);
        Assert.Contains(skills.getRandomV3(), LoadSkill.getBestSkill());
    }

    [Fact]
    public void BotsOfEachTierGetTheirLevelsInTheLowArena()
    {
        MatchKit.Home();
        // Set before the match starts, so it is in place when the bots are made.
        PlayerPrefs.SetInt("KEY_AI_ABTEST", 1);
        MatchKit.StartOffline();
        EngineLoop.Step(0.5f);
        GameRun.Frames(1);
        var levels = new Dictionary<EAIType, (int min, int max)> { [EAIType.Heigh] = (5, 6), [EAIType.Middle] = (2, 3), [EAIType.Common] = (1, 1) };
        foreach (GameObject bot in AIManager.Instance.m_AIList)
        {
            // aiType is a non-public field, so it is read by reflection with MatchKit.Flags.
            var tier = (EAIType)typeof(AIController).GetField("aiType", MatchKit.Flags).GetValue(bot.GetComponent<AIController>());
            int level = bot.GetComponent<SkillController>().level;
            Assert.InRange(level, levels[tier].min, levels[tier].max);
        }
        // The low arena must field one or two bots of the high tier.
        Assert.InRange(AIManager.Instance.m_AIList.Count(b => (EAIType)typeof(AIController).GetField("aiType", MatchKit.Flags).GetValue(b.GetComponent<AIController>()) == EAIType.Heigh), 1, 2);
    }

    [Fact]
    public void AFoodTileTakenFromTheMapIsTheOneFreedAgain()
    {
        GameRun.Boot();
        // Forces map 9 through the private field before readTileMap loads it.
        typeof(MapRandomer).GetField("currentMapId", MatchKit.Flags).SetValue(MapRandomer.Instance, 9);
        TileMapManager.Instance.readTileMap();
        // The grid is indexed [y, x], and a free tile holds 1.
        var tiles = (int[,])typeof(TileMapManager).GetField("tiledata", MatchKit.Flags).GetValue(TileMapManager.Instance);
        Assert.Equal(1, tiles[0, 0]);
        Vector2 tile = new Vector2();
        for (int i = 0; i < 50; i++)
        {
            // randomXY returns a world position and fills tile with its grid cell. removeXY, given
            // that position, must clear the same cell, so a taken tile is never drawn again in the
            // 50 rounds.
            Vector2 pos = TileMapManager.Instance.randomXY(ref tile);
            Assert.Equal(1, tiles[(int)tile.y, (int)tile.x]);
            TileMapManager.Instance.removeXY(pos.x, pos.y);
            Assert.Equal(0, tiles[(int)tile.y, (int)tile.x]);
        }
    }

    [Fact]
    public void TheSkillTablesParseEveryRow()
    {
        GameRun.Boot();
        // The rare table must parse to exactly these ids in this order.
        Assert.Equal(new[] { 20, 22, 26, 72 }, LoadSkill.getUnusualSkill());
        Assert.All(LoadSkill.getBestSkill(), id => Assert.True(SkillManager.Instance.m_SkillList.ContainsKey(id), "best skill " + id));
        Assert.All(LoadSkill.getUnusualSkill(), id => Assert.True(SkillManager.Instance.m_SkillList.ContainsKey(id), "rare skill " + id));
        List<MonsterData> monsters = LoadSkill.getMonstersDictionary();
        Assert.Subset(monsters.Select(m => m.strength).ToHashSet(), new HashSet<int> { 1, 2, 3, 4 });
    }

    [Fact]
    public void ASkillPickupOnlineWithoutFoodSyncIsRecordedAsASkillAndRemoved()
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        GameValues.Instance.OnNet = true;
        // Food sync is off, so the pickup is recorded locally instead of waiting for the server.
        GameValues.Instance.isUpdateNetFood = false;
        GameObject pickup = new GameObject("skill") { tag = "Skill" };
        pickup.AddComponent<BoxCollider>();
        GameObject eat = GameValues.Instance.player.transform.Find("box_eat").gameObject;
        // Reaches the player's eat box the way a collision would, through its OnTriggerEnter.
        eat.SendMessage("OnTriggerEnter", pickup.GetComponent<BoxCollider>());
        GameRun.Frames(1);
        Assert.Equal(5, TempNetData.Instance.eatObjType);
        // A destroyed Unity object compares to false, so this checks that the pickup was removed.
        Assert.False(pickup);
    }
}
