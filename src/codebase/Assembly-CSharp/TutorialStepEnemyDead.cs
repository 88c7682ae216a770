/*
 * Step that finishes when a given enemy loses its last life. It finishes at once if the enemy is
 * missing or already dead when the step starts.
 */
using UnityEngine;

public class TutorialStepEnemyDead : TutorialStep
{
    [SerializeField]
    private Enemy _target;

    public override void StartStep()
    {
        base.StartStep();
        if (!_target)
        {
            FinishStep();
            return;
        }

        var healthComponent = _target.GetComponent<Health>();
        if (healthComponent.IsDead)
        {
            FinishStep();
            return;
        }
        healthComponent.OnLastLifeRemoved += OnLastLifeRemoved;
    }

    private void OnLastLifeRemoved(Health health, Component component)
    {
        FinishStep();
    }
}
