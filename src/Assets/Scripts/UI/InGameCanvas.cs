/*
 * Toggles the in-game panel from a bool modifier stack, and hides the coins and minimap panels
 * while the selected room's panel carries BossRoomUI.
 */
using Modifiers;
using UnityEngine;

public class InGameCanvas : MonoBehaviour
{
	[SerializeField]
	GameObject _panel;
	[SerializeField]
	InGameCoinsPanel _coinsPanel;
	[SerializeField]
	MinimapControlPanel _minimapControlPanel;
	[SerializeField]
	InGameHeroPanel[] _inGameHeroPanel;
	public InGameHeroPanel[] InGameHeroPanels => _inGameHeroPanel;

	public ModifierStack<bool> VisibilityStack = new ModifierStack<bool>();

	void Awake()
	{
		VisibilityStack.OnStackChanged += OnStackChanged;
		// Applies the initial visibility at once, since no stack change has fired yet; Compute
		// starts from true.
		OnStackChanged(null, default);
		Globals.Instance.CurrentLevel.GlobalGameUIs.RoomUISelecter.OnRoomSelected += OnRoomSelected;
	}
	void OnDestroy()
	{
		if(Globals.Instance && Globals.Instance.CurrentLevel)
		{
			Globals.Instance.CurrentLevel.GlobalGameUIs.RoomUISelecter.OnRoomSelected -= OnRoomSelected;
		}
	}

	void OnStackChanged(ModifierStack<bool> a, ModifierStack<bool>.OnStackChangedEventArgs __)
	{
		_panel.SetActive(VisibilityStack.Compute(true));
	}

	void OnRoomSelected(RoomUISelectable roomUISelectable)
	{
		// A null selection counts as not a boss room, so the coins and minimap panels are shown.
		var displayUI = !(roomUISelectable && roomUISelectable.Panel.GetComponent<BossRoomUI>());
		_coinsPanel.gameObject.SetActive(displayUI);
		_minimapControlPanel.gameObject.SetActive(displayUI);
	}
}
