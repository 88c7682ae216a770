/*
 * Holds one `AmeliorationManager` per hero, created lazily on first request from cloned infos with
 * the ameliorations that cannot spawn this game filtered out. A refill call is forwarded to each
 * manager created so far.
 */
using System.Collections.Generic;
using System.Linq;

public class AmeliorationsManager
{
    private AmeliorationPrefabs _ameliorationsPrefabs;
    public AmeliorationPrefabs AmeliorationPrefabs => _ameliorationsPrefabs;
    
    private Dictionary<Hero, AmeliorationManager> _heroesAmeliorations;
    
    public AmeliorationsManager(AmeliorationPrefabs ameliorationPrefabs)
    {
        _ameliorationsPrefabs = ameliorationPrefabs;
        _heroesAmeliorations = new Dictionary<Hero, AmeliorationManager>();
    }
    
    private void InitializeNotInstanciatedAmelorationForHero(Hero hero)
    {
        IEnumerable<AmeliorationPrefabs.AmeliorationInfo> ameliorations = _ameliorationsPrefabs.GetClonedAmeliorationInfos(hero);
        // `Where` is deferred, so `CantSpawnForGame` is re-evaluated each time the manager
        // enumerates this sequence.
        ameliorations = ameliorations.Where(a => !a.Amelioration.CantSpawnForGame());
        _heroesAmeliorations.Add(hero, new AmeliorationManager(hero, ameliorations));
    }
    
    public AmeliorationManager GetAmeliorationManager(Hero hero)
    {
        // The first request creates the manager; `Dictionary.Add` is safe here because the key was
        // just checked.
        if (!_heroesAmeliorations.ContainsKey(hero))
            InitializeNotInstanciatedAmelorationForHero(hero);
        return _heroesAmeliorations[hero];
    }

    public void RefillSpawnablesWithNonTakenAndNewlyTakeable()
    {
        // Heroes never requested have no manager yet and are skipped.
        foreach (var manager in _heroesAmeliorations.Values)
        {
            manager.RefillSpawnablesWithNonTakenAndNewlyTakeable();
        }
    }
}
