/*
 * Stores a direction in local space so that it turns with the object. The editor shows it as a
 * blue line ending in a cube, starting from a red cube at the object.
 */
using UnityEngine;

public class ForbidOutDirection : MonoBehaviour
{
    [SerializeField] private Vector3 _localDirection;

    public void SetLocalDirection(Vector3 direction)
    {
        _localDirection = direction;
    }
    public void SetGlobalDirection(Vector3 direction)
    {
        _localDirection = transform.InverseTransformVector(direction);
    }
    public Vector3 GetGlobalDirection()
    {
        // Only rotation is applied when reading, so the stored local length is kept.
        return transform.TransformDirection(_localDirection);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color=Color.blue;
        Gizmos.DrawLine(transform.position,transform.position+GetGlobalDirection());
        Gizmos.DrawCube(transform.position + GetGlobalDirection(), Vector3.one*0.25f);
        Gizmos.color = Color.red;
        Gizmos.DrawCube(transform.position, Vector3.one * 0.25f);
    }
}
