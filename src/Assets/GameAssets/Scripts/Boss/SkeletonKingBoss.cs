/*
 * Skeleton king boss. At Awake it binds its sword, hides the sword trails and keeps the nav mesh
 * agent off. WakeUp plays the "Stand" animation, whose key time marks the entry animation
 * finished, and death turns the agent off again.
 */
using UnityEngine;

public class SkeletonKingBoss : BossWithAttackAI<SkeletonKingBoss>
{
    [SerializeField] private ContactWeapon _sword;
    [SerializeField] private TrailRenderer[] _trailRenderers;

    public ContactWeapon Sword => _sword;

    protected override void Awake()
    {
        base.Awake();
        _sword.Initialize(gameObject);
        SetTrailRendererEnable(false);
        AnimationEvents.RegisterKeyTime("Stand", OnEndStand);
        SetNavMeshAgentEnabled(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // AnimationEvents may already be destroyed during teardown, so it is checked before
        // unregistering.
        if (AnimationEvents)
        {
            AnimationEvents.UnregisterKeyTime("Stand", OnEndStand);
        }
    }

    public override void WakeUp()
    {
        base.WakeUp();
        AnimatorWrapper.SetTrigger("Stand");
    }

    private void OnEndStand(string key)
    {
        SetAnimationEntryFinished();
    }

    public void SetTrailRendererEnable(bool enabled)
    {
        foreach(TrailRenderer t in _trailRenderers)
        {
            t.enabled = enabled;
        }
    }

    protected override void OnDie(Health health, Component source)
    {
        base.OnDie(health, source);
        SetNavMeshAgentEnabled(false);
    }
}
