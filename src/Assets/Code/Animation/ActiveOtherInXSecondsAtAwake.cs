/*
 * Activates another GameObject, in Awake or in Start depending on a flag. It does so either at
 * once or after a delay in seconds run by a coroutine on this component.
 */
using UnityEngine;

public class ActiveOtherInXSecondsAtAwake : MonoBehaviour
{
    [SerializeField]
    private float _time;
    [SerializeField]
    private bool _atStart;
    [SerializeField]
    private GameObject _other;

    private void Awake()
    {
        if (!_atStart)
        { 
            DoStuff(); 
        }
    }

    private void Start()
    {
        if (_atStart)
        {
            DoStuff();
        }
    }

    private void DoStuff()
    {
        // A delay of exactly zero activates at once without starting a coroutine.
        if (_time == 0) { _other.gameObject.SetActive(true); return; }
        CoroutineUtils.StartCoroutineDoAfterXSec(this, _time, () => 
        {
            _other.gameObject.SetActive(true);
        });
    }
}
