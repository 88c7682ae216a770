/*
 * Keeps, for each weapon name, a list of weighted entries for hero ameliorations, built from the
 * AllAmeliorations asset array. UpdateAmeliorationsToOnlyHaveThoseWeapons brings the weapon
 * entries in line with a given set of names and gives each new weapon one entry per amelioration.
 * UpdateWeaponsToOnlyHaveValidAmeliorations then drops entries whose amelioration has left the
 * array. Lookups go by weapon name, either directly or through the hero's current weapon.
 * GetClonedAmeliorationInfos returns copies made through WeightedInput.Clone rather than the
 * stored instances.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Ameliorations", menuName = "ScriptableObjects/Prefabs/Ameliorations")]
public class AmeliorationPrefabs : ScriptableObject
{
    /// <summary>
    /// Serialized but hidden from the inspector, so the per-weapon lists are stored in the asset.
    /// Each weapon name must have exactly one entry, because GetAmeliorationInfos looks it up with
    /// Single.
    /// </summary>
    [HideInInspector][SerializeField] private List<WeaponAmeliorations> _ameliorations = new List<WeaponAmeliorations>();

    public WeaponsPrefabs WeaponPrefabs;

    [SerializeField] private HeroAmelioration[] AllAmeliorations;

    public IEnumerable<HeroAmelioration> GetAllAmeliorationPrefabs() => AllAmeliorations;

    public void UpdateAmeliorationsToOnlyHaveThoseWeapons(IEnumerable<string> existingWeaponNames)
    {
        // Stale weapons go first. existingWeaponNames is enumerated once per stored entry here and
        // again in the loop below, so a lazy sequence is evaluated again each time.
        _ameliorations.RemoveAll(w => !existingWeaponNames.Contains(w.WeaponName));

        foreach (string existingWeaponName in existingWeaponNames)
        {
            // Weapons that already have an entry keep their tuned list; only missing names get a
            // fresh one. A name repeated in the input is added once, because the second check
            // finds the entry the first one added.
            if (!_ameliorations.Any(r => r.WeaponName == existingWeaponName))
            {
                _ameliorations.Add(new WeaponAmeliorations()
                {
                    WeaponName = existingWeaponName,
                    Ameliorations = AllAmeliorations.Select(a => new AmeliorationInfo(a)).ToList()
                });
            }
        }
    }

    public void UpdateWeaponsToOnlyHaveValidAmeliorations()
    {
        foreach (WeaponAmeliorations weaponAmelioration in _ameliorations)
        {
            // Contains compares amelioration references, so an entry whose asset was taken out of
            // AllAmeliorations is removed. Ameliorations newly added to the array are not added to
            // existing weapons here.
            weaponAmelioration.Ameliorations.RemoveAll(a => !AllAmeliorations.Contains(a.Amelioration));
        }
    }

    public List<AmeliorationInfo> GetClonedAmeliorationInfos(Hero hero)
    {
        IList<AmeliorationInfo> infos = GetAmeliorationInfos(hero);
        List<AmeliorationInfo> result = new List<AmeliorationInfo>();
        foreach (AmeliorationInfo amelioration in infos)
        {
            result.Add((AmeliorationInfo)amelioration.Clone());
        }
        return result;
    }

    public IList<AmeliorationInfo> GetAmeliorationInfos(Hero hero)
    {
        return GetAmeliorationInfos(hero.GetWeapon().Name);
    }

    public List<AmeliorationInfo> GetAmeliorationInfos(string weaponName)
    {
        // Single throws when the name has no entry or more than one, so the lists must be synced
        // first. The stored list itself is returned, so whatever the caller changes in it stays in
        // the asset.
        return _ameliorations.Single(w => w.WeaponName == weaponName).Ameliorations;
    }
    public AmeliorationInfo GetAmeliorationInfoAddIfDoesntExist(string weaponName, HeroAmelioration amelioration)
    {
        List<AmeliorationInfo> infos = GetAmeliorationInfos(weaponName);

        AmeliorationInfo info = infos.FirstOrDefault(a => a.Amelioration == amelioration);

        // An amelioration with no entry yet for this weapon gets one with weight 1 in the stored
        // list, so the next call for it finds that entry.
        if (info == null)
        {
            info = new AmeliorationInfo(amelioration);
            infos.Add(info);
        }

        return info;
    }

    [Serializable]
    public class AmeliorationInfo : WeightedInput
    {
        public HeroAmelioration Amelioration;

        /// <summary>
        /// Reached only through CreateNewInstance when an info is cloned.
        /// </summary>
        private AmeliorationInfo()
        {

        }


        public AmeliorationInfo(HeroAmelioration heroAmelioration)
        {
            Amelioration = heroAmelioration;

            Weight = 1f;
            StayCount = 1;
            StayChangeWeightRatio = 1f;
        }

        protected override WeightedInput CreateNewInstance()
        {
            return new AmeliorationInfo();
        }

        /// <summary>
        /// Only the amelioration reference is set here; the weight fields belong to WeightedInput.
        /// </summary>
        protected override void InitializeClone(WeightedInput other)
        {
            ((AmeliorationInfo)other).Amelioration = this.Amelioration;
        }
    }

    [Serializable]
    public class WeaponAmeliorations
    {
        public string WeaponName;
        public List<AmeliorationInfo> Ameliorations = new List<AmeliorationInfo>();
    }
}
