/*
 * Grydan's scripted exit. It becomes due only while CurrentHealth is exactly 1, and then reports
 * priority -1000. StartAI applies its object set, registers the scream callbacks, triggers
 * OutroScream and shakes the camera. The end of that animation switches to flying. RunningUpdate
 * rises until above _maxFlyY, flies to within 0.5 of _escapePosition, then descends; below
 * _minFlyY it lowers the minimal health to 0 and removes 999 life.
 */
using UnityEngine;

public class GrydanDeathAnimation : BossAttackAI<GrydanBoss>
{
    private enum State
    {
        Screaming,
        FlyUp,
        FlySide,
        FlyDown,
    }

    [SerializeField] private float _maxFlyY = 2f;
    [SerializeField] private float _minFlyY = -3f;
    [SerializeField] private float _flySpeed = 2f;
    [SerializeField] private GameObjectsActiver _toActivateOnStartDeathAnimation;
    [SerializeField] private Transform _escapePosition;
    [SerializeField] private AudioClip _screamSound;

    private State _state;

    public override bool NeedToBeStarted()
    {
        return _boss.Health.CurrentHealth == 1f;
    }
    public override int? GetStartPriority()
    {
        if (!NeedToBeStarted())
            return null;

        return -1000;
    }
    public override void StartAI()
    {
        base.StartAI();
        _toActivateOnStartDeathAnimation.Apply();

        _boss.AnimationEvents.RegisterKeyTime("OutroScream", OnOutroScream);
        _boss.AnimationEvents.RegisterEnd("OutroScream", OnOutroScreamEnd);
        _boss.AnimatorWrapper.SetTrigger("OutroScream");

        _state = State.Screaming;

        Globals.Instance.CameraShaker?.Shake(5f, 1f, 0.25f, 0.25f);
    }

    private void OnOutroScreamEnd()
    {
        _state = State.FlyUp;
        _boss.AnimatorWrapper.SetBool("Fly", true);
    }
    private void OnOutroScream(string key)
    {
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_screamSound);
    }
    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        switch (_state)
        {
            // The Screaming state does nothing here; OnOutroScreamEnd moves it on.
            default:
                return;
            case State.FlyUp:
                transform.position += Vector3.up * Time.deltaTime * _flySpeed;
                if (transform.position.y > _maxFlyY)
                    _state = State.FlySide;
                break;
            case State.FlySide:
                Vector3 delta = (_escapePosition.transform.position - transform.position);
                transform.LookAt(_escapePosition);
                transform.position += delta.normalized * Time.deltaTime * _flySpeed;

                // The distance is measured before this frame's step, so the switch happens the
                // frame after coming within 0.5.
                if (delta.magnitude <= 0.5f)
                    _state = State.FlyDown;
                break;
            case State.FlyDown:
                transform.position -= Vector3.up * Time.deltaTime * _flySpeed;
                transform.LookAt(_escapePosition.transform.position.WithY(_minFlyY));

                if (transform.position.y < _minFlyY)
                {
                    // This runs every frame while the boss is below _minFlyY and still running.
                    _boss.Health.SetMinimalHealth(0f);
                    _boss.Health.RemoveLife(999f);
                }
                break;
        }
    }
}
