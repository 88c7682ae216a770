/*
 * Reward that sets the starting amelioration level through the hero's HeroStartAmeliorations
 * component.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "DefaultAmelioration", menuName = "ScriptableObjects/HeroLevel/DefaultAmelioration")]
    public class LevelRewardDefaultAmelioration : HeroLevelReward
    {
        [SerializeField]
        int _level;

        public int Level => _level;

        protected override void SetNameLocalizedParameters(LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);
            // The stored level is zero-based, so a _level of 0 is displayed as 1.
            name.AddOrSetParameter("level", _level + 1);
        }

        public override void ApplyOn(Hero hero)
        {
            hero.GetComponent<HeroStartAmeliorations>().SetDefaultAmelioration(_level);
        }
    }
}
