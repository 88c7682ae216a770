using UnityEngine;

/// <summary>
/// A room's panel that competes for display. A hero entering makes it a contender in the level's
/// RoomUISelecter, and all heroes leaving removes it.
/// </summary>
public class RoomUISelectable : MonoBehaviour
{
    [SerializeField] private GameObject _panel;
    [SerializeField] protected HeroDetector _heroDetector;
    [SerializeField, ReadOnlyField] protected bool _selected;

    public GameObject Panel => _panel;

    private void Awake()
    {
        // The panel starts hidden until the selecter picks this room.
        SetSelected(false);
        SetHeroDetector(_heroDetector);
    }

    protected virtual void OnDestroy()
    {
        if (_heroDetector && Globals.Instance && _heroDetector.HeroesState != HeroDetector.State.NoHero)
        {
            // If heroes are in while the room UI has been destroyed because of floor reload, we don't want enable old object ->
            // So we only notify that we remove this room when all hero are out which leads to no action here
            Globals.Instance.CurrentLevel.GlobalGameUIs.RoomUISelecter.RemoveAsContender(this);
        }
        // Unsubscribing stops the detector from calling into a destroyed object.
        SetHeroDetector(null);
    }

    public void SetHeroDetector(HeroDetector heroDetector)
    {
        // Handlers move from the old detector to the new one, so only one detector drives this
        // object at a time.
        if (_heroDetector)
        {
            _heroDetector.OnOneHeroIn -= OnEnterRoom;
            _heroDetector.OnAllHeroesOut -= OnExitRoom;
        }
        _heroDetector = heroDetector;
        if (_heroDetector)
        {
            _heroDetector.OnOneHeroIn += OnEnterRoom;
            _heroDetector.OnAllHeroesOut += OnExitRoom;
        }
    }

    public void SetSelected(bool selected)
    {
        _selected = selected;
        _panel.SetActive(selected);
    }

    public void Hide()
    {
        _panel.SetActive(false);
    }

    public void Show()
    {
        _panel.SetActive(true);
    }

    private void OnEnterRoom()
    {
        Globals.Instance.CurrentLevel.GlobalGameUIs.RoomUISelecter.AddAsContender(this);
    }

    private void OnExitRoom()
    {
        Globals.Instance.CurrentLevel.GlobalGameUIs.RoomUISelecter.RemoveAsContender(this);
    }
}
