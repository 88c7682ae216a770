/*
 * Base asset for one level reward. Subclasses implement ApplyOn to change a hero and may fill
 * parameters of the display name. GetLocalizedName returns a clone of the serialized name with
 * those parameters set.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace HeroGlobalLevels
{
    public abstract class HeroLevelReward : ScriptableObject
    {
        [SerializeField]
        LocalizedString _name;

        public abstract void ApplyOn(Hero hero);

        protected virtual void SetNameLocalizedParameters(LocalizedString name)
        {
        }

        public virtual void Unlock()
        {
        }

        public LocalizedString GetLocalizedName()
        {
            // The clone keeps parameters from being written into the serialized name.
            var localizedName = _name.Clone();
            SetNameLocalizedParameters(localizedName);
            return localizedName;
        }
    }
}
