/*
 * Tracks whether the pointer is over this UI object and whether it is selected, and forwards the
 * EventSystem's enter, exit, click, select and deselect callbacks as C# events that pass this
 * component. Each flag is set before its event fires, so handlers read the current state.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[DisallowMultipleComponent]
public class UIEventsStates : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, ISelectHandler, IDeselectHandler
{
    public bool PointerIsIn { get;private set; }
    public bool IsSelected { get;private set; }

    public event Action<UIEventsStates> OnPointerEnter, OnPointerExit, OnClick, OnSelect, OnDeselect;



    private void OnEnable()
    {
        // Syncs with the EventSystem's current selection on enable, and raises OnSelect through
        // the same handler as a real selection, passing null event data.
        IsSelected = EventSystem.current.currentSelectedGameObject == gameObject;
        if (IsSelected)
        {
            ((ISelectHandler)this).OnSelect(null);
        }
    }
    private void OnDisable()
    {
        // Raises any pending deselect and pointer-exit events on disable, so listeners do not keep
        // stale selection or hover state.
        if (IsSelected)
        {
            IsSelected = false;

            OnDeselect?.Invoke(this);
        }
        if (PointerIsIn)
        {
            PointerIsIn = false;

            OnPointerExit?.Invoke(this);
        }
    }

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        PointerIsIn = true;
        OnPointerEnter?.Invoke(this);
    }
    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        PointerIsIn = false;

        OnPointerExit?.Invoke(this);
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick?.Invoke(this);
    }

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        IsSelected = true;
        OnSelect?.Invoke(this);
    }

    void IDeselectHandler.OnDeselect(BaseEventData eventData)
    {
        IsSelected = false;
        OnDeselect?.Invoke(this);
    }
}
