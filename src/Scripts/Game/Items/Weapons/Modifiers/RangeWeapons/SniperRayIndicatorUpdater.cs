/*
 * Pairs the sniper's live range ray with a second ray that shows its full-charge range. The full
 * ray follows the live ray's enabled stack and width stack. The live ray switches to
 * LightenMaterial color while fully loaded and back to the color read at Awake. Update places the
 * full ray at the shoot position with the sniper's aim range.
 */
using UnityEngine;

public class SniperRayIndicatorUpdater : MonoBehaviour
{
    [SerializeField] private RayIndicator _fullRangeRay;
    [SerializeField] private WeaponRayIndicatorUpdater _liveRangeRay;
    [SerializeField] private Sniper _sniper;

    private RayIndicator.ColorToTake _defaultLiveColorToTake;

    private void Awake()
    {
        _liveRangeRay.EnabledStack.OnStackChanged += OnLiveEnabledChange;
        _fullRangeRay.WidthMultiplierModifierStack.AddLink(_liveRangeRay.WidthMultiplierModifierStack);
        _sniper.OnIsFullyLoadChanged += OnFullyLoadChanged;
        _defaultLiveColorToTake = _liveRangeRay.Ray.GetColorToTake();
    }


    private void OnFullyLoadChanged(bool fullyLoad)
    {
        if (fullyLoad)
        {
            _liveRangeRay.Ray.SetColorToTake(RayIndicator.ColorToTake.LightenMaterial);
        }
        else
        {
            _liveRangeRay.Ray.SetColorToTake(_defaultLiveColorToTake);
        }
    }


    private void OnDestroy()
    {
        if (_liveRangeRay)
        {
            _liveRangeRay.EnabledStack.OnStackChanged -= OnLiveEnabledChange;
        }

        if (_sniper)
        {
            _sniper.OnIsFullyLoadChanged -= OnFullyLoadChanged;
        }
    }


    private void OnLiveEnabledChange(Modifiers.ModifierStack<bool> stack, Modifiers.ModifierStack<bool>.OnStackChangedEventArgs args)
    {
        // Recomputed from true on every stack change, so the full ray matches the live ray's
        // enabled state.
        var enabled = stack.Compute(true);
        _fullRangeRay.SetEnabled(enabled);
    }


    private void Update()
    {
        // While the full ray is off, the live ray's visibility during reload is not updated
        // either.
        if(!_fullRangeRay.Enabled) return;

        _liveRangeRay.gameObject.SetActive(!_sniper.IsReloading);
        _fullRangeRay.SetRange(_sniper.GetAutoAimRange());
        // Requires a WeaponParent on this object, looked up each frame.
        _fullRangeRay.transform.position = GetComponent<WeaponParent>().GetShootStartPosition();
    }
}
