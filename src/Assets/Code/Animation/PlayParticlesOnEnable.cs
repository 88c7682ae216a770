/*
 * Plays the particle system on each enable and, unless the flag is cleared, stops it on disable.
 */
using UnityEngine;

public class PlayParticlesOnEnable : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particleSystem;
    [SerializeField]
    private bool _pauseOnDisable = true;

    private void OnEnable()
    {
        _particleSystem.Play();
    }

    private void OnDisable()
    {
        if (_pauseOnDisable)
        {
            _particleSystem.Stop();
        }
    }
    
}
