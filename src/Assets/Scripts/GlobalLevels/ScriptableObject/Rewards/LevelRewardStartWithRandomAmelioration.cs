/*
 * Gives the hero up to _count random ameliorations with the synergy _synergy, adding them to its
 * HeroStartAmeliorations component. They are drawn without weights from the amelioration manager
 * that the game's LevelsManager holds for _prefabs and this hero. Without a running game or
 * LevelsManager it logs and returns. The name shows "count" and "synergy".
 */
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "StartWithRandomAmelioration", menuName = "ScriptableObjects/HeroLevel/StartWithRandomAmelioration")]
    public class LevelRewardStartWithRandomAmelioration : HeroLevelReward
    {
        [SerializeField] private AmeliorationPrefabs _prefabs = null;
        [SerializeField] private SynergyInfo _synergy = null;
        [SerializeField] private int _count = 0;

        protected override void SetNameLocalizedParameters(UnityEngine.Localization.LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);

            name.AddOrSetParameter("count", _count);
            name.AddOrSetParameter("synergy", _synergy.GetDisplayString());
        }

        public override void ApplyOn(Hero hero)
        {
            if (!Globals.Instance.Game)
            {
                Debug.Log("No Game");
                return;
            }

            LevelsManager levelsManager = Globals.Instance.Game.LevelsManager;

            if (levelsManager == null)
            {
                Debug.Log("No level manager");
                return;
            }

            var ameliorationManager = levelsManager.GetAmeliorationsManagerForPrefabs(_prefabs).GetAmeliorationManager(hero);
            // A _count of 0 or less gives nothing.
            for (int i = 0; i < _count; i++)
            {
                var amelioration = ameliorationManager.GetRandomAmeliorationsNoWeight(a => a.GetSynergyForHero(hero).InternalName == _synergy.InternalName);

                // A falsy result ends the loop early, so the hero may get fewer than _count; e.g.
                // with _count 3, if the third draw returns nothing, the hero gets two.
                if (!amelioration)
                {
                    Debug.Log("Don't have anymore upgrades to give with the wanted synergy.");
                    break;
                }

                // The component is looked up on every pass and must be present on the hero.
                hero.GetComponent<HeroStartAmeliorations>().AddAmelioration(amelioration);
            }
        }
    }
}
