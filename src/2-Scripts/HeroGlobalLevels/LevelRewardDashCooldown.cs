/*
 * Reward that lowers the dash power's cooldown by adding the negative of _timeToRemove to its
 * cooldown modifiers. The amount is passed to the localized name as the "time" parameter.
 */
using Modifiers;
using UnityEngine;
using UnityEngine.Localization;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "DashCooldown", menuName = "ScriptableObjects/HeroLevel/DashCooldown")]
    public class LevelRewardDashCooldown : HeroLevelReward
    {
        [SerializeField]
        float _timeToRemove = 0.5f;

        protected override void SetNameLocalizedParameters(LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);
            name.AddOrSetParameter("time", _timeToRemove);
        }

        public override void ApplyOn(Hero hero)
        {
            hero.GetDashPower().CooldownModifiers.AddAdd(-_timeToRemove, null, 1);
        }
    }
}
