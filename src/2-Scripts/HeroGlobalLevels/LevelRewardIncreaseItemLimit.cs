/*
 * Reward that raises the hero's CanTakeItemCount by one each time it is applied.
 */
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "LevelRewardIncreaseItemLimit", menuName = "ScriptableObjects/HeroLevel/LevelRewardIncreaseItemLimit")]
    public class LevelRewardIncreaseItemLimit : HeroLevelReward
    {
        public override void ApplyOn(Hero hero)
        {
            hero.CanTakeItemCount++;
        }
    }
}
