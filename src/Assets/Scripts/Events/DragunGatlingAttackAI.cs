/*
 * Gatling attack for DragunBoss: StartAI turns on attack zones and starts the machine-gun
 * animation, and the animation key event starts the weapon and the countdown. While counting down,
 * the boss turns at _rotationSpeed degrees per second. At zero the weapon stops, and the attack
 * finishes once the boss enters its idle state, which turns the zones off and unregisters the
 * callbacks.
 */
using UnityEngine;

public class DragunGatlingAttackAI : BossAttackAI<DragunBoss>
{
    private const string AnimationBooleanParameterName = "MachineGunAttack";
    private const string AnimationEventKeyName = "MachineGunAttack";
    
    
    [SerializeField] private RangeWeapon _weapon;
    [SerializeField] private float _attackTime = 10;
    [SerializeField] private float _rotationSpeed = 90;
    
    private bool _animationFinished;
    private float _time;
    
    protected override void Awake()
    {
        base.Awake();
        _weapon.Initialize(gameObject);
    }

    public override void StartAI()
    {
        base.StartAI();
        _time = _attackTime;
        _boss.ActivateAttackZones();

        _boss.AnimationEvents.RegisterKeyTime(AnimationEventKeyName, OnAnimationEnd);
        _boss.AnimatorWrapper.SetBool(AnimationBooleanParameterName, true);

        _animationFinished = false;
    }

    private void OnAnimationEnd(string a)
    {
        Debug.Log("Machinegun animation finished");
        _animationFinished = true;
        _weapon.StartAttack();
    }


    public override bool CanBeInterrupted() => true;

    public override int? GetStartPriority()
    {
        // Priority is 1 when this was the last weapon attack and 0 otherwise, so the normal choice
        // favours other priority-0 attacks.
        return _boss.LastWeaponAttack != this ? 0 : 1;
    }

    public override void Interrupt()
    {
        // SetFinished runs first through the base class; then the weapon is released and the
        // animation bool cleared.
        base.Interrupt();
        StartFinish();
    }

    protected override void SetFinished()
    {
        base.SetFinished();
        
        _boss.DeactivateAttackZones();
        
        _boss.AnimationEvents.UnregisterKeyTime(AnimationEventKeyName, OnAnimationEnd);
        _boss.AnimationEvents.UnregisterStart("Iddle", OnStartIddle);
    }

    private void StartFinish()
    {
        _animationFinished = false;
        _boss.AnimatorWrapper.SetBool("MachineGunAttack", false);
        _weapon.ReleaseAttack();
        
    }

    protected override void RunningUpdate()
    {
        base.RunningUpdate();
        
        if (_animationFinished)
        {
            _time -= Time.deltaTime;

            if (_time <= 0)
            {
                StartFinish();
                // StartFinish clears _animationFinished, so this registration happens only once
                // per attack.
                _boss.AnimationEvents.RegisterStart("Iddle", OnStartIddle);
            }

            _boss.transform.Rotate(Vector3.up, Time.deltaTime * _rotationSpeed);
        }
    }

    private void OnStartIddle()
    {
        SetFinished();
    }
}
