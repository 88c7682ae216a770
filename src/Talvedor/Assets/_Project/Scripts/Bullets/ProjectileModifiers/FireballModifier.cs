/*
 * Adds an explosion to a poison-applying projectile. Whenever that explosion applies its own
 * entity modifier, the modifier's damage per second is set from the weapon, the same way as the
 * poison applied on a direct hit.
 */
using UnityEngine;

public class FireballModifier : PoisonApplierProjectileModifier
{
    [SerializeField]
    private Explosable _explosable;
    [SerializeField]
    private ExplosableEntityModifier _explosableModifier;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);

        projectile.SetExplosable(_explosable);
        _explosableModifier.OnApplyModifier += OnApplyExplosableModifier;
    }

    private void OnApplyExplosableModifier(ExplosableEntityModifier _, EntityModifier entityModifier)
    {
        ((PoisonModifier)entityModifier).SetDamagePerSeconds(GetEntityModifierDamagePerSecond());
    }
}
