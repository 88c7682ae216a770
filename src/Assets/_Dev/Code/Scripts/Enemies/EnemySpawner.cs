/*
 * Spawns a group of enemy prefabs at random points around this object, either at Start or when
 * other code calls DoSpawn. DoSpawn picks a level, asks an EnemyPrefabs set or a level balancer
 * which prefabs match it, and hands each to DoSpawnOneEnemy. DoSpawnOneEnemy places the enemy and
 * instantiates it now, or after _invocationDelay through a coroutine. InvokeEnemy parents the new
 * object, records its Enemy and applies the optional wake and health settings. Afterwards the
 * spawner can remove its own GameObject, and it keeps a list of spawned enemies that
 * GetSpawnedEnemies returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Only Start is acted on here; the other values are just reported through GetSpawnAt.
    /// </summary>
    public enum SpawnAt
    {
        Manual,
        Start,
        Generate
    }
    [SerializeField]
    private float _radius = 0.5f;
    [SerializeField]
    private EnemyPrefabs _enemyPrefabsOverride;
    [SerializeField]
    private int _minLevel = 1;
    public int MinLevel => _minLevel;
    [SerializeField]
    private int _maxLevel = 5;
    public int MaxLevel => _maxLevel;
    [SerializeField]
    private SpawnAt _spawnAt = SpawnAt.Generate;
    [SerializeField]
    private bool _awakeEnemies;
    /// <summary>
    /// These three are applied to spawned enemies only when HasValue is true; otherwise the
    /// prefab's own setting stays.
    /// </summary>
    [SerializeField]
    private SN<bool> _enemiesCanBeAwake = null;
    [SerializeField]
    private SN<bool> _enemiesAreImmuneByDefault = null;
    [SerializeField]
    private SN<bool> _enemiesAreIgnoreByDefault = null;
    [SerializeField]
    private bool _balanceWithPlayerCount = true;
    [SerializeField]
    private GameObject _vfxPrefab;
    [SerializeField]
    private bool _destroyThisGameObjectAfterSpawn = true;
    [TooltipAttribute("Put that to false if you want to avoid memory leak if it is used multiple times without ever calling GetEnemiesSpawned.")]
    [SerializeField]
    private bool _keepSpawnedEnemies = true;
    /// <summary>
    /// Grows with each spawn while _keepSpawnedEnemies is on; dead entries are pruned only when
    /// GetSpawnedEnemies is called.
    /// </summary>
    private List<Enemy> _spawnedEnemies = new List<Enemy>();
    [SerializeField]
    private float _invocationDelay;
    [SerializeField]
    private ParentKind _parentKind;

    private enum ParentKind
    {
        ThisParent,
        NoRoomParent,
        CorrectRoomParent
    }

    public SpawnAt GetSpawnAt()
    {
        return _spawnAt;
    }

    private void Awake()
    {

    }

    private void Start()
    {
        if (_spawnAt == SpawnAt.Start)
        {
            DoSpawn();
        }
    }

    [Button(enabledMode: EButtonEnableMode.Playmode)]
    public List<GameObject> DoSpawn(EnemyPrefabs defaultEnemyPrefabs = null, System.Random random = null, EnemyLevelBalancer enemyLevelBalancer = null)
    {
        if (random == null)
        {
            random = Globals.Instance.AllRandom;
        }

        // A prefab set on this spawner wins over the one passed in; with neither, nothing spawns
        // and an empty list comes back.
        var enemyPrefabs = defaultEnemyPrefabs;
        if (_enemyPrefabsOverride != null)
        {
            enemyPrefabs = _enemyPrefabsOverride;
        }

        if (enemyPrefabs == null)
        {
            Debug.LogError($"{name}: No Enemy prefabs so can't spawn");
            return new List<GameObject>();
        }
        // System.Random.Next has an exclusive upper bound, hence the +1: with levels 1 to 5 it
        // returns 1 through 5. Equal bounds skip the draw, which leaves the random sequence
        // untouched.
        var randomLevel = _minLevel == _maxLevel ? _minLevel : random.Next(_minLevel, _maxLevel + 1);
        List<GameObject> enemiesPrefabsSpawned;
        if (_balanceWithPlayerCount)
        {
            if (enemyLevelBalancer != null)
            {
                enemiesPrefabsSpawned = enemyLevelBalancer.GetEnemiesForLevel(randomLevel, enemyPrefabs, random);
            }
            else
            {
                // Without a balancer, the level is first rounded through GlobalSettings and then
                // passed by ref, so GetEnemiesForLevel can change it.
                var balanceRawLevel = GlobalSettings.RoundedBalanceLevel(randomLevel);
                enemiesPrefabsSpawned = enemyPrefabs.GetEnemiesForLevel(ref balanceRawLevel, random);
            }
        }
        else
        {
            enemiesPrefabsSpawned = enemyPrefabs.GetEnemiesForLevel(ref randomLevel, random);
        }

        List<GameObject> enemiesSpawned = new List<GameObject>();

        foreach (var enemyPrefab in enemiesPrefabsSpawned)
        {
            var enemySpawned = DoSpawnOneEnemy(enemyPrefab, random);
            // A delayed or failed spawn returns null, so with _invocationDelay above zero this
            // list stays empty even though enemies appear later.
            if (enemySpawned)
            {
                enemiesSpawned.Add(enemySpawned);
            }
        }

        if (_destroyThisGameObjectAfterSpawn)
        {
            // When spawns are delayed, destruction is delayed too, so the pending spawn coroutines
            // on this object get to run.
            if (_invocationDelay > 0)
            {
                StartCoroutine(DestroyAfterDelay(_invocationDelay));
            }
            else
            {
                GameObjectFactory.Destroy(gameObject);
            }
        }

        return enemiesSpawned;
    }

    public GameObject DoSpawnOneEnemy(GameObject enemyPrefab, System.Random random = null)
    {
        if (random == null)
        {
            random = Globals.Instance.AllRandom;
        }
        var randomPositionX = random.NextFloat(-1f, 1f);
        var randomPositionY = random.NextFloat(-1f, 1f);
        // Both offsets are drawn between -1 and 1 and scaled by _radius. With a radius of 0.5,
        // enemies land within a square of side 1 centred here, not inside the sphere drawn by the
        // gizmo.
        var randomPosition = new Vector3(randomPositionX, 0, randomPositionY) * _radius;
        var targetPosition = transform.position + randomPosition;
        float randomRotation = random.NextFloat(0f, 360f);
        Quaternion rotation = Quaternion.Euler(0f, randomRotation, 0f);

        // The effect appears at once at the final position, before any invocation delay.
        if (_vfxPrefab)
        {
            GameObjectFactory.Instantiate(_vfxPrefab, targetPosition, rotation, Globals.Instance.CurrentLevel.NoRoomParent);
        }

        if (_invocationDelay > 0)
        {
            StartCoroutine(InvokeEnemyWithDelay(_invocationDelay, enemyPrefab, targetPosition, rotation));
        }
        else
        {
            return InvokeEnemy(enemyPrefab, targetPosition, rotation);
        }

        return null;
    }

    private GameObject InvokeEnemy(GameObject enemyPrefab, Vector3 position, Quaternion rotation)
    {
        Transform parent;

        switch (_parentKind)
        {
            case ParentKind.ThisParent:
                parent = transform.parent;
                break;
            case ParentKind.NoRoomParent:
                parent = Globals.Instance.CurrentLevel.NoRoomParent;
                break;
            case ParentKind.CorrectRoomParent:
                parent = Globals.Instance.GetRoomTransformAtPosition(position);
                break;
            default:
                throw new NotImplementedEnumException(_parentKind);
        }

        var enemySpawned = GameObjectFactory.Instantiate(enemyPrefab, position, rotation, parent);
        Enemy enemy = enemySpawned.GetComponent<Enemy>();

        // The instantiated object stays in the scene even without an Enemy; only the return value
        // and the recorded list leave it out.
        if (!enemy)
        {
            Debug.LogWarning($"No enemy on specified prefab: {enemyPrefab}");
            return null;
        }

        if (_keepSpawnedEnemies)
        {
            _spawnedEnemies.Add(enemy);
        }
        if (_awakeEnemies)
        {
            enemy.WakeUp(false);
        }
        if (_enemiesCanBeAwake.HasValue)
        {
            enemy.SetCanBeAwake(_enemiesCanBeAwake.Value);
        }

        if (enemy.TryGetComponent(out Health health))
        {
            if (_enemiesAreImmuneByDefault.HasValue)
            {
                health.SetDefaultImuneValue(_enemiesAreImmuneByDefault.Value);
            }

            if (_enemiesAreIgnoreByDefault.HasValue)
            {
                health.SetDefaultIgnoreValue(_enemiesAreIgnoreByDefault.Value);
            }
        }



        return enemySpawned;
    }

    private IEnumerator InvokeEnemyWithDelay(float delay, GameObject enemyPrefab, Vector3 position, Quaternion rotation)
    {
        yield return new WaitForSeconds(delay);
        InvokeEnemy(enemyPrefab, position, rotation);

        yield return 0;
    }

    private IEnumerator DestroyAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        // The extra frame lets the InvokeEnemyWithDelay coroutines finish spawning before this
        // object goes, since they wait the same delay and started earlier.
        yield return null;
        GameObjectFactory.Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue.CloneWithAlpha(0.25f);
        Gizmos.DrawSphere(transform.position, _radius);
    }

    public IEnumerable<Enemy> GetSpawnedEnemies()
    {
        if (!_keepSpawnedEnemies)
        {

            Debug.LogError(gameObject.GetFullPath() + " - Enemies not kept so you will get an empty list. Put the _keepSpawnedEnemies flag on true.");
        }
        // Unity objects compare as false once destroyed, so this drops dead enemies and stores the
        // pruned list back.
        _spawnedEnemies = _spawnedEnemies.Where(e => e).ToList();
        return _spawnedEnemies;
    }

    public void SetLevel(int minLevel, int maxLevel = -1)
    {
        _minLevel = minLevel;
        // A max of -1 means a single level: SetLevel(3) gives a range of 3 to 3.
        _maxLevel = maxLevel == -1 ? minLevel : maxLevel;
    }

    public void SetEnemyPrefabsOverride(EnemyPrefabs enemyPrefabsOverride)
    {
        _enemyPrefabsOverride = enemyPrefabsOverride;
    }
}
