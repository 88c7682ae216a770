/*
 * Runs the tutorial as a chain of TutorialStep children. Start collects them, hands each a back
 * reference and starts the first. Each finished event unsubscribes that step and starts the next,
 * until the list runs out.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class TutorialGame : MonoBehaviour
{
    public TutorialMikeDialogue MikeDialogue;
    public TutorialControlHelp ControlHelp;

    List<TutorialStep> _tutorialSteps;
    int _currentStep = 0;

    void Start()
    {
        SavedInfo.Instance.SetTutorialStarted();
        // Child order in the hierarchy is the order in which the steps run.
        _tutorialSteps = GetComponentsInChildren<TutorialStep>().ToList();
        foreach (TutorialStep tutorialStep in _tutorialSteps)
        {
            tutorialStep.SetTutorialGame(this);
        }
        StartStep(_currentStep);
    }

    void OnStepFinished(TutorialStep tutorialStep)
    {
        Debug.Log($"{tutorialStep.gameObject.name} - {tutorialStep.GetType().Name} is finished.");
        // Unhooking stops a step that raises OnFinished again from advancing the index twice.
        tutorialStep.OnFinished -= OnStepFinished;
        _currentStep++;
        if (_currentStep < _tutorialSteps.Count)
        {
            StartStep(_currentStep);
            Debug.Log($"{_tutorialSteps[_currentStep].gameObject.name} - {_tutorialSteps[_currentStep].GetType().Name} started.");
        }
    }

    void StartStep(int index)
    {
        StartStep(_tutorialSteps[index]);
    }

    void StartStep(TutorialStep tutorialStep)
    {
        Debug.Log($"{tutorialStep.gameObject.name} - {_tutorialSteps[_currentStep].GetType().Name} is started.");
        tutorialStep.OnFinished += OnStepFinished;
        tutorialStep.StartStep();
    }
}
