/*
 * While the curse lives, destroys the health indicator of any entity with an Enemy or Boss
 * component as soon as the indicator receives its health; other entities keep theirs.
 */
using UnityEngine;

public class CurseNoHealthIndicator : Curse
{
    public override void BeforeLevelGeneration()
    {
        base.BeforeLevelGeneration();
        // Subscribed before generation, so indicators set up during generation are caught too.
        HealthIndicator.AllOnSetHealth += OnSetHealth;
    }
    protected override void OnDestroy()
    {
        HealthIndicator.AllOnSetHealth -= OnSetHealth;
    }

    private void OnSetHealth(HealthIndicator indicator, Health health)
    {
        if(!health) return;

        if (health.GetComponent<Enemy>() || health.GetComponent<Boss>())
        {
            GameObjectFactory.Destroy(indicator.gameObject);
        }
    }
}
