/*
 * Fire trap visuals laid over the TrapOnGround phases. Preparation lights the small fires, plays
 * their sound and sets the light to 0.25. Damage swaps to the fire columns, the big sound and full
 * light. Stopping only stops the columns, so the light and sound stay until SetNothing's Reset
 * turns everything off. Start calls Reset so the trap begins dark and silent.
 */
using UnityEngine;

public class GroundFireColumnTrap : TrapOnGround
{
    [SerializeField]
    private ParticleSystemWrapper[] _smallFires;
    [SerializeField]
    private ParticleSystemWrapper[] _fireColumns;

    [SerializeField]
    private AudioSourceWrapper _audioSource;

    [SerializeField]
    private AudioClip _smallFireSound;
    [SerializeField]
    private AudioClip _bigFireSound;

    [SerializeField]
    private Light _light;

    protected override void Start()
    {
        base.Start();

        Reset();
    }
    protected override void Reset()
    {
        base.Reset();

        _fireColumns.Stop();
        _smallFires.Stop();
        _audioSource.StopIfPlaying();
        _light.intensity = 0;
    }

    protected override void SetPreparation()
    {
        base.SetPreparation();

        _smallFires.Play();
        _audioSource.PlaySound(_smallFireSound, 1, 1);
        _light.intensity = .25f;
    }

    protected override void SetDamage()
    {
        base.SetDamage();

        _smallFires.Stop();
        _fireColumns.Play();
        _audioSource.PlaySound(_bigFireSound, 1, 1);
        _light.intensity = 1;
    }

    protected override void DamageUpdate(float time)
    {
        base.DamageUpdate(time);
    }

    protected override void SetStopping()
    {
        base.SetStopping();

        _fireColumns.Stop();
    }
}
