/*
 * Runs a two-phase spin attack for the skeleton king, driven each frame by RunningUpdate. In
 * preparation the model spins up from rest, the boss turns toward a random enemy-team target, and
 * a ray indicator shows the aim. When preparation ends, the direction is locked and the boss spins
 * and slides along it with its damage dealer and trails on. StartAI stores the sword's parent and
 * the move speed before changing them, and SetFinished puts both back. _time is shared by both
 * phases and is reset to zero at the switch.
 */
using UnityEngine;

public class SkeletonKingSpinAttackAI : BossAttackAI<SkeletonKingBoss>
{
    [SerializeField] private string _spiningAnimationParameterName = "Spinning";
    [SerializeField] private float _preparationDuration = 2f;
    [SerializeField] private float _minSpinDuration = 3f;
    [SerializeField] private float _maxSpinDuration = 3f;
    /// <summary>
    /// Degrees per second, because RotateAround receives deltaTime times this value; 720 is two
    /// full turns per second.
    /// </summary>
    [SerializeField] private float _spinAngularSpeed = 720f;
    [SerializeField] private float _spinningMinMoveSpeed = 0.5f;
    [SerializeField] private float _spinningMaxMoveSpeed = 2f;
    [SerializeField] private GameObject _modelToSpin;
    [SerializeField] private Transform _spinningWeaponParent;
    [SerializeField] private GameObject _damageDealer;
    [SerializeField] private AudioClip[] _spinSounds;
    /// <summary>
    /// Index of the next clip in _spinSounds, kept between runs so the cycle carries on where it
    /// stopped.
    /// </summary>
    private int _spinSoundIndex;
    private float _spinSoundTime;
    [SerializeField] private RayIndicator _rayIndicator;
    private Transform _initialWeaponParent;
    private float _initialMoveSpeed;
    private float _time;
    private bool _inPreparation;
    /// <summary>
    /// Stays Vector3.zero until preparation ends, then holds the one direction used for the whole
    /// spin.
    /// </summary>
    private Vector3 _chosenDirection;
    private float _distanceComputationTime;
    /// <summary>
    /// Position sampled once per second during the spin, to measure how far the boss moved since
    /// the last sample.
    /// </summary>
    private Vector3 _lastSpinningPosition;
    private EnemyTeamTarget _target;

    public override void StartAI()
    {
        base.StartAI();
        _boss.AnimatorWrapper.SetBool(_spiningAnimationParameterName, true);

        // Captured before the SetParent below so SetFinished can restore the sword to its own
        // parent.
        _initialWeaponParent = _boss.Sword.transform.parent;
        _initialMoveSpeed = _boss.Movable.Speed;
        // worldPositionStays false keeps the sword's local pose, so it sits under the spinning
        // parent the same way it sat under its old one.
        _boss.Sword.transform.SetParent(_spinningWeaponParent, false);

        _inPreparation = true;
        _rayIndicator.gameObject.SetActive(true);

        _rayIndicator.SetColor(_boss.GetColorInfoData());

        _chosenDirection = Vector3.zero;
        _time = 0f;
        // Adds a rotation overwrite modifier under the key "SkelKingSpin"; SetFinished removes it
        // by the same key.
        _modelToSpin
            .GetComponent<PositionStaysAt>()
            .OverwriteRotationModifiers.Add<Modifiers.SetOverwriteKindModifier>(PositionStaysAt.OverwriteKind.None, "SkelKingSpin");
    }

    private void PlaySpinSoundIfWanted()
    {
        // Seconds between spin sounds. During preparation it shrinks from 1 to 0.25 as _time
        // grows, e.g. at 1 s of a 2 s preparation the gap is 0.625 s.
        float currentSpinSoundFreq = .25f;
        if (_inPreparation)
        {
            currentSpinSoundFreq = Mathf.Lerp(1f, .25f, _time / _preparationDuration);
        }

        _spinSoundTime += Time.deltaTime;
        if (_spinSoundTime > currentSpinSoundFreq)
        {
            _spinSoundTime = 0f;
            Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_spinSounds[_spinSoundIndex], transform.position);
            // Steps to the next clip and wraps back to 0 after the last one.
            _spinSoundIndex = (_spinSoundIndex + 1) % _spinSounds.Length;
        }
    }

    private void PreparationUpdate()
    {
        float progres = _time / _preparationDuration;
        // Mathf.Lerp clamps progress to 0..1, so the spin speeds up from 0 to _spinAngularSpeed
        // and then stays there; halfway through a 2 s preparation it is 360 degrees per second.
        float currentSpeed = Mathf.Lerp(0f, _spinAngularSpeed, progres);
        RotateModelArround(currentSpeed);

        PlaySpinSoundIfWanted();

        // Picks a target only when none is held or the held one has been destroyed, so the same
        // target is kept for the whole preparation.
        if (!_target)
        {
            _target = Globals.Instance.GetRandomEnemyTeamTarget();
        }

        if (_target)
        {
            transform.LookAtWithSameY(_target.transform);
        }

        const float indicatorlightUpOffset = 0.5f;
        // Lightens the indicator during the last 0.5 s, from 1.5 s on with the default 2 s
        // preparation.
        if (_time > (_preparationDuration - indicatorlightUpOffset))
        {
            _rayIndicator.SetMaterial(_boss.GetColorInfoData().LightenMaterial);
        }

        // Switches to the spin phase; _time is reset so the spin durations are counted from this
        // moment.
        if (_time > _preparationDuration)
        {
            _inPreparation = false;
            _time = 0f;
            _rayIndicator.gameObject.SetActive(false);
            if (_target)
            {
                // The direction is fixed here and never re-aimed during the spin.
                _chosenDirection = transform.GetVectorToOther(_target.transform);
            }
            else
            {
                _chosenDirection = transform.forward;
            }

            _damageDealer.SetActive(true);
            _boss.SetTrailRendererEnable(true);

            //Init the distance computation for early end
            _lastSpinningPosition = transform.position;
            _distanceComputationTime = 0f;
        }
    }

    private void RotateModelArround(float spinSpeed)
    {
        // Rotating around the model's own position turns it in place about world up, with no
        // drift.
        _modelToSpin.transform.RotateAround
                    (_modelToSpin.transform.position, Vector3.up, Time.deltaTime * spinSpeed);
    }

    private void SpinUpdate()
    {
        RotateModelArround(_spinAngularSpeed);
        _boss.Movable.Move(_chosenDirection);
        // Move speed rises from min to max over _maxSpinDuration, e.g. 1.25 at 1.5 s of 3 s with
        // the defaults.
        _boss.Movable.Speed = Mathf.Lerp(_spinningMinMoveSpeed, _spinningMaxMoveSpeed, _time / _maxSpinDuration);
        PlaySpinSoundIfWanted();

        // The spin stops at the max duration. Between min and max it also stops once the boss has
        // moved at most 1 unit during a one-second window.
        if (_time > _maxSpinDuration)
        {
            SetFinished();
        }
        else if (_time > _minSpinDuration)
        {
            _distanceComputationTime += Time.deltaTime;
            if (_distanceComputationTime >= 1f)
            {
                _distanceComputationTime = 0f;
                if ((transform.position - _lastSpinningPosition).magnitude <= 1f)
                {
                    SetFinished();
                }

                // Re-sampled after every check, so each window measures only the last second of
                // movement.
                _lastSpinningPosition = transform.position;
            }
        }
    }

    protected override void SetFinished()
    {
        base.SetFinished();
        _boss.AnimatorWrapper.SetBool(_spiningAnimationParameterName, false);

        // Returns the sword to the parent captured in StartAI, again keeping its local pose.
        _boss.Sword.transform.SetParent(_initialWeaponParent, false);

        _boss.Movable.Speed = _initialMoveSpeed;
        _damageDealer.SetActive(false);
        _boss.SetTrailRendererEnable(false);
        _rayIndicator.ResetMaterial();
        _rayIndicator.gameObject.SetActive(false);
        // Resets the model's world rotation after the spin, which may have left it facing any
        // angle.
        _modelToSpin.transform.rotation = Quaternion.identity;
        _modelToSpin
            .GetComponent<PositionStaysAt>()
            .OverwriteRotationModifiers.RemoveAll("SkelKingSpin");
        // Cleared so the next StartAI picks a new random target.
        _target = null;
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();
        // _time is advanced once here, before the phase update, and both phases read it.
        _time += Time.deltaTime;

        if (_inPreparation)
        {
            PreparationUpdate();
        }
        else
        {
            SpinUpdate();
        }
    }
}
