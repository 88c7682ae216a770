/*
 * Shows feedback for healing. Awake subscribes to the health's life-added event, and each heal
 * emits particles in proportion to the amount actually added and plays the clip through the
 * current level's UI sound player. OnDestroy stops the particles and unsubscribes, checking each
 * reference first.
 */
using UnityEngine;

public class HealedEffect : MonoBehaviour
{
    [SerializeField] private Health _health;
    [SerializeField] private ParticleSystem _particleSystem;
    [SerializeField] private AudioClip _healSound;

    private void Awake()
    {
        _health.OnLifeAdded += OnLifeAdded;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
        if (_particleSystem)
        {
            _particleSystem.Stop();
        }

        if (_health)
        {
            _health.OnLifeAdded -= OnLifeAdded;
        }
    }

    private void PlaySound()
    {
    }

    private void OnLifeAdded(Health a, Health.AddLifeEventArgs args)
    {
        if (_particleSystem)
        {
            // Emit 1 particule every 10 life points.
            _particleSystem.Emit(new(), Mathf.CeilToInt(args.RealAmount / 10));
        }

        if (_healSound)
        {
            Globals.Instance.CurrentLevel.UISoundPlayer.PlaySound(_healSound);
        }
    }
}
