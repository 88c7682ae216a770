/*
 * Singleton that survives scene loads and holds one HeroGlobalLevels per configured reward set,
 * stored at the index of the set's target hero. It listens to their level-up events to unlock
 * per-hero achievements at levels 5, 10 and 20. It also unlocks one more achievement once every
 * hero is at level 20. It supplies the level cap and the XP curve that HeroGlobalLevels uses for
 * its calculations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Achievements;
using NaughtyAttributes;
using UnityEngine;

namespace HeroGlobalLevels
{
    public class HeroesGlobalLevelsManager : MonoBehaviour
    {
        [SerializeField]
        List<HeroesLevelRewards> _heroesRewards;

        [System.Serializable]
        internal class LevelToAchievementInfo
        {
            public HeroInfo HeroInfo;
            public AchievementInfo AchievementLevel5;
            public AchievementInfo AchievementLevel10;
            public AchievementInfo AchievementLevel20;
        }

        [SerializeField]
        [Header("Achievements")]
        List<LevelToAchievementInfo> _achievements;

        [SerializeField]
        AchievementInfo _all20Achievements;

        public static HeroesGlobalLevelsManager Instance { get; private set; }

        List<HeroGlobalLevels> _heroesLevels;

        public void Awake()
        {
            // A second instance destroys its own game object and keeps the first one.
            if(Instance)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(this);
            // The list is prefilled with one null slot per reward set so it can be filled by hero
            // index. Each hero index must lie in 0..count-1 and be unique; an index outside that
            // range throws.
            _heroesLevels = new List<HeroGlobalLevels>(_heroesRewards.Select(h => default(HeroGlobalLevels)));
            for(int i = 0; i < _heroesRewards.Count; i++)
            {
                HeroesLevelRewards rewards = _heroesRewards[i];
                int wantedIndex = rewards.HeroTarget.Index;
                _heroesLevels[wantedIndex] = new HeroGlobalLevels(wantedIndex, rewards);
                _heroesLevels[wantedIndex].OnEarnLevel += OnEarnLevel ;
            }
        }

        public HeroGlobalLevels GetHeroGlobalLevels(int wantedIndex)
        {
            return _heroesLevels[wantedIndex];
        }

        void OnEarnLevel(HeroGlobalLevels levels, int oldLevel, int newLevel)
        {
            // The all-heroes check runs only when this hero has just reached exactly 20.
            // ApplyTempXp saves the new level before raising the event, so this hero already
            // counts as 20 here.
            if(newLevel == 20)
            {
                if(_heroesLevels.All(h => h.GetLevel() >= 20))
                {
                    _all20Achievements.Unlock();
                }
            }
            // Single requires exactly one achievement entry for the hero, otherwise it throws.
            LevelToAchievementInfo achievements = _achievements.Single(h => h.HeroInfo.Index == levels.HeroIndex);
            // The thresholds use >=, so a jump from level 4 to 12 unlocks both the level 5 and
            // level 10 achievements.
            if(newLevel >= 5)
            {
                achievements.AchievementLevel5.Unlock();
            }
            if(newLevel >= 10)
            {
                achievements.AchievementLevel10.Unlock();
            }
            if(newLevel >= 20)
            {
                achievements.AchievementLevel20.Unlock();
            }
        }

        public HeroGlobalLevels GetHeroGlobalLevels(HeroInfo heroInfo)
        {
            return GetHeroGlobalLevels(heroInfo.Index);
        }

        public int GetLevelLimit()
        {
            return 20;
        }

        /// <summary>
        /// This is the XP needed to go from level-1 to level. Level 1 costs ceil(27.5) = 28, level
        /// 2 costs 61, and level 10 costs ceil(250*1.1^10) = 649.
        /// </summary>
        public static float GetNecessaryXpForLevel(int level)
        {
            return Mathf.Ceil(level * 25f * Mathf.Pow(1.1f, level));
        }
    }
}
