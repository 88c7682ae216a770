/*
 * Moves the main camera each frame to a fixed offset from the living heroes' center and points it
 * at that center, with offset and projection taken from one of five presets. Each move is tried
 * and then rolled back when it breaks one of two rules. The first rule: the optional limit points
 * must not stop spanning the viewport on an axis they spanned before. The second: no living hero's
 * StayOnCamera may report an invalid position. SetLimits and ResetLimits change the first rule at
 * runtime.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CameraHeroesFollower : MonoBehaviour
{
    public enum CameraProjectionType { PerspectiveClose, PerspectiveFar, Orthographic0, Orthographic1, Orthographic2 }

    private Camera _camera;

    [SerializeField] private CameraProjectionType _cameraProjectionType = CameraProjectionType.Orthographic1;
    [SerializeField] private Vector3 _offset;

    [SerializeField] private IEnumerable<Vector3> _limits = null;

    public CameraProjectionType ProjectionType { get => _cameraProjectionType; set => SetCameraType(value); }

    internal void SetNextProjectionType()
    {
        SetCameraType(EnumUtils.GetEnumValueLoop(_cameraProjectionType));
    }

    private void Awake()
    {
        _camera = Camera.main;
        SetCameraType(_cameraProjectionType);
    }

    private float GetOrthoSize(CameraProjectionType cameraProjectionType)
    {
        // Reads the trailing digit of the preset name: Orthographic0 gives 2, Orthographic1 gives
        // 2.25 and Orthographic2 gives 2.5; a name without a trailing digit makes int.Parse throw.
        return 2f + int.Parse(cameraProjectionType.ToString().Last().ToString()) * 0.25f;
    }

    private void SetCameraType(CameraProjectionType cameraProjectionType)
    {
        _cameraProjectionType = cameraProjectionType;
        switch (_cameraProjectionType)
        {
            case CameraProjectionType.PerspectiveClose:
            case CameraProjectionType.PerspectiveFar:
                _camera.orthographic = false;
                _camera.nearClipPlane = 0.1f;
                _camera.farClipPlane = 1000f;
                // Perspective presets differ only in height: 4 for close, 6 for far, both 2 units
                // back on x and z.
                int yOffset = _cameraProjectionType == CameraProjectionType.PerspectiveFar ? 6 : 4;
                _offset = new Vector3(-2, yOffset, -2);
                break;
            case CameraProjectionType.Orthographic0:
            case CameraProjectionType.Orthographic1:
            case CameraProjectionType.Orthographic2:
                _camera.orthographic = true;
                _camera.nearClipPlane = 0f;
                _camera.farClipPlane = 100f;
                _camera.orthographicSize = GetOrthoSize(_cameraProjectionType);
                _offset = new Vector3(-4, 6, -4);
                break;
            default:
                throw new NotImplementedEnumException(cameraProjectionType);
        }
    }

    public void ResetOrthographicSize()
    {
        // Perspective presets are detected by name, so this guard depends on the word staying in
        // their names.
        if (_cameraProjectionType.ToString().Contains("Perspective"))
        {
            Debug.LogWarning("Not handled for perspective cams");
            return;
        }
        _camera.orthographicSize = GetOrthoSize(_cameraProjectionType);
    }

    public void SetOrthographicSize(float orthographicSize)
    {
        if(_cameraProjectionType.ToString().Contains("Perspective"))
        {
            Debug.LogWarning("Not handled for perspective cams => should change offset distance.");
            return;
        }
        _camera.orthographicSize = orthographicSize;
    }

    public void SetLimits(IEnumerable<Vector3> positionsLimits)
    {
        _limits = positionsLimits;
    }

    public void ResetLimits()
    {
        _limits = null;
    }

    /// <summary>
    /// Projects every limit point to viewport space and takes their bounds. It returns true with no
    /// limits, or when the points reach both edges, 0 and 1, on x or on y. Example: x from 0.1 to
    /// 1.2 and y from -0.2 to 1.1 returns true because of y.
    /// </summary>
    private bool PositionIsInLimits()
    {
        if (_limits == null)
            return true;

        float xStart = 0, xEnd = 0, zStart = 0, zEnd = 0;
        bool first = true;
        foreach(Vector3 coord in _limits)
        {
            Vector3 viewPos = _camera.WorldToViewportPoint(coord);

            if(first)
            {
                first = false;
                xStart = viewPos.x;
                xEnd = viewPos.x;
                zStart = viewPos.y;
                zEnd = viewPos.y;
            }
            else
            {
                xStart = Mathf.Min(xStart, viewPos.x);
                xEnd = Mathf.Max(xEnd, viewPos.x);
                zStart = Mathf.Min(zStart, viewPos.y);
                zEnd = Mathf.Max(zEnd, viewPos.y);
            }
        }
        bool xOutside = xStart <= 0f && xEnd >= 1f;
        bool yOutside = zStart <= 0f && zEnd >= 1f;
        return xOutside || yOutside;
    }

    private void Update()
    {
        // Nothing moves while no hero is alive to give a center.
        Vector3? center = Globals.Instance.GetAliveHeroesCenterPosition();
        if (center == null)
            return;

        Vector3 position = center.Value;

        bool wasInLimits = PositionIsInLimits();

        Vector3 lastPos = _camera.transform.position;
        Quaternion lastRot = _camera.transform.rotation;

        _camera.transform.position = position + _offset;
        _camera.transform.LookAt(position);

        // A move is undone only when it loses limit coverage that held before it; if coverage was
        // already lost, the camera still moves and can regain it.
        if (wasInLimits && !PositionIsInLimits())
        {
            _camera.transform.position = lastPos;
            _camera.transform.rotation = lastRot;
        }
        else if (!Globals.Instance.GetAliveHeroes().Select(h => h.GetComponent<StayOnCamera>()).All(s => s.CurrentPositionIsValid()))
        {
            // Reached when any living hero's StayOnCamera rejects its position after the move; the
            // previous pose is restored.
            _camera.transform.position = lastPos;
            _camera.transform.rotation = lastRot;
        }
    }
}
