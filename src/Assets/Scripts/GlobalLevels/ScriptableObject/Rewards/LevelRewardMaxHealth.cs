/*
 * Raises the hero's max health with a percentage-of-base modifier of _healthPercentageToAdd, and
 * shows that value as the "count" name parameter.
 */
using Modifiers;
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "MaxHealth", menuName = "ScriptableObjects/HeroLevel/MaxHealth")]
    public class LevelRewardMaxHealth : HeroLevelReward
    {
        [SerializeField] private float _healthPercentageToAdd = 10.0f;

        protected override void SetNameLocalizedParameters(UnityEngine.Localization.LocalizedString name)
        {
            name.AddOrSetParameter("count", _healthPercentageToAdd);

            base.SetNameLocalizedParameters(name);
        }

        public override void ApplyOn(Hero hero)
        {
            // With the default 10, base max health gets a 10 percent modifier.
            hero.Health.MaxHealthModifiers.AddPercentageBase(_healthPercentageToAdd);
        }
    }
}
