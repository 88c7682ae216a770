/*
 * Spawns one chest per upgrade prefab in a row, each set for one hero; it runs on Awake and from
 * an editor button.
 */
using NaughtyAttributes;
using UnityEngine;

public class SpawnAllUpgradeChest : MonoBehaviour
{
    [SerializeField] private AmeliorationPrefabs _ameliorationsToSpawn;
    [SerializeField] private Hero _onlyForHero;
    [SerializeField] private GameObject _chestPrefab;

    private void Awake() => DoSpawn();

    [Button]
    public void DoSpawn()
    {
        // Cleared first so repeated spawns replace the row rather than stack on it.
        Clear();

        var position = transform.position;
        foreach (HeroAmelioration heroAmelioration in _ameliorationsToSpawn.GetAllAmeliorationPrefabs())
        {
            var chest = GameObjectFactory.Instantiate(_chestPrefab, position, transform.rotation, transform).GetComponent<AmeliorationChest>();
            chest.SetOnlyForHero(_onlyForHero);
            chest.SetHeroAmelioration(heroAmelioration.Yield());
            chest.Initialize(null);
            // Chests sit one unit apart along this object's right: three upgrades starting at x=0
            // with right (1,0,0) land at 0, 1 and 2.
            position += transform.right;
        }
    }

    [Button]
    public void Clear() => transform.DestroyAllChildren(false);
}
