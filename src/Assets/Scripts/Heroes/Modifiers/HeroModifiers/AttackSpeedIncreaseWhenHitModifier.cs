/*
 * Each time the hero loses life, it gives the range weapon an attack-speed bonus of _ratio as a
 * percentage base. The bonus is removed _duration seconds after the last hit.
 */
using DG.Tweening;
using Modifiers;
using UnityEngine;

public class AttackSpeedIncreaseWhenHitModifier : HeroModifier
{
    [SerializeField] private float _ratio = 1f;
    [SerializeField] private float _duration = 5f;

    private ModifiersKeeper _modifiers;

    public float Ratio => _ratio;
    public float Duration => _duration;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.Health.OnLifeRemoved += OnLifeRemoved;
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs a)
    {
        // A further hit while the bonus is active stops the pending removal and restarts the timer
        // instead of stacking a second bonus. For example, with a 5 s duration, hits at 0 s and 3
        // s keep the bonus until 8 s.
        if (_modifiers != null)
        {
            StopAllCoroutines();
        }
        else
        {
            _modifiers = new ModifiersKeeper();
            // Adding the bonus through a ModifiersKeeper lets RemoveModifier clear it in one call.
            _hero.GetRangeWeapon().AttackSpeedModifier.AddPercentageBase(_ratio, modifiersKeeper: _modifiers);
        }
        
        CoroutineUtils.StartCoroutineDoAfterXSec(this, _duration, RemoveModifier);
    }

    private void RemoveModifier()
    {
        _modifiers.ClearAllInstantiated();
        // Setting the keeper to null marks the bonus as inactive for the next hit.
        _modifiers = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_hero != null && _hero.Health != null)
        {
            _hero.Health.OnLifeRemoved -= OnLifeRemoved;
        }

        // Destroying the modifier while the bonus is active removes the bonus right away.
        if (_modifiers != null)
        {
            RemoveModifier();
        }
    }
}
