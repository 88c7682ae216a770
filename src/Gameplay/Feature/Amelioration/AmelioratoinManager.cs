/*
 * Tracks, for one hero, which ameliorations may still be taken and which may be offered right now,
 * using two weighted lottery pools. `_takeables` starts with every given amelioration and loses
 * entries as they are taken. `_spawnables` is rebuilt from `_takeables` by
 * `RefillSpawnablesWithNonTakenAndNewlyTakeable`, which drops entries the hero cannot spawn for
 * now or whose weight is zero. Draws come from `_spawnables`. Weight changes are applied to
 * matching entries in both pools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AmeliorationManager
{
    private Hero _hero;
    private IEnumerable<AmeliorationPrefabs.AmeliorationInfo> _allAmeliorations;
    private LotteryWeightManager<AmeliorationPrefabs.AmeliorationInfo> _spawnables;
    private LotteryWeightManager<AmeliorationPrefabs.AmeliorationInfo> _takeables;

    public AmeliorationManager(Hero hero, IEnumerable<AmeliorationPrefabs.AmeliorationInfo> ameliorations)
    {
        _hero = hero;
        _allAmeliorations = ameliorations;
        _takeables = new LotteryWeightManager<AmeliorationPrefabs.AmeliorationInfo>(ameliorations);
        // Must run in the constructor: `HaveSpawnableAmeliorationLeft` dereferences `_spawnables`
        // and would throw if it were never built.
        RefillSpawnablesWithNonTakenAndNewlyTakeable();
    }

    public bool HaveSpawnableAmeliorationLeft()
    {
        return !_spawnables.IsEmpty();
    }

    public HeroAmelioration GetRandomAmeliorationsNoWeight(Func<HeroAmelioration, bool> predicate)
    {
        // Picks among matching spawnables through `TakeOneRandom` rather than the weighted
        // `ChoseInput`.
        AmeliorationPrefabs.AmeliorationInfo amelioration = _spawnables.Pool.Where(a => predicate(a.Amelioration)).TakeOneRandom();
        if (amelioration == null)
            return null;
        // Removed from both pools, so the pick can be neither offered again nor taken later.
        _spawnables.RemoveInput(i => i.Amelioration == amelioration.Amelioration);
        _takeables.RemoveInput(i => i.Amelioration == amelioration.Amelioration);
        return amelioration.Amelioration;
    }
    
    public HeroAmelioration GetRandomSpawnableAmeliorations(System.Random random)
    {
        if (!HaveSpawnableAmeliorationLeft())
        {
            Debug.LogError("No amelioration left");
            Debug.LogError("No amelioration left");
            Debug.LogError("No amelioration left");
            // Fallback draws from the full list, which still includes ameliorations already taken.
            return _allAmeliorations.TakeOneRandom().Amelioration;
        }
        AmeliorationPrefabs.AmeliorationInfo a = _spawnables.ChoseInput(random);
        return a.Amelioration;
    }
    
    /// <summary>
    /// Removes only from `_takeables`, so the entry stays offerable until the next refill.
    /// </summary>
    public void TakeAmelioration(HeroAmelioration heroAmelioration)
    {
        if (!_takeables.RemoveInput(h => h.Amelioration == heroAmelioration))
        {
            Debug.LogWarning("Amelioration not removed");
        }
    }

    public void RefillSpawnablesWithNonTakenAndNewlyTakeable()
    {
        _spawnables = _takeables.Clone();
        // `ToList` snapshots the matches so `RemoveInput` can edit the pool without breaking the
        // enumeration.
        foreach (AmeliorationPrefabs.AmeliorationInfo notSpawnable in _spawnables.Pool.Where(s => s.Amelioration.CantSpawnForNow(_hero) || s.Weight == 0).ToList())
        {
            Debug.Log($"Removing {notSpawnable.Amelioration.Name} of spawnables for now...");
            _spawnables.RemoveInput(notSpawnable);
        }
    }

    public void ChangeWeigthOf(float ratio, Func<AmeliorationPrefabs.AmeliorationInfo, bool> predicate)
    {
        foreach (var input in _takeables.Pool.Where(a => predicate(a)))
        {
            input.Weight *= ratio;
        }
        // Max weight is recomputed after scaling; for example, a ratio of 0.5 halves each matching
        // weight.
        _takeables.RecomputeMaxWeight();
        foreach (var input in _spawnables.Pool.Where(a => predicate(a)))
        {
            input.Weight *= ratio;
        }
        _spawnables.RecomputeMaxWeight();
    }
}
