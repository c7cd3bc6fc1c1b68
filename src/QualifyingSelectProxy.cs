/*
 * Builds, at construction, the list of hero skin configs the user has unlocked: it takes every
 * config from ConditionManager and keeps those UserDataManager reports unlocked by config id, in
 * config order. Nothing in this class rebuilds the list afterwards.
 */
using System.Collections.Generic;

public class QualifyingSelectProxy
{
    public List<SkinItemConfig> UnLockHeroList { get; private set; }

    private List<SkinItemConfig> staticHeroList = new List<SkinItemConfig>();

    public QualifyingSelectProxy()
    {
        staticHeroList = ConditionManager.Instance.getSkinConfigItem();
        UnLockHeroList = new List<SkinItemConfig>();
        RefeshUnLockHero();
    }

    private void RefeshUnLockHero()
    {
        UnLockHeroList.Clear();
        for (int i = 0; i < staticHeroList.Count; i++)
        {
            SkinItemConfig heroInfo = staticHeroList[i];
            if (UserDataManager.Instance.getIsUnlockSkinId(heroInfo.id) == true)
            {
                UnLockHeroList.Add(heroInfo);
            }
        }
    }
}
