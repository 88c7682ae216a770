/*
 * Shakes the camera each time the entity's Health loses a life: the first shake argument is 0.025
 * per damage point, so 20 damage gives 0.5. Losing the last life gives a fixed 0.5.
 */
using UnityEngine;

public class DamagedCameraShaker : MonoBehaviour
{
    Health _health;

    void Awake()
    {
        _health = GetComponent<Health>();
        _health.OnLifeRemoved += OnLifeRemoved;
        _health.OnLastLifeRemoved += OnLastLifeRemoved;
    }

    void OnDestroy()
    {
        if (_health)
        {
            _health.OnLifeRemoved -= OnLifeRemoved;
            _health.OnLastLifeRemoved -= OnLastLifeRemoved;
        }
    }

    void OnLifeRemoved(Health h, Health.TakeDamageEventArgs args)
    {
        Globals.Instance.CameraShaker?.Shake(args.Amount * 0.025f, 1f, 0f, 1f);
    }

    void OnLastLifeRemoved(Health h, Component _)
    {
        Globals.Instance.CameraShaker?.Shake(0.5f, 1f, 0f, 1f);
    }
}
