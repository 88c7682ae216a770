/*
 * Heals the owner of the firing weapon by a share of the damage each hit deals.
 */
using UnityEngine;

public class HealingProjectileModifier : ProjectileModifier
{
    [SerializeField]
    private float _damageDealtToHealthRatio = 0.5f;

    public override void ApplyCollisionWith(GameObject other, float damageDealt, bool letalBullet)
    {
        // Heals if the projectile has no team, or if the target has a team other than the
        // projectile's. With a ratio of 0.5, a 40-damage hit restores 20 life.
        if (!_projectile.Team.HasValue || (other.TryGetComponent(out HaveTeam haveTeam) && haveTeam.Team != _projectile.Team.Value))
            _parentWeapon.GetParent().GetComponent<Health>().AddLife(damageDealt * _damageDealtToHealthRatio);
    }
}
