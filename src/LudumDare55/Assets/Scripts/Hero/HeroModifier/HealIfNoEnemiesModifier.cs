/*
 * Heals the hero in fixed ticks once it is hurt and no awake enemies or boss have been around for
 * a delay. Seeing enemies or losing a life resets the tick timer, and the delay restarts from the
 * last frame in which enemies were seen.
 */
using UnityEngine;

public class HealIfNoEnemiesModifier: HeroModifier
{
    private float _timeSinceNoEnemies = 0f;
    private float _time = 0;

    [SerializeField]
    private float _healPerSecond = 5;
    public float HealPerSecond => _healPerSecond;

    [SerializeField]
    private float _timeBeforeHealing = 5;
    public float TimeBeforeHealing => _timeBeforeHealing;

    [SerializeField]
    private float _tickPerSecond = 1;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.Health.OnLifeRemoved += OnLifeRemoved;
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
    {
        _time = 0;
    }

    private void Update()
    {
        if (_hero.Health.IsFullLife())
        {
            return;
        }

        if (Globals.Instance.CurrentLevel.BossRoom && Globals.Instance.CurrentLevel.BossRoom.Boss.IsAwake)
        {
            return;
        }

        // Any child under the awake-enemy parent counts as an enemy in the fight, so the timestamp
        // keeps moving until the last one leaves.
        if (Globals.Instance.CurrentLevel.EnemyAwakeParent &&
            Globals.Instance.CurrentLevel.EnemyAwakeParent.childCount > 0)
        {
            _timeSinceNoEnemies = Time.time;
            _time = 0;
            return;
        }

        if (Time.time - _timeSinceNoEnemies <= _timeBeforeHealing)
        {
            return;
        }

        _time += Time.deltaTime;
        // Each tick heals healPerSecond divided by ticks per second. With 5 and 1, it heals 5 life
        // about every second; with 5 and 2, it heals 2.5 about every half second.
        float failSafe = 1f/_tickPerSecond;
        if (_time > failSafe)
        {
            _hero.Health.AddLife(_healPerSecond * failSafe);
            _time = 0;
        }
    }
}
