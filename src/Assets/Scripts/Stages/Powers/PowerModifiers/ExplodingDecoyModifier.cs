/*
 * Makes spawned decoys explode at the end of their lifetime. It applies only to instantiating
 * powers whose prefab has a Decoy. On each spawn it adds an Explosable with the configured data
 * and the power parent's stats. It hooks the explosion to the decoy's timed destruction and, for
 * hero parents, links explosion damage to the hero's ranged weapon damage modifiers.
 */
using Stats;
using UnityEngine;

public class ExplodingDecoyModifier : PowerModifier
{
    [SerializeField] private ExplosableData _explosable;
    public override bool CanBeAppliedOn(Power power)
    {
        if (power is PowerInstantiate powerInstanciate
            && powerInstanciate.PrefabToInstanciate.TryGetComponent(out Decoy _))
            return true;
        else
            return false;
    }
    public override void OnInstanciate(GameObject instanciated)
    {
        base.OnInstanciate(instanciated);
        var explosable = instanciated.AddComponent<Explosable>();
        explosable.SetExplosableData(_explosable);
        explosable.StatsContainer = _power.Parent.GetComponent<IGetableStatsContainer>().StatsContainer;
        // The explosion triggers only on lifetime expiry, so a decoy destroyed another way does
        // not explode through this hook.
        instanciated.GetComponent<DestroyAfterXSeconds>().OnLifeTimeDestroy += () => explosable.Explode();
        var hero = _power.Parent.GetComponent<Hero>();
        if (hero)
        {
            explosable.DamageMultiplierModifiers.AddLink(hero.GetRangeWeapon().DamageModifier);
        }
    }
}
