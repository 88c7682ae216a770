/*
 * Makes the shaman walk to a random empty socle and place a random totem there through an
 * invocation animation. It asks to start when at least one socle is empty and a cooldown has
 * passed; that cooldown shrinks as the player count grows. StartAI picks the socle, sends the nav
 * mesh agent near it and hooks the animation's key time and end. RunningUpdate walks the boss
 * until it is close, then triggers the animation. The key time places the totem and restarts the
 * cooldown, and the animation's end finishes the AI, which stops the agent and unhooks both
 * handlers.
 */
using System.Linq;

using UnityEngine;

using Random = UnityEngine.Random;

public class ShamanPutTotemAI : BossAttackAI<ShamanBoss>
{
    [SerializeField] private float _timeBetweenInvocations1Player = 15f;
    [SerializeField] private float _timeBetweenInvocations4Players = 10f;
    [SerializeField] private GameObject _invokeEffect;
    [SerializeField] private AudioClip _invokeSound;
    [SerializeField] private string _invokeAnimationName;
    [SerializeField] private float _invocationAnimationSpeedMultiplier = 1f;

    /// <summary>
    /// Time the last totem was placed; set to -999 at Start so the cooldown does not hold back the
    /// first placement.
    /// </summary>
    private float _lastInvocationTime;
    private bool _isInInvocation;

    private TotemSocle _totemSocleTarget;

    private Vector3 _targetPosition;

    protected override void Start()
    {
        base.Start();

        _lastInvocationTime = -999f;
    }

    public override bool NeedToBeStarted()
    {
        int playerCount = Globals.Instance.GetHeroes().Count();
        // Interpolates linearly between the 1-player and 4-player intervals; Mathf.Lerp clamps, so
        // more than four players get the 4-player value. Example with defaults and 2 players: 15 +
        // (10 − 15) × 1/3 ≈ 13.33 s.
        float invocationTimeTarget = Mathf.Lerp(_timeBetweenInvocations1Player, _timeBetweenInvocations4Players, (playerCount - 1) / 3f);
        
        if (Time.time - _lastInvocationTime > invocationTimeTarget)
        {
            return _boss.TotemSocles.Any(t => !t.HaveTotem);
        }

        return false;
    }

    public override int? GetStartPriority()
    {
        if (!NeedToBeStarted())
        {
            return null;
        }
        return 0;
    }

    public override void SetParent(ShamanBoss boss)
    {
        base.SetParent(boss);
    }

    public override void StartAI()
    {
        base.StartAI();

        _isInInvocation = false;

        // Only socles without a totem are candidates.
        _totemSocleTarget = _boss.TotemSocles.Where(t => !t.HaveTotem).TakeOneRandom();
        Vector3 targetPosition = _totemSocleTarget.transform.position.WithY(0);

        // Looks for a reachable point around the socle and falls back to the socle position itself
        // when none is found.
        Vector3 destination = NavMeshUtils.TryRandomPositionArroundUntilFoundOne(targetPosition, 1.5f, .5f, 10) ?? targetPosition;
        _boss.SetNavMeshAgentDestination(destination);

        _targetPosition = destination;

        _boss.AnimatorWrapper.SetFloat("InvocationSpeed", _invocationAnimationSpeedMultiplier);
        _boss.AnimationEvents.RegisterKeyTime(_invokeAnimationName, OnInvokeAnimationKeyTime);
        _boss.AnimationEvents.RegisterEnd(_invokeAnimationName, OnInvokeAnimationEnd);
    }

    protected override void SetFinished()
    {
        base.SetFinished();

        _boss.DeactivateNavMeshAgent();
        _boss.AnimationEvents.UnregisterKeyTime(_invokeAnimationName, OnInvokeAnimationKeyTime);
        _boss.AnimationEvents.UnregisterEnd(_invokeAnimationName, OnInvokeAnimationEnd);
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        // After the invocation is triggered, movement and facing are left alone until the
        // animation ends.
        if (_isInInvocation)
        {
            return;
        }

        // Arrival is measured on the horizontal plane with a 0.5 tolerance.
        if (transform.GetDistanceWithSameY(_targetPosition) <= .5f)
        {
            _boss.DeactivateNavMeshAgent();
            _boss.AnimatorWrapper.SetTrigger(_invokeAnimationName);
            GameObjectFactory.Instantiate(_invokeEffect, transform.position.WithY(0.2f), transform.rotation, transform.parent);

            _isInInvocation = true;
            // Faces the socle so the invocation is aimed at it.
            _boss.transform.LookAtWithSameY(_totemSocleTarget.transform.position);
        }
        else
        {
            // While walking, the boss faces along the agent's horizontal velocity.
            _boss.Rotationable.LookAt(transform.position + _boss.GetNavMeshAgentVelocity().WithY(0));
        }

        _boss.Movable.UpdateAnimatorVariables(_boss.GetNavMeshAgentVelocity());
    }

    private void OnInvokeAnimationKeyTime(string obj)
    {
        // The cooldown restarts when the totem is actually placed, so time spent walking to the
        // socle is not counted toward it.
        _lastInvocationTime = Time.time;

        _totemSocleTarget.PutTotem(_boss.TotemPrefabs.TakeOneRandom());
        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_invokeSound, transform.position);
        GamepadShakersManager.Instance.ShakeAll(0, 0.25f, 0.25f);
        Globals.Instance.CameraShaker?.Shake(2, 1f, 0.25f, 0.25f);
    }

    private void OnInvokeAnimationEnd()
    {
        SetFinished();
    }
}
