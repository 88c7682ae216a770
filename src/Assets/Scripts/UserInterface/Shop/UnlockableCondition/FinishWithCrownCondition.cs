/*
 * Passes once save data records the configured hero, looked up by index, finishing with a crown.
 * The failure text inserts the hero's name.
 */
using UnityEngine;
using UnityEngine.Localization;

public class FinishWithCrownCondition : UnlockableCondition
{
    [SerializeField] private HeroInfo _heroInfo;

    public override LocalizedString GetFailConditionString()
    {
        LocalizedString localizedString = new LocalizedString("Unlockables", "CONDITION_FINISH_WITH_CROWN");
        localizedString.AddOrSetParameter("hero", _heroInfo.Name);
        return localizedString;
    }

    public override bool IsRespected()
    {
        return SavedInfo.Instance.IsHeroFinishWithCrown(_heroInfo.Index);
    }
}
