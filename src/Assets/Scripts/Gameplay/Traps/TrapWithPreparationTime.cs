/*
 * Trap with a timed cycle: Nothing, Preparation, Damage, Stopping and back to Nothing. Each Set
 * method zeroes the timer and records the state. Subclasses override the Set methods for entry
 * effects, calling base, and the Update hooks for per-frame work given the time elapsed in the
 * phase. Triggering always restarts at Preparation, even in the middle of a cycle.
 */
using UnityEngine;

public class TrapWithPreparationTime : Trap
{
    [SerializeField]
    protected float _preparationTime = 2.5f;
    [SerializeField]
    protected float _damageTime = 5;
    [SerializeField]
    protected float _stoppingTime;

    private enum State
    {
        Nothing,
        Preparation,
        Damage,
        Stopping,
    };

    [SerializeField]
    [ReadOnlyField]
    private State _state;
    private float _time;

    protected override void InternalTrigger()
    {
        SetPreparation();
    }

    protected virtual void Reset()
    {
        _time = 0;
        _state = State.Nothing;
    }

    protected virtual void SetPreparation()
    {
        _time = 0;
        _state = State.Preparation;
    }
    protected virtual void SetDamage()
    {
        _time = 0;
        _state = State.Damage;
    }
    protected virtual void SetStopping()
    {
        _time = 0;
        _state = State.Stopping;
    }
    protected virtual void SetNothing()
    {
        // Ending the cycle goes through Reset, so subclass reset visuals run before End reverts
        // the activers.
        Reset();
        End();
    }

    protected virtual void PreparationUpdate(float time)
    {

    }
    protected virtual void DamageUpdate(float time)
    {

    }
    protected virtual void StoppingUpdate(float time)
    {

    }

    protected override void Update()
    {
        // The base call may trigger this very frame; the new Preparation then starts from one
        // frame's delta.
        base.Update();

        _time += Time.deltaTime;

        switch (_state)
        {
            case State.Preparation:
                // The hook gets times up to the phase length; on the first frame past it the next
                // state is entered instead, so with a 2.5 s preparation PreparationUpdate sees
                // about 0 to 2.5.
                if (_time > _preparationTime)
                {
                    SetDamage();
                }
                else
                {
                    PreparationUpdate(_time);
                }
                break;
            case State.Damage:
                if (_time > _damageTime)
                {
                    SetStopping();
                }
                else
                {
                    DamageUpdate(_time);
                }
                break;
            case State.Stopping:
                // With the default stopping time of 0 this phase ends on the frame after it
                // begins.
                if (_time > _stoppingTime)
                {
                    SetNothing();
                }
                else
                {
                    StoppingUpdate(_time);
                }
                break;
            case State.Nothing:
                break;
            default:
                throw new NotImplementedEnumException(_state);
        }
    }
}
