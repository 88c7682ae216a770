/*
 * Switches the ground trap's damage collider, optional zone applier and NavMesh obstacle on when
 * damage begins and off on Reset. Stopping does not disable them, so they stay active until the
 * cycle ends. SetDamage expects the damage collider to be assigned.
 */
using UnityEngine;
using UnityEngine.AI;

public class TrapOnGround : TrapWithPreparationTime
{
    [SerializeField]
    private DamagePerSecondCollider _damagePerSecondsCollider;
    [SerializeField]
    private EntityModifierZoneApplier _zoneApplier;
    [SerializeField]
    private NavMeshObstacle _obstacle;

    protected override void Reset()
    {
        base.Reset();

        if (_damagePerSecondsCollider)
        {
            _damagePerSecondsCollider.enabled = false;
        }

        if (_zoneApplier)
        {
            _zoneApplier.enabled = false;
        }

        if (_obstacle)
        {
            _obstacle.enabled = false;
        }
    }

    protected override void SetDamage()
    {
        base.SetDamage();

        _damagePerSecondsCollider.enabled = true;
        if (_zoneApplier)
        {
            _zoneApplier.enabled = true;
        }

        if (_obstacle)
        {
            _obstacle.enabled = true;
        }
    }
}
