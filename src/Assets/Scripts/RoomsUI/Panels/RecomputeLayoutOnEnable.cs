/*
 * Forces an immediate layout rebuild of this object's rect transform each time it is enabled, and
 * optionally again after a delay or at the end of that frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecomputeLayoutOnEnable : MonoBehaviour
{
    [SerializeField] private SN<float> _delay;
    [SerializeField] private bool _endOfFrame;

    private void OnEnable()
    {
        RecomputeLayout();
        if (_delay.HasValue)
        {
            this.StartCoroutineDoAfterXSec(_delay.Value, RecomputeLayout);
        }
        if (_endOfFrame)
        {
            this.StartCoroutineDoAtTheEndOfFrame(RecomputeLayout);
        }
    }

    private void RecomputeLayout()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.ToRectTransform());
    }
}
