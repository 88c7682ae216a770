/*
 * Adds the ratio once, at initialization, as an additive entry to the hero's gem-points
 * multiplier.
 */
using UnityEngine;

public class MoreGemsPointsMultiplierModifier: HeroModifier
{
    [SerializeField]
    private float _ratio = 0.25f;

    public float Ratio => _ratio;

    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        hero.HeroStats.GemsPointMultiplierModifiers.AddAdd(Ratio);
    }
}
