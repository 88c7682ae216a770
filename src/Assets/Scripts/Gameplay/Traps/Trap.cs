/*
 * Base for traps that Trigger activates, either on demand or automatically on a fixed period.
 * Trigger applies the configured activers and calls InternalTrigger in the subclass; the subclass
 * calls End when it finishes, which reverts them.
 */
using Stats;
using UnityEngine;

public abstract class Trap : MonoBehaviour
{
    [SerializeField]
    private SN<float> _automaticTriggerStartTime = 0;
    [SerializeField]
    private SN<float> _automaticTriggerTime;

    [SerializeField]
    private GameObjectsActiver _activersOnTrigger;

    protected abstract void InternalTrigger();
    protected void End()
    {
        _activersOnTrigger.Revert();
    }

    public void Trigger()
    {
        _activersOnTrigger.Apply();
        InternalTrigger();
    }

    protected virtual void Awake()
    {
        // When only the period is set, the first countdown starts at a random point in [0,
        // period], which staggers traps that share a period.
        if (!_automaticTriggerStartTime.HasValue && _automaticTriggerTime.HasValue)
        {
            _automaticTriggerStartTime = UnityEngine.Random.Range(0f, _automaticTriggerTime.Value);
        }
    }
    protected virtual void Start()
    {

    }
    protected virtual void Update()
    {
        if (_automaticTriggerTime.HasValue)
        {
            // The start-time field doubles as the countdown: with period 3 and start 1 the first
            // trigger comes after about 2 s, then about every 3 s.
            _automaticTriggerStartTime += Time.deltaTime;
            if (_automaticTriggerStartTime > _automaticTriggerTime.Value)
            {
                _automaticTriggerStartTime = 0;
                Trigger();
            }
        }
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red.CloneWithAlpha(.25f);
        Gizmos.DrawSphere(transform.position, .25f);
    }
}
