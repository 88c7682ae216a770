/*
 * Runs a one-time invulnerable phase of the Dragun boss, started once the health ratio falls to
 * the configured threshold. StartAI makes the boss's health ignore damage by default, applies both
 * activation object sets, switches the portal material and animator flag, and spawns the first
 * enemy wave. RunningUpdate spawns the next wave each time the current wave is gone. After the
 * last wave it clears the animator flag and waits for the "Iddle" animation start, whose callback
 * calls SetFinished to restore health and revert _whenActive and the portal material;
 * _whenActiveAndAlwaysStay is not reverted here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DragunImuneAttackAI : BossAttackAI<DragunBoss>
{
    private const string AnimationBooleanParameterName = "Imune";

    [SerializeField] private float _activationHealthPercentage;
    [SerializeField] private int _level = 5;
    [SerializeField] private EnemyPrefabs[] _enemies;
    [SerializeField] private bool _balanceLevelWithPlayers = true;
    [SerializeField] private GameObjectsActiver _whenActive;
    [SerializeField] private GameObjectsActiver _whenActiveAndAlwaysStay;
    [SerializeField] private AudioClip _onInvokeSound;
    [SerializeField] private AudioClip _startSound;

    private int _waveIndex;
    /// <summary>
    /// Set only in SetFinished, so NeedToBeStarted can report this phase once per object lifetime.
    /// </summary>
    private bool _alreadyExecuted;

    private List<GameObject> _spawnedEnemies;
    /// <summary>
    /// Set once the waves run out, so RunningUpdate stops spawning while the idle animation is
    /// awaited.
    /// </summary>
    private bool _finished;

    public override bool NeedToBeStarted()
    {
        return !_alreadyExecuted && _boss.Health.GetRatio() <= _activationHealthPercentage;
    }
    public override int? GetStartPriority()
    {
        return null;
    }
    protected override void SetFinished()
    {
        base.SetFinished();
        _alreadyExecuted = true;

        // Undoes the SetDefaultIgnoreValue(true) made in StartAI.
        _boss.Health.SetDefaultIgnoreValue(false);
        _whenActive.Revert();
        _boss.SetPortalMaterialToNormal();


        // Removed here so a later idle start cannot call SetFinished again.
        _boss.AnimationEvents.UnregisterStart("Iddle", OnStartIddle);
    }
    private void SpawnNextWave()
    {
        // With three wave entries, the call made when _waveIndex is 3 ends the spawning instead of
        // reading past the array.
        if (_waveIndex >= _enemies.Length)
        {
            _finished = true;

            _boss.AnimatorWrapper.SetBool(AnimationBooleanParameterName, false);
            _boss.AnimationEvents.RegisterStart("Iddle", OnStartIddle);
            return;
        }

        int level = _level;
        if (_balanceLevelWithPlayers)
            level = GlobalSettings.RoundedBalanceLevel(_level);

        // level is passed by reference, so GetEnemiesForLevel may change it.
        var enemies = _enemies[_waveIndex].GetEnemiesForLevel(ref level);
        // A fresh list for each wave, so RunningUpdate counts only this wave's enemies.
        _spawnedEnemies = new List<GameObject>();
        foreach (var enemy in enemies)
        {
            // Picks a random point within 1.5 units horizontally of this object, then snaps it to
            // the closest NavMesh point within 2 units, falling back to the raw point.
            Vector3 wishedPosition = this.transform.position + (Vector2Utils.ToVector3WithY0(UnityEngine.Random.insideUnitCircle) * 1.5f);
            Vector3 validPosition = NavMeshUtils.GetValidClosestPosition(wishedPosition, 2f) ?? wishedPosition;
            GameObject enemyGO = GameObjectFactory.Instantiate(enemy, validPosition, Quaternion.identity, Globals.Instance.CurrentLevel.EnemyAwakeParent);
            enemyGO.GetComponent<Enemy>().WakeUp();
            _spawnedEnemies.Add(enemyGO);
        }
        ++_waveIndex;

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_onInvokeSound, null, 1f);
    }
    private void OnStartIddle()
    {
        SetFinished();
    }
    public override void StartAI()
    {
        base.StartAI();
        _boss.ShakeGamepadSpecialPhase();

        _finished = false;

        _boss.Health.SetDefaultIgnoreValue(true);

        _waveIndex = 0;
        SpawnNextWave();
        _whenActive.Apply();
        _whenActiveAndAlwaysStay.Apply();
        _boss.SetPortalMaterialToImune();
        _boss.AnimatorWrapper.SetBool(AnimationBooleanParameterName, true);

        Globals.Instance.CurrentLevel.SoundPlayer.PlayImportantSound(_startSound, null, 1f);
    }
    protected override void RunningUpdate()
    {
        base.RunningUpdate();

        if (_finished)
            return;

        // Destroyed Unity objects convert to false, so dead enemies drop out of the count. A wave
        // that spawns nobody counts 0 and is followed by the next wave on the following frame.
        int aliveCount = _spawnedEnemies.Count(e => e);
        if (aliveCount == 0)
            SpawnNextWave();
    }
}
