/*
 * Steers a projectile toward a target by turning it around the Y axis at a fixed angular speed
 * each frame. While it has no target, Update searches at most once every 0.1 s, and it skips the
 * search when the bullet is already going to hit something. Hero-team projectiles choose from
 * attackable enemies ordered by angle. Other projectiles take the target that
 * Globals.GetCloserEnemiesTarget returns for their position. A target that has been hit goes into
 * an ignore list and is cleared, so later searches pick other objects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HomingProjectileModifier : ProjectileModifier
{
    [SerializeField]
    private float _angularSpeed = 180;
    [SerializeField]
    private float _searchAngle = 45;
    [SerializeField]
    [ReadOnlyField]
    private GameObject _target;
    /// <summary>
    /// Objects already hit by this projectile. Later hero-team searches never pick them again.
    /// </summary>
    private List<GameObject> _toIgnore = new List<GameObject>();

    private Hero _hero;
    /// <summary>
    /// Minimum time in seconds between two target searches while no target is held.
    /// </summary>
    private const float TargetSearchMaxTime = 0.1f;
    private float _lastTargetSearchTime;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);

        if (_parentWeapon)
        {
            _hero = _parentWeapon.GetParent().GetComponent<Hero>();
        }
    }

    private float GetAngleTo(Vector3 position)
    {
        return transform.GetForwardDeltaYSignedAngleWith(position);
    }

    private void SearchAndUpdateTarget()
    {
        // The distance the projectile still has to travel is used as the search radius.
        float distance = _projectile.GetDistanceLeftToDo();

        if ((int)_projectile.GetComponent<HaveTeam>().Team == (int)Team.Hero)
        {
            GameObject owner = null;

            if (_parentWeapon)
                owner = _parentWeapon.GetParent();

            Globals.GetAttackableEnemiesOption option = new Globals.GetAttackableEnemiesOption()
            {
                OnlyAwake = false,
                NoWall = true,
                UnderAngle = _searchAngle,
                OrderBy = Globals.GetAttackableEnemiesOption.OrderByKind.Angle,
                NoImune = true,
                IsNotImuneTo = owner,
                ColorShieldInPriority = _hero
            };

            IEnumerable<GameObject> objectsToIgnoreFiltered = Globals.Instance.GetAttackableCloseEnemies(_projectile.gameObject, distance, option).Where(c => !_toIgnore.Contains(c.gameObject));
            
            // Prefers the first candidate, in angle order, with no wall between it and the
            // projectile.
            GameObject target = objectsToIgnoreFiltered.FirstOrDefault(
                c => !RayCastUtils.IsThereAnObjectBetweenTwoPos(_projectile.transform.position, c.transform.position, Globals.WallMask));

            // If every candidate is behind a wall, falls back to the first candidate in angle
            // order.
            if (target == null)
            {
                target = objectsToIgnoreFiltered.FirstOrDefault();
            }

            // When nothing is found, _target stays null and the next throttled search tries again.
            if (target != null)
            {
                _target = target;
            }
        }
        else
        {
            _target = Globals.Instance.GetCloserEnemiesTarget(_projectile.transform.position)?.gameObject;
        }
    }

    private void Update()
    {
        if (!_target)
        {
            if (Time.time - _lastTargetSearchTime > TargetSearchMaxTime)
            {
                _lastTargetSearchTime = Time.time;

                // Skips the search when the bullet is already on course to hit, so it does not
                // turn away.
                if (!((Bullet)_projectile).GonnaHit())
                {
                    SearchAndUpdateTarget();
                }
            }
            return;
        }

        // Only the sign of the angle is used, so the turn rate is constant. At 180°/s and 60 fps
        // the projectile turns 3° per frame toward the target.
        float sign = Mathf.Sign(GetAngleTo(_target.transform.position));

        _projectile.transform.Rotate(new Vector3(0, sign * _angularSpeed, 0) * Time.deltaTime);
    }

    public override void ApplyCollisionWith(GameObject other, float damageDealt, bool letalBullet)
    {
        if (other == _target)
        {
            // Ignoring the object that was hit keeps a projectile that survives the hit from
            // circling back to the same object.
            _toIgnore.Add(_target);
            _target = null;
        }
    }
}
