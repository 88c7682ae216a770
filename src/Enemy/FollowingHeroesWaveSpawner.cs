/*
 * Drives an EnemyWaveSpawner on the same object so that waves spawn around the heroes. Every frame
 * it hands the spawner the position of the hero returned by GetMostAtCenterAliveHero, and the
 * spawner uses it only when it next spawns. It also supplies the EnemyPrefabs for waves, set in
 * the editor or through SetEnemyPrefabs. It re-raises the spawner's OnWaveFinished as
 * OnWaveFinishedEvent.
 */
using System;
using UnityEngine;

/// <summary>
/// Spawn wave that follow the hero
/// </summary>
[RequireComponent(typeof(EnemyWaveSpawner))]
public class FollowingHeroesWaveSpawner : MonoBehaviour {

    [SerializeField, ReadOnlyField]
    private EnemyWaveSpawner _enemyWaveSpawner;

    [SerializeField]
    private EnemyPrefabs _enemyPrefabs;

    public event Action OnWaveFinishedEvent;

    public EnemyWaveSpawner EnemyWaveSpawner => _enemyWaveSpawner;

    public bool WaveOnGoing => _enemyWaveSpawner.WaveOnGoing;

    /// <summary>
    /// The spawner comes from the required component; this subscription is removed in OnDestroy.
    /// </summary>
    void Awake() {
        _enemyWaveSpawner = GetComponent<EnemyWaveSpawner>();
        _enemyWaveSpawner.OnWaveFinished += OnWaveFinished;
    }

    private void OnDestroy() {
        if (_enemyWaveSpawner) {
            _enemyWaveSpawner.OnWaveFinished -= OnWaveFinished;
        }
    }

    private void OnWaveFinished() {
        OnWaveFinishedEvent?.Invoke();
    }

    public void StopSpawning() {
        // StopAllCoroutines only affects coroutines started on this component; the spawner's queue
        // is cleared separately.
        StopAllCoroutines();
        _enemyWaveSpawner.StopSpawning();
    }

    /// <summary>
    /// Use it instead of editor for boss room wave spawners
    /// </summary>
    public void SetEnemyPrefabs(EnemyPrefabs enemyPrefabs) {
        if (_enemyPrefabs) {
            Debug.LogWarning($"({name}) Enemy prefabs already defined on {_enemyPrefabs}. Changing to {enemyPrefabs}");
        }

        _enemyPrefabs = enemyPrefabs;
    }

    public void TriggerWave(int rawLevel) {
        if (!_enemyPrefabs) {
            throw new InvalidOperationException("Enemy prefabs not defined. Define it in prefab or use 'SetEnemyPrefabs'.");
        }

        _enemyWaveSpawner.TriggerWave(rawLevel, _enemyPrefabs);
    }

    public void TriggerWave(EnemyWaveSpawner.WaveInfo waveInfo) {
        if (!_enemyPrefabs && waveInfo.EnemyPrefabs == null) {
            throw new InvalidOperationException("Enemy prefabs not defined. Define it in prefab or use 'SetEnemyPrefabs'.");
        }

        // Prefabs set on this component take precedence over those in waveInfo; waveInfo's are
        // used only when none are set here.
        if (_enemyPrefabs) {
            waveInfo.EnemyPrefabs = _enemyPrefabs;
        }
        _enemyWaveSpawner.TriggerWave(waveInfo);
    }

    void Update() {
        // When no hero is found nothing is sent, and the spawner keeps its previous center.
        GameObject closestHeroToCenter = Globals.Instance.GetMostAtCenterAliveHero();
        if (closestHeroToCenter) {
            Vector2 position = closestHeroToCenter.transform.position.ToVector2XZ();
            _enemyWaveSpawner.SetSpawnCenterPosition(position);
        }
    }
}
