/*
 * Fires an animator trigger each time the sibling `Health` loses at least `_minDamageToTrigger`
 * life. It subscribes in `Awake` and unsubscribes in `OnDestroy`.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class AnimationOnDamage : MonoBehaviour
{
    [SerializeField] private AnimatorWrapper _animator = null;

    [SerializeField] private string _triggerName = "Damaged";
    [SerializeField] private float _minDamageToTrigger = 1f;
    
    void Awake()
    {
        GetComponent<Health>().OnLifeRemoved += OnLifeRemoved;
    }
    
    void OnDestroy()
    {
        GetComponent<Health>().OnLifeRemoved -= OnLifeRemoved;
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args)
    {
        if (args.Amount >= _minDamageToTrigger)
        {
            // Resetting first clears a trigger still pending from an earlier hit before it is set
            // again.
            _animator.ResetTrigger(_triggerName);
            _animator.SetTrigger(_triggerName, true);
        }
    }
}
