/*
 * Reward that raises the dash power's maximum usage count by _usage and passes that amount to the
 * localized name as "usage".
 */
using Modifiers;
using UnityEngine;
using UnityEngine.Localization;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "DashUsage", menuName = "ScriptableObjects/HeroLevel/DashUsage")]
    public class LevelRewardDashUsage : HeroLevelReward
    {
        [SerializeField]
        int _usage = 1;

        protected override void SetNameLocalizedParameters(LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);
            name.AddOrSetParameter("usage", _usage);
        }

        public override void ApplyOn(Hero hero)
        {
            DashPower dashPower = hero.GetDashPower();
            dashPower.MaxUsageCountModifiers.AddAdd(_usage, null, 1);
            // Refills the usage count to the new modified maximum, so the extra usage is available
            // at once.
            dashPower.SetUsageCount(dashPower.GetModifiedMaxUsageCount());
        }
    }
}
