/*
 * Idle pause that finishes after _waitTime seconds. It offers priority -1 only when the boss's
 * last attack was a weapon attack, and null otherwise. SetFinished stops coroutines, cancelling
 * the scheduled finish if the pause ends another way.
 */
using UnityEngine;

public class DragunWaitAI : BossAttackAI<DragunBoss>
{
    [SerializeField] private float _waitTime = 2f;

    public override int? GetStartPriority()
    {
        return _boss.IsWeaponAttack(_boss.LastAttack) ? -1 : null;
    }
    public override bool CanBeInterrupted()
    {
        return true;
    }
    public override void StartAI()
    {
        base.StartAI();
        CoroutineUtils.StartCoroutineDoAfterXSec(this, _waitTime, () =>
        {
            SetFinished();
        });
    }
    protected override void SetFinished()
    {
        base.SetFinished();

        StopAllCoroutines();
    }

}
