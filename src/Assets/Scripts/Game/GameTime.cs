/*
 * Tracks play time across levels: each level runs from ResetLevelTime until ValidateLevelTime adds
 * it to the game total, and game time is that total plus any level still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class GameTime : MonoBehaviour
{
    float _gameElapsedTime;
    float? _levelStartTime = null;

    void Awake() => ResetLevelTime();

    public void ResetLevelTime() => _levelStartTime = Time.time;

    public void ValidateLevelTime()
    {
        _gameElapsedTime += GetLevelElapsedTime();
        _levelStartTime = null;
    }

    public float GetLevelElapsedTime() => _levelStartTime == null ? 0 : Time.time - _levelStartTime.Value;
    public float GetGameElapsedTime() => _gameElapsedTime + GetLevelElapsedTime();
}
