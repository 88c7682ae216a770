/*
 * Spear trap that moves _spears between two local points, _offPosition and _onPosition, across the
 * trap phases. During preparation they rise slowly, they snap out with a sound when damage starts,
 * and they withdraw during stopping.
 */
using UnityEngine;

public class GroundSpearsTrap : TrapOnGround
{
    [SerializeField]
    private GameObject _spears;
    [SerializeField]
    private Vector3 _offPosition;
    [SerializeField]
    private Vector3 _onPosition;

    [SerializeField]
    private AudioClip _spearOutSound;

    protected override void Reset()
    {
        base.Reset();

        // The points are local to the trap and converted each time, so moving the trap moves both
        // ends.
        _spears.transform.position = transform.TransformPoint(_offPosition);
    }

    protected override void PreparationUpdate(float time)
    {
        base.PreparationUpdate(time);

        Vector3 offPos = transform.TransformPoint(_offPosition);
        Vector3 onpos = transform.TransformPoint(_onPosition);
        // The fourth power keeps the spears low for most of the wait and rushes them up at the
        // end: halfway through, 0.5⁴ = 0.0625 of the way.
        _spears.transform.position = Vector3.Lerp(offPos, onpos, Mathf.Pow(time / _preparationTime, 4));
    }

    protected override void SetDamage()
    {
        base.SetDamage();

        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_spearOutSound, transform.position);
        _spears.transform.position = transform.TransformPoint(_onPosition);
    }

    protected override void StoppingUpdate(float time)
    {
        base.StoppingUpdate(time);

        Vector3 offPos = transform.TransformPoint(_offPosition);
        Vector3 onpos = transform.TransformPoint(_onPosition);
        // Subtracting 0.33 holds the spears out for the first third, since Lerp clamps below 0; at
        // half time they are 0.17 of the way back, and at the end 0.67. The Reset called from
        // SetNothing then snaps them fully off.
        _spears.transform.position = Vector3.Lerp(onpos, offPos, (time / _stoppingTime)-.33f);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        // Blue marks the extended position and red the retracted one.
        Gizmos.DrawSphere(transform.TransformPoint(_onPosition), .25f);

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.TransformPoint(_offPosition), .25f);
    }
}
