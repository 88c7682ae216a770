/*
 * Base asset for every hero upgrade. Spawn checks run in two layers. CantSpawnForGame applies
 * game-wide rules: the single-hero flag, then a subclass hook. CantSpawnForNow applies
 * hero-specific rules: the dependencies, then a subclass hook. ApplyOn records the upgrade on the
 * hero before running the subclass effect. The description and synergy helpers read the same
 * serialized fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

public abstract class HeroAmelioration : ScriptableObject, IHaveName, IHaveIcon
{
    [SerializeField] private string _name;
    public string Name => _name;
    [SerializeField] private LocalizedString _nameLocalizedString;
    public LocalizedString NameLocalizedString => _nameLocalizedString;
    [SerializeField] protected LocalizedString _descriptionLocalizedString;
    [SerializeField] private Sprite _icon;
    public Sprite Icon => _icon;

    [SerializeField] [Tooltip("Can't spawn until of of those upgrades if taken. If empty, ignored.")] private List<HeroAmelioration> _ameliorationDependencies;

    [SerializeField] private bool _canSpawnIfOnePlayer = true; // Anti shame scam who are useless if no other heroes

    protected abstract void InternalApplyOn(Hero hero);

    [Header("Synergy")]
    [SerializeField] private SynergyInfo _defaultSynergy;
    [SerializeField] private List<WeaponNameAndSynergieLevel> _synergyLevelPerWeapon;
    [Serializable] private class WeaponNameAndSynergieLevel
    {
        public string WeaponName;
        public SynergyInfo Synergy;
    }

    protected virtual bool InternalCantSpawnForGame()
    {
        return false;
    }
    public bool CantSpawnForGame()
    {
        // When _canSpawnIfOnePlayer is false and there is exactly one hero, the upgrade is blocked
        // before the subclass hook is asked.
        if (!_canSpawnIfOnePlayer && Globals.Instance.GetAllHeroes().Count() == 1)
            return true;
        return InternalCantSpawnForGame();
    }

    protected virtual bool InternalCantSpawnForNow(Hero hero)
    {
        return false;
    }
    /// <summary>
    /// Dependencies are matched by Name, and any one of them suffices. With [A, B], a hero holding
    /// only B passes. A null or empty list always passes.
    /// </summary>
    public bool OneAmeliorationDependencyIsSatisfiedIFN(Hero hero)
    {
        // If no dependencies, it don't block spawn
        if (_ameliorationDependencies == null || !_ameliorationDependencies.Any())
            return true;
        foreach (HeroAmelioration amelioration in _ameliorationDependencies)
        {
            if (hero.Ameliorations.Any(a => a.Name == amelioration.Name))
                return true;
        }
        return false;
    }
    public bool CantSpawnForNow(Hero hero)
    {
        if (!OneAmeliorationDependencyIsSatisfiedIFN(hero))
            return true;
        return InternalCantSpawnForNow(hero);
    }

    public void ApplyOn(Hero hero, bool playEffect = true)
    {
        Type type = GetType();
        Debug.Log($"Give amelioration: {_name}. ({type}).");
        hero.AddAmelioration(this, playEffect);
        InternalApplyOn(hero);
    }

    public virtual void SetLocalizationLocalVariables()
    {
        // Exposes the asset itself to the description. Subclasses add their own parameters after
        // calling this.
        _descriptionLocalizedString.AddOrSetParameter("this", this);
    }

    protected virtual void SetLocalizationLocalVariablesForHero(LocalizedString localizedString, Hero hero)
    {
    }

    public LocalizedString GetEvaluatedDescription()
    {
        return _descriptionLocalizedString;
    }

    public LocalizedString GetEvaluatedDescriptionWithCurrentValues(Hero hero)
    {
        // Hero-specific parameters go into the result of Clone rather than into
        // _descriptionLocalizedString itself.
        LocalizedString newDescription = _descriptionLocalizedString.Clone();
        SetLocalizationLocalVariablesForHero(newDescription, hero);
        return newDescription;
    }

    public SynergyInfo GetSynergyForHero(Hero hero)
    {
        // A null hero gets the default synergy without any weapon being read.
        if (hero == null)
            return _defaultSynergy;
        return GetSynergyForWeapon(hero.GetWeapon().Name);
    }

    public SynergyInfo GetSynergyForWeapon(string weaponName)
    {
        // The first entry whose WeaponName matches wins. A null list, no match, or a match with no
        // Synergy all fall back to _defaultSynergy.
        return _synergyLevelPerWeapon?.FirstOrDefault(s => s.WeaponName == weaponName)?.Synergy ?? _defaultSynergy;
    }
}
