/*
 * Plays footstep effects for a walking character: a sound, an optional camera shake and optional
 * gamepad rumble. Steps come from two sources: key-time events on the footsteps animation, and a
 * timer that runs only between the walk animation's start and end events. The timer advances by
 * elapsed time scaled by the character's horizontal speed and SpeedModifier, and fires a step once
 * the interval set by FootstepData.Rate has passed.
 */
using System.Linq;
using UnityEngine;

public class FootstepPlayer : MonoBehaviour
{
    private const string WalkAnimationKey = "Walk";
    private const string FootstepsAnimationKey = "Footsteps";
    [SerializeField] private FootstepData _footstepData;
    [SerializeField] private AnimatorWrapper _animator;
    [SerializeField] private AnimationStateEventManager _animationStateEventManager;

    /// <summary>
    /// A null modifier counts as 1 in Update.
    /// </summary>
    [HideInInspector] public SN<float> SpeedModifier = (float?)null;


    private float _time;
    private bool _walking;

    private void Awake()
    {
        // Walk start and end switch the timer on and off. Footsteps key times trigger a step
        // straight away, separately from the timer.
        _animationStateEventManager.RegisterStart(WalkAnimationKey, OnStartWalking);
        _animationStateEventManager.RegisterEnd(WalkAnimationKey, OnEndWalking);
        _animationStateEventManager.RegisterKeyTime(FootstepsAnimationKey, OnFootsteps);

        _walking = false;
        _time = 0;
    }

    private void OnDestroy()
    {
        // The animation event manager may already be destroyed, so unregistering is skipped in
        // that case.
        if (_animationStateEventManager)
        {
            _animationStateEventManager.UnregisterStart(WalkAnimationKey, OnStartWalking);
            _animationStateEventManager.UnregisterEnd(WalkAnimationKey, OnEndWalking);
            _animationStateEventManager.UnregisterKeyTime(FootstepsAnimationKey, OnFootsteps);
        }
    }

    private void OnStartWalking()
    {
        _walking = true;
        // The timer is reset at walk start, so the first timed step comes a full interval after
        // the walk begins.
        _time = 0;
    }

    private void OnEndWalking()
    {
        _walking = false;
    }

    private void OnFootsteps(string obj)
    {
        DoFootstep();
    }

    private float GetSpeed()
    {
        // Uses the length of the animator's XZ movement as the speed. When there is none, the
        // speed defaults to 1.
        var vec = WalkAnimationUtils.GetXZMovement(_animator);
        if (vec != null)
        {
            return vec.Value.magnitude;
        }

        return 1;
    }

    private void DoFootstep()
    {
        // Sound, shake and rumble are all skipped while the component is disabled, including for
        // animation-driven steps.
        if (isActiveAndEnabled)
        {
            if (_footstepData.Clips.Any())
            {
                Globals.Instance.CurrentLevel.FootstepSoundPlayer.PlaySound(_footstepData.Clips.TakeOneRandom(), transform.position, _footstepData.Volume);
            }

            if (_footstepData.ShakeScreen != null)
            {
                Globals.Instance.CameraShaker?.Shake(_footstepData.ShakeScreen.Value, .25f, 0, 0, "footstep_shake");
            }

            if (_footstepData.ShakeController != null)
            {
                GamepadShakersManager.Instance.ShakeAll(0, _footstepData.ShakeController.Value, .25f);
            }
        }
    }

    private void Update()
    {
        if (_walking)
        {
            float speed = GetSpeed();
            // At 0.1 or less, the timer stays at zero, so standing still in the walk state makes
            // no timed steps.
            if (speed <= 0.1f)
            {
                _time = 0;
            }
            else
            {
                _time += Time.deltaTime * speed * (SpeedModifier.HasValue ? SpeedModifier.Value : 1);
            }
            // With Rate 2, speed 1 and no modifier, a step fires after each 0.5 seconds, and at
            // speed 2 after each 0.25 seconds. A Rate of 0 or less turns timed steps off but
            // leaves the animation-driven ones.
            if (_footstepData.Rate > 0 && _time > 1 / _footstepData.Rate)
            {
                _time = 0;
                DoFootstep();
            }
        }
    }
}
