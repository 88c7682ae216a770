using Modifiers;
using UnityEngine;
using UnityEngine.AI;

public class Rotationable : MonoBehaviour
{
    [SerializeField]
    private float _minimalDelayBetweenLookAt = -1f;

    public ModifierStack<bool> LockedModifiers;
    private float _lastLookAtTime;

    private void Awake()
    {
        LockedModifiers = new ModifierStack<bool>();
    }

    private bool IsLocked()
    {
        return LockedModifiers.Compute(false, true);
    }

    //in theory, we should never use the "tranform.LookAt(pos)": we always want the look at to keep his up to avoid weird camera chirality(if camera is also parented and also use lookat)
    public void LookAt(Vector3 pos)
    {
        // Every rotation entry point returns early while locked.
        if (IsLocked()) return;

        // A call inside the delay is dropped, not deferred.
        if (_minimalDelayBetweenLookAt < 0 || Time.time - _lastLookAtTime > _minimalDelayBetweenLookAt)
        {
            _lastLookAtTime = Time.time;
            // The target is flattened to our own height, so only yaw changes.
            transform.LookAt(pos.WithY(transform.position.y));
        }
    }

    public void LookAtDelta(Vector3 delta)
    {
        if (IsLocked()) return;
        LookAt(transform.position + delta);
    }

    public Quaternion GetAngle()
    {
        return transform.rotation;
    }

    public void IncrementallyLookAt(Vector3 pos, float speed, float dt)
    {
        if (IsLocked()) return;
        // This path ignores the LookAt delay.
        var angle = transform.GetYRotationTo(pos);
        // Turns at most dt * speed degrees per call; e.g. speed 180 and dt 0.02 gives 3.6 degrees.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, angle, dt * speed);
    }

    public float GetYSignedDifferenceAngleTo(Vector3 pos)
    {
        return transform.GetForwardDeltaYSignedAngleWith(pos);
    }
}
