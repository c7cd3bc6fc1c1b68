using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ArenaTests
{
    // The home screen's arena part: the arrows wired to their handlers as the prefab wires them, the lock and
    // unlock marks and the name label; its own Start needs the whole home prefab, so it stays disabled.
    static LoginPanelManager Home()
    {
        GameObject home = Parts.Build(new GameObject("home"), "buttonLeft:UIButton", "buttonRight:UIButton", "label_arenaname:UILabel", "unlockobj",
            "lockobj/lock_con:UILabel", "nextArenaUnlockSkillLabel:UILabel", "rightAction");
        LoginPanelManager panel = home.AddComponent<LoginPanelManager>();
        panel.enabled = false;
        foreach (string f in new[] { "buttonLeft", "buttonRight", "label_arenaname", "nextArenaUnlockSkillLabel" })
            typeof(LoginPanelManager).GetField(f).SetValue(panel, home.transform.Find(f).GetComponent(typeof(LoginPanelManager).GetField(f).FieldType));
        panel.unlockobj = home.transform.Find("unlockobj").gameObject;
        panel.lockobj = home.transform.Find("lockobj").gameObject;
        BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(LoginPanelManager).GetField("rightAction", own).SetValue(panel, home.transform.Find("rightAction").gameObject);
        typeof(LoginPanelManager).GetField("lock_con", own).SetValue(panel, home.transform.Find("lockobj/lock_con").GetComponent<UILabel>());
        panel.buttonLeft.onClick.Add(new EventDelegate(panel, "OnButtonLeft"));
        panel.buttonRight.onClick.Add(new EventDelegate(panel, "OnButtonRight"));
        return panel;
    }

    [Fact]
    public void TheArrowsBrowseTheArenasAndShowTheirLocks()
    {
        GameRun.Boot();
        LoginPanelManager home = Home();

        UICamera.Click(home.buttonRight.gameObject);

        Assert.Equal(EArenaType.eHeigh, AgeManager.Instance.arenaType);
        Assert.Equal(EArenaType.eHeigh, UserDataManager.Instance.getArenaType());
        Assert.Equal("CSV/arena_heigh/skillweight", AgeManager.Instance.getSkillWeightPath());
        Assert.True(home.lockobj.activeSelf);
        Assert.EndsWith("/" + GameConfigs.ArenaHeighScore + "[-]", home.lockobj.transform.Find("lock_con").GetComponent<UILabel>().text);

        UserDataManager.Instance.setArenaUnlock(EArenaType.eHeigh);
        UICamera.Click(home.buttonLeft.gameObject);
        UICamera.Click(home.buttonRight.gameObject);
        Assert.True(home.unlockobj.activeSelf);
        Assert.False(home.lockobj.activeSelf);

        UICamera.Click(home.buttonLeft.gameObject);
        Assert.Equal(EArenaType.eLow, AgeManager.Instance.arenaType);
        Assert.False(home.buttonLeft.gameObject.activeSelf);
    }

    // The high arena opens at the low arena's best online or offline score of ArenaHeighScore; the hot one at 200 kills
    // in the high arena, the dark one at 300 in the hot arena.
    [Theory]
    [InlineData(EArenaType.eHeigh, "maxonlineScore", 2499, false)]
    [InlineData(EArenaType.eHeigh, "maxofflineScore", 2500, true)]
    [InlineData(EArenaType.eHot, "killonline", 199, false)]
    [InlineData(EArenaType.eHot, "killonline", 200, true)]
    [InlineData(EArenaType.eDark, "killoffline", 300, true)]
    public void AnArenaUnlocksAtItsCondition(EArenaType arena, string stat, int value, bool unlocked)
    {
        GameRun.Boot();
        object slot = UserDataManager.Instance.arenaData.arenaList[(int)arena - 1];
        slot.GetType().GetField(stat).SetValue(slot, Convert.ChangeType(value, slot.GetType().GetField(stat).FieldType));

        Assert.Equal(unlocked, ConditionManager.Instance.checkUnlockTheArena(arena));
    }
}
