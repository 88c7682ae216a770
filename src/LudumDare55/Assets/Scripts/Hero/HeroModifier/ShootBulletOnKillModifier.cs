/*
 * On a kill or assist, may fire a burst of projectiles from the victim's position toward nearby
 * enemies, at most once per second.
 */
using UnityEngine;

public class ShootBulletOnKillModifier: HeroModifier
{
    [SerializeField]
    private int _bulletToShoot = 20;

    public int BulletToShoot => _bulletToShoot;

    [SerializeField]
    private float _chanceToShoot = 0.5f;

    private float _lastProcTime = 0;
    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.KillAndAssistCollecter.OnKillOrAssist += OnKillOrAssist;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_hero)
        {
            _hero.KillAndAssistCollecter.OnKillOrAssist -= OnKillOrAssist;
        }
    }

    private void OnKillOrAssist(GameObject killed)
    {
        // _lastProcTime only moves on success, so failed rolls start no cooldown. Because it
        // starts at 0, nothing fires during the first second of Time.time.
        if (Time.time - _lastProcTime <= 1.0f)
        {
            return;
        }
        
        if(Random.value > _chanceToShoot)
        {
            return; // Did not proc
        }

        _lastProcTime = Time.time;
        foreach (var bullet in _hero.GetRangeWeapon().ShootProjectileToCloseEnemies(_bulletToShoot, true, true, killed.transform.position))
        {
            bullet.name = $"{bullet.name} (spawn from dead)";
            // Each bullet skips collision with the killed object.
            bullet.AddDontCollideWith(killed);
        }
    }
}
