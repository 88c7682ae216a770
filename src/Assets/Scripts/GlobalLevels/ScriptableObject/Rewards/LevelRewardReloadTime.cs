/*
 * A hero-level reward asset that shortens the hero's ranged-weapon reload time and exposes that
 * amount to its localized name as the "time" parameter.
 */
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "ReloadTime", menuName = "ScriptableObjects/HeroLevel/ReloadTime")]
    public class LevelRewardReloadTime : HeroLevelReward
    {
        [SerializeField] private float _timeToRemove = 0.5f;

        protected override void SetNameLocalizedParameters(UnityEngine.Localization.LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);

            name.AddOrSetParameter("time", _timeToRemove);
        }

        public override void ApplyOn(Hero hero)
        {
            // The amount is negated before AddAdd, so the default 0.5 is passed as -0.5 to
            // ReloadTimeMaxModifier.
            hero.GetRangeWeapon().ReloadTimeMaxModifier.AddAdd(-_timeToRemove);
        }
    }
}
