/*
 * Calls the spawner's DoSpawn once per period of 1/_spawnRate seconds, each time with probability
 * _chanceToSpawn. A negative initial time picks a random starting phase within the first period.
 */
using NaughtyAttributes;
using UnityEngine;

public class ContinuousEnemySpawn : MonoBehaviour
{
    [SerializeField]
    private EnemySpawner _spawner;
    [SerializeField]
    private float _spawnRate = 1f;
    [SerializeField, Label("Initial time"), Tooltip("if < 0: random initialization time")]
    private float _time;
    [SerializeField]
    private float _chanceToSpawn = 1f;

    public EnemySpawner Spawner => _spawner;
    public float SpawnRate => _spawnRate;

    private void Awake()
    {
        if (_time < 0f)
        {
            _time = Random.Range(0f, 1f / _spawnRate);
        }
    }

    private void Update()
    {
        _time += Time.deltaTime;

        // At rate 2 the period is 0.5 s. Resetting to 0 drops any overshoot. A rate of 0 gives an
        // infinite period, so nothing spawns.
        if (_time > 1f / _spawnRate)
        {
            _time = 0;

            if (_chanceToSpawn >= 1f || Random.value <= _chanceToSpawn)
                _spawner.DoSpawn();
        }
    }

    public void SetSpawnRate(float value)
    {
        _spawnRate = value;
    }
}
