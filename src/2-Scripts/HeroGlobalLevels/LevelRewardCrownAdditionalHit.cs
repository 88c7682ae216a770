/*
 * Reward that adds one to the hero crown carrier's AdditionalHitBeforeLoseCrownModifier each time
 * it is applied.
 */
using Modifiers;
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "CrownAdditionalHit", menuName = "ScriptableObjects/HeroLevel/CrownAdditionalHit")]
    public class LevelRewardCrownAdditionalHit : HeroLevelReward
    {
        public override void ApplyOn(Hero hero)
        {
            hero.CrownCarrier.AdditionalHitBeforeLoseCrownModifier.AddAdd(1);
        }
    }
}
