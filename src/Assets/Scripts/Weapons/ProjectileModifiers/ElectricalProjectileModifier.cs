/*
 * Spawns one electrical hit effect when the projectile first collides, tinted with the shooter's
 * color and given the shooter's team. Initialize must run before any collision, since it reads the
 * color and team from the projectile's parent object.
 */
using UnityEngine;

public class ElectricalProjectileModifier : ProjectileModifier
{
    [SerializeField]
    private GameObject _electricalHitPrefab;

    [SerializeField]
    private Lightning _stationayLightning;

    [SerializeField]
    private float _damageRatio = 0.25f;

    [SerializeField, ReadOnlyField]
    private Team _teamTarget;

    [SerializeField, ReadOnlyField]
    private ColorInfoData _color;

    /// <summary>
    /// Set on the first collision, so later collisions spawn nothing.
    /// </summary>
    private bool _alreadySpawn;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);

        _color = _projectile.GetParent().GetComponent<ColorInfo>().Data;
        _stationayLightning.SetMaterial(_color.LightenMaterial);
        _teamTarget = _projectile.GetParent().GetComponent<HaveTeam>().Team;
    }

    public override void ApplyCollisionWith(GameObject other, float damageDealt, bool letalBullet)
    {
        if (_alreadySpawn)
        {
            return;
        }

        _alreadySpawn = true;
        ElectricalHit instance = GameObjectFactory.Instantiate(_electricalHitPrefab, transform.position, transform.rotation, Globals.Instance.CurrentLevel.NoRoomParent).GetComponent<ElectricalHit>();
        // Without a parent weapon, no stats container or damage is assigned to the hit here.
        if (_parentWeapon)
        {
            instance.StatsContainer = _parentWeapon.StatsContainer;
            instance.SetDamage(_parentWeapon.GetDamageModifiedValue() * _damageRatio);
        }
        instance.SetColor(_color);
        instance.ApplyOn(transform.position, other, _teamTarget);
    }
}
