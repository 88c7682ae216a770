/*
 * Heals the shaman boss while the totem's power is on. It switches to a reduced rate once the boss
 * has more health than it had when the totem started.
 */
using UnityEngine;

public class HealShamanTotem : ShamanTotem
{
    [SerializeField] private float _healPerSecond = 1;
    [SerializeField, Tooltip("Limit is life when you put the totem. It is to not heal too much. Especially at the end")] 
    private float _healPerSecondIfMoreThanHealthLimit = 0.25f;
    [SerializeField] private float _healRate = 1;
    [SerializeField] private ParticleSystemWrapper _healParticleSystem;
    [SerializeField] private AudioClip _healSound;

    private float _time;
    private float _healthLimit;

    protected override void Awake()
    {
        base.Awake();
        // The per-second heal is scaled once, here, by the global boss balancing; the reduced rate
        // is used unscaled.
        _healPerSecond = GlobalSettings.BalanceBossHealth(_healPerSecond);
    }

    public override void StartPower()
    {
        base.StartPower();

        _healParticleSystem.Play();
        _time = 0;
        // The boss's health at power start becomes the limit above which the reduced rate applies.
        _healthLimit = _shamanBoss.Health.CurrentHealth;
    }

    public override void EndPower()
    {
        base.EndPower();
        _healParticleSystem.Stop();
    }

    protected override void PowerOnUpdate()
    {
        base.PowerOnUpdate();

        _time += Time.deltaTime;
        // A heal happens every 1/_healRate seconds, and the amount is the rate times the real
        // elapsed time, so frame timing loses no healing. Example: rate 1, heal 1 per second, 1.02
        // s elapsed gives 1.02 health; above the limit it gives 0.25 × 1.02 = 0.255.
        if (_time > 1f / _healRate)
        {
            var healAmount = _shamanBoss.Health.CurrentHealth > _healthLimit ? _healPerSecondIfMoreThanHealthLimit : _healPerSecond;

            var healed = _shamanBoss.Health.AddLife(healAmount * _time, false, string.Empty);
            _time = 0;

            // Particles and sound play only when AddLife reports a positive amount actually
            // healed.
            if (healed > 0)
            {
                _healParticleSystem.Emit(new ParticleSystem.EmitParams
                {
                    position = _shamanBoss.transform.position.WithY(1)
                }, 10);
                Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_healSound, transform.position);
            }
        }
    }
}
