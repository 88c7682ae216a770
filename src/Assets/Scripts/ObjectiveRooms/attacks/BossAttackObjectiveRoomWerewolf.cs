/*
 * Triggers enemy waves around an objective room's floor button at a fixed rate while the room
 * runs. When the room finishes, it stops the spawner and kills what it spawned.
 */
using UnityEngine;

public class BossAttackObjectiveRoomWerewolf : BossAttackObjectiveRoom
{
    [SerializeField] private EnemyWaveSpawner _waveSpawner = null;
    [SerializeField] private EnemyPrefabs _prefabs;
    [SerializeField] private float _spawnRate = 1f;
    [SerializeField] private int _enemyPerTick = 2;
    [SerializeField] private int _rawLevel = 5;

    private float _time;

    protected override void InternalOnStart(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        _waveSpawner.SetSpawnCenterPosition(objectiveRoom.FloorButton.transform.position);
        // A huge starting value makes the first RunningUpdate exceed the interval, so the first
        // wave comes at once.
        _time = 999999;
    }

    protected override void InternalOnFinish(ObjectiveRooms.ObjectiveRoom objectiveRoom)
    {
        _waveSpawner.StopSpawning();
        _waveSpawner.KillInstanciatedEnemies();
    }

    protected override void RunningUpdate()
    {
        _time += Time.deltaTime;

        // _spawnRate counts waves per second: 1 gives a wave once more than one second has passed.
        if (_time > 1 / _spawnRate)
        {
            _time = 0;
            _waveSpawner.TriggerWave(new EnemyWaveSpawner.WaveInfo()
            {
                EnemyPerTick = _enemyPerTick,
                RawLevel = _rawLevel,
                EnemyPrefabs = _prefabs
            });
        }
    }
}
