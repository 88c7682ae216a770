/*
 * A chest holding a small set of HeroAmelioration choices for the hero it is reserved for
 * (_onlyForHero), showing one choice at a time. Initialization picks the choices, from the level's
 * amelioration manager when one exists and from the prefab list otherwise, then shows index 0.
 * SetDisplaidAmeliorationIndex switches the shown choice and notifies listeners. Taking applies
 * the shown choice to the hero once, reports it to the manager, clears the choices and empties the
 * chest.
 */
using System.Linq;
using UnityEngine;
using HeroGlobalLevels;

public class AmeliorationChest : Chest
{
    [SerializeField]
    private int _ameliorationsCount = 1;
    [SerializeField] private AmeliorationPrefabs _ameliorationsPrefabs;
    private AmeliorationManager _ameliorationManager;
    [SerializeField] private HeroAmelioration[] _heroAmeliorations;
    [SerializeField] private int _displaidAmeliorationIndex;
    [SerializeField] private bool _ameliorationTaken = false;
    public int AmeliorationCount { get => _ameliorationsCount; }
    public int DisplaidAmeliorationIndex { get => _displaidAmeliorationIndex; }
    public bool AmeliorationTaken => _ameliorationTaken;
    public event System.Action<AmeliorationChest, HeroAmelioration> OnDisplayAmeliorationChanged;
    public event System.Action<AmeliorationChest, HeroAmelioration> OnAmeliorationTaken;
    /// <summary>
    /// Returns false once the chest has been taken, so a second take is refused.
    /// OnAmeliorationTaken fires before the choices are cleared, so listeners still receive the
    /// chosen upgrade.
    /// </summary>
    protected override bool InternalHeroTake(Hero hero)
    {
        if (AmeliorationTaken)
            return false;

        var heroAmelioration = _heroAmeliorations[_displaidAmeliorationIndex];
        heroAmelioration.ApplyOn(hero, true);
        OnAmeliorationTaken?.Invoke(this, heroAmelioration);
        if (_ameliorationManager != null)
            _ameliorationManager.TakeAmelioration(heroAmelioration);
        // Nulling the array makes GetDisplaiAmelioration return null from now on.
        _heroAmeliorations = null;
        _ameliorationTaken = true;
        SetEmpty();
        hero.PlayerInputHandler.GamepadShaker.Shake(0f, 0.5f, 0.5f, false);
        hero.HeroSoundsPlayer.PlayAmeliorationTaken();

        return true;
    }

    /// <summary>
    /// The index is not range-checked here. The event below reads the array at that index, so
    /// choices must already be set and the index must be valid.
    /// </summary>
    public void SetDisplaidAmeliorationIndex(int index)
    {
        _displaidAmeliorationIndex = index;
        if (IsOpen)
        {
            UpdateSpawnedObjectDisplay();
            ChestUISpawnableObject.PlayRerollAnimation();
        }
        // Fires whether or not the chest is open.
        OnDisplayAmeliorationChanged?.Invoke(this, _heroAmeliorations[_displaidAmeliorationIndex]);
    }

    protected override void UpdateSpawnedObjectDisplay()
    {
        base.UpdateSpawnedObjectDisplay();
            
        // The sparkles are recoloured only when the chest is reserved for a hero, is open, and the
        // shown choice has a synergy for that hero.
        if (!_onlyForHero)
            return;

        if (!IsOpen)
            return;

        var ameliorationo = GetDisplaiAmelioration();
        if (!ameliorationo ) 
            return;
        var synergy = ameliorationo.GetSynergyForHero(_onlyForHero);
        if (!synergy)
            return;

        SetSparklesColor(synergy.Color);
    }

    public HeroAmelioration GetDisplaiAmelioration()
    {
        if (_heroAmeliorations == null)
            return null;

        // An out-of-range index returns null instead of throwing, for example when the array is
        // empty because no hero was set.
        if (_displaidAmeliorationIndex >= _heroAmeliorations.Length)
            return null;

        return _heroAmeliorations[_displaidAmeliorationIndex];
    }

    private void ChoseAmeliorations()
    {
        // If choices already exist, they are only re-shown from index 0, and no new choices are
        // drawn.
        if (_heroAmeliorations.Any())
        {
            Debug.LogError($"({gameObject.GetFullPath()}) Already chose amelioration");
            SetDisplaidAmeliorationIndex(0);
            return;
            
        }
        if (!_ameliorationsPrefabs)
        {
            Debug.LogError($"No amelioration prefab specified for chest: {name} ?");
        }

        // Without a hero the array is left empty and SetDisplaidAmeliorationIndex is never called,
        // so no change event fires.
        if (!_onlyForHero)
        {
            Debug.Log($"({name}) No hero specified, no amelioration.");
            _heroAmeliorations = new HeroAmelioration[0];
            return;
        }

        if (Globals.Instance?.Game?.LevelsManager)
        {
            _ameliorationManager = Globals.Instance.Game.LevelsManager.GetAmeliorationsManagerForPrefabs(_ameliorationsPrefabs).GetAmeliorationManager
                (_onlyForHero);


            _heroAmeliorations = new HeroAmelioration[_ameliorationsCount];


            for (int i = 0; i < _ameliorationsCount; i++)
                _heroAmeliorations[i] = _ameliorationManager.GetRandomSpawnableAmeliorations(_random);
        }
        else
        {
            // Without a level manager, choices come straight from the prefab list for this hero,
            // and no manager is kept for reporting takes.
            Debug.LogWarning("No level manager, so no amelioration manager. Amelioration pool is not updated.");
            _heroAmeliorations = new HeroAmelioration[_ameliorationsCount];
            for (int i = 0; i < _ameliorationsCount; i++)
                _heroAmeliorations[i] = _ameliorationsPrefabs.GetAmeliorationInfos(_onlyForHero).TakeOneRandom().Amelioration;
        }

        SetDisplaidAmeliorationIndex(0);
        
    }

    protected override void InternalSpawnObject()
    {

    }

    protected override void InternalInitialize(System.Random random)
    {
        ChoseAmeliorations();
    }

    /// <summary>
    /// Replaces the choices without resetting the index or raising the change event.
    /// </summary>
    public void SetHeroAmelioration(System.Collections.Generic.IEnumerable<HeroAmelioration> heroAmeliorations)
    {
        _heroAmeliorations = heroAmeliorations.ToArray();
    }
}
