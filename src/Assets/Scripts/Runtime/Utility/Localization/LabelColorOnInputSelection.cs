using TMPro;
using UnityEngine;

/// <summary>
/// Change display color of text if a ui event state is selected
/// </summary>
[RequireComponent(typeof(TMP_Text))]
public class LabelColorOnInputSelection : MonoBehaviour
{
	/// <summary>
	/// Event state to change color
	/// </summary>
	[SerializeField]
	private UIEventsStates _uiEvents;
	/// <summary>
	/// Color applied while selected
	/// </summary>
	[SerializeField]
	private Color _colorOnSelect;

	private Color _defaultColor;

	private TMP_Text _text;

	private void Awake()
	{
		_text = GetComponent<TMP_Text>();
		// The colour at Awake is kept as the deselected colour.
		_defaultColor = _text.color;

		_uiEvents.OnSelect += OnSelect;
		_uiEvents.OnDeselect += OnDeselect;

		// An already-selected state raises no event, so the selected colour is applied directly.
		if (_uiEvents.IsSelected)
		{
			OnSelect(null);
		}
	}

	private void OnDestroy()
	{
		// The states component may already be destroyed when this one is.
		if (_uiEvents)
		{
			_uiEvents.OnSelect -= OnSelect;
			_uiEvents.OnDeselect -= OnDeselect;
		}
	}

	private void OnSelect(UIEventsStates _)
	{
		_text.color = _colorOnSelect;
	}

	private void OnDeselect(UIEventsStates _)
	{
		_text.color = _defaultColor;
	}
}
