/*
 * Boss controller that plays a scripted intro and remembers which attack ran most recently. Waking
 * up registers a handler for intro animation key times and, one second later, starts the intro
 * animation. The "Lifted" key throws the table and starts the paper particles, and the "End" key
 * completes the entry. Entering the attacking state turns the intro animation and particles off.
 */
using UnityEngine;

public class PlagueDoctor : BossWithAttackAI<PlagueDoctor>
{
    [Header("Intro")]
    [SerializeField]
    private ParticleSystem[] _papersIntroParticles;
    [SerializeField]
    private Rigidbody _table;
    [SerializeField]
    private string _animationIntroParameterName = "AnimationIntro";
    [SerializeField]
    private Achievements.AchievementInfo _onDestroyTableAchievement;

    /// <summary>
    /// Set before the base class switches attacks, so attack AIs such as the roll can compare
    /// themselves with it in their start priority checks.
    /// </summary>
    private BossAttackAI<PlagueDoctor> _lastAttack;
    public BossAttackAI<PlagueDoctor> LastAttack => _lastAttack;

    protected override void Awake()
    {
        base.Awake();

        SetNavMeshAgentEnabled(false);
    }

    public override void WakeUp()
    {
        base.WakeUp();

        AnimationEvents.RegisterKeyTime(_animationIntroParameterName, OnAnimationIntroKeyTime);

        CoroutineUtils.StartCoroutineDoAfterXSec(this, 1f, () =>
        {
            AnimatorWrapper.SetBool(_animationIntroParameterName, true);
        });
    }

    private void SetIntroPaperParticlesActive(bool active)
    {
        foreach (var p in _papersIntroParticles)
        {
            if (p)
            {
                if (active)
                    p.Play();
                else
                    p.Stop();
            }
        }
    }

    private void OnAnimationIntroKeyTime(string key)
    {
        if (key == "Lifted")
        {
            SetIntroPaperParticlesActive(true);

            // With no table left to launch, the achievement is unlocked instead.
            if (_table)
            {
                // Stops the table from colliding with the boss while it is launched from under it.
                Physics.IgnoreCollision(_table.GetComponent<Collider>(), base.Collider);
                // A horizontal unit vector toward the camera plus five units up, rescaled to
                // length 15 on the next line. The impulse therefore points mostly upward, about 79
                // degrees above the ground, while drifting toward the camera.
                var force = (Camera.main.transform.position - transform.position).WithY(0).normalized + Vector3.up * 5;
                force = force.normalized * 15;
                _table.AddForce(force, ForceMode.Impulse);

                CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.25f, () =>
                {
                    if (_table)
                        _table.AddTorque(_table.transform.right * 30, ForceMode.Impulse);
                });
            }
            else
                _onDestroyTableAchievement.Unlock();
        }
        else if (key == "End")
            SetAnimationEntryFinished();
    }

    protected override void SetAttacking()
    {
        base.SetAttacking();

        AnimatorWrapper.SetBool(_animationIntroParameterName, false);
        SetIntroPaperParticlesActive(false);
    }

    protected override void SetCurrentAttack(BossAttackAI<PlagueDoctor> attackAI)
    {
        _lastAttack = attackAI;

        base.SetCurrentAttack(attackAI);
    }
}
