/*
 * Tracks one hero's global level and experience. Experience earned during play builds up in memory
 * through AddTempXp. ApplyTempXp turns it into levels using the XP curve and level cap from
 * HeroesGlobalLevelsManager. It unlocks the reward of each level gained, writes the new level and
 * XP to SavedInfo, and raises OnEarnLevel when the level changed. Level and XP are always read
 * back from SavedInfo rather than cached here.
 */
using System;
using UnityEngine;

namespace HeroGlobalLevels
{
    public class HeroGlobalLevels
    {
        HeroesLevelRewards _rewards;

        public HeroesLevelRewards HeroRewards => _rewards;

        int _heroIndex;

        public int HeroIndex => _heroIndex;

        /// <summary>
        /// Pending experience not yet saved; only ApplyTempXp resets it to zero.
        /// </summary>
        float _tmpXp;

        /// <summary>
        /// Arguments are this instance, the old level and the new level. It is raised only when the
        /// level actually changed.
        /// </summary>
        public event Action<HeroGlobalLevels, int, int> OnEarnLevel;

        internal HeroGlobalLevels(int heroIndex, HeroesLevelRewards rewards)
        {
            _rewards = rewards;
            _heroIndex = heroIndex;
            _tmpXp = 0;
        }

        public void AddTempXp(float amount)
        {
            _tmpXp += amount;
        }

        public float GetTempXp()
        {
            return _tmpXp;
        }

        /// <summary>
        /// Example: at level 1 with 0 XP and 100 pending, level 2 costs ceil(2*25*1.1^2) = 61, so
        /// the hero reaches level 2 with 39 XP left. Level 3 costs 100, so the loop stops at (2,
        /// 39).
        /// </summary>
        public (int level, float xp) GetLevelAndXPIfTempsIsApplied()
        {
            int currentLevel = GetLevel();
            float currentXP = GetXp();
            Debug.Log($"Apply xp: {_tmpXp}. Current level {currentLevel}, current Xp: {currentXP}.");

            currentXP += _tmpXp;
            while(currentXP >= HeroesGlobalLevelsManager.GetNecessaryXpForLevel(currentLevel + 1))
            {
                currentLevel++;
                // The cost of the level just reached is subtracted, so the returned XP is progress
                // inside the current level rather than a running total.
                currentXP -= HeroesGlobalLevelsManager.GetNecessaryXpForLevel(currentLevel);
            }
            int levelLimit = HeroesGlobalLevelsManager.Instance.GetLevelLimit();
            // At or beyond the cap, the level is clamped to the limit and XP is set to that
            // level's full cost.
            if(currentLevel >= HeroesGlobalLevelsManager.Instance.GetLevelLimit())
            {
                currentLevel = levelLimit;
                currentXP = HeroesGlobalLevelsManager.GetNecessaryXpForLevel(levelLimit);
            }
            return (currentLevel, currentXP);
        }

        public void ApplyTempXp()
        {
            // With nothing pending, nothing is unlocked or saved and no event is raised.
            if(_tmpXp == 0)
            {
                return;
            }
            int oldLevel = GetLevel();
            var (newLevel, newXP) = GetLevelAndXPIfTempsIsApplied();
            _tmpXp = 0;

            // Reward unlocks and the saved level and XP are all written while the disposable save
            // lock is held.
            using(SavedInfo.Instance.GetSaveLock())
            {
                // Each gained level is unlocked once. Going from 2 to 4 unlocks levels 3 and 4,
                // and the loop does not run when the level is unchanged.
                for(int level = oldLevel + 1; level <= newLevel; level++)
                {
                    _rewards.UnlockReward(level);
                }
                SavedInfo.Instance.SetXPForHero(_heroIndex, newXP);
                SavedInfo.Instance.SetLevelForHero(_heroIndex, newLevel);
            }
            if(newLevel != oldLevel)
            {
                OnEarnLevel?.Invoke(this, oldLevel, newLevel);
            }
        }

        public int GetLevel()
        {
            return SavedInfo.Instance.GetLevelForHero(_heroIndex);
        }

        public float GetXp()
        {
            return SavedInfo.Instance.GetXPForHero(_heroIndex);
        }

        /// <summary>
        /// Applies every reward up to the saved level, not counting pending experience.
        /// </summary>
        public void ApplyLevelOn(Hero hero)
        {
            _rewards.ApplyRewardsOn(hero, GetLevel());
        }
    }
}
