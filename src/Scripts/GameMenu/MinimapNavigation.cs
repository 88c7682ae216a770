/*
 * Moves the UI selection between minimap room markers with the MapNavigation move input. Update
 * turns stick motion into single steps. NavigateToDirection searches from the selected marker in
 * widening passes, and GetClosestIndicatorInAngle picks the nearest candidate in each pass. The
 * candidate list is cached on first use and dropped on disable.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class MinimapNavigation : MonoBehaviour
{
    private PlayerActions _playerAction;
    /// <summary>
    /// Enabled MinimapRoomIndicator children. It is rebuilt when null or empty, and OnDisable nulls
    /// it so a reopened map collects fresh markers.
    /// </summary>
    private MinimapRoomIndicator[] _roomIndicators;
    /// <summary>
    /// True when the stick has returned near centre and the next push may move the selection.
    /// </summary>
    private bool _waitingDirection;

    private void Awake()
    {
        _playerAction = new PlayerActions();
    }
    
    private void OnDestroy()
    {
        _playerAction?.Dispose();
    }
    
    private void OnEnable()
    {
        _playerAction.MapNavigation.Enable();
        _waitingDirection = true;
    }
    
    private void OnDisable()
    {
        _roomIndicators = null;
        _playerAction.MapNavigation.Disable();
    }
    
    /// <summary>
    /// Returns the marker nearest the reference among those within maxRealWorldDistance and within
    /// maxAngle either side of direction. Returns null when none qualifies.
    /// </summary>
    private MinimapRoomIndicator GetClosestIndicatorInAngle(MinimapRoomIndicator referenceIndicator, Vector2 direction, float maxAngle, float maxRealWorldDistance)
    {
        var closesDistanceInRange = 0f;
        MinimapRoomIndicator closestIndicator = null;

        foreach (var indicator in _roomIndicators)
        {
            if (indicator == referenceIndicator)
            {
                continue;
            }
            
            // Distance uses the 3D teleporter positions, while the angle below uses the markers'
            // 2D WorldPosition.
            var indicatorRealWorldDistance = (indicator.Teleporter.transform.position - referenceIndicator.Teleporter.transform.position).magnitude;
            if (indicatorRealWorldDistance > maxRealWorldDistance)
            {
                continue;
            }

            var indicatorDirection = indicator.WorldPosition - referenceIndicator.WorldPosition;
            var angle = Vector2.SignedAngle(direction, indicatorDirection);
            if (Mathf.Abs(angle) > maxAngle)
            {
                continue;
            }
            
            if (closestIndicator == null || indicatorRealWorldDistance < closesDistanceInRange)
            {
                closestIndicator = indicator;
                closesDistanceInRange = indicatorRealWorldDistance;
            }
        }

        return closestIndicator;
    }
    
    private void NavigateToDirection(Vector2 direction)
    {
        // Empty as well as null triggers a re-collect, in case the markers were created after the
        // first attempt.
        if (_roomIndicators == null || _roomIndicators.Any() == false)
        {
            _roomIndicators = GetComponentsInChildren<MinimapRoomIndicator>().Where(m => m.IsEnabled()).ToArray();
        }
        
        var selectedGo = EventSystem.current.currentSelectedGameObject;
        
        if (!selectedGo)
        {
            Debug.LogWarning("Nothing selected");
            return;
        }
        
        var selectedIndicator = selectedGo.GetComponent<MinimapRoomIndicator>();
        if (!selectedIndicator)
        {
            Debug.LogWarning("Selection is not an indicator ? " + GameObjectUtils.GetFullPath(selectedGo));
            return;
        }

        float worldUnitsPerMaxRange;
        if (Globals.Instance.CurrentLevel
            && Globals.Instance.CurrentLevel.MinimapData)
        {
            // The magnitude is the map's diagonal: a 80x60 world gives 100 units.
            worldUnitsPerMaxRange = Globals.Instance.CurrentLevel.MinimapData.WorldUnitSize.magnitude ;
        }
        else
        {
            Debug.LogWarning("No minimap data ?");
            worldUnitsPerMaxRange = 100f;
        }
        
        // Passes run from a narrow, short cone to a wide, full-range one, and the first pass that
        // finds a marker wins. With a 100-unit diagonal, the first pass accepts markers within 25
        // units and 25°, the last within 100 units and 90°.
        var ranges = new[]
        {
            (0.25f, 25f),
            (0.25f, 35f),
            (0.25f, 45f),
            (0.5f, 45f),
            (1f, 90f)
        };
        
        foreach (var (relativeDistance, maxAngle) in ranges)
        {
            var distance = relativeDistance * worldUnitsPerMaxRange;
            var closestIndicator = GetClosestIndicatorInAngle(
                selectedIndicator, 
                direction, 
                maxAngle,
                distance);
            
            if (closestIndicator)
            {
                closestIndicator.Selectable.Select();
                return;
            }
        }
    }

    private void Update()
    {
        var direction = _playerAction.MapNavigation.Move.ReadValue<Vector2>();
        var magnitude = direction.magnitude;

        // Hysteresis: a push above 0.5 moves once, and the stick must drop below 0.25 before it
        // can move again. Example: holding 0.8 moves one step only. Values between 0.25 and 0.5
        // leave the state unchanged.
        if (!_waitingDirection)
        {
            const float magnitudeThreshold = 0.25f;
            if (magnitude < magnitudeThreshold)
            {
                _waitingDirection = true;
            }
        }
        else
        {
            const float magnitudeThreshold = 0.5f;
            if (magnitude > magnitudeThreshold)
            {
                _waitingDirection = false;
                NavigateToDirection(direction);
            }
        }
    }
}
