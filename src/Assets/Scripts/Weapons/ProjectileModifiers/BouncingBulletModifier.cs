/*
 * Makes a projectile bounce off hard surfaces up to _reboundMaxCount times by reflecting its
 * forward direction around the contact normal. Initialize turns off DieOnHardSurface so walls do
 * not kill it. Each bounce briefly ignores the surface it hit, restarts the distance count and
 * stops using the shooter's position for range. Once no rebounds are left, AfterHandleCollisions
 * turns wall death back on, so the next hard surface kills the projectile.
 */
using UnityEngine;

/// <summary>
/// Please set the projectile to have multiple hits available
/// </summary>
public class BouncingBulletModifier : ProjectileModifier
{
    [SerializeField]
    private int _reboundMaxCount = 2;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);
        projectile.DieOnHardSurface = false;
    }

    public override void BeforeApplyCollisionWith(GameObject other, Vector3 contactPoint, Vector3 normal)
    {
        base.BeforeApplyCollisionWith(other, contactPoint, normal);

        // With no rebounds left, the collision is handled like a normal wall hit.
        if (_reboundMaxCount <= 0)
        {
            return;
        }

        if (Projectile.IsHardSurface(other))
        {
            // Example: a forward of (1,0,0) against a wall normal of (-1,0,0) becomes (-1,0,0), a
            // straight reversal.
            _projectile.transform.forward = Vector3.Reflect(_projectile.transform.forward, normal);
            _projectile.AddDontCollideWith(other);
            // The wall is ignored for 0.1 seconds so the projectile cannot hit it again while
            // leaving. The callback checks that the projectile still exists before removing the
            // wall from the ignore list.
            CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.1f, () =>
            {
                if (_projectile)
                {
                    _projectile.RemoveDontCollideWith(other);
                }
            });
            _projectile.ResetDistanceDone();
            _projectile.SetComputeRangeWithParentPosition(false);
            _reboundMaxCount--;
        }
    }

    /// <summary>
    /// With the default of 2, the second bounce brings the count to 0 and wall death is turned back
    /// on. Because this runs after the kill decision, that bounce still happens, and the following
    /// wall kills the projectile.
    /// </summary>
    public override void AfterHandleCollisions()
    {
        base.AfterHandleCollisions();
        if (_reboundMaxCount <= 0)
        {
            _projectile.DieOnHardSurface = true;
        }
    }
}
