/*
 * Each awake update reads the target held by _findTargetAI and attacks it when the subclass says
 * it is attackable. Otherwise, if a props detector is set, it attacks while facing a prop that has
 * overlapped the detector for over a second. Subclasses supply the attackability test and the
 * attack itself. The weapon is initialized in Awake, activated on wake-up and handed to
 * GameObjectFactory.Destroy on destroy, and the props detector stays off until wake-up.
 */
using System.Linq;
using UnityEngine;

public abstract class WeaponAI : MovementAI
{
    [SerializeField]
    protected Weapon _weapon;
    [SerializeField]
    private FindTargetAI _findTargetAI;
    [TooltipAttribute("Can be left at null if we don't care about props")]
    [SerializeField]
    private ColliderKeeper _propsDetectorCollider;

    protected abstract bool TargetIsAttackable(GameObject target);

    protected abstract void Attack(GameObject target);

    protected override void Awake()
    {
        base.Awake();
        _weapon.Initialize(gameObject);
        if (_propsDetectorCollider != null)
        {
            _propsDetectorCollider.SetEnabled(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameObjectFactory.Destroy(_weapon);
    }

    protected override void OnWakeUp()
    {
        base.OnWakeUp();
        _weapon.SetActive();
        if (_propsDetectorCollider != null)
        {
            _propsDetectorCollider.SetEnabled(true);
        }
    }

    protected override void DoAwakeUpdate()
    {
        base.DoAwakeUpdate();

        GameObject target = _findTargetAI.Target;
        if (target == null)
        {
            return;
        }

        // Flattened to the ground plane so facing the target never tilts the body up or down.
        var differenceToTarget = (target.transform.position - transform.position).WithY(0);

        bool targetAttacked = false;

        var rotationable = GetComponent<Rotationable>();

        if (TargetIsAttackable(target))
        {
            targetAttacked = true;
            Attack(target);
        }
        else if (_propsDetectorCollider != null)
        {
            var minimalOverlapTimeInSec = 1f;
            // Props carrying an Explosable component are skipped, so the pick is the first other
            // prop overlapped for more than one second.
            var overlappedProp = _propsDetectorCollider.GetGameObjectsInCollisionForMoreThan(minimalOverlapTimeInSec).FirstOrDefault(p => p.GetComponent<Explosable>() == null);
            if (overlappedProp)
            {
                targetAttacked = false;
                if (rotationable != null)
                {
                    rotationable.LookAt(overlappedProp.transform.position);
                }
                Attack(target);
            }
        }

        if (rotationable != null)
        {
            Vector3 lookAtDirection;
            // The body faces the target only after a direct attack. In every other case it turns
            // toward its velocity, and this LookAt is called after any earlier LookAt made this
            // update.
            if (targetAttacked)
            {
                lookAtDirection = differenceToTarget.WithY(0);
            }
            else
            {
                // look where its going
                lookAtDirection = _enemy.GetVelocity();
            }
            rotationable.LookAt(transform.position + lookAtDirection);
        }
    }

}
