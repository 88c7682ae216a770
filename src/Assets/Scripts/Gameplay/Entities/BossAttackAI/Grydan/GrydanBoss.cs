/*
 * Grydan boss controller that drives the intro before regular attacks. WakeUp sets the Fly
 * animator bool. EntryAnimationUpdate then moves the boss toward _startPosition at _introSpeed.
 * Within 0.25 units it snaps Y to 0, optionally spawns the landing object, clears Fly, plays the
 * landing sound and schedules Scream after 1 s; meanwhile it turns to face the camera
 * horizontally. Scream marks the entry finished and triggers IntroScream 0.15 s later. Key-time
 * callbacks registered in Awake and removed in OnDestroy play the scream and wing sounds.
 */
using UnityEngine;

public class GrydanBoss : BossWithAttackAI<GrydanBoss>
{
    /// <summary>
    /// Intro steps, in the order EntryAnimationUpdate and Scream pass through them.
    /// </summary>
    private enum IntroState
    {
        Flying,
        Rotating,
        Screaming,
    }

    [Header("Grydan")]
    [SerializeField] private Transform _startPosition;
    [Header("Intro")]
    [SerializeField] private float _introSpeed = 1f;
    [SerializeField] private MovableAccelerator _accelerator;
    [SerializeField] private GameObject _toInstanciateOnLand;

    [Header("Sounds")]
    [SerializeField] private AudioClip _screamSound;
    [SerializeField] private AudioClip _wingSound;
    [SerializeField] private AudioClip _landingSound;

    private IntroState _introState;
    public const string FlyAnimationName = "Fly";


    public MovableAccelerator Accelerator => _accelerator;

    protected override void Awake()
    {
        base.Awake();
        AnimationEvents.RegisterKeyTime("IntroScream", OnIntroScream);
        AnimationEvents.RegisterKeyTime(FlyAnimationName, WingSound);
        _introState = IntroState.Flying;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        AnimationEvents.UnregisterKeyTime("IntroScream", OnIntroScream);
        AnimationEvents.UnregisterKeyTime(FlyAnimationName, WingSound);
    }
    private void OnIntroScream(string key)
    {
        // Only the "Sound" key of the IntroScream animation plays the scream.
        if (key == "Sound")
        {
            Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_screamSound);
        }
    }
    /// <summary>
    /// Plays the wing sound on every Fly key time, whatever the key.
    /// </summary>
    private void WingSound(string obj)
    {
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_wingSound);
    }

    public override void WakeUp()
    {
        base.WakeUp();

        AnimatorWrapper.SetBool(FlyAnimationName, true);
    }
    private void Scream()
    {
        _introState = IntroState.Screaming;
        // The entry is marked finished before the delayed IntroScream trigger fires.
        SetAnimationEntryFinished();

        CoroutineUtils.StartCoroutineDoAfterXSec(this, 0.15f, () =>
        {
            AnimatorWrapper.SetTrigger("IntroScream");
        });
    }
    protected override void EntryAnimationUpdate()
    {
        base.EntryAnimationUpdate();

        switch (_introState)
        {
            case IntroState.Flying:
                Vector3 delta = (_startPosition.position - transform.position);
                // Each frame moves by speed × deltaTime along the direction, until within 0.25
                // units of the start point.
                if (delta.magnitude > 0.25f)
                {
                    transform.position += delta.normalized * Time.deltaTime * _introSpeed;
                }
                else
                {
                    _introState = IntroState.Rotating;

                    // Only Y is snapped, so the horizontal position can still be up to 0.25 units
                    // from _startPosition.
                    transform.position = transform.position.WithY(0f);
                    if (_toInstanciateOnLand)
                        GameObjectFactory.Instantiate(_toInstanciateOnLand, transform.position, Quaternion.identity, transform.parent);
                    AnimatorWrapper.SetBool(FlyAnimationName, false);
                    Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_landingSound, transform.position);
                    CoroutineUtils.StartCoroutineDoAfterXSec(this, 1f, Scream);
                }

                break;
            case IntroState.Rotating:
                // The camera position takes the boss's own Y, so the turn is only about the
                // vertical axis.
                Rotationable.IncrementallyLookAt(Camera.main.transform.position.WithY(transform.position.y), 180f, Time.deltaTime);
                break;

        }
    }

    protected override void SetDead()
    {
        base.SetDead();
        // After base death handling, the boss GameObject is destroyed through GameObjectFactory
        // with zero delay.
        GameObjectFactory.Destroy(this.gameObject, 0f, false);
    }


}
