/*
 * Raises damage for repeated hits on the same target. Each target that gets hit receives a counter
 * component that records how many hits it has taken from each hero. A hero's count returns to zero
 * when that hero's ranged weapon finishes reloading. The modifier adds base damage × min(hits ×
 * _ratioPerHit, _ratioMax) at the first damage stage, then records the hit afterwards, so the
 * current hit only raises the bonus for the next one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.LowLevel;

public class ConsecutiveBulletDealsMoreDamageCounter : MonoBehaviour
{
    private class HeroCount
    {
        public Hero Hero;
        public int Count;
    }

    /// <summary>
    /// Holds one entry per hero that has hit this target.
    /// </summary>
    private readonly List<HeroCount> _heroes = new List<HeroCount>(4);

    /// <summary>
    /// Unsubscribes from every hero's reload event so the weapons no longer call into this
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        foreach (HeroCount item in _heroes)
        {
            item.Hero.GetRangeWeapon().OnReloadCompleted -= OnHeroReload;
        }
    }

    private HeroCount GetHeroCount(Hero hero)
    {
        return _heroes.FirstOrDefault(h => hero == h.Hero);
    }

    /// <summary>
    /// The reload subscription is made only when a hero first hits this target, so each hero's
    /// weapon is subscribed once.
    /// </summary>
    public void AddHitForHero(Hero hero)
    {
        HeroCount heroCount = GetHeroCount(hero);
        if (heroCount == null)
        {
            heroCount = new HeroCount()
            {
                Hero = hero,
                Count = 0,
            };

            _heroes.Add(heroCount);
            hero.GetRangeWeapon().OnReloadCompleted += OnHeroReload;
        }

        heroCount.Count++;
    }

    /// <summary>
    /// Finds the hero through the weapon's parent; reloads of weapons that never hit this target
    /// change nothing.
    /// </summary>
    private void OnHeroReload(RangeWeapon weapon)
    {
        HeroCount heroCount = GetHeroCount(weapon.GetParent().GetComponent<Hero>());
        if (heroCount != null)
        {
            heroCount.Count = 0;
        }
    }

    public int GetHitForHero(Hero hero)
    {
        return GetHeroCount(hero)?.Count ?? 0;
    }
}

public class ConsecutiveBulletDealsMoreDamageModifier : ProjectileModifier
{
    [SerializeField]
    private float _ratioPerHit = 0.1f;

    [SerializeField]
    private float _ratioMax = 1f;

    public float RatioPerHit => _ratioPerHit;
    public float RatioMax => _ratioMax;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);
        projectile.BeforeComputeDamageMutlipliersCallbacks.Add(AddDamageMultiplier);
    }

    /// <summary>
    /// Example: 3 earlier hits × 0.1 gives 0.3, so a base damage of 10 adds 3. With the default cap
    /// of 1, the bonus stops growing after 10 hits, at one extra base damage.
    /// </summary>
    private float AddDamageMultiplier(GameObject other, float damage)
    {
        ConsecutiveBulletDealsMoreDamageCounter counter = other.GetComponent<ConsecutiveBulletDealsMoreDamageCounter>();
        if (!counter)
        {
            return damage;
        }

        float ratio = Mathf.Min(counter.GetHitForHero(_projectile.GetParent().GetComponent<Hero>()) * _ratioPerHit, _ratioMax);
        return damage + (_projectile.GetBaseDamage() * ratio);
    }

    /// <summary>
    /// The counter is added to any object hit, even one without Health, and the hit is counted
    /// after damage has been applied.
    /// </summary>
    public override void ApplyCollisionWith(GameObject other, float damageDealt, bool letalBullet)
    {
        base.ApplyCollisionWith(other, damageDealt, letalBullet);
        ConsecutiveBulletDealsMoreDamageCounter counter = other.GetComponent<ConsecutiveBulletDealsMoreDamageCounter>();
        if (!counter)
        {
            counter = other.AddComponent<ConsecutiveBulletDealsMoreDamageCounter>();
        }
        counter.AddHitForHero(_projectile.GetParent().GetComponent<Hero>());
    }
}
