/*
 * Applied to a hero, this reward changes the weight, by _ratio, of every amelioration whose
 * synergy for that hero matches _synergyInfo. It does this in each amelioration manager that the
 * LevelsManager holds for the listed prefab sets. Without a running game or a LevelsManager it
 * logs and does nothing. The reward's localized name gets the synergy's display string as the
 * "snrj" parameter.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "IncreaseSynergyDrop", menuName = "ScriptableObjects/HeroLevel/IncreaseSynergyDrop")]
    public class LevelRewardIncreaseSynergyDrop : HeroLevelReward
    {
        [SerializeField] private AmeliorationPrefabs[] _prefabs = null;
        [SerializeField] private SynergyInfo _synergyInfo = null;

        [SerializeField] private float _ratio = 2.0f;

        protected override void SetNameLocalizedParameters(LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);

            name.AddOrReplaceParameter("snrj", _synergyInfo.GetDisplayString());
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

            // A value of -1 means no level has been instantiated yet; any other value is logged,
            // but the weights are still changed.
            if (levelsManager.LastInstanciatedLevelIndex != -1)
            {
                Debug.LogError("Level already instanciated?");
            }

            foreach (var prefabs in _prefabs)
            {
                var ameliorationManager = levelsManager.GetAmeliorationsManagerForPrefabs(prefabs);

                // Ameliorations are matched by comparing InternalName strings, not SynergyInfo
                // references.
                ameliorationManager.GetAmeliorationManager(hero).ChangeWeigthOf(_ratio, a => a.Amelioration.GetSynergyForHero(hero).InternalName == _synergyInfo.InternalName);
            }
        }
    }
}
