/*
 * Heals the owning hero whenever another hero gains life, by the amount that hero asked for. These
 * heals are tagged with HealingKey so that a heal made here is never echoed back.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;
using Stats;

public class AlliesHealsAlsoHealYouModifier : HeroModifier
{
    private const string HealingKey = "AlliesHealsAlsoHealYouModifier";
    public override void Initialize(Hero hero)
    {
        base.Initialize(hero);
        // Subscribes to every other hero's Health; the owner is skipped so its own healing does
        // not trigger it.
        foreach (var h in Globals.Instance.GetHeroes(true))
        {
            if(h != hero)
                h.Health.OnLifeAdded += OnOtherHeroLifeAdded;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if(_hero != null && Globals.Instance)
            foreach (var h in Globals.Instance.GetHeroes(true))
                h.Health.OnLifeAdded -= OnOtherHeroLifeAdded;
    }

    private void HealMe(float amount)
    {
        _hero.GetComponent<Health>().AddLife(amount, false, HealingKey);
    }

    private void OnOtherHeroLifeAdded(Health health, Health.AddLifeEventArgs args)
    {
        // Without this key check, two heroes carrying this modifier would keep healing each other
        // in a loop.
        if(args.Key != HealingKey)
            HealMe(args.WantedAmount);
    }
}
