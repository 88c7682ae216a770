/*
 * Passes once save data says the configured hero upgrade was obtained. The failure text inserts
 * the upgrade's localized name.
 */
using UnityEngine;

using UnityEngine.Localization;

public class GotUpgradeCondition : UnlockableCondition
{
    [SerializeField]
    private HeroAmelioration _heroAmelioration;

    public override LocalizedString GetFailConditionString()
    {
        LocalizedString localizedString = new LocalizedString("Unlockables", "CONDITION_UPGRADE");
        localizedString.AddOrSetParameter("upgrade", _heroAmelioration.NameLocalizedString);
        return localizedString;
    }

    public override bool IsRespected()
    {
        return SavedInfo.Instance.GotUpgrade(_heroAmelioration);
    }
}
