/*
 * Lowers the hero's chance of getting trapped chest modifiers by registering -_chance as an
 * additive modifier, and shows _chance as the "chance" name parameter.
 */
using Modifiers;
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "LessTrappedChest", menuName = "ScriptableObjects/HeroLevel/LessTrappedChest")]
    public class LevelRewardLessTrappedChest : HeroLevelReward
    {
        [SerializeField] private float _chance = 0.25f;

        protected override void SetNameLocalizedParameters(UnityEngine.Localization.LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);

            name.AddOrSetParameter("chance", _chance);
        }

        public override void ApplyOn(Hero hero)
        {
            // With the default 0.25 this adds -0.25.
            hero.ChanceToHaveTrapChestModifiers.AddAdd(-_chance, null, 3);
        }
    }
}
