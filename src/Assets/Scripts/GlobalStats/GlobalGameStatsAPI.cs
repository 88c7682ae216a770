/*
 * Turns game events into stat increments. Each Register method derives names and counts from the
 * selected or active heroes, calls the increment methods a backend supplies, then saves.
 * STATS_VERSION lets a backend tell older stored stats apart.
 */
using System.Linq;

namespace GlobalGameStats
{
    public abstract class GlobalGameStatsAPI
    {
        public const int STATS_VERSION = 1;

        public abstract void SaveStats();

        protected abstract void ResetStatsIfNeeded();

        protected abstract void IncrementGamePlayedCount();

        protected abstract void IncrementGameStartedAtXPlayer(int playerCount);

        protected abstract void IncrementPlayerPickedCount(string heroInternalName, bool alone);

        protected abstract void IncrementHeroWinLevel(int levelIndex, string heroInternalName);

        protected abstract void IncrementHeroWinGame(string heroInternalName, bool alone);

        protected abstract void IncrementTotalGameTime(float time);

        public void RegisterGameStarted()
        {
            var indexes = HeroSelectionSave.Instance.GetSelectedIndex().ToArray();

            // A game counts as solo only when exactly one hero index is selected; e.g. three
            // indexes record one game started at 3 players and three multi picks.
            bool alone = indexes.Length == 1;

            IncrementGamePlayedCount();
            IncrementGameStartedAtXPlayer(indexes.Length);

            foreach (var index in indexes)
            {
                // Selected indexes point into Globals.Instance.HeroPrefabs.
                string heroInternalName = Globals.Instance.HeroPrefabs[index].GetComponent<Hero>().HeroInfo.InternalName;
                IncrementPlayerPickedCount(heroInternalName, alone);
            }

            SaveStats();
        }

        public void RegisterHeroWinLevel(int levelIndex, Hero hero)
        {
            // Level wins are recorded only when there is more than one hero.
            if (Globals.Instance.GetAllHeroes().Count() == 1)
            {
                return;
            }

            IncrementHeroWinLevel(levelIndex, hero.HeroInfo.InternalName);
            SaveStats();
        }

        public void RegisterGameEnd(float time, bool victory, Hero bestHero)
        {
            // The time is divided by 60 before being added, e.g. 1800 adds 30.
            IncrementTotalGameTime(time / 60.0f);

            if (victory)
            {
                bool alone = Globals.Instance.GetAllHeroes().Count() == 1;
                // bestHero is read only on victory.
                IncrementHeroWinGame(bestHero.HeroInfo.InternalName, alone);
            }

            SaveStats();
        }
    }
}
