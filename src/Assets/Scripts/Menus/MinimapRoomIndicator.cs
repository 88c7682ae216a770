/*
 * A clickable minimap marker tied to a Teleporter: clicking it moves every hero to that teleporter
 * and closes the enclosing SelectMenu. UpdateNavigationWith picks, for each of four directions,
 * which other marker directional navigation should move to, using world positions and the
 * minimap's world unit size. While its UIShadow is enabled, Update pulses the shadow distance
 * between bounds that widen when the button is hovered or selected. SetEnable switches
 * interactivity and that pulse together.
 */
using Coffee.UIEffects;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MinimapRoomIndicator : MonoBehaviour
{
    [SerializeField]
    private Button _button;
    [SerializeField]
    private UIShadow _uiShadow;

    public Teleporter Teleporter;

    /// <summary>
    /// Unscaled time at Awake, so the half-second click guard in OnClick still counts down when the
    /// time scale is changed.
    /// </summary>
    private float _creationTime;

    public Button Button => _button;
    public Selectable Selectable => _button;

    private void Awake()
    {
        _button.onClick.AddListener(OnClick);
        _creationTime = Time.unscaledTime;
    }

    private void OnDestroy()
    {
        _button.onClick.RemoveListener(OnClick);
    }

    private void OnClick()
    {
        // Clicks within 0.5 seconds of creation are dropped entirely: no teleport and no menu
        // hide.
        if (Time.unscaledTime - _creationTime <= 0.5f)
        {
            return;
        }

        Debug.Log($"Teleport to {Teleporter.name}.");
        foreach (var hero in Globals.Instance.GetHeroes())
        {
            hero.TeleportTo(Teleporter.transform.position);
        }
        // Notified only after every hero has been moved.
        Teleporter.HeroesTeleportedToMe();

        // Hiding depends on this marker sitting under a SelectMenu; outside one the heroes are
        // still teleported, but the menu is left open and an error is logged.
        var selectMenu = GetComponentInParent<SelectMenu>();
        if (!selectMenu)
        {
            Debug.LogError($"You trying to teleport outstide the select menu ? (in the pause menu ?) Hide not handled.");
            return;
        }
        selectMenu.Hide();
    }

    public void Select()
    {
        _button.Select();
    }

    /// <summary>
    /// Multiplies the offset to the other marker component-wise by the direction vector, so only
    /// that axis survives, and a positive value means the other marker lies that way. With a vector
    /// of (1,0), an offset of (3,5) gives (3,0), which passes both checks and returns true, while
    /// an offset of (0.05,5) gives (0.05,0), which is rejected.
    /// </summary>
    public bool IsOnDirection(MinimapRoomIndicator minimapRoomIndicator, Direction direction)
    {
        if (minimapRoomIndicator == this)
            return false;

        Vector2 directionVector = direction.GetDirectionVector();
        Vector2 position = (minimapRoomIndicator.WorldPosition - WorldPosition) * directionVector;

        // Both components at or below 0.1 means the other marker is behind, or within 0.1 units
        // along the axis, so it does not count.
        if (position.x <= 0.1f && position.y <= 0.1f)
            return false;

        return (position.x >= 0 && position.y >= 0);
    }

    public Vector2 WorldPosition => transform.position;
    public Vector2 AnchoredPosition => transform.ToRectTransform().anchoredPosition;

    public void SetNavigationToNone()
    {
        var nav = _button.navigation;
        nav.mode = Navigation.Mode.None;
        _button.navigation = nav;
    }

    /// <summary>
    /// Leaves the navigation mode unchanged, so after SetNavigationToNone these explicit links stay
    /// unused until the mode is changed elsewhere.
    /// </summary>
    private void SetNavigation(Direction direction, MinimapRoomIndicator other)
    {
        var nav = _button.navigation;
        // A null other clears the link for that direction instead of keeping the old target.
        Selectable selectable = other ? other._button : null;
        switch (direction)
        {
            case Direction.Right:
                nav.selectOnRight = selectable;
                break;
            case Direction.Up:
                nav.selectOnUp = selectable;
                break;
            case Direction.Left:
                nav.selectOnLeft = selectable;
                break;
            case Direction.Down:
                nav.selectOnDown = selectable;
                break;

        }
        // Navigation is a struct, so the edited copy has to be assigned back for the change to
        // take effect.
        _button.navigation = nav;
    }

    /// <summary>
    /// Picks a neighbour in stages. If no marker has its teleporter within the close distance, the
    /// smallest offset along the direction's axis wins. A single close marker wins outright. Among
    /// several close markers, the nearest one within 45 degrees of the direction is taken,
    /// otherwise the nearest overall. It returns null when nothing lies in the direction, which
    /// clears the link.
    /// </summary>
    private MinimapRoomIndicator GetIndicatorAt(Direction direction, MinimapRoomIndicator[] allIndicators)
    {
        var indicatorOnDirection = allIndicators.Where(r => IsOnDirection(r, direction));
        if (!indicatorOnDirection.Any())
        {
            return null;
        }

        // Example: a world unit size of (20,12) gives 12, so only teleporters closer than 12 units
        // count as close.
        float smallDistance = Mathf.Min(Globals.Instance.CurrentLevel.MinimapData.WorldUnitSize.x, Globals.Instance.CurrentLevel.MinimapData.WorldUnitSize.y);
        var closeOnes = indicatorOnDirection.Where(r => (Teleporter.transform.position - r.Teleporter.transform.position).magnitude < smallDistance).ToArray();
        if (closeOnes.Length == 0)
        {
            // Compares only the offset along the direction's axis and ignores the sideways offset.
            return indicatorOnDirection.MinByOrDefault(r => Mathf.Abs(direction.IsHorizontal() ? WorldPosition.x - r.WorldPosition.x : WorldPosition.y - r.WorldPosition.y));
        }
        if (closeOnes.Length == 1)
        {
            return closeOnes[0];
        }
        const float angleLimit = 45;
        var inAngle = closeOnes.Where(r => Mathf.Abs(Vector2.SignedAngle(direction.GetDirectionVector(), r.WorldPosition - WorldPosition)) <= angleLimit).MinByOrDefault(r => (Teleporter.transform.position - r.Teleporter.transform.position).magnitude);
        if (inAngle)
        {
            return inAngle;
        }
        return closeOnes.MinBy(r => (Teleporter.transform.position - r.Teleporter.transform.position).magnitude);
    }

    private void UpdateNavigationAtDirection(MinimapRoomIndicator[] allIndicators, Direction direction)
    {
        SetNavigation(direction, GetIndicatorAt(direction, allIndicators));
    }

    /// <summary>
    /// Each call rewrites all four links from the given array. The array may include this marker,
    /// because IsOnDirection skips it.
    /// </summary>
    public void UpdateNavigationWith(MinimapRoomIndicator[] allIndicators)
    {
        UpdateNavigationAtDirection(allIndicators, Direction.Left);
        UpdateNavigationAtDirection(allIndicators, Direction.Right);
        UpdateNavigationAtDirection(allIndicators, Direction.Up);
        UpdateNavigationAtDirection(allIndicators, Direction.Down);
    }

    public void SetEnable(bool enable)
    {
        _button.interactable = enable;
        _uiShadow.enabled = enable;
    }

    public bool IsEnabled()
    {
        return _button.interactable;
    }

    /// <summary>
    /// Direction of the shadow pulse: 1 grows the distance and -1 shrinks it.
    /// </summary>
    private float _effectDistanceSign = 1;

    private void Update()
    {
        if (_uiShadow.enabled)
        {
            var events = _button.GetComponent<UIEventsStates>();
            bool isFocused = events.PointerIsIn || events.IsSelected;
            float min = isFocused ? 3 : 2;
            float max = isFocused ? 7 : 4;
            float speed = isFocused ? 3 : 1;
            // The change is proportional to the current distance, so growth is exponential, and a
            // distance of exactly zero never moves. Example: unfocused at 2, with speed 1 and a
            // 0.1 s frame, the distance grows by 0.2 to 2.2.
            _uiShadow.effectDistance += _effectDistanceSign * _uiShadow.effectDistance * Time.unscaledDeltaTime * speed;
            // Only x is tested. Crossing a bound snaps both axes to it and reverses the sign, so
            // when focus changes, a distance outside the new range is pulled back to the nearest
            // bound on the next frame.
            if (_uiShadow.effectDistance.x >= max)
            {
                _uiShadow.effectDistance = Vector2.one * max;
                _effectDistanceSign = -1;
            }
            else if (_uiShadow.effectDistance.x <= min)
            {
                _uiShadow.effectDistance = Vector2.one * min;
                _effectDistanceSign = 1;
            }
        }
    }
}
