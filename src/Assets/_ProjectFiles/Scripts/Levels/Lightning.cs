/*
 * Draws a jagged line between two endpoints with a LineRenderer and redraws it with new random
 * offsets every _timeBetweenGeneration seconds. Each endpoint is either a GameObject, resolved to
 * a random mesh point, a collider center or its transform position, or a fixed position stored in
 * _lastStartPosition or _lastEndPosition. The Generate overloads with parameters only set targets
 * and settings; drawing happens in the parameterless Generate, which Start and Update call.
 */
using UnityEngine;

public class Lightning : MonoBehaviour
{
    [SerializeField] private LineRenderer _lineRenderer;

    [SerializeField] private GameObject _start, _end;
    [SerializeField] private float _randomRadius = 1;
    [SerializeField] private int _segmentCount = 6;
    [SerializeField] private float _timeBetweenGeneration = 0.1f;
    [SerializeField, Tooltip("Only used if there is a mesh on the target. Used first then use collider.")] private MeshBehaviour _meshBehaviour;
    [SerializeField, Tooltip("Only effective if a collider is on the source or target gameobject")] private ColliderBehaviour _colliderBehaviour = ColliderBehaviour.Center;

    private float _currentTime;
    /// <summary>
    /// These hold the positions used by the last draw, or the fixed endpoint when no GameObject is
    /// set. A destroyed target tests false, so the bolt then stays at its last position.
    /// </summary>
    private Vector3 _lastStartPosition, _lastEndPosition;

    private enum MeshBehaviour
    {
        None,
        OnMesh,
    }

    private enum ColliderBehaviour
    {
        None,
        Center,
    }

    private void Start()
    {
        Generate();
        _currentTime = 0;
    }

    private void OnDrawGizmosSelected()
    {
        if (_start != null)
        {
            Gizmos.color = Color.red.CloneWithAlpha(0.5f);
            Gizmos.DrawSphere(_start.transform.position, 0.2f);
        }

        if (_end != null)
        {
            Gizmos.color = Color.yellow.CloneWithAlpha(0.5f);
            Gizmos.DrawSphere(_end.transform.position, 0.2f);
        }
    }

    public void Generate(GameObject start, GameObject end)
    {
        _start = start;
        _end = end;
    }

    public void Generate(float randomRadius, int segmentCount, GameObject start, GameObject end, float timeBetweenGeneration)
    {
        _randomRadius = randomRadius;
        _segmentCount = segmentCount;
        _start = start;
        _end = end;
        _timeBetweenGeneration = timeBetweenGeneration;
    }

    public void Generate(float randomRadius, int segmentCount, Vector3 startPosition, GameObject end, float timeBetweenGeneration)
    {
        _randomRadius = randomRadius;
        _segmentCount = segmentCount;
        _start = null;
        _lastStartPosition = startPosition;
        _end = end;
        _timeBetweenGeneration = timeBetweenGeneration;
    }

    public void Generate(float randomRadius, int segmentCount, Vector3 startPosition, Vector3 endPosition, float timeBetweenGeneration)
    {
        _randomRadius = randomRadius;
        _segmentCount = segmentCount;
        _start = null;
        _lastStartPosition = startPosition;
        _end = null;
        _lastEndPosition = endPosition;
        _timeBetweenGeneration = timeBetweenGeneration;
    }

    /// <summary>
    /// Resolution order is a mesh point when _meshBehaviour allows it and a mesh is found, then the
    /// collider bounds center, then the transform position. Mesh points are random, so a mesh
    /// target shifts on each redraw.
    /// </summary>
    private Vector3 GetPosition(GameObject gameObject)
    {
        if (_meshBehaviour != MeshBehaviour.None && gameObject.TryGetMesh(out var mesh))
        {
            if (_meshBehaviour == MeshBehaviour.OnMesh)
            {
                return mesh.GetRandomPointOnMesh(gameObject.transform);
            }
        }
        if (_colliderBehaviour != ColliderBehaviour.None && gameObject.TryGetComponent<Collider>(out var collider))
        {
            if (_colliderBehaviour == ColliderBehaviour.Center)
            {
                return collider.bounds.center;
            }
            else
            {
                throw new NotImplementedEnumException(_colliderBehaviour);
            }
        }

        return gameObject.transform.position;
    }

    public void SetColor(Color color)
    {
        _lineRenderer.startColor = color;
        _lineRenderer.endColor = color;
    }

    public void SetMaterial(Material material)
    {
        _lineRenderer.sharedMaterial = material;
    }

    public Vector3 GetStartPosition()
    {
        if (!_start)
            return _lastStartPosition;

        return GetPosition(_start);
    }

    public void OverwriteStartPosition(Vector3 pos)
    {
        _start = null;
        _lastStartPosition = pos;
    }

    public void OverwriteEndPosition(Vector3 pos)
    {
        _end = null;
        _lastEndPosition = pos;
    }

    public Vector3 GetEndPosition()
    {
        if (!_end)
            return _lastEndPosition;

        return GetPosition(_end);
    }

    /// <summary>
    /// Endpoints stay fixed, and the _segmentCount - 2 inner points are spaced evenly between them,
    /// each moved by a random offset inside a sphere of _randomRadius. For example, 6 segments from
    /// (0,0,0) to (10,0,0) give an increment of (2,0,0) and base points at x = 2, 4, 6 and 8.
    /// _segmentCount needs to be at least 2.
    /// </summary>
    public void Generate()
    {
        _lineRenderer.positionCount = _segmentCount;
        var start = GetStartPosition();
        var end = GetEndPosition();
        // Stored so later draws fall back to these positions if the targets go away.
        _lastStartPosition = start;
        _lastEndPosition = end;

        _lineRenderer.SetPosition(0, start);
        _lineRenderer.SetPosition(_segmentCount - 1, end);

        Vector3 increment = (end - start) / (_segmentCount - 1);
        Vector3 dir = start;

        for (int i = 1; i < _segmentCount - 1; i++)
        {
            dir = dir + increment;
            _lineRenderer.SetPosition(i, dir + Random.insideUnitSphere * _randomRadius);
        }
    }

    /// <summary>
    /// Only empties the line; Update draws it again at the next interval while the component is
    /// enabled.
    /// </summary>
    public void Clear()
    {
        _lineRenderer.positionCount = 0;
    }

    public void SetEnd(GameObject end)
    {
        _end = end;
    }

    private void Update()
    {
        _currentTime += Time.deltaTime;

        if (_currentTime >= _timeBetweenGeneration)
        {
            // Resets to 0 instead of subtracting the interval, so any time past the interval is
            // dropped.
            _currentTime = 0;
            Generate();
        }
    }
}
