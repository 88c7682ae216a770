/*
 * Step that shows a dialogue line and fires an optional animator trigger. It finishes either at
 * once or, with _waitEnd, when the dialogue reports it is done. With _resetDialogueOnEnd it then
 * clears the text.
 */
using UnityEngine;
using UnityEngine.Localization;

public class TutorialStepMikeDialogue : TutorialStep
{
    [SerializeField]
    private LocalizedString _dialogue;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private string _triggerAnimationName;
    [SerializeField]
    private bool _waitEnd = true;
    [SerializeField]
    private bool _resetDialogueOnEnd = true;

    public override void StartStep()
    {
        base.StartStep();
        TutorialGame.MikeDialogue.SetText(_dialogue);
        if (_animator)
        {
            _animator.SetTrigger(_triggerAnimationName);
        }
        // Subscribing after SetText matters: SetText raises OnNewDialogue, which would otherwise
        // unhook this step straight away.
        TutorialGame.MikeDialogue.OnDialogueFinished += OnDialogueFinished;
        TutorialGame.MikeDialogue.OnNewDialogue += OnNewDialogue;
        if (!_waitEnd)
            FinishStep();
    }

    /// <summary>
    /// A later line replaced this one, so the step stops listening and won't clear the newer text.
    /// </summary>
    private void OnNewDialogue(TutorialMikeDialogue dialogue)
    {
        Debug.Log($"{gameObject.GetFullPath()} - new dialogue started. Won't reset.");
        dialogue.OnDialogueFinished -= OnDialogueFinished;
        dialogue.OnNewDialogue -= OnNewDialogue;
    }

    private void OnDialogueFinished(TutorialMikeDialogue dialogue)
    {
        Debug.Log($"{gameObject.GetFullPath()} - dialogue reset");
        dialogue.OnDialogueFinished -= OnDialogueFinished;
        dialogue.OnNewDialogue -= OnNewDialogue;
        if (_resetDialogueOnEnd)
        {
            TutorialGame.MikeDialogue.SetText(null);
        }
        if (_waitEnd)
            FinishStep();
    }
}
