/*
 * Skeleton king attack that chases a random enemy target, winds up, then charges forward swinging
 * its sword. A private state machine runs None, Running, Preparing, Attacking and Finish. SetState
 * leaves the old state, resets the state timer and enters the new one, and RunningUpdate advances
 * the machine each frame. The sword's OnAttackFinished ends the attack by finishing the AI, which
 * unhooks the sword events and turns the nav mesh agent off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkeletonKingRunAndAttackAI : BossAttackAI<SkeletonKingBoss>
{
    [SerializeField] private float _stopRange = 1f;
    [SerializeField] private float _preparationTime = 2f;
    [SerializeField] private Image _attackIndicator;
    [SerializeField] private string _attackPreparationAnimationTriggerName = "PrepareAttack";
    [SerializeField] private float _runMoveSpeed = 3f;
    [SerializeField] private float _attackMoveSpeed = .75f;

    /// <summary>
    /// Movable speed captured at StartAI and restored on entering Finish, after Attacking has
    /// changed it.
    /// </summary>
    private float _initialMoveSpeed;

    private State _state;
    private float _timeSinceLastStateChange;
    private EnemyTeamTarget _target;

    /// <summary>
    /// True before the first run and after any run has finished.
    /// </summary>
    public bool CanStart => _state == State.None || _state == State.Finish;
    public bool Finished => _state == State.Finish;

    private void OnAttackFinished()
    {
        SetFinished();
    }

    private void OnAttackReseted()
    {
        Globals.Instance.CameraShaker?.Shake(1, 0.5f, 0, 0);
    }

    public override void StartAI()
    {
        base.StartAI();

        // The target is cleared so each run picks a new one.
        _target = null;
        _initialMoveSpeed = _boss.Movable.Speed;
        SetState(State.Running);
        _boss.Sword.OnAttackFinished += OnAttackFinished;
        _boss.Sword.OnAttackReseted += OnAttackReseted;
    }

    protected override void SetFinished()
    {
        base.SetFinished();
        SetState(State.Finish);
        _boss.Sword.OnAttackFinished -= OnAttackFinished;
        _boss.Sword.OnAttackReseted -= OnAttackReseted;
        _boss.SetNavMeshAgentEnabled(false);
    }

    private void SetState(State state)
    {
        // Leaving Running turns the agent off; leaving Attacking hides the sword trails.
        switch (_state)
        {
            case State.Running:
                _boss.SetNavMeshAgentEnabled(false);
                break;
            case State.Attacking:
                _boss.SetTrailRendererEnable(false);
                break;
        }

        _timeSinceLastStateChange = 0;
        _state = state;

        switch (_state)
        {
            case State.Running:
                _boss.SetNavMeshAgentEnabled(true);
                _boss.SetNavMeshAgentSpeed(_runMoveSpeed);
                break;
            case State.Preparing:
                _boss.AnimatorWrapper.SetTrigger(_attackPreparationAnimationTriggerName);
                // The indicator starts fully transparent and fades in during Preparing.
                _attackIndicator.color = _attackIndicator.color.CloneWithAlpha(0);
                _attackIndicator.gameObject.SetActive(true);
                break;
            case State.Attacking:
                _attackIndicator.gameObject.SetActive(false);
                _boss.SetTrailRendererEnable(true);
                _boss.Movable.Speed = _attackMoveSpeed;
                _boss.Sword.FastAttack();
                break;
            case State.Finish:
                _boss.Movable.Speed = _initialMoveSpeed;
                _attackIndicator.gameObject.SetActive(false);
                break;
        }



    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        _timeSinceLastStateChange += Time.deltaTime;

        switch (_state)
        {
            case State.Running:
                // While no target exists, a random one is requested again every frame.
                if (!_target)
                {
                    _target = Globals.Instance.GetRandomEnemyTeamTarget();
                }
                if (_target)
                {
                    Vector3 targetPosition = _target.transform.position;
                    _boss.Rotationable.LookAt(targetPosition);
                    _boss.SetNavMeshAgentDestination(targetPosition.WithY(0));
                    _boss.Movable.UpdateAnimatorVariables(_boss.GetNavMeshAgentVelocity());

                    // Coming within _stopRange on the horizontal plane starts the wind-up.
                    if (transform.GetDistanceWithSameY(_target.transform) <= _stopRange)
                    {
                        SetState(State.Preparing);
                    }
                }
                break;
            case State.Preparing:
                if (_timeSinceLastStateChange > _preparationTime)
                {
                    SetState(State.Attacking);
                }
                else
                {
                    // Alpha rises from 0 to 1 over the preparation time. Example: 2 s preparation
                    // and 0.5 s elapsed give alpha 0.25.
                    _attackIndicator.color = _attackIndicator.color.CloneWithAlpha(Mathf.Lerp(0, 1, _timeSinceLastStateChange / _preparationTime));
                }
                break;
            case State.Attacking:
                // The charge moves straight along the facing direction at _attackMoveSpeed until
                // the sword reports the attack finished.
                _boss.Movable.Move(transform.forward);
                break;
            default:
                break;
        }
    }

    public override bool CanBeInterrupted()
    {
        // Once the wind-up has started, the attack can no longer be interrupted.
        return _state == State.Running;
    }

    private enum State
    {
        None,
        Running,
        Preparing,
        Attacking,
        Finish,
    }
}
