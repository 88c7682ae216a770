/*
 * Keeps an object inside a margin of the main camera's viewport while its modifier stack computes
 * true. It does this in two ways. Each physics step it records the last position that was on
 * screen and snaps back there when the object leaves. When the stack switches from false to true,
 * it tries once to place the object at the center of the view on the nav mesh. Nothing runs while
 * there is no enabled level virtual camera, or while Cinemachine is blending between cameras.
 */
using Modifiers;
using System;
using UnityEngine;
using UnityEngine.AI;

public class StayOnCamera : MonoBehaviour
{
    [SerializeField, Range(0.0f, 1.0f)] float _minX = 0.1f;
    [SerializeField, Range(0.0f, 1.0f)] float _maxX = 0.9f;

    [SerializeField, Range(0.0f, 1.0f)] float _minY = 0.1f;
    [SerializeField, Range(0.0f, 1.0f)] float _maxY = 0.9f;

    /// <summary>
    /// Last position seen inside the viewport margins; it starts at the Awake position.
    /// </summary>
    [SerializeField, ReadOnlyField] Vector3 _lastValidPosition;
 
    public ModifierStack<bool> ActiveModifiers;
    /// <summary>
    /// Set on each false-to-true change of the stack and cleared after one teleport attempt,
    /// whether that attempt worked or not.
    /// </summary>
    bool _teleportHeroIfPositionNotValid;

    private void Awake()
    {
        _lastValidPosition = transform.position;
        ActiveModifiers = new ModifierStack<bool>();
        ActiveModifiers.OnStackChanged += OnActiveStackChanged;
    }

    private void OnActiveStackChanged(ModifierStack<bool> stack, ModifierStack<bool>.OnStackChangedEventArgs args)
    {
        var active = ActiveModifiers.Compute(true);
        // Only a rising edge arms the teleport. Changes that keep the stack true do not arm it
        // again.
        if (active && !args.PreviousStackChangeComputedValue)
        {
            _teleportHeroIfPositionNotValid = true;
        }
    }

    /// <summary>
    /// Bounds are strict. With the defaults 0.1 to 0.9, a viewport x of 0.05 or exactly 0.9 is
    /// invalid. With no main camera, every position counts as valid.
    /// </summary>
    bool PositionIsValid(Vector3 position)
    {
        var mainCamera = Camera.main;
        if (!mainCamera)
            return true;

        var heroPosOnViewport = mainCamera.WorldToViewportPoint(position);

        return heroPosOnViewport.x > _minX && heroPosOnViewport.x < _maxX &&
                heroPosOnViewport.y > _minY && heroPosOnViewport.y < _maxY;
    }

    public bool CurrentPositionIsValid()
    {
        return PositionIsValid(transform.position);
    }

    private void TeleportToCameraCenterIfPossible()
    {
        Debug.Log(GameObjectUtils.GetFullPath(gameObject) + " - Teleport to camera center.");
        var cam = Camera.main;
        // Casts a ray through the viewport center at the ground plane y = 0, then passes that
        // point to NavMeshUtils with 1f. The result must also pass the viewport check.
        var ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
        Plane plane = new Plane(Vector3.up, 0);
        if (!plane.Raycast(ray, out float distance))
        {
            Debug.LogError("No intersection with plane. Can't put back into a valid pos.");
            return;
        }

        var wantedPos = ray.GetPoint(distance);
        var validPosOnNavMesh = NavMeshUtils.GetValidClosestPosition(wantedPos, 1f);
        if (!validPosOnNavMesh.HasValue || !PositionIsValid(validPosOnNavMesh.Value))
        {
            Debug.Log($"{GameObjectUtils.GetFullPath(gameObject)}.StayOnCamera - No valid position on nav mesh. Wanted Pos{wantedPos}");
            return;
        }

        transform.position = validPosOnNavMesh.Value;
    }

    private void FixedUpdate()
    {
        if (!ActiveModifiers.Compute(true))
            return;

        if (!Globals.Instance.CurrentLevel ||
            !Globals.Instance.CurrentLevel.VirtualCamera ||
            !Globals.Instance.CurrentLevel.VirtualCamera.enabled)
            return;

        Camera.main.TryGetComponent<Cinemachine.CinemachineBrain>(out var cinemachineCam);
        if (cinemachineCam && cinemachineCam.IsBlending)
            return;

        if (CurrentPositionIsValid())
        {
            _lastValidPosition = transform.position;
            return;
        }

        if (_teleportHeroIfPositionNotValid)
        {
            TeleportToCameraCenterIfPossible();
            // The flag is cleared even when the teleport fails. Later steps fall back to snapping
            // to the last valid position.
            _teleportHeroIfPositionNotValid = false;
            return;
        }

        // If the camera has moved so that the saved position is off screen too, the object is left
        // where it is.
        if (!PositionIsValid(_lastValidPosition))
        {
            return;
        }
        transform.position = _lastValidPosition;
    }
}
