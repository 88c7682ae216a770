/*
 * Wraps a ParticleSystem so callers can hook OnPlay and OnStop, which fire before the system is
 * played or stopped. The extension methods play or stop each wrapper in a collection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemWrapper : MonoBehaviour
{
    [SerializeField, ReadOnlyField] private ParticleSystem _particleSystem;
    /// <summary>
    /// Lazily fills _particleSystem from this GameObject, so the wrapper still works when the field
    /// was not assigned.
    /// </summary>
    public ParticleSystem ParticleSystem
    {
        get
        {
            if (!_particleSystem)
            {
                _particleSystem = GetComponent<ParticleSystem>();
            }
            return _particleSystem;
        }
    }

    public Action OnPlay;
    public Action OnStop;

    public void Play()
    {
        OnPlay?.Invoke();
        ParticleSystem.Play();
    }

    public void Stop()
    {
        OnStop?.Invoke();
        ParticleSystem.Stop();  
    }

    public void Clear()
    {
        ParticleSystem.Clear();
    }

    public void Emit(ParticleSystem.EmitParams emitParams, int count)
    {
        ParticleSystem.Emit(emitParams, count);
    }
}

public static class ParticleSystemWrapperExtension
{

    public static void Play(this IEnumerable<ParticleSystemWrapper> particles)
    {
        foreach (var particle in particles)
        {
            particle.Play();
        }
    }

    public static void Stop(this IEnumerable<ParticleSystemWrapper> particles)
    {
        foreach (var particle in particles)
        {
            particle.Stop();
        }
    }
}
