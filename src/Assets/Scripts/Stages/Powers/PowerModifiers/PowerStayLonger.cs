/*
 * Extends the lifetime of objects spawned by instantiating powers. It accepts such powers only
 * when the prefab has a Decoy, Turret, CircleFence or HealZone. On each spawn it adds _timeToAdd
 * seconds to the instance's DestroyAfterXSeconds.
 */
using UnityEngine;

public class PowerStayLonger : PowerModifier
{
    [SerializeField] private float _timeToAdd = 10;
    public float TimeToAdd => _timeToAdd;
    protected override System.Type TargetPowerType => typeof(PowerInstantiate);

    public override bool CanBeAppliedOn(Power power)
    {
        if (!base.CanBeAppliedOn(power))
            return false;
        // The cast is guaranteed by the base type check just above.
        var powerInstantiate = (PowerInstantiate)power;
        return powerInstantiate.PrefabToInstanciate.GetComponent<Decoy>()
            || powerInstantiate.PrefabToInstanciate.GetComponent<Turret>()
            || powerInstantiate.PrefabToInstanciate.GetComponent<CircleFence>()
            || powerInstantiate.PrefabToInstanciate.GetComponent<HealZone>();
    }
    public override void OnInstanciate(GameObject instanciated)//applyed on a copy of the prefab with _timeToAdd so we don't needs to manage a remove modifier
    {
        base.OnInstanciate(instanciated);
        var destroyAfterXSec = instanciated.GetComponent<DestroyAfterXSeconds>();
        if (!destroyAfterXSec)
        {
            Debug.LogError("No destroy after x seconds on power ?");
            return;
        }
        // Adds to the instance's current time: a value of 8 with the default 10 becomes 18
        // seconds.
        destroyAfterXSec.Initialize(destroyAfterXSec.TimeToDestroy + _timeToAdd, false);
    }
}
