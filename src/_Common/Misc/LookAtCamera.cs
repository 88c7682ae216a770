/*
 * Turns the object to face the same way as the main camera, in LateUpdate after the frame's
 * movement. With _executeOnlyOneTime set, it removes itself after the first alignment made while
 * time is running and no Cinemachine blend is active, so the final rotation matches a settled
 * camera.
 */
using Cinemachine;
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Usefull if you don't want to trigger that everyframe when you know the parent object don't move.")]
    private bool _executeOnlyOneTime = true;

    private void LateUpdate()
    {
        if (Camera.main == null)
            return;

        // Aims along the camera's forward rather than at its position, so the object stays
        // parallel to the view plane.
        var targetPos = transform.position + Camera.main.transform.forward;
        transform.LookAt(targetPos);

        if (_executeOnlyOneTime)
        {
            if (Time.timeScale == 0f)
                return;

            if (Camera.main.TryGetComponent(out CinemachineBrain brain) && brain.IsBlending)
                return;

            Destroy(this);
        }
    }
}
