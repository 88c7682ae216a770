/*
 * Animates a HeroLevelPanel's XP bar from the hero's saved level and XP to the values they would
 * have once temporary XP is applied. It covers one level segment per _timePerLevel seconds. Each
 * segment interpolates from _currentXp to _targetXp, and finishing a segment either levels up,
 * with particles and a sound, or ends the animation. SetAnimationFinished jumps straight to the
 * final state and is also called from outside to skip. A ticking sound plays about every 0.33
 * seconds while it runs.
 */
using UnityEngine;
using static UnityEngine.ParticleSystem;

namespace HeroGlobalLevels
{
    public class HeroLevelsUpProgressbarAnimation : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _levelUpParticles = null;
        
        [Header("Sounds")]

        [SerializeField] private AudioClip _xpUpSound;
        [SerializeField] private AudioClip _levelUpSound;

        [SerializeField] private float _timePerLevel = 3.0f;

        private HeroLevelPanel _heroLevelPanel;

        private int _currentLevel;
        private float _currentXp;

        /// <summary>
        /// _targetLevel and _finalXp are the end state; _targetXp is where the current segment's
        /// bar stops.
        /// </summary>
        private int _targetLevel;
        private float _targetXp;
        private float _finalXp;

        private float _time;
        private float _xpSoundTime;

        /// <summary>
        /// Set once the current segment is the last one, so finishing it ends the animation instead
        /// of leveling up.
        /// </summary>
        private bool _finalLevel;

        private HeroGlobalLevels HeroLevels => _heroLevelPanel.HeroLevels;
        public bool IsAnimationFinished { get; private set; }

        public event System.Action<HeroLevelsUpProgressbarAnimation> OnAnimationFinished;

        public void Initialize(HeroLevelPanel heroLevelPanel)
        {
            _heroLevelPanel = heroLevelPanel;
            (_targetLevel, _finalXp) = heroLevelPanel.HeroLevels.GetLevelAndXPIfTempsIsApplied();

            // _targetLevel must be set before UpdateTargetXPWithCurrentLevel compares against it.
            _currentLevel = heroLevelPanel.HeroLevels.GetLevel();
            UpdateTargetXPWithCurrentLevel();
            // UpdateTargetXPWithCurrentLevel resets _currentXp to 0, so the saved XP is read after
            // it and the first segment starts from there.
            _currentXp = heroLevelPanel.HeroLevels.GetXp();

            _time = 0.0f;
            _xpSoundTime = 0.0f;
            IsAnimationFinished = false;
        }

        private void OnCurrentLevelAnimationFinish()
        {
            if (_finalLevel)
            {
                SetAnimationFinished();
                return;
            }

            OnLevelUp();
        }

        private void OnLevelUp()
        {
            _currentLevel++;
            _heroLevelPanel.SetLevel(_currentLevel);
            _time = 0.0f;
            UpdateTargetXPWithCurrentLevel();

            // Stopping first restarts the burst even if the previous one is still playing.
            _levelUpParticles.Stop();
            _levelUpParticles.Play();

            GlobalSounds.Instance.UISounds.PlayImportantSound(_levelUpSound);
        }

        private void UpdateTargetXPWithCurrentLevel()
        {
            // Example: from level 2 with a target of 4, the segments fill the bar to the XP needed
            // for level 3, then for level 4, then run from 0 to _finalXp at level 4.
            if (_currentLevel < _targetLevel)
            {
                _targetXp = HeroesGlobalLevelsManager.GetNecessaryXpForLevel(_currentLevel + 1);
            }
            else
            {
                _targetXp = _finalXp;
                _finalLevel = true;
            }

            // At the level limit the animation ends at once, before _currentXp is reset.
            if (_currentLevel >= HeroesGlobalLevelsManager.Instance.GetLevelLimit())
            {
                SetAnimationFinished();
                return;
            }

            // Each segment after a level up starts from an empty bar.
            _currentXp = 0.0f;
        }

        public void SetAnimationFinished()
        {
            // Puts the panel straight into the end state, so a skip shows the same result as a
            // full run; disabling the component stops Update.
            _heroLevelPanel.SetLevel(_targetLevel);
            if (_targetLevel >= HeroesGlobalLevelsManager.Instance.GetLevelLimit())
            {
                _heroLevelPanel.DisableXP();
            }
            else 
            {
                _heroLevelPanel.SetXP(_finalXp, HeroesGlobalLevelsManager.GetNecessaryXpForLevel(_targetLevel + 1));
            }
            IsAnimationFinished = true;
            OnAnimationFinished?.Invoke(this);
            enabled = false;
        }


        private void Update()
        {
            _time += Time.deltaTime;

            // Once a segment's time is used up it is closed. Otherwise the bar shows interpolated
            // XP against the next level's requirement, e.g. with _timePerLevel 3 and _time 1.5 it
            // is halfway between _currentXp and _targetXp.
            if (_time >= _timePerLevel)
            {
                OnCurrentLevelAnimationFinish();
            }
            else
            {
                var xpDisplay = Mathf.Lerp(_currentXp, _targetXp, _time / _timePerLevel);
                var maxXp = HeroesGlobalLevelsManager.GetNecessaryXpForLevel(_currentLevel + 1);

                _heroLevelPanel.SetXP(xpDisplay, maxXp);
            }

            // This runs after the segment check, so a tick can also play on the frame that ends
            // the animation; each tick passes a random value between 1.7 and 1.8 as its last
            // argument.
            _xpSoundTime += Time.deltaTime;
            if (_xpSoundTime > 0.33f)
            {
                _xpSoundTime = 0.0f;
                GlobalSounds.Instance.UISounds.PlaySound(_xpUpSound, null, null, Random.Range(1.7f, 1.8f));
            }
        }
    }
}
