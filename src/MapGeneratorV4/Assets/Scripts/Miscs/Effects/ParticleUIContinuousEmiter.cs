/*
 * Emits particles continuously through the sibling ParticlePrefabSpawnerUI on its own transform,
 * once every 1/_rate seconds. Awake caches the spawner, and RequireComponent guarantees it exists.
 * Start optionally prewarms by spawning particles as if emission had already been running, and
 * Update counts time in the spawner's scaled or unscaled mode.
 */
using UnityEngine;

[RequireComponent(typeof(ParticlePrefabSpawnerUI))]
public class ParticleUIContinuousEmiter : MonoBehaviour
{
    [SerializeField]
    private float _rate = 1f;
    [SerializeField]
    private bool _prewarm = false;
    private ParticlePrefabSpawnerUI _particlePrefabSpawnerUI;

    private float _time;

    private void Awake()
    {
        this._particlePrefabSpawnerUI = this.GetComponent<ParticlePrefabSpawnerUI>();
        this._time = 0f;
    }
    private void Start()
    {
        if(this._prewarm)
        {
            // Prewarm count is the number of particles expected alive at steady state. For
            // example, rate 2, count 3, DurationMax 3 and chance 0.5 give 9.
            int particlePerSecCount = Mathf.RoundToInt(_rate * _particlePrefabSpawnerUI.Count * _particlePrefabSpawnerUI.DurationMax * _particlePrefabSpawnerUI.SpawnChance);
            for (int i = 0; i < particlePerSecCount; i++)
            {
                // Each prewarm particle pretends it was spawned randomTime seconds ago. Its
                // lifetime is shortened by that age, and with a fixed direction it is pushed ahead
                // by age times speed; with a random direction it gets no extra offset. Chance and
                // count are forced to 1 because the count above already includes them.
                float randomTime = Random.Range(0f, _particlePrefabSpawnerUI.DurationMax);
                float speedRandom = Random.Range(_particlePrefabSpawnerUI.SpeedMin, _particlePrefabSpawnerUI.SpeedMax);
                Vector2 positionOffset = _particlePrefabSpawnerUI.Direction.HasValue ? randomTime * _particlePrefabSpawnerUI.Direction.Value * speedRandom : Vector2.zero;
                _particlePrefabSpawnerUI.Emit(this.transform, new ParticlePrefabSpawnerUI.OptionOverride
                {
                    SpawnChance = 1,
                    DurationMin = _particlePrefabSpawnerUI.DurationMin - randomTime,
                    DurationMax = _particlePrefabSpawnerUI.DurationMin - randomTime,
                    SpeedMin = speedRandom,
                    SpeedMax = speedRandom,
                    Count = 1,
                    MinOffsetPosition = _particlePrefabSpawnerUI.MinOffsetPosition + positionOffset,
                    MaxOffsetPosition = _particlePrefabSpawnerUI.MaxOffsetPosition + positionOffset,
                });
            }
        }
    }

    private void Update()
    {
        float deltaTime = _particlePrefabSpawnerUI.UseUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        _time += deltaTime;
        // The comparison is strict and the timer resets to 0, dropping any overshoot, so at most
        // one Emit happens per frame. A rate of 0 gives an infinite interval and never emits.
        if (_time > (1f / this._rate))
        {
            _time = 0f;
            _particlePrefabSpawnerUI.Emit(this.transform);
        }
    }
}
