/*
 * Hands _powerModifierPrefab to the hero as a power modifier, and reads TimeToAdd from the
 * prefab's PowerStayLonger component for the "time" name parameter. A missing prefab is logged in
 * both places.
 */
using UnityEngine;

namespace HeroGlobalLevels
{
    [CreateAssetMenu(fileName = "PowerStayLonger", menuName = "ScriptableObjects/HeroLevel/PowerStayLonger")]
    public class LevelRewardPowerStayLonger : HeroLevelReward
    {
        [SerializeField] private GameObject _powerModifierPrefab = null;

        protected override void SetNameLocalizedParameters(UnityEngine.Localization.LocalizedString name)
        {
            base.SetNameLocalizedParameters(name);

            float timeAdded;
            // Without a prefab the "time" parameter is still set, to 0, so the name can still be
            // formatted.
            if (_powerModifierPrefab)
            {
                // The prefab must carry a PowerStayLonger component, since GetComponent returns
                // null otherwise.
                timeAdded = _powerModifierPrefab.GetComponent<PowerStayLonger>().TimeToAdd;
            }
            else
            {
                Debug.LogError("Power Modifier prefab is null");
                timeAdded = 0.0f;
            }

            name.AddOrSetParameter("time", timeAdded);
        }

        public override void ApplyOn(Hero hero)
        {
            // Unity's bool check also treats a destroyed prefab reference as missing.
            if (!_powerModifierPrefab)
            {
                Debug.LogError("Power modifier prefab is null... can't apply...");
                return;
            }

            hero.AddPowerModifier(_powerModifierPrefab);
        }
    }
}
