/*
 * When the reward itself is unlocked, it also calls Unlock(true, false) on _unlockable, after the
 * base unlock; applying it to a hero does nothing.
 */
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "UnlockUnlockable", menuName = "ScriptableObjects/HeroLevel/UnlockUnlockable")]
    public class LevelRewardUnlockUnlockable : HeroLevelReward
    {
        [SerializeField] private Unlockable _unlockable;

        public override void Unlock()
        {
            base.Unlock();

            _unlockable.Unlock(true, false);
        }

        public override void ApplyOn(Hero hero)
        {
        }
    }
}
