/*
 * Step that finishes when all heroes, or at least one with _allHeroes off, are inside a detector
 * zone. If they already are at start, it finishes at once. Otherwise it waits on the detector
 * event and shows an optional dialogue line.
 */
using UnityEngine;
using UnityEngine.Localization;

public class TutorialStepGoToZone : TutorialStep
{
    [SerializeField]
    private HeroDetector _heroDetector;
    [SerializeField]
    private bool _allHeroes = true;
    [SerializeField]
    private LocalizedString _dialogue;

    public override void StartStep()
    {
        base.StartStep();
        bool alreadyIn = false;
        if (_allHeroes)
            alreadyIn = _heroDetector.HeroesState == HeroDetector.State.AllHeroes;
        else
            alreadyIn = _heroDetector.HeroesState == HeroDetector.State.SomeHeroes || _heroDetector.HeroesState == HeroDetector.State.AllHeroes;

        if (alreadyIn)
        {
            OnHeroesIn();
        }
        else
        {
            if (_allHeroes)
                _heroDetector.OnAllHeroesIn += OnHeroesIn;
            else
                _heroDetector.OnOneHeroIn += OnHeroesIn;
            if (_dialogue != null)
                TutorialGame.MikeDialogue.SetText(_dialogue);
        }
    }

    private void OnHeroesIn()
    {
        // Both handlers are removed even though only one was added, and the dialogue is cleared on
        // finish.
        _heroDetector.OnAllHeroesIn -= OnHeroesIn;
        _heroDetector.OnOneHeroIn -= OnHeroesIn;
        TutorialGame.MikeDialogue.SetText(null);
        FinishStep();
    }
}
