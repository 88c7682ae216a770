/*
 * On each awake frame, moves the enemy away from the target that FindTargetAI holds.
 */
using UnityEngine;

public class FleeAI : MovementAI
{
    [SerializeField] private FindTargetAI _findTargetAI;


    protected override void DoAwakeUpdate()
    {
        base.DoAwakeUpdate();

        _enemy.MoveAwayFrom(_findTargetAI.Target, false);
    }
}
