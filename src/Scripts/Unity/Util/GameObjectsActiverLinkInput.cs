/*
 * Runs a GameObjectsActiver each time an input action is performed. The first press applies it.
 * Later presses alternate between revert and apply when _revertIfPressAgain is set, and apply
 * again otherwise.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class GameObjectsActiverLinkInput : MonoBehaviour
{
    [SerializeField] private GameObjectsActiver _activer;
    [SerializeField] private InputActionReference _input;
    [SerializeField] private bool _revertIfPressAgain;
    
    private PlayerInputReferenceActionFinder _actionFinder;
    private bool _alreadyPressed;

    private void OnEnable()
    {
        _actionFinder = new();
        _actionFinder.FindAction(_input, true).performed += OnInputPerformed;
    }

    private void OnInputPerformed(InputAction.CallbackContext context)
    {
        if (_alreadyPressed && _revertIfPressAgain)
            _activer.Revert();
        else
            _activer.Apply();
        // The flag flips on every press, even when reverting is off, and it keeps its value across
        // disable and enable.
        _alreadyPressed = !_alreadyPressed;
    }

    private void OnDisable()
    {
        _actionFinder.Dispose();
        _actionFinder = null;
    }
}
