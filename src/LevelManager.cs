/*
 * Holds the local player's level and experience and shows them on an NGUI slider and label.
 * onStart must run before addExp because it sets the level cap of 25 and caches the label's
 * background sprite. addExp spends experience against the per-level thresholds in m_expList and
 * levels up as many times as the total covers. updateExp instead overwrites level and experience
 * with outside values. The bar then animates toward nextExp through a repeating OnSecondFunction
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : Singleton<LevelManager> {

    public UISlider ExpBar;
    public UILabel LabelLevel;

    int currentLevel = 1;
    public int guideCurrentLevel = 1;

	private UISprite labelParent = null;

    /// <summary>
    /// Experience needed to leave each level, keyed by level. addExp reads keys from the current
    /// level upward, so every level below the cap needs an entry.
    /// </summary>
    public Dictionary<int, float> m_expList = new Dictionary<int, float>();
    float currentExp = 0;
    float nextExp = 0;
    int maxLevel = 0;


    public int totalCount = 0;

    public float CurrentExp
    {
        get { return currentExp; }
    }
    public int MaxLevel
    {
        get { return maxLevel; }
    }

    public void onStart()
    {
        maxLevel = 25;
        labelParent = LabelLevel.transform.parent.GetComponent<UISprite>();
    }
    public int getLevel()
    {
        return currentLevel;
    }

    public void addExp(float exp)
    {
        // totalCount grows by ten times the gain, truncated (1.5 adds 15), even at max level, and
        // is copied to the global skill controller.
        totalCount += (int)(exp * 10);
        Singleton<GameValues>.Instance.m_skillController.totalCount = totalCount;
        if (currentLevel >= maxLevel)
        {
            return;
        }
        currentExp += exp;
        // With thresholds 10, 20 and 30 for levels 1 to 3: holding 5 at level 1 and adding 30
        // makes 35, then 25 at level 2, then 5 at level 3, and nextExp becomes 5/30.
        while (currentExp >= m_expList[currentLevel])
        {
            currentExp -= m_expList[currentLevel];
            currentLevel = currentLevel + 1;
            Singleton<GameValues>.Instance.m_skillController.level = currentLevel;
            // On reaching level 10 the label background widens by 10 and the label moves to x =
            // -width/2.
            if (currentLevel == 10)
            {
                labelParent.width = labelParent.width + 10;
                labelParent.MakePixelPerfect();
                LabelLevel.transform.localPosition = new Vector3(-labelParent.width / 2f, 0f, 0f);
            }
            LabelLevel.text = "LV " + currentLevel;
            // At the cap the bar is filled, the level-up still runs, and the method returns before
            // Play.
            if (currentLevel >= maxLevel)
            {
                LabelLevel.text = "MAX";
                ExpBar.value = 1;
                levelup();
                nextExp = 1;
                return;
            }
            levelup();
        }
        nextExp = currentExp / m_expList[currentLevel];
        Play();
    }

    /// <summary>
    /// Sets level and experience directly. A level increase rescales the player and refreshes skill
    /// attributes. The bar shows exp divided by level*10, not a ratio from m_expList.
    /// </summary>
    public void updateExp(int level, float exp)
    {
        if (currentExp == exp && currentLevel == level)
            return;
        int subValue = level - currentLevel;
        if (subValue > 0)
        {
            // Scale grows by 0.05 per level above 1 and is capped at 1.7, e.g. level 9 gives 1.4
            // and level 15 or higher gives 1.7.
            float scale = (level - 1) * 0.05f + 1;
            if (scale > 1.7f)
            {
                scale = 1.7f;
            }
            Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(scale);
            Singleton<GameValues>.Instance.m_skillController.level = level;
            Singleton<GameValues>.Instance.m_skillController.updateBaseAttributes();
			if(!Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().ReliveFlag)
                Singleton<PlayerEffect>.Instance.LevelUp(Singleton<GameValues>.Instance.player.transform);
        }
        currentExp = exp;
        currentLevel = level;
        if (currentLevel >= maxLevel)
        {
            LabelLevel.text = "MAX";
        }
        else
        {
            LabelLevel.text = "LV " + currentLevel;
        }
        ExpBar.value = exp/(level * 10);
    }
    /// <summary>
    /// Play this instance.
    /// </summary>
    public void Play()
    {
        // Each call adds another repeating invoke every 0.05 s. CancelInvoke by name in
        // OnSecondFunction and reset stops all of them at once.
        InvokeRepeating("OnSecondFunction", 0.0f, 0.05f);
    }
    void OnSecondFunction()
    {
        // Below the target the bar climbs 0.01 per tick, snaps to nextExp and stops, e.g. going
        // from 0.2 to 0.25 takes about five ticks.
        if (ExpBar.value < nextExp)
        {
            ExpBar.value += 0.01f;
            if (ExpBar.value >= nextExp)
            {
                ExpBar.value = nextExp;
                CancelInvoke("OnSecondFunction");
            }
        }

        // Above the target, as after a level-up, the bar rises 0.005 per tick until it wraps to 0.
        // The first branch then climbs to the new target.
        if (ExpBar.value > nextExp)
        {
            ExpBar.value += 0.005f;
            if (ExpBar.value >= 1)
            {
                ExpBar.value = 0;
            }
        }
    }

    void levelup()
    {
        // In the fourth guide step, reaching level 10 ends the guide instead of offering a skill.
        // The AI stops, both joysticks are hidden, and the guide-end UI opens if it is not already
        // shown.
        if (Singleton<GuideManager>.Instance.guideStep == eGuideStep.StepFourth && currentLevel >= 10)
        {
            Singleton<AIManager>.Instance.StopAI();
            Singleton<GameValues>.Instance.moveJoy.SetActive(false);
            Singleton<GameValues>.Instance.arrowJoy.SetActive(false);
            Singleton<GuideManager>.Instance.wudi = true;
            if (UIManager.GetUI(UIType.UI_GuideEnd) == null)
            {
                UIManager.PopUI();
                UIManager.CreateUI(UIType.UI_GuideEnd);
            }

            LorvelixUtils.reportNewUserGuide(5, (byte)currentLevel);
        }
        else
        {
            Singleton<SkillManager>.Instance.showSkill();
        }
        // Uses the same scale formula as updateExp, capped at 1.7.
        float scale = (currentLevel - 1) * 0.05f + 1;
        if (scale > 1.7f)
        {
            scale = 1.7f;
        }
        Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().setPlayerScale(scale);
		Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().slowCurrentSpeed();
        Singleton<PlayerEffect>.Instance.LevelUp(Singleton<GameValues>.Instance.player.transform);
		// Adds 1000 HP, which reduceHP clamps at MaxHP.
		if (Singleton<GameValues>.Instance.player.GetComponent<PlayerEvent>().leveluphpmax) {
            Singleton<GameValues>.Instance.player.GetComponent<HPController>().addHP(1000);
		}

    }

    /// <summary>
    /// Also cancels any running bar animation so it cannot move the cleared bar again.
    /// </summary>
    public void reset()
    {
        currentExp = 0;
        currentLevel = 1;
        nextExp = 0;
        LabelLevel.text = "LV " + currentLevel;
        ExpBar.value = 0;
        totalCount = 0;
        CancelInvoke("OnSecondFunction");
    }
}
