/*
 * A projectile moved by hand along its forward axis each frame. Each step box-casts from the
 * previous position over the distance just travelled, so nothing it passed is skipped. Hits are
 * handled nearest first until the bullet dies.
 */
using System.Linq;
using UnityEngine;
using Unity.Profiling;

public class Bullet : Projectile
{
    [SerializeField] private Vector3 _size = Vector3.one * 0.25f;
    private int _collideLayerMask;
    public int ColliderLayerMask => _collideLayerMask;

    private static readonly ProfilerMarker _profileBoxCast = new ProfilerMarker("Bullet.BoxCast");
    private static readonly ProfilerMarker _profileHandleCollision = new ProfilerMarker("Bullet.HandleCollision");

    public override void SetWeapon(RangeWeapon parent, SetWeaponArgs setWeaponArgs)
    {
        base.SetWeapon(parent, setWeaponArgs);
        // The mask comes from this bullet's own layer, computed once it is attached to a weapon.
        _collideLayerMask = PhysicsUtils.GetCollideMaskForLayer(gameObject.layer);
    }

    /// <summary>
    /// A buffer shared by every bullet. A cast keeps at most 10 hits, and results must be read
    /// before the next cast overwrites them.
    /// </summary>
    private static RaycastHit[] _hits = new RaycastHit[10];

    private (RaycastHit[] hits, int nbHit) BoxCastAll(Vector3 origin, float distance, int colliderMask)
    {
        Vector3 direction = transform.forward;
        Vector3 halfExtents = _size * 0.5f;
        Quaternion orientation = transform.rotation;

        int nbHit = Physics.BoxCastNonAlloc(origin, halfExtents, direction, _hits,
            orientation, distance, colliderMask);
        return (_hits, nbHit);
    }

    /// <summary>
    /// Casts over the range still left. With onlyOtherTeam set, Team must have a value, because
    /// .Value is read.
    /// </summary>
    public bool GonnaHit(bool onlyOtherTeam = false)
    {
        float distance = _range - GetDistanceDone();
        int layerMask;
        if (onlyOtherTeam)
        {
            layerMask = 1 << this.Team.Value.GetOtherTeamLayer();
        }
        else
        {
            layerMask = _collideLayerMask;
        }
        int nbHit = BoxCastAll(transform.position, distance, layerMask).nbHit;
        return nbHit > 0;
    }

    protected override void Update()
    {
        base.Update();
        if (IsDead)
        {
            return;
        }
        
        //  Movement
        Vector3 previousPosition = transform.position;
        Vector3 newPosition = previousPosition + transform.forward * (_speed * Time.deltaTime);
        transform.position = newPosition;
        if (_speedAcceleration != null)
        {
            // Acceleration compounds per frame: speed 10, acceleration 0.5 and a frame time of
            // 0.02 give 10.1.
            _speed += _speed * _speedAcceleration.Value * Time.deltaTime;
        }
        float movementDistance = (newPosition - previousPosition).magnitude;
        
        //  Collision detection
        var origin = previousPosition;
        RaycastHit[] result;
        int nbHit;
        using (_profileBoxCast.Auto())
        {
            (result, nbHit) = BoxCastAll(origin, movementDistance, _collideLayerMask);
            if (nbHit == 0)
            {
                return;
            }
        }

        //  There is collisions
        using (_profileHandleCollision.Auto())
        {
            // The non-alloc cast does not sort its hits, so they are ordered here. The loop stops
            // once the bullet dies, so farther hits are not handled.
            foreach (var hit in result.Take(nbHit).OrderBy(h => h.distance))
            {
                if (IsDead)
                {
                    break;
                }
                if (hit.collider)
                {
                    HandleCollision(hit.collider, hit.point, hit.normal);
                }
            }
        }
    }

    protected override void OnRangeExceeded()
    {
        // Unlike Arrow, a bullet is removed as soon as it exceeds its range.
        Kill();
    }

    protected override void InternalKill()
    {
        GameObjectFactory.Destroy(gameObject);
    }

    //  Warning: editor only
    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red.CloneWithAlpha(0.25f);
        Gizmos.DrawCube(transform.position, _size);
    }
}
