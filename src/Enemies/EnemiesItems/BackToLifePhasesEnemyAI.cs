/*
 * Gives an enemy extra lives as a series of phases. With a minimal health of 1, a hit that brings
 * health to 1 or below starts a "catalizing" pause while phases remain. During the pause the enemy
 * is immune, refilled, held still and shown a progress bar. When the pause ends, DoAwakeUpdate
 * applies the next phase's scale and max-health multiplier and refills health. When no phases
 * remain, the component destroys itself, and the minimal health stays at 0 so the next lethal
 * damage is final.
 */
using System;
using UnityEngine;

public class BackToLifePhasesEnemyAI : EnemyAI {
    [SerializeField] private ProgressBar _catalizingProgressBar;
    [SerializeField] private string _catalizingAnimationParameterName = "crouch";
    [SerializeField] private float _catalizationFulltime = 2f;
    [SerializeField] private GameObjectsActiver _catalizationOnGoingActivers;
    [SerializeField] private AudioClip _onDeadSound;
    [SerializeField] private AudioClip _onRezSound;
    [SerializeField] private ParticleSystemWrapper _onRezParticles;
    [SerializeField] private PhaseInfo[] _phases;

    /// <summary>
    /// True between the triggering hit and the end of _catalizationFulltime. OnLifeRemoved ignores
    /// damage during this window.
    /// </summary>
    private bool _catalizing;
    private float _catalizingTime;
    private int _currentPhaseIndex;
    private Modifiers.MultiplyFloatModifier _maxHealthModifier;

    protected override void Start() {
        base.Awake();
        _catalizing = false;
        _currentPhaseIndex = 0;

		_enemy.Health.SetMinimalHealth(1f);
        _enemy.Health.OnLifeRemoved += OnLifeRemoved;
	}

    [Serializable]
    private class PhaseInfo {
        public GameObjectsActiver OnNewPhase;
        public float Scaling = 1.25f;
        public float HealthMultiply = 1.25f;
    }

    private void OnLifeRemoved(Health health, Health.TakeDamageEventArgs args) {
        if (_catalizing) {
            return;
		}
        // Only triggers while a phase remains. Once _currentPhaseIndex reaches _phases.Length, no
        // more revivals are started.
        if (health.CurrentHealth <= 1f && _currentPhaseIndex < _phases.Length) {
            _catalizing = true;
            _enemy.StopMoving();
			_enemy.Health.SetMinimalHealth(0f);
            _enemy.Health.AddLife(9999f);
            // The "BACKTOLIFE" key is removed with RemoveAll when the pause ends.
            _enemy.Health.ImuneModifier.AddSet(true, "BACKTOLIFE");
			_catalizingTime = 0f;
            _enemy.GetAnimator().SetBool(_catalizingAnimationParameterName, true);
            _catalizationOnGoingActivers.Apply();
            _catalizingProgressBar.gameObject.SetActive(true);
			Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_onDeadSound, transform.position);
		}
    }

    protected override void DoAwakeUpdate() {
        base.DoAwakeUpdate();

        if (_catalizing) {
            // Called every frame of the pause so that AI movement orders issued elsewhere don't
            // move the enemy.
            _enemy.StopMoving();
			_catalizingTime += Time.deltaTime;
            if (_catalizingTime >= _catalizationFulltime) {
                _catalizingTime = 0f;
                _catalizing = false;
                _enemy.GetAnimator().SetBool(_catalizingAnimationParameterName, false);
				_catalizationOnGoingActivers.Revert();
				_catalizingProgressBar.gameObject.SetActive(false);

				if (_currentPhaseIndex < _phases.Length) { 
					PhaseInfo phaseInfo = _phases[_currentPhaseIndex];
					// Scale and health multipliers compound across phases. With 1.25 twice, scale
					// becomes 1.25 and then 1.5625 times the start. The single max-health modifier
					// is created at 1.25 and then set to 1.5625.
					_enemy.transform.localScale *= phaseInfo.Scaling;
					phaseInfo.OnNewPhase.Apply();

					if (_maxHealthModifier == null) {
						_maxHealthModifier = _enemy.Health.MaxHealthModifiers.AddMultiply(phaseInfo.HealthMultiply);
                    }
                    else {
						_maxHealthModifier.Set(_maxHealthModifier.Get() * phaseInfo.HealthMultiply);
                    }
				}

                ++_currentPhaseIndex;
                _enemy.Health.AddLife(9999f);
                _enemy.Health.ImuneModifier.RemoveAll("BACKTOLIFE");
				Globals.Instance.CurrentLevel.SoundPlayer.PlaySound(_onRezSound, transform.position);
                _onRezParticles.Clear();
                _onRezParticles.Play();
                // The last phase has been applied. Removing this component leaves the minimal
                // health at 0.
                if (_currentPhaseIndex >= _phases.Length) {
                    GameObjectFactory.Destroy(this);
                    return;
                }

                _enemy.Health.SetMinimalHealth(1f);
			} else {
				// The progress bar shows the fraction of the pause elapsed: 1 s of a 2 s pause
				// shows 0.5.
				_catalizingProgressBar.SetValue(_catalizingTime/_catalizationFulltime);
			}
		}
    }
}
