/*
 * As the last damage callback, checks whether an Enemy with Health would drop to at most
 * _executeRatio of its maximum health after the damage computed so far. If so, it replaces the
 * damage with a very large value.
 */
using UnityEngine;

public class ExecuteModifier : ProjectileModifier
{
    [SerializeField]
    private float _executeRatio = 0.25f;

    public float ExecuteRatio => _executeRatio;

    public override void Initialize(Projectile projectile)
    {
        base.Initialize(projectile);
        // Registered in the After stage so the check sees the damage after every earlier callback
        // has run.
        projectile.AfterComputeDamageMutlipliersCallbacks.Add(SetDamageToExecuteIfWanted);
    }

    private float SetDamageToExecuteIfWanted(GameObject other, float currentDamage)
    {
        if (other.TryGetComponent(out Enemy enemy)
            && enemy.TryGetComponent(out Health health))
        {
            // Example: 30 current health, 100 maximum and 8 damage gives 0.22, which is at most
            // 0.25, so the enemy is executed. With 4 damage the result is 0.26, and the normal
            // damage is kept.
            float percentLifeAfter = (health.CurrentHealth - currentDamage) / health.MaxHealth;
            if (percentLifeAfter <= _executeRatio) //Resistance percentage will manage the rest
            {
                Debug.Log(_parentWeapon.GetParent().name + " - Execute enemies");
                return 999999;
            }
        }

        return currentDamage;
    }
}
