/*
 * Power modifier that attaches an extra behaviour prefab to each spawned circle fence. It applies
 * only to instantiating powers whose prefab has a CircleFence. On each spawn it creates the
 * modifier prefab as a child at the fence's pose and initializes its ICircleFenceModifier with
 * that fence.
 */
using UnityEngine;

public class AddFenceModifierPowerModifier : PowerModifier
{
    [SerializeField] private GameObject _fenceModifierPrefab;
    public override bool CanBeAppliedOn(Power power)
    {
        if (power is PowerInstantiate powerInstanciate
            && powerInstanciate.PrefabToInstanciate.TryGetComponent(out CircleFence _))
            return true;
        else
            return false;
    }
    public override void OnInstanciate(GameObject instanciated)
    {
        base.OnInstanciate(instanciated);
        var fence = instanciated.GetComponent<CircleFence>();
        // Parenting to the fence ties the extra object's lifetime and position to the fence.
        Instantiate(_fenceModifierPrefab, fence.transform.position, fence.transform.rotation, fence.transform).GetComponent<ICircleFenceModifier>().Initialize(fence);
    }
}
