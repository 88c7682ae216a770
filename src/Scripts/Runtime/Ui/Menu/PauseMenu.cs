/*
 * Pause menu with tabs and resume, restart and back-to-menu buttons. ToggleDisplay is the public
 * entry: it ignores calls while an entry or hide animation still runs, otherwise shows the menu on
 * the given tab or hides it. IsDisplay prevents showing or hiding twice, and OnDisplay and OnHide
 * notify listeners. Restart and back-to-menu go through a confirm popup, whose accept activates a
 * scene-loader object.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    [SerializeField]
    private GameObject _mainPanel;

    [Header("Buttons")]
    [SerializeField]
    private Button _resumeButton;
    [SerializeField]
    private Button _restart;
    [SerializeField]
    private Button _goToMenuButton;

    [SerializeField]
    private ConfirmPopup _confirmPopUp;
    [SerializeField]
    private TabsPanel _tabsPanel;
    [SerializeField]
    private TweenEffectsPlayer _tweenEffects;

    [SerializeField]
    private GameObject _restartSceneLoader;
    [SerializeField]
    private GameObject _goToMenuSceneLoader;

    public System.Action OnDisplay;
    public System.Action OnHide;

    public bool IsDisplay { get; private set; }

    /// <summary>
    /// A child AmeliorationsUIOnSelect is found even when inactive and initialized here; OnDestroy
    /// uninitializes it the same way.
    /// </summary>
    private void Awake()
    {
        _tabsPanel.OnChangeTab += OnChangeTab;

        _goToMenuButton.onClick.AddListener(OnGoToMenuClicked);
        _restart.onClick.AddListener(OnRestartClicked);
        var ameliorationUIOnSelect = GetComponentInChildren<AmeliorationsUIOnSelect>(true);

        if(ameliorationUIOnSelect != null )
		{
            ameliorationUIOnSelect.Initialize();
		}
    }

    private void OnDestroy()
    {
        var ameliorationUIOnSelect = GetComponentInChildren<AmeliorationsUIOnSelect>(true);

        if (ameliorationUIOnSelect != null)
        {
            ameliorationUIOnSelect.Uninitialize();
        }
    }

    private void OnChangeTab()
    {
        SelectResumeButtonIfNeeded();
    }

    private void OnRestartClicked()
    {
		_confirmPopUp.Display(() =>
		{
			_restartSceneLoader.gameObject.SetActive(true);
		},
			SelectResumeButtonIfNeeded);
	}	

    private void OnGoToMenuClicked()
    {
        _confirmPopUp.Display(() =>
    {
        _goToMenuSceneLoader.gameObject.SetActive(true);
    },
		SelectResumeButtonIfNeeded);
    }

    /// <summary>
    /// Keeps controller navigation working. If nothing is selected, or the selection was hidden by
    /// a closed popup or a tab switch, focus moves to the resume button.
    /// </summary>
    private void SelectResumeButtonIfNeeded()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
		if (selected)
		{
			Debug.Log("Debug display: " + selected.GetFullPath());
		}
        if (!selected || !selected.activeInHierarchy)
        {
            _resumeButton.Select();
        }
    }

    private void Display(int tabIndexToSelect = 0)
    {
        if (IsDisplay)
            return;

        IsDisplay = true;

        _tweenEffects.PlayEntryAnimation();
        _tabsPanel.DisplayPanel(tabIndexToSelect);

        SelectResumeButtonIfNeeded();

        OnDisplay?.Invoke();
    }

    public void Hide()
    {
        if (!IsDisplay)
            return;

        IsDisplay = false;
        // Closes any open confirmation so it does not stay over the game.
        _confirmPopUp.Hide();
        _tweenEffects.PlayHideAnimation();

        OnHide?.Invoke();
    }

    public void ToggleDisplay(GameObject panelToDisplay)
    {
		// Turns the panel into its tab index, so showing the menu opens that tab.
		ToggleDisplay(_tabsPanel.GetIndexOfPanel(panelToDisplay));
	}

	public void ToggleDisplay(int tabIndexToSelectIfDisplay = 0)
    {
        if (_tweenEffects.IsAnimationOnGoing())
            return;

        if (IsDisplay)
		{
			Hide();
		}
		else
		{
			Display(tabIndexToSelectIfDisplay);
		}
    }
}
