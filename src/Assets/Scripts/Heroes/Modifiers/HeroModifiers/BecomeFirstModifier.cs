/*
 * Gives the range weapon an attack-speed bonus of _attackSpeedMultiplier as a percentage base
 * whenever HeroRank.Rank is not 0, and removes it at rank 0. It applies once in Initialize and
 * again on each OnRankChanged.
 */
using Modifiers;
using UnityEngine;

public class BecomeFirstModifier : HeroModifier
{
    [SerializeField] private float _attackSpeedMultiplier = 1.5f;

    private Modifier<float> _attackSpeedModifier;

    public float AttackSpeedMultiplier => _attackSpeedMultiplier;
    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);

        hero.HeroRank.OnRankChanged += OnRankChanged;
        UpdateWithPlayerRank();
    }

    protected override void OnDestroy()
    {
        if (_hero != null)
        {
            _hero.HeroRank.OnRankChanged -= OnRankChanged;
        }
        base.OnDestroy();
        // The bonus is taken off the weapon's stack when this modifier goes away.
        if(_attackSpeedModifier != null)
        {
            _attackSpeedModifier.RemoveFromStack();
            _attackSpeedModifier = null;
        }
    }

    private void UpdateWithPlayerRank()
    {
        if (_hero.HeroRank.Rank != 0)
        {
            // The null check keeps a single bonus across changes between non-zero ranks; for
            // example, going from 1 to 2 keeps the existing bonus.
            if (_attackSpeedModifier == null)
            {
                _attackSpeedModifier = _hero.GetRangeWeapon().AttackSpeedModifier.AddPercentageBase(_attackSpeedMultiplier);
            }
        }
        else
        {
            if (_attackSpeedModifier != null)
            {
                _attackSpeedModifier.RemoveFromStack();
                _attackSpeedModifier = null;
            }
        }
    }

    private void OnRankChanged(HeroRank heroRank, int rank)
    {
        UpdateWithPlayerRank();
    }

}
