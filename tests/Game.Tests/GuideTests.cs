/*
 * Plays a first offline game through the tutorial. Eating the food placed under the guide UI moves
 * the guide from its first step to its second and brings in a dummy with a GuideController as the
 * newest AI. The player then shoots that dummy with an arrow, and the move joystick is shown.
 * Touching the portal ends the first game, reaches the third step and moves the player under the
 * game UI.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GuideTests
{
    [Fact]
    public void TheFirstGameIsTheTutorialFromEatingToThePortal()
    {
        MatchKit.Home(firstGame: true);
        foreach (string path in new[] { "prefab/Guide/label1", "prefab/Guide/label2", "prefab/Guide/guide1", "prefab/Guide/guide2" })
            Parts.Load(path, "gou").AddComponent<TextMesh>();
        GameValues v = GameValues.Instance;
        v.guideTransfer.AddComponent<GuideTransfer>();
        MatchKit.StartOffline("Newbie");
        Assert.Equal(eGuideStep.StepFirst, GuideManager.Instance.guideStep);
        Assert.Same(v.GuideUI.transform, v.player.transform.parent);

        GameObject exp = v.GuideUI.GetComponentsInChildren<FoodsController>().Single().gameObject;
        // The food gets this tag before the eat box's trigger is sent it.
        exp.tag = "Exp";
        v.player.transform.Find("box_eat").SendMessage("OnTriggerEnter", exp.GetComponent<BoxCollider>());
        Assert.Equal(eGuideStep.StepSecond, GuideManager.Instance.guideStep);
        // A second of engine time and a frame let the dummy appear at the end of the AI list.
        EngineLoop.Step(1f);
        GameRun.Frames(1);
        GameObject dummy = AIManager.Instance.m_AIList.Last();
        Assert.NotNull(dummy.GetComponent<GuideController>());

        // Pushing then releasing the arrow joystick fires; two frames later the arrow exists to
        // hit the dummy directly.
        EasyJoystick.Move("ArrowJoy", new Vector2(1, 0));
        GameRun.Frames(1);
        EasyJoystick.Release("ArrowJoy");
        GameRun.Frames(2);
        ArrowController arrow = MatchKit.ArrowsOf(v.player).First();
        arrow.OnTriggerEnter(dummy.GetComponent<BoxCollider>());
        Assert.True(v.moveJoy.activeSelf);

        v.guideTransfer.SendMessage("OnTriggerEnter", v.player.GetComponent<BoxCollider>());
        // Two seconds and two frames pass before the game-phase state is checked.
        EngineLoop.Step(2f);
        GameRun.Frames(2);
        Assert.False(UserDataManager.Instance.getIsFirstGame());
        Assert.Equal(eGuideStep.StepThird, GuideManager.Instance.guideStep);
        Assert.True(TempNetData.Instance.isInGame);
        Assert.NotNull(v.player);
        Assert.Same(v.GameUI.transform, v.player.transform.parent);
    }
}
