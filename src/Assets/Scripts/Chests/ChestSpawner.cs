/*
 * Decides once, with a chance that grows with the number of heroes, whether a random chest prefab
 * appears at this spot, assigns it round-robin to a hero unless it serves all heroes, then
 * destroys the spawner itself.
 */
using System;
using System.Linq;
using UnityEngine;

public class ChestSpawner : MonoBehaviour
{
    [SerializeField]
    private float _changeToSpawnPerPlayer = 0.1f;
    [SerializeField]
    private GameObject[] _chestPrefabs;
    [SerializeField]
    private bool _forAllHero;
    [SerializeField]
    private bool _doSpawnOnAwake;

    private bool _spawnDone;

    private bool _initializationComplete = false;

    private Chest _chest;

    public bool SpawnDone => _spawnDone;

    private void Awake()
    {
        if (_doSpawnOnAwake)
        {
            DoSpawn();
        }
    }

    /// <summary>
    /// Returns true when a chest was created. The chance is _changeToSpawnPerPlayer times the hero
    /// count: 0.1 with 3 heroes gives 0.3, so a draw of 0.45 destroys the spawner and returns
    /// false.
    /// </summary>
    public bool DoSpawn(System.Random random = null)
    {
        // A second call logs an error and returns false.
        if (_spawnDone) { Debug.LogError($"Spawn already done"); return false; }
        _spawnDone = true;

        random ??= Globals.Instance.AllRandom;

        var heroesList = Globals.Instance.GetAllHeroes().ToList();
        var changeToSpawn = _changeToSpawnPerPlayer * heroesList.Count();
        if (random.NextDouble() > changeToSpawn)
        {
            GameObjectFactory.Destroy(gameObject);
            return false;
        }

        _initializationComplete = true;
        var chestPrefab = _chestPrefabs.TakeOneRandom(random);
        // The chest gets the spawner's parent, not the spawner, so it outlives the spawner's
        // destruction.
        var chestGameObject = GameObjectFactory.Instantiate(chestPrefab, transform.position, transform.rotation, transform.parent);
        chestGameObject.name = gameObject.name + " - chest";
        _chest = chestGameObject.GetComponent<Chest>();

        if (!_forAllHero)
        {
            // Round-robin shared through the level: with 3 heroes and a last index of 2, this
            // chest goes to hero 0.
            Globals.Instance.CurrentLevel.LastHeroIndexToGotChest = (Globals.Instance.CurrentLevel.LastHeroIndexToGotChest + 1) % heroesList.Count();
            var onlyForHero = heroesList[Globals.Instance.CurrentLevel.LastHeroIndexToGotChest];
            // SetOnlyForHero must come before the chest is initialized.
            _chest.SetOnlyForHero(onlyForHero);
        }



        if (_initializationComplete)
        {
            //no more used
            GameObjectFactory.Destroy(gameObject);
            return true;
        }

        return true;
    }


    private void OnDrawGizmos()
    {
        // Draws a translucent green box in the spawner's local space with its bottom on the pivot
        // (center 0.125 up, height 0.25).
        Gizmos.matrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Gizmos.color = Color.green.CloneWithAlpha(0.6f);
        Gizmos.DrawCube(Vector3.up * 0.125f, new Vector3(0.5f, 0.25f, 0.25f));
    }
}
