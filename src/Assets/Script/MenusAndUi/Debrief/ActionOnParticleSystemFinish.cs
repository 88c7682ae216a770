/*
 * Plays every listed particle system when enabled and, once the longest of them should have
 * finished, destroys or deactivates the object. With an empty list it acts at once.
 * SetAsReusableInstance switches to deactivation, so re-enabling the object restarts the cycle
 * through OnEnable.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActionOnParticleSystemFinish : MonoBehaviour, IReusable
{
    public enum ActionOnFinish
    {
        Destroy,
        Deactivate
    }

    [SerializeField] private ActionOnFinish _actionOnFinish;
    [SerializeField] private List<ParticleSystem> _particles = new List<ParticleSystem>();

    private void DoActionOnFinish()
    {
        switch (_actionOnFinish)
        {
            case ActionOnFinish.Destroy:
                GameObjectFactory.Destroy(this.gameObject, 0, false);
                break;
            case ActionOnFinish.Deactivate:
                this.gameObject.SetActive(false);
                break;
        }
    }

    public void SetActionOnParticleFinish(ActionOnFinish actionOnFinish)
    {
        _actionOnFinish = actionOnFinish;
    }

    public void Editor_AddParticleSystem(ParticleSystem particleSystem)
    {
        _particles.Add(particleSystem);
    }

    private void OnEnable()
    {
        ResetForReuse();
    }

    public void ResetForReuse()
    {
        // Cancels a timer left from an earlier enable so the action is not fired twice.
        StopAllCoroutines();

        if (!_particles.Any())
        {
            Debug.LogWarning($"({this.name}) no particle ? So destroy now.");
            DoActionOnFinish();
        }
        else
        {
            // Waits for the slowest system: duration 2 with a lifetime multiplier of 1.5 gives 3.5
            // seconds, and the largest value across all systems is used.
            float maxLifeTime = _particles.Max((p) => p.main.startLifetimeMultiplier + p.main.duration);

            this.StartCoroutineDoAfterXSec(maxLifeTime, DoActionOnFinish);
        }

        foreach (var particle in _particles)
        {
            particle.Play();
        }
    }

    public void SetAsReusableInstance()
    {
        _actionOnFinish = ActionOnFinish.Deactivate;
    }
}
