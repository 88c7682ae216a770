/*
 * Builds a trigger box that confines a Cinemachine virtual camera to one room, derived from a
 * designer-placed BoxCollider. Apply creates the box as a sibling of the source collider and sizes
 * it by copying the source or by fitting it to the source seen at the camera's yaw. It then pulls
 * the box back by the framing distance and makes it the bounding volume of a CinemachineConfiner,
 * which is added to the camera on first use. Revert removes that extension from the camera.
 */
using UnityEngine;
using Cinemachine;

public class RoomCameraConfiner : MonoBehaviour
{
    enum Kind
    {
        Copy,
        Rotate
    }

    [SerializeField]
    [Tooltip("Specify the box on which the camera should stay. Height(y size) is ignored.")]
    private BoxCollider _cameraConfinerCollider;

    private CinemachineConfiner _cameraConfiner;

    [SerializeField]
    private Kind _kind;

    private void Apply()
    {
        var cinemachineVirtualCamera = Globals.Instance.CurrentLevel.VirtualCamera;
        var realColliderGO = new GameObject("Real camera confiner");
        realColliderGO.transform.SetParent(_cameraConfinerCollider.transform.parent);
        realColliderGO.transform.position = _cameraConfinerCollider.transform.position;
        var realCollider = realColliderGO.AddComponent<BoxCollider>();
        realColliderGO.layer = _cameraConfinerCollider.gameObject.layer;
        realCollider.isTrigger = true;

        switch (_kind)
        {
            case Kind.Copy:
                realCollider.center = _cameraConfinerCollider.center;
                // A Y size of 50 makes the volume tall enough that only X and Z limit the camera.
                realCollider.size = _cameraConfinerCollider.size.WithY(50);
                break;
            case Kind.Rotate:

                float angle = cinemachineVirtualCamera.transform.rotation.eulerAngles.y;
                var q = Quaternion.Euler(0,angle,0);
                var qReverse = Quaternion.Euler(0,-angle,0);

                realCollider.transform.rotation *= q;
                // The real box takes the camera yaw while the source is turned by its inverse.
                // SyncTransforms makes the source bounds reflect that turn before they are read,
                // and the later multiply by q restores the source.
                _cameraConfinerCollider.transform.rotation *= qReverse;
                Physics.SyncTransforms();

                var bounds = _cameraConfinerCollider.bounds;
                var boundsPointes = new[] {
                    new Vector3(bounds.min.x,0,bounds.min.z),
                    new Vector3(bounds.min.x,0,bounds.max.z),
                    new Vector3(bounds.max.x,0,bounds.min.z),
                    new Vector3(bounds.max.x,0,bounds.max.z) };

                // The axis-aligned box around the four XZ corners gives the real box its center,
                // as an offset from its position, and its size.
                var newBounds = new Bounds(bounds.center, Vector3.zero);

                foreach (var boundPoint in boundsPointes)
                    newBounds.Encapsulate(boundPoint);

                realCollider.center = newBounds.center - realCollider.transform.position;
                realCollider.size = newBounds.size.WithY(25);
                realCollider.size = realCollider.size + Vector3.right * 0.75f - Vector3.forward * 2;

                _cameraConfinerCollider.transform.rotation *= q;
                break;
            default:
                throw new NotImplementedEnumException(_kind);
        }

        // Moves the box back along the camera view by the framing distance, e.g. distance 10 with
        // forward (0,0,1) shifts it by (0,0,-10), so it bounds the camera body rather than the
        // framed point.
        var offset = cinemachineVirtualCamera.GetCinemachineComponent<CinemachineFramingTransposer>().m_CameraDistance * -cinemachineVirtualCamera.transform.forward;
        realCollider.transform.position += offset;

        if (!_cameraConfiner)
        {
            _cameraConfiner = cinemachineVirtualCamera.gameObject.AddComponent<CinemachineConfiner>();
            cinemachineVirtualCamera.AddExtension(_cameraConfiner);
        }

        _cameraConfiner.m_ConfineMode = CinemachineConfiner.Mode.Confine3D;
        _cameraConfiner.m_BoundingVolume = realCollider;
    }

    private void Revert()
    {
        var cinemachineVirtualCamera = Globals.Instance.CurrentLevel.VirtualCamera;
        cinemachineVirtualCamera.RemoveExtension(_cameraConfiner);
    }
}
