/*
 * Drives a ray indicator for a range weapon: EnabledStack decides whether the ray shows, a false
 * entry is added while the weapon reloads and removed when reloading is canceled or completes, and
 * each frame an enabled ray is moved to the shoot start position and given the weapon's modified
 * range.
 */
using Modifiers;
using UnityEngine;

public class WeaponRayIndicatorUpdater : MonoBehaviour
{
    [SerializeField] RangeWeapon _rangeWeapon;
    [SerializeField] RayIndicator _ray;
    public ModifierStack<bool> EnabledStack = new();

    public RangeWeapon RangeWeapon => _rangeWeapon;
    public RayIndicator Ray => _ray;
    public ModifierStack<float> WidthMultiplierModifierStack => _ray.WidthMultiplierModifierStack;

    Modifier<bool> _liveRayReloadDisabler;

    private void Awake()
    {
        EnabledStack.OnStackChanged += OnEnabledChanged;
    }

    private void OnDestroy()
    {
        if (_rangeWeapon)
        {
            _rangeWeapon.OnReloadStarted -= OnReload;
            _rangeWeapon.OnReloadCanceled -= OnReloadStopped;
            _rangeWeapon.OnReloadCompleted -= OnReloadStopped;
        }
        _liveRayReloadDisabler?.RemoveFromStack();
    }

    private void OnEnabledChanged(ModifierStack<bool> stack, ModifierStack<bool>.OnStackChangedEventArgs args)
    {
        bool state = EnabledStack.Compute(true);
        _ray.SetEnabled(state);
    }

    void Update()
    {
        if (!_ray.Enabled) return;
        if (!_rangeWeapon) return;
        // Expects a WeaponParent on this same object; it is fetched again every frame.
        _ray.transform.position = GetComponent<WeaponParent>().GetShootStartPosition();
        _ray.SetRange(_rangeWeapon.GetRangeModifiedValue());
    }

    public void SetRangeWeapon(RangeWeapon rangeWeapon)
    {
        _rangeWeapon = rangeWeapon;

        // OnDestroy removes these subscriptions along with any reload entry still on the stack.
        _rangeWeapon.OnReloadStarted += OnReload;
        _rangeWeapon.OnReloadCanceled += OnReloadStopped;
        _rangeWeapon.OnReloadCompleted += OnReloadStopped;
    }

    void OnReload(RangeWeapon weapon)
    {
        _liveRayReloadDisabler = EnabledStack.AddSet(false);
    }

    void OnReloadStopped(RangeWeapon weapon)
    {
        _liveRayReloadDisabler?.RemoveFromStack();
    }
}
