/*
 * Runs the werewolf boss: an entry in which it falls until it reaches ground height, then screams
 * and ends the entry on timers. In the fight, its move speed multiplier follows health, going from
 * the high-life ratio at full health to the low-life ratio at zero. Once the level is generated,
 * listed door objects are moved to the default layer. Physics collisions between the boss and the
 * heroes are turned off.
 */
using UnityEngine;

public class WerewolfBoss : BossWithAttackAI<WerewolfBoss>
{
    public ContactWeapon Weapon => _weapon;

    [Header("Intro")]
    [SerializeField] private float _fallSpeed = 2.5f;
    [SerializeField] private float _screamAfterHitTheGroundDelay = 2f;
    [SerializeField] private float _startEndAnimationAfterScreamDelay = .75f;

    [SerializeField] private MeshSplitter _meatMeshSplitter;
    [Header("Fight")]
    [SerializeField] private ContactWeapon _weapon;
    [SerializeField] private AudioClip _screamSound;
    [SerializeField] private TrailRenderer[] _trails;
    [SerializeField] private float _highLifeSpeedRatio = 1f;
    [SerializeField] private float _lowLifeSpeedRatio = 2;
    [SerializeField] private ParticleSystemWrapper _screamVFX;
    [SerializeField] private GameObject[] _wolfHeroColliderDoors;

    public const string ScreamAnimationTriggerName = "Scream";
    private bool _fallingIsOver;
    private Modifiers.Modifier<float> _moveSpeedModifier;

    protected override void Awake()
    {
        base.Awake();
        // The modifier handle is kept so OnLifeChanged can change its value later instead of
        // adding a new one.
        _moveSpeedModifier = this.Movable.MoveSpeedModifierStack.AddMultiply(_highLifeSpeedRatio);

        Health.OnLifeChanged += OnLifeChanged;
        AnimationEvents.RegisterEnd(ScreamAnimationTriggerName, OnScreamEnd);

        _weapon.Initialize(gameObject);

        SetTrailsEnabled(false);

        // If the level has already been generated the handler runs now; otherwise it is subscribed
        // and removed again in OnDestroy.
        if (Globals.Instance.CurrentLevel)
        {
            if (Globals.Instance.CurrentLevel.IsGenerated)
            {
                OnLevelGenerated();
            }
            else
            {
                Globals.Instance.CurrentLevel.OnLevelGenerated += OnLevelGenerated;
            }
        }

        // Ignore collision with heroes
        foreach (var hero in Globals.Instance.GetHeroes(true))
        {
            Physics.IgnoreCollision(Collider, hero.GetCollider());
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Globals or the level may already be gone during teardown, so both are checked before
        // unsubscribing.
        if (Globals.Instance && Globals.Instance.CurrentLevel)
        {
            Globals.Instance.CurrentLevel.OnLevelGenerated -= OnLevelGenerated;
        }
    }

    private void OnLifeChanged(Health health, float arg2)
    {
        // Lerp from the low-life to the high-life ratio by health, e.g. with defaults 1x at full
        // health, 1.5x at half, 2x at zero.
        _moveSpeedModifier.Set(Mathf.Lerp(_lowLifeSpeedRatio, _highLifeSpeedRatio, health.GetRatio()));
    }

    private void OnScreamEnd()
    {
        _screamVFX.Stop();
    }

    protected override void EntryAnimationUpdate()
    {
        base.EntryAnimationUpdate();
        if (_fallingIsOver)
        {
            return;
        }

        transform.position += Vector3.down * Time.deltaTime * _fallSpeed;

        // Y is clamped to exactly 0, and _fallingIsOver stops further falling and keeps the timers
        // from being started twice.
        if (transform.position.y <= 0)
        {
            _fallingIsOver = true;
            transform.position = transform.position.WithY(0);
            AnimatorWrapper.SetTrigger("StopFalling");

            // Two delayed calls from landing: the scream after _screamAfterHitTheGroundDelay (2 s)
            // and the end of the entry after 2.75 s with the defaults.
            CoroutineUtils.StartCoroutineDoAfterXSec(this, _screamAfterHitTheGroundDelay, StartScreamAnimation);

            CoroutineUtils.StartCoroutineDoAfterXSec(this, _screamAfterHitTheGroundDelay + _startEndAnimationAfterScreamDelay, OnScreamAnimationEnding);
        }
    }

    public void StartEntryAnimationScream()
    {
        StartScreamAnimation();
    }

    public void StartScreamAnimation()
    {
        AnimatorWrapper.SetTrigger(ScreamAnimationTriggerName);
        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_screamSound, transform.position, 1f);
        _screamVFX.Play();
    }

    public void OnScreamAnimationEnding()
    {
        // The mesh splitter is optional; the entry finishes either way.
        if (_meatMeshSplitter)
        {
            _meatMeshSplitter.Split();
        }

        SetAnimationEntryFinished();
    }

    public void SetTrailsEnabled(bool enabled)
    {
        foreach (TrailRenderer trail in _trails)
        {
            trail.enabled = enabled;
        }
    }

    private void OnLevelGenerated()
    {
        Debug.Log("Werewolf : Changing layer for crown to stay on boss room...");
        foreach (var go in _wolfHeroColliderDoors)
        {
            // Only the layer changes; the door objects stay active.
            go.layer = Globals.DefaultLayer;
        }
    }
}
