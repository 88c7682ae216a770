/*
 * Before the explosion damages each target, clones the EntityModifier on _entityModifierPrefab
 * onto that target, hands it the explosion's StatsContainer and announces it through
 * OnApplyModifier.
 */
using System;
using UnityEngine;

public class ExplosableEntityModifier : ExplosableModifier
{
    public event Action<ExplosableEntityModifier, EntityModifier> OnApplyModifier;
    
    [SerializeField] private GameObject _entityModifierPrefab;
    
    public override void BeforeDealingDamageTo(GameObject target)
    {
        base.BeforeDealingDamageTo(target);

        EntityModifier targetModifier = _entityModifierPrefab.GetComponent<EntityModifier>().CloneAndInitializeOnIfPossible(target);
        // When no clone comes back, no StatsContainer is set and no event is raised.
        if (targetModifier)
        {
            if (!this.Explosable)
            {
                Debug.LogWarning(GameObjectUtils.GetFullPath(this.gameObject) + " - Explosable is dead?");
            }
            else
            {
                targetModifier.StatsContainer = this.Explosable.StatsContainer;
            }
            this.OnApplyModifier?.Invoke(this, targetModifier);
        }
    }
}
