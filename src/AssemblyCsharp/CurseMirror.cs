/*
 * Flips the screen for a while at random: after each interval it rolls a chance to turn mirroring
 * on, then turns it off once the duration has passed, playing start and stop sounds. One timer
 * serves both phases and is reset on every switch. OnDestroy restores the unflipped screen.
 */
using UnityEngine;

public class CurseMirror : Curse
{
    [SerializeField] float _timeBetweenActivation = 20f;
    [SerializeField] float _duration = 10f;
    [SerializeField] float _chanceToEnable = 0.33f;
    [SerializeField] private AudioClip _startSound;
    [SerializeField] private AudioClip _stopSound;
   
    private bool _isEnabled;
    private float _time;

    private void Awake()
    {
        _time = 0f;
        _isEnabled = false;
    }

    protected override void OnDestroy()
    {
        Globals.Instance.ScreenFlipper.SetFlipped(false);
    }

    private void SetFlipEnabled(bool enabled)
    {
        Debug.Log($"Curse : mirror {enabled}");
        Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(enabled ? _startSound: _stopSound);
        _time = 0f;
        _isEnabled = enabled;
        Globals.Instance.ScreenFlipper.SetFlipped(enabled);
    }
    
    private void Update()
    {
        _time += Time.deltaTime;
        if (_isEnabled)
        {
            if (_time > _duration)
            {
                SetFlipEnabled(false);
            }
        }
        else
        {
            // With the defaults, one roll every 20 seconds at a one-in-three chance; a failed roll
            // waits another full 20 seconds.
            if (_time > _timeBetweenActivation)
            {
                _time = 0f;
                if(Random.value <= _chanceToEnable)
                    SetFlipEnabled(true);
            }
        }
    }
}
