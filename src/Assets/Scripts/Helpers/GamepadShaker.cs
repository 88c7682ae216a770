/*
 * Rumble for one player's gamepad. Shake queues timed requests, and Update, which its owner calls
 * each frame, drops expired requests and drives each motor at the strongest remaining value.
 * Pausing stops the motors and freezes that processing until ResumeShake. With no gamepad bound,
 * every method leaves the motors alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public class GamepadShaker
{
    private struct ShakeInfo
    {
        public float EndTime;
        public float Low;
        public float High;
    }

    private Gamepad _gamepad;
    private bool _enabled;
    private bool _isPaused;

    private List<ShakeInfo> _shakesInfos;

    public GamepadShaker()
    {
        _shakesInfos = new List<ShakeInfo>();
        _enabled = true;
    }

    // usage: 
    // SetDevice(null/ton device)
    // 
    // si null passé, veut dire que tu ne veux pas q'on shake
    // si device passé, veut dire que tu veux qu'on shake
    public void SetDevice(IEnumerable<InputDevice> devices)
    {
        if (devices == null)
        {
            _gamepad = null;
        }
        else
        {
            // Keeps the first connected gamepad whose id matches one of the given devices; if none
            // match, it stays null, which turns shaking off.
            _gamepad = Gamepad.all.FirstOrDefault(g => devices.Any(d => d.deviceId==g.deviceId));
        }
    }

    public void Shake(float low, float high, float duration, bool evenIfDisabled = false)
    {
        if (_gamepad == null)
        {
            return;
        }
        // evenIfDisabled lets a shake through after SetEnabled(false), but not when there is no
        // gamepad.
        if (!evenIfDisabled && !_enabled)
        {
            return;
        }
        
        _shakesInfos.Add(new ShakeInfo {EndTime = Time.time + duration, Low = low, High = high});
    }

    void SetMotorSpeed(float low, float high)
    {
        if (_gamepad == null | !GlobalSettings.ShakeGamepad) 
            return;
        
        // Any exception from the device call is logged instead of propagating.
        try
        {
            _gamepad.SetMotorSpeeds(low, high);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void Update()
    {
        if (_gamepad == null)
        {
            return;
        }
        
        if (_isPaused)
        {
            return;
        }
        _shakesInfos = _shakesInfos.Where(s => s.EndTime > Time.time).ToList();

        if (!_shakesInfos.Any())
        {
            SetMotorSpeed(0, 0);
            return;
        }

        // Each motor takes its own maximum: shakes (low 0.2, high 0.8) and (low 0.5, high 0.1)
        // give low 0.5 and high 0.8.
        var high = _shakesInfos.Max(s => s.High);
        var low = _shakesInfos.Max(s => s.Low);
            
        SetMotorSpeed(low, high);
    }

    public void Clear()
    {
        _shakesInfos.Clear();
        SetMotorSpeed(0, 0);
    }

    public void SetEnabled(bool enabled) => _enabled = enabled;

    public void PauseShake()
    {
        if (_isPaused)
        {
            return;
        }
        _isPaused = true;
        SetMotorSpeed(0, 0);
    }

    public void ResumeShake()
    {
        if (!_isPaused)
        {
            return;
        }
        _isPaused = false;
    }
}
