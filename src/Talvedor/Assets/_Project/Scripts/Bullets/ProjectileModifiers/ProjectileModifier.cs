/*
 * Base class for projectile behaviours. The projectile calls these hooks around its collision
 * handling.
 */
using UnityEngine;

public abstract class ProjectileModifier : MonoBehaviour
{
    protected Projectile _projectile;
    protected RangeWeapon _parentWeapon;

    /// <summary>
    /// Must run before the other hooks, because they read _projectile and _parentWeapon. Overrides
    /// call base first.
    /// </summary>
    public virtual void Initialize(Projectile projectile)
    {
        _parentWeapon = projectile.GetParentWeapon();
        _projectile = projectile;
    }

    public virtual void BeforeApplyCollisionWith(GameObject other, Vector3 contactPoint, Vector3 normal)
    {
    }

    public virtual void ApplyCollisionWith(GameObject other, float damageDealt, bool letalBullet)
    {
    }

    public virtual void AfterHandleCollisions()
    {
    }
}
