/*
 * Deactivates a target after a delay that restarts each time the component is enabled.
 */
using System;
using UnityEngine;

public class DisableAfterXSeconds : MonoBehaviour
{
    [SerializeField] private UnityEngine.Object _optionalTarget = null;
    [SerializeField] private float _time;
    [SerializeField] private bool _useUnscaleTime;
    
    /* UNITY CALLS */
    private void OnEnable()
    {
        // Stopping earlier coroutines means that re-enabling restarts the countdown instead of
        // queuing a second disable.
        StopAllCoroutines();
        if(_useUnscaleTime) {
            CoroutineUtils.StartCoroutineDoAfterXSecUnscale(this, _time, DisableTarget);
        }
        else {
            CoroutineUtils.StartCoroutineDoAfterXSec(this, _time, DisableTarget);
        }
    }
    
    private void DisableTarget()
    {
        // With no target set, the component's own GameObject is deactivated. The next check then
        // returns, so this is the only action taken.
        if(_optionalTarget == null) {
            gameObject.SetActive(false);
        }
        if (!_optionalTarget) {
            return;
        }
        // A GameObject target is deactivated and a MonoBehaviour target is disabled. Any other
        // kind of object throws.
        GameObject go = _optionalTarget as GameObject;
        if (go != null) {
            go.SetActive(false);
        }
        else {
            MonoBehaviour mb = _optionalTarget as MonoBehaviour;
            if (mb != null) {
                mb.enabled = false;
            }
            else {
                throw new NotImplementedException();
            }
        }
    }

}
