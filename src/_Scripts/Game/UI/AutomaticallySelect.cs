/*
 * Gives the Selectable on this object UI focus on its own, either in Start or on each OnEnable
 * depending on the serialized mode, and remembers whatever was focused just before. When the
 * component is disabled, focus goes back to that remembered Selectable if it is still active and
 * enabled, so opening and then closing a panel puts the earlier selection back.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AutomaticallySelect : MonoBehaviour
{
    /// <summary>
    /// None leaves selecting to the play-mode inspector button.
    /// </summary>
    private enum SelectOn
    {
        None,
        Start,
        Enable
    }

    [SerializeField] private SelectOn _selectOn = SelectOn.Enable;

    /// <summary>
    /// DoSelect sets this and OnDisable clears it, so focus is restored at most once per selection.
    /// </summary>
    private Selectable _previouslySelected = default;

    private Selectable Selectable => GetComponent<Selectable>();

    void Start()
    {
        if (_selectOn == SelectOn.Start)
        {
            DoSelect();
        }
    }

    private void OnEnable()
    {
        if(_selectOn == SelectOn.Enable)
        {
            DoSelect();
        }
    }

    private void OnDisable()
    {
        Selectable previouslySelected = _previouslySelected;
        _previouslySelected = null;
        if (!previouslySelected)
            return;

        if (!previouslySelected.isActiveAndEnabled)
        {
            Debug.Log("[AutomaticallySelect] " + previouslySelected.name + " is not enabled so I won't select it back.");
            return;
        }

        Debug.Log("[AutomaticallySelect] Select back " + previouslySelected.name);
        previouslySelected.Select();
    }

    [Button("Select", EButtonEnableMode.Playmode)]
    void DoSelect()
    {
        Debug.Log(string.Format("[AutomaticallySelect] Automatic select {0} ({1})", Selectable.name, Selectable.GetType()));

        GameObject currentSelected = EventSystem.current.currentSelectedGameObject;
        if (currentSelected)
        {
            _previouslySelected = currentSelected.GetComponent<Selectable>();
            Debug.Log("[AutomaticallySelect] Keep " + _previouslySelected.name + ".");
        }

        Selectable.Select();
    }
}
