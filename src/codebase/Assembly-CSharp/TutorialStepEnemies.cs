/*
 * Step that spawns from its manual spawners on start. It finishes on the first frame in which none
 * of its spawners has a spawned enemy left.
 */
using System.Linq;
using UnityEngine;

public class TutorialStepEnemies : TutorialStep
{
    [SerializeField]
    private EnemySpawner[] _enemySpawners;

    public override void StartStep()
    {
        base.StartStep();
        foreach (var enemySpawner in _enemySpawners)
        {
            if (enemySpawner.GetSpawnAt() == EnemySpawner.SpawnAt.Manual)
                enemySpawner.DoSpawn();
        }
    }

    void Update()
    {
        if (!IsStarted || IsFinished)
        {
            return;
        }

        if (!_enemySpawners.Any(e => e.GetSpawnedEnemies().Any()))
        {
            FinishStep();
        }
    }
}
