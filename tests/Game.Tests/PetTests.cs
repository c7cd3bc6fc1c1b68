using System.Linq;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

// Pets: a pet skill picked on the slot machine makes its pet (PlayerEvent.createBaby), which follows its owner and
// shoots at the nearest fighter in range; online, BabyManager makes the pets the server lists and syncs them.
public class PetTests
{
    static GameValues V => GameValues.Instance;

    // An offline match where the player picks the given skill on the level-up slot machine.
    static void LearnOnTheSlotMachine(ESkillType skill)
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        EngineLoop.Step(0.5f);
        GameRun.Frames(2);
        EngineLoop.Step(2f);
        GameRun.Frames(2);
        Assert.True(V.canChooseSkill);
        ((int[])typeof(SkillManager).GetField("skillShow", MatchKit.Flags).GetValue(SkillManager.Instance))[0] = (int)skill;
        UICamera.Click(SkillManager.Instance.skill[0].obj);
    }

    // Keeps every bot but one far off, that one a few units from the pet.
    static GameObject OneBotNear(Vector3 at)
    {
        GameObject[] bots = AIManager.Instance.m_AIList.Where(ai => ai).ToArray();
        foreach (GameObject bot in bots) bot.transform.position = new Vector3(500, 0, 500);
        bots[0].transform.position = at;
        return bots[0];
    }

    static ArrowController[] PetShots(ESkillType arrow) => MatchKit.ArrowsOf(V.player).Where(a => a.arrowType == arrow).ToArray();

    [Theory]
    [InlineData(ESkillType.Pet_TrackBaby, typeof(BabyTrack), ESkillType.Change_Track, 1)]
    [InlineData(ESkillType.Pet_ObliqueBaby, typeof(BabyOblique), ESkillType.Normal, 4)]
    [InlineData(ESkillType.Pet_BombCircle, typeof(BabyBombCircle), ESkillType.Change_BombCircle, 1)]
    public void PickedPetFollowsItsOwnerAndShootsAFighterInRange(ESkillType skill, System.Type pet, ESkillType arrow, int perShot)
    {
        LearnOnTheSlotMachine(skill);
        // Bots may learn the same pet: take the player's own.
        FieldInfo owner0 = typeof(BabyBase).GetField("parentPlayer", BindingFlags.Instance | BindingFlags.NonPublic);
        BabyBase baby = V.BabyObjects.GetComponentsInChildren<BabyBase>().FirstOrDefault(b => b.GetType() == pet && (Transform)owner0.GetValue(b) == V.player.transform);
        Assert.NotNull(baby);
        Assert.Contains(skill, V.m_skillController.m_learnSkillList);

        // The owner runs off (no bot near to knock him about): the pet closes in on him.
        OneBotNear(new Vector3(500, 0, 500));
        Vector3 owner = V.player.transform.position;
        baby.transform.position = owner + new Vector3(6, 0, 0);
        float before = Vector3.Distance(baby.transform.position, owner);
        for (int i = 0; i < 10; i++) EngineLoop.Step(0.1f);
        Assert.True(Vector3.Distance(baby.transform.position, V.player.transform.position) < before);

        // A bot three units off is shot at within a few seconds; none out of range is.
        baby.transform.position = V.player.transform.position;
        Vector3 near = baby.transform.position + new Vector3(3, 0, 0);
        GameObject bot = OneBotNear(near);
        // The bot is held there, as it would wander off on its own.
        for (int i = 0; i < 40 && PetShots(arrow).Length == 0; i++) { bot.transform.position = near; EngineLoop.Step(0.1f); }
        Assert.Equal(perShot, PetShots(arrow).Length);
    }

    [Fact]
    public void PetShootsNothingWithNoFighterInRange()
    {
        LearnOnTheSlotMachine(ESkillType.Pet_TrackBaby);
        BabyTrack baby = V.BabyObjects.GetComponentInChildren<BabyTrack>();
        OneBotNear(new Vector3(500, 0, 500));
        for (int i = 0; i < 40; i++) EngineLoop.Step(0.1f);
        Assert.Empty(PetShots(ESkillType.Change_Track));
    }

    // Online: the pets the server lists are made once each next to their owner (skipped while the owner is unknown);
    // the player's own ones go back in the frames; a replayed shot is fired once.
    [Fact]
    public void ServerListedPetsAreMadeOnceAndTheirShotsReplayOnce()
    {
        MatchKit.Home();
        MatchKit.StartOffline();
        V.OnNet = true;
        TempNetData.Instance.entityId = 1;
        BabyManager babies = BabyManager.Instance;
        try
        {
            babies.checkBaby(50, (int)ESkillType.Pet_TrackBaby, 99, 2, 3);
            Assert.Null(V.BabyObjects.GetComponentInChildren<BabyTrack>());
            Assert.Null(babies.getMyBabiesJsonData());

            babies.checkBaby(50, (int)ESkillType.Pet_TrackBaby, 1, 2, 3);
            babies.checkBaby(50, (int)ESkillType.Pet_TrackBaby, 1, 2, 3);
            BabyTrack pet = Assert.Single(V.BabyObjects.GetComponentsInChildren<BabyTrack>());
            Assert.Equal(new Vector3(2, 1, 3), pet.transform.position);
            EngineLoop.Step(0.02f);
            JsonData mine = babies.getMyBabiesJsonData();
            Assert.Equal(1, mine.Count);
            Assert.Equal(50L, (long)mine[0]["entityId"]);
            Assert.Equal((int)(pet.transform.position.x * 100), (int)mine[0]["x"]);

            int shots = PetShots(ESkillType.Change_Track).Length;
            babies.updateBaby(Utils.getBabyId(50, 1), 4, 5, 1, 0, 777, 0);
            Assert.Equal(new Vector3(4, 1, 5), pet.transform.position);
            babies.updateBaby(Utils.getBabyId(50, 1), 4, 5, 1, 0, 777, 0);
            Assert.Equal(shots + 1, PetShots(ESkillType.Change_Track).Length);

            // A pet whose owner is gone leaves the manager, and the server's next listing makes it anew.
            Object.Destroy(pet.gameObject);
            GameRun.Frames(1);
            babies.checkBaby(50, (int)ESkillType.Pet_TrackBaby, 1, 2, 3);
            Assert.Single(V.BabyObjects.GetComponentsInChildren<BabyTrack>());
        }
        finally
        {
            V.OnNet = false;
            babies.clear();
        }
    }
}
