/*
 * Destroys or deactivates its object once the wrapped visual effect has had no live particles for
 * over half a second, checked in Update. Enabling clears the timer and reinitialises the effect.
 */
using UnityEngine;
using UnityEngine.VFX;

public class ActionOnVFXWhenNoParticlesLeft : MonoBehaviour, IReusable
{
    private enum ActionOnFinish
    {
        Destroy,
        Deactivate
    }

    /// <summary>
    /// Time.time when the live count first reached zero, or null while particles are alive.
    /// </summary>
    private float? _time;
    [SerializeField] private ActionOnFinish _actionOnFinish;
    [SerializeField] private VisualEffectWrapper _visualEffect;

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

    private void Awake()
    {
        _time = null;
        if (_visualEffect == null)
        {
            // Falls back to the wrapper on the same object when none is assigned.
            _visualEffect = GetComponent<VisualEffectWrapper>();
        }
    }

    private void OnEnable()
    {
        ResetForReuse();
    }

    private void Update()
    {
        if (_visualEffect.AliveParticleCount <= 0)
        {
            if (!_time.HasValue)
                _time = Time.time;
        }
        else
        {
            _time = null;
        }

        // If the count reaches zero at 10.0 seconds, the action runs on the first frame after
        // 10.5, unless a live particle resets the wait first.
        if (_time.HasValue && Time.time - _time.Value > 0.5f)
        {
            DoActionOnFinish();
        }
    }

    public void ResetForReuse()
    {
        _time = null;
        _visualEffect.VisualEffect.Reinit();
    }

    public void SetAsReusableInstance()
    {
        _actionOnFinish = ActionOnFinish.Deactivate;
    }
}
