/*
 * Asset that lists one hero's rewards in level order; entry i belongs to level i+1. UnlockReward
 * runs the one-time unlock of a single level's reward. ApplyRewardsOn applies every reward from
 * level 1 up to a given level to a hero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "HeroesLevelRewards", menuName = "ScriptableObjects/HeroLevel/Rewards")]
    public class HeroesLevelRewards : ScriptableObject
    {
        [SerializeField]
        HeroInfo _heroTarget;

        public HeroInfo HeroTarget => _heroTarget;

        [SerializeField]
        List<HeroLevelReward> _rewards;

        public IEnumerable<HeroLevelReward> Rewards => _rewards;

        public void UnlockReward(int level)
        {
            // Level 0 has no reward entry.
            if(level == 0)
            {
                return;
            }
            // Converts to a zero-based index, so level 3 reads entry 2. The log messages below
            // print this converted index.
            level--;
            // Unity's object test treats a missing or destroyed entry as false, so such an entry
            // is logged as an error instead of being unlocked.
            if(!_rewards[level])
            {
                Debug.LogError($"No reward for level {level}?");
                return;
            }
            Debug.Log($"Unlock level {level} - {_rewards[level].name}");
            _rewards[level].Unlock();
        }

        public void ApplyRewardsOn(Hero hero, int level)
        {
            // Level 3 becomes last index 2, and the loop applies entries 0, 1 and 2. With 5
            // rewards and level 8, the index is clamped to 4. Level 0 gives -1, and nothing is
            // applied.
            level--;
            if(level >= _rewards.Count)
            {
                Debug.LogWarning("More level that rewards?");
                level = _rewards.Count - 1;
            }
            Debug.Log($"Applying level {level} on {hero.HeroInfo.InternalName}...");
            for(int levelToUnlock = 0; levelToUnlock <= level; levelToUnlock++)
            {
                Debug.Log($"Apply level {levelToUnlock}: {_rewards[levelToUnlock].name}");
                // An exception in one reward is logged, and the remaining rewards are still
                // applied.
                try
                {
                    _rewards[levelToUnlock].ApplyOn(hero);
                }
                catch(System.Exception e)
                {
                    Debug.LogError($"Exception while giving level rewards.");
                    Debug.LogException(e);
                }
            }
        }
    }
}
