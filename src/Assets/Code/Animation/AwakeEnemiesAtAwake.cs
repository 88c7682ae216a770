/*
 * In Awake, wakes every enemy the assigned spawner has already spawned, passing on the wake-others
 * and force flags. Optionally, it also switches off each enemy's default immunity through its
 * Health component, if it has one.
 */
using UnityEngine;

public class AwakeEnemiesAtAwake : MonoBehaviour
{
    [SerializeField]
    private EnemySpawner _enemySpawner;
    [SerializeField]
    private bool _wakeOthers;
    [SerializeField]
    private bool _force;
    [SerializeField]
    [Tooltip("Can be usefull if enemies are force sleeping and you don't want heroes to be able to attack them")]
    private bool _removeDefaultImmunity;

    private void Awake()
    {
        var enemies = _enemySpawner.GetSpawnedEnemies();
        foreach (Enemy enemy in enemies)
        {
            enemy.WakeUp(_wakeOthers, _force);
            if (_removeDefaultImmunity && enemy.TryGetComponent(out Health health))
            {
                health.SetDefaultImuneValue(false);
            }
        }
    }
}
