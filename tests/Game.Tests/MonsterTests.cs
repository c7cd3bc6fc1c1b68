using System.Linq;
using UnityEngine;
using Xunit;

public class MonsterTests
{
    // An offline match on a map with eight monster spawn points; the skill drop's prefab holds the
    // script and the plane it draws the icon on.
    static GameObject MatchWithSpawnPoints(int count = 8)
    {
        MatchKit.Home();
        GameObject drop = Parts.Load("prefab/monsterSkill");
        drop.AddComponent<MonsterSkillController>();
        Parts.Child(drop, "skillplane").AddComponent<MeshRenderer>();
        GameObject points = new GameObject("monsters") { tag = "Monster" };
        for (int i = 1; i <= count; i++) Parts.Child(points, i.ToString());
        MatchKit.StartOffline();
        return points;
    }

    static bool Kill(GameObject monster)
    {
        ArrowController ac = ((GameObject)Object.Instantiate(Resources.Load("prefab/arrow/arrow"))).GetComponent<ArrowController>();
        ac.setPlayer(GameValues.Instance.player.transform);
        ac.hit = 100;
        ac.OnTriggerEnter(monster.GetComponent<BoxCollider>());
        return monster.GetComponent<PlayerEvent>().getIsDead();
    }

    // Two monsters each of strength 1 and 2, one each of 3 and 4 (exp 10, 20, 30, 40 in the table),
    // each on its own spawn point. The player's kill gives exp, drops a skill where the monster fell,
    // and 2 s later one of the same kind takes a free spawn point.
    [Fact]
    public void AKilledMonsterGivesExpDropsASkillAndRespawns()
    {
        GameObject points = MatchWithSpawnPoints();
        var monsters = MonsterManager.Instance.getMonsterObjects().ToList();
        Assert.Equal(new[] { 10, 10, 20, 20, 30, 40 }, monsters.Select(m => m.GetComponent<MonsterController>().getExp()).OrderBy(e => e));
        Assert.Equal(6, monsters.Select(m => m.transform.parent).Distinct().Count(p => p.parent == points.transform));

        GameObject weak = monsters.First(m => m.GetComponent<MonsterController>().getExp() == 10);
        MonsterController mc = weak.GetComponent<MonsterController>();
        typeof(MonsterController).GetField("normalPoint", MatchKit.Flags).SetValue(mc, 1f);
        int score = LevelManager.Instance.totalCount;
        Assert.True(Kill(weak));
        Vector3 fell = weak.transform.position;

        // 10 exp a victim level for any kill, the monster's 10, and half of it again: 25 exp, 250 points.
        Assert.Equal(score + 250, LevelManager.Instance.totalCount);
        MonsterSkillController drop = GameValues.Instance.BabyObjects.GetComponentsInChildren<MonsterSkillController>().Single();
        Assert.True(SkillManager.Instance.m_SkillList.ContainsKey(drop.getSkillID()));
        Assert.Equal(new Vector3(fell.x, 0, fell.z), drop.transform.position);
        Assert.DoesNotContain(weak, MonsterManager.Instance.getMonsterObjects());

        for (int i = 0; i < 5; i++) EngineLoop.Step(0.6f);
        GameRun.Frames(1);
        Assert.False(weak);
        monsters = MonsterManager.Instance.getMonsterObjects().ToList();
        Assert.Equal(6, monsters.Count);
        Assert.Equal(6, monsters.Select(m => m.transform.parent).Distinct().Count());
        Assert.Equal(mc.getMosterType(), monsters.Last().GetComponent<MonsterController>().getMosterType());
    }

    // A map with one spawn point gets no monsters; with fewer points than the six monsters, each
    // point takes one and the rest are not made.
    [Theory]
    [InlineData(1, 0)]
    [InlineData(3, 3)]
    public void MonstersNeedTwoSpawnPointsAndOneFreePointEach(int points, int monsters)
    {
        MatchWithSpawnPoints(points);
        Assert.Equal(monsters, MonsterManager.Instance.getMonsterObjects().Count);
        Assert.Equal(monsters, MonsterManager.Instance.getMonsterObjects().Select(m => m.transform.parent).Distinct().Count());
    }
}
