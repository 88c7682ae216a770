/*
 * Lets a particle effect outlive its projectile. OnKill stops the looping, makes the system
 * destroy itself when it finishes, and moves it under the level's bullets parent so it is not
 * destroyed along with the projectile.
 */
using UnityEngine;

public class KeepIfProjectileDie : MonoBehaviour
{
    [SerializeField]
    [ReadOnlyField]
    private ParticleSystem _particleSystem;

    private void Awake()
    {
        _particleSystem = GetComponent<ParticleSystem>();
    }

    public void OnKill()
    {
        var module = _particleSystem.main;
        module.loop = false;
        module.stopAction = ParticleSystemStopAction.Destroy;
        _particleSystem.transform.SetParent(Globals.Instance.CurrentLevel.BulletsParent);
    }
}
