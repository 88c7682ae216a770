/*
 * Explodes _explosable each time the hero loses life. The explosion uses the hero's stats and is
 * linked to the range weapon's damage modifier. A _timeBetweenProc value acts as a cooldown, and a
 * null value lets every hit explode.
 */
using NaughtyAttributes;
using UnityEngine;

public class ExplodeWhenTakeDamageModifier : HeroModifier
{
    [SerializeField] private Explosable _explosable;
    [SerializeField] private SN<float> _timeBetweenProc = (SN<float>)(float?)null;
    private float? _lastProcTime = null;

    public float? TimeBetweenProc => (float?)_timeBetweenProc;
    public float TimeBetweenProcValue => TimeBetweenProc.GetValueOrDefault();

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.Health.OnLifeRemoved += OnLifeRemoved;

        _explosable.StatsContainer = hero.StatsContainer;
        _explosable.DamageMultiplierModifiers.AddLink(hero.GetRangeWeapon().DamageModifier);
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
    {
        // Example: with a cooldown of 2 and a proc at 10 s, a hit at 11 s does nothing and a hit
        // at 12 s explodes.
        if (!_lastProcTime.HasValue || !TimeBetweenProc.HasValue || Time.time - _lastProcTime.Value >= TimeBetweenProc.Value)
        {
            // The proc time is recorded only when a cooldown exists.
            if(TimeBetweenProc.HasValue)
                _lastProcTime = Time.time;

            _explosable.Explode();
        }
    }
}
