/*
 * Makes heal zones spawned by an instantiating power also revive dead heroes, by switching
 * EvenIfDead on in each new HealZone.
 */
using UnityEngine;

public class HealZoneRessuscitateModifier : PowerModifier
{
    public override bool CanBeAppliedOn(Power power)
    {
         // Accepts only instantiating powers whose prefab carries a HealZone.
         if (power is PowerInstantiate powerInstanciate && powerInstanciate.PrefabToInstanciate.TryGetComponent(out HealZone _))
            return true;
        else
            return false;
    }
    public override void OnInstanciate(GameObject instanciated)
    {
        base.OnInstanciate(instanciated);
        instanciated.GetComponent<HealZone>().EvenIfDead = true;
    }
}
