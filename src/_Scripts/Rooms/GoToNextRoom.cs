/*
 * Ends a room for each hero who reaches the detector. On entry, the hero's input modifiers are
 * disabled through a set tracked by the ModifiersKeeper, and the hero is recorded once, which also
 * records the crown and unlocks any earned achievement. The level manager is told whether every
 * hero or just one has finished. Each frame, Update walks recorded heroes toward the bottom stair
 * over _timeToGoDown seconds, then deactivates them and drops them from the list.
 */
using Modifiers;
using System.Linq;
using UnityEngine;

public class GoToNextRoom : MonoBehaviour
{
    [SerializeField] private HeroDetector _heroDetector;
    [SerializeField] private float _timeToGoDown = 5f;
    [Header("Go down animation")]
    [SerializeField] private Transform _bottomStair;
    [SerializeField] private Achievements.AchievementInfo _finishWithCrownAchievement;
    [SerializeField] private Achievements.AchievementInfo _finishWithNegativePointsAchievement;

    /// <summary>
    /// Tracks the modifier sets added to heroes here, so OnDestroy can clear every one of them.
    /// </summary>
    private ModifiersKeeper _modifiersKeeper;
    private System.Collections.Generic.List<EnteredHero> _enteredHeroes;

    private void Awake()
    {
        _heroDetector.OnHeroEntered += OnHeroEnter;
        _modifiersKeeper = new ModifiersKeeper();
        _enteredHeroes = new();
    }

    private void OnDestroy()
    {
        if (_heroDetector)
        {
            _heroDetector.OnHeroEntered -= OnHeroEnter;
        }

        _modifiersKeeper.ClearAllInstantiated();
    }

    private void OnHeroEnter(Hero hero)
    {
        // Applied on every entry, before the duplicate check, turning that hero's modifiers off
        // with a false set.
        hero.PlayerInputHandler.EnableModifiers.AddSet(false, modifiersKeeper: _modifiersKeeper);

        // Only heroes not already in the list are added and checked for achievements.
        if (!_enteredHeroes.Any(e => e.Hero == hero))
        {
            _enteredHeroes.Add(new EnteredHero(hero));

            if (hero.HeroStats.HaveCrown)
            {
                SavedInfo.Instance.SetHeroFinishedWithCrown(hero.HeroInfo.Index);
                _finishWithCrownAchievement.Unlock();
            }

            if (hero.HeroStats.CurrentPoints < 0 )
            {
                _finishWithNegativePointsAchievement.Unlock();
            }
        }


        // Runs on every entry; the level counts as finished only when the list holds as many
        // heroes as Globals reports.
        if (_enteredHeroes.Count == Globals.Instance.GetHeroes().Count())
        {
            Globals.Instance.Game.LevelsManager.SetLevelFinished();
        }
        else
        {
            Globals.Instance.Game.LevelsManager.SetOneHeroFinishedTheLevel();
        }
    }

    private void Update()
    {
        foreach (var enteredHero in _enteredHeroes)
        {
            enteredHero.GoToTarget(_bottomStair.transform.position, _timeToGoDown);
        }

        // The list is rebuilt after the loop rather than edited inside the foreach, which would
        // invalidate the enumerator.
        _enteredHeroes = _enteredHeroes.Where(h => !h.Finished).ToList();
    }

    private class EnteredHero
    {
        private Hero _hero;
        private Vector3 _initialPosition;
        private float _time = 0f;

        public Hero Hero => _hero;
        public bool Finished { get; private set; }

        public EnteredHero(Hero hero)
        {
            _hero = hero;
            _initialPosition = hero.transform.position;
            _time = 0f;
            Finished = false;
        }

        public void GoToTarget(Vector3 targetPosition, float timeToGo)
        {
            _time += Time.deltaTime;

            // Once time runs out, the hero is snapped to the target and deactivated, and Update
            // then drops it.
            if (_time > timeToGo)
            {
                _hero.transform.position = targetPosition;
                _hero.gameObject.SetActive(false);

                Finished = true;
                return;
            }

            Vector3 direction = (targetPosition - _hero.transform.position).normalized;
            // Interpolates from the entry position rather than the current one, so after 2.5 s of
            // a 5 s descent the hero is exactly halfway.
            _hero.transform.position = Vector3.Lerp(_initialPosition, targetPosition, _time / timeToGo);
            _hero.transform.LookAt(targetPosition.WithY(_hero.transform.position.y));
            _hero.Movable.UpdateAnimatorVariables(direction * 0.5f);
        }
    }
}
