/*
 * Debug scene controller for load testing, driven by UI buttons. It cycles the enemy prefab sets
 * used by continuous spawners and scales their spawn rate. It can also destroy all awake enemies,
 * reload the "stress" scene, free unused assets, and hand out random upgrades to the listed
 * heroes. Each hero gets its own big and small upgrade manager, built from cloned upgrade infos,
 * so draws for one hero do not use up another's pool. Buttons are wired in Awake, which also
 * applies the first enemy set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class StressTestGame : MonoBehaviour
{
    [SerializeField] Button _reloadSceneButton=null;
    [SerializeField] Button _unloadUnusedAssetsButton = null;

    [Header("Enemies Spawn")]
    [SerializeField] ContinuousEnemySpawn[] _continuousEnemySpawns = null;
    [SerializeField] EnemyPrefabs[] _enemyPrefabs = null;
    /// <summary>
    /// Index into _enemyPrefabs. It wraps back to 0 after the last set.
    /// </summary>
    int _currentEnemiesLevel;
    [SerializeField] Button _spawnLessButton = null;
    [SerializeField] Button _spawnMoreButton = null;
    [SerializeField] Button _nextLevelEnemiesButton = null;
    [SerializeField] Button _killAllButton = null;

    [Header("Updades")]
    [SerializeField] Hero[] _heroes = null;
    AmeliorationManager[] _bigAmeliorationManagers;
    AmeliorationManager[] _smallAmeliorationManagers;
    [SerializeField] AmeliorationPrefabs _smallAmeliorations = null;
    [SerializeField] AmeliorationPrefabs _bigAmeliorations = null;
    [SerializeField] Button _give5AmeliorationsButton = null;
    [SerializeField] Button _give10AmeliorationsButton = null;
    [SerializeField] Button _give20AmeliorationsButton = null;

    System.Random _random;

    void Awake()
    {
        Debug.Log("Initializing stress test game");

        // Starting at -1 lets the first OnNextLevelClicked move to set 0 and push it to every
        // spawner. This call uses _nextLevelEnemiesButton's text, so the button must be assigned.
        _currentEnemiesLevel = -1;
        OnNextLevelClicked();

        _bigAmeliorationManagers = new AmeliorationManager[_heroes.Length];
        _smallAmeliorationManagers = new AmeliorationManager[_heroes.Length];

        for (int i = 0; i < _heroes.Length; i++)
        {
            // Each hero gets cloned upgrade infos, so picks made for one hero leave the others'
            // pools untouched.
            _bigAmeliorationManagers[i] = new AmeliorationManager(_heroes[i], _bigAmeliorations.GetClonedAmeliorationInfos(_heroes[i]));
            _smallAmeliorationManagers[i] = new AmeliorationManager(_heroes[i], _smallAmeliorations.GetClonedAmeliorationInfos(_heroes[i]));
        }
        _random = new System.Random();

        _spawnLessButton.onClick.AddListener(OnSpawnLessClicked);
        _spawnMoreButton.onClick.AddListener(OnSpawnMoreClicked);
        _killAllButton.onClick.AddListener(OnKillAllClicked);
        _unloadUnusedAssetsButton.onClick.AddListener(OnUnloadUnusedAssetsClicked);
        _nextLevelEnemiesButton.onClick.AddListener(OnNextLevelClicked);
        _reloadSceneButton.onClick.AddListener(OnReloadSceneClicked);
        _give5AmeliorationsButton.onClick.AddListener(() => GiveAmeliorations(5));
        _give10AmeliorationsButton.onClick.AddListener(() => GiveAmeliorations(10));
        _give20AmeliorationsButton.onClick.AddListener(() => GiveAmeliorations(20));
    }

    void OnUnloadUnusedAssetsClicked()
    {
        StartCoroutine(UnloadUnusedAssetsCoroutine());
    }

    IEnumerator UnloadUnusedAssetsCoroutine()
    {
        Debug.Log("Cleaning up...");
        // Reusable objects are cleaned up first so assets they hold can be unloaded. The coroutine
        // then waits for the async unload to finish.
        Globals.Instance.CleanupReusables();

        yield return Resources.UnloadUnusedAssets();
        Debug.Log("Cleanup done");
    }

    void OnReloadSceneClicked()
    {
        SceneManager.LoadScene("stress");
    }

    void OnKillAllClicked()
    {
        foreach (var enemy in Globals.Instance.CurrentLevel.EnemyAwakeParent.GetChildren())
        {
            GameObjectFactory.Destroy(enemy.gameObject);
        }
    }

    void OnNextLevelClicked()
    {
        // Wraps with mod. With 3 sets, going from index 2 gives 0.
        _currentEnemiesLevel = MathUtils.mod(_currentEnemiesLevel + 1, _enemyPrefabs.Length);
        foreach (var enemySpawn in _continuousEnemySpawns)
        {
            Debug.Log("Set prefabs of " + enemySpawn.name + " to " + _enemyPrefabs[_currentEnemiesLevel].name);

            enemySpawn.Spawner.SetEnemyPrefabsOverride(_enemyPrefabs[_currentEnemiesLevel]);
        }
        _nextLevelEnemiesButton.GetComponentInChildren<TMPro.TMP_Text>().text = $"Next Level ({_currentEnemiesLevel})";
    }

    /// <summary>
    /// Each of the count rounds gives at most one big and one small upgrade while the pools have
    /// any left. A hero can get up to 2 × count upgrades, and fewer once a pool runs out.
    /// </summary>
    void GiveAmeliorations(int count)
    {
        for (int heroIndex = 0; heroIndex < _heroes.Length; heroIndex++)
        {
            Debug.Log($"Giving {count} upgrades to hero #{heroIndex}");

            for (int ameliorationIndex = 0; ameliorationIndex < count; ameliorationIndex++)
            {
                if (_bigAmeliorationManagers[heroIndex].HaveSpawnableAmeliorationLeft())
                {
                    var bigAmelioration = _bigAmeliorationManagers[heroIndex].GetRandomSpawnableAmeliorations(_random);
                    bigAmelioration.ApplyOn(_heroes[heroIndex], true);
                    Debug.Log($"Give big {bigAmelioration.Name}");
                }
                if (_smallAmeliorationManagers[heroIndex].HaveSpawnableAmeliorationLeft())
                {
                    var smallAmelioration = _smallAmeliorationManagers[heroIndex].GetRandomSpawnableAmeliorations(_random);
                    smallAmelioration.ApplyOn(_heroes[heroIndex], true);
                    Debug.Log($"Give small {smallAmelioration.Name}");
                }
            }
        }
    }

    void OnSpawnMoreClicked()
    {
        foreach (var enemySpawn in _continuousEnemySpawns)
        {
            // Scaling by 1.25 and dividing by it cancel each other: 2 becomes 2.5, then 2 again.
            // The log reads the first spawner, so at least one is needed.
            enemySpawn.SetSpawnRate(enemySpawn.SpawnRate * 1.25f);
        }
        Debug.Log($"New spawn rate: {_continuousEnemySpawns[0].SpawnRate}");
    }

    void OnSpawnLessClicked()
    {
        foreach (var enemySpawn in _continuousEnemySpawns)
        {
            enemySpawn.SetSpawnRate(enemySpawn.SpawnRate / 1.25f);
        }
        Debug.Log($"New spawn rate: {_continuousEnemySpawns[0].SpawnRate}");
    }
}
