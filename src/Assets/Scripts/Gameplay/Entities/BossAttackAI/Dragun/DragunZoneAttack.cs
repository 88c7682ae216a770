/*
 * Ground ring that warms up and then hurts enemy-team targets. For _activationTime seconds after
 * enabling, the colour fades from transparent green toward 25% alpha. After that the colour
 * brightens, particles play, and every 0.1 s each target whose flat distance lies strictly between
 * _radiusMin and _radiusMax loses _dps × 0.1 health. OnEnable resets both timers, so re-enabling
 * restarts the warm-up.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DragunZoneAttack : MonoBehaviour
{
    [SerializeField] private float _radiusMin;
    [SerializeField] private float _radiusMax;
    [SerializeField] private float _dps = 1f;
    [SerializeField] private float _activationTime = 1f;
    [SerializeField] private MeshRenderer _renderer;
    [SerializeField] private ParticleSystemWrapper _particleSystem;

    private float _totalTime;
    private float _dpsTime;

    private void OnEnable()
    {
        _dpsTime= 0f;
        _totalTime = 0f;
        _particleSystem.Stop();
    }
    private void OnDestroy()
    {
        // Reading renderer.material creates a per-renderer material copy in Unity; that copy is
        // destroyed along with this object.
        Destroy(_renderer.material);
    }
    private void Update()
    {
        Color colorF = new Color(0.35f, 0.75f, 0f);

        _totalTime += Time.deltaTime;

        if (_totalTime < _activationTime)
        {
            float ratio = _totalTime / _activationTime;

            _renderer.material.SetColor(Color.Lerp(colorF.CloneWithAlpha(0), colorF.CloneWithAlpha(0.25f), ratio));
        }
        else if (_totalTime >= _activationTime)
        {
            _renderer.material.SetColor(colorF * 1.5f);
            _particleSystem.Play();

            _dpsTime += Time.deltaTime;

            float dt = 0.1f;
            // Damage comes in 0.1 s ticks, so _dps 1 removes 0.1 per tick. Resetting to zero drops
            // any frame overshoot.
            if (_dpsTime >= dt)
            {
                foreach (var enemy in Globals.Instance.GetAllEnemyTeamTargets())
                {
                    float distance = this.transform.GetDistanceWithSameY(enemy.transform);
                    if (distance > _radiusMin && distance < _radiusMax
                        && enemy.TryGetComponent(out Health health))
                    {
                        health.RemoveLife(this, _dps * dt);
                    }
                }
                _dpsTime = 0f;
            }
        }
    }
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green.CloneWithAlpha(0.25f);
        Gizmos.DrawSphere(transform.position, _radiusMin);

        Gizmos.color = Color.red.CloneWithAlpha(0.25f);
        Gizmos.DrawSphere(transform.position, _radiusMax);
    }
}
